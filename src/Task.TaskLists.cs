/*
 * Serves task lists from the MySQL tables task_master and task_details, with each result returned
 * as a byte array. GetMoveListout has two modes: it lists a user's task numbers whose details in a
 * date range are all 'C', or it sets the details of chosen task numbers to 'L'. Both modes, and
 * every failure, report through a DataTable named "InsertTask". The three View methods share one
 * query shape: keep the latest detail row per TaskNo that involves the user, map raw status
 * letters to two-letter codes, then select rows by code and date. ViewTaskAllV1 returns UTF-8 JSON
 * rather than Cr.DtCompress output.
 */
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using System.Text;
using Task1.App_Codes;

namespace TaskSvr
{
    public partial class Task : ITask
    {
        /// <summary>
        /// TasksnoFlag picks the mode and is compared case-sensitively, so only "get" and "move"
        /// are accepted. TasksnoList is used only by "move", and FrmDate and ToDate only by "get".
        /// </summary>
        public byte[] GetMoveListout(string USno, string TasksnoList, string TasksnoFlag, string FrmDate, string ToDate, string GrpCode)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.TableName = "InsertTask";

            try
            {
                int userSnoValue;
                // USno must parse as an int after trimming, so " 42 " passes but "42a" or an empty
                // string returns the error table before any database call.
                if (string.IsNullOrEmpty(USno) || string.IsNullOrEmpty(GrpCode) || !int.TryParse(USno.Trim(), out userSnoValue))
                {
                    return CreateErrorResponse("Invalid input parameters");
                }

                // A null FrmDate or ToDate makes the ToString call throw here; the catch below
                // turns that into the generic error response.
                if (TasksnoFlag == "get")
                {
                    // Both sides are formatted as '%Y/%m/%d' strings, so BETWEEN compares text.
                    // This orders correctly because the year comes first and each part is
                    // zero-padded.
                    string task_filter = " and (date_format(d.TargetDate, '%Y/%m/%d') between date_format('" + MySqlHelper.EscapeString(FrmDate.ToString()) + "', '%Y/%m/%d') " +
                                          "  AND date_format('" + MySqlHelper.EscapeString(ToDate.ToString()) + "', '%Y/%m/%d'))";

                    // Rows are grouped per master, and HAVING keeps a group only when every detail
                    // row left after the date and user filters has Status 'C'. For example, three
                    // rows with two 'C' give COUNT 3 against SUM 2, so that task is dropped.
                    // Remarks takes the MAX, so it is the text-wise greatest remark, not the
                    // latest one.
                    dt = DB_Access.ExecuteDataTable(
                        "SELECT m.TaskNo, concat(m.Task,'-',m.TaskSub)  AS TaskName, MAX(d.TargetDate) AS TaskDate, MAX(d.Remarks) AS Remarks FROM task_master m " +
                          "   INNER JOIN task_details d ON m.Sno = d.MasterSno   WHERE 1=1 " + task_filter + "" +
                          " AND m.UserSno = " + userSnoValue + " AND d.UserSno = " + userSnoValue + " " +
                          "      GROUP BY m.Sno, m.TaskNo, m.Task " +
                          "   HAVING COUNT(*) = SUM(CASE WHEN d.Status = 'C' THEN 1 ELSE 0 END)", GrpCode);

                    // The returned table gets the name "InsertTask" again here, so "get" results
                    // carry the same table name as the error and "move" responses.
                    dt.TableName = "InsertTask";

                }
                else if (TasksnoFlag == "move")
                {
                    // A null or empty list is rejected before the split, which would otherwise
                    // throw on null.
                    if (string.IsNullOrEmpty(TasksnoList))
                    {
                        return CreateErrorResponse("Task list cannot be empty");
                    }

                    // Only commas separate entries. An empty entry, as in "12,,15", fails the
                    // parse below and ends the whole request.
                    string[] taskNumbers = TasksnoList.Split(',');

                    string taskupdate = "";

                    for (int i = 0; i < taskNumbers.Length; i++)
                    {
                        long taskNumber;
                        // Every entry is parsed before anything is sent, so one bad entry means no
                        // task is updated at all.
                        if (!long.TryParse(taskNumbers[i].Trim(), out taskNumber))
                        {
                            return CreateErrorResponse("An error occurred while processing your request");
                        }

                        // Builds one UPDATE per task number and joins them into a single batch.
                        // "12, 15" gives two statements, each limited to detail rows whose master
                        // and detail both belong to the caller.
                        taskupdate += "UPDATE task_details d " +
                                     "INNER JOIN task_master m ON d.MasterSno = m.Sno " +
                                     "SET d.Status = 'L',d.Dtstamp=now() " +
                                    "WHERE m.TaskNo IN(" + taskNumber.ToString() + ") AND m.UserSno = " + userSnoValue + " AND d.UserSno = " + userSnoValue + ";";
                    }

                    // The whole batch goes out in one ExecuteNonQuery call, and only its single
                    // combined return value is checked.
                    int nonquery_result = DB_Access.ExecuteNonQuery(taskupdate, GrpCode);

                    dt = new System.Data.DataTable();
                    dt.TableName = "InsertTask";
                    dt.Columns.Add("Result");
                    // Any non-negative return, zero included, is reported as "1", and a negative
                    // one as "-1". The "move" result table therefore has only the Result column.
                    dt.Rows.Add(nonquery_result >= 0 ? "1" : "-1");
                }
                else
                {
                    // An unrecognised flag, including different casing such as "Get", falls
                    // through to this error.
                    return CreateErrorResponse("Invalid TasksnoFlag value");
                }

                return Cr.DtCompress(dt);
            }
            catch (Exception)
            {
                // The exception is dropped, so the caller gets only the fixed message and never
                // the cause.
                return CreateErrorResponse("An error occurred while processing your request");
            }
        }

