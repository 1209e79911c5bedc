/*
 * Builds and runs the SQL behind task creation, editing, archiving and summary calls, against a
 * per-group database chosen by GrpCode, and packs each result into a compressed DataTable through
 * Cr.DtCompress. Most calls build one multi-statement SQL string from values escaped by SqlEsc or
 * SqlName, hand it to DB_Access, and report the outcome as a single "Result" row holding "-1", "1"
 * or a task number. A new task is written as one task_master row plus one task_details row per
 * assignee, linked through the MySQL session variable @m. Other calls copy overdue work into
 * task_tout, count a user's tasks for today, move old taskassign rows into history and export a
 * date-range report file.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using System.IO;
using System.Drawing;
using MySql.Data.MySqlClient;
using System.Data;
using Task1.App_Codes;
using System.Data.SqlClient;
using System.Data.OleDb;
using Google.Apis.Auth.OAuth2;
using System.Threading.Tasks;
using System.Net.Http;
using System.Threading;

namespace TaskSvr
{
    public partial class Task : ITask
    {
        /// <summary>
        /// Escapes a value for use between single quotes in hand-built SQL. A null value becomes an
        /// empty string, so a null argument is written as '' rather than NULL.
        /// </summary>
        private static string SqlEsc(string value)
        {
            return value == null ? "" : MySqlHelper.EscapeString(value);
        }
        // a name inside `...`, such as the group's database
        private static string SqlName(string value)
        {
            // Doubling each backtick keeps the value inside its quoted identifier, so ab`c becomes
            // ab``c. A null value yields an empty name.
            return value == null ? "" : value.Replace("`", "``");
        }
        // a list of values such as 'P','C', each one quoted anew
        private static string SqlInList(string list)
        {
            // Splits on commas, then trims spaces and any surrounding single quotes from each item
            // before escaping it and quoting it again. The input  'P', C  gives 'P','C'. An empty
            // list yields the single item ''.
            return string.Join(",", list.Split(',').Select(v => "'" + SqlEsc(v.Trim().Trim('\'')) + "'"));
        }
        /// <summary>
        /// Returns a new bitmap cut to the smallest rectangle that holds every dark pixel. It finds
        /// that rectangle by scanning inward from each edge, one column or row at a time, until a
        /// pixel passes IsBlack. If no pixel is dark, every bound keeps its default and the result
        /// is a full-size copy. The source bitmap is not disposed here, so the caller owns both
        /// images.
        /// </summary>
        private static Bitmap CropInsideBlackBorder(Bitmap src)
        {
            // adjust threshold if needed (0..255); lower = darker counts as border
            bool IsBlack(Color c) => c.R < 40 && c.G < 40 && c.B < 40;

            int w = src.Width, h = src.Height;
            // These defaults cover the whole image, and each one is replaced only when a dark
            // pixel is found from that side.
            int left = 0, right = w - 1, top = 0, bottom = h - 1;
            bool found;

            // find left
            found = false;
            // The !found test ends the outer scan once a column holds a dark pixel. The inner
            // break alone would end only that column's scan.
            for (int x = 0; x < w && !found; x++)
            {
                for (int y = 0; y < h; y++)
                {
                    if (IsBlack(src.GetPixel(x, y))) { left = x; found = true; break; }
                }
            }
            // find right
            found = false;
            for (int x = w - 1; x >= 0 && !found; x--)
            {
                for (int y = 0; y < h; y++)
                {
                    if (IsBlack(src.GetPixel(x, y))) { right = x; found = true; break; }
                }
            }
            // find top
            found = false;
            for (int y = 0; y < h && !found; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    if (IsBlack(src.GetPixel(x, y))) { top = y; found = true; break; }
                }
            }
            // find bottom
            found = false;
            for (int y = h - 1; y >= 0 && !found; y--)
            {
                for (int x = 0; x < w; x++)
                {
                    if (IsBlack(src.GetPixel(x, y))) { bottom = y; found = true; break; }
                }
            }

            // FromLTRB takes exclusive right and bottom edges, hence the +1. Dark pixels in
            // columns 5 through 94 give a width of 90.
            var cropRect = Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
            var outImg = new Bitmap(cropRect.Width, cropRect.Height);
            using (var g = Graphics.FromImage(outImg))
            {
                // Copies only the cropRect region of src into the new bitmap, pixel for pixel at
                // the same scale.
                g.DrawImage(src, new Rectangle(0, 0, outImg.Width, outImg.Height), cropRect, GraphicsUnit.Pixel);
            }
            return outImg;
        }
        /// <summary>
        /// Copies every task_details row with status 'P' or 'O' whose target date is before today
        /// into task_tout, at most once per calendar day. The result is "1" when rows were copied,
        /// and "-1" both when today's copy already exists and when no row qualified. Any error
        /// becomes a FaultException carrying its message.
        /// </summary>
        public byte[] InsertTaskTout(string valueleaveDS, string Username, string opt_Type, string GrpCode)
        {
            DataTable Dt = new DataTable();
            Dt.TableName = "InsertTaskTout";
            Dt.Columns.Add("Result");
            try
            {
                // A task_tout row stamped today blocks a second run, because every copied row
                // takes NOW() as its Dtstamp.
                if (Convert.ToInt32((DB_Access.ExecuteDataSet("SELECT COUNT(*) FROM task_tout WHERE DATE(Dtstamp) = CURDATE();", GrpCode)).Tables[0].Rows[0][0]) > 0)
                {
                    Dt.Rows.Add("-1");//task is already move in current date
                }
                else if (DB_Access.ExecuteNonQuery(" INSERT INTO task_tout (UserSno, Dtstamp, Laction, TaskNo, Task, TargetDate, DifCnt)  SELECT d.TUserSno AS UserSno,NOW() AS Dtstamp,'A' AS Laction, m.TaskNo AS TaskNo,m.Task AS Task,d.TargetDate AS TargetDate,1 AS DifCnt  FROM task_details d INNER JOIN task_master m ON m.sno = d.MasterSno INNER JOIN users u ON u.sno = d.TUserSno WHERE(d.Status = 'P' OR d.Status = 'O')  AND d.TargetDate < CURDATE() ORDER BY d.TargetDate; ", GrpCode) > 0)
                {
                    // A positive count from ExecuteNonQuery means overdue rows were inserted. Each
                    // copy is written with Laction 'A' and DifCnt 1.
                    Dt.Rows.Add("1");
                }
                else
                {
                    Dt.Rows.Add("-1");
                }
                return Cr.DtCompress(Dt);
            }
            catch (Exception ex)
            {
                Dt.Rows.Add(ex.Message);
                throw new FaultException(ex.Message);
            }
        }
        /// <summary>
        /// Returns every optype row as its sno plus a display label in the form names (frmtime -
        /// totime).
        /// </summary>
        public byte[] Getshift(string GrpCode)
        {
            try
            {
                string StrSql = "";
                StrSql = "select sno, CONCAT(names,' (', frmtime,' - ',totime ,')') Names from optype;";
                DataTable Dt = DB_Access.ExecuteDataTable(StrSql, GrpCode);

                return Cr.DtCompress(Dt);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }
        /// <summary>
        /// Creates one task_master row, and one task_details row for each '#'-separated assignee in
        /// DTUsersno, all in one batch passed to ExecuteNonQuery. The new TaskNo is read first as
        /// the current maximum plus one and is returned as the Result. "-1" is returned when the
        /// batch reports -1. MTaskSub fills both the TaskSub and Task columns, and each detail row
        /// starts with status 'P'.
        /// </summary>
        public byte[] InsertTaskbasic(string MUSno, string MAssignDate, string DTargetDate, string MTaskDate, string MTaskSub, string DTUsersno, string TaskVersion, string GrpCode)
        {
            string sql = "";
            DataTable dt = new DataTable();
            dt.TableName = "InsertTask";
            dt.Columns.Add("Result");
            string fUsrnames = "";

            // ifnull makes an empty task_master yield 1. When the highest TaskNo is 41, msno
            // becomes 42.
            string msno = Convert.ToString(DB_Access.ExecuteScalar("Select ifnull(max(TaskNo),0) +1 TaskNo from task_master limit 1", GrpCode));

            // The batch resets @m, inserts the master row, then stores last_insert_id() in @m.
            // Each detail insert that follows in the same batch uses @m to link to the new
            // master's sno. This only works if the statements run in this order on one connection.
            sql = "Set @m=0;  Insert into task_master(`TaskNo` ,  `UserSno` ,  `Dtstamp` ,  `Laction`,  `AssignDate` ,  `TaskDate` ,  `TaskSub`,`Task`,LUpdateUsersno,Sub_Usersno) Values(" + msno + ",'" + SqlEsc(MUSno) + "',now(),'A','" + SqlEsc(MAssignDate) + "' ,'" + SqlEsc(MTaskDate) + "','" + SqlEsc(MTaskSub) + "','" + SqlEsc(MTaskSub) + "','" + SqlEsc(MUSno) + "',0); Select last_insert_id() into @m ;";

            string[] TUsrsno = DTUsersno.Split('#');
            string[] TRemarks = DTargetDate.Split('#');
            string[] TNotifyDays = "".Split('#');
            int i;
            for (i = 0; i <= TUsrsno.Length - 1; i++)
            {

                // Each detail row takes the whole DTargetDate string as its target date and an
                // empty remark. DTUsersno "12#15" produces two rows, one for user 12 and one for
                // user 15.
                sql += " Insert into task_details(`UserSno`,  `Dtstamp`,  `Laction`,  `MasterSno`,  `TUserSno`,  `TargetDate`,  `Remarks`,  `Status`,LUpdateUsersno) Values('" + SqlEsc(MUSno) + "',now(),'A',@m ,'" + SqlEsc(TUsrsno[i]) + "','" + SqlEsc(DTargetDate) + "','','P','" + SqlEsc(MUSno) + "');";
                fUsrnames += "," + TUsrsno[i];

            }
            // The full SQL text, including the escaped input values, is written to the info log
            // before it runs.
            write_info_logfile("Insert query: " + sql);
            //Insert task master and details tables.
            if (DB_Access.ExecuteNonQuery(sql, GrpCode) == -1)
            {
                dt.Rows.Add("-1");
            }
            else
            {
                dt.Rows.Add(msno);
            }

            return Cr.DtCompress(dt);
        }
        /// <summary>
        /// Runs the same master-plus-details batch as InsertTaskbasic, but with comma-separated
        /// assignees and with Txtremarks stored on each detail row. After a successful batch, a
        /// non-empty image is passed to ITaskimageNew under the new task number. The image step's
        /// outcome does not change the returned Result.
        /// </summary>
        public byte[] InsertTaskDetails(string MUSno, string MAssignDate, string DTargetDate, string MTaskDate, string MTaskSub, string MTask, string DTUsersno, string Txtremarks, byte[] bytes, string TaskVersion, string GrpCode)
        {
            String sql = "";
            DataTable Dt = new DataTable();
            Dt.TableName = "InsertTask";
            Dt.Columns.Add("Result");
            string fUsrnames = "";
            string msno = Convert.ToString(DB_Access.ExecuteScalar("Select ifnull(max(TaskNo),0) +1 TaskNo from task_master limit 1", GrpCode));

            // MTask goes into the TaskSub column and MTaskSub into the Task column, the reverse of
            // the parameter names.
            sql = "Set @m=0;  Insert into task_master(`TaskNo` ,  `UserSno` ,  `Dtstamp` ,  `Laction`,  `AssignDate` ,  `TaskDate` ,  `TaskSub`,`Task`,LUpdateUsersno,Sub_Usersno) Values(" + msno + ",'" + SqlEsc(MUSno) + "',now(),'A','" + SqlEsc(MAssignDate) + "' ,'" + SqlEsc(MTaskDate) + "','" + SqlEsc(MTask) + "','" + SqlEsc(MTaskSub) + "','" + SqlEsc(MUSno) + "',0); Select last_insert_id() into @m ;";

            // Assignees are split on commas here, not '#', so "3,7" yields two detail rows.
            string[] TUsrsno = DTUsersno.Split(',');
            string[] TRemarks = DTargetDate.Split(',');
            string[] TNotifyDays = "".Split(',');
            int i;
            for (i = 0; i <= TUsrsno.Length - 1; i++)
            {

                sql += " Insert into task_details(`UserSno`,  `Dtstamp`,  `Laction`,  `MasterSno`,  `TUserSno`,  `TargetDate`,  `Remarks`,  `Status`,LUpdateUsersno) Values('" + SqlEsc(MUSno) + "',now(),'A',@m ,'" + SqlEsc(TUsrsno[i]) + "','" + SqlEsc(DTargetDate) + "','" + SqlEsc(Txtremarks) + "','P','" + SqlEsc(MUSno) + "');";
                fUsrnames += "," + TUsrsno[i];

            }
            write_info_logfile("Insert query: " + sql);
            //Insert task master and details tables.
            if (DB_Access.ExecuteNonQuery(sql, GrpCode) == -1)
            {
                Dt.Rows.Add("-1");
            }
            else
            {
                Dt.Rows.Add(msno);

                //Insert Task Image
                if (bytes != null && bytes.Length != 0)
                {
                    ITaskimageNew(MUSno, bytes, msno, GrpCode);
                }
            }
            return Cr.DtCompress(Dt);
        }
        /// <summary>
        /// Edits an existing task in one batch. It updates the task_master row matched by TaskNo
        /// and the single task_details row matched by DSno, marking both with Laction 'E' and the
        /// current time. DTUsersno is written as one TUserSno value and is not split. The Result is
        /// Taskno on success, or "-1" when ExecuteNonQuery returns -1.
        /// </summary>
        public byte[] InsertTaskDetails_Update(string MUSno, string MAssignDate, string DTargetDate, string MTaskDate, string MTaskSub, string MTask, string DTUsersno, string Txtremarks, byte[] bytes, string Taskno, string sts, string DSno, string TaskVersion, string GrpCode)
        {
            String sql = "";
            DataTable Dt = new DataTable();
            Dt.TableName = "InsertTask";
            Dt.Columns.Add("Result");
            // Update master table
            sql = " Update task_master set Laction='E' , Dtstamp=now(), `TaskSub`='" + SqlEsc(MTask) + "',`Task`='" + SqlEsc(MTaskSub) + "', LUpdateUsersno='" + SqlEsc(MUSno) + "' where TaskNo='" + SqlEsc(Taskno) + "' ; ";
            // Update Details table
            sql = sql + " update task_details set Laction='E' , Dtstamp=now(), LUpdateUsersno='" + SqlEsc(MUSno) + "', TUserSno='" + SqlEsc(DTUsersno) + "',TargetDate='" + SqlEsc(DTargetDate) + "',Remarks='" + SqlEsc(Txtremarks) + "', status  ='" + SqlEsc(sts) + "'  where Sno ='" + SqlEsc(DSno) + "' ;";
            write_info_logfile("Insert query: " + sql);
            //Update task master and details tables.
            if (DB_Access.ExecuteNonQuery(sql, GrpCode) == -1)
            {
                Dt.Rows.Add("-1");
            }
            else
            {
                Dt.Rows.Add(Taskno);
            }
            return Cr.DtCompress(Dt);
        }
        /// <summary>
        /// Replaces the image stored for TaskNo in the group's Gtask_&lt;GrpCode&gt;_doc schema.
        /// The old rows are deleted and the new bytes inserted in one transaction, so a failed
        /// insert also undoes the delete. On success the returned table has no rows, and a failure
        /// inside the transaction adds "-1". A failure to open the connection is logged and
        /// rethrown as a FaultException.
        /// </summary>
        public byte[] InsertTaskimage(string usersno, byte[] bytes, string TaskNo, string GrpCode)
        {
            DataTable dt = new DataTable();

            dt.TableName = "InsertTask";
            dt.Columns.Add("Result");
            try
            {
                MySqlTransaction mytrans1;

                // The connection string is looked up under the document schema's name. The using
                // block disposes the connection even when the inner catch swallows an error.
                using (MySqlConnection mycon = new MySqlConnection(DB_Access.GetCon("Gtask_" + GrpCode + "_doc")))
                {

                mycon.Open();
                mytrans1 = mycon.BeginTransaction();

                if (mycon == null)
                {

                    throw new ArgumentNullException("Server Connectivity Problem.");
                }

                    try
                    {

                        // The delete puts its escaped values into the SQL text, while the insert
                        // below uses parameters. Both statements run under mytrans1.
                        new MySqlCommand("delete from `Gtask_" + SqlName(GrpCode) + "_doc`.task_images where TaskNo='" + SqlEsc(TaskNo) + "';", mycon, mytrans1).ExecuteNonQuery();
                        using (MySqlCommand cmd = new MySqlCommand("INSERT INTO `Gtask_" + SqlName(GrpCode) + "_doc`.task_images(DtStamp,UserSno,TaskNo,Task_Img) VALUES (Now(),@usersno,@TaskNo,@Img);"))
                    {
                        cmd.Connection = mycon;
                        cmd.Transaction = mytrans1;

                        cmd.Parameters.AddWithValue("@usersno", usersno);
                        cmd.Parameters.AddWithValue("@TaskNo", TaskNo);
                        // The image goes in as a parameter, so the bytes are sent unaltered.
                        // CommandTimeout 0 removes the time limit for a large upload.
                        cmd.Parameters.AddWithValue("@Img", bytes);
                        cmd.CommandTimeout = 0;
                        cmd.ExecuteNonQuery();
                        // Commit is reached only after both statements succeed. An exception from
                        // either one jumps to the catch, which rolls back.
                        mytrans1.Commit();
                         }
                    }
                    catch (Exception ex)
                    {
                        write_info_logfile("Error UserProfile 1: " + ex.Message);
                        mytrans1.Rollback();
                        dt.Rows.Add("-1");
                    }
                    finally
                    {
                        if (mycon.State == ConnectionState.Open) { mycon.Close(); }
                    }
                } //using ends
                return Cr.DtCompress(dt);
            }
            catch (Exception ex)
            {
                dt.Rows.Add("-1");
                write_info_logfile("Error UserProfile 2: " + ex.Message);
                throw new FaultException(ex.Message);
            }
        }
        /// <summary>
        /// Decodes the bytes with System.Drawing, whatever their image format, and writes them to
        /// filePath as PNG whatever the file's extension, creating the folder first. Null or empty
        /// input throws ArgumentException before any work is done. Decode and write failures are
        /// wrapped in InvalidOperationException, with the cause kept as the inner exception.
        /// </summary>
        public void SaveByteArrayAsImage(byte[] byteArrayIn, string filePath)
        {
            if (byteArrayIn == null || byteArrayIn.Length == 0)
                throw new ArgumentException("Byte array is empty or null");

            try
            {
                using (MemoryStream ms = new MemoryStream(byteArrayIn))
                using (System.Drawing.Image image = System.Drawing.Image.FromStream(ms))
                {
                    // Ensure the folder exists
                    string directory = Path.GetDirectoryName(filePath);
                    if (!Directory.Exists(directory))
                        Directory.CreateDirectory(directory);

                    // Save as PNG
                    image.Save(filePath, System.Drawing.Imaging.ImageFormat.Png);
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Failed to save image", ex);
            }
        }

        /// <summary>
        /// Returns today's task counts for one user, taken over tasks where the user is the
        /// assignee (TUserSno) or the creator (UserSno). A temporary table T1 first keeps, for each
        /// task, the rows at its latest target date, each with a rolled-up status. A final SELECT
        /// then sums T1 into one row with Pending, Timeout, Postpond, Complete, ListOut and Hold
        /// columns.
        /// </summary>
        public byte[] QuikAction(string StrUsersno, string GrpCode)
        {
            try
            {
                StringBuilder StrSql = new StringBuilder();
                // The user number is escaped and quoted once, then reused in every filter below.
                string UserSnoSql = "'" + SqlEsc(StrUsersno) + "'";

                // Temporary tables last for the whole session. Dropping T1 first lets the batch
                // run again on a pooled connection where an earlier T1 still exists.
                StrSql.Append(" DROP TEMPORARY TABLE IF EXISTS T1;");
                StrSql.Append(" CREATE TEMPORARY TABLE T1 "); //temporary table was used to get only last updated respective todays date
                StrSql.Append(" SELECT distinct  a.TaskNo ,STR_TO_DATE(a.TargetDate, '%d/%m/%Y') TargetDate, a.AssignDate, a.Status,STR_TO_DATE( a.LastUpdatedDate, '%d/%m/%Y')  LastUpdatedDate ");
                StrSql.Append(" FROM (");
                StrSql.Append(" SELECT MAX(s.TargetDate) TargetDate, s.AssignDate, s.TaskNo, s.sts, s.LastUpdatedDate, ");
                // Within each group of the outer GROUP BY s.TaskNo, s.sno, the status is the first
                // code found in the order TO, PR, HO, PE, otherwise the group's own status. A
                // group holding PE and TO gives TO.
                StrSql.Append(" IF((FIND_IN_SET('TO', GROUP_CONCAT(s.Status)) > 0), 'TO', ");
                StrSql.Append(" IF((FIND_IN_SET('PR', GROUP_CONCAT(s.Status)) > 0), 'PR', ");
                StrSql.Append(" IF((FIND_IN_SET('HO', GROUP_CONCAT(s.Status)) > 0), 'HO', ");
                StrSql.Append(" IF((FIND_IN_SET('PE', GROUP_CONCAT(s.Status)) > 0), 'PE', s.Status)))) AS Status ");
                StrSql.Append(" FROM (SELECT m.TaskNo, m.Sno AS Tsno, u.SName AS Users, d.Status sts,  ");
                StrSql.Append(" DATE_FORMAT(d.TargetDate, '%d/%m/%Y') AS TargetDate, ");
                StrSql.Append(" DATE_FORMAT(m.AssignDate, '%d/%m/%Y') AS AssignDate, ");
                StrSql.Append(" DATE_FORMAT(m.AssignDate, '%h:%i:%s %p') AssignTime, ");
                StrSql.Append(" LEFT(m.TaskSub, 40) AS TaskSub, LEFT(m.Task, 40) AS TaskName, ");
                StrSql.Append(" CASE ");
                // Open statuses 'P' and 'O' become TO once the target date has passed. Otherwise
                // 'P' becomes PE and 'O' becomes PR, or NT when there is no target date. Closed
                // codes map one to one: C to CO, H to HO, L to LI, N to CA and D to DE.
                StrSql.Append(" WHEN d.Status = 'P' THEN IF(DATEDIFF(DATE_FORMAT(d.TargetDate, '%Y/%m/%d'), DATE_FORMAT(NOW(), '%Y/%m/%d')) < 0, 'TO', IF(IFNULL(d.TargetDate, 0) > 0, 'PE', 'NT')) ");
                StrSql.Append(" WHEN d.Status = 'O' THEN IF(DATEDIFF(DATE_FORMAT(d.TargetDate, '%Y/%m/%d'), DATE_FORMAT(NOW(), '%Y/%m/%d')) < 0, 'TO', IF(IFNULL(d.TargetDate, 0) > 0, 'PR', 'NT')) ");
                StrSql.Append(" WHEN d.Status = 'C' THEN 'CO' ");
                StrSql.Append(" WHEN d.Status = 'H' THEN 'HO' ");
                StrSql.Append(" WHEN d.Status = 'L' THEN 'LI' ");
                StrSql.Append(" WHEN d.Status = 'N' THEN 'CA' ");
                StrSql.Append(" WHEN d.Status = 'D' THEN 'DE' ");
                StrSql.Append(" END AS Status, ");
                StrSql.Append(" d.TargetDate AS TargetDateNew, u.Sno USno, ");
                StrSql.Append(" DATE_FORMAT(m.TaskDate, '%d/%m/%Y') AS TaskDate, ");
                StrSql.Append(" u1.Sno FromUSno, u1.SName AS FromUser, ");
                StrSql.Append(" u2.Sno LastUpdatedUSno, u2.SName AS LastUpdatedUser, ");
                StrSql.Append(" DATE_FORMAT(d.Dtstamp, '%d/%m/%Y') LastUpdatedDate, ");
                StrSql.Append(" IFNULL(s.sno, 0) SubUserSno, IFNULL(s.Names, '') SubUser, ");
                StrSql.Append(" tc.Sno TaskUserTypeSno, tc.Names TaskUserType, ");
                StrSql.Append(" d.Remarks, d.sno, ");
                StrSql.Append(" DATE_FORMAT(d.Dtstamp, '%h:%i:%s %p') LastUpdatedTime ");
                StrSql.Append(" FROM task_master m ");
                StrSql.Append(" INNER JOIN task_details d ON m.sno = d.MasterSno ");
                StrSql.Append(" INNER JOIN users u ON u.sno = d.TUserSno ");
                StrSql.Append(" LEFT JOIN users u1 ON u1.sno = d.UserSno ");
                StrSql.Append(" LEFT JOIN users u2 ON u2.sno = d.LUpdateUsersno ");
                StrSql.Append(" LEFT JOIN sub_users s ON s.sno = m.Sub_Usersno ");
                StrSql.Append(" LEFT JOIN taskcategory tc ON tc.sno = u.TaskUserType ");
                StrSql.Append(" LEFT JOIN `Gtask_" + SqlName(GrpCode) + "_doc`.task_images gi ON gi.TaskNo = m.TaskNo ");
                StrSql.Append(" WHERE 1 = 1 AND d.TUserSno="+ UserSnoSql + " or d.UserSno=" + UserSnoSql + "   GROUP BY d.sno ORDER BY d.TargetDate ASC ");
                StrSql.Append(" ) s    WHERE 1 = 1  GROUP BY s.TaskNo, s.sno ORDER BY TaskNo DESC ) a ");
                // Subquery b finds each task's latest target date across all of the user's detail
                // rows. Only rows of a at that date reach T1, so a task with targets on two
                // different days keeps only the later one.
                StrSql.Append(" INNER JOIN (SELECT TaskNo, MAX(STR_TO_DATE(TargetDate, '%d/%m/%Y')) AS MaxTargetDate,Status ");
                StrSql.Append(" FROM (SELECT m.TaskNo, DATE_FORMAT(d.TargetDate, '%d/%m/%Y') AS TargetDate,d.Status ");
                StrSql.Append(" FROM task_master m  INNER JOIN task_details d ON m.sno = d.MasterSno ");
                StrSql.Append(" WHERE 1 = 1  AND (d.TUserSno="+ UserSnoSql + " or d.UserSno=" + UserSnoSql + ")) t ");
                // Dates are turned back from d/m/Y text with STR_TO_DATE before comparing them. A
                // plain string comparison of d/m/Y values would not follow calendar order.
                StrSql.Append(" GROUP BY TaskNo) b ON a.TaskNo = b.TaskNo AND  STR_TO_DATE(a.TargetDate, '%d/%m/%Y') = b.MaxTargetDate ;");
                // Pending counts T1 tasks due today that are still PE or PR. Postpond, Complete,
                // ListOut and Hold count tasks that were last updated today and now have that
                // status.
                StrSql.Append(" SELECT SUM(IF(DATE_FORMAT(t1.TargetDate, '%Y/%m/%d') = DATE_FORMAT(NOW(), '%Y/%m/%d') AND t1.Status IN('PE','PR'), 1, 0)) Pending, ");
                // Timeout is counted from the base tables, not from T1. It is the number of
                // distinct tasks that have any 'O' or 'P' detail row for this user with a target
                // date before today.
                StrSql.Append("  (select count( distinct tm.TaskNo)  from task_master tm inner join task_details td on tm.sno=td.MasterSno where (td.TUserSno=" + UserSnoSql + " or td.UserSno=" + UserSnoSql + ") and ( td.Status='O' or  td.Status='P') and td.TargetDate < CURDATE() ) Timeout, ");
                StrSql.Append("  SUM(IF(DATE_FORMAT(t1.LastUpdatedDate, '%Y/%m/%d') = DATE_FORMAT(NOW(), '%Y/%m/%d') AND t1.Status IN('PR'), 1, 0)) Postpond, ");
                StrSql.Append("  SUM(IF(DATE_FORMAT(t1.LastUpdatedDate, '%Y/%m/%d') = DATE_FORMAT(NOW(), '%Y/%m/%d') AND t1.Status IN('CO'), 1, 0)) Complete, ");
                StrSql.Append("  SUM(IF(DATE_FORMAT(t1.LastUpdatedDate, '%Y/%m/%d') = DATE_FORMAT(NOW(), '%Y/%m/%d') AND t1.Status IN('LI'), 1, 0)) ListOut, ");
                StrSql.Append("  SUM(IF(DATE_FORMAT(t1.LastUpdatedDate, '%Y/%m/%d') = DATE_FORMAT(NOW(), '%Y/%m/%d') AND t1.Status IN('HO'), 1, 0)) Hold ");
                StrSql.Append(" FROM t1; ");

                DataTable Dt = DB_Access.ExecuteDataTable(StrSql.ToString(), GrpCode);
                return Cr.DtCompress(Dt);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }
        /// <summary>
        /// Moves taskassign rows with status 'D', 'N' or 'L' and a target date before UptoDate into
        /// history. They are copied into taskassign_h and then deleted in the same batch, with
        /// StrUsersno recorded as the UserSno of each copy. The Result is "1" unless
        /// ExecuteNonQuery returns -1.
        /// </summary>
        public byte[] MoveToDataHistoryTable(string StrUsersno, string UptoDate, string GrpCode)
        {
            DataTable Dt = new DataTable();
            Dt.TableName = "InsertTask";
            Dt.Columns.Add("Result");
            try
            {
                // TargetDate is formatted as Y/m/d text and compared as a string. UptoDate must
                // therefore use year/month/day with slashes and two-digit month and day, or the
                // comparison will not follow calendar order.
                string sql_condition = "where (date_format(TargetDate, '%Y/%m/%d') <  '" + SqlEsc(UptoDate) + "') and (Status='D' or Status='N'  or Status='L' ) ";
                // The same condition drives both the copy and the delete, so the rows removed are
                // the ones just archived, as long as none change between the two statements.
                string sql = "insert into taskassign_h(Sno, TaskNo, UserSno, Dtstamp, Laction, AssignDate, Task, TargetDate, Description, Type, TUserSno, Status, PospandingReason, PospandingDate, Approved, ApprovedDate, PospandCnt, StatusUpdatedDate, Remarks, VerUSno1, VerUDate1, VerUcStatus1, VerUSno2, VerUDate2, VerUcStatus2, VerUSno3, VerUDate3, VerUcStatus3, OTP, OTPDateTime, NODCnt, TaskSnoRef )  SELECT Sno, TaskNo, '" + SqlEsc(StrUsersno) + "', Dtstamp, Laction, AssignDate, Task, TargetDate, Description, Type, TUserSno, Status, PospandingReason, PospandingDate, Approved, ApprovedDate, PospandCnt, StatusUpdatedDate, Remarks, VerUSno1, VerUDate1, VerUcStatus1, VerUSno2, VerUDate2, VerUcStatus2, VerUSno3, VerUDate3, VerUcStatus3, OTP, OTPDateTime, NODCnt, TaskSnoRef   from taskassign  " + sql_condition + "; delete  from  taskassign " + sql_condition + "; ";
                //Insert from taskassign to taskassign_h
                if (DB_Access.ExecuteNonQuery(sql, GrpCode) == -1)
                {
                    Dt.Rows.Add("-1");
                }
                else
                {
                    Dt.Rows.Add("1");
                }
                return Cr.DtCompress(Dt);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }
        /// <summary>
        /// Writes the taskassign rows whose target date falls between FrDate and ToDate to an .xlsx
        /// file under C:\Export named with today's date. It then returns the file's bytes,
        /// compressed by Cr.BY_Compress, or null when no file exists after the export. A second
        /// call on the same day reuses the same file name.
        /// </summary>
        public byte[] Report(string FrDate, string ToDate, string GrpCode)
        {
            try
            {
                byte[] bytes = null;
                string FileName = "";
                DataSet ds = new DataSet();
                DataTable Dt = new DataTable();

                string newPath = "C:\\Export";
                // CreateDirectory does nothing when the folder already exists, so this step also
                // passes on later calls.
                if (!File.Exists(newPath))
                {
                    System.IO.Directory.CreateDirectory(newPath);
                }
                FileName = newPath + "\\TaskReport" + Convert.ToDateTime(System.DateTime.Now).ToString("dd-MM-yyyy") + ".xlsx";

                // Both bounds go through date_format with '%Y/%m/%d', and BETWEEN includes both
                // ends, so a task due on ToDate is listed.
                string sql_cond = " and (date_format(t.TargetDate, '%Y/%m/%d') between date_format('" + SqlEsc(FrDate) + "', '%Y/%m/%d') " +
                                  "  AND date_format('" + SqlEsc(ToDate) + "', '%Y/%m/%d'))";
                // The session variable @a numbers the rows 1, 2, 3 and so on in output order to
                // form the Sno column. Status codes are spelled out, with 'P' split into TimeOut,
                // Pending or Pending-NT by target date. Any code other than P, O, C or H leaves
                // Status null.
                Dt = DB_Access.ExecuteDataTable(" Set @a = 0; select @a:= @a + 1 as Sno, t.Taskno Tno, t.Sno as Tsno,tc.codes as Type,u.names Users, t.PospandCnt as NoExt ,Date_Format(TargetDate, '%d/%m/%y') TargetDate, Task TaskName, CASE WHEN t.Status = 'P' THEN if(datediff(Date_Format(TargetDate,'%Y/%m/%d'),Date_Format(now(),'%Y/%m/%d')) < 0,'TimeOut',if(ifnull(TargetDate,0) >0,'Pending','Pending-NT')) WHEN t.Status = 'O' THEN 'Pos.Req' WHEN t.Status = 'C' THEN 'Completed' WHEN t.Status = 'H' THEN 'Hold' END AS Status,T.NODCnt  From taskassign t inner join users u on u.sno=t.TUsersno inner join Taskcategory tc on t.type=tc.Sno where 1=1  " + sql_cond + " ;", GrpCode);

                // Merge copies the query result into the data set that ExportDataSetToExcel takes.
                ds.Merge(Dt);

                ExportDataSetToExcel(ds, FileName);

                if (File.Exists(FileName))
                {
                    bytes = File.ReadAllBytes(FileName);
                    bytes = Cr.BY_Compress(bytes);
                }
                return bytes;
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }

    }
}
