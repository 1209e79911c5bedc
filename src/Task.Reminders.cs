/*
 * Sends task reminders from a partial service class. CurrentTaskReminderPushNotification finds
 * task details due today, groups them by user mobile number, and for each detail row builds a
 * message text, renders an image, creates a PDF and hands all three to a notification sender.
 * TaskNotification has two branches chosen by its value argument. One sends reminder pushes and
 * moves Daily and Weekly reminder dates forward; the other pushes to a fixed list of users and
 * logs each outcome. Both methods run queries through DB_Access with GrpCode, return a one-column
 * table packed by Cr.DtCompress, and rethrow any exception as a FaultException.
 */
using System;
using System.Drawing.Imaging;
using System.Data;
using Task1.App_Codes;
using System.ServiceModel;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.Net.Mail;
using ClosedXML.Excel;
using System.Web;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Data.SqlTypes;
using System.Windows.Forms;

namespace TaskSvr
{
    public partial class Task : ITask

    {
        #region CurrentTaskReminder
        /// <summary> 
        /// CurrentTaskReminderPushNotification
        /// </summary>
        /// <returns>byte[]</returns>
        public byte[] CurrentTaskReminderPushNotification(string valueleaveDS, string Username, string opt_Type, string GrpCode)
        {
            // The whole body is wrapped so that any database, image or PDF failure reaches the
            // service caller as a FaultException.
            try
            {
                DataTable ResultDT = new DataTable();
                DataSet ds = new DataSet();
                // The result table has one "Result" column. It gets a "1" row only when no mobile
                // numbers are found; otherwise it is returned with no rows.
                ResultDT.Columns.Add("Result");
                ResultDT.TableName = "InsertCurrentTask";
                // One batch returns two tables with the same filter: status P or O, target date
                // today, and TUserSno 23 left out. Table 0 holds the distinct mobile numbers and
                // table 1 holds the task rows. A missing mobile becomes 0 in both tables, so the
                // filter below can still match them.
                ds = DB_Access.ExecuteDataSet(" SELECT   distinct ifnull( u.Mobile,0) Mobile " +
                                                " FROM task_details d inner join task_master m on m.sno=d.MasterSno inner join users u on u.sno=d.TUserSno " +
                                                "  WHERE (d.Status = 'P' or  d.Status='O') AND d.TargetDate = CURDATE()   and   d.TUserSno not in (23)  " +
                                                "  order by u.Mobile,d.TargetDate;      " +

                                                "  SELECT   distinct " +
                                                "  u.Names, d.TUserSno TUserSno, m.TaskNo,m.Task, DATE_FORMAT(d.TargetDate, '%d/%m/%y') TargetDate, d.Remarks ,ifnull( u.Mobile,0) Mobile " +
                                                "  FROM task_details d inner join task_master m on m.sno=d.MasterSno inner join users u on u.sno=d.TUserSno WHERE (d.Status = 'P' or  d.Status='O')  AND " +
                                                "   d.TargetDate = CURDATE() and   d.TUserSno not in (23)     " +
                                                "   order by u.Mobile,d.TargetDate "
                                                , GrpCode);

                if (ds.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i <= ds.Tables[0].Rows.Count - 1; i++)
                    {
                        // Picks the table 1 rows whose Mobile equals this number, using a
                        // DataTable.Select string filter.
                        DataRow[] cds = ds.Tables[1].Select("Mobile='" + ds.Tables[0].Rows[i]["Mobile"] + "'");
                        // Only numbers longer than nine characters are processed, so the 0 that
                        // stands for a missing mobile is skipped.
                        if (ds.Tables[0].Rows[i]["Mobile"].ToString().Length > 9)
                        {
                            string Whatsappnuber = "";
                            string Greeting = "";
                            foreach (DataRow H in cds)
                            {
                                Greeting = "";
                                Whatsappnuber = "";
                                string TaskNo = "", TUserSno = "";
                                TaskNo = Convert.ToString(H["TaskNo"]);
                                TUserSno = Convert.ToString(H["TUserSno"]);
                                // Greeting holds the target date already formatted as dd/mm/yy by
                                // the query, and it is shown as the date in the status line and
                                // image.
                                Greeting = Convert.ToString(H["TargetDate"]);
                                Whatsappnuber = Convert.ToString(H["TaskNo"]);
                                // Loads the detail rows for this task and user, with assigner and
                                // assignee names looked up by subqueries. A P or O row whose
                                // target date is before today becomes TO. Otherwise P becomes PE
                                // and O becomes PO when a target date exists, else NT. Other
                                // statuses pass through unchanged. For example, P with a target
                                // date of yesterday gives a DATEDIFF of -1, so TO.
                                string query5 = "  select  d.TUserSno, (select names from users where sno= d.userSno) StrAssigned,m.Tasksub,m.Task, (select names from users where sno= d.TUserSno) StrAssignedto,DATE_FORMAT(d.TargetDate, '%d/%m/%y') TargetDate,  CASE WHEN d.status = 'P' THEN IF(DATEDIFF(DATE_FORMAT(TargetDate, '%Y/%m/%d'), DATE_FORMAT(NOW(), '%Y/%m/%d')) < 0, 'TO',  IF(IFNULL(TargetDate, 0) > 0, 'PE', 'NT')) WHEN d.status = 'O' THEN IF(DATEDIFF(DATE_FORMAT(TargetDate, '%Y/%m/%d'), DATE_FORMAT(NOW(), '%Y/%m/%d')) < 0, 'TO',   IF(IFNULL(TargetDate, 0) > 0, 'PO', 'NT')) ELSE d.status     END AS Status  from  task_details d  inner join task_master m on m.sno=d.MasterSno where m.TaskNo = " + TaskNo + " and d.TUserSno = " + TUserSno + " ";
                                DataSet dsWorkStatus1 = DB_Access.ExecuteDataSet(query5, GrpCode);                               
                                // Each detail row produces its own image, PDF and notification.
                                for (int j = 0; j <= dsWorkStatus1.Tables[0].Rows.Count - 1; j++)
                                {
                                    string JpegImages = "", penidng = "";
                                    // A timestamp to the second plus a GUID without hyphens keeps
                                    // image names distinct, even for rows handled in the same
                                    // second.
                                    var uniqueName = DateTime.Now.ToString("ddMMyyyyHHmmss") + Guid.NewGuid().ToString("N");

                                    // The message has three lines, for example "Assign: A --> B",
                                    // "Status: PE - Dt: 25/12/24" and "Remark : <Tasksub>".
                                    penidng = "Assign: " + dsWorkStatus1.Tables[0].Rows[j]["StrAssigned"].ToString().Trim() + " --> " + dsWorkStatus1.Tables[0].Rows[j]["StrAssignedto"] + "\n";
                                    penidng += $"Status: {dsWorkStatus1.Tables[0].Rows[j]["Status"].ToString().Trim()} - Dt: {Greeting}\n";
                                    penidng = penidng + "Remark : " + dsWorkStatus1.Tables[0].Rows[j]["Tasksub"];
                                    CreatePushNotificationImage(uniqueName, TaskNo + " - " + dsWorkStatus1.Tables[0].Rows[j]["Tasksub"], dsWorkStatus1.Tables[0].Rows[j]["StrAssigned"].ToString().Trim(), dsWorkStatus1.Tables[0].Rows[j]["StrAssignedto"].ToString(), dsWorkStatus1.Tables[0].Rows[j]["Status"].ToString().Trim(), Greeting, dsWorkStatus1.Tables[0].Rows[j]["Tasksub"].ToString());
                                    // The URL is built from serverIP, a folder named by today's
                                    // date as ddMMyy, and uniqueName plus "Task.png". It has to
                                    // match where CreatePushNotificationImage writes the file.
                                    JpegImages = "http://" + serverIP + "/Whatsappimage/" + DateTime.Now.ToString("ddMMyy") + "/" + uniqueName + "Task.png";
                                    // A PDF is created again for every detail row, even when rows
                                    // share the same TaskNo.
                                    var pdfname = Create_Pdf_new(TaskNo, GrpCode);
                                    write_info_logfile("NofifyMessge " + penidng);
                                    // TUserSno is passed in two argument positions, and the text
                                    // "27" is passed as a fixed argument.
                                    NotificationcallSendEmptyimage(dsWorkStatus1.Tables[0].Rows[j]["TUserSno"].ToString(), dsWorkStatus1.Tables[0].Rows[j]["Tasksub"].ToString(), penidng, "", JpegImages, pdfname, TaskNo, "27", dsWorkStatus1.Tables[0].Rows[j]["TUserSno"].ToString(), GrpCode);
                                }
                            }
                        }
                    }
                }
                else
                    ResultDT.Rows.Add("1");
                return Cr.DtCompress(ResultDT);
            }
            catch (Exception ex)
            {
                // Only the exception message goes into the fault; the stack trace is not passed
                // on.
                throw new System.ServiceModel.FaultException(ex.Message);
            }
         
        }
        #endregion