        /// <summary>
        /// Builds a one-row table with Result "-1" and the given message, under the same
        /// "InsertTask" name as the success tables, so callers can check Result the same way in
        /// every case.
        /// </summary>
        private byte[] CreateErrorResponse(string errorMessage)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.TableName = "InsertTask";
            dt.Columns.Add("Result");
            dt.Rows.Add("-1");
            // The column is added after the row already exists, so that row starts with DBNull in
            // it and is filled on the next line.
            dt.Columns.Add("ErrorMessage");
            dt.Rows[0]["ErrorMessage"] = errorMessage;
            return Cr.DtCompress(dt);
        }


        /// <summary>
        /// Runs one batch that returns today's view and everything else in a single result set.
        /// Only UserSno and GrpCode affect the query; any exception reaches the client as a
        /// FaultException that carries its message.
        /// </summary>
        public byte[] ViewTaskshortTabNew_Version1(string Ass_FDate, string Ass_TDate, string Tar_FDate, string Tar_TDate, string Status, int UserSno, string History, string TaskVersion, string GrpCode)
        {
            try
            {
                System.Text.StringBuilder ChildQuery = new System.Text.StringBuilder();
                // Temporary tables last for the database session, so each create is preceded by a
                // drop so the batch can run again on a session that still has them.
                ChildQuery.AppendLine("DROP TEMPORARY TABLE IF EXISTS T1;");
                // UserSnoLst is a correlated subquery that comma-joins the TUserSno of every
                // detail row under masters with the same TaskNo. Unlike the outer query, it is not
                // limited to rows involving the requesting user.
                ChildQuery.AppendLine("CREATE TEMPORARY TABLE T1 AS SELECT x.TaskNo,x.Tsno,x.Users,x.sts,DATE_FORMAT(x.TargetDate, '%d/%m/%Y')  TargetDate,x.AssignDate,x.AssignTime,x.TaskSub,x.TaskName,x.Status,x.TargetDateNew,x.USno,x.TaskDate,x.FromUSno,x.FromUser,x.LastUpdatedUSno,x.LastUpdatedUser,DATE_FORMAT(x.LastUpdatedDate, '%d/%m/%Y') LastUpdatedDate,x.LastUpdatedDate LastUpdatedDateNew,x.SubUserSno,x.SubUser,x.TaskUserTypeSno,x.TaskUserType,x.Remarks LastUpdatedRemarks,x.LastUpdatedTime,x.LastUpdatedDateTime,(select group_concat( Td.TUserSno) from task_master t inner join task_details td on t.sno=td.MasterSno where  t.TaskNo=X.TaskNo ) UserSnoLst");
                // sts keeps the raw status letter, except that 'P' or 'O' with a target date of
                // today becomes 'PE'.
                ChildQuery.AppendLine("FROM ( SELECT m.TaskNo,m.Sno Tsno,u.SName Users,IF(DATE(d.TargetDate)=CURDATE() AND d.Status IN('P','O'),'PE',d.Status) sts,DATE(d.TargetDate) TargetDate,DATE_FORMAT(m.AssignDate,'%d/%m/%Y') AssignDate,DATE_FORMAT(m.AssignDate,'%h:%i:%s %p') AssignTime,LEFT(m.TaskSub,40) TaskSub,LEFT(m.Task,40) TaskName,");
                // 'P' and 'O' turn into 'TO' when the target date is before today. Otherwise 'P'
                // becomes 'PE' and 'O' becomes 'PR' when a target date exists, and both become
                // 'NT' when it is null. 'C', 'H', 'L', 'N' and 'D' map to 'CO', 'HO', 'LI', 'CA'
                // and 'DE', and any other letter passes through unchanged.
                ChildQuery.AppendLine("CASE WHEN d.Status='P' THEN IF(DATE(d.TargetDate)<CURDATE(),'TO',IF(d.TargetDate IS NOT NULL,'PE','NT')) WHEN d.Status='O' THEN IF(DATE(d.TargetDate)<CURDATE(),'TO',IF(d.TargetDate IS NOT NULL,'PR','NT')) WHEN d.Status='C' THEN 'CO' WHEN d.Status='H' THEN 'HO' WHEN d.Status='L' THEN 'LI' WHEN d.Status='N' THEN 'CA' WHEN d.Status='D' THEN 'DE' ELSE d.Status END Status,");
                ChildQuery.AppendLine("d.TargetDate TargetDateNew,u.Sno USno,DATE_FORMAT(m.TaskDate,'%d/%m/%Y') TaskDate,u1.Sno FromUSno,u1.SName FromUser,u2.Sno LastUpdatedUSno,u2.SName LastUpdatedUser,DATE(d.Dtstamp) LastUpdatedDate,IFNULL(s.Sno,0) SubUserSno,IFNULL(s.Names,'') SubUser,");
                ChildQuery.AppendLine("tc.Sno TaskUserTypeSno,tc.Names TaskUserType,IFNULL(d.Remarks,'') Remarks,DATE_FORMAT(d.Dtstamp,'%h:%i:%s %p') LastUpdatedTime,d.Dtstamp LastUpdatedDateTime,");
                // Numbers each TaskNo's detail rows from the newest Dtstamp down, with d.Sno
                // breaking ties. RowNo=1 then keeps one row per TaskNo. The numbering runs after
                // the user filter, so it picks the latest row that involves this user, not the
                // latest row of the task.
                ChildQuery.AppendLine("ROW_NUMBER() OVER(PARTITION BY m.TaskNo ORDER BY d.Dtstamp DESC,d.Sno DESC) RowNo");
                ChildQuery.AppendLine("FROM task_master m INNER JOIN task_details d ON m.Sno=d.MasterSno INNER JOIN users u ON u.Sno=d.TUserSno");
                ChildQuery.AppendLine("LEFT JOIN users u1 ON u1.Sno=d.UserSno LEFT JOIN users u2 ON u2.Sno=d.LUpdateUsersno");
                ChildQuery.AppendLine("LEFT JOIN sub_users s ON s.Sno=m.Sub_Usersno LEFT JOIN taskcategory tc ON tc.Sno=u.TaskUserType");
                // Keeps detail rows where the user is either the UserSno side, which joins to
                // FromUser, or the TUserSno side, which joins to Users.
                ChildQuery.AppendLine("WHERE d.UserSno IN (" + UserSno.ToString() + ") OR d.TUserSno IN (" + UserSno.ToString() + ")");
                ChildQuery.AppendLine(") x");
                ChildQuery.AppendLine("WHERE x.RowNo=1;");
                ChildQuery.AppendLine("DROP TEMPORARY TABLE IF EXISTS T2;");
                ChildQuery.AppendLine("DROP TEMPORARY TABLE IF EXISTS T3;");
                ChildQuery.AppendLine("DROP TEMPORARY TABLE IF EXISTS T4;");
                ChildQuery.AppendLine("DROP TEMPORARY TABLE IF EXISTS T5;");
                ChildQuery.AppendLine("DROP TEMPORARY TABLE IF EXISTS T6;");
                ChildQuery.AppendLine("DROP TEMPORARY TABLE IF EXISTS T7;");
                // MySQL cannot open one temporary table twice in a single query, so the UNION ALL
                // below reads a separate copy of T1 in each branch.
                ChildQuery.AppendLine("CREATE TEMPORARY TABLE T2 AS SELECT * FROM T1;");
                ChildQuery.AppendLine("CREATE TEMPORARY TABLE T3 AS SELECT * FROM T1;");
                ChildQuery.AppendLine("CREATE TEMPORARY TABLE T4 AS SELECT * FROM T1;");
                ChildQuery.AppendLine("CREATE TEMPORARY TABLE T5 AS SELECT * FROM T1;");
                ChildQuery.AppendLine("CREATE TEMPORARY TABLE T6 AS SELECT * FROM T1;");
                ChildQuery.AppendLine("CREATE TEMPORARY TABLE T7 AS SELECT * FROM T1;");
                // The branches are joined with UNION ALL, which removes no duplicates. A row with
                // target date today, status 'PR' and a last update today matches both the first
                // and the third branch, so it appears twice.
                ChildQuery.AppendLine("SELECT * FROM T1 WHERE TargetDateNew = CURDATE() AND Status IN ('PE','PR')");
                ChildQuery.AppendLine("UNION ALL");
                ChildQuery.AppendLine("SELECT * FROM T2 WHERE TargetDateNew < CURDATE() AND Status = 'TO'");
                ChildQuery.AppendLine("UNION ALL");
                ChildQuery.AppendLine("SELECT * FROM T3 WHERE LastUpdatedDateNew = CURDATE() AND Status = 'PR'");
                ChildQuery.AppendLine("UNION ALL");
                ChildQuery.AppendLine("SELECT * FROM T4 WHERE LastUpdatedDateNew = CURDATE() AND Status = 'CO'");
                ChildQuery.AppendLine("UNION ALL");
                ChildQuery.AppendLine("SELECT * FROM T5 WHERE LastUpdatedDateNew = CURDATE() AND Status = 'LI'");
                ChildQuery.AppendLine("UNION ALL");
                ChildQuery.AppendLine("SELECT * FROM T6 WHERE LastUpdatedDateNew = CURDATE() AND Status = 'HO'");
                ChildQuery.AppendLine("UNION ALL");
                // This last branch adds the rows that none of the six conditions above selects, so
                // tasks outside today's groups still come back in the same result.
                ChildQuery.AppendLine("SELECT * FROM T7 ");
                ChildQuery.AppendLine("WHERE NOT (");
                ChildQuery.AppendLine("    (TargetDateNew = CURDATE() AND Status IN ('PE','PR'))");
                ChildQuery.AppendLine("    OR (TargetDateNew < CURDATE() AND Status = 'TO')");
                ChildQuery.AppendLine("    OR (LastUpdatedDateNew = CURDATE() AND Status = 'PR')");
                ChildQuery.AppendLine("    OR (LastUpdatedDateNew = CURDATE() AND Status = 'CO')");
                ChildQuery.AppendLine("    OR (LastUpdatedDateNew = CURDATE() AND Status = 'LI')");
                ChildQuery.AppendLine("    OR (LastUpdatedDateNew = CURDATE() AND Status = 'HO')");
                ChildQuery.AppendLine(");");



                System.Data.DataTable dt = DB_Access.ExecuteDataTable(ChildQuery.ToString(), GrpCode);

                return Cr.DtCompress(dt);
            }
            catch (Exception Ex)
            {
                // Wrapping the exception in FaultException sends its message to the service client
                // instead of a generic service fault.
                throw new FaultException(Ex.Message);
            }

        }


        /// <summary>
        /// Builds the same latest-row table T1 and then appends one SELECT chosen by Status.
        /// TaskVersion does not enter the query.
        /// </summary>
        public byte[] ViewTaskToday(string Status, int UserSno, string TaskVersion, string GrpCode)
        {
            try
            {
                System.Text.StringBuilder ChildQuery = new System.Text.StringBuilder();
                ChildQuery.AppendLine("DROP TEMPORARY TABLE IF EXISTS T1;");
                // Users is cut to its first three characters, and the full name is kept as
                // UsersName. TargetDate is shown as day/month only, and LU_DateAndTime gives the
                // last update as day/month plus 24-hour time.
                ChildQuery.AppendLine("CREATE TEMPORARY TABLE T1 AS SELECT x.TaskNo,LEFT( x.Users, 3) Users ,x.sts,DATE_FORMAT(x.TargetDate, '%d/%m')  TargetDate,x.TaskSub,x.TaskName,x.Status,x.TargetDateNew,x.USno,x.TaskDate,x.FromUSno,x.Users UsersName,x.FromUser,x.LastUpdatedUSno,x.LastUpdatedUser,DATE_FORMAT(x.LastUpdatedDate, '%d/%m/%Y') LastUpdatedDate,x.LastUpdatedDate LastUpdatedDateNew,x.SubUserSno,x.SubUser,x.TaskUserTypeSno,x.TaskUserType,x.Remarks LastUpdatedRemarks,x.LastUpdatedTime,x.LastUpdatedDateTime,x.LU_DateAndTime,(select group_concat( Td.TUserSno) from task_master t inner join task_details td on t.sno=td.MasterSno where  t.TaskNo=X.TaskNo ) UserSnoLst");
                ChildQuery.AppendLine("FROM ( SELECT m.TaskNo,m.Sno Tsno,u.SName Users,IF(DATE(d.TargetDate)=CURDATE() AND d.Status IN('P','O'),'PE',d.Status) sts,DATE(d.TargetDate) TargetDate,LEFT(m.TaskSub,40) TaskSub,LEFT(m.Task,40) TaskName,");
                ChildQuery.AppendLine("CASE WHEN d.Status='P' THEN IF(DATE(d.TargetDate)<CURDATE(),'TO',IF(d.TargetDate IS NOT NULL,'PE','NT')) WHEN d.Status='O' THEN IF(DATE(d.TargetDate)<CURDATE(),'TO',IF(d.TargetDate IS NOT NULL,'PR','NT')) WHEN d.Status='C' THEN 'CO' WHEN d.Status='H' THEN 'HO' WHEN d.Status='L' THEN 'LI' WHEN d.Status='N' THEN 'CA' WHEN d.Status='D' THEN 'DE' ELSE d.Status END Status,");
                ChildQuery.AppendLine("d.TargetDate TargetDateNew,u.Sno USno,DATE_FORMAT(m.TaskDate,'%d/%m/%Y') TaskDate,u1.Sno FromUSno,u1.SName FromUser,u2.Sno LastUpdatedUSno,u2.SName LastUpdatedUser,DATE(d.Dtstamp) LastUpdatedDate,IFNULL(s.Sno,0) SubUserSno,IFNULL(s.Names,'') SubUser,");
                ChildQuery.AppendLine("tc.Sno TaskUserTypeSno,tc.Names TaskUserType,IFNULL(d.Remarks,'') Remarks,DATE_FORMAT(d.Dtstamp,'%h:%i:%s %p') LastUpdatedTime,d.Dtstamp LastUpdatedDateTime,DATE_FORMAT(d.Dtstamp,'%d/%m %H:%i') LU_DateAndTime,");
                ChildQuery.AppendLine("ROW_NUMBER() OVER(PARTITION BY m.TaskNo ORDER BY d.Dtstamp DESC,d.Sno DESC) RowNo");
                ChildQuery.AppendLine("FROM task_master m INNER JOIN task_details d ON m.Sno=d.MasterSno INNER JOIN users u ON u.Sno=d.TUserSno");
                ChildQuery.AppendLine("LEFT JOIN users u1 ON u1.Sno=d.UserSno LEFT JOIN users u2 ON u2.Sno=d.LUpdateUsersno");
                ChildQuery.AppendLine("LEFT JOIN sub_users s ON s.Sno=m.Sub_Usersno LEFT JOIN taskcategory tc ON tc.Sno=u.TaskUserType");
                ChildQuery.AppendLine("WHERE d.UserSno IN (" + UserSno.ToString() + ") OR d.TUserSno IN (" + UserSno.ToString() + ")");
                ChildQuery.AppendLine(") x");
                ChildQuery.AppendLine("WHERE x.RowNo=1;");

                // Only "PE", "TO", "PR", "CO", "LI" and "HO" append a SELECT. For any other
                // Status, the batch ends with the CREATE statement and no query for T1.
                if (Status == "PE")
                {
                    ChildQuery.AppendLine("SELECT * FROM T1 WHERE TargetDateNew = CURDATE() AND Status IN ('PE','PR');");
                }
                else if (Status == "TO")
                {
                    ChildQuery.AppendLine("SELECT * FROM T1 WHERE TargetDateNew < CURDATE() AND Status = 'TO';");
                }
                else if (Status == "PR")
                {
                    ChildQuery.AppendLine("SELECT * FROM T1 WHERE LastUpdatedDateNew = CURDATE() AND Status = 'PR';");
                }
                else if (Status == "CO")
                {
                    ChildQuery.AppendLine("SELECT * FROM T1 WHERE LastUpdatedDateNew = CURDATE() AND Status = 'CO';");
                }


                else if (Status == "LI")
                {
                    ChildQuery.AppendLine("SELECT * FROM T1 WHERE LastUpdatedDateNew = CURDATE() AND Status = 'LI'");
                }
                else if (Status == "HO")
                {
                    ChildQuery.AppendLine("SELECT * FROM T1 WHERE LastUpdatedDateNew = CURDATE() AND Status = 'HO'");
                }



                System.Data.DataTable dt = DB_Access.ExecuteDataTable(ChildQuery.ToString(), GrpCode);

                return Cr.DtCompress(dt);
            }
            catch (Exception Ex)
            {
                // As in the other View methods, the exception message is passed to the client
                // inside a FaultException.
                throw new FaultException(Ex.Message);
            }

        }


        /// <summary>
        /// Returns the user's latest-row tasks grouped under fixed labels, as a JSON array built
        /// from ViewTaskTodayJsonModel objects rather than compressed table bytes. The Status and
        /// TaskVersion parameters do not enter the query.
        /// </summary>
        public byte[] ViewTaskAllV1(string Status, int UserSno, string TaskVersion, string GrpCode)
        {
            try
            {

                System.Text.StringBuilder ChildQuery = new System.Text.StringBuilder();
                ChildQuery.AppendLine("DROP TEMPORARY TABLE IF EXISTS T11;");
                // T11 adds TaskSubFul, the untruncated TaskSub, and Tsno, the master Sno, to the
                // columns used in the other View methods. It uses a separate name from the T1
                // built there.
                ChildQuery.AppendLine("CREATE TEMPORARY TABLE T11 AS SELECT x.TaskNo,LEFT( x.Users, 3) Users ,x.sts,DATE_FORMAT(x.TargetDate, '%d/%m')  TargetDate,x.TaskSub,x.TaskSubFul,x.TaskName,x.Status,x.TargetDateNew,x.USno,x.TaskDate,x.FromUSno,x.Users UsersName,x.FromUser,x.LastUpdatedUSno,x.LastUpdatedUser,DATE_FORMAT(x.LastUpdatedDate, '%d/%m/%Y') LastUpdatedDate,x.LastUpdatedDate LastUpdatedDateNew,x.SubUserSno,x.SubUser,x.TaskUserTypeSno,x.TaskUserType,x.Remarks LastUpdatedRemarks,x.LastUpdatedTime,x.LastUpdatedDateTime,(select group_concat( Td.TUserSno) from task_master t inner join task_details td on t.sno=td.MasterSno where  t.TaskNo=X.TaskNo ) UserSnoLst,x.Tsno");
                ChildQuery.AppendLine("FROM ( SELECT m.TaskNo,m.Sno Tsno,u.SName Users,IF(DATE(d.TargetDate)=CURDATE() AND d.Status IN('P','O'),'PE',d.Status) sts,DATE(d.TargetDate) TargetDate,LEFT(m.TaskSub,40) TaskSub,m.TaskSub TaskSubFul,LEFT(m.Task,40) TaskName,");
                ChildQuery.AppendLine("CASE WHEN d.Status='P' THEN IF(DATE(d.TargetDate)<CURDATE(),'TO',IF(d.TargetDate IS NOT NULL,'PE','NT')) WHEN d.Status='O' THEN IF(DATE(d.TargetDate)<CURDATE(),'TO',IF(d.TargetDate IS NOT NULL,'PR','NT')) WHEN d.Status='C' THEN 'CO' WHEN d.Status='H' THEN 'HO' WHEN d.Status='L' THEN 'LI' WHEN d.Status='N' THEN 'CA' WHEN d.Status='D' THEN 'DE' ELSE d.Status END Status,");
                ChildQuery.AppendLine("d.TargetDate TargetDateNew,u.Sno USno,DATE_FORMAT(m.TaskDate,'%d/%m/%Y') TaskDate,u1.Sno FromUSno,u1.SName FromUser,u2.Sno LastUpdatedUSno,u2.SName LastUpdatedUser,DATE(d.Dtstamp) LastUpdatedDate,IFNULL(s.Sno,0) SubUserSno,IFNULL(s.Names,'') SubUser,");
                ChildQuery.AppendLine("tc.Sno TaskUserTypeSno,tc.Names TaskUserType,IFNULL(d.Remarks,'') Remarks,DATE_FORMAT(d.Dtstamp,'%h:%i:%s %p') LastUpdatedTime,d.Dtstamp LastUpdatedDateTime,");
                ChildQuery.AppendLine("ROW_NUMBER() OVER(PARTITION BY m.TaskNo ORDER BY d.Dtstamp DESC,d.Sno DESC) RowNo");
                ChildQuery.AppendLine("FROM task_master m INNER JOIN task_details d ON m.Sno=d.MasterSno INNER JOIN users u ON u.Sno=d.TUserSno");
                ChildQuery.AppendLine("LEFT JOIN users u1 ON u1.Sno=d.UserSno LEFT JOIN users u2 ON u2.Sno=d.LUpdateUsersno");
                ChildQuery.AppendLine("LEFT JOIN sub_users s ON s.Sno=m.Sub_Usersno LEFT JOIN taskcategory tc ON tc.Sno=u.TaskUserType");
                ChildQuery.AppendLine("WHERE d.UserSno IN (" + UserSno.ToString() + ") OR d.TUserSno IN (" + UserSno.ToString() + ")");
                ChildQuery.AppendLine(") x WHERE x.RowNo=1;");
                // Each branch writes a fixed label into Status in place of the stored code. This
                // branch takes 'PE' and 'PR' rows with a target date of today or later, so a
                // future 'PR' row appears here and again under 'PO'.
                ChildQuery.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskSubFul,TaskName,'PE' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3)  FromUser FROM T11 WHERE TargetDateNew  >= CURDATE() AND Status IN ('PE','PR')  group by TaskNo union all ");
                ChildQuery.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskSubFul,TaskName,'TO' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser FROM T11 WHERE TargetDateNew < CURDATE() AND Status = 'TO'  group by TaskNo union all");
                // 'PO' collects 'PR' rows whose target date is today or later. The labels do not
                // divide rows exclusively, so a client counting tasks per label may count one task
                // twice.
                ChildQuery.AppendLine("SELECT  DISTINCT TaskNo,Users,UsersName,TaskSub,TaskSubFul,TaskName,'PO' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser FROM T11 WHERE TargetDateNew  >= CURDATE() AND Status = 'PR' and sts<>'P' group by TaskNo union all");
                // The CO, LI and HO branches have no date condition, so they return every task
                // whose latest row has that code, however old it is.
                ChildQuery.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskSubFul,TaskName,'CO' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser FROM T11 WHERE  Status = 'CO'  group by TaskNo union all ");
                ChildQuery.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskSubFul,TaskName,'LI' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser FROM T11 WHERE  Status = 'LI'  group by TaskNo union all ");
                // T11 is dropped at the end of the same batch, after the final SELECT has produced
                // its rows.
                ChildQuery.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskSubFul,TaskName,'HO' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser FROM T11 WHERE  Status = 'HO'  group by TaskNo; DROP TEMPORARY TABLE T11; ");


                System.Data.DataTable dt = DB_Access.ExecuteDataTable(ChildQuery.ToString(), GrpCode);
                // The list is sized to the row count in advance, since each row becomes exactly
                // one object.
                var result = new List<ViewTaskTodayJsonModel>(dt.Rows.Count);
                foreach (DataRow row in dt.Rows)
                {
                    // Every field is read through GetDataRowString by column name. TargetDateRaw
                    // is read here even though the SELECT above does not list a column by that
                    // name.
                    var obj = new ViewTaskTodayJsonModel
                    {
                        TaskNo = GetDataRowString(row, "TaskNo"),
                        Users = GetDataRowString(row, "Users"),
                        UsersName = GetDataRowString(row, "UsersName"),
                        TaskSub = GetDataRowString(row, "TaskSub"),
                        TaskSubFul = GetDataRowString(row, "TaskSubFul"),
                        TaskName = GetDataRowString(row, "TaskName"),
                        Status = GetDataRowString(row, "Status"),
                        USno = GetDataRowString(row, "USno"),
                        TargetDate = GetDataRowString(row, "TargetDate"),
                        TargetDateRaw = GetDataRowString(row, "TargetDateRaw"),
                        LastUpdatedRemarks = GetDataRowString(row, "LastUpdatedRemarks"),
                        Tsno = GetDataRowString(row, "Tsno"),
                        FromUSno = GetDataRowString(row, "FromUSno"),
                        UserSnoLst = GetDataRowString(row, "UserSnoLst"),
                        FromUser = GetDataRowString(row, "FromUser")
                    };
                    result.Add(obj);
                }

                // Formatting.None writes compact JSON, and the string is returned as UTF-8 bytes
                // with no further encoding.
                string json = JsonConvert.SerializeObject(result, Newtonsoft.Json.Formatting.None);
                return Encoding.UTF8.GetBytes(json);
            }
            catch (Exception Ex)
            {
                throw new FaultException(Ex.Message);
            }
        }
    }
}
