/*
 * Creates, updates and reads tasks stored as one task_master row plus one task_details row per
 * assignee, in a database selected by the group code. The methods build SQL as concatenated text,
 * with most values passed through SqlEsc, and run it through DB_Access. Each returns a DataTable
 * compressed by Cr.DtCompress. Creation and the full update also trigger push or WhatsApp
 * notifications. The two update methods first copy the rows they change into task_master_h and
 * task_details_h, so those history tables hold values from before the edit.
 */
using MySql.Data.MySqlClient;
using System;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Task1.App_Codes;
using ClosedXML.Excel;
using System.Threading;


namespace TaskSvr
{
    public partial class Task : ITask
    {
        /// <summary>
        /// Creates a task with one detail row per assignee and returns a compressed one-row table
        /// holding the new TaskNo, or -1 when the database batch reports failure. DTUsersno,
        /// DTargetDate and DRemarks are '#'-separated lists read by the same index. The date and
        /// remark lists therefore need at least as many entries as the user list; a shorter list
        /// throws inside the try and surfaces as a FaultException. Notifications, the image upload
        /// and the WhatsApp message happen only after a successful insert.
        /// </summary>
        public byte[] InsertTaskNew_V(string MUSno, string MAssignDate, string MTaskDate, string MTaskSub, string MTask, string MReminderType, string MReminderDate, string DTUsersno, string DTargetDate, string DRemarks, string DeviceID, byte[] bytes, string USubSno, string TaskVersion, string GrpCode)
        {
            string StrAssigned;
            string[] UsNO;
            string[] ArrayTargetDate = null;
            string[] ArrayDRemarks = null;
            string userSnos = "";
            string assigneeSnos = "";
            // The next task number is max(TaskNo)+1, read before the insert and outside the try,
            // so a failure here is not logged by the catch below. With an empty table, ifnull
            // yields 0 and the first task gets number 1. Two calls running at once can read the
            // same value.
            string TaskNonew = Convert.ToString(DB_Access.ExecuteScalar("Select ifnull(max(TaskNo),0) +1 TaskNo from task_master limit 1", GrpCode));

            DataTable DT_Result = new DataTable();
            DT_Result.TableName = "InsertTask";
            DT_Result.Columns.Add("Result");

            try
            {
                string addRty = "";
                string addrt = "";

                // Any non-blank reminder type adds the ReminderType and ReminderDate columns. A
                // blank MReminderDate becomes SQL NULL, and a supplied one is stored as given.
                if (MReminderType.Trim().Length > 0)
                {
                    addRty = ",`ReminderType`,ReminderDate";
                    addrt = ",'" + SqlEsc(MReminderType) + "'," + (MReminderDate.Trim().Length > 0 ? "'" + SqlEsc(MReminderDate) + "'" : "NULL");

                    // Weekly and daily ignore MReminderDate and set the first reminder from the
                    // database clock, seven days or one day ahead. ToLower makes the match
                    // case-insensitive, but the type is not trimmed here, so " weekly" falls back
                    // to the generic branch above.
                    if (MReminderType.ToLower() == "weekly")
                    {
                        addRty =
                        ",`ReminderType`,ReminderDate";
                        addrt =
                        ",'" + SqlEsc(MReminderType) + "' , NOW() + INTERVAL 7 DAY";
                    }
                    else if (MReminderType.ToLower() == "daily")
                    {
                        addRty =
                        ",`ReminderType`,ReminderDate";
                        addrt =
                        ",'" + SqlEsc(MReminderType) + "' ,NOW() + INTERVAL 1 DAY";
                    }

                }
                else
                {
                    addRty = "";
                    addrt = "";
                }

                string MTaskSub2 = SqlEsc(MTaskSub);
                string MTask2 = SqlEsc(MTask);

                // One multi-statement batch resets @m, then inserts the master row with AssignDate
                // built from the given date plus the current server time. last_insert_id() then
                // stores the master's auto key in @m, and each detail insert appended below
                // references it as MasterSno. The detail statements therefore rely on running in
                // the same session as this insert.
                string SQLI =
                "Set @m=0;  Insert into task_master(`TaskNo` ,  `UserSno` ,  `Dtstamp` ,  `Laction`,  `AssignDate` ,  `TaskDate` ,  `TaskSub`,`Task` " + addRty + " ,LUpdateUsersno,Sub_Usersno) Values(" + TaskNonew + ",'" + SqlEsc(MUSno) + "',now(),'A',CONCAT('" + SqlEsc(MAssignDate) + "', ' ', TIME(NOW()))  ,'" + SqlEsc(MTaskDate) + "','" + MTaskSub2 + "','" + MTask2 + "' " + addrt + ",'" + SqlEsc(MUSno) + "','" + SqlEsc(USubSno) + "'); Select last_insert_id() into @m ;";

                string[] ArrayUserSno = DTUsersno.Split('#');
                ArrayTargetDate = DTargetDate.Split('#');
                ArrayDRemarks = DRemarks.Split('#');

                // Each assignee gets a detail row with status 'P' and Laction 'A'. userSnos
                // collects ",sno" per assignee, so users "5#9" give ",5,9".
                for (var c = 0; c <= ArrayUserSno.Length - 1; c++)
                {
                    string remark = SqlEsc(ArrayDRemarks[c]);

                    SQLI = SQLI + " Insert into task_details(`UserSno`,  `Dtstamp`,  `Laction`,  `MasterSno`,  `TUserSno`,  `TargetDate`,  `Remarks`,  `Status`,LUpdateUsersno) "
                    + "Values("
                    + "'" + SqlEsc(MUSno) + "',"
                    + "now(),"
                    + "'A',"
                    + "@m ,"
                    + "'" + SqlEsc(ArrayUserSno[c]) + "',"
                    + "'" + SqlEsc(ArrayTargetDate[c]) + "',"
                    + "'" + remark + "',"
                    + "'P','" + SqlEsc(MUSno) + "');";

                    userSnos = userSnos + "," + ArrayUserSno[c];

                }

                // GetUpperBound(0) is length minus one, so two or more assignees mark the task
                // 'Grp' and one assignee marks it 'Single'; "5#9" has upper bound 1 and becomes
                // 'Grp'. An empty DTUsersno still splits into one empty entry and counts as
                // single.
                if (ArrayUserSno.GetUpperBound(0) >= 1)
                {
                    SQLI = SQLI + " update  task_master set Grptask ='Grp' where TaskNo =" + TaskNonew + " ";
                }
                else
                {
                    SQLI = SQLI + " update  task_master set Grptask ='Single' where TaskNo =" + TaskNonew + " ";
                }


                // The code treats -1 from ExecuteNonQuery as failure of the whole batch. Any other
                // value counts as success, and the new TaskNo is returned.
                if (DB_Access.ExecuteNonQuery(SQLI, GrpCode) == -1)
                {
                    DT_Result.Rows.Add(-1);
                }
                else
                {
                    // Dropping the leading comma gives the plain assignee list, turning ",5,9"
                    // into "5,9", which is split again below for the notification loop.
                    assigneeSnos = userSnos.Substring(1);
                    userSnos = MUSno + userSnos;

                    DT_Result.Rows.Add(TaskNonew);

                    StrAssigned = Convert.ToString(DB_Access.ExecuteScalar("Select concat ('', ifnull(SName,'')) Assignedby From Users Where sno='" + SqlEsc(MUSno) + "' ", GrpCode));

                    UsNO = assigneeSnos.Split(',');

                    // found records whether the creator is also an assignee. When not, the loop
                    // below handles the creator once, during the first assignee's pass, and then
                    // sets found so no further copies go out.
                    bool found = UsNO.Contains(MUSno);
                    // Notifications run on a thread-pool task that is not awaited, so the method
                    // returns without waiting for them. The lambda captures the arrays, TaskNonew
                    // and found. Any exception inside, such as an unparsable target date, is only
                    // logged and ends the remaining notifications.
                    System.Threading.Tasks.Task.Run(() =>
                    {

                        try
                        {
                            for (int CntUsers = 0; CntUsers <= UsNO.Length - 1; CntUsers++)
                            {
                                string StrTasked = Convert.ToString(DB_Access.ExecuteScalar("Select concat ('    ', ifnull(SName,'')) Assignedto From Users Where sno='" + SqlEsc(UsNO[CntUsers]) + "'", GrpCode));
                                // Labels are padded to nine characters so the lines align; for
                                // example, "Assign" becomes "Assign   : ".
                                int padWidth = 9;

                                string TaskDes = 
                                "Assign".PadRight(padWidth) + ": " + StrTasked.Trim() + " <-- " + StrAssigned + "\n";
                                TaskDes = TaskDes + 
                                "Status".PadRight(padWidth) + string.Format(": PEN - Dt: {0:dd-MM-yy}\n", Convert.ToDateTime(ArrayTargetDate[CntUsers]));
                                TaskDes = TaskDes + 
                                "Remark  ".PadRight(padWidth) + ": " + ArrayDRemarks[CntUsers];

                                string MTaskimage = "";
                                string FullPath = "";
                                // Group "kk", in any case, gets a text-only message with no image
                                // or PDF: TrimRemark cuts the task text to 30 characters and the
                                // remark to 40. Other groups get a rendered PNG and a PDF.
                                if (GrpCode.ToLower() == "kk")
                                {
                                    string assignedBy = StrAssigned?.Trim() ?? "";
                                    string taskName = MTask?.Trim() ?? "";

                                    string pendingDate = Convert.ToDateTime(ArrayTargetDate[CntUsers]).ToString("dd-MM-yy");

                                    string remarks = TrimRemark(ArrayDRemarks[CntUsers]?.ToString()?.Trim() ?? "", 40);
                                    string header = TrimRemark(taskName, 30);
                                    string body_text =" Task Assigned by " + assignedBy;
                                    TaskDes = TaskNonew + " - " + header + "\nStatus: PEN • " + pendingDate + " • " + remarks;
                                    string ApkVer = Convert.ToString(DB_Access.ExecuteScalar("Select ApkVer from Users where sno=" + UsNO[CntUsers], GrpCode));

                                    NotificationcallSendEmptyimage( UsNO[CntUsers], body_text, TaskDes, "", MTaskimage, FullPath, TaskNonew, ApkVer, MUSno, GrpCode);
                                }
                                else
                                {
                                    // The image name is a timestamp followed by "1" and the loop
                                    // index, so assignees handled within the same second still get
                                    // distinct names. The URL below rebuilds the path from that
                                    // name plus today's ddMMyy folder and a "Task.png" suffix.
                                    string imagename = DateTime.Now.ToString("ddMMyyyyHHmmss") + "1" + CntUsers.ToString();
                                    CreatePushNotificationImage(imagename, TaskNonew + " - " + MTaskSub, StrAssigned, StrTasked, "PEN", Convert.ToDateTime(ArrayTargetDate[CntUsers]).ToString("dd/MM/yy"), ArrayDRemarks[CntUsers]);
                                    MTaskimage = ("http://" + serverIP + "/Whatsappimage/" + DateTime.Now.ToString("ddMMyy") + "/" + imagename + "Task.png");
                                    // Create_Pdf_new runs again for every assignee, each time for
                                    // the same task.
                                    FullPath = Create_Pdf_new(TaskNonew, GrpCode);

                                    string ApkVer = Convert.ToString(DB_Access.ExecuteScalar("Select ApkVer from Users where sno=" + UsNO[CntUsers], GrpCode));

                                    NotificationcallSendEmptyimage( UsNO[CntUsers], TaskNonew + " - " + MTaskSub, TaskDes, "", MTaskimage, FullPath, TaskNonew, ApkVer, MUSno, GrpCode);

                                }

                                // A two-second pause follows every assignee, so a task with five
                                // assignees keeps this background task busy for at least ten
                                // seconds.
                                Thread.Sleep(2000);



                                // For "kk" the creator copy is skipped, but found is still set, so
                                // this block runs only once.
                                if (!found)
                                {
                                    write_info_logfile("TaskVersion2: " + TaskVersion);
                                    if (GrpCode.ToLower() != "kk")
                                    {
                                        string ApkVer = Convert.ToString(DB_Access.ExecuteScalar("Select ApkVer from Users where sno=" + MUSno, GrpCode));
                                        NotificationcallSendEmptyimage( MUSno, TaskNonew + " - " + MTaskSub, TaskDes, "", MTaskimage, FullPath, TaskNonew, ApkVer, MUSno, GrpCode);
                                    }

                                    found = true;
                                }
                            }

                           


                        }
                        catch (Exception ex)
                        {
                            write_info_logfile("Notification error: " + ex.Message);

                        }

                        return;
                    });

                    // The attachment is saved only when bytes are present; null and empty arrays
                    // both skip it.
                    if (!(bytes == null) && bytes.Length != 0)
                    {
                        ITaskimageNew(MUSno, bytes, TaskNonew, GrpCode);
                    }

                    // WhatsApp failures are swallowed, so they cannot change the result table
                    // already filled above.
                    try
                    {
                        WhatsappNewTask(TaskNonew, GrpCode);


                    }
                    catch (Exception ex)
                    {
                    }
                }

                return Cr.DtCompress(DT_Result);
            }
            catch (Exception ex)
            {
                write_info_logfile("Error taks OK3: " + ex.Message);
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Updates one assignee's detail row of the task with this TaskNo. Returns a compressed
        /// table with 1, or -1 when no task matches or the batch reports failure. TaskUSno selects
        /// the detail row and is also written as the last updater.
        /// </summary>
        public byte[] UpdateTaskNew_Quick(string TaskNo, string TDSno, string TaskUSno, string TrgetDate, string Remarks, string Sts, string TaskVersion, string GrpCode)
        {
            try
            {
                DataTable DT_Result = new DataTable();
                DT_Result.TableName = "InsertTask";
                DT_Result.Columns.Add("Result");

                string UpdSQL = "";
                int ResultUpDate;

                // An empty result means no task_master row has this TaskNo.
                string TaskMtrSno = Convert.ToString(DB_Access.ExecuteScalar("Select Sno from task_master where TaskNo='" + SqlEsc(TaskNo) + "'", GrpCode));
                string TaskNotiSno = Convert.ToString(DB_Access.ExecuteScalar("Select Sno from task_master where TaskNo='" + SqlEsc(TaskNo) + "'", GrpCode));

                string Remarks2 = SqlEsc(Remarks);

                if (TaskMtrSno != "")
                {
                    // The history copy comes before the update in the same batch, so
                    // task_details_h receives the row as it was before this change, flagged
                    // HStatus 'L'.
                    UpdSQL = UpdSQL + " insert into task_details_h (Sno,UserSno,Dtstamp,Laction,MasterSno,TUserSno,TargetDate,Remarks,Status,HStatus,LUpdateUsersno) SELECT Sno,UserSno,Dtstamp,Laction,MasterSno,TUserSno,TargetDate,Remarks,Status,'L',LUpdateUsersno FROM task_details where Mastersno='" + SqlEsc(TaskMtrSno) + "' and TUserSno ='" + SqlEsc(TaskUSno) + "' ; ";

                    // An empty target date stamps the row with the current time instead; a
                    // non-empty one is stored as given.
                    if (TrgetDate == "")
                    {
                        UpdSQL = UpdSQL + " update task_details set Laction='E' , Dtstamp=now(), LUpdateUsersno='" + SqlEsc(TaskUSno) + "', TUserSno='" + SqlEsc(TaskUSno) + "',TargetDate=now(),Remarks='" + Remarks2 + "' ,Status='" + SqlEsc(Sts) + "' where Mastersno ='" + SqlEsc(TaskMtrSno) + "' and TUserSno ='" + SqlEsc(TaskUSno) + "' ;";
                    }
                    else
                    {
                        UpdSQL = UpdSQL + " update task_details set Laction='E' , Dtstamp=now(), LUpdateUsersno='" + SqlEsc(TaskUSno) + "', TUserSno='" + SqlEsc(TaskUSno) + "',TargetDate='" + SqlEsc(TrgetDate) + "',Remarks='" + Remarks2 + "' ,Status='" + SqlEsc(Sts) + "' where Mastersno ='" + SqlEsc(TaskMtrSno) + "' and TUserSno ='" + SqlEsc(TaskUSno) + "' ;";
                    }

                    ResultUpDate = DB_Access.ExecuteNonQuery(UpdSQL, GrpCode);

                    if (ResultUpDate == -1)
                    {
                        DT_Result.Rows.Add(-1);
                    }
                    else
                    {
                        DT_Result.Rows.Add(1);
                    }
                }
                else
                {
                    DT_Result.Rows.Add(-1);
                }


                return Cr.DtCompress(DT_Result);
            }
            catch (Exception ex)
            {
                write_info_logfile("TaskUpdateNew error: " + ex.Message);
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Applies a list of detail changes to an existing task. Returns a compressed table holding
        /// TaskNo on success, "-1" on a failed batch, or no row when Updatedata is empty.
        /// Updatedata is a compressed DataTable whose rows carry Flag I, U or D with MasterSno,
        /// TaskUserSno, TargetDate, Remarks, Status, DSno and UserSno. Statements collect into two
        /// batches, history and changes, which run after all rows are processed.
        /// </summary>
        public byte[] UpdateTaskNew_V(string TaskNo, string MUSno, string MAssignDate, string MTaskDate, string MTaskSub, string MTask, string MReminderType, string MReminderDate, byte[] Updatedata, byte[] bytes, string USubSno, string TaskVersion, string GrpCode)
        {

            DataTable DT_Result = new DataTable("ResultDT");
            string taskno_joined = "";
            DT_Result.Columns.Add("UserSno", typeof(string));
            DT_Result.Columns.Add("TaskSub", typeof(string));
            DT_Result.Columns.Add("Task", typeof(string));
            DT_Result.Columns.Add("TargetDate", typeof(string));
            DT_Result.Columns.Add("TaskType", typeof(string));
            DT_Result.Columns.Add("TUserSno", typeof(string));
            DT_Result.Columns.Add("Status", typeof(string));

            string TrDate = "";
            // Loads the task's detail rows using the status decoding of ViewTaskNew_V, except that
            // an 'O' row due today reads POST here. This table is used below to drop rows deleted
            // with flag D.
            string Fsql = " select ifnull(u.MNID,'') MNID, ";
            Fsql = Fsql + " concat(m.UserSno,',',d.TUserSno) as MTUserSno, ";
            Fsql = Fsql + " m.TaskNo, m.AssignDate, m.TaskDate, m.TaskSub, m.Task,ifnull( m.ReminderType,'') ReminderType ,  ifnull(m.ReminderDate,'') ReminderDate,";
            Fsql = Fsql + " u.Names UserName, d.TUserSno UserSno,Date_Format(d.TargetDate,'%d/%m/%Y') TargetDate,d.Remarks,  ";
            Fsql = Fsql + " CASE WHEN d.status = 'P' THEN if(datediff(Date_Format(TargetDate,'%Y/%m/%d'),Date_Format(now(),'%Y/%m/%d')) < 0,'TOUT',  if(ifnull(TargetDate,0) >0,'PEN','NT')) ";
            Fsql = Fsql + " WHEN d.status = 'O' THEN if(datediff(Date_Format(TargetDate,'%Y/%m/%d'),  Date_Format(now(),'%Y/%m/%d')) < 0,'TOUT',if(ifnull(TargetDate,0) >0,'POST','NT')) ";
            Fsql = Fsql + "  WHEN d.status = 'C' THEN 'COM' WHEN d.status = 'H' THEN 'HOLD'  ";
            Fsql = Fsql + " WHEN d.status = 'L' THEN 'LIVE' WHEN d.status = 'N' THEN 'CANCEL' END AS Status, gi.Task_Img, ";
            Fsql = Fsql + " m.Sno Mastersno,d.sno DetailSno,d.TUserSno,ifnull(su.Names, '') SubUserName from task_master m  ";
            Fsql = Fsql + " inner join task_details d on m.sno=d.MasterSno ";
            Fsql = Fsql + " inner join users u on u.sno= d.TUserSno  left join sub_users su on su.sno = m.Sub_Usersno ";
            Fsql = Fsql + " left join `Gtask_" + SqlName(GrpCode) + "_doc`.task_images gi on gi.TaskNo=m.TaskNo ";
            Fsql = Fsql + " where 1=1 and m.TaskNo='" + SqlEsc(TaskNo) + "' order by d.TargetDate asc ";

            // The master is copied into task_master_h only when no history row exists yet for this
            // TaskNo, so later edits keep that first snapshot.
            if (Convert.ToString(DB_Access.ExecuteScalar("Select TaskNo from task_master_h where TaskNo='" + SqlEsc(TaskNo) + "'", GrpCode)).Trim() == "")
            {
                taskno_joined = taskno_joined + " insert into task_master_h (Sno,UserSno,Dtstamp,Laction,TaskNo,AssignDate,TaskDate,TaskSub,Task,ReminderType,ReminderDate,Hstatus) SELECT Sno,UserSno,now(),Laction,TaskNo,AssignDate,TaskDate,TaskSub,Task,ReminderType,ReminderDate,'L' FROM task_master where TaskNo='" + SqlEsc(TaskNo) + "'; ";

            }

            DataTable DT_Response = DB_Access.ExecuteDataTable(Fsql, GrpCode);
            string UpdSQL = "";
            DataTable DT_Updatedata = DtDeCompress(Updatedata);

            DataTable DT_Result2 = new DataTable();
            DT_Result2.TableName = "InsertTask";
            DT_Result2.Columns.Add("Result");

            try
            {
                if (DT_Updatedata.Rows.Count > 0)
                {
                    for (var c = 0; c <= DT_Updatedata.Rows.Count - 1; c++)
                    {
                        // TrDate is overwritten on every row, so the notification below receives
                        // the target date of the last row in Updatedata.
                        string Flag = DT_Updatedata.Rows[c]["Flag"].ToString();
                        string MSno = DT_Updatedata.Rows[c]["MasterSno"].ToString();
                        string TUSno = DT_Updatedata.Rows[c]["TaskUserSno"].ToString();
                        string DUDate = DT_Updatedata.Rows[c]["TargetDate"].ToString();
                        TrDate = DT_Updatedata.Rows[c]["TargetDate"].ToString();
                        string DURemarks = DT_Updatedata.Rows[c]["Remarks"].ToString();
                        string STS = DT_Updatedata.Rows[c]["Status"].ToString();
                        string DSno = DT_Updatedata.Rows[c]["DSno"].ToString();
                        string ChnUSno = DT_Updatedata.Rows[c]["UserSno"].ToString();
                        string ChnSubUSno = USubSno;

                        string remindertype = "";

                        // A non-blank reminder type is written on its own unless it is "date",
                        // which also writes MReminderDate. With any other type the stored
                        // ReminderDate stays unchanged.
                        if (MReminderType.Trim().Length > 0)
                        {
                            remindertype = ",`ReminderType`='" + SqlEsc(MReminderType) + "'";
                            if (MReminderType.ToLower() == "date")
                            {
                                remindertype = "";
                                remindertype =
                                ",`ReminderType`='" + SqlEsc(MReminderType) + "',ReminderDate='" + SqlEsc(MReminderDate) + "'";
                            }
                           

                        }
                        else
                        {
                            remindertype = "";
                        }
                        string MTask2 = SqlEsc(MTask);
                        string MTaskSub2 = SqlEsc(MTaskSub);

                        // The master update is appended once per row with the same subject, task
                        // and reminder. Only LUpdateUsersno varies, so the last row's UserSno is
                        // what remains recorded.
                        UpdSQL = UpdSQL + " UPDATE task_master SET Laction='E' , Dtstamp=now(), LUpdateUsersno='" + SqlEsc(ChnUSno) + "',`TaskSub`='" + MTaskSub2 + "',Sub_Usersno='" + SqlEsc(ChnSubUSno) + "', `Task`='" + MTask2 + "'  " + remindertype + "  WHERE `TaskNo`='" + SqlEsc(TaskNo) + "';  ";

                        string DURemarks2 = SqlEsc(DURemarks);

                        // Insert rows use the row's own MasterSno and status instead of resolving
                        // the master from TaskNo.
                        if (Flag == "I")
                        {
                            UpdSQL = UpdSQL + " Insert into task_details(`UserSno`,  `Dtstamp`,  `Laction`,  `MasterSno`,  `TUserSno`,  `TargetDate`,  `Remarks`,  `Status`,LUpdateUsersno) "
                                + "Values('" + SqlEsc(MUSno) + "',now(),'A','" + SqlEsc(MSno) + "' ,'" + SqlEsc(TUSno) + "','" + SqlEsc(DUDate) + "','" + DURemarks2 + "','" + SqlEsc(STS) + "','" + SqlEsc(MUSno) + "');";
                        }
                        else if (Flag == "U")
                        {
                            // STS becomes a SQL fragment such as ",Status='C'" while STSymbol
                            // keeps the bare code for comparisons. An empty status leaves the
                            // stored status untouched.
                            string STSymbol = "";
                            if (STS != "")
                            {
                                STSymbol = STS;
                                STS = ",Status='" + SqlEsc(STS) + "'";

                                string STSn = "'" + STS + "'";
                            }
                            else
                            {
                                STS = "";
                                STSymbol = "";
                            }


                            // Checks whether the caller MUSno is itself an assignee on this task.
                            // When not, rows match by detail Sno alone; when so, TUserSno must
                            // also match and the change test includes Status.
                            if (Convert.ToString(DB_Access.ExecuteScalar("Select  d.TUserSno from  task_master m "
                                                + "inner join  task_details d on m.sno=d.MasterSno "
                                                + "where m.TaskNo='" + SqlEsc(TaskNo) + "' and d.TUserSno='" + SqlEsc(MUSno) + "' group by d.sno ", GrpCode)).Trim() == "")
                            {
                                // Statuses C, L and H stamp TargetDate with now() and always
                                // update. Other statuses update only when the date or remark
                                // differs; <=> is MySQL's null-safe equality, so NULL against NULL
                                // counts as equal. In this branch, a row with the same date and
                                // remark but a new status is not updated.
                                if (STSymbol == "C" | STSymbol == "L" | STSymbol == "H")
                                {
                                    UpdSQL = UpdSQL + " update task_details set Laction='E' , Dtstamp=now(), LUpdateUsersno='" + SqlEsc(ChnUSno) + "', TUserSno='" + SqlEsc(TUSno) + "',TargetDate=now(),Remarks='" + DURemarks2 + "' " + STS + " where Sno ='" + SqlEsc(DSno) + "' ;";
                                }
                                else
                                {
                                    UpdSQL = UpdSQL + " update task_details set Laction='E' , Dtstamp=now(), LUpdateUsersno='" + SqlEsc(ChnUSno) + "', TUserSno='" + SqlEsc(TUSno) + "',TargetDate='" + SqlEsc(DUDate) + "',Remarks='" + DURemarks2 + "' " + STS + " where Sno ='" + SqlEsc(DSno) + "' AND NOT (TargetDate <=> '" + SqlEsc(DUDate) + "' AND Remarks <=> '" + DURemarks2 + "') ;";
                                }

                                // In this branch the history copy has no change test, so a row
                                // skipped as unchanged still gains a history entry.
                                taskno_joined = taskno_joined + " insert into task_details_h (Sno,UserSno,Dtstamp,Laction,MasterSno,TUserSno,TargetDate,Remarks,Status,HStatus,LUpdateUsersno) SELECT Sno,UserSno,Dtstamp,Laction,MasterSno,TUserSno,TargetDate,Remarks,Status,'L',LUpdateUsersno FROM task_details where Sno='" + SqlEsc(DSno) + "'; ";
                            }
                            else
                            {

                                if (STSymbol == "C" | STSymbol == "L" | STSymbol == "H")
                                {

                                    UpdSQL = UpdSQL + " update task_details set Laction='E' , Dtstamp=now(), LUpdateUsersno='" + SqlEsc(ChnUSno) + "', TUserSno='" + SqlEsc(TUSno) + "',TargetDate=now(),Remarks='" + DURemarks2 + "' " + STS + " where Sno ='" + SqlEsc(DSno) + "'  and TUserSno='" + SqlEsc(TUSno) + "'; ";
                                }
                                else
                                {
                                    UpdSQL = UpdSQL + " update task_details set Laction='E' , Dtstamp=now(), LUpdateUsersno='" + SqlEsc(ChnUSno) + "', TUserSno='" + SqlEsc(TUSno) + "',TargetDate='" + SqlEsc(DUDate) + "',Remarks='" + DURemarks2 + "' " + STS + " where Sno ='" + SqlEsc(DSno) + "' AND NOT (TargetDate <=> '" + SqlEsc(DUDate) + "' AND Remarks <=> '" + DURemarks2 + "' AND Status <=> '" + SqlEsc(STSymbol) + "') and TUserSno='" + SqlEsc(TUSno) + "'; ";
                                }

                                // The history insert repeats the change test of the non-C/L/H
                                // update. Example: when the stored date, remark and status equal
                                // the incoming ones, this insert copies nothing, and that update
                                // matches no row either.
                                taskno_joined = taskno_joined + " insert into task_details_h (Sno,UserSno,Dtstamp,Laction,MasterSno,TUserSno,TargetDate,Remarks,Status,HStatus,LUpdateUsersno) SELECT Sno,UserSno,Dtstamp,Laction,MasterSno,TUserSno,TargetDate,Remarks,Status,'L',LUpdateUsersno FROM task_details where Sno='" + SqlEsc(DSno) + "' AND NOT (TargetDate <=> '" + SqlEsc(DUDate) + "' AND Remarks <=> '" + DURemarks2 + "' AND Status <=> '" + SqlEsc(STSymbol) + "') and TUserSno='" + SqlEsc(TUSno) + "'; ";
                            }
                        }
                        else if (Flag == "D")
                        {
                            // The delete is mirrored in the in-memory DT_Response. Quotes in DSno
                            // are doubled for DataTable filter syntax, and a filter error is
                            // logged without stopping the loop.
                            UpdSQL = UpdSQL + " delete from task_details  where Sno ='" + SqlEsc(DSno) + "' ;";
                            try
                            {
                                foreach (DataRow dr in DT_Response.Select("DetailSno = '" + DSno.Replace("'", "''") + "'"))
                                {
                                    dr.Delete();
                                }
                                DT_Response.AcceptChanges();
                            }
                            catch (Exception ex)
                            {
                                write_info_logfile(ex.Message);
                            }
                        }

                    }
                    int ResultUpDate = -1;
                    write_info_logfile_v1(taskno_joined);
                    write_info_logfile_v1(UpdSQL);
                    // taskno_joined runs first, so its history copies read the rows before UpdSQL
                    // changes them.
                    int Resulttaskno_joined = DB_Access.ExecuteNonQuery(taskno_joined, GrpCode);
                    ResultUpDate = DB_Access.ExecuteNonQuery(UpdSQL, GrpCode);

                    if (Resulttaskno_joined == -1)
                    {
                        DT_Result2.Rows.Add("-1");
                    }
                    else if (ResultUpDate == -1)
                    {
                        DT_Result2.Rows.Add("-1");
                    }
                    else
                    {

                        // Notification follows only when neither batch returned -1.
                        UpdateNotification(TaskNo, MUSno, TrDate, TaskVersion, "", GrpCode);


                        DT_Result2.Rows.Add(TaskNo);


                        try
                        {
                            // The filter reads the Status column of Updatedata itself, which the
                            // loop never altered, so it sees the bare codes. ToTable(true, "DSno")
                            // removes duplicates, so a detail row listed twice gets one WhatsApp
                            // message. Errors here are swallowed after the result row is set.
                            DataRow[] rowColl = DT_Updatedata.Select("Flag='U' AND Status IN ('C','L','H')");

                            if (rowColl.Length > 0)
                            {

                                DataTable distTable = rowColl.CopyToDataTable().DefaultView.ToTable(true, "DSno");

                                foreach (DataRow dr in distTable.Rows)
                                {
                                    WhatsappUpdatedTask(dr["DSno"].ToString(), MUSno, GrpCode);
                                }


                            }

                        }
                        catch (Exception ex)
                        {

                        }
                    }


                }
                return Cr.DtCompress(DT_Result2);

            }
            catch (Exception ex)
            {
                write_info_logfile("TaskUpdateNew error: " + ex.Message);
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Returns task rows joined with assignee, sub-user, user category and task image as a
        /// compressed table. A TaskNo above zero limits the result to that task; 0 or less returns
        /// every task, ordered by the most recent detail change first.
        /// </summary>
        public byte[] ViewTaskNew_V(int TaskNo, string TaskVersion, string GrpCode)
        {
            try
            {
                string Fsql = "";
                string addTask = "";
                string limit = "";

                if (TaskNo > 0)
                    addTask = " And m.TaskNo = " + TaskNo;

                // For status 'P', a target before today gives TOUT, otherwise PEN when a target
                // exists and NT when it is null. 'O' works the same way but shows PEN on the due
                // day and POST for later days. NOD is the days from now to the target, so a target
                // two days past gives NOD -2 and status TOUT. limit stays empty here, so no row
                // cap applies.
                Fsql =
                    " select  m.TaskNo, m.AssignDate, m.TaskDate, m.TaskSub, m.Task,ifnull( m.ReminderType,'') ReminderType  ,ifnull(m.ReminderDate,'') ReminderDate, "
                    + "u.Names UserName, d.TUserSno UserSno,  d.TargetDate,d.Remarks, "
                    + " CASE WHEN d.status = 'P' THEN if(datediff(Date_Format(TargetDate,'%Y/%m/%d'),Date_Format(now(),'%Y/%m/%d')) < 0,'TOUT',  if(ifnull(TargetDate,0) >0,'PEN','NT')) "
                    + " WHEN d.status = 'O' THEN if(datediff(Date_Format(TargetDate,'%Y/%m/%d'),Date_Format(now(),'%Y/%m/%d')) < 0,'TOUT',if(datediff(Date_Format(TargetDate,'%Y/%m/%d'),Date_Format(now(),'%Y/%m/%d')) = 0,'PEN', if(ifnull(TargetDate,0) >0,'POST','NT')))  WHEN d.status = 'C' THEN 'COM' WHEN d.status = 'H' THEN 'HOLD'"
                    + " WHEN d.status = 'L' THEN 'LIVE' WHEN d.status = 'N' THEN 'CANCEL' END AS Status, gi.Task_Img, "
                    + " m.Sno Mastersno,d.sno DetailSno,ifnull(s.sno,0) SubUserSno, ifnull(s.Names,'') SubUser,"
                    + " tc.Sno TaskUserTypeSno, tc.Names TaskUserType ,DATEDIFF(d.TargetDate,now() ) NOD,d.Dtstamp LastUpdatedDateTime from task_master m "
                    + " inner join  task_details d on m.sno=d.MasterSno "
                    + " inner join users u on u.sno= d.TUserSno"
                    + " left join sub_users s on s.sno=m.Sub_Usersno "
                    + " left join taskcategory tc on tc.sno=u.TaskUserType "
                    + " left join `Gtask_" + SqlName(GrpCode) + "_doc`.task_images gi on gi.TaskNo=m.TaskNo where 1=1 "
                    + addTask + "  order by d.Dtstamp Desc  " + limit + " ; ";

                // The full query text is written to the info log on every call.
                write_info_logfile(Fsql);
                DataTable DT_Response = DB_Access.ExecuteDataTable(Fsql, GrpCode);

                return Cr.DtCompress(DT_Response);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }



    }

}
