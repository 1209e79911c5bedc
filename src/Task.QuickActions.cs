/*
 * Reads task records from MySQL and turns them into per-user task lists, status counts and push
 * notifications. Each query method builds one SQL batch: it drops and recreates a session
 * temporary table, keeps the newest task_details row per TaskNo among rows where the given user id
 * is on either side, maps raw status letters to two-letter codes, then reads from the temporary
 * table. The batch goes to DB_Access as a single string because MySQL temporary tables exist only
 * in the session that created them. ViewTaskAllsplitV3 returns the chosen list as UTF-8 JSON
 * bytes. QuikActionV1 and QuikActionAllV1 return one row of counts through Cr.DtCompress.
 * UpdateNotification reads a task's detail row and sends messages; it logs failures instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.ServiceModel;

using Task1.App_Codes;
using Newtonsoft.Json;


namespace TaskSvr
{
    public partial class Task : ITask
    {
        #region View All Task Split


        /// <summary>
        /// Runs a list query for one user id and one status code, and maps each row to
        /// ViewTaskTodayJsonModel. If Status matches none of the six codes checked below, no final
        /// SELECT is appended, and the batch only builds T14.
        /// </summary>
        public Byte[] ViewTaskAllsplitV3(string Status, int UserSno, string Sts, string TaskVersion, string GrpCode)
        {
            try
            {
                StringBuilder strQry = new StringBuilder();

                // Dropping the table first lets a second call in the same session succeed, because
                // CREATE would otherwise fail on the existing T14.
                strQry.AppendLine("DROP TEMPORARY  TABLE IF EXISTS T14;");

                // Users is cut to 3 characters and UsersName keeps the full name. TargetDate
                // becomes a 'dd/mm' string, so date filters later use TargetDateNew, which keeps
                // the raw value. UserSnoLst comma-joins every TUserSno from every detail row of
                // any master with the same TaskNo, not only from the newest row.
                strQry.AppendLine("CREATE  TEMPORARY  TABLE T14 AS SELECT x.TaskNo,LEFT( x.Users, 3) Users ,x.sts,DATE_FORMAT(x.TargetDate, '%d/%m')  TargetDate,x.TaskSub,x.TaskSubFul,x.TaskName,x.Status,x.TargetDateNew,x.USno,x.TaskDate,x.FromUSno,x.Users UsersName,x.FromUser,x.LastUpdatedUSno,x.LastUpdatedUser,DATE_FORMAT(x.LastUpdatedDate, '%d/%m/%Y') LastUpdatedDate,x.LastUpdatedDate LastUpdatedDateNew,x.SubUserSno,x.SubUser,x.TaskUserTypeSno,x.TaskUserType,x.Remarks LastUpdatedRemarks,x.LastUpdatedTime,x.LastUpdatedDateTime,x.LU_DateAndTime,x.LU_DateAndTime_Full,(select group_concat( Td.TUserSno) from task_master t inner join task_details td on t.sno=td.MasterSno where  t.TaskNo=X.TaskNo ) UserSnoLst,x.Tsno");
                // sts is 'PE' when the target date is today and the raw status is P or O.
                // Otherwise it is the raw status letter.
                strQry.AppendLine("FROM ( SELECT m.TaskNo,m.Sno Tsno,u.SName Users,IF(DATE(d.TargetDate)=CURDATE() AND d.Status IN('P','O'),'PE',d.Status) sts,DATE(d.TargetDate) TargetDate,LEFT(m.TaskSub,40) TaskSub,m.TaskSub TaskSubFul,LEFT(m.Task,40) TaskName,");
                // Example: raw 'O' with a target of yesterday gives 'TO', and a target of tomorrow
                // gives 'PR'. A NULL target makes the '<' test NULL, so the inner IF runs and
                // yields 'NT'.
                strQry.AppendLine("CASE WHEN d.Status='P' THEN IF(DATE(d.TargetDate)<CURDATE(),'TO',IF(d.TargetDate IS NOT NULL,'PE','NT')) WHEN d.Status='O' THEN IF(DATE(d.TargetDate)<CURDATE(),'TO',IF(d.TargetDate IS NOT NULL,'PR','NT')) WHEN d.Status='C' THEN 'CO' WHEN d.Status='H' THEN 'HO' WHEN d.Status='L' THEN 'LI' WHEN d.Status='N' THEN 'CA' WHEN d.Status='D' THEN 'DE' ELSE d.Status END Status,");
                strQry.AppendLine("d.TargetDate TargetDateNew,u.Sno USno,DATE_FORMAT(m.TaskDate,'%d/%m/%Y') TaskDate,u1.Sno FromUSno,u1.SName FromUser,u2.Sno LastUpdatedUSno,u2.SName LastUpdatedUser,DATE(d.Dtstamp) LastUpdatedDate,IFNULL(s.Sno,0) SubUserSno,IFNULL(s.Names,'') SubUser,");
                strQry.AppendLine("tc.Sno TaskUserTypeSno,tc.Names TaskUserType,IFNULL(d.Remarks,'') Remarks,DATE_FORMAT(d.Dtstamp,'%h:%i:%s %p') LastUpdatedTime,d.Dtstamp LastUpdatedDateTime,DATE_FORMAT(d.Dtstamp,'%d/%m %H:%i') LU_DateAndTime,d.Dtstamp LU_DateAndTime_Full,");
                // Orders each TaskNo's rows newest-first by Dtstamp, with the higher d.Sno winning
                // ties. RowNo=1 below then keeps exactly one row per TaskNo.
                strQry.AppendLine("ROW_NUMBER() OVER(PARTITION BY m.TaskNo ORDER BY d.Dtstamp DESC,d.Sno DESC) RowNo");
                strQry.AppendLine("FROM task_master m INNER JOIN task_details d ON m.Sno=d.MasterSno INNER JOIN users u ON u.Sno=d.TUserSno");
                strQry.AppendLine("LEFT JOIN users u1 ON u1.Sno=d.UserSno LEFT JOIN users u2 ON u2.Sno=d.LUpdateUsersno");
                strQry.AppendLine("LEFT JOIN sub_users s ON s.Sno=m.Sub_Usersno LEFT JOIN taskcategory tc ON tc.Sno=u.TaskUserType");
                // UserSno is an int, so only a number is interpolated. The filter runs before
                // ROW_NUMBER, so "newest" means newest among the rows that involve this user.
                strQry.AppendLine($"WHERE d.UserSno IN ({UserSno}) OR d.TUserSno IN ({UserSno})");
                strQry.AppendLine(") x WHERE x.RowNo=1;");

                // Each branch filters on the mapped Status and sets a fixed Status label in the
                // output.
                if (Status == "PE")
                {
                    // The 'PE' list also takes 'PR' rows. Both need a target of today or later,
                    // and both are labelled 'PE'.
                    strQry.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskSubFul,TaskName,'PE' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser,LU_DateAndTime,LU_DateAndTime_Full FROM T14 WHERE TargetDateNew  >= CURDATE() AND Status IN ('PE','PR')  group by TaskNo ;");
                }
                else if (Status == "TO")
                {
                    strQry.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskSubFul,TaskName,'TO' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser,LU_DateAndTime,LU_DateAndTime_Full FROM T14 WHERE TargetDateNew < CURDATE() AND Status = 'TO'  group by TaskNo ;");
                }
                else if (Status == "PR")
                {
                    // Filters on 'PR' but labels the output rows 'PO'.
                    strQry.AppendLine("SELECT  DISTINCT TaskNo,Users,UsersName,TaskSub,TaskSubFul,TaskName,'PO' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser,LU_DateAndTime,LU_DateAndTime_Full FROM T14 WHERE TargetDateNew  >= CURDATE() AND Status = 'PR' and sts<>'P' group by TaskNo ;");
                }
                else if (Status == "CO")
                {
                    // Completed, 'LI' and 'HO' lists have no date filter, so they cover every
                    // matching task regardless of date.
                    strQry.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskSubFul,TaskName,'CO' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser,LU_DateAndTime,LU_DateAndTime_Full FROM T14 WHERE   Status = 'CO'  group by TaskNo;");
                }
                else if (Status == "LI")
                {
                    strQry.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskSubFul,TaskName,'LI' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser,LU_DateAndTime,LU_DateAndTime_Full FROM T14 WHERE  Status = 'LI'  group by TaskNo; ");
                }
                else if (Status == "HO")
                {
                    strQry.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskSubFul,TaskName,'HO' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser,LU_DateAndTime,LU_DateAndTime_Full FROM T14 WHERE  Status = 'HO'  group by TaskNo; ");
                }

                // Writes the full SQL text and the user id to the view log before running it.
                write_info_logfileView("TodayallTaskToday - " + UserSno + " - " + strQry);

                DataTable dt = DB_Access.ExecuteDataTable(strQry.ToString(), GrpCode);

                // Preset capacity avoids list growth while copying rows.
                var data = new List<ViewTaskTodayJsonModel>(dt.Rows.Count);
                foreach (DataRow dr in dt.Rows)
                {
                    // Every field goes through GetDataRowString, so a missing column or a DB NULL
                    // becomes an empty string rather than an exception.
                    var TasDetail = new ViewTaskTodayJsonModel
                    {
                        TaskNo = GetDataRowString(dr, "TaskNo"),
                        Users = GetDataRowString(dr, "Users"),
                        UsersName = GetDataRowString(dr, "UsersName"),
                        TaskSub = GetDataRowString(dr, "TaskSub"),
                        TaskSubFul = GetDataRowString(dr, "TaskSubFul"),
                        TaskName = GetDataRowString(dr, "TaskName"),
                        Status = GetDataRowString(dr, "Status"),
                        USno = GetDataRowString(dr, "USno"),
                        TargetDate = GetDataRowString(dr, "TargetDate"),
                        LastUpdatedRemarks = GetDataRowString(dr, "LastUpdatedRemarks"),
                        Tsno = GetDataRowString(dr, "Tsno"),
                        FromUSno = GetDataRowString(dr, "FromUSno"),
                        UserSnoLst = GetDataRowString(dr, "UserSnoLst"),
                        FromUser = GetDataRowString(dr, "FromUser"),
                        LU_DateAndTime = GetDataRowString(dr, "LU_DateAndTime"),
                        LU_DateAndTime_Full = GetDataRowString(dr, "LU_DateAndTime_Full"),
                    };
                    data.Add(TasDetail);
                }

                // An empty result serialises to "[]".
                String Jsondata = JsonConvert.SerializeObject(data);
                return Encoding.UTF8.GetBytes(Jsondata);
            }
            catch (Exception ex)
            {
                // Only the message crosses the service boundary. The original exception type and
                // stack are not passed to the client.
                throw new FaultException(ex.Message);
            }




        }

        /// <summary>
        /// Returns "" for a null row, a row with no table, a column the table lacks, or DBNull.
        /// Otherwise it returns the value's string form.
        /// </summary>
        private static string GetDataRowString(DataRow row, string columnName)
        {
            if (row == null || row.Table == null || !row.Table.Columns.Contains(columnName) || row[columnName] == DBNull.Value)
            {
                return string.Empty;
            }

            // The ?? turns a null result from Convert.ToString into "".
            return Convert.ToString(row[columnName]) ?? string.Empty;
        }

        /// <summary>
        /// Rebuilds a comma list keeping only parts that parse as long, after trimming spaces and
        /// single quotes. Example: "12, '7',abc" gives "12,7". Null or empty input, or input with
        /// no numeric part, gives "", which leaves callers with an empty IN () list.
        /// </summary>
        private static string ToSqlIdList(string ids)
        {
            if (string.IsNullOrEmpty(ids))
            {
                return string.Empty;
            }

            List<string> parts = new List<string>();
            foreach (string part in ids.Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\''), out value))
                {
                    // Re-formatting the parsed value means only digits and an optional sign reach
                    // the SQL text.
                    parts.Add(value.ToString());
                }
            }
            return string.Join(",", parts);
        }


        /// <summary>
        /// Counts one user list's tasks per status code for today, using the same newest-row logic
        /// as the list query but in table T1.
        /// </summary>
        public byte[] QuikActionV1(string StrUsersno, string GrpCode)
        {
            try
            {
                StringBuilder strQry = new StringBuilder();
                strQry.AppendLine("DROP TEMPORARY TABLE IF EXISTS T1;");

                // Unlike T13 and T14, T1 keeps TargetDate as a DATE. The counts below can
                // therefore compare it directly with CURDATE().
                strQry.AppendLine("CREATE TEMPORARY TABLE T1 AS SELECT x.TaskNo,x.Tsno,x.Users,x.sts,x.TargetDate,x.AssignDate,x.AssignTime,x.TaskSub,x.TaskName,x.Status,x.TargetDateNew,x.USno,x.TaskDate,x.FromUSno,x.FromUser,x.LastUpdatedUSno,x.LastUpdatedUser,x.LastUpdatedDate,x.SubUserSno,x.SubUser,x.TaskUserTypeSno,x.TaskUserType,x.Remarks LastUpdatedRemarks,x.LastUpdatedTime,x.LastUpdatedDateTime");
                strQry.AppendLine("FROM ( SELECT m.TaskNo,m.Sno Tsno,u.SName Users,IF(DATE(d.TargetDate)=CURDATE() AND d.Status IN('P','O'),'PE',d.Status) sts,DATE(d.TargetDate) TargetDate,DATE_FORMAT(m.AssignDate,'%d/%m/%Y') AssignDate,DATE_FORMAT(m.AssignDate,'%h:%i:%s %p') AssignTime,LEFT(m.TaskSub,40) TaskSub,LEFT(m.Task,40) TaskName,");
                strQry.AppendLine("CASE WHEN d.Status='P' THEN IF(DATE(d.TargetDate)<CURDATE(),'TO',IF(d.TargetDate IS NOT NULL,'PE','NT')) WHEN d.Status='O' THEN IF(DATE(d.TargetDate)<CURDATE(),'TO',IF(d.TargetDate IS NOT NULL,'PR','NT')) WHEN d.Status='C' THEN 'CO' WHEN d.Status='H' THEN 'HO' WHEN d.Status='L' THEN 'LI' WHEN d.Status='N' THEN 'CA' WHEN d.Status='D' THEN 'DE' ELSE d.Status END Status,");
                strQry.AppendLine("d.TargetDate TargetDateNew,u.Sno USno,DATE_FORMAT(m.TaskDate,'%d/%m/%Y') TaskDate,u1.Sno FromUSno,u1.SName FromUser,u2.Sno LastUpdatedUSno,u2.SName LastUpdatedUser,DATE(d.Dtstamp) LastUpdatedDate,IFNULL(s.Sno,0) SubUserSno,IFNULL(s.Names,'') SubUser,");
                strQry.AppendLine("tc.Sno TaskUserTypeSno,tc.Names TaskUserType,IFNULL(d.Remarks,'') Remarks,DATE_FORMAT(d.Dtstamp,'%h:%i:%s %p') LastUpdatedTime,d.Dtstamp LastUpdatedDateTime,");
                strQry.AppendLine("ROW_NUMBER() OVER(PARTITION BY m.TaskNo ORDER BY d.Dtstamp DESC,d.Sno DESC) RowNo");
                strQry.AppendLine("FROM task_master m INNER JOIN task_details d ON m.Sno=d.MasterSno INNER JOIN users u ON u.Sno=d.TUserSno");
                strQry.AppendLine("LEFT JOIN users u1 ON u1.Sno=d.UserSno LEFT JOIN users u2 ON u2.Sno=d.LUpdateUsersno");
                strQry.AppendLine("LEFT JOIN sub_users s ON s.Sno=m.Sub_Usersno LEFT JOIN taskcategory tc ON tc.Sno=u.TaskUserType");
                // The same sanitised id list is used on both sides, so a row matches when any
                // listed user is the assigner or the assignee.
                strQry.AppendLine($"WHERE d.UserSno IN ({ToSqlIdList(StrUsersno)}) OR d.TUserSno IN ({ToSqlIdList(StrUsersno)})");
                strQry.AppendLine(") x WHERE x.RowNo=1;");

                // Each COUNT(DISTINCT CASE ...) counts TaskNo only where the condition holds,
                // because the CASE yields NULL otherwise and COUNT skips NULL. Pending takes only
                // targets equal to today, not future ones.
                strQry.AppendLine("SELECT COUNT(DISTINCT CASE WHEN TargetDate=CURDATE() AND Status IN('PE','PR') THEN TaskNo END) Pending,");
                // Postpond, Complete, ListOut and Hold require the newest row's stamp date to be
                // today. A 'PR' task with today's target that was updated today is counted in both
                // Pending and Postpond.
                strQry.AppendLine("COUNT(DISTINCT CASE WHEN TargetDate<CURDATE() AND Status='TO' THEN TaskNo END) Timeout, COUNT(DISTINCT CASE WHEN LastUpdatedDate=CURDATE() AND Status='PR' THEN TaskNo END) Postpond,");
                strQry.AppendLine("COUNT(DISTINCT CASE WHEN LastUpdatedDate=CURDATE() AND Status='CO' THEN TaskNo END) Complete, COUNT(DISTINCT CASE WHEN LastUpdatedDate=CURDATE() AND Status='LI' THEN TaskNo END) ListOut,");
                strQry.AppendLine("COUNT(DISTINCT CASE WHEN LastUpdatedDate=CURDATE() AND Status='HO' THEN TaskNo END) Hold,");
                // OtherTasks counts tasks matching none of the earlier conditions, with 'HO'
                // excluded at any date. Example: an 'NT' row with a NULL target gives (NULL AND
                // FALSE) = FALSE in each date term, so NOT(...) is TRUE and the task is counted.
                strQry.AppendLine("COUNT(DISTINCT CASE WHEN NOT((TargetDate=CURDATE() AND Status IN('PE','PR')) OR (TargetDate<CURDATE() AND Status='TO') OR (LastUpdatedDate=CURDATE() AND Status='PR') OR (LastUpdatedDate=CURDATE() AND Status='CO') OR (LastUpdatedDate=CURDATE() AND Status='LI') OR Status='HO') THEN TaskNo END) OtherTasks FROM T1;");

                DataTable dt = DB_Access.ExecuteDataTable(strQry.ToString(), GrpCode);

                return Cr.DtCompress(dt);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Counts the same status groups without the today-only limits, using the same filters as
        /// ViewTaskAllsplitV3's branches. For a single user id, each count equals the row count
        /// that method returns for that status.
        /// </summary>
        public byte[] QuikActionAllV1(string StrUsersno, string GrpCode)
        {
            try
            {
                StringBuilder strQry = new StringBuilder();
                strQry.AppendLine("DROP TEMPORARY TABLE IF EXISTS T13;");

                // TargetDate becomes a 'dd/mm' string here, which is why every count below filters
                // on TargetDateNew instead.
                strQry.AppendLine("CREATE TEMPORARY TABLE T13 AS SELECT x.TaskNo,LEFT( x.Users, 3) Users ,x.sts,DATE_FORMAT(x.TargetDate, '%d/%m')  TargetDate,x.TaskSub,x.TaskName,x.Status,x.TargetDateNew,x.USno,x.TaskDate,x.FromUSno,x.Users UsersName,x.FromUser,x.LastUpdatedUSno,x.LastUpdatedUser,DATE_FORMAT(x.LastUpdatedDate, '%d/%m/%Y') LastUpdatedDate,x.LastUpdatedDate LastUpdatedDateNew,x.SubUserSno,x.SubUser,x.TaskUserTypeSno,x.TaskUserType,x.Remarks LastUpdatedRemarks,x.LastUpdatedTime,x.LastUpdatedDateTime,(select group_concat( Td.TUserSno) from task_master t inner join task_details td on t.sno=td.MasterSno where  t.TaskNo=X.TaskNo ) UserSnoLst,x.Tsno");
                strQry.AppendLine("FROM ( SELECT m.TaskNo,m.Sno Tsno,u.SName Users,IF(DATE(d.TargetDate)=CURDATE() AND d.Status IN('P','O'),'PE',d.Status) sts,DATE(d.TargetDate) TargetDate,LEFT(m.TaskSub,40) TaskSub,LEFT(m.Task,40) TaskName,");
                strQry.AppendLine("CASE WHEN d.Status='P' THEN IF(DATE(d.TargetDate)<CURDATE(),'TO',IF(d.TargetDate IS NOT NULL,'PE','NT')) WHEN d.Status='O' THEN IF(DATE(d.TargetDate)<CURDATE(),'TO',IF(d.TargetDate IS NOT NULL,'PR','NT')) WHEN d.Status='C' THEN 'CO' WHEN d.Status='H' THEN 'HO' WHEN d.Status='L' THEN 'LI' WHEN d.Status='N' THEN 'CA' WHEN d.Status='D' THEN 'DE' ELSE d.Status END Status,");
                strQry.AppendLine("d.TargetDate TargetDateNew,u.Sno USno,DATE_FORMAT(m.TaskDate,'%d/%m/%Y') TaskDate,u1.Sno FromUSno,u1.SName FromUser,u2.Sno LastUpdatedUSno,u2.SName LastUpdatedUser,DATE(d.Dtstamp) LastUpdatedDate,IFNULL(s.Sno,0) SubUserSno,IFNULL(s.Names,'') SubUser,");
                strQry.AppendLine("tc.Sno TaskUserTypeSno,tc.Names TaskUserType,IFNULL(d.Remarks,'') Remarks,DATE_FORMAT(d.Dtstamp,'%h:%i:%s %p') LastUpdatedTime,d.Dtstamp LastUpdatedDateTime,");
                strQry.AppendLine("ROW_NUMBER() OVER(PARTITION BY m.TaskNo ORDER BY d.Dtstamp DESC,d.Sno DESC) RowNo");
                strQry.AppendLine("FROM task_master m INNER JOIN task_details d ON m.Sno=d.MasterSno INNER JOIN users u ON u.Sno=d.TUserSno");
                strQry.AppendLine("LEFT JOIN users u1 ON u1.Sno=d.UserSno LEFT JOIN users u2 ON u2.Sno=d.LUpdateUsersno");
                strQry.AppendLine("LEFT JOIN sub_users s ON s.Sno=m.Sub_Usersno LEFT JOIN taskcategory tc ON tc.Sno=u.TaskUserType");
                strQry.AppendLine($"WHERE d.UserSno IN ({ToSqlIdList(StrUsersno)}) OR d.TUserSno IN ({ToSqlIdList(StrUsersno)})");
                strQry.AppendLine(") x WHERE x.RowNo=1;");

                // Builds a one-row SELECT whose columns are scalar subqueries over T13.
                strQry.AppendLine("SELECT ");

                // TargetDateNew is a datetime. A target at 15:00 today is >= CURDATE(), which is
                // midnight, so it counts as Pending and not Timeout.
                strQry.AppendLine("(SELECT COUNT(DISTINCT TaskNo) FROM T13 WHERE TargetDateNew>=CURDATE() AND Status IN ('PE','PR')) AS Pending,");

                strQry.AppendLine("(SELECT COUNT(DISTINCT TaskNo) FROM T13 WHERE TargetDateNew<CURDATE() AND Status='TO') AS Timeout,");
                strQry.AppendLine("(SELECT COUNT(DISTINCT TaskNo) FROM T13 WHERE TargetDateNew>=CURDATE() AND Status='PR' AND sts<>'P') AS Postpond,");
                strQry.AppendLine("(SELECT COUNT(DISTINCT TaskNo) FROM T13 WHERE Status='CO') AS Complete,");
                strQry.AppendLine("(SELECT COUNT(DISTINCT TaskNo) FROM T13 WHERE Status='LI') AS ListOut,");
                // T13 is dropped after the count SELECT, so the counts are read before the table
                // goes away.
                strQry.AppendLine("(SELECT COUNT(DISTINCT TaskNo) FROM T13 WHERE Status='HO') AS Hold; DROP TEMPORARY TABLE T13; ");


                DataTable dt = DB_Access.ExecuteDataTable(strQry.ToString(), GrpCode);

                return Cr.DtCompress(dt);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }




        }


        #endregion

        /// <summary>
        /// Looks up the task's detail rows for the given user and sends push notifications built
        /// from the first returned row. Errors are logged, not thrown.
        /// </summary>
        public void UpdateNotification(string Tasksno, string Usersno, string NotifyTaskDate, string Taskver, string DelFlg, string GrpCode)
        {
            DataSet Ds = new DataSet();

            try
            {
                // i is never changed, so only row 0 is read, and the query has no ORDER BY to
                // decide which row that is.
                int i = 0;

                // This mapping differs from the list queries: raw 'O' with a target gives 'PO',
                // and other letters such as C, L or H come back raw. Example: a target two days
                // ago gives DATEDIFF -2 < 0, so the code is 'TO'. Tasksno and Usersno pass through
                // ToSqlIdList, so only their numeric parts enter the SQL.
                string StrQry = "  select" +
                                "  d.TUserSno,d.userSno,"+
                                " (select names from users where sno= d.userSno) StrAssigned,"+
                                "d.Remarks Tasksub,m.TaskSub MainTasksub,m.Task," +
                                " (select names from users where sno= d.TUserSno) StrAssignedto,"+
                                "DATE_FORMAT(d.TargetDate, '%d/%m/%y') TargetDate," +
                                "  CASE WHEN d.status = 'P' THEN IF(DATEDIFF(DATE_FORMAT(TargetDate, '%Y/%m/%d'), DATE_FORMAT(NOW(), '%Y/%m/%d')) < 0, 'TO', " +
                                " IF(IFNULL(TargetDate, 0) > 0, 'PE', 'NT'))" +
                                " WHEN d.status = 'O' THEN" +
                                " IF(DATEDIFF(DATE_FORMAT(TargetDate, '%Y/%m/%d'), DATE_FORMAT(NOW(), '%Y/%m/%d')) < 0, 'TO', " +
                                "  IF(IFNULL(TargetDate, 0) > 0, 'PO', 'NT')) ELSE d.status " +
                                "    END AS Status "+
                                " from "+
                                " task_details d "+
                                " inner join task_master m on m.sno=d.MasterSno "+
                                "where m.TaskNo = " + ToSqlIdList(Tasksno) + " and (d.TUserSno= " + ToSqlIdList(Usersno) + " or  " +
                                " d.UserSno= " + ToSqlIdList(Usersno) + " ) ";

                write_info_logfile_Update("Step1: Update Notification QRY " + StrQry);
                DataSet Ds1 = DB_Access.ExecuteDataSet(StrQry, GrpCode);
                // With no matching rows nothing is sent, and only the Step6 line is logged.
                if (Ds1.Tables[0].Rows.Count > 0)
                {
                    string Status = Ds1.Tables[0].Rows[i]["Status"].ToString().Trim();
                    // The caller's NotifyTaskDate is replaced by the row's target date, already
                    // formatted as a 'dd/mm/yy' string.
                    NotifyTaskDate = Ds1.Tables[0].Rows[i]["TargetDate"].ToString().Trim();
                    write_info_logfile_Update("Step2: UpdateNotification NotifyTaskDate " + NotifyTaskDate);
                    write_info_logfile(GrpCode);
                    string StrTitle = "";
                    string StrMessage = "";
                    // The image id comes from the current time to the second. It is used in both
                    // the image and the ImageName URL.
                    string ID = System.DateTime.Now.ToString("ddMMyyyyHHmmss");
                    // For group code "kk", a single short notification with a title goes to
                    // TUserSno only, with no image or attachment.
                    if (GrpCode.ToLower() == "kk")
                    {
                        {
                            // StrMessage is still empty when this is logged.
                            write_info_logfile_Update("Step2.1: UpdateNotification " + StrMessage + " @status : " + Status.ToUpper());
                            // Only 'PO', 'TO', 'C' and 'L' produce a title. Any other status, such
                            // as 'H', is sent with an empty title.
                            if (Ds1.Tables[0].Rows[i]["Status"].ToString().Trim().ToUpper() == "PO")
                            {
                                StrTitle = " " + Ds1.Tables[0].Rows[i]["StrAssignedto"].ToString().Trim()
                                                        + " - (" + Tasksno + ") Postponed. ";

                            }
                            else if (Status.ToUpper() == "TO")
                            {
                                StrTitle = " " + Ds1.Tables[0].Rows[i]["StrAssignedto"].ToString().Trim()
                                                     + " - (" + Tasksno + ") Timeout. ";
                            }
                            else if ((Status.ToUpper() == "C") || (Status.ToUpper() == "L"))
                            {
                                StrTitle = " " + Ds1.Tables[0].Rows[i]["StrAssignedto"].ToString().Trim()
                                                   + " - ID " + Tasksno + " Completed. ";
                            }

                            // NotifyTaskDate is a string, and strings ignore format specifiers in
                            // String.Format, so the date appears exactly as returned from SQL.
                            StrMessage = StrMessage + String.Format("Dt: {0:dd/MM/yy},Task: {1}\n", NotifyTaskDate, Ds1.Tables[0].Rows[i]["Task"].ToString());
                            StrMessage = StrMessage + "Remark : " + Ds1.Tables[0].Rows[i]["Tasksub"];


                            // The recipient's ApkVer is read from Users and passed to the sender
                            // along with the message.
                            string Apkver = Convert.ToString(DB_Access.ExecuteScalar("Select ApkVer from Users where sno=" + Ds1.Tables[0].Rows[i]["TUserSno"], GrpCode));
                            NotificationcallSendEmptyimage(Ds1.Tables[0].Rows[i]["TUserSno"].ToString(), StrTitle, StrMessage, "", "", "", Tasksno, Apkver, Usersno, GrpCode);
                        }

                    }
                    else
                    {
                        // Other groups get an assigner --> assignee line, a status line and the
                        // remark, plus a rendered image and a PDF attachment.
                        StrMessage = "Assign: " + Ds1.Tables[0].Rows[i]["StrAssigned"].ToString().Trim() + " --> " + Ds1.Tables[0].Rows[i]["StrAssignedto"] + "\n";
                        // A DelFlg of "DE" replaces the row's status code with DE in both the
                        // message and the image.
                        if (DelFlg == "DE")
                        {
                            StrMessage = StrMessage + String.Format("Status: DE - Dt: {0:dd/MM/yy}\n", NotifyTaskDate);

                        }
                        else
                        {
                            StrMessage = StrMessage + String.Format("Status: {0} - Dt: {1:dd/MM/yy}\n", Ds1.Tables[0].Rows[i]["Status"].ToString().Trim(), NotifyTaskDate);
                        }
                        StrMessage = StrMessage + "Remark : " + Ds1.Tables[0].Rows[i]["Tasksub"];


                        StrTitle = "Assign: " + Ds1.Tables[0].Rows[i]["StrAssigned"].ToString().Trim()
                        + " --> " + Ds1.Tables[0].Rows[i]["StrAssignedto"] + " Task: " + Ds1.Tables[0].Rows[i]["Task"];
                        write_info_logfile_Update("Step3: NofifyMessge " + StrMessage);
                        if (DelFlg == "DE")
                        {
                            // The same ID is used in ImageName below, so the URL points to the
                            // image rendered here.
                            CreatePushNotificationImage(ID, Tasksno + " - " + Ds1.Tables[0].Rows[i]["MainTasksub"],
                            Ds1.Tables[0].Rows[i]["StrAssigned"].ToString().Trim(), Ds1.Tables[0].Rows[i]["StrAssignedto"].ToString(), "DE",
                            NotifyTaskDate, Ds1.Tables[0].Rows[i]["Tasksub"].ToString());
                        }
                        else
                        {
                            CreatePushNotificationImage(ID, Tasksno + " - " + Ds1.Tables[0].Rows[i]["MainTasksub"],
                            Ds1.Tables[0].Rows[i]["StrAssigned"].ToString().Trim(), Ds1.Tables[0].Rows[i]["StrAssignedto"].ToString(), Ds1.Tables[0].Rows[i]["Status"].ToString(),
                            NotifyTaskDate, Ds1.Tables[0].Rows[i]["Tasksub"].ToString());
                        }

                        // The URL combines serverIP, today's ddMMyy folder and the ID, plus the
                        // suffix "Task.png".
                        string ImageName = "http://" + serverIP + "/Whatsappimage/" + System.DateTime.Now.ToString("ddMMyy") + "/" + ID + "Task.png";
                        string Attachment = Create_Pdf_new(Tasksno, GrpCode);

                        string MessageID1 = "";



                        string Apkver = Convert.ToString(DB_Access.ExecuteScalar("Select ApkVer from Users where sno=" + Ds1.Tables[0].Rows[i]["TUserSno"], GrpCode));
                        // The first notification goes to TUserSno, with Usersno passed as the
                        // other-user argument. The returned id is only logged.
                        MessageID1 = NotificationcallSendEmptyimage(Ds1.Tables[0].Rows[i]["TUserSno"].ToString(), Tasksno + " - " + Ds1.Tables[0].Rows[i]["MainTasksub"],
                                            StrMessage, "", ImageName, Attachment, Tasksno, Apkver, Usersno, GrpCode);
                        write_info_logfile_Update("Step4: MessageID1 " + MessageID1);
                        // A second notification goes to userSno only when it differs from
                        // TUserSno, so a self-assigned task notifies once.
                        if (Ds1.Tables[0].Rows[i]["TUserSno"].ToString() != Ds1.Tables[0].Rows[i]["userSno"].ToString())
                        {
                            Attachment = "";
                            StrMessage = "";
                            // A fresh ID names the second rendered image.
                            ID = System.DateTime.Now.ToString("ddMMyyyyHHmmss");
                            StrMessage = "Assign: " + Ds1.Tables[0].Rows[i]["StrAssigned"].ToString().Trim()
                            + " --> " + Ds1.Tables[0].Rows[i]["StrAssignedto"] + "\n";
                            if (DelFlg == "DE")
                            {
                                StrMessage = StrMessage + String.Format("Status: DE - Dt: {0:dd/MM/yy}\n", NotifyTaskDate);
                            }
                            else
                            {
                                StrMessage = StrMessage + String.Format("Status: {0} - Dt: {1:dd/MM/yy}\n", Ds1.Tables[0].Rows[i]["Status"].ToString().Trim(), NotifyTaskDate);
                            }
                            StrMessage = StrMessage + "Remark : " + Ds1.Tables[0].Rows[i]["Tasksub"];

                            StrTitle = "Assign: " + Ds1.Tables[0].Rows[i]["StrAssigned"].ToString().Trim()
                            + " --> " + Ds1.Tables[0].Rows[i]["StrAssignedto"] + " Task: " + Ds1.Tables[0].Rows[i]["Task"];

                            if (DelFlg == "DE")
                            {
                                CreatePushNotificationImage(ID, Tasksno + " - " + Ds1.Tables[0].Rows[i]["MainTasksub"],
                               Ds1.Tables[0].Rows[i]["StrAssigned"].ToString().Trim(), Ds1.Tables[0].Rows[i]["StrAssignedto"].ToString(), "DE",
                               NotifyTaskDate, Ds1.Tables[0].Rows[i]["Tasksub"].ToString());
                            }
                            else
                            {
                                CreatePushNotificationImage(ID, Tasksno + " - " + Ds1.Tables[0].Rows[i]["MainTasksub"],
                                Ds1.Tables[0].Rows[i]["StrAssigned"].ToString().Trim(), Ds1.Tables[0].Rows[i]["StrAssignedto"].ToString(), Ds1.Tables[0].Rows[i]["Status"].ToString(),
                                NotifyTaskDate, Ds1.Tables[0].Rows[i]["Tasksub"].ToString());
                            }


                            // A new PDF is generated for the second recipient rather than reusing
                            // the first one.
                            Attachment = Create_Pdf_new(Tasksno, GrpCode);

                            string MessageID = "";



                            // The roles swap: the ApkVer and recipient are userSno, and TUserSno
                            // takes the other-user argument.
                            string Apkver1 = Convert.ToString(DB_Access.ExecuteScalar("Select ApkVer from Users where sno=" + Ds1.Tables[0].Rows[i]["userSno"], GrpCode));
                            MessageID = NotificationcallSendEmptyimage(Ds1.Tables[0].Rows[i]["userSno"].ToString(), Tasksno + " - " + Ds1.Tables[0].Rows[i]["MainTasksub"],
                                          StrMessage, "", ImageName, Attachment, Tasksno, Apkver1, Ds1.Tables[0].Rows[i]["TUserSno"].ToString(), GrpCode);
                            write_info_logfile_Update("Step5: MessageID " + MessageID);
                        }
                    }

                }

                // Logged on success whether or not any rows were found.
                write_info_logfile_Update("Step6: OK ");
            }
            catch (Exception ex)
            {
                // The exception is swallowed, so the caller gets a normal return even when sending
                // failed.
                write_info_logfile_Update("UpdateNotification Error " + ex.Message);
            }

        }

    }
}
