/*
 * Exercises the service's task create, update, delete, history and list calls against the group
 * database, checking each effect with direct SQL. Rows builds the update table that
 * UpdateTaskNew_V takes, one row per change flagged I, U or D, and MasterSno and DetailSno look up
 * the keys those rows need. Nos reduces any list answer, whether a JSON array or a table, to its
 * sorted distinct task numbers, so the different list calls can be compared against the same
 * expected arrays.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;
using static BackEnd.Tests.Db;

namespace BackEnd.Tests
{
    public class TaskTests
    {
        static byte[] Rows(params object[][] rows)
        {
            var t = new DataTable("Update");
            foreach (string c in new[] { "Flag", "MasterSno", "TaskUserSno", "TargetDate", "Remarks", "Status", "DSno", "UserSno" }) t.Columns.Add(c);
            // Values in each object[] are matched to the columns by position, so each row must
            // give eight values in the column order above.
            foreach (object[] r in rows) t.Rows.Add(r);
            return Cr.DtCompress(t);
        }

        static string MasterSno(string taskNo) => Scalar("SELECT Sno FROM task_master WHERE TaskNo=" + taskNo).ToString();
        /// <summary>
        /// Returns the detail row of one assignee on a task; if that user is not on the task,
        /// Scalar returns null and ToString throws.
        /// </summary>
        static string DetailSno(string taskNo, int user) => Scalar("SELECT d.Sno FROM task_details d JOIN task_master m ON m.Sno=d.MasterSno WHERE m.TaskNo=" + taskNo + " AND d.TUserSno=" + user).ToString();

        [Fact]
        public void CreatingTasks()
        {
            // With Whatsappflag Y for this group, creating a task queues two rows whose key starts
            // with "Task Entry#".
            Run("UPDATE Gtask_main.company SET Whatsappflag='Y' WHERE Code='" + Grp + "'");
            long queued = WhatsappRows("Task Entry#%");
            string one = NewTask("2", reminder: "Weekly");
            Assert.Equal(queued + 2, WhatsappRows("Task Entry#%"));
            DataRow m = Query("SELECT * FROM task_master WHERE TaskNo=" + one).Rows[0];
            Assert.Equal("Single", m["Grptask"]);
            // A single assignee makes the task Single, and a Weekly reminder puts ReminderDate
            // seven days ahead.
            Assert.Equal(DateTime.Today.AddDays(7), ((DateTime)m["ReminderDate"]).Date);

            // Assignees and target dates are #-separated lists that pair up: users 2 and 3 get
            // today and today plus two days. Two assignees make the task Grp, both details start
            // as P, and Daily puts the reminder one day ahead.
            string group = NewTask("2#3", Today + "#" + DateTime.Today.AddDays(2).ToString("yyyy-MM-dd"), reminder: "Daily");
            Assert.Equal("Grp", Scalar("SELECT Grptask FROM task_master WHERE TaskNo=" + group));
            Assert.Equal(2L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM task_details d JOIN task_master m ON m.Sno=d.MasterSno WHERE m.TaskNo=" + group + " AND d.Status='P'")));
            Assert.Equal(DateTime.Today.AddDays(1), ((DateTime)Scalar("SELECT ReminderDate FROM task_master WHERE TaskNo=" + group)).Date);

            // With the flag at N nothing is queued; the flag is then set back to Y for the tests
            // that follow.
            Run("UPDATE Gtask_main.company SET Whatsappflag='N' WHERE Code='" + Grp + "'");
            queued = WhatsappRows("Task Entry#%");
            NewTask("3");
            Assert.Equal(queued, WhatsappRows("Task Entry#%"));
            Run("UPDATE Gtask_main.company SET Whatsappflag='Y' WHERE Code='" + Grp + "'");

            // InsertTaskbasic also takes #-separated users and creates one detail per user.
            string basic = First(Svc.InsertTaskbasic("1", Today, Today, Today, "Basic", "2#3", "27", Grp));
            Assert.Equal(2L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM task_details d JOIN task_master m ON m.Sno=d.MasterSno WHERE m.TaskNo=" + basic)));
            string details = First(Svc.InsertTaskDetails("1", Today, Today, Today, "DSub", "DTask", "3", "note", null, "27", Grp));
            Assert.Equal("note", Scalar("SELECT d.Remarks FROM task_details d JOIN task_master m ON m.Sno=d.MasterSno WHERE m.TaskNo=" + details));

            string tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            // Backslashes in the subject and remark, including a trailing one, are stored
            // unchanged; reminder type Date takes its date from the string passed in.
            string dated = First(Svc.InsertTaskNew_V("1", Today, Today, @"Copy to D:\", "Task body", "Date", tomorrow, "2", Today, @"in C:\", "dev", null, "0", "27", Grp));
            Assert.Equal(@"Copy to D:\|in C:\|" + tomorrow, Scalar("SELECT CONCAT(m.TaskSub, '|', d.Remarks, '|', DATE(m.ReminderDate)) FROM task_master m JOIN task_details d ON d.MasterSno=m.Sno WHERE m.TaskNo=" + dated));
        }

        [Fact]
        public void UpdatingTasks()
        {
            string task = NewTask("2#3");
            string d2 = DetailSno(task, 2), d3 = DetailSno(task, 3), tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            long queued = WhatsappRows("Update Task#%");
            byte[] update = Rows(new object[] { "I", MasterSno(task), "1", Today, "added", "P", "", "2" },
                                 new object[] { "U", MasterSno(task), "2", Today, "finished", "C", d2, "2" },
                                 new object[] { "D", MasterSno(task), "3", Today, "", "", d3, "1" });
            Assert.Equal(task, First(Svc.UpdateTaskNew_V(task, "2", Today, Today, "New sub", "New task", "Date", tomorrow, update, null, "0", "27", Grp)));
            Assert.Equal("New sub|Date", Scalar("SELECT CONCAT(TaskSub, '|', ReminderType) FROM task_master WHERE TaskNo=" + task));
            Assert.Equal("C", Scalar("SELECT Status FROM task_details WHERE Sno=" + d2));
            Assert.Null(Scalar("SELECT Sno FROM task_details WHERE Sno=" + d3));
            Assert.Equal("added", Scalar("SELECT Remarks FROM task_details WHERE TUserSno=1 AND UserSno=2 AND MasterSno=" + MasterSno(task)));
            // The update also leaves a copy of the master row in task_master_h and queues two
            // "Update Task#" rows.
            Assert.NotNull(Scalar("SELECT TaskNo FROM task_master_h WHERE TaskNo=" + task));
            Assert.Equal(queued + 2, WhatsappRows("Update Task#%"));

            string both = NewTask("2#3", from: "2");
            // Here user 2 is the creator; a U row from user 2 changes user 3's remark.
            Svc.UpdateTaskNew_V(both, "2", Today, Today, "Sub", "Task", "", "", Rows(new object[] { "U", MasterSno(both), "3", Today, "new remark", "P", DetailSno(both, 3), "2" }), null, "0", "27", Grp);
            Assert.Equal("new remark", Scalar("SELECT Remarks FROM task_details WHERE Sno=" + DetailSno(both, 3)));

            string quick = NewTask("3");
            // A quick update with status O sets both the status and the new target date.
            Assert.Equal("1", First(Svc.UpdateTaskNew_Quick(quick, "", "3", tomorrow, "later", "O", "27", Grp)));
            Assert.Equal("O|" + tomorrow, Scalar("SELECT CONCAT(Status, '|', TargetDate) FROM task_details WHERE Sno=" + DetailSno(quick, 3)));
            string slash = NewTask("3");
            Assert.Equal("1", First(Svc.UpdateTaskNew_Quick(slash, "", "3", tomorrow, @"saved in C:\", "O", "27", Grp)));
            Assert.Equal(@"saved in C:\", Scalar("SELECT Remarks FROM task_details WHERE Sno=" + DetailSno(slash, 3)));
            // An unknown task number gives "-1".
            Assert.Equal("-1", First(Svc.UpdateTaskNew_Quick("999999", "", "3", "", "x", "C", "27", Grp)));
            // Version1 with status C completes the detail and resets its target to today. After
            // the two quick updates, task_details_h holds two rows for this detail.
            Assert.Equal("1", First(Svc.UpdateTaskNew_Quick_Version1(quick, "", "3", "3", "1", "", "done", "C", "27", Grp)));
            Assert.Equal("C|" + Today, Scalar("SELECT CONCAT(Status, '|', TargetDate) FROM task_details WHERE Sno=" + DetailSno(quick, 3)));
            Assert.Equal(2L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM task_details_h WHERE Sno=" + DetailSno(quick, 3))));

            // InsertTaskDetails_Update moves the detail to user 2 with the new remark and status
            // P, and returns the task number.
            Assert.Equal(quick, First(Svc.InsertTaskDetails_Update("1", Today, tomorrow, Today, "S", "T", "2", "moved", null, quick, "P", DetailSno(quick, 3), "27", Grp)));
            Assert.Equal("2|moved|P", Scalar("SELECT CONCAT(TUserSno, '|', Remarks, '|', Status) FROM task_details WHERE MasterSno=" + MasterSno(quick)));
        }

        [Fact]
        public void DeletingATask()
        {
            string task = NewTask("2#3");
            string master = MasterSno(task);
            // Deleting removes the master and both details, moves them to the history tables with
            // status D, and a second delete of the same task returns "-1".
            Assert.Equal("1", First(Svc.DeleteTaskNew_V("1", task, "27", Grp)));
            Assert.Null(Scalar("SELECT Sno FROM task_master WHERE TaskNo=" + task));
            Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM task_details WHERE MasterSno=" + master)));
            Assert.Equal(2L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM task_details_h WHERE HStatus='D' AND MasterSno=" + master)));
            Assert.Equal("D", Scalar("SELECT Hstatus FROM task_master_h WHERE TaskNo=" + task));
            Assert.Equal("-1", First(Svc.DeleteTaskNew_V("1", task, "27", Grp)));
        }

        [Fact]
        public void OneTaskAndItsHistory()
        {
            string task = NewTask("2#3", sub: "Hist");
            // The view has one row per assignee, both with status PEN.
            DataTable view = Table(Svc.ViewTaskNew_V(int.Parse(task), "27", Grp));
            Assert.Equal(2, view.Rows.Count);
            Assert.All(view.Rows.Cast<DataRow>(), r => Assert.Equal("PEN", r["Status"]));
            Svc.UpdateTaskNew_Quick(task, "", "2", DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"), "first", "O", "27", Grp);
            Svc.UpdateTaskNew_Quick(task, "", "2", "", "second", "C", "27", Grp);

            DataTable history = Table(Svc.GetHistoryRemarks("2", task, Grp));
            // The history holds the earlier remarks, "do it" and then "first"; the latest remark,
            // "second", is not among them.
            Assert.Equal(new[] { "do it", "first" }, history.Rows.Cast<DataRow>().Select(r => r["Remarks"].ToString()).ToArray());
            JArray json = JArray.Parse(Encoding.UTF8.GetString(Svc.GetHistoryRemarksV1("2", task, Grp)));
            // The V1 JSON form gives the statuses PO and PE in that order, with a user name on the
            // second entry.
            Assert.Equal(new[] { "PO", "PE" }, json.Select(j => (string)j["Status"]).ToArray());
            Assert.Equal("Ravi", (string)json[1]["Names"]);
        }

        static string[] Nos(byte[] answer)
        {
            // A JSON answer starts with '['; anything else is decoded as a table.
            if (answer.Length > 0 && answer[0] == '[')
                return JArray.Parse(Encoding.UTF8.GetString(answer)).Select(j => (string)j["TaskNo"]).Distinct().OrderBy(x => x).ToArray();
            return Table(answer).Rows.Cast<DataRow>().Select(r => r["TaskNo"].ToString()).Distinct().OrderBy(x => x).ToArray();
        }

        [Fact]
        public void TaskListsByStatus()
        {
            // User 20 assigns the tasks and user 21 does them.
            Run("INSERT IGNORE INTO Gtask_" + Grp + ".users (Sno, Codes, Names, SName, Status, UType) VALUES (20, 'BOSS', 'Boss', 'BOS', 'Y', 3), (21, 'DOER', 'Doer', 'DOE', 'Y', 3)");
            string yesterday = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            // Creates one task per status code, each from user 20 to user 21.
            var tasks = new[] { "PE", "TO", "PR", "CO", "LI", "HO" }.ToDictionary(s => s, s => NewTask("21", from: "20"));
            void Set(string code, string status, string target) =>
                Run("UPDATE Gtask_" + Grp + ".task_details d JOIN Gtask_" + Grp + ".task_master m ON m.Sno=d.MasterSno SET d.Status='" + status + "', d.TargetDate='" + target + "', d.Dtstamp=NOW() WHERE m.TaskNo=" + tasks[code]);
            // PE stays as created; TO is pending with yesterday's target; PR is O with tomorrow's
            // target; CO, LI and HO are C, L and H with today's target.
            Set("TO", "P", yesterday); Set("PR", "O", tomorrow); Set("CO", "C", Today); Set("LI", "L", Today); Set("HO", "H", Today);

            foreach (var t in tasks)
            {
                string[] expected = { t.Value };
                Assert.Equal(expected, Nos(Svc.ViewTaskToday(t.Key, 21, "27", Grp)));
                Assert.Equal(expected, Nos(Svc.ViewTaskTodayV1(t.Key, 21, "27", Grp)));
                Assert.Equal(expected, Nos(Svc.ViewTaskTodayV2(t.Key, 21, "27", Grp)));
                // Each code lists only its own task in all three ViewTaskToday versions. In
                // ViewTaskAllsplitV3, PE also takes the O task, so "PE" returns both the PE and
                // the PR tasks.
                string[] split = t.Key == "PE" ? new[] { t.Value, tasks["PR"] }.OrderBy(x => x).ToArray() : expected;
                Assert.Equal(split, Nos(Svc.ViewTaskAllsplitV3(t.Key, 21, "", "27", Grp)));
            }
            string[] all = tasks.Values.OrderBy(x => x).ToArray();
            Assert.Equal(all, Nos(Svc.ViewTaskAllV1("", 21, "27", Grp)));
            Assert.Equal(all, Nos(Svc.ViewTaskAllV2("", 21, "", "27", Grp)));
            Assert.Equal(all, Nos(Svc.ViewTaskshortTabNew_Version1("", "", "", "", "", 21, "", "27", Grp)));
            // The status filter takes a quoted SQL list: 'C' gives only CO, and 'P' gives PE and
            // TO, which both have status P.
            Assert.Equal(new[] { tasks["CO"] }, Nos(Svc.ViewTaskshortTabNew_V("", "", "", "", "'C'", 21, "", "27", Grp)));
            Assert.Equal(new[] { tasks["PE"], tasks["TO"] }.OrderBy(x => x), Nos(Svc.ViewTaskshortTabNew_V("", "", "", "", "'P'", 21, "", "27", Grp)));
            // The second pair of dates filters on target date, so yesterday gives only TO. The
            // first pair, set to today, gives every task, and set to yesterday gives none.
            Assert.Equal(new[] { tasks["TO"] }, Nos(Svc.ViewTaskshortTabNew_V("", "", yesterday, yesterday, "", 21, "", "27", Grp)));
            Assert.Equal(all, Nos(Svc.ViewTaskshortTabNew_V(Today, Today, "", "", "", 21, "", "27", Grp)));
            Assert.Empty(Nos(Svc.ViewTaskshortTabNew_V(yesterday, yesterday, "", "", "", 21, "", "27", Grp)));

            // from user 20's side: a task whose newest row is pending and an older one complete, a task held two days ago,
            // and a task overdue for 20 that has no target date for user 1
            string mixed = NewTask("1#20", from: "20"), held = NewTask("20", from: "20"), gap = NewTask("1#20", from: "20");
            // IF on TUserSno gives user 1 a complete row with today's target, stamped a minute
            // earlier, and gives user 20 a pending row with tomorrow's target, stamped now.
            Run("USE Gtask_" + Grp + "; UPDATE task_details d JOIN task_master m ON m.Sno=d.MasterSno SET d.Status=IF(d.TUserSno=1, 'C', 'P'), d.TargetDate=IF(d.TUserSno=1, CURDATE(), CURDATE() + INTERVAL 1 DAY), d.Dtstamp=IF(d.TUserSno=1, NOW() - INTERVAL 1 MINUTE, NOW()) WHERE m.TaskNo=" + mixed + ";" +
                "UPDATE task_details d JOIN task_master m ON m.Sno=d.MasterSno SET d.Status='H', d.Dtstamp=NOW() - INTERVAL 2 DAY WHERE m.TaskNo=" + held + ";" +
                "UPDATE task_details d JOIN task_master m ON m.Sno=d.MasterSno SET d.TargetDate=IF(d.TUserSno=1, NULL, CURDATE() - INTERVAL 1 DAY) WHERE m.TaskNo=" + gap);
            // Because mixed's newest row is pending, it is not listed as complete for user 20, and
            // ViewTaskAllV1 shows it as PE; QuikActionV1 still counts one complete.
            Assert.DoesNotContain(mixed, Nos(Svc.ViewTaskAllsplitV3("CO", 20, "", "27", Grp)));
            Assert.Equal(1, Convert.ToInt32(Table(Svc.QuikActionV1("20", Grp)).Rows[0]["Complete"]));
            Assert.Equal(new[] { "PE" }, JArray.Parse(Encoding.UTF8.GetString(Svc.ViewTaskAllV1("", 20, "27", Grp))).Where(j => (string)j["TaskNo"] == mixed).Select(j => (string)j["Status"]).ToArray());
            Assert.Contains(held, Nos(Svc.ViewTaskshortTabNew_Version1("", "", "", "", "", 20, "", "27", Grp)));
            DataRow row = Table(Svc.ViewTaskshortTabNew_V("", "", "", "", "", 20, "", "27", Grp)).Rows.Cast<DataRow>().Single(r => r["TaskNo"].ToString() == gap);
            // User 20's row on gap shows TO with yesterday's date as dd/MM/yyyy, even though user
            // 1 has no target date.
            Assert.Equal("TO|" + DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"), row["Status"] + "|" + row["TargetDate"]);
        }
    }
}