        #region TaskNotification
        /// <summary>
        /// A value of exactly "Hourly" selects the reminder branch; any other value, including
        /// null, runs the fixed-user push branch.
        /// </summary>
        public byte[] TaskNotification(string value, string GrpCode)
        {

            #region TaskReminder
            if (value == "Hourly")
            {
                DataSet dsWorkStatus;
                try
                {
                    int i;
                    // Selects tasks that have a ReminderType and a detail in status P or O. Weekly
                    // and Daily tasks qualify only when ReminderDate falls on today, while any
                    // other type qualifies on every call. Grouping by TaskNo gives one row per
                    // task with its latest target date. The user joined is the task's UserSno, and
                    // now() supplies the reminder time.
                    dsWorkStatus = DB_Access.ExecuteDataSet("select u.sno,u.Names ,u.MNID ,t.ReminderType,t.ReminderDate , t.TaskNo,t.task, t.TaskSub,max(td.TargetDate) TargetDate,td.Status,now() Dt from task_master t inner join task_details td on t.Sno=td.MasterSno inner join users u on u.sno=t.UserSno  where  t.ReminderType is not null and td.Status in ('P','O') AND ( (t.ReminderType IN ('Weekly', 'Daily') AND DATE(t.ReminderDate) = CURDATE()) oR t.ReminderType NOT IN ('Weekly', 'Daily') )  group by  t.TaskNo ", GrpCode);
                    if (dsWorkStatus.Tables[0].Rows.Count > 0)
                    {
                        for (i = 0; i <= dsWorkStatus.Tables[0].Rows.Count - 1; i++)
                        {
                            // Pushes to the user's MNID with the reminder type in the title and
                            // task, subject, target date and reminder time in the body.
                            PushNotificationios(dsWorkStatus.Tables[0].Rows[i]["MNID"].ToString().Trim(), "Reminder :- " + dsWorkStatus.Tables[0].Rows[i]["ReminderType"].ToString().Trim(), " Task : " + dsWorkStatus.Tables[0].Rows[i]["task"].ToString().Trim() + "\n Task Sub:" + dsWorkStatus.Tables[0].Rows[i]["TaskSub"].ToString().Trim() + "\n Target Dt:" + dsWorkStatus.Tables[0].Rows[i]["TargetDate"].ToString().Trim() + "\nReminder Time :" + dsWorkStatus.Tables[0].Rows[i]["Dt"].ToString().Trim(),
                                "", "", "", dsWorkStatus.Tables[0].Rows[i]["TaskNo"].ToString().Trim(), "27", dsWorkStatus.Tables[0].Rows[i]["ReminderType"].ToString().Trim(), GrpCode);

                            // Logs the reminder against the same user sno, which is passed in two
                            // argument positions.
                            NotificationLog(dsWorkStatus.Tables[0].Rows[i]["sno"].ToString().Trim(), "0", "0", "Reminder", dsWorkStatus.Tables[0].Rows[i]["task"].ToString().Trim(), dsWorkStatus.Tables[0].Rows[i]["sno"].ToString().Trim(), "", "", "reminder", GrpCode);

                            // Moving ReminderDate forward stops a Weekly or Daily task from
                            // matching again until that day. For example, a Daily run on the 10th
                            // sets the date to the 11th at the current time, and DATE() then
                            // matches only on the 11th. Other reminder types are never updated
                            // here, so they fire on every call.
                            if (dsWorkStatus.Tables[0].Rows[i]["ReminderType"].ToString().Trim() == "Weekly")
                            {
                                DB_Access.ExecuteNonQuery(" Update task_master Set ReminderDate= NOW() + INTERVAL 7 DAY where  TaskNo=" + dsWorkStatus.Tables[0].Rows[i]["TaskNo"].ToString().Trim() + "; ", GrpCode);
                            }

                            if (dsWorkStatus.Tables[0].Rows[i]["ReminderType"].ToString().Trim() == "Daily")
                            {
                                DB_Access.ExecuteNonQuery(" Update task_master Set ReminderDate= NOW() + INTERVAL 1 DAY where  TaskNo=" + dsWorkStatus.Tables[0].Rows[i]["TaskNo"].ToString().Trim() + "; ", GrpCode);
                            }


                        }
                    }

                    // This branch always returns a single "1" row, whether or not any reminders
                    // were sent.
                    DataTable ResultDT1 = new DataTable();
                    ResultDT1.Columns.Add("Result");
                    ResultDT1.TableName = "InsertCurrentTask";
                    ResultDT1.Rows.Add("1");
                    return Cr.DtCompress(ResultDT1);
                }
                catch (Exception ex)
                {
                    throw new System.ServiceModel.FaultException(ex.Message);

                }
            }
            #endregion 
            else
                #region Servercheking
            {

                DataSet dsWorkStatus;
                try
                {



                    // Table 0 holds the MNIDs of the listed users whose MNID is longer than one
                    // character. Table 1 holds the snos for the same condition, with user 23 added
                    // to the list.
                    dsWorkStatus = DB_Access.ExecuteDataSet(@"Select ifnull(MNID,'') MNID 
                                                              from USERS where length(ifnull(MNID,''))>1 and sno in
                                                               (22,11,19,16,13,21,12,10,6,3,18,21) ;

                                                                Select sno from USERS where length(ifnull(MNID,''))>1 and sno in
                                                              (22,11,19,16,13,21,12,10,6,3,18,21,23); "


                                                      , GrpCode);
                    if (dsWorkStatus.Tables[0].Rows.Count > 0)
                    {
                        // Each log entry takes its sno from row j of table 1, so the two tables
                        // are paired by row position.
                        for (int j = 0; j < dsWorkStatus.Tables[0].Rows.Count; j++)
                        {
                            // .Result blocks until the asynchronous push finishes. Its returned
                            // string is then stored as the log outcome, with DBName used as the
                            // title and "19" passed as a fixed argument.
                            String stringResult = PushNotificationios(dsWorkStatus.Tables[0].Rows[j]["MNID"].ToString().Trim(), DBName, "", "", "", "", "", "19").Result;
                            NotificationLog(dsWorkStatus.Tables[1].Rows[j]["sno"].ToString().Trim(), "0", "0", DBName, DBName, dsWorkStatus.Tables[1].Rows[j]["sno"].ToString().Trim(), "", "", stringResult, GrpCode);
                        }
                    }

                    // As in the hourly branch, a single "1" row is always returned on success.
                    DataTable ResultDT1 = new DataTable();
                    ResultDT1.Columns.Add("Result");
                    ResultDT1.TableName = "InsertCurrentTask";
                    ResultDT1.Rows.Add("1");
                    return Cr.DtCompress(ResultDT1);
                }
                catch (Exception ex)
                {
                    throw new System.ServiceModel.FaultException(ex.Message);

                }
            }
            #endregion
        }
        #endregion



    }
}
