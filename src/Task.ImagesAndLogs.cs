/*
 * Handles task images, task deletion, crash reports, user and sub-user upkeep, open-task counts
 * and overdue reminders, each against the MySQL database that DB_Access picks from GrpCode. Most
 * public methods fill a one-column "Result" DataTable with "1", "-1" or a message, pass it to
 * Cr.DtCompress and return those bytes. Every public method except GetSummary turns an exception
 * into a FaultException carrying its message. SQL is built by joining strings, with each text
 * value passed through SqlText and then placed inside single quotes. CurrentTaskReminder sends a
 * reminder per assignee and then records it through the private NotificationLog helper.
 */
using System;
using System.Linq;
using System.ServiceModel;
using MySql.Data.MySqlClient;
using System.Data;
using Task1.App_Codes;
using System.Net.Http;
using TaskSvr.App_Codes;
using System.Net.NetworkInformation;
using System.Data.Common;
using Org.BouncyCastle.Bcpg.OpenPgp;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace TaskSvr
{
    public partial class Task : ITask
    {
        /// <summary>
        /// Inside one transaction on the "Gtask_&lt;GrpCode&gt;_doc" database, deletes any path row
        /// for TaskNo, inserts one new row whose Task_Path is the storage key, then starts the
        /// upload of bytes under that key. For example, GrpCode "G1" and TaskNo "105" give the key
        /// "GTask/Gtask_G1/105/&lt;ddMMyyyy&gt;/105". The caller gets "1" once the insert touches
        /// exactly one row, or "-1" if a statement throws.
        /// </summary>
        public byte[] ITaskimageNew_V(string usersno, byte[] bytes, string TaskNo, string TaskVersion, string GrpCode)
        {
            // Declared outside the try so that the Task.Run lambda further down captures the
            // finished key.
            string s3Key;
            DataTable Dt = new DataTable();
            // Every result table from these methods has this name and one "Result" column, so
            // clients can read them all the same way.
            Dt.TableName = "InsertTask";
            Dt.Columns.Add("Result");
            try
            {
                using (MySqlConnection myConnection = new MySqlConnection(DB_Access.GetCon("Gtask_" + GrpCode + "_doc")))
                {
                    myConnection.Open();
                    // The delete and the insert share this transaction, so a failed insert does
                    // not leave the task with its old path removed.
                    MySqlTransaction myTrans = myConnection.BeginTransaction();
                    if (myConnection == null) { throw new ArgumentNullException("Server Connectivity Problem."); }
                    try
                    {
                        #region Update

                        // The folder part of the key comes from the server's local clock in
                        // day-month-year order, so uploads of one task on different days go to
                        // different folders.
                        string date = DateTime.Now.ToString("ddMMyyyy");
                        s3Key = "GTask/Gtask_" + GrpCode + "/" + TaskNo + "/" + date + "/" + TaskNo;
                        // Removing the old rows first keeps one stored path per call, so a
                        // re-upload replaces the earlier key instead of adding a second row.
                        new MySqlCommand("delete from `Gtask_" + SqlName(GrpCode) + "_doc`.task_images_path where TaskNo='" + SqlText(TaskNo) + "';", myConnection, myTrans).ExecuteNonQuery();
                        int res = new MySqlCommand("INSERT INTO `Gtask_" + SqlName(GrpCode) + "_doc`.task_images_path(DtStamp,UserSno,TaskNo,Task_Path)" + "VALUES (Now(),'" + SqlText(usersno) + "','" + SqlText(TaskNo) + "','" + SqlText(s3Key) + "')", myConnection, myTrans).ExecuteNonQuery();

                        // If the insert reports any count other than 1, nothing is committed and
                        // no row is added, so the client receives an empty Result table.
                        if (res == 1)
                        {
                            // The upload runs on the thread pool and is not awaited, so the "1"
                            // and the commit below do not depend on the upload finishing or
                            // succeeding, and its exceptions never reach this catch.
                            System.Threading.Tasks.Task.Run(() => S3upload.S3.UploadImageToS3(bytes, s3Key, GrpCode));
                            Dt.Rows.Add("1");
                            myTrans.Commit();
                        }

                        #endregion Update
                    }
                    catch (Exception ex)
                    {
                        // A failed delete or insert is logged and rolled back, and "-1" is
                        // returned normally instead of a fault.
                        write_info_logfile("Error task_images 1: " + ex.Message);
                        myTrans.Rollback();
                        Dt.Rows.Add("-1");
                    }
                    finally
                    {
                        // The connection is also disposed by the using block, so this close only
                        // makes the release explicit.
                        if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    }
                }
                return Cr.DtCompress(Dt);
            }
            catch (Exception ex)
            {
                // This outer catch covers failures outside the inner try, such as opening the
                // connection. They are logged and reach the client as a FaultException.
                Dt.Rows.Add("-1");
                write_info_logfile("Error task_images 2: " + ex.Message);
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Finds the task's master sno by TaskNo. If one exists, it sends a "DE" notification and
        /// runs a single batch that copies the detail and master rows into the _h history tables
        /// with status 'D', then deletes them. An unknown TaskNo leaves result at -1, so the client
        /// gets "-1".
        /// </summary>
        public Byte[] DeleteTaskNew_V(string StrUsersno, string TaskNo, string TaskVersion, string GrpCode)
        {
            DataTable Dt = new DataTable();
            Dt.TableName = "InsertTask";
            Dt.Columns.Add("Result");
            int result = -1;
            try
            {
                // A null or DBNull scalar becomes an empty string through Convert.ToString, which
                // the check below treats as "no such task".
                string strSno = Convert.ToString(DB_Access.ExecuteScalar("Select sno from task_master WHERE TaskNo ='" + SqlText(TaskNo) + "'", GrpCode));

                if (strSno.Trim() != "")
                {

                    // Detail history stores StrUsersno and now() as the user and time of the
                    // deletion. strSno goes in unquoted because it is the numeric key read back
                    // from task_master, not caller text.
                    string strQry = ""; strQry = strQry + " insert into task_details_h (Sno,UserSno,Dtstamp,Laction,MasterSno,TUserSno," + "TargetDate,Remarks,Status,HStatus,LUpdateUsersno) SELECT Sno,'" + SqlText(StrUsersno) + "',now(),Laction,MasterSno,TUserSno,TargetDate,Remarks,Status,'D',LUpdateUsersno" + " FROM task_details where MasterSno=" + strSno + "; ";
                    // Master history keeps the original UserSno and Dtstamp and only marks Hstatus
                    // 'D'.
                    strQry = strQry + " insert into task_master_h (Sno,UserSno,Dtstamp,Laction,TaskNo,AssignDate,TaskDate," + "TaskSub,Task,ReminderType,ReminderDate,Hstatus) SELECT Sno,UserSno,Dtstamp,Laction,TaskNo,AssignDate,TaskDate," + "TaskSub,Task,ReminderType,ReminderDate,'D' FROM task_master where TaskNo='" + SqlText(TaskNo) + "'; ";
                    // Runs before the batch executes, while the master and detail rows still
                    // exist.
                    UpdateNotification(TaskNo, StrUsersno, "", TaskVersion, "DE", GrpCode);
                    // The history inserts come first in the batch so the rows are copied before
                    // they are removed. Details are deleted before their master.
                    strQry = strQry + " delete  from  task_details where MasterSno=" + strSno + "; delete  from  task_master where TaskNo='" + SqlText(TaskNo) + "'; ";
                    result = DB_Access.ExecuteNonQuery(strQry, GrpCode);
                }

                // Only a -1 from DB_Access.ExecuteNonQuery, or a task that was never found, maps
                // to "-1". Any other count, including 0, maps to "1".
                if (result == -1)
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
        /// Stores one crash report with LAction 'A' and the server time, and returns "-1" only when
        /// the insert result is -1.
        /// </summary>
        public byte[] UpdateCrashReports_V(string CrashDetails, string CrashType, string CrashPage, string Usersno, string TaskVersion, string GrpCode)
        {
            DataTable Dt = new DataTable();
            Dt.TableName = "InsertTask";
            Dt.Columns.Add("Result");
            try
            {
                int result = -1;
                result = DB_Access.ExecuteNonQuery("INSERT INTO crashdetails(UserSno  ,Dtstamp  ,LAction  ,CrashDetails  ,CrashType  ,CrashPage  ,TaskVersion ) VALUES ('" + SqlText(Usersno) + "',now(),'A','" + SqlText(CrashDetails) + "','" + SqlText(CrashType) + "','" + SqlText(CrashPage) + "','" + SqlText(TaskVersion) + "');", GrpCode);
                if (result == -1)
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
                write_info_logfile("TaskUpdateNew error: " + ex.Message);
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Same as UpdateCrashReports_V, with the client's OsType stored in its own column.
        /// </summary>
        public byte[] UpdateCrashReports_V1(string CrashDetails, string CrashType, string CrashPage, string Usersno, string TaskVersion, string OsType, string GrpCode)
        {
            DataTable Dt = new DataTable();
            Dt.TableName = "InsertTask";
            Dt.Columns.Add("Result");
            try
            {
                int result = DB_Access.ExecuteNonQuery("INSERT INTO crashdetails (UserSno, Dtstamp, LAction, CrashDetails, CrashType, CrashPage, TaskVersion, OsType) VALUES ('" + SqlText(Usersno) + "', NOW(), 'A', '" + SqlText(CrashDetails) + "','" + SqlText(CrashType) + "','" + SqlText(CrashPage) + "','" + SqlText(TaskVersion) + "','" + SqlText(OsType) + "')", GrpCode);
                Dt.Rows.Add(result == -1 ? "-1" : "1");
                return Cr.DtCompress(Dt);
            }
            catch (Exception ex)
            {
                write_info_logfile("UpdateCrashReports_V2 error: " + ex.Message);
                throw new FaultException(ex.Message);
            }
        }


        /// <summary>
        /// Returns a numbered list of people. With Va1 "M" and TableFlg "sub_users", or with an
        /// empty Va1, it lists the sub_users under MUSno. With any other non-empty Va1 it lists
        /// users whose EMail is 't', which is the value CommonInsert_V's "I_S" branch writes. For
        /// example, TableFlg "users" with Va1 "M" takes the users branch.
        /// </summary>
        public byte[] CommonLoadData_V(string MUSno, string TableFlg, string Va1, string Va2, string TaskVersion, string GrpCode)
        {
            try
            {
                string Qry = "";
                if (TableFlg == "sub_users" && Va1 == "M")
                {
                    // @a is reset to 0 in the same batch, so the Sno column is 1, 2, 3 and so on
                    // for each call. The table's real key comes back as MSno.
                    Qry = "Set @a = 0; Select   @a:= @a + 1 as Sno,A.* from ( Select Sno MSno,Names,MUsno from sub_users Where MUsno='" + SqlText(MUSno) + "' ) A";
                }
                else if (Va1 != "")
                {
                    Qry = "Set @a = 0; Select   @a:= @a + 1 as Sno,A.* from ( Select Sno MSno,Names,Sno MUsno  from users where EMail ='t' ) A";
                }
                else
                {
                    Qry = "Set @a = 0; Select   @a:= @a + 1 as Sno,A.* from ( Select Sno MSno,Names,MUsno from sub_users Where MUsno='" + SqlText(MUSno) + "' ) A";
                }
                DataTable Dt = DB_Access.ExecuteDataTable(Qry, GrpCode);
                return Cr.DtCompress(Dt);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Flg picks the operation. "I"/"I_M" add a sub-user, "U"/"U_M" rename one and "D"/"D_M"
        /// delete one; the _M forms run the same SQL as the plain ones. "I_S", "U_S" and "D_S" do
        /// the same on the users table. A failed duplicate or in-use check returns a message row
        /// and skips the write.
        /// </summary>
        public byte[] CommonInsert_V(string MUSno, string SubUserName, string Table, string Flg, string PSNO, string COl1, string COl2, string TaskVersion, string GrpCode)
        {
            DataTable Dt = new DataTable();
            Dt.TableName = "InsertTask";
            Dt.Columns.Add("Result");
            try
            {
                string Qry = "";
                if (Flg == "I")
                {
                    // A blank result is taken as "no sub-user of MUSno already has this name".
                    // Names only need to be unique within one MUsno.
                    string cnt = DB_Access.ExecuteScalar_str("select Names from sub_users where Names='" + SqlText(SubUserName) + "' and MUsno= '" + SqlText(MUSno) + "' ", GrpCode);
                    write_info_logfile("2:" + cnt);
                    if (cnt.Trim() == "")
                    {
                        // The new row stores MUSno as both UserSno and MUsno. The inserted id goes
                        // into @m within the batch, but the Result sent back is only "1" or "-1".
                        Qry = " Set @m=0;  Insert into sub_users( `UserSno` ,  `Dtstamp` ,  `Names`, MUsno ) Values('" + SqlText(MUSno) + "',now(),'" + SqlText(SubUserName) + "','" + SqlText(MUSno) + "'); Select last_insert_id() into @m ;";
                        write_info_logfile("3:" + Qry);
                    }
                    else
                    {
                        Dt.Rows.Add("User Name Already Found");
                    }
                }
                else if (Flg == "U")
                {
                    write_info_logfile("1:select Names from sub_users where Names='" + SubUserName + "' and sno<>" + PSNO + " and MUsno= " + MUSno);
                    // The sno<>PSNO condition leaves out the row being renamed, so saving it under
                    // its current name passes the check.
                    string cnt = DB_Access.ExecuteScalar_str("select Names from sub_users where Names='" + SqlText(SubUserName) + "' and sno<>'" + SqlText(PSNO) + "' and MUsno= '" + SqlText(MUSno) + "' ", GrpCode);
                    write_info_logfile("2:" + cnt);
                    if (cnt.Trim() == "")
                    {
                        Qry = " Update sub_users set Names='" + SqlText(SubUserName) + "' where sno='" + SqlText(PSNO) + "' ; Select '" + SqlText(PSNO) + "';";
                        write_info_logfile("2:" + Qry);
                    }
                    else
                    {
                        Dt.Rows.Add("User Name Already Found");
                    }
                }
                else if (Flg == "D")
                {
                    // A sub-user still referenced by task_master.Sub_Usersno is kept and the
                    // client gets the "In Task" message instead.
                    string cnt = DB_Access.ExecuteScalar_str("select Sub_Usersno from task_master where Sub_Usersno='" + SqlText(PSNO) + "'", GrpCode);
                    write_info_logfile("2:" + cnt);
                    if (cnt.Trim() == "")
                    {
                        Qry = " Delete From sub_users Where  sno='" + SqlText(PSNO) + "' ; Select '" + SqlText(PSNO) + "';";
                    }
                    else
                    {
                        Dt.Rows.Add("User Name Already Found In Task");
                    }
                }
                else if (Flg == "I_M")
                {
                    string cnt = DB_Access.ExecuteScalar_str("select Names from sub_users where Names='" + SqlText(SubUserName) + "' and MUsno= '" + SqlText(MUSno) + "' ", GrpCode);
                    write_info_logfile("2:" + cnt);
                    if (cnt.Trim() == "")
                    {
                        Qry = " Set @m=0;  Insert into sub_users( `UserSno` ,  `Dtstamp` ,  `Names`, MUsno ) Values('" + SqlText(MUSno) + "',now(),'" + SqlText(SubUserName) + "','" + SqlText(MUSno) + "'); Select last_insert_id() into @m ;";
                        write_info_logfile("3:" + Qry);
                    }
                    else
                    {
                        Dt.Rows.Add("User Name Already Found");
                    }
                }
                else if (Flg == "U_M")
                {
                    write_info_logfile("1:select Names from sub_users where Names='" + SubUserName + "' and sno<>" + PSNO + " and MUsno= " + MUSno);
                    string cnt = DB_Access.ExecuteScalar_str("select Names from sub_users where Names='" + SqlText(SubUserName) + "' and sno<>'" + SqlText(PSNO) + "' and MUsno= '" + SqlText(MUSno) + "' ", GrpCode);
                    write_info_logfile("2:" + cnt);
                    if (cnt.Trim() == "")
                    {
                        Qry = " Update sub_users set Names='" + SqlText(SubUserName) + "' where sno='" + SqlText(PSNO) + "' ; Select '" + SqlText(PSNO) + "';";
                        write_info_logfile("2:" + Qry);
                    }
                    else
                    {
                        Dt.Rows.Add("User Name Already Found");
                    }
                }
                else if (Flg == "D_M")
                {
                    string cnt = DB_Access.ExecuteScalar_str("select Sub_Usersno from task_master where Sub_Usersno='" + SqlText(PSNO) + "'", GrpCode);
                    write_info_logfile("2:" + cnt);
                    if (cnt.Trim() == "")
                    {
                        Qry = " Delete From sub_users Where  sno='" + SqlText(PSNO) + "' ; Select '" + SqlText(PSNO) + "';";
                    }
                    else
                    {
                        Dt.Rows.Add("User Name Already Found In Task");
                    }
                }
                else if (Flg == "I_S")
                {
                    // Unlike the sub-user branches, this check covers every row in users, not just
                    // one MUsno.
                    string cnt = DB_Access.ExecuteScalar_str("select Names from users where Names='" + SqlText(SubUserName) + "' ", GrpCode);
                    write_info_logfile("2:" + cnt);
                    if (cnt.Trim() == "")
                    {
                        // The new user gets its Codes, Names and SName all set to SubUserName,
                        // fixed defaults for the other columns, and EMail 't', which makes it
                        // appear in CommonLoadData_V's users list.
                        Qry = " Set @m=0; INSERT INTO users(UserSno,Dtstamp,Codes,Names,PWD  ,UType  ,Status  ,Mobile  ,EMail  ,UsergroupSno  ,GraceHours"
                              + "  ,TaskUserType,ApkVer,NewVersion,SName ) VALUES (1,now(),'" + SqlText(SubUserName) + "','" + SqlText(SubUserName) + "','<default-password>',3,'Y','0','t',1,20" + ",1,25,25,'" + SqlText(SubUserName) + "' ); Select last_insert_id() into @m ;";
                        write_info_logfile("3:insert users " + SubUserName);
                    }
                    else
                    {
                        Dt.Rows.Add("User Name Already Found");
                    }
                }
                else if (Flg == "U_S")
                {
                    write_info_logfile("1:select Names from users where Names='" + SubUserName + "' and sno<>" + PSNO + " ");
                    string cnt = DB_Access.ExecuteScalar_str("select Names from users where Names='" + SqlText(SubUserName) + "' and sno<>'" + SqlText(PSNO) + "' ", GrpCode);
                    write_info_logfile("2:" + cnt);
                    if (cnt.Trim() == "")
                    {
                        Qry = " Update users set Names='" + SqlText(SubUserName) + "' where sno='" + SqlText(PSNO) + "' ; Select '" + SqlText(PSNO) + "';";
                        write_info_logfile("2:" + Qry);
                    }
                    else
                    {
                        Dt.Rows.Add("User Name Already Found");
                    }
                }
                else if (Flg == "D_S")
                {
                    // A user still named as an assignee (TUserSno) in task_details is not deleted.
                    string cnt = DB_Access.ExecuteScalar_str("select TUserSno from task_details where TUserSno='" + SqlText(PSNO) + "'", GrpCode);
                    write_info_logfile("2:" + cnt);
                    if (cnt.Trim() == "")
                    {
                        Qry = " Delete From Users Where  sno='" + SqlText(PSNO) + "' ; Select '" + SqlText(PSNO) + "';";
                    }
                    else
                    {
                        Dt.Rows.Add("User Name Already Found In Task");
                    }
                }

                // A row here can only be a message from a failed check. Returning it early means
                // the write is skipped.
                if (Dt.Rows.Count > 0)
                {
                    return Cr.DtCompress(Dt);
                }
                // As in the other writers, only -1 counts as failure.
                if (DB_Access.ExecuteNonQuery(Qry, GrpCode) == -1)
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
                write_info_logfile("Error taks OK3: " + ex.Message);
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Writes one row to Task_NotificationLog. A blank userSno or FromUsersno is stored as "0".
        /// Errors are logged and swallowed so that sending a notification is not undone by a
        /// logging failure.
        /// </summary>
        private void NotificationLog_V(string userSno, string taskSno, string reminderType, string subject, string task, string FromUsersno, string TaskVersion, string GrpCode)
        {
            try
            {
                if (string.IsNullOrEmpty(userSno)) { userSno = "0"; }
                if (string.IsNullOrEmpty(FromUsersno)) { FromUsersno = "0"; }
                DB_Access.ExecuteNonQuery("INSERT INTO Task_NotificationLog( NotifiedUser ,TaskMasterSno ,ReminderType, TaskSub, Task,FromUsersno) " + " VALUES ('" + SqlText(userSno) + "' ,'" + SqlText(taskSno) + "' ,'" + SqlText(reminderType) + "','" + SqlText(subject) + "','" + SqlText(task) + "','" + SqlText(FromUsersno) + "');", GrpCode);
            }
            catch (Exception ex)
            {
                write_info_logfile("Task_NotificationLog error: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns one row of counts from every task detail, or only those assigned to Where when
        /// it is not blank. For example, details with status P due yesterday, P due tomorrow, O
        /// with no target date and 'C' give TO_Count 1, PE_Count 1, PO_Count 0 and Total_Records 2.
        /// </summary>
        public byte[] GetSummary(string Where, string TaskVersion, string GrpCode)
        {
            string strwhr = ""; if (Where.Trim() == "") { strwhr = ""; } else { strwhr = " and d.TUserSno='" + SqlText(Where) + "' "; }
            // The inner query labels each P or O detail 'TO' if its target date is before today,
            // 'PE' or 'PO' if a date exists, and 'NT' otherwise; other statuses are kept as they
            // are. A null TargetDate makes DATEDIFF null, so it falls through to 'NT'. A date
            // equal to today counts as pending, not overdue. The outer WHERE keeps only PE, PO and
            // TO rows, so Total_Records always equals the sum of the three counts. The inner joins
            // to users leave out details whose creator or assignee has no users row.
            string Qry = " SELECT "
                    + "	COUNT(CASE WHEN Status = 'PE' THEN 1 END) as PE_Count,"
                    + "	COUNT(CASE WHEN Status = 'PO' THEN 1 END) as PO_Count,"
                    + "	COUNT(CASE WHEN Status = 'TO' THEN 1 END) as TO_Count, "
                    + "	COUNT(*) as Total_Records "
                    + "FROM( "
                    + "SELECT "
                    + "	CASE "
                    + "		WHEN d.status = 'P' THEN IF(DATEDIFF(DATE_FORMAT(TargetDate, '%Y/%m/%d'), DATE_FORMAT(NOW(), '%Y/%m/%d')) < 0, 'TO',  "
                    + "							IF(IFNULL(TargetDate, 0) > 0, 'PE', 'NT')) "
                    + "		WHEN d.status = 'O' THEN IF(DATEDIFF(DATE_FORMAT(TargetDate, '%Y/%m/%d'), DATE_FORMAT(NOW(), '%Y/%m/%d')) < 0, 'TO',  "
                    + "							IF(IFNULL(TargetDate, 0) > 0, 'PO', 'NT'))  "
                    + "		ELSE d.status "
                    + "	END AS Status "
                    + "   FROM task_master m "
                    + " INNER JOIN task_details d ON m.sno = d.MasterSno "
                    + " INNER JOIN users u ON u.sno = m.UserSno "
                    + " INNER JOIN users ud ON ud.sno = d.TUserSno "
                    + " WHERE 1 = 1 " + strwhr + " GROUP BY D.SNO "
                    + " ) AS derived "
                    + " WHERE Status IN('PE', 'PO', 'TO'); ";
            // The whole query text is written to the log on every call.
            write_info_logfile(Qry);
            DataSet Ds = DB_Access.ExecuteDataSet(Qry, GrpCode);
            return Cr.DsCompress(Ds);
        }

        /// <summary>
        /// Same as NotificationLog_V, but also stores ImgUrl and MessageID and logs the insert text
        /// before running it.
        /// </summary>
        private void NotificationLog(string userSno, string taskSno, string reminderType, string subject, string task, string FromUsersno, string version, string ImgUrl, string MessageID, string GrpCode)
        {
            try
            {
                if (string.IsNullOrEmpty(userSno)) { userSno = "0"; }
                if (string.IsNullOrEmpty(FromUsersno)) { FromUsersno = "0"; }
                string Qry = "";
                Qry = "INSERT INTO Task_NotificationLog( NotifiedUser ,TaskMasterSno ,ReminderType, TaskSub, Task,FromUsersno,ImgUrl,MessageID)  VALUES ('" + SqlText(userSno) + "' ,'" + SqlText(taskSno) + "' ,'" + SqlText(reminderType) + "','" + SqlText(subject) + "','" + SqlText(task) + "','" + SqlText(FromUsersno) + "','" + SqlText(ImgUrl) + "','" + SqlText(MessageID) + "');";
                write_info_logfile(Qry);
                DB_Access.ExecuteNonQuery(Qry, GrpCode);
            }
            catch (Exception ex)
            {
                write_info_logfile("Task_NotificationLog error: " + ex.Message);
            }
        }

        /// <summary>
        /// Same flow and result as ITaskimageNew_V, including the key layout and the background
        /// upload, for callers that do not send a TaskVersion.
        /// </summary>
        public byte[] ITaskimageNew(string usersno, byte[] bytes, string TaskNo, string GrpCode)
        {
            string s3Key;
            DataTable Dt = new DataTable();
            Dt.TableName = "InsertTask";
            Dt.Columns.Add("Result");
            try
            {
                using (MySqlConnection myConnection = new MySqlConnection(DB_Access.GetCon("Gtask_" + GrpCode + "_doc")))
                {
                    myConnection.Open();
                    MySqlTransaction myTrans = myConnection.BeginTransaction();

                    if (myConnection == null)
                    {
                        throw new ArgumentNullException("Server Connectivity Problem.");
                    }

                    try
                    {
                        #region Update

                        string date = DateTime.Now.ToString("ddMMyyyy");
                        s3Key = "GTask/Gtask_" + GrpCode + "/" + TaskNo + "/" + date + "/" + TaskNo;
                        new MySqlCommand("delete from `Gtask_" + SqlName(GrpCode) + "_doc`.task_images_path where TaskNo='" + SqlText(TaskNo) + "';", myConnection, myTrans).ExecuteNonQuery();
                        int res = new MySqlCommand("INSERT INTO `Gtask_" + SqlName(GrpCode) + "_doc`.task_images_path(DtStamp,UserSno,TaskNo,Task_Path)" + "VALUES (Now(),'" + SqlText(usersno) + "','" + SqlText(TaskNo) + "','" + SqlText(s3Key) + "')", myConnection, myTrans).ExecuteNonQuery();

                        if (res == 1)
                        {
                            System.Threading.Tasks.Task.Run(() => S3upload.S3.UploadImageToS3(bytes, s3Key, GrpCode));
                            Dt.Rows.Add("1");
                            myTrans.Commit();
                        }

                        #endregion Update
                    }
                    catch (Exception ex)
                    {
                        write_info_logfile("Error task_images 1: " + ex.Message);
                        myTrans.Rollback();
                        Dt.Rows.Add("-1");
                    }
                    finally
                    {
                        if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    }
                }
                return Cr.DtCompress(Dt);
            }
            catch (Exception ex)
            {
                Dt.Rows.Add("-1");
                write_info_logfile("Error task_images 2: " + ex.Message);
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// The first query gets the distinct mobiles of assignees who have P or O details due
        /// before today. The second gets those overdue details. For each mobile longer than 9
        /// characters, it takes one matching detail, reloads it, builds the status text, an image
        /// and a PDF, sends the notification and logs it. The Result table holds "1" only when
        /// nothing is overdue; otherwise it is returned empty.
        /// </summary>
        public byte[] CurrentTaskReminder(string valueleaveDS, string Username, string opt_Type, string GrpCode)
        {
            try
            {
                DataTable Dt = new DataTable();
                DataSet Ds1 = new DataSet();
                Dt.Columns.Add("Result");
                Dt.TableName = "InsertCurrentTask";

                Ds1 = DB_Access.ExecuteDataSet(" SELECT   distinct ifnull( u.Mobile,0) Mobile " +
                    " FROM task_details d inner join task_master m on m.sno=d.MasterSno inner join users u on u.sno=d.TUserSno " +
                    "  WHERE (d.Status = 'P' or  d.Status='O') AND d.TargetDate < CURDATE()  order by u.Mobile,d.TargetDate; " +
                    " SELECT   distinct u.Names, d.TUserSno TUserSno, m.TaskNo,m.Task, DATE_FORMAT(d.TargetDate, '%d/%m/%y') TargetDate, d.Remarks ,ifnull( u.Mobile,0) Mobile " +
                    "  FROM task_details d inner join task_master m on m.sno=d.MasterSno inner join users u on u.sno=d.TUserSno " +
                    "WHERE (d.Status = 'P' or  d.Status='O')  AND d.TargetDate < CURDATE()  order by u.Mobile,d.TargetDate ", GrpCode);
                // When no assignee is overdue, the loop is skipped and "1" is returned.
                if (Ds1.Tables[0].Rows.Count > 0)
                {
                    for (int k = 0; k <= Ds1.Tables[0].Rows.Count - 1; k++)
                    {
                        // The filter compares Mobile as a quoted string against the detail rows of
                        // the second result set. Assignees with no mobile come back as 0.
                        DataRow[] dr = Ds1.Tables[1].Select("Mobile='" + Ds1.Tables[0].Rows[k]["Mobile"] + "'");

                        // Mobiles of 9 characters or fewer, such as the "0" used for a missing
                        // number, are skipped, so no reminder goes to them.
                        if (Ds1.Tables[0].Rows[k]["Mobile"].ToString().Length > 9)
                        {
                            string strtask = ""; string strDate = "";
                            string strUser = "";
                            int dd = 0;
                            foreach (DataRow dr2 in dr)
                            {
                                // dd stops the loop after the first matching row, so each mobile
                                // gets at most one reminder per run, however many tasks are
                                // overdue.
                                if (dd >= 1)
                                {
                                    break;
                                }

                                strtask = Convert.ToString(dr2["TaskNo"]);
                                strDate = Convert.ToString(dr2["TargetDate"]);
                                strUser = Convert.ToString(dr2["TUserSno"]);
                                dd = dd + 1;
                            }
                            // strtask and strUser go in unquoted and are read from the detail row
                            // chosen above. The Status CASE uses the same TO/PE/PO/NT rules as
                            // GetSummary.
                            string Qry = "  select  d.TUserSno, (select names from users where sno= d.userSno) StrAssigned,m.Tasksub,m.Task, (select names from users where sno= d.TUserSno) StrAssignedto,DATE_FORMAT(d.TargetDate, '%d/%m/%y') TargetDate, " +
                                               "  CASE WHEN d.status = 'P' THEN IF(DATEDIFF(DATE_FORMAT(TargetDate, '%Y/%m/%d'), DATE_FORMAT(NOW(), '%Y/%m/%d')) < 0, 'TO',  " +
                                               " IF(IFNULL(TargetDate, 0) > 0, 'PE', 'NT')) WHEN d.status = 'O' THEN IF(DATEDIFF(DATE_FORMAT(TargetDate, '%Y/%m/%d'), DATE_FORMAT(NOW(), '%Y/%m/%d')) < 0, 'TO',   " +
                                               " IF(IFNULL(TargetDate, 0) > 0, 'PO', 'NT'))  ELSE d.status     END AS Status " +
                                               "  from  task_details d  inner join task_master m on m.sno=d.MasterSno where m.TaskNo = " + strtask + " and d.TUserSno = " + strUser + " ";
                            DataSet Ds3 = DB_Access.ExecuteDataSet(Qry, GrpCode);
                            if (Ds3.Tables[0].Rows.Count > 0)
                            {
                                string strTaskStatus = "";
                                // The timestamp to the second names the image, and the same name
                                // plus "Task.png" under a ddMMyy folder forms the URL sent to the
                                // client.
                                string Imagename = DateTime.Now.ToString("ddMMyyyyHHmmss");

                                strTaskStatus = "Assign: " + Ds3.Tables[0].Rows[0]["StrAssigned"].ToString().Trim() + " --> " + Ds3.Tables[0].Rows[0]["StrAssignedto"] + "\n";
                                // strDate is already a string formatted by the query as dd/mm/yy,
                                // so the {1:dd/MM/yy} format has no effect and the text is printed
                                // as is.
                                strTaskStatus += string.Format(
                                    "Status: {0} - Dt: {1:dd/MM/yy}\n",
                                    Ds3.Tables[0].Rows[0]["Status"].ToString().Trim(),
                                    strDate
                                );
                                strTaskStatus = strTaskStatus + "Remark : " + Ds3.Tables[0].Rows[0]["Tasksub"];

                                CreatePushNotificationImage(Imagename, strtask + " - " + Ds3.Tables[0].Rows[0]["Tasksub"], Ds3.Tables[0].Rows[0]["StrAssigned"].ToString().Trim(),
                                            Ds3.Tables[0].Rows[0]["StrAssignedto"].ToString(), Ds3.Tables[0].Rows[0]["Status"].ToString().Trim(), strDate, Ds3.Tables[0].Rows[0]["Tasksub"].ToString());
                                // The link points at this server's Whatsappimage folder for
                                // today's date, to match the image created just above.
                                string strwhatsappAckImage = "http://" + serverIP + "/Whatsappimage/" + DateTime.Now.ToString("ddMMyy") + "/" + Imagename + "Task.png";

                                #region PDF create by task wise

                                string newstrpdfPath = Create_Pdf_new(strtask, GrpCode);

                                #endregion

                                // The returned string is stored as the MessageID in the log entry
                                // below.
                                string HttpResult = NotificationcallSendEmptyimage(Ds3.Tables[0].Rows[0]["TUserSno"].ToString(), Ds3.Tables[0].Rows[0]["Tasksub"].ToString(), strTaskStatus, "", strwhatsappAckImage, newstrpdfPath, strtask, "27", Ds3.Tables[0].Rows[0]["TUserSno"].ToString(), GrpCode);
                                // The assignee is recorded as both the notified user and the
                                // sender. The Task column holds the task text with the assigner's
                                // name appended.
                                NotificationLog(Ds3.Tables[0].Rows[0]["TUserSno"].ToString(), strtask, "", Ds3.Tables[0].Rows[0]["Tasksub"].ToString(), Ds3.Tables[0].Rows[0]["Task"] + Ds3.Tables[0].Rows[0]["StrAssigned"].ToString().Trim(),
                                        Ds3.Tables[0].Rows[0]["TUserSno"].ToString(), "", strwhatsappAckImage, HttpResult, GrpCode);
                            }
                        }
                    }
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
        /// Turns null into an empty string and otherwise escapes the characters that could end a
        /// quoted MySQL literal. It adds no quotes, so callers must wrap the value in single
        /// quotes; schema names go through SqlName instead.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : MySqlHelper.EscapeString(value);
        }
    }
}
