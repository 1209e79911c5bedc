/*
 * Service operations for a task tracker over a MySQL store: a per-task summary list, a quick
 * status and target update, a completion OTP flow, lookup data for task forms, and a task image
 * path lookup. Each operation runs SQL text through DB_Access with GrpCode and returns a result
 * table or data set through Cr.DtCompress or Cr.DsCompress; unexpected exceptions come back to the
 * caller as a FaultException carrying the message. The three OTP operations share rows in
 * otp_compelte_task keyed by task number, from-user and to-user, where Laction 'A' with Status 'P'
 * marks a live code. Send creates that row, Check reports whether one exists, and Verify either
 * marks it 'V' or counts a wrong try against it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading.Tasks;
using Task1;
using Task1.App_Codes;
using TaskSvr.App_Codes;
using static TaskSvr.App_Codes.S3upload;

namespace TaskSvr
{
    public partial class Task : ITask
    {
        /// <summary>
        /// Builds the task summary list in two passes. SQL first gives one row per task with a
        /// rolled-up status, and a second query gives one row per task detail. C# then picks a
        /// status and target date for each task from the detail rows and writes them over the
        /// summary rows.
        /// </summary>
        public Byte[] ViewTaskshortTabNew_V(string Ass_FDate, string Ass_TDate, string Tar_FDate, string Tar_TDate, string Status, int UserSno, string History, string TaskVersion,string GrpCode)
        {

            try
            { 
                string sts = "";
                string s = "";
                string dtsql = "";
                string Limtsql = "";
                // Status holds the status codes to match against the first two characters of
                // d.Status, so it filters on the two-letter form. An empty string adds no status
                // filter.
                if (Status.Length > 0)
                {
                    sts = sts + "and left(d.Status,2) in (" + SqlInList(Status) + ") ";
                }
                else
                {
                    sts = sts + " ";
                }

                // The assign-date filter applies only when both bounds are given and covers whole
                // days, from 00:00:00 on the first day to 23:59:59 on the last. If only one bound
                // is supplied, no assign-date filter is added at all.
                if (Ass_FDate.Length > 0 && Ass_TDate.Length > 0)
                {
                    sts = sts + "and m.AssignDate between '" + EscapeSql(Ass_FDate) + " 00:00:00' and '" + EscapeSql(Ass_TDate) + " 23:59:59' ";
                }


                // The target-date filter follows the same rule: both bounds are needed, and the
                // range is whole days inclusive.
                if (Tar_FDate.Length > 0 && Tar_TDate.Length > 0)
                {
                    sts = sts + "and d.TargetDate between '" + EscapeSql(Tar_FDate) + " 00:00:00' and '" + EscapeSql(Tar_TDate) + " 23:59:59'";
                }

                // A positive UserSno keeps detail rows where that user is either the sender
                // (UserSno) or the receiver (TUserSno). Zero or a negative value shows every user.
                if (UserSno > 0)
                {
                    sts = sts + " and (d.UserSno in (" + UserSno + ") or d.TUserSno in (" + UserSno + ")) ";
                }

                // "Y" switches both the master and detail tables to their _h history copies; any
                // other value, including an empty string, reads the live tables.
                if (History == "Y")
                {
                    dtsql = "_h";

                }
                else
                {
                    dtsql = "";
                }


                // The inner select maps each detail row's one-letter status to a two-letter code.
                // P becomes TO when its target day has passed, otherwise PE if a target date is
                // set, otherwise NT. O becomes TO, PR or NT by the same test. C, H, L, N and D
                // become CO, HO, LI, CA and DE. The outer select groups by TaskNo and takes the
                // first of TO, PR, HO, PE found in the group's statuses, mapping TO and PR to sts
                // 'O', HO to 'H' and PE to 'P'. Sno is a running count from the @a session
                // variable, which is why the statement first sets @a to 0.
                string strQry = @" Set @a = 0; Select " +
                " @a:= @a + 1 as Sno, " +
                " s.TaskNo, s.Tsno, Count(s.Users) Users, " +
                "FIND_IN_SET('TO', GROUP_CONCAT(s.Status)) d," +
                "if ((FIND_IN_SET('TO', GROUP_CONCAT(s.Status)) > 0),'O', " +
                "if ((FIND_IN_SET('PR', GROUP_CONCAT(s.Status)) > 0),'O'," +
                "if ((FIND_IN_SET('HO', GROUP_CONCAT(s.Status)) > 0),'H', " +
                "if ((FIND_IN_SET('PE', GROUP_CONCAT(s.Status)) > 0),'P',s.sts)))) as sts, " +
                " max(s.TargetDate) TargetDate,s.AssignDate, " +
                " s.TaskName, " +
                "if ((FIND_IN_SET('TO', GROUP_CONCAT(s.Status)) > 0),'TO', " +
                "if ((FIND_IN_SET('PR', GROUP_CONCAT(s.Status)) > 0),'PR'," +
                "if ((FIND_IN_SET('HO', GROUP_CONCAT(s.Status)) > 0),'HO', " +
                "if ((FIND_IN_SET('PE', GROUP_CONCAT(s.Status)) > 0),'PE',s.Status)))) as Status, " +
                " USno,GROUP_CONCAT(s.USno) UserSnoLst,s.TaskDate,s.FromUSno, " +
                "  concat( cast( s.FromUser as char ),' - ' " +
                "  ,cast( s.AssignTime as char ) ) FromUser,s.LastUpdatedUSno,s.LastUpdatedUser,s.LastUpdatedDate,s.SubUserSno,s.SubUser,s.TaskSub " +
"            ,s.Remarks LastUpdatedRemarks,GROUP_CONCAT(s.TargetDate) TargetDateLst,GROUP_CONCAT(s.Status) StatusLSt,s.LastUpdatedTime " +
                "from (" +
                "    Select " +
                " m.TaskNo,m.Sno as Tsno,u.SName as Users,d.Status sts,  Date_Format(d.TargetDate,'%d/%m/%Y') as TargetDate," +
"                 Date_Format(m.AssignDate,'%d/%m/%Y') as AssignDate,  date_format(m.AssignDate,'%h:%i:%s %p') AssignTime , " +
                " left(m.TaskSub,40) as TaskSub,left(m.Task,40) as TaskName, " +
      "           CASE WHEN d.Status = 'P' THEN if(datediff(Date_Format(d.TargetDate,'%Y/%m/%d'),Date_Format(now(),'%Y/%m/%d')) < 0,'TO',   " +
               " if (ifnull(d.TargetDate,0) >0,'PE','NT')) WHEN d.Status = 'O' " +
                "  THEN if(datediff(Date_Format(d.TargetDate,'%Y/%m/%d'),Date_Format(now(),'%Y/%m/%d')) < 0,'TO',if(ifnull(d.TargetDate,0) >0,'PR','NT')) " +
                " WHEN d.Status = 'C' THEN 'CO' WHEN d.Status = 'H' THEN 'HO' WHEN d.Status = 'L' THEN 'LI' WHEN d.Status = 'N' THEN 'CA' WHEN d.Status = 'D' " +
                " THEN 'DE' END AS Status,d.TargetDate as TargetDateNew,u.Sno USno,Date_Format(m.TaskDate,'%d/%m/%Y') as TaskDate " +
                " ,u1.Sno FromUSno,u1.SName as FromUser,u2.Sno LastUpdatedUSno,u2.SName as LastUpdatedUser,Date_Format(d.Dtstamp,'%d/%m/%Y') LastUpdatedDate " +
                " ,ifnull(s.sno,0) SubUserSno, ifnull(s.Names,'') SubUser,tc.Sno TaskUserTypeSno, tc.Names TaskUserType " +
                " ,d.Remarks,Date_Format(d.Dtstamp,'%h:%i:%s %p') LastUpdatedTime from task_master" + dtsql + " m   " +
                " inner join  task_details" + dtsql + " d on m.sno=d.MasterSno   " +
                " inner join users u on u.sno= d.TUserSno   " +
                " left join users u1 on u1.sno= d.UserSno  " +
                " left join users u2 on u2.sno= d.LUpdateUsersno" +
                " left join sub_users s on s.sno=m.Sub_Usersno" +
                " left join taskcategory tc on tc.sno=u.TaskUserType  " +
                 " left join `Gtask_" + SqlName(GrpCode) + "_doc`.task_images gi on gi.TaskNo=m.TaskNo where 1=1 " + sts + "   " +
                " order by d.TargetDate asc    " +
                "    )s   where 1=1 " + s + "  " +
                " group by s.TaskNo  " +
                " order by TaskNo desc " + Limtsql + " ";





                // Same projection as the summary query, but the inner select adds d.sno and groups
                // on it, and the outer select groups on TaskNo together with sno. That yields one
                // row per task detail, so each row's StatusLSt and TargetDate describe a single
                // assignee's line.
                string qry = @" Set @a = 0; Select " +
                 " @a:= @a + 1 as Sno, " +
                 " s.TaskNo, s.Tsno, Count(s.Users) Users, " +
                 "FIND_IN_SET('TO', GROUP_CONCAT(s.Status)) d," +
                 "if ((FIND_IN_SET('TO', GROUP_CONCAT(s.Status)) > 0),'O', " +
                 "if ((FIND_IN_SET('PR', GROUP_CONCAT(s.Status)) > 0),'O'," +
                 "if ((FIND_IN_SET('HO', GROUP_CONCAT(s.Status)) > 0),'H', " +
                 "if ((FIND_IN_SET('PE', GROUP_CONCAT(s.Status)) > 0),'P',s.sts)))) as sts, " +
                 " max(s.TargetDate) TargetDate,s.AssignDate, " +
                 " s.TaskName, " +
                 "if ((FIND_IN_SET('TO', GROUP_CONCAT(s.Status)) > 0),'TO', " +
                 "if ((FIND_IN_SET('PR', GROUP_CONCAT(s.Status)) > 0),'PR'," +
                 "if ((FIND_IN_SET('HO', GROUP_CONCAT(s.Status)) > 0),'HO', " +
                 "if ((FIND_IN_SET('PE', GROUP_CONCAT(s.Status)) > 0),'PE',s.Status)))) as Status, " +
                 " USno,GROUP_CONCAT(s.USno) UserSnoLst,s.TaskDate,s.FromUSno, " +
                 "concat( cast( s.FromUser as char ),' - ' " +
                 "  ,cast( s.AssignTime as char ) ) FromUser,s.LastUpdatedUSno,s.LastUpdatedUser,s.LastUpdatedDate,s.SubUserSno,s.SubUser,s.TaskSub " +
 "            ,s.Remarks LastUpdatedRemarks,GROUP_CONCAT(s.TargetDate) TargetDateLst,GROUP_CONCAT(s.Status) StatusLSt,s.LastUpdatedTime " +
                 "from (" +
                 "    Select " +
                 " m.TaskNo,m.Sno as Tsno,u.SName as Users,d.Status sts,  Date_Format(d.TargetDate,'%d/%m/%Y') as TargetDate," +
 "                 Date_Format(m.AssignDate,'%d/%m/%Y') as AssignDate, date_format(m.AssignDate,'%h:%i:%s %p') AssignTime , " +
                 " left(m.TaskSub,40) as TaskSub,left(m.Task,40) as TaskName, " +
      "           CASE WHEN d.Status = 'P' THEN if(datediff(Date_Format(d.TargetDate,'%Y/%m/%d'),Date_Format(now(),'%Y/%m/%d')) < 0,'TO',   " +
                " if (ifnull(d.TargetDate,0) >0,'PE','NT')) WHEN d.Status = 'O' " +
                 "  THEN if(datediff(Date_Format(d.TargetDate,'%Y/%m/%d'),Date_Format(now(),'%Y/%m/%d')) < 0,'TO',if(ifnull(d.TargetDate,0) >0,'PR','NT')) " +
                 " WHEN d.Status = 'C' THEN 'CO' WHEN d.Status = 'H' THEN 'HO' WHEN d.Status = 'L' THEN 'LI' WHEN d.Status = 'N' THEN 'CA' WHEN d.Status = 'D' " +
                 " THEN 'DE' END AS Status,d.TargetDate as TargetDateNew,u.Sno USno,Date_Format(m.TaskDate,'%d/%m/%Y') as TaskDate " +
                 " ,u1.Sno FromUSno,u1.SName as FromUser,u2.Sno LastUpdatedUSno,u2.SName as LastUpdatedUser,Date_Format(d.Dtstamp,'%d/%m/%Y') LastUpdatedDate " +
                 " ,ifnull(s.sno,0) SubUserSno, ifnull(s.Names,'') SubUser,tc.Sno TaskUserTypeSno, tc.Names TaskUserType " +
                 " ,d.Remarks,d.sno ,Date_Format(d.Dtstamp,'%h:%i:%s %p') LastUpdatedTime from task_master" + dtsql + " m   " +
                 " inner join  task_details" + dtsql + " d on m.sno=d.MasterSno   " +
                 " inner join users u on u.sno= d.TUserSno   " +
                 " left join users u1 on u1.sno= d.UserSno  " +
                 " left join users u2 on u2.sno= d.LUpdateUsersno" +
                 " left join sub_users s on s.sno=m.Sub_Usersno" +
                 " left join taskcategory tc on tc.sno=u.TaskUserType  " +
                 " left join `Gtask_" + SqlName(GrpCode) + "_doc`.task_images gi on gi.TaskNo=m.TaskNo where 1=1 " + sts + "   " +
                 " group by d.sno order by d.TargetDate asc    " +
                 "    )s   where 1=1 " + s + "  " +
                 " group by s.TaskNo,s.sno  " +
                 " order by TaskNo desc " + Limtsql + " ";

                // dt holds the summary rows. They are returned at the end after their sts, Status
                // and TargetDate columns are overwritten.
                DataTable dt = Task1.App_Codes.DB_Access.ExecuteDataTable(strQry, GrpCode);

                string rs_chk_existing_log_tbl = "0";
                string ins_qry = "";
                // The count comes back as text, and only the exact string "1" takes the insert
                // branch. Anything else, including null converted to an empty string, goes to
                // CREATE TABLE IF NOT EXISTS.
                rs_chk_existing_log_tbl = System.Convert.ToString(Task1.App_Codes.DB_Access.ExecuteScalar(" SELECT COUNT(*) INTO @table_exists FROM information_schema.tables " +
           " WHERE table_schema = 'Gtask_log_" + EscapeSql(GrpCode) + " ' AND table_name = 'UserQueryLog_" + UserSno + "' ", GrpCode));
                // Writing to the per-user log table is best effort: any exception in either branch
                // is swallowed, so the list is still built and returned.
                try
                {
                    if (rs_chk_existing_log_tbl == "1")
                    {

                        // The Replace turns the summary query into a plain SELECT by swapping its
                        // @a counter prefix for the caller's user number and now(), so each logged
                        // row records who ran the list and when. It depends on the query's opening
                        // text matching this pattern exactly; if the prefix of strQry changes, the
                        // Set statement is left in the logged SQL.
                        ins_qry = " INSERT INTO  `Gtask_log_" + SqlName(GrpCode) + "` .UserQueryLog_" + UserSno +
                         "   " + strQry.Replace(" Set @a = 0; Select " +
                                      " @a:= @a + 1 as Sno,", " Select " + UserSno + " QryUsersno,now() Dt, ")
                         + " ";
                        Task1.App_Codes.DB_Access.ExecuteNonQuery(ins_qry, GrpCode);
                    }
                    else
                    {
                        ins_qry = " CREATE TABLE IF NOT EXISTS  `Gtask_log_" + SqlName(GrpCode) + "` .UserQueryLog_" + UserSno + " AS  " + strQry.Replace(" Set @a = 0; Select " +
                                     " @a:= @a + 1 as Sno,", " Select " + UserSno + " QryUsersno,now() Dt, ") + " ";
                        Task1.App_Codes.DB_Access.ExecuteNonQuery(ins_qry, GrpCode);
                    }
                }
                catch { 
                }

              
                // dts holds one row per task detail, used only to recompute the status and target
                // date per task.
                DataTable dts = Task1.App_Codes.DB_Access.ExecuteDataTable(qry, GrpCode);
              

                // Create a new DataTable to hold the restructured data
                DataTable resultTable = dts.Clone();


                // Get distinct TaskNos
                DataView view = new DataView(dts);
                // ToTable with distinct set to true gives one row per TaskNo value, so each task
                // is processed once.
                DataTable distinctTasks = view.ToTable(true, new string[] { "TaskNo" });

                foreach (DataRow taskRow in distinctTasks.Rows)
                {
                    int taskNo = Convert.ToInt32(taskRow["TaskNo"]);
                    // TaskNo is converted to int before filtering, so a TaskNo that is not numeric
                    // throws and surfaces as a FaultException.
                    DataRow[] taskDetails = dts.Select($"TaskNo = {taskNo}");

                  
                    if (taskDetails.Length > 0)
                    {
                        DataRow newRow = resultTable.NewRow();
                        // Every column starts as a copy of the task's first detail row. A task
                        // with no TO, PR or PE entry keeps that row's sts, Status and TargetDate
                        // unchanged.
                        DataRow firstRow = taskDetails[0];

                        for (int i = 0; i < dts.Columns.Count; i++)
                        {
                            string columnName = dts.Columns[i].ColumnName;
                            if (resultTable.Columns.Contains(columnName)) // Ensure column exists in resultTable
                            {
                                newRow[columnName] = firstRow[i]; // Copy fields from the first row
                            }
                        }

                        List<string> statusList = new List<string>();
                        List<string> dateList = new List<string>();

                        // Rows with an empty or null StatusLSt are skipped together with their
                        // date. This keeps statusList and dateList aligned by index, so entry i of
                        // one list belongs with entry i of the other.
                        foreach (DataRow row in taskDetails)
                        {
                            if (row["StatusLSt"] != DBNull.Value && !string.IsNullOrEmpty(row["StatusLSt"].ToString()))
                            {
                                statusList.Add(row["StatusLSt"].ToString());
                                dateList.Add(row["TargetDate"].ToString());
                            }
                        }

                        // These joined lists exist only in resultTable; the merge below copies
                        // back only sts, Status and TargetDate.
                        newRow["TargetDateLst"] = string.Join(",", dateList);
                        newRow["StatusLSt"] = string.Join(",", statusList);

                        DateTime? minTargetDate = null;
                        int flg_row_status = 0;
                        // The first pass looks at TO entries only. Each date is parsed as
                        // dd/MM/yyyy, and a later date replaces an earlier one, so the latest TO
                        // target wins. For example, TO on the 5th and TO on the 12th of one month
                        // give Status TO, sts O and the 12th. A TO entry whose date does not parse
                        // is ignored and does not set the flag.
                        for (int i = 0; i < statusList.Count; i++)
                        {
                            if (statusList[i] == "TO" && i < dateList.Count)
                            {
                                DateTime currentDate;
                                if (DateTime.TryParseExact(dateList[i], "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out currentDate))
                                {
                                    if (!minTargetDate.HasValue || currentDate > minTargetDate.Value)
                                    {
                                        minTargetDate = currentDate;
                                        flg_row_status = 1;
                                        newRow["sts"] = "O";
                                        newRow["Status"] = "TO";
                                        newRow["TargetDate"] = currentDate.ToString("dd/MM/yyyy");
                                    }
                                }
                            }
                        }

                        // If no "TO" was found, check for "PR"
                        if (flg_row_status == 0)
                        {
                            // This pass runs only when no TO entry with a parseable date was
                            // found. It applies the same latest-date rule to PR entries and sets
                            // sts to 'O'.
                            DateTime? minPR_TargetDate = null;

                            for (int i = 0; i < statusList.Count; i++)
                            {
                                if (statusList[i] == "PR" && i < dateList.Count)
                                {
                                    DateTime currentDate;
                                    if (DateTime.TryParseExact(dateList[i], "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out currentDate))
                                    {
                                        if (!minPR_TargetDate.HasValue || currentDate > minPR_TargetDate.Value)
                                        {
                                            minPR_TargetDate = currentDate;
                                            flg_row_status = 1;
                                            newRow["sts"] = "O";
                                            newRow["Status"] = "PR";
                                            newRow["TargetDate"] = currentDate.ToString("dd/MM/yyyy");
                                        }

                                    }
                                }
                            }
                        }

                        // If no "PR" was found, check for "PE"
                        if (flg_row_status == 0)
                        {

                            // This pass runs only when neither TO nor PR matched. It applies the
                            // latest-date rule to PE entries and sets sts to 'P'. HO and the other
                            // codes get no pass here, so those tasks keep the first row's values.
                            DateTime? minPE_TargetDate = null;

                            for (int i = 0; i < statusList.Count; i++)
                            {
                                if (statusList[i] == "PE" && i < dateList.Count)
                                {
                                    DateTime currentDate;
                                    if (DateTime.TryParseExact(dateList[i], "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out currentDate))
                                    {
                                        if (!minPE_TargetDate.HasValue || currentDate > minPE_TargetDate.Value)
                                        {
                                            minPE_TargetDate = currentDate;
                                            flg_row_status = 1;
                                            newRow["sts"] = "P";
                                            newRow["Status"] = "PE";
                                            newRow["TargetDate"] = currentDate.ToString("dd/MM/yyyy");
                                        }

                                    }
                                }
                            }
                        }


                        resultTable.Rows.Add(newRow);
                    }
                }

                // Each summary row takes sts, Status and TargetDate from the recomputed row with
                // the same TaskNo. A summary task with no matching detail row keeps the values
                // that SQL produced.
                foreach (DataRow taskRow in dt.Rows)
                {
                    int taskNo = Convert.ToInt32(taskRow["TaskNo"]);
                    foreach (DataRow resultRow in resultTable.Select($"TaskNo = {taskNo}"))
                    {
                        taskRow["sts"] = resultRow["sts"];
                        taskRow["Status"] = resultRow["Status"];
                        taskRow["TargetDate"] = resultRow["TargetDate"];
                    }
                }

                return Cr.DtCompress(dt);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Records a status, target date and remark for one sender and receiver line of a task, and
        /// returns a one-row table whose Result is 1 on success and -1 when the task is unknown or
        /// the batch reports -1.
        /// </summary>
        public Byte[] UpdateTaskNew_Quick_Version1(string TaskNo, string TDSno, string TaskUpdatedSno, string TaskUSno, string TaskFrmUSno, string TrgetDate, string Remarks, string Sts, string TaskVersion,string GrpCode)
        {
            try
            {




                DataTable dtout = new DataTable();

                dtout.TableName = "InsertTask";
                dtout.Columns.Add("Result");


                #region sql

                string strSql = "";

                // MSnov is the master Sno for the task number. ExecuteScalar yields null when no
                // task matches, which converts to an empty string and takes the -1 branch below.
                string MSnov = System.Convert.ToString(Task1.App_Codes.DB_Access.ExecuteScalar("Select Sno from task_master where TaskNo='" + EscapeSql(TaskNo) + "'",GrpCode));


                string FrmUSno = System.Convert.ToString(Task1.App_Codes.DB_Access.ExecuteScalar("Select distinct d.UserSno FrmSno from task_master t inner join task_details d on t.sno=d.MasterSno  where t.TaskNo='" + EscapeSql(TaskNo) + "'",GrpCode));

                if (MSnov != "")
                {


                    // The receiver's current detail rows are copied into task_details_h with
                    // HStatus 'L' before the update in the same batch. Because the copy runs
                    // first, history keeps the values as they were before this change. The copy
                    // filters on master and receiver only, while the update also filters on
                    // sender.
                    strSql = strSql + " insert into task_details_h (Sno,UserSno,Dtstamp,Laction,MasterSno,TUserSno,TargetDate,Remarks,Status,HStatus,LUpdateUsersno) SELECT Sno,UserSno,Dtstamp,Laction,MasterSno,TUserSno,TargetDate,Remarks,Status,'L',LUpdateUsersno FROM task_details where Mastersno=" + MSnov + "  and TUserSno ='" + EscapeSql(TaskUSno) + "' ; ";

                    // An empty TrgetDate stores now() as the target. Any other value is written as
                    // given, so it must be in a form MySQL accepts as a date.
                    if (TrgetDate == "")
                    {

                        strSql = strSql + " update task_details set Laction='E' , Dtstamp=now(), LUpdateUsersno='" + EscapeSql(TaskUpdatedSno) + "', TUserSno='" + EscapeSql(TaskUSno) + "',TargetDate=now(),Remarks='" + EscapeSql(Remarks) + "' ,Status='" + EscapeSql(Sts) + "' where Mastersno ='" + MSnov + "' and UserSno='" + EscapeSql(TaskFrmUSno) + "' and TUserSno ='" + EscapeSql(TaskUSno) + "' ;";
                    }
                    else
                    {
                        strSql = strSql + " update task_details set Laction='E' , Dtstamp=now(), LUpdateUsersno='" + EscapeSql(TaskUpdatedSno) + "', TUserSno='" + EscapeSql(TaskUSno) + "',TargetDate='" + EscapeSql(TrgetDate) + "',Remarks='" + EscapeSql(Remarks) + "' ,Status='" + EscapeSql(Sts) + "' where Mastersno ='" + MSnov + "' and UserSno='" + EscapeSql(TaskFrmUSno) + "' and TUserSno ='" + EscapeSql(TaskUSno) + "' ;";
                    }
                   

                    // The insert and update run as one multi-statement call, and only a return of
                    // -1 is treated as failure.
                    if (Task1.App_Codes.DB_Access.ExecuteNonQuery(strSql,GrpCode) == -1)
                    {
                        dtout.Rows.Add(new object[] { -1 });
                    }
                    else
                    {
                        dtout.Rows.Add(new object[] { 1 });

                        // The notification goes out only after a successful write, passing the raw
                        // TrgetDate, which may be empty.
                        UpdateNotification(TaskNo, TaskUpdatedSno, TrgetDate, TaskVersion, "",GrpCode);

                    }
                }
                else
                {
                    dtout.Rows.Add(new object[] { -1 });

                }


                #endregion






                return Cr.DtCompress(dtout);








            }

            catch (Exception ex)
            {
                // Failures are written to the info log under the TaskUpdateNew tag before being
                // returned as a FaultException.
                write_info_logfile("TaskUpdateNew error: " + ex.Message);
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Creates a four-digit completion code for a task and sends it toward the sender's mobile
        /// as an image. Result is "1" on success, "2" when a code is already pending for the same
        /// task, sender and receiver, and "-1" when there is no mobile number or the insert fails.
        /// </summary>
        public Byte[] TaskComplete_OTP_Send(string TaskNo, string TaskUpdatedSno, string TaskToUSno, string TaskFrmUSno,string GrpCode)
        {
            try
            {
                DataTable dtout = new DataTable();
                dtout.TableName = "InsertTask";
                dtout.Columns.Add("Result");
                dtout.Columns.Add("Message");

                string strSql = "";
                // Mobile and name are read for TaskFrmUSno, so the code goes to the task's sender,
                // not the person completing it.
                string Mobile = Task1.App_Codes.DB_Access.ExecuteScalar_str("select mobile from users where sno='" + TaskFrmUSno.Replace("'", "''") + "'",GrpCode);
                string FromName = Task1.App_Codes.DB_Access.ExecuteScalar_str("select names from users where sno='" + TaskFrmUSno.Replace("'", "''") + "'",GrpCode);
                string TaskInfo = Task1.App_Codes.DB_Access.ExecuteScalar_str("select  CONCAT(TaskNo,'-',Task,'-', TaskSub) Task  from task_master where TaskNo='" + TaskNo.Replace("'", "''") + "'",GrpCode);


                if (string.IsNullOrWhiteSpace(Mobile))
                {
                    dtout.Rows.Add(new object[] { "-1", "Mobile number not found" });
                    return Cr.DtCompress(dtout);
                }

                // A pending code for the same task, sender and receiver blocks a new one. Verify
                // clears the block either by marking the row 'V' on a match or by moving it to 'X'
                // after repeated wrong codes.
                string existingOtpSno = Task1.App_Codes.DB_Access.ExecuteScalar_str(
                    "select OTP from otp_compelte_task where TaskNo='" + TaskNo.Replace("'", "''") + "' and FrmUserSno='" + TaskFrmUSno.Replace("'", "''") + "' and TOUserSno='" + TaskToUSno.Replace("'", "''") + "' and Laction='A' and Status='P' order by Sno desc limit 1",GrpCode
                );

                if (!string.IsNullOrWhiteSpace(existingOtpSno))
                {
                    dtout.Rows.Add(new object[] { "2", "OTP already pending" });
                    return Cr.DtCompress(dtout);
                }

                int OTP;
                using (System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create())
                {
                    byte[] otpBytes = new byte[4];
                    rng.GetBytes(otpBytes);
                    // The four random bytes are read as an unsigned 32-bit value, reduced modulo
                    // 9000 and offset by 1000, giving a code from 1000 to 9999. For example,
                    // 123456789 % 9000 is 3789, which becomes 4789.
                    OTP = 1000 + (int)(BitConverter.ToUInt32(otpBytes, 0) % 9000);
                }

                // The code is stored as text with Status 'P' and Laction 'A', the exact pair that
                // Check and Verify look for.
                strSql = "INSERT INTO otp_compelte_task (UserSno,Dtstamp,Laction,TaskNo,FrmUserSno,TOUserSno,OTPSendMobileNo,OTP,Status) VALUES ('" + TaskUpdatedSno.Replace("'", "''") + "', now(), 'A', '" + TaskNo.Replace("'", "''") + "', '" + TaskFrmUSno.Replace("'", "''") + "', '" + TaskToUSno.Replace("'", "''") + "', '" + Mobile.Replace("'", "''") + "', '" + OTP.ToString() + "', 'P')";
                // Before the SQL is logged, the code is masked by replacing its quoted value and
                // the trailing 'P' with asterisks. This depends on the insert ending in exactly
                // that text.
                write_info_logfile_Otp("3-" + strSql.Replace("'" + OTP.ToString() + "', 'P')", "'****', 'P')"));
                if (Task1.App_Codes.DB_Access.ExecuteNonQuery(strSql,GrpCode) == -1)
                {
                    dtout.Rows.Add(new object[] { "-1", "Unable to create OTP" });
                    return Cr.DtCompress(dtout);
                }


                // The file name combines the current minute with a GUID in N format, so two codes
                // issued in the same minute get different files.
                string fname = "TaskCom_" + System.DateTime.Now.ToString("ddMMyyyy_HHmm") + "_" + Guid.NewGuid().ToString("N");
                String dirPath = @"D:\Images\BioMatric\CompeleteTaskOTP";

                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }

                string filename = fname.Replace(" ", "_") + ".png";
                string outputpathnew = Path.Combine(dirPath, filename);
                string ImgIp = System.Configuration.ConfigurationManager.AppSettings["Imgip"];

                try
                {


                    // The image is written to the local directory, while the message row below
                    // points at the same file name under the Imgip host's
                    // Whatsappimage/CompeleteTaskOTP path.
                    TaskSvr.App_Codes.GlobalFunction.CreateOtpImage(outputpathnew, "Task Complete OTP", FromName, System.DateTime.Today.ToString(), OTP.ToString(), TaskInfo, "", "");

                    // Message rows go into a table named by the current day as ddMMyy, for example
                    // ws_ plus six digits, inside the Whatsapp schema.
                    string tablename = "ws_" + System.DateTime.Now.ToString("ddMMyy");
                    string nDate = DateTime.Now.ToString("dd/MM/yy ");

                    string strinssql = " insert into Whatsapp." + tablename + " (Dtstamp,SType,PSno,CID,Names,SID,Codes,MNO,MSG,DrDate,UQTY,PairStatus,DrType,PairCode,Status,imgpath,V1)  VALUES(now(), 1,6,0,'TASK-Complete','dir_img','DA','" + Mobile.Replace("'", "''") + "','Task Details',now(),0,'Y','DA','00:00:00','N','http://" + ImgIp + "/Whatsappimage/CompeleteTaskOTP/" + filename + "','TASK-Complete#" + nDate + "' );";


                    Task1.App_Codes.DB_Access.ExecuteNonQuery(strinssql,GrpCode);
                }
                catch (Exception ex)
                {
                    // An exception here comes after the OTP row was inserted. That row stays
                    // pending, so a later Send for the same trio returns "2" until Verify consumes
                    // it.
                    throw new FaultException(ex.Message);
                }

                dtout.Rows.Add(new object[] { "1", "OTP sent successfully" });
                return Cr.DtCompress(dtout);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Reports whether a live code exists for the task, sender and receiver: Result "1" if a
        /// row with Laction 'A' and Status 'P' exists, otherwise "0". It uses the same match as the
        /// pending check in TaskComplete_OTP_Send.
        /// </summary>
        public Byte[] TaskComplete_Checkc_OTP_pending(string TaskNo, string TaskUpdatedSno, string TaskToUSno, string TaskFrmUSno,string GrpCode)
        {
            try
            {
                DataTable dtout = new DataTable();
                dtout.TableName = "InsertTask";
                dtout.Columns.Add("Result");
                dtout.Columns.Add("Message");

                string existingOtpSno = Task1.App_Codes.DB_Access.ExecuteScalar_str(
                    "select Sno from otp_compelte_task where TaskNo='" + TaskNo.Replace("'", "''") + "' and FrmUserSno='" + TaskFrmUSno.Replace("'", "''") + "' and TOUserSno='" + TaskToUSno.Replace("'", "''") + "' and Laction='A' and Status='P' order by Sno desc limit 1",GrpCode
                );

                if (!string.IsNullOrWhiteSpace(existingOtpSno))
                {
                    dtout.Rows.Add(new object[] { "1", "OTP pending" });
                }
                else
                {
                    dtout.Rows.Add(new object[] { "0", "No pending OTP" });
                }

                return Cr.DtCompress(dtout);
            }
            catch (Exception ex)
            {
                write_info_logfile("TaskComplete_Checkc_OTP_pending error: " + ex.Message);
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Checks a submitted code against the newest pending row for the task, sender and
        /// receiver. Result is "1" when it matches and the row is marked verified, "0" for a wrong
        /// code, and "-1" when the mark fails. The task record itself is not changed here.
        /// </summary>
        public Byte[] TaskComplete_Verify_OTP(string TaskNo, string TaskUpdatedSno, string TaskToUSno, string TaskFrmUSno, string OTP,string GrpCode)
        {
            try
            {
                DataTable dtout = new DataTable();
                dtout.TableName = "InsertTask";
                dtout.Columns.Add("Result");
                dtout.Columns.Add("Message");

                // The OTP text is compared as a string, so leading zeros or spaces in the input
                // stop it from matching.
                string otpSno = Task1.App_Codes.DB_Access.ExecuteScalar_str(
                    "select Sno from otp_compelte_task where TaskNo='" + TaskNo.Replace("'", "''") + "' and FrmUserSno='" + TaskFrmUSno.Replace("'", "''") + "' and TOUserSno='" + TaskToUSno.Replace("'", "''") + "' and OTP='" + OTP.Replace("'", "''") + "' and Laction='A' and Status='P' order by Sno desc limit 1",GrpCode
                );

                // MySQL applies single-table SET assignments left to right, so the IF already sees
                // the incremented Tries value. A wrong code with no pending row changes nothing
                // and still returns "0".
                if (string.IsNullOrWhiteSpace(otpSno))
                {
                    // three wrong codes and the pending code is spent, so that a new one can be sent
                    Task1.App_Codes.DB_Access.ExecuteNonQuery("update otp_compelte_task set Tries=Tries+1, Status=IF(Tries>=3,'X',Status) where TaskNo='" + TaskNo.Replace("'", "''") + "' and FrmUserSno='" + TaskFrmUSno.Replace("'", "''") + "' and TOUserSno='" + TaskToUSno.Replace("'", "''") + "' and Laction='A' and Status='P'", GrpCode);
                    dtout.Rows.Add(new object[] { "0", "Invalid OTP" });
                    return Cr.DtCompress(dtout);
                }

                // The matched row becomes Status 'V' and Laction 'U', so it no longer counts as
                // pending and a new code can be sent.
                if (Task1.App_Codes.DB_Access.ExecuteNonQuery("update otp_compelte_task set Status='V', Laction='U', Dtstamp=now() where Sno='" + otpSno.Replace("'", "''") + "'",GrpCode) == -1)
                {
                    dtout.Rows.Add(new object[] { "-1", "Unable to verify OTP" });
                    return Cr.DtCompress(dtout);
                }

                dtout.Rows.Add(new object[] { "1", "OTP verified successfully" });
                return Cr.DtCompress(dtout);
            }
            catch (Exception ex)
            {
                write_info_logfile("TaskComplete_Verify_OTP error: " + ex.Message);
                throw new FaultException(ex.Message);
            }
        }
        /// <summary>
        /// Returns one data set with four tables in order: active users, task categories, the next
        /// task number, and six fixed status choices numbered 1 to 6. Where sets which users
        /// appear.
        /// </summary>
        public Byte[] GetData_V(string Where, string TaskVersion,string GrpCode)
        {
            string mqry = @" Select Sno,Names FName, SName Names,Mobile,EMail,DeviceID,ifnull(AllowSMS,0) as AllowSMS,ifnull(AllowMail,0) as AllowMail,ifnull(AllowWhatsapp,0) as AllowWhatsapp 
,IFNULL(TaskUserType,0) TaskUserType from users where Status='Y' group by Names order by Names asc;
Select Sno,Names from taskcategory order by Names asc;
Select ifnull(max(TaskNo),0) +1 TaskNo from task_master limit 1; 
 Select 1 as Sno,'Pending' Status 
Union All
Select 2 as Sno,'Post pone' Status
Union All
Select 3 as Sno,'Complete' Status 
Union All
Select 4 as Sno,'Hold' Union All
Select 5 as Sno,'Live' Status
Union All
Select 6 as Sno,'Cancel' Status
; ";

            // A blank Where, after trimming, limits users to UType 3 or 4 and returns the full
            // Names in the Names column instead of SName. A null Where throws here, and because
            // this method has no try block the exception is not turned into a FaultException.
            if (Where.Trim() == "")
            {

                mqry = @" Select Sno,Names FName, Names Names,Mobile,EMail,DeviceID,ifnull(AllowSMS,0) as AllowSMS,ifnull(AllowMail,0) as AllowMail
,ifnull(AllowWhatsapp,0) as AllowWhatsapp,IFNULL(TaskUserType,0) TaskUserType
from users where Status='Y' and UType in(3,4) group by Names order by Names asc;
Select Sno,Names from taskcategory order by Names asc;
Select ifnull(max(TaskNo),0) +1 TaskNo from task_master limit 1;
 Select 1 as Sno,'Pending' Status 
Union All
Select 2 as Sno,'Post pone' Status
Union All
Select 3 as Sno,'Complete' Status 
Union All
Select 4 as Sno,'Hold' Union All
Select 5 as Sno,'Live' Status
Union All
Select 6 as Sno,'Cancel' Status
; ";

            }
            else
            {
                // "1" means no extra user filter. Any other text is appended unchanged after
                // Status='Y', so it must start with a connector such as and.
                if (Where == "1")
                {
                    Where = "";
                }

                // The next task number is the highest TaskNo plus one, or 1 when task_master is
                // empty because ifnull turns the missing max into 0.
                mqry = @" Select Sno,Names FName, SName Names,Mobile,EMail,DeviceID,ifnull(AllowSMS,0) as AllowSMS,ifnull(AllowMail,0) as AllowMail
,ifnull(AllowWhatsapp,0) as AllowWhatsapp,IFNULL(TaskUserType,0) TaskUserType
from users where Status='Y' " + Where + @" group by Names order by Names asc;
Select Sno,Names from taskcategory order by Names asc;
Select ifnull(max(TaskNo),0) +1 TaskNo from task_master limit 1;
                Select 1 as Sno,'Pending' Status 
Union All
Select 2 as Sno,'Post pone' Status
Union All
Select 3 as Sno,'Complete' Status 
Union All
Select 4 as Sno,'Hold' Union All
Select 5 as Sno,'Live' Status
Union All
Select 6 as Sno,'Cancel' Status
; ";

            }

            write_info_logfile(mqry);
            // The historydays app setting must exist; if it is missing, the ToString call throws
            // before the query runs.
            string historyDays = System.Configuration.ConfigurationManager.AppSettings["historydays"].ToString();
            DataSet ds = Task1.App_Codes.DB_Access.ExecuteDataSet(mqry,GrpCode);
            return Cr.DsCompress(ds);
           
        }
        /// <summary>
        /// Looks up the stored path for a task in the group's _doc schema and returns what ViewS3
        /// gives for that path and group code.
        /// </summary>
        public Byte[] ViewTaskImageNew_V(string TaskNo, string TaskVersion,string GrpCode)
        {
            try
            {
                // ExecuteScalar takes the first column of the first row, so only one path is used
                // when several match. No match converts to an empty string, which is still passed
                // on.
                string path = System.Convert.ToString(Task1.App_Codes.DB_Access.ExecuteScalar("Select  Task_Path from `Gtask_" + SqlName(GrpCode) + "_doc`.task_images_path where 1=1 and TaskNo='" + EscapeSql(TaskNo) + "' ; ",GrpCode));
                return S3.ViewS3(path,GrpCode);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Doubles backslashes first and then single quotes, so a value can sit inside single
        /// quotes in MySQL text. For example, a\b becomes a\\b and O'Neil becomes O''Neil. A null
        /// input returns null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("\\", "\\\\").Replace("'", "''");
        }

        
    }
}
