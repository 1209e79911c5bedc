/*
 * Exercises the task-level service operations against the shared test group. Covers dashboard
 * counts, completed-task list and move, moves into the history table, timeout collection, task and
 * profile images in the document database, the completion-code flow, reminders and notification
 * logs, reports, encryption and CSV output, crash reports, and the raw SQL pass-throughs. Most
 * tests create tasks through NewTask, then change their detail rows directly with SetDetail, so
 * status and target dates can be set without going through the service. Checks read the group
 * database, the document database and today's message table, comparing before and after counts
 * where other tests may add rows.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using ClosedXML.Excel;
using Xunit;
using static BackEnd.Tests.Db;

namespace BackEnd.Tests
{
    public class OperationTests
    {
        static string Yesterday => DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");

        /// <summary>
        /// Updates every detail row of the given task, because the join selects all details of the
        /// master row with that number, and it stamps them with the current time.
        /// </summary>
        static void SetDetail(string taskNo, string status, string target) =>
            Run("UPDATE Gtask_" + Grp + ".task_details d JOIN Gtask_" + Grp + ".task_master m ON m.Sno=d.MasterSno SET d.Status='" + status + "', d.TargetDate='" + target + "', d.Dtstamp=NOW() WHERE m.TaskNo=" + taskNo);

        [Fact]
        public void DashboardCounts()
        {
            // INSERT IGNORE keeps reruns from failing on the fixed user numbers. Users 30 and 31
            // exist only for this test, so other tests' tasks do not change these counts.
            Run("INSERT IGNORE INTO Gtask_" + Grp + ".users (Sno, Codes, Names, SName, Status, UType) VALUES (30, 'DASH', 'Dash', 'DAS', 'Y', 3), (31, 'DASH2', 'Dash2', 'DA2', 'Y', 3)");
            NewTask("31", from: "30");
            // Of the three tasks for user 31, one keeps its initial state, one is pending with
            // yesterday's target, and one is completed today.
            SetDetail(NewTask("31", from: "30"), "P", Yesterday);
            SetDetail(NewTask("31", from: "30"), "C", Today);
            // All three quick-action variants must give the same counts for that mix: pending 1,
            // timeout 1, complete 1, hold 0.
            foreach (byte[] answer in new[] { Svc.QuikAction("31", Grp), Svc.QuikActionV1("31", Grp), Svc.QuikActionAllV1("31", Grp) })
            {
                DataRow r = Table(answer).Rows[0];
                Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { "Pending", "Timeout", "Complete", "Hold" }.Select(c => Convert.ToInt32(r[c])).ToArray());
            }
            DataRow summary = Table(Svc.GetSummary("31", "27", Grp)).Rows[0];
            // The summary shows pending 1, timeout 1 and a total of 2, so the completed task is
            // not part of the total.
            Assert.Equal(new[] { 1, 0, 1, 2 }, new[] { "PE_Count", "PO_Count", "TO_Count", "Total_Records" }.Select(c => Convert.ToInt32(summary[c])).ToArray());
        }

        [Fact]
        public void ListOutAndHistoryMoves()
        {
            Run("INSERT IGNORE INTO Gtask_" + Grp + ".users (Sno, Codes, Names, SName, Status, UType) VALUES (40, 'MOVER', 'Mover', 'MOV', 'Y', 3)");
            string done = NewTask("40", from: "40"), open = NewTask("40", from: "40");
            SetDetail(done, "C", Today);
            // "get" lists only the user's completed tasks in the date range. The open task is left
            // out.
            DataTable got = Table(Svc.GetMoveListout("40", "", "get", Yesterday, Today, Grp));
            Assert.Equal(new[] { done }, got.Rows.Cast<DataRow>().Select(r => r["TaskNo"].ToString()).ToArray());
            string others = NewTask("2");
            SetDetail(others, "C", Today);
            // A task number from another user's task still answers "1", but that task's status
            // stays "C".
            Assert.Equal("1", First(Svc.GetMoveListout("40", others, "move", "", "", Grp)));
            Assert.Equal("C", Scalar("SELECT d.Status FROM task_details d JOIN task_master m ON m.Sno=d.MasterSno WHERE m.TaskNo=" + others));
            Assert.Equal("1", First(Svc.GetMoveListout("40", done, "move", "", "", Grp)));
            // Moving the user's own completed task sets its status to "L". The open task stays
            // "P".
            Assert.Equal("L", Scalar("SELECT d.Status FROM task_details d JOIN task_master m ON m.Sno=d.MasterSno WHERE m.TaskNo=" + done));
            Assert.Equal("P", Scalar("SELECT d.Status FROM task_details d JOIN task_master m ON m.Sno=d.MasterSno WHERE m.TaskNo=" + open));
            // Each case is user id, task list, flag and expected message. A non-numeric user, an
            // empty list, a non-numeric task number and an unknown flag each answer -1 with a
            // message.
            foreach (var bad in new[] { new[] { "x", "1", "get", "Invalid input parameters" }, new[] { "40", "", "move", "Task list cannot be empty" },
                                         new[] { "40", "1,a", "move", "An error occurred while processing your request" }, new[] { "40", "", "other", "Invalid TasksnoFlag value" } })
            {
                DataRow r = Table(Svc.GetMoveListout(bad[0], bad[1], bad[2], Today, Today, Grp)).Rows[0];
                Assert.Equal("-1|" + bad[3], r["Result"] + "|" + r["ErrorMessage"]);
            }

            // Only the first row has status L and an old target date. The pending row and today's
            // new row must stay put.
            Run("DELETE FROM Gtask_" + Grp + ".taskassign; INSERT INTO Gtask_" + Grp + ".taskassign (TaskNo, TargetDate, Status, Task) VALUES (1, '2020-01-01', 'L', 'old'), (2, '2020-01-01', 'P', 'open'), (3, '" + Today + "', 'N', 'new')");
            Assert.Equal("1", First(Svc.MoveToDataHistoryTable("1", "2025/01/01", Grp)));
            Assert.Equal("2,3", Scalar("SELECT GROUP_CONCAT(TaskNo ORDER BY TaskNo) FROM taskassign"));
            // The moved row lands in the history table with UserSno set to the user id passed in,
            // here 1.
            Assert.Equal("1|1", Scalar("SELECT CONCAT(TaskNo, '|', UserSno) FROM taskassign_h"));

            Run("DELETE FROM Gtask_" + Grp + ".task_tout");
            SetDetail(open, "P", Yesterday);
            // The first run picks up the pending task whose target date has passed. A second run
            // with nothing new answers -1.
            Assert.Equal("1", First(Svc.InsertTaskTout("", "", "", Grp)));
            Assert.NotNull(Scalar("SELECT Sno FROM task_tout WHERE TaskNo=" + open));
            Assert.Equal("-1", First(Svc.InsertTaskTout("", "", "", Grp)));
        }

        [Fact]
        public void ImagesKeptInTheDocDatabase()
        {
            byte[] image = { 1, 2, 3, 4, 5 };
            string task = NewTask();
            Svc.InsertTaskimage("1", image, task, Grp);
            Svc.InsertTaskimage("1", new byte[] { 9 }, task, Grp);
            // Two inserts for one task leave a single image, the second one. GROUP_CONCAT over
            // several rows would give more than that one byte.
            Assert.Equal(new byte[] { 9 }, (byte[])DB_AccessScalar("SELECT GROUP_CONCAT(Task_Img) FROM task_images WHERE TaskNo=" + task));
            Assert.Equal(new byte[] { 9 }, (byte[])Table(Svc.ViewTaskNew_V(int.Parse(task), "27", Grp)).Rows[0]["Task_Img"]);

            // A user without a profile image gets an empty byte array, not null.
            Assert.Equal(new byte[0], Svc.ViewUserProfile("2", Grp));
            Assert.Equal("1", First(Svc.InsertUserProfile("2", image, "", Grp)));
            Assert.Equal("1", First(Svc.InsertUserProfile("2", new byte[] { 7, 7 }, "", Grp)));
            Assert.Equal(new byte[] { 7, 7 }, Svc.ViewUserProfile("2", Grp));
        }

        /// <summary>
        /// The "_doc" suffix points the query at the group's document database, where the images
        /// are kept.
        /// </summary>
        static object DB_AccessScalar(string sql) => Task1.App_Codes.DB_Access.ExecuteScalar(sql, Grp + "_doc");

        [Fact]
        public void CompletionOtp()
        {
            string task = NewTask("3");
            // No code has been sent yet, so the pending check answers "0".
            Assert.Equal("0", First(Svc.TaskComplete_Checkc_OTP_pending(task, "3", "3", "1", Grp)));
            long queued = WhatsappRows("TASK-Complete#%");
            // Sending queues one message and writes its image to the configured image folder. The
            // file name is taken from the queued imgpath after its last slash.
            Assert.Equal("1", First(Svc.TaskComplete_OTP_Send(task, "3", "3", "1", Grp)));
            Assert.Equal(queued + 1, WhatsappRows("TASK-Complete#%"));
            string image = Scalar("SELECT imgpath FROM Whatsapp.ws_" + DateTime.Now.ToString("ddMMyy") + " WHERE V1 LIKE 'TASK-Complete#%' ORDER BY Sno DESC LIMIT 1").ToString();
            Assert.True(File.Exists(Path.Combine(@"D:\Images\BioMatric\CompeleteTaskOTP", image.Substring(image.LastIndexOf('/') + 1))));
            // A second send while a code is already pending answers "2" instead of sending again.
            Assert.Equal("2", First(Svc.TaskComplete_OTP_Send(task, "3", "3", "1", Grp)));
            Assert.Equal("1", First(Svc.TaskComplete_Checkc_OTP_pending(task, "3", "3", "1", Grp)));

            string otp = Scalar("SELECT OTP FROM otp_compelte_task WHERE TaskNo=" + task).ToString();
            // A value that must differ from the stored code is picked: if the code is 1000, 1001
            // is used instead.
            Assert.Equal("0", First(Svc.TaskComplete_Verify_OTP(task, "3", "3", "1", otp == "1000" ? "1001" : "1000", Grp)));
            Assert.Equal("1", First(Svc.TaskComplete_Verify_OTP(task, "3", "3", "1", otp, Grp)));
            // Correct verification marks the code row "V", and after that nothing is pending.
            Assert.Equal("V", Scalar("SELECT Status FROM otp_compelte_task WHERE TaskNo=" + task));
            Assert.Equal("0", First(Svc.TaskComplete_Checkc_OTP_pending(task, "3", "3", "1", Grp)));

            string next = NewTask("3");
            Assert.Equal("1", First(Svc.TaskComplete_OTP_Send(next, "3", "3", "1", Grp)));
            // Each task gets its own image file, so the latest queued path differs from the first
            // task's.
            Assert.NotEqual(image, Scalar("SELECT imgpath FROM Whatsapp.ws_" + DateTime.Now.ToString("ddMMyy") + " WHERE V1 LIKE 'TASK-Complete#%' ORDER BY Sno DESC LIMIT 1").ToString());
            string right = Scalar("SELECT OTP FROM otp_compelte_task WHERE TaskNo=" + next).ToString();
            // Three wrong tries end the pending code, so the correct code is refused afterwards as
            // well.
            for (int i = 0; i < 3; i++)
                Assert.Equal("0", First(Svc.TaskComplete_Verify_OTP(next, "3", "3", "1", right == "1000" ? "1001" : "1000", Grp)));
            Assert.Equal("0", First(Svc.TaskComplete_Checkc_OTP_pending(next, "3", "3", "1", Grp)));
            Assert.Equal("0", First(Svc.TaskComplete_Verify_OTP(next, "3", "3", "1", right, Grp)));
        }

        [Fact]
        public void ReminderQueue()
        {
            SetDetail(NewTask("3"), "P", Yesterday);
            long queued = WhatsappRows("Kumar# Task Update reminder%");
            // A pending task with yesterday's target queues one reminder message for its assignee.
            Svc.SendtaskReminder("", "", "", Grp);
            Assert.Equal(queued + 1, WhatsappRows("Kumar# Task Update reminder%"));

            Run("INSERT INTO Gtask_" + Grp + ".tasknotify (DeviceID, Message, ViewCount) VALUES ('dev-n', 'hello', 1)");
            // The row has ViewCount 1, so the message is returned once and then "NO RECORDS".
            Assert.Equal("hello", Svc.GetNotifyMeaage("dev-n", Grp));
            Assert.Equal("NO RECORDS", Svc.GetNotifyMeaage("dev-n", Grp));

            Run("INSERT INTO Gtask_" + Grp + ".task_notificationlog (NotifiedUser, MessageID) VALUES ('2', 'msg-1'), ('2', 'msg-2')");
            Assert.Equal(1, Svc.Update_NotificationMsgID("RAVI", 2, "msg-1", "D", Grp));
            Assert.Equal(1, Svc.Update_NotificationMsgID("RAVI", 2, "msg-1", "R", Grp));
            // "D" and "R" are accepted statuses. An unknown status updates nothing and answers 0,
            // leaving the row at "R".
            Assert.Equal(0, Svc.Update_NotificationMsgID("RAVI", 2, "msg-1", "X", Grp));
            // A '?' would be appended if either timestamp were missing, so a plain "R" means both
            // the delivery time and the view time are set.
            Assert.Equal("R", Scalar("SELECT CONCAT(DeliverySts, IF(DeliveryTime IS NULL OR ViewTime IS NULL, '?', '')) FROM task_notificationlog WHERE MessageID='msg-1'"));
            // This variant takes the delivery time as a day-first text with a two-digit year and
            // stores it as a full date and time.
            Assert.Equal(1, Svc.Update_NotificationMsgIDNew("RAVI", 2, "msg-2", "D", "25/11/26 14:30:05", Grp));
            Assert.Equal(new DateTime(2026, 11, 25, 14, 30, 5), Scalar("SELECT DeliveryTime FROM task_notificationlog WHERE MessageID='msg-2'"));
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Running the same parse under a month-first culture must give the same stored time,
            // which shows the parse does not follow the thread culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            try { Svc.Update_NotificationMsgIDNew("RAVI", 2, "msg-1", "D", "25/11/26 14:30:05", Grp); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
            Assert.Equal(new DateTime(2026, 11, 25, 14, 30, 5), Scalar("SELECT DeliveryTime FROM task_notificationlog WHERE MessageID='msg-1'"));
        }

        [Fact]
        public void Reports()
        {
            // The queue is emptied and refilled with one row inside today's range and one in an
            // older month, so each report window holds exactly one row.
            Run("DELETE FROM Gtask_" + Grp + ".taskassign; INSERT INTO Gtask_" + Grp + ".taskassign (TaskNo, TUserSno, Type, TargetDate, Status, Task, PospandCnt) VALUES (5, 2, 1, '" + Today + "', 'C', 'report me', 0), (6, 2, 1, '2020-01-15', 'C', 'old one', 0)");
            using (var book = new XLWorkbook(new MemoryStream(Cr.BY_Decompress(Svc.Report(Today, Today, Grp)))))
                Assert.Equal(new[] { "report me", "" }, new[] { book.Worksheets.First().Cell(2, 8).GetString(), book.Worksheets.First().Cell(3, 8).GetString() });
            using (var book = new XLWorkbook(new MemoryStream(Cr.BY_Decompress(Svc.Report("2020-01-01", "2020-01-31", Grp)))))
                Assert.Equal(new[] { "old one", "" }, new[] { book.Worksheets.First().Cell(2, 8).GetString(), book.Worksheets.First().Cell(3, 8).GetString() });

            string task = NewTask("2#3", sub: "Pdf");
            var none = new DataSet();
            none.Tables.Add(Query("CALL GetHistoryTaskDetails_new('0')"));
            // A data set whose table has no rows produces no PDF, and TaskPdf answers false.
            Assert.False(Svc.TaskPdf(none, Path.Combine("pdf-test", "empty.pdf")));
            string url = Svc.TaskDetails_PDF("1", task, "27", Grp);
            Assert.StartsWith("http://127.0.0.1:8080/Whatsappimage/" + DateTime.Now.ToString("ddMMyy") + "/", url);
            string pdf = Path.Combine(@"D:\Images\BioMatric\" + DateTime.Now.ToString("ddMMyy"), url.Substring(url.LastIndexOf('/') + 1));
            // The file starts with the four-byte PDF signature, so a real PDF was written where
            // the returned link points.
            Assert.Equal("%PDF", Encoding.ASCII.GetString(File.ReadAllBytes(pdf), 0, 4));

            Run("INSERT INTO Gtask_" + Grp + ".task_notificationlog (NotifiedUser, FromUsersno, TaskMasterSno, TaskSub) VALUES ('3', '1', '" + task + "', 'logged')");
            // The notification log answer is also a compressed PDF, checked by the same signature.
            Assert.Equal("%PDF", Encoding.ASCII.GetString(Cr.BY_Decompress(Svc.GetNotificationLog("3", Grp)), 0, 4));
        }

        [Fact]
        public void EncryptionAndCsv()
        {
            string one = Cr.Encrypt("secret text", "pass"), two = Cr.Encrypt("secret text", "pass");
            // Encrypting the same text twice gives different output, yet both decrypt to the
            // input, so each encryption includes something random.
            Assert.NotEqual(one, two);
            Assert.Equal(new[] { "secret text", "secret text" }, new[] { Cr.Decrypt(one, "pass"), Cr.Decrypt(two, "pass") });
            var table = new DataTable();
            table.Columns.Add("Name");
            table.Columns.Add("Note");
            table.Rows.Add("Ravi, K", "said \"hi\"");
            string csv = Path.GetFullPath(Path.Combine("csv-test", "out.csv"));
            Cr.ToCSV(table, csv);
            // Fields containing a comma or a quote are wrapped in quotes, and inner quotes are
            // doubled. For example, a value with two quotes around hi comes out with four quotes
            // around hi, inside the outer pair.
            Assert.Equal(new[] { "Name,Note", "\"Ravi, K\",\"said \"\"hi\"\"\"" }, File.ReadAllLines(csv));
        }

        [Fact]
        public void CrashReports()
        {
            Assert.Equal("1", First(Svc.UpdateCrashReports_V("boom", "NullRef", "Home", "2", "27", Grp)));
            Assert.Equal("1", First(Svc.UpdateCrashReports_V1("bang", "IO", "List", "2", "27", "ios", Grp)));
            // The first variant stores no OsType, so IFNULL shows its page. The second stores the
            // OS.
            Assert.Equal("boom|Home,bang|ios", Scalar("SELECT GROUP_CONCAT(CONCAT(CrashDetails, '|', IFNULL(OsType, CrashPage)) ORDER BY Sno) FROM crashdetails WHERE UserSno=2"));
        }

        [Fact]
        public void PlainSqlCalls()
        {
            // These operations run the SQL they are given against the group database and return
            // raw results. ExecuteNonQuery returns the affected row count.
            Assert.Equal("Ravi", Table(Svc.SelectDT("", "SELECT Names FROM users WHERE Sno=2", Grp)).Rows[0][0]);
            Assert.Equal(1, Svc.ExecuteNonQuery("UPDATE users SET notes='plain' WHERE Sno=2", Grp));
            Assert.Equal("plain", Svc.ExecuteScalar("SELECT notes FROM users WHERE Sno=2", Grp));
            DataSet two = Set(Svc.ExecuteDataSet("SELECT 1 a; SELECT 2 b;", Grp));
            Assert.Equal(2, two.Tables.Count);
            Assert.Equal("plain", Table(Svc.ExecuteDataTable("SELECT notes FROM users WHERE Sno=2", Grp)).Rows[0][0]);
        }
    }
}
