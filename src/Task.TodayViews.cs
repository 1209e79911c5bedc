/*
 * Builds the "today" task lists for one user with a MySQL batch that first copies each task's
 * newest matching detail row into a temporary table, with its status code rewritten into
 * two-letter buckets. It then selects from that table by bucket. ViewTaskAllV2 returns every
 * bucket in one UNION ALL result as UTF-8 JSON. ViewTaskTodayV1 returns the single bucket named by
 * Status, with the table passed through Cr.DtCompress. ViewTaskTodayV2 returns one bucket plus
 * last-update timestamps as JSON. Each method runs its SQL through DB_Access.ExecuteDataTable with
 * GrpCode and rethrows failures as a FaultException holding only the message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Http;
using System.Text;
using System.Linq;
using System.ServiceModel;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using System.Threading.Tasks;

using ClosedXML.Excel;

using Google.Apis.Auth.OAuth2;

using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using System.Security.Cryptography;

namespace TaskSvr
{
    public partial class Task : ITask
    {
        /// <summary>
        /// ViewTaskAllV2
        /// </summary>
        /// <returns>All Tasks Today</returns>
        public Byte[] ViewTaskAllV2(string Status, int UserSno,string Sts,string TaskVersion,string GrpCode)
        {
            try
            {
                // The whole batch is built as one string of several statements, so the CREATE, the
                // SELECTs and the final DROP all run in the same ExecuteDataTable call and
                // therefore see the same temporary table.
                StringBuilder sb = new StringBuilder();

                // A temporary table lives for the whole connection, and CREATE TEMPORARY TABLE
                // fails if the name already exists. Dropping it first lets a reused connection
                // that still holds T12 run the batch again.
                sb.AppendLine("DROP TEMPORARY TABLE IF EXISTS T12;");
                // T12 keeps two forms of some values: Users is cut to the first three characters
                // while UsersName keeps the full name, and TargetDate becomes day/month text (day
                // 5 of month 3 shows as 05/03) while TargetDateNew keeps the raw value for date
                // comparisons. UserSnoLst joins every TUserSno across all detail rows of the task,
                // with no DISTINCT and no ORDER BY. Rows assigned to 4, 7 and 4 therefore give a
                // list such as 4,7,4.
                sb.AppendLine("CREATE TEMPORARY TABLE T12 AS SELECT x.TaskNo,LEFT( x.Users, 3) Users ,x.sts,DATE_FORMAT(x.TargetDate, '%d/%m')  TargetDate,x.TaskSub,x.TaskSubFul,x.TaskName,x.Status,x.TargetDateNew,x.USno,x.TaskDate,x.FromUSno,x.Users UsersName,x.FromUser,x.LastUpdatedUSno,x.LastUpdatedUser,DATE_FORMAT(x.LastUpdatedDate, '%d/%m/%Y') LastUpdatedDate,x.LastUpdatedDate LastUpdatedDateNew,x.SubUserSno,x.SubUser,x.TaskUserTypeSno,x.TaskUserType,x.Remarks LastUpdatedRemarks,x.LastUpdatedTime,x.LastUpdatedDateTime,(select group_concat( Td.TUserSno) from task_master t inner join task_details td on t.sno=td.MasterSno where  t.TaskNo=X.TaskNo ) UserSnoLst,x.Tsno");
                // TaskSub and TaskName are cut to 40 characters for display, and TaskSubFul keeps
                // the whole subject. The sts column only turns P or O rows due today into PE and
                // passes any other code through unchanged.
                sb.AppendLine("FROM ( SELECT m.TaskNo,m.Sno Tsno,u.SName Users,IF(DATE(d.TargetDate)=CURDATE() AND d.Status IN('P','O'),'PE',d.Status) sts,DATE(d.TargetDate) TargetDate,LEFT(m.TaskSub,40) TaskSub,m.TaskSub TaskSubFul,LEFT(m.Task,40) TaskName,");
                // Status mapping, traced: P with a target before today gives TO, P with a target
                // today or later gives PE, and P with no target gives NT. DATE(NULL) < CURDATE()
                // yields NULL, so that case falls through to the IS NOT NULL test. O follows the
                // same path but yields PR instead of PE. C, H, L, N and D map to CO, HO, LI, CA
                // and DE, and any other code is kept as stored.
                sb.AppendLine("CASE WHEN d.Status='P' THEN IF(DATE(d.TargetDate)<CURDATE(),'TO',IF(d.TargetDate IS NOT NULL,'PE','NT')) WHEN d.Status='O' THEN IF(DATE(d.TargetDate)<CURDATE(),'TO',IF(d.TargetDate IS NOT NULL,'PR','NT')) WHEN d.Status='C' THEN 'CO' WHEN d.Status='H' THEN 'HO' WHEN d.Status='L' THEN 'LI' WHEN d.Status='N' THEN 'CA' WHEN d.Status='D' THEN 'DE' ELSE d.Status END Status,");
                sb.AppendLine("d.TargetDate TargetDateNew,u.Sno USno,DATE_FORMAT(m.TaskDate,'%d/%m/%Y') TaskDate,u1.Sno FromUSno,u1.SName FromUser,u2.Sno LastUpdatedUSno,u2.SName LastUpdatedUser,DATE(d.Dtstamp) LastUpdatedDate,IFNULL(s.Sno,0) SubUserSno,IFNULL(s.Names,'') SubUser,");
                sb.AppendLine("tc.Sno TaskUserTypeSno,tc.Names TaskUserType,IFNULL(d.Remarks,'') Remarks,DATE_FORMAT(d.Dtstamp,'%h:%i:%s %p') LastUpdatedTime,d.Dtstamp LastUpdatedDateTime,");
                // Numbers the detail rows of each task from newest to oldest, with the detail Sno
                // breaking ties. Rows stamped 10:00 and 11:00 get 2 and 1, so the 11:00 row is
                // kept.
                sb.AppendLine("ROW_NUMBER() OVER(PARTITION BY m.TaskNo ORDER BY d.Dtstamp DESC,d.Sno DESC) RowNo");
                sb.AppendLine("FROM task_master m INNER JOIN task_details d ON m.Sno=d.MasterSno INNER JOIN users u ON u.Sno=d.TUserSno");
                sb.AppendLine("LEFT JOIN users u1 ON u1.Sno=d.UserSno LEFT JOIN users u2 ON u2.Sno=d.LUpdateUsersno");
                sb.AppendLine("LEFT JOIN sub_users s ON s.Sno=m.Sub_Usersno LEFT JOIN taskcategory tc ON tc.Sno=u.TaskUserType");

                // The user filter runs before ROW_NUMBER. A task's kept row is therefore the
                // newest row in which this user is either the sender (UserSno) or the assignee
                // (TUserSno), not necessarily the newest row of the task overall.
                sb.AppendLine("WHERE d.UserSno IN (" + UserSno.ToString() + ") OR d.TUserSno IN (" + UserSno.ToString() + ")");
                // Keeping only RowNo=1 leaves exactly one row per TaskNo in T12.
                sb.AppendLine(") x WHERE x.RowNo=1;");
                // The PE bucket takes tasks due today that are either pending or in progress, and
                // labels both as PE. The TO bucket below compares TargetDateNew with today, while
                // the remaining buckets compare the last-update date.
                sb.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskSubFul,TaskName,'PE' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3)  FromUser FROM T12 WHERE TargetDateNew = CURDATE() AND Status IN ('PE','PR')  group by TaskNo  union all ");
                sb.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskSubFul,TaskName,'TO' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser FROM T12 WHERE TargetDateNew < CURDATE() AND Status = 'TO'  group by TaskNo union all ");
                // In-progress tasks touched today are labelled PO, not PR. A PR task that is both
                // due today and updated today matches this branch and the PE branch, and UNION ALL
                // keeps both rows.
                sb.AppendLine("SELECT  DISTINCT TaskNo,Users,UsersName,TaskSub,TaskSubFul,TaskName,'PO' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser FROM T12 WHERE LastUpdatedDateNew = CURDATE() AND Status = 'PR'  group by TaskNo union all ");
                // CO, LI and HO rows appear only when the kept detail row was stamped today. A
                // task completed yesterday drops out of the today view.
                sb.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskSubFul,TaskName,'CO' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser FROM T12 WHERE LastUpdatedDateNew = CURDATE() AND Status = 'CO'  group by TaskNo union all ");
                sb.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskSubFul,TaskName,'LI' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser FROM T12 WHERE LastUpdatedDateNew = CURDATE() AND Status = 'LI'  group by TaskNo  union all ");
                // T12 is dropped at the end of the same batch, after the last SELECT has read it.
                sb.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskSubFul,TaskName,'HO' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser FROM T12 WHERE LastUpdatedDateNew = CURDATE() AND Status = 'HO'  group by TaskNo; DROP TEMPORARY TABLE T12;");

                // Writes the user number together with the full SQL text to the view log before
                // the query runs.
                write_info_logfileView("TodayallTaskToday - " + UserSno.ToString() + " - " + sb);
                DataTable _dt = Task1.App_Codes.DB_Access.ExecuteDataTable(sb.ToString(), GrpCode);

                // The list is sized to the row count up front, so adding one model per row needs
                // no regrowth.
                List<ViewTaskTodayJsonModel> tasks = new List<ViewTaskTodayJsonModel>(_dt.Rows.Count);
                foreach (DataRow _row in _dt.Rows)
                {
                    // Each column is read by name through GetDataRowString. The names must match
                    // the SELECT aliases above, including the three-character FromUser.
                    ViewTaskTodayJsonModel task = new ViewTaskTodayJsonModel
                    {
                        TaskNo = GetDataRowString(_row, "TaskNo"),
                        Users = GetDataRowString(_row, "Users"),
                        UsersName = GetDataRowString(_row, "UsersName"),
                        TaskSub = GetDataRowString(_row, "TaskSub"),
                        TaskSubFul = GetDataRowString(_row, "TaskSubFul"),
                        TaskName = GetDataRowString(_row, "TaskName"),
                        Status = GetDataRowString(_row, "Status"),
                        USno = GetDataRowString(_row, "USno"),
                        TargetDate = GetDataRowString(_row, "TargetDate"),
                        TargetDateRaw = GetDataRowString(_row, "TargetDateRaw"),
                        LastUpdatedRemarks = GetDataRowString(_row, "LastUpdatedRemarks"),
                        Tsno = GetDataRowString(_row, "Tsno"),
                        FromUSno = GetDataRowString(_row, "FromUSno"),
                        UserSnoLst = GetDataRowString(_row, "UserSnoLst"),
                        FromUser = GetDataRowString(_row, "FromUser")

                    };
                    tasks.Add(task);
                }
                // Serializes without indentation, and the UTF-8 bytes of that text are the
                // method's return value.
                string json = JsonConvert.SerializeObject(tasks, Newtonsoft.Json.Formatting.None);
                return Encoding.UTF8.GetBytes(json);
            }
            catch (Exception ex)
            {
                // Only the message text is carried into the FaultException sent back to the
                // caller.
                throw new FaultException(ex.Message);
            }
            
        }

        public Byte[] ViewTaskTodayV1(string Status, int UserSno, string TaskVersion,string GrpCode)
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                // T1 is the same temporary table name that ViewTaskTodayV2 uses. Dropping it first
                // stops a table left on a reused connection by either method from making the
                // CREATE fail.
                sb.AppendLine("DROP TEMPORARY TABLE IF EXISTS T1;");

                // Same per-task snapshot as T12 in ViewTaskAllV2, but without the full-length
                // TaskSubFul column.
                sb.AppendLine("CREATE TEMPORARY TABLE T1 AS SELECT x.TaskNo,LEFT( x.Users, 3) Users ,x.sts,DATE_FORMAT(x.TargetDate, '%d/%m')  TargetDate,x.TaskSub,x.TaskName,x.Status,x.TargetDateNew,x.USno,x.TaskDate,x.FromUSno,x.Users UsersName,x.FromUser,x.LastUpdatedUSno,x.LastUpdatedUser,DATE_FORMAT(x.LastUpdatedDate, '%d/%m/%Y') LastUpdatedDate,x.LastUpdatedDate LastUpdatedDateNew,x.SubUserSno,x.SubUser,x.TaskUserTypeSno,x.TaskUserType,x.Remarks LastUpdatedRemarks,x.LastUpdatedTime,x.LastUpdatedDateTime,(select group_concat( Td.TUserSno) from task_master t inner join task_details td on t.sno=td.MasterSno where  t.TaskNo=X.TaskNo ) UserSnoLst,x.Tsno");
                sb.AppendLine("FROM ( SELECT m.TaskNo,m.Sno Tsno,u.SName Users,IF(DATE(d.TargetDate)=CURDATE() AND d.Status IN('P','O'),'PE',d.Status) sts,DATE(d.TargetDate) TargetDate,LEFT(m.TaskSub,40) TaskSub,LEFT(m.Task,40) TaskName,");
                sb.AppendLine("CASE WHEN d.Status='P' THEN IF(DATE(d.TargetDate)<CURDATE(),'TO',IF(d.TargetDate IS NOT NULL,'PE','NT')) WHEN d.Status='O' THEN IF(DATE(d.TargetDate)<CURDATE(),'TO',IF(d.TargetDate IS NOT NULL,'PR','NT')) WHEN d.Status='C' THEN 'CO' WHEN d.Status='H' THEN 'HO' WHEN d.Status='L' THEN 'LI' WHEN d.Status='N' THEN 'CA' WHEN d.Status='D' THEN 'DE' ELSE d.Status END Status,");
                sb.AppendLine("d.TargetDate TargetDateNew,u.Sno USno,DATE_FORMAT(m.TaskDate,'%d/%m/%Y') TaskDate,u1.Sno FromUSno,u1.SName FromUser,u2.Sno LastUpdatedUSno,u2.SName LastUpdatedUser,DATE(d.Dtstamp) LastUpdatedDate,IFNULL(s.Sno,0) SubUserSno,IFNULL(s.Names,'') SubUser,");
                sb.AppendLine("tc.Sno TaskUserTypeSno,tc.Names TaskUserType,IFNULL(d.Remarks,'') Remarks,DATE_FORMAT(d.Dtstamp,'%h:%i:%s %p') LastUpdatedTime,d.Dtstamp LastUpdatedDateTime,");
                sb.AppendLine("ROW_NUMBER() OVER(PARTITION BY m.TaskNo ORDER BY d.Dtstamp DESC,d.Sno DESC) RowNo");
                sb.AppendLine("FROM task_master m INNER JOIN task_details d ON m.Sno=d.MasterSno INNER JOIN users u ON u.Sno=d.TUserSno");
                sb.AppendLine("LEFT JOIN users u1 ON u1.Sno=d.UserSno LEFT JOIN users u2 ON u2.Sno=d.LUpdateUsersno");
                sb.AppendLine("LEFT JOIN sub_users s ON s.Sno=m.Sub_Usersno LEFT JOIN taskcategory tc ON tc.Sno=u.TaskUserType");

                // UserSno is an int, so its text is always a plain number when placed inside both
                // IN lists.
                sb.AppendLine("WHERE d.UserSno IN (" + UserSno.ToString() + ") OR d.TUserSno IN (" + UserSno.ToString() + ")");
                sb.AppendLine(") x WHERE x.RowNo=1;");

                // Status picks exactly one final SELECT. Each branch applies the same filter and
                // label as the matching part of the union in ViewTaskAllV2. A value outside PE,
                // TO, PR, CO, LI and HO appends no SELECT after T1 is built.
                if (Status == "PE")
                {
                    sb.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskName,'PE' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3)  FromUser FROM T1 WHERE TargetDateNew = CURDATE() AND Status IN ('PE','PR')  group by TaskNo ;");
                }
                else if (Status == "TO")
                {
                    sb.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskName,'TO' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser FROM T1 WHERE TargetDateNew < CURDATE() AND Status = 'TO'  group by TaskNo;");
                }
                else if (Status == "PR")
                {
                    // A request for PR returns rows labelled PO, so callers see a different code
                    // from the one they sent.
                    sb.AppendLine("SELECT  DISTINCT TaskNo,Users,UsersName,TaskSub,TaskName,'PO' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser FROM T1 WHERE LastUpdatedDateNew = CURDATE() AND Status = 'PR'  group by TaskNo;");
                }
                else if (Status == "CO")
                {
                    sb.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskName,'CO' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser FROM T1 WHERE LastUpdatedDateNew = CURDATE() AND Status = 'CO'  group by TaskNo;");
                }
                else if (Status == "LI")
                {
                    sb.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskName,'LI' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser FROM T1 WHERE LastUpdatedDateNew = CURDATE() AND Status = 'LI'  group by TaskNo; ");
                }
                else if (Status == "HO")
                {
                    sb.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskName,'HO' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser FROM T1 WHERE LastUpdatedDateNew = CURDATE() AND Status = 'HO'  group by TaskNo;");
                }
                DataTable dt = Task1.App_Codes.DB_Access.ExecuteDataTable(sb.ToString(),GrpCode);

                // Unlike the other two methods, V1 hands back the DataTable processed by
                // Cr.DtCompress rather than a JSON array.
                return Cr.DtCompress(dt);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
            
        }

        public Byte[] ViewTaskTodayV2(string Status, int UserSno, string TaskVersion,string GrpCode)
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine("DROP TEMPORARY TABLE IF EXISTS T1;");
                // Adds LU_DateAndTime and LU_DateAndTime_Full to the V1 snapshot, so each bucket
                // also carries the time of the kept detail row.
                sb.AppendLine("CREATE TEMPORARY TABLE T1 AS SELECT x.TaskNo,LEFT( x.Users, 3) Users ,x.sts,DATE_FORMAT(x.TargetDate, '%d/%m')  TargetDate,x.TaskSub,x.TaskSubFul,x.TaskName,x.Status,x.TargetDateNew,x.USno,x.TaskDate,x.FromUSno,x.Users UsersName,x.FromUser,x.LastUpdatedUSno,x.LastUpdatedUser,DATE_FORMAT(x.LastUpdatedDate, '%d/%m/%Y') LastUpdatedDate,x.LastUpdatedDate LastUpdatedDateNew,x.SubUserSno,x.SubUser,x.TaskUserTypeSno,x.TaskUserType,x.Remarks LastUpdatedRemarks,x.LastUpdatedTime,x.LastUpdatedDateTime,x.LU_DateAndTime,x.LU_DateAndTime_Full,(select group_concat( Td.TUserSno) from task_master t inner join task_details td on t.sno=td.MasterSno where  t.TaskNo=X.TaskNo ) UserSnoLst,x.Tsno");
                sb.AppendLine("FROM ( SELECT m.TaskNo,m.Sno Tsno,u.SName Users,IF(DATE(d.TargetDate)=CURDATE() AND d.Status IN('P','O'),'PE',d.Status) sts,DATE(d.TargetDate) TargetDate,LEFT(m.TaskSub,40) TaskSub,m.TaskSub TaskSubFul,LEFT(m.Task,40) TaskName,");
                sb.AppendLine("CASE WHEN d.Status='P' THEN IF(DATE(d.TargetDate)<CURDATE(),'TO',IF(d.TargetDate IS NOT NULL,'PE','NT')) WHEN d.Status='O' THEN IF(DATE(d.TargetDate)<CURDATE(),'TO',IF(d.TargetDate IS NOT NULL,'PR','NT')) WHEN d.Status='C' THEN 'CO' WHEN d.Status='H' THEN 'HO' WHEN d.Status='L' THEN 'LI' WHEN d.Status='N' THEN 'CA' WHEN d.Status='D' THEN 'DE' ELSE d.Status END Status,");
                sb.AppendLine("d.TargetDate TargetDateNew,u.Sno USno,DATE_FORMAT(m.TaskDate,'%d/%m/%Y') TaskDate,u1.Sno FromUSno,u1.SName FromUser,u2.Sno LastUpdatedUSno,u2.SName LastUpdatedUser,DATE(d.Dtstamp) LastUpdatedDate,IFNULL(s.Sno,0) SubUserSno,IFNULL(s.Names,'') SubUser,");
                // LU_DateAndTime is a short 24-hour day/month stamp, so 14:05 on day 5 of month 3
                // shows as 05/03 14:05. LastUpdatedTime uses a 12-hour clock with AM/PM, and
                // LU_DateAndTime_Full keeps the raw value.
                sb.AppendLine("tc.Sno TaskUserTypeSno,tc.Names TaskUserType,IFNULL(d.Remarks,'') Remarks,DATE_FORMAT(d.Dtstamp,'%h:%i:%s %p') LastUpdatedTime,d.Dtstamp LastUpdatedDateTime,DATE_FORMAT(d.Dtstamp,'%d/%m %H:%i') LU_DateAndTime,d.Dtstamp LU_DateAndTime_Full, ");
                sb.AppendLine("ROW_NUMBER() OVER(PARTITION BY m.TaskNo ORDER BY d.Dtstamp DESC,d.Sno DESC) RowNo");
                sb.AppendLine("FROM task_master m INNER JOIN task_details d ON m.Sno=d.MasterSno INNER JOIN users u ON u.Sno=d.TUserSno");
                sb.AppendLine("LEFT JOIN users u1 ON u1.Sno=d.UserSno LEFT JOIN users u2 ON u2.Sno=d.LUpdateUsersno");
                sb.AppendLine("LEFT JOIN sub_users s ON s.Sno=m.Sub_Usersno LEFT JOIN taskcategory tc ON tc.Sno=u.TaskUserType");

                sb.AppendLine("WHERE d.UserSno IN (" + UserSno.ToString() + ") OR d.TUserSno IN (" + UserSno.ToString() + ")");
                sb.AppendLine(") x WHERE x.RowNo=1;");

                if (Status == "PE")
                {
                    // Same bucket filters as V1, with TaskSubFul and the two timestamp columns
                    // added to every branch.
                    sb.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskSubFul,TaskName,'PE' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3)  FromUser,LU_DateAndTime,LU_DateAndTime_Full FROM T1 WHERE TargetDateNew = CURDATE() AND Status IN ('PE','PR')  group by TaskNo ;");
                }
                else if (Status == "TO")
                {
                    sb.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskSubFul,TaskName,'TO' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser,LU_DateAndTime,LU_DateAndTime_Full FROM T1 WHERE TargetDateNew < CURDATE() AND Status = 'TO'  group by TaskNo;");
                }
                else if (Status == "PR")
                {
                    sb.AppendLine("SELECT  DISTINCT TaskNo,Users,UsersName,TaskSub,TaskSubFul,TaskName,'PO' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser,LU_DateAndTime,LU_DateAndTime_Full FROM T1 WHERE LastUpdatedDateNew = CURDATE() AND Status = 'PR'  group by TaskNo;");
                }
                else if (Status == "CO")
                {
                    sb.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskSubFul,TaskName,'CO' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser,LU_DateAndTime,LU_DateAndTime_Full FROM T1 WHERE LastUpdatedDateNew = CURDATE() AND Status = 'CO'  group by TaskNo;");
                }
                else if (Status == "LI")
                {
                    sb.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskSubFul,TaskName,'LI' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser,LU_DateAndTime,LU_DateAndTime_Full FROM T1 WHERE LastUpdatedDateNew = CURDATE() AND Status = 'LI'  group by TaskNo; ");
                }
                else if (Status == "HO")
                {
                    sb.AppendLine("SELECT DISTINCT TaskNo,Users,UsersName,TaskSub,TaskSubFul,TaskName,'HO' Status,USno,TargetDate,LastUpdatedRemarks,Tsno,FromUSno,UserSnoLst,LEFT(FromUser, 3) FromUser,LU_DateAndTime,LU_DateAndTime_Full FROM T1 WHERE LastUpdatedDateNew = CURDATE() AND Status = 'HO'  group by TaskNo;");
                }
                DataTable dt = new DataTable();
                try
                {
                    // The database call has its own catch so that the failure message is logged
                    // under ViewTaskToday before it is rethrown.
                    dt = Task1.App_Codes.DB_Access.ExecuteDataTable(sb.ToString(), GrpCode);

                }catch(Exception ex)
                {
                    write_info_logfileView("ViewTaskToday - " + ex.Message);
                    // The outer catch also receives this FaultException, so the message is logged
                    // a second time and wrapped again in a new FaultException with the same text.
                    throw new FaultException(ex.Message);
                }

                // Logs how many rows the chosen bucket returned before they are mapped.
                write_info_logfileView("ViewTaskToday - " + dt.Rows.Count.ToString());

                List<ViewTaskTodayJsonModel> tasks = new List<ViewTaskTodayJsonModel>(dt.Rows.Count);
                foreach (DataRow _row in dt.Rows)
                {
                    // Reads the same fields as ViewTaskAllV2 plus the two timestamp columns, again
                    // by SELECT alias through GetDataRowString.
                    ViewTaskTodayJsonModel task = new ViewTaskTodayJsonModel
                    {
                        TaskNo = GetDataRowString(_row, "TaskNo"),
                        Users = GetDataRowString(_row, "Users"),
                        UsersName = GetDataRowString(_row, "UsersName"),
                        TaskSub = GetDataRowString(_row, "TaskSub"),
                        TaskSubFul = GetDataRowString(_row, "TaskSubFul"),
                        TaskName = GetDataRowString(_row, "TaskName"),
                        Status = GetDataRowString(_row, "Status"),
                        USno = GetDataRowString(_row, "USno"),
                        TargetDate = GetDataRowString(_row, "TargetDate"),
                        LastUpdatedRemarks = GetDataRowString(_row, "LastUpdatedRemarks"),
                        Tsno = GetDataRowString(_row, "Tsno"),
                        FromUSno = GetDataRowString(_row, "FromUSno"),
                        UserSnoLst = GetDataRowString(_row, "UserSnoLst"),
                        FromUser = GetDataRowString(_row, "FromUser"),
                        LU_DateAndTime = GetDataRowString(_row, "LU_DateAndTime"),
                        LU_DateAndTime_Full = GetDataRowString(_row, "LU_DateAndTime_Full")

                    };
                    tasks.Add(task);
                }
                // The serialized list is returned as UTF-8 bytes, so an empty bucket returns the
                // bytes of an empty JSON array.
                string json = JsonConvert.SerializeObject(tasks, Newtonsoft.Json.Formatting.None);
                return Encoding.UTF8.GetBytes(json);
            }
            catch (Exception ex)
            {
                write_info_logfileView("ViewTaskToday - " + ex.Message);
                throw new FaultException(ex.Message);
            }

        }
    }
}
