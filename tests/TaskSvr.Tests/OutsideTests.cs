/*
 * Drives the service's jobs that send push messages, store task images and send mail, then checks
 * what they left on disk under StubData. Pushes are read back from a JSON-lines file and filtered
 * by device token, images from an s3 folder tree, and mails from the files in mail/new. Token
 * gives a user a fresh device token, so each test sees only its own pushes even though the file
 * keeps every earlier one. Many jobs finish in the background, so reads go through WaitFor, which
 * polls for up to about 30 seconds and hands back whatever it read last, leaving the asserts to
 * decide.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using ClosedXML.Excel;
using Newtonsoft.Json.Linq;
using Xunit;
using static BackEnd.Tests.Db;

namespace BackEnd.Tests
{
    // The jobs that reach S3, Firebase Cloud Messaging and SMTP, through the stand-ins that stubs/start.sh runs.
    public class OutsideTests
    {
        const string StubData = "/var/lib/backend-stubs";
        /// <summary>
        /// Two digits each for day, month and year, six digits in all; the image and PDF checks
        /// expect folders named this way.
        /// </summary>
        static string Day => DateTime.Now.ToString("ddMMyy");

        /// <summary>
        /// Reads once, then up to 150 more times 200 ms apart (about 30 s) until done accepts the
        /// value. The last value is returned whether or not done ever held, so a timeout shows up
        /// as a failing assert on the real value and not as an exception.
        /// </summary>
        static T WaitFor<T>(Func<T> read, Func<T, bool> done)
        {
            T value = read();
            for (int i = 0; i < 150 && !done(value); i++) { Thread.Sleep(200); value = read(); }
            return value;
        }

        static JObject[] Pushes(string token)
        {
            // Each line of the file holds one sent message as JSON.
            string file = Path.Combine(StubData, "fcm-messages.jsonl");
            // A missing file means nothing has been sent yet and gives an empty array; only
            // messages addressed to the given token are kept.
            return !File.Exists(file) ? new JObject[0] : File.ReadAllLines(file).Select(JObject.Parse).Where(m => (string)m["message"]["token"] == token).ToArray();
        }

        /// <summary>
        /// Waits until at least count pushes have reached token; callers that want the nth push
        /// wait for n and then take Last.
        /// </summary>
        static JObject[] WaitPushes(string token, int count) => WaitFor(() => Pushes(token), p => p.Length >= count);

        static string Token(int user, string grp = Grp)
        {
            // A GUID in "N" form makes each call's token unique, so pushes left from earlier runs
            // or other tests never match it.
            string token = "token-" + Guid.NewGuid().ToString("N");
            // INSERT IGNORE leaves an existing user row as it is, and the UPDATE then always puts
            // the new token in MNID and empties MNID1, so the user ends up with this one token.
            Run("INSERT IGNORE INTO Gtask_" + grp + ".users (Sno, Codes, Names, SName, Status, UType, Mobile) VALUES (" + user + ", 'U" + user + "', 'User" + user + "', 'U" + user + "', 'Y', 3, '98765000" + user + "');" +
                "UPDATE Gtask_" + grp + ".users SET MNID='" + token + "', MNID1='' WHERE Sno=" + user);
            return token;
        }

        [Fact]
        public void TaskSendNotificationPushesAndLogsTheMessageName()
        {
            string token = Token(2);
            // The push is read without waiting, so it must already be in the file when
            // TaskSendNotification returns; Single also fails if the user got it twice.
            Assert.Equal("1", First(Svc.TaskSendNotification("2", "Hello", "World", "", "", "", "1", null, Grp)));
            JObject push = Pushes(token).Single();
            Assert.Equal("Hello", (string)push["message"]["notification"]["title"]);
            // Only the start of the body is compared, so the service may append more text after
            // it.
            Assert.StartsWith("World", (string)push["message"]["notification"]["body"]);
            // The push's name is the message ID the service logged. Update_NotificationMsgID with
            // delivery status D must touch at least one log row with that ID, and DISTINCT
            // collapses duplicate log rows for it.
            string name = (string)push["name"];
            Assert.StartsWith("projects/backend-stub/messages/", name);
            Assert.True(Svc.Update_NotificationMsgID("RAVI", 2, name, "D", Grp) >= 1);
            Assert.Equal("D", Scalar("SELECT DISTINCT DeliverySts FROM task_notificationlog WHERE MessageID='" + name + "'"));

            // With both token columns empty the call still returns "1" and logs the message, but
            // with an empty MessageID.
            Run("UPDATE Gtask_" + Grp + ".users SET MNID='', MNID1='' WHERE Sno=3");
            Assert.Equal("1", First(Svc.TaskSendNotification("3", "Nobody", "home", "", "", "", "1", null, Grp)));
            Assert.Equal("", Scalar("SELECT MessageID FROM task_notificationlog WHERE TaskSub='Nobody'"));

            Token(1);
            // A comma-separated user list sends to each user, so both users 1 and 2 must find the
            // message in GetNotificationList.
            Assert.Equal("1", First(Svc.TaskSendNotification("1,2", "Both", "of you", "", "", "", "1", null, Grp)));
            foreach (string user in new[] { "1", "2" })
                Assert.Contains(Query("CALL GetNotificationList('" + user + "')").Rows.Cast<DataRow>(), r => ((string)r["TaskMsg"]).StartsWith("Both"));
        }

        [Fact]
        public void HourlyRemindersAndTheServerCheck()
        {
            string owner = Token(50);
            // Both tasks are created by user 50, whose token is the one that receives the
            // reminders.
            string weekly = NewTask("2", reminder: "Weekly", from: "50"), daily = NewTask("2", reminder: "Daily", from: "50");
            // Putting ReminderDate at the current time makes both tasks due in the Hourly run.
            Run("UPDATE Gtask_" + Grp + ".task_master SET ReminderDate=NOW() WHERE TaskNo IN (" + weekly + "," + daily + ")");
            Assert.Equal("1", First(Svc.TaskNotification("Hourly", Grp)));
            JObject[] pushes = WaitPushes(owner, 2);
            // The titles are sorted first because the two pushes can arrive in either order.
            Assert.Equal(new[] { "Reminder :- Daily", "Reminder :- Weekly" }, pushes.Select(p => (string)p["message"]["notification"]["title"]).OrderBy(t => t));
            // After sending, the job moves ReminderDate forward by the reminder period counted
            // from today: seven days for Weekly and one day for Daily.
            Assert.Equal(DateTime.Today.AddDays(7), ((DateTime)Scalar("SELECT ReminderDate FROM task_master WHERE TaskNo=" + weekly)).Date);
            Assert.Equal(DateTime.Today.AddDays(1), ((DateTime)Scalar("SELECT ReminderDate FROM task_master WHERE TaskNo=" + daily)).Date);

            Run("UPDATE Gtask_" + Grp + ".users SET MNID='' WHERE Sno IN (22,11,19,16,21,10,6,3,18)");
            string[] watched = { Token(12), Token(13) };
            // An empty kind runs the server check. Each watched user gets exactly one push titled
            // GTASK, read without waiting, and its message ID must appear in the notification log.
            Assert.Equal("1", First(Svc.TaskNotification("", Grp)));
            foreach (JObject check in watched.Select(t => Pushes(t).Single()))
            {
                Assert.Equal("GTASK", (string)check["message"]["notification"]["title"]);
                Assert.NotNull(Scalar("SELECT Sno FROM task_notificationlog WHERE MessageID='" + check["name"] + "'"));
            }
        }

        [Fact]
        public void CurrentTaskReminders()
        {
            // Users 11 and 15 get overdue details; user 3 shares the first task but keeps its
            // original target date.
            string late = Token(11), onTime = Token(3), alsoLate = Token(15);
            string task = NewTask("3#11", sub: "Late one");
            // Sets the target date to yesterday for users 11 and 15 on both tasks, creating "Late
            // too" for user 15 inline; user 3's detail on "Late one" is left alone.
            Run("UPDATE Gtask_" + Grp + ".task_details d JOIN Gtask_" + Grp + ".task_master m ON m.Sno=d.MasterSno SET d.TargetDate=CURDATE() - INTERVAL 1 DAY WHERE d.TUserSno IN (11, 15) AND m.TaskNo IN (" + task + "," + NewTask("15", sub: "Late too") + ")");
            Svc.CurrentTaskReminder("", "", "", Grp);
            Assert.Contains(WaitPushes(alsoLate, 1), m => (string)m["message"]["notification"]["title"] == "Late too");
            // A reminder has the bare subject as its title and a body starting "Assign: "; Last
            // below picks the newest push that matches both.
            Func<JObject, bool> reminder = m => (string)m["message"]["notification"]["title"] == "Late one" && ((string)m["message"]["notification"]["body"]).StartsWith("Assign: ");
            JObject push = WaitFor(() => Pushes(late), p => p.Any(reminder)).Last(reminder);
            Assert.Equal(task, (string)push["message"]["data"]["TaskNo"]);
            // The image URL points into a Whatsappimage folder named by Day.
            Assert.StartsWith("http://127.0.0.1:8080/Whatsappimage/" + Day + "/", (string)push["message"]["notification"]["image"]);
            string pdf = (string)push["message"]["data"]["PDFUrl"];
            // The file named after the last '/' of PDFUrl must exist in the matching Day folder
            // under D:\Images\BioMatric, so this check needs that local path.
            Assert.True(File.Exists(Path.Combine(@"D:\Images\BioMatric\" + Day, pdf.Substring(pdf.LastIndexOf('/') + 1))));
            // TO is the status shown for a pending detail whose target has passed, as in the
            // Set("TO", "P", yesterday) case in TaskTests.
            Assert.Contains("Status: TO", (string)push["message"]["notification"]["body"]);
            // User 3's detail is not late, so user 3 must have no reminder for "Late one".
            Assert.DoesNotContain(Pushes(onTime), m => (string)m["message"]["notification"]["title"] == "Late one");

            string today = Token(14);
            string current = NewTask("14", sub: "Due today");
            // The push-notification run also reaches a fresh task for user 14 that was never moved
            // to yesterday.
            Svc.CurrentTaskReminderPushNotification("", "", "", Grp);
            JObject due = WaitFor(() => Pushes(today), p => p.Any(m => (string)m["message"]["notification"]["title"] == "Due today")).Last();
            Assert.Equal(current, (string)due["message"]["data"]["TaskNo"]);
            // Token(14) inserted the user's name as "User14", and the body shows the assigner, an
            // arrow, and that name.
            Assert.Contains("Assign: Admin --> User14", (string)due["message"]["notification"]["body"]);
        }

        [Fact]
        public void TaskPushesReachAssigneesAndCreator()
        {
            string creator = Token(15), doer = Token(16);
            // Creating the task pushes, in the background, to the assignee (16) and to the creator
            // (15).
            string task = NewTask("16", sub: "Pushed", from: "15");
            JObject assigned = WaitPushes(doer, 1).Single();
            // The assignee's title is the task number, " - ", then the subject: task 57 with
            // subject Pushed gives "57 - Pushed".
            Assert.Equal(task + " - Pushed", (string)assigned["message"]["notification"]["title"]);
            Assert.Equal(task, (string)assigned["message"]["data"]["TaskNo"]);
            Assert.EndsWith(".pdf", (string)assigned["message"]["data"]["PDFUrl"]);
            Assert.Single(WaitPushes(creator, 1));
            // Marking the assignee's message with status R must update at least one log row, here
            // with an empty first argument.
            Assert.True(Svc.Update_NotificationMsgID("", 16, (string)assigned["name"], "R", Grp) >= 1);

            // A quick completion (status C) sends a second push to both the assignee and the
            // creator.
            Assert.Equal("1", First(Svc.UpdateTaskNew_Quick_Version1(task, "", "16", "16", "15", "", "done", "C", "27", Grp)));
            JObject done = WaitPushes(doer, 2).Last();
            Assert.Contains("Status: C", (string)done["message"]["notification"]["body"]);
            Assert.Equal(2, WaitPushes(creator, 2).Length);

            string master = Scalar("SELECT Sno FROM task_master WHERE TaskNo=" + task).ToString();
            string detail = Scalar("SELECT Sno FROM task_details WHERE MasterSno=" + master).ToString();
            var rows = new DataTable("Update");
            // Builds the one-row table UpdateTaskNew_V takes. Flag U updates detail row DSno,
            // moving user 16's target three days ahead with status O.
            foreach (string c in new[] { "Flag", "MasterSno", "TaskUserSno", "TargetDate", "Remarks", "Status", "DSno", "UserSno" }) rows.Columns.Add(c);
            rows.Rows.Add("U", master, "16", DateTime.Today.AddDays(3).ToString("yyyy-MM-dd"), "again", "O", detail, "15");
            // The call runs under en-US culture, and the finally restores the thread's previous
            // culture even if it throws, so later tests on this thread are unaffected.
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            try { Svc.UpdateTaskNew_V(task, "15", Today, Today, "Pushed", "Task body", "", "", Cr.DtCompress(rows), null, "0", "27", Grp); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
            // Status O comes back as PO, followed by the new target in dd/MM/yy, in the assignee's
            // third push.
            Assert.Contains("Status: PO - Dt: " + DateTime.Today.AddDays(3).ToString("dd/MM/yy"), (string)WaitPushes(doer, 3).Last()["message"]["notification"]["body"]);

            // Deleting the task sends a fourth push to the assignee, with status DE.
            Assert.Equal("1", First(Svc.DeleteTaskNew_V("15", task, "27", Grp)));
            Assert.Contains("Status: DE", (string)WaitPushes(doer, 4).Last()["message"]["notification"]["body"]);
        }

        [Fact]
        public void KkGroupPushesWithoutImage()
        {
            // Group kk runs the same flow, but its push has a fixed title, the task number and
            // description in the body, and no image.
            string doer = Token(2, "kk");
            string task = NewTask("2", sub: "Kk", grp: "kk");
            JObject push = WaitPushes(doer, 1).Single();
            Assert.Equal(" Task Assigned by ADM", (string)push["message"]["notification"]["title"]);
            Assert.StartsWith(task + " - Task body", (string)push["message"]["notification"]["body"]);
            Assert.Null(push["message"]["notification"]["image"]);
            // The log lookup uses DB_Access directly with group "kk" instead of Grp.
            Assert.NotNull(Task1.App_Codes.DB_Access.ExecuteScalar("SELECT Sno FROM task_notificationlog WHERE MessageID='" + push["name"] + "'", "kk"));

            Svc.UpdateTaskNew_Quick_Version1(task, "", "2", "2", "1", "", "over", "C", "27", "kk");
            // The completion title for kk names the user who completed the task and the task ID,
            // with the leading space and trailing ". " kept.
            Assert.Equal(" Ravi - ID " + task + " Completed. ", (string)WaitPushes(doer, 2).Last()["message"]["notification"]["title"]);
        }

        [Fact]
        public void TaskImagesGoToS3AndComeBack()
        {
            // Casting i * 7 to byte wraps modulo 256 (i = 40 gives 280, stored as 24). The 16 GUID
            // bytes appended at the end make each run's image unique.
            byte[] image = Enumerable.Range(0, 70000).Select(i => (byte)(i * 7)).Concat(Guid.NewGuid().ToByteArray()).ToArray();
            string task = NewTask("2");
            Assert.Equal("1", First(Svc.ITaskimageNew_V("1", image, task, "27", Grp)));
            // Reading back is retried until the returned bytes match exactly.
            Assert.Equal(image, WaitFor(() => Svc.ViewTaskImageNew_V(task, "27", Grp), b => b != null && b.SequenceEqual(image)));
            // The object is stored at s3/test-bucket/GTask/Gtask_<group>/<task>/<ddMMyyyy>/<task>;
            // this date folder has eight digits, unlike Day.
            Assert.True(File.Exists(Path.Combine(StubData, "s3", "test-bucket", "GTask", "Gtask_" + Grp, task, DateTime.Now.ToString("ddMMyyyy"), task)));

            byte[] small = Guid.NewGuid().ToByteArray(), other = Guid.NewGuid().ToByteArray();
            // An image passed to InsertTaskDetails is stored the same way and read back by the
            // task number the call returns.
            string details = First(Svc.InsertTaskDetails("1", Today, Today, Today, "S", "T", "2", "r", small, "27", Grp));
            Assert.Equal(small, WaitFor(() => Svc.ViewTaskImageNew_V(details, "27", Grp), b => b != null && b.SequenceEqual(small)));
            // An image given when the task is created is read back by that task's number.
            string withImage = NewTask("3", image: other);
            Assert.Equal(other, WaitFor(() => Svc.ViewTaskImageNew_V(withImage, "27", Grp), b => b != null && b.SequenceEqual(other)));
        }

        static string[] Mails(string containing) =>
            Directory.GetFiles(Path.Combine(StubData, "mail", "new")).Select(File.ReadAllText).Where(m => m.Contains(containing)).ToArray();

        [Fact]
        public void LeaveMail()
        {
            // Makes sure project 1 exists, then adds a Full Day leave row with Laction A,
            // MailSendInfo 0 and a unique reason to find its mail by.
            Run("USE Gtask_" + Grp + "; INSERT INTO projects (Sno, Names) VALUES (1, 'Main') ON DUPLICATE KEY UPDATE Names='Main';" +
                "INSERT INTO taskpermission (UserSno, Dtstamp, ADate, Job, Type, JSTime, JCTime, Laction, ProjectSno, MailSendInfo, Reason) VALUES" +
                " (2, NOW(), NOW() - INTERVAL 1 HOUR, 'Full Day', 0, CONCAT(CURDATE(), ' 09:00'), CONCAT(CURDATE(), ' 18:00'), 'A', 1, 0, 'fever-" + Guid.NewGuid().ToString("N") + "')");
            // Reads the reason back from the newest taskpermission row, which is the one just
            // inserted.
            string reason = Scalar("SELECT Reason FROM taskpermission ORDER BY Sno DESC LIMIT 1").ToString();
            // A second row with Laction N is the one that must stay unmailed.
            Run("INSERT INTO Gtask_" + Grp + ".taskpermission (UserSno, Dtstamp, ADate, Job, Type, JSTime, JCTime, Laction, ProjectSno, MailSendInfo, Reason) VALUES" +
                " (2, NOW(), NOW(), 'Full Day', 0, CURDATE(), CURDATE(), 'N', 1, 0, 'cancelled')");
            Assert.Equal("1", First(Svc.SendMailleave("", "Manual", "t", Grp)));
            // GROUP_CONCAT ordered by Laction puts A before N, so "1,0" means the A row was marked
            // as mailed and the N row was not.
            Assert.Equal("1,0", Scalar("SELECT GROUP_CONCAT(MailSendInfo ORDER BY Laction) FROM taskpermission WHERE Reason IN ('" + reason + "', 'cancelled')"));
            string mail = Mails(reason).Single();
            Assert.Contains("To: leave@example.com", mail);
            Assert.Contains("STAFF LEAVE & PERMISSION DETAILS T", mail);
        }

        [Fact]
        public void TaskReportMails()
        {
            // Replaces taskassign with two rows: a pending task in category 1, and a task in
            // category 2 postponed twice, to three days ahead.
            Run("USE Gtask_" + Grp + "; DELETE FROM taskassign; INSERT INTO taskassign (TaskNo, TUserSno, Type, AssignDate, TargetDate, Status, Task, PospandCnt, PospandingDate, Description) VALUES" +
                " (1, 2, 1, NOW(), CURDATE(), 'P', 'mail me', 0, NULL, 'open')," +
                " (2, 3, 2, NOW(), CURDATE() + INTERVAL 1 DAY, 'O', 'postponed', 2, CURDATE() + INTERVAL 3 DAY, 'later')");
            // Each entry is the report kind, its filter argument and the subject prefix; only
            // SELCAT takes a quoted status list.
            foreach (var kind in new[] { new[] { "SELCAT", "'PEN','POST'", "Selcted Category" }, new[] { "USERS", "", "User Wise" }, new[] { "CAT", "", "Category Wise" }, new[] { "POSREQ", "", "Pos.Req" } })
            {
                string subject = kind[2] + " Task Details On " + DateTime.Now.ToString("dd-MM-yyyy");
                // Counting matching mails before the call lets the wait below look for exactly one
                // new one.
                int before = Mails(subject).Length;
                byte[] answer = Svc.SendMailTaskDetails_Cat(kind[1], kind[0], Grp);
                // The answer must decode through Cr.BY_Decompress into a workbook. The POSREQ
                // report holds the postponed row's text; the other reports hold the pending row's
                // text.
                using (var book = new XLWorkbook(new MemoryStream(Cr.BY_Decompress(answer))))
                    Assert.Contains(book.Worksheets.SelectMany(w => w.CellsUsed()), c => c.GetString() == (kind[0] == "POSREQ" ? "postponed" : "mail me"));
                string[] mails = WaitFor(() => Mails(subject), m => m.Length > before);
                Assert.Equal(before + 1, mails.Length);
                Assert.Contains(mails, m => m.Contains("To: tasks@example.com") && m.Contains("_Task_") && m.Contains(".xlsx\""));
            }
            // Takes the newest file in the working directory with _Task_ in its name, which is the
            // attachment the last report wrote.
            string sent = new DirectoryInfo(".").GetFiles().Where(f => f.Name.Contains("_Task_")).OrderBy(f => f.LastWriteTime).Last().FullName;
            // Opening it with FileShare.None throws if any other handle still has the file open.
            File.Open(sent, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();

            // A category with its own taskassign row gives the CAT report a worksheet named after
            // it, here Summary, whose first header cell is Sno.
            Run("USE Gtask_" + Grp + "; INSERT IGNORE INTO taskcategory (Sno, Codes, Names) VALUES (9, 'SUM', 'Summary');" +
                "INSERT INTO taskassign (TaskNo, TUserSno, Type, AssignDate, TargetDate, Status, Task, PospandCnt) VALUES (3, 2, 9, NOW(), CURDATE(), 'P', 'summed', 0)");
            using (var book = new XLWorkbook(new MemoryStream(Cr.BY_Decompress(Svc.SendMailTaskDetails_Cat("", "CAT", Grp)))))
                Assert.Equal("Sno", book.Worksheet("Summary").Cell(1, 1).GetString());
            // With taskassign empty, the report call returns null.
            Run("USE Gtask_" + Grp + "; DELETE FROM taskassign; DELETE FROM taskcategory WHERE Sno=9");
            Assert.Null(Svc.SendMailTaskDetails_Cat("", "USERS", Grp));
        }
    }
}
