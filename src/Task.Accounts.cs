/*
 * Handles the account side of the task service: login lookups, device sign-in, registration
 * checks, password change and reset, OTP password recovery and queued WhatsApp reminders. Each
 * public method builds a SQL string from its arguments and runs it through DB_Access against the
 * database named by GrpCode. Results come back as a byte array, mostly through Cr.DtCompress or
 * Cr.DsCompress, though GetHistoryRemarksV1 returns UTF-8 JSON instead. Status-style calls reply
 * with a one-column table named InsertTask whose Result cell holds "1", "-1" or "3". The Users row
 * is shared state: LastLogin sets the LoginStatus and DeviceID that GetDirectLogin reads and
 * GetLogout clears, and ForgotPWD writes the OTP fields that SendPWD checks.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using MySql.Data.MySqlClient;
using Task1.App_Codes;

namespace TaskSvr
{
    public partial class Task : ITask
    {
        /// <summary>
        /// Returns the user's row, with joined detail columns, when UID exists and PWD matches. A
        /// wrong password gives the same columns with no rows, so the caller detects failure by an
        /// empty table. Exceptions are logged and rethrown as FaultException carrying only the
        /// message text.
        /// </summary>
        public byte[] GetLogin(string UID, string PWD, string ApkVersion, string f1, string GrpCode)
        {
            try
            {
                // Only Rows[0] is checked below, so one row per user code is expected. The detail
                // columns wrapped in IFNULL come back as 0 or '' instead of DBNull.
                string strSql = " Select u.Sno,Codes,Names,PWD,UType,Status,Mobile,EMail,Date_Format(LastLogin,'%d/%m/%y %h:%i %p') LastLogin,s.sip,ifnull(u.notes,'') as notes,IFNULL(u.TaskUserType,0) TaskUserType,  IFNULL(ud.T_UserType,0) T_UserType , IFNULL(ud.T_MailSno,0) T_MailSno, IFNULL(ud.T_LeaveSno,0) T_LeaveSno,ifnull(ApkVer,'') ApkVer,ifnull(NewVersion,'') NewVersion,ifnull(VerLock,'') VerLock,ifnull(ExeDownloadIP,'') ExeDownloadIP,ifnull(Resetflg,0) Resetflg ,ifnull(AdPermission,0) AdPermission,ifnull(lockversion,0) lockversion    from users u  left join sip as s on s.sno = s.sno left join userdetails ud on u.sno=ud.mastersno  Where u.Codes='" + SqlText(UID) + "' ";
                DataTable dtLogin = DB_Access.ExecuteDataTable(strSql, GrpCode);
                // the user is answered only with the password, typed or in its stored form
                if (dtLogin.Rows.Count > 0 && PWD != dtLogin.Rows[0]["PWD"].ToString() && PWD != UnScramble(dtLogin.Rows[0]["PWD"].ToString()))
                {
                    // The rows are cleared instead of throwing, which keeps the columns, so the
                    // reply has the same shape for success and failure.
                    dtLogin.Rows.Clear();
                }
                // This step runs whatever the password result was. A non-empty ApkVersion is
                // written to ApkVer and VerLock is set to 0.
                if (!string.IsNullOrEmpty(ApkVersion))
                {
                    DB_Access.ExecuteNonQuery(" UPDATE Users SET ApkVer='" + SqlText(ApkVersion) + "' ,VerLock=0  WHERE Codes='" + SqlText(UID) + "' ", GrpCode);
                }
                return Cr.DtCompress(dtLogin);
            }
            catch (Exception ex)
            {
                write_info_logfile(ex.Message);
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Runs the same lookup and version update as GetLogin but compares no password, so any
        /// existing user code returns its full row.
        /// </summary>
        public byte[] GetLogin_Switch(string UID, string ApkVersion, string f1, string GrpCode)
        {
            try
            {
                string strSql = " Select u.Sno,Codes,Names,PWD,UType,Status,Mobile,EMail,Date_Format(LastLogin,'%d/%m/%y %h:%i %p') LastLogin,s.sip,ifnull(u.notes,'') as notes,IFNULL(u.TaskUserType,0) TaskUserType,  IFNULL(ud.T_UserType,0) T_UserType , IFNULL(ud.T_MailSno,0) T_MailSno, IFNULL(ud.T_LeaveSno,0) T_LeaveSno,ifnull(ApkVer,'') ApkVer,ifnull(NewVersion,'') NewVersion,ifnull(VerLock,'') VerLock,ifnull(ExeDownloadIP,'') ExeDownloadIP,ifnull(Resetflg,0) Resetflg ,ifnull(AdPermission,0) AdPermission,ifnull(lockversion,0) lockversion    from users u  left join sip as s on s.sno = s.sno left join userdetails ud on u.sno=ud.mastersno  Where u.Codes='" + SqlText(UID) + "' ";
                DataTable dtLogin = DB_Access.ExecuteDataTable(strSql, GrpCode);
                if (!string.IsNullOrEmpty(ApkVersion))
                {
                    DB_Access.ExecuteNonQuery(" UPDATE Users SET ApkVer='" + SqlText(ApkVersion) + "' ,VerLock=0  WHERE Codes='" + SqlText(UID) + "' ", GrpCode);
                }
                return Cr.DtCompress(dtLogin);
            }
            catch (Exception ex)
            {
                write_info_logfile(ex.Message);
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Lists the companies linked to a mobile number, read from the "main" database instead of
        /// a caller-given GrpCode. Grouping by CompanySno returns each company once, even when the
        /// number has several mob_users rows.
        /// </summary>
        public byte[] GetGroupCode(string MobNO, string f1)
        {
            try
            {
                string strQry = "select  c.Code,c.Names,u.Mobile,c.UserMode ,ifnull(c.OptionsNoNeed,'')  OptionsNoNeed FROM  mob_users u inner join company c on u.CompanySno =c.sno  where Mobile='" + SqlText(MobNO) + "' group by u.CompanySno  ";
                DataTable dtLogin = DB_Access.ExecuteDataTable(strQry, "main");
                return Cr.DtCompress(dtLogin);
            }
            catch (Exception ex)
            {
                write_info_logfile(ex.Message);
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Signs a device back in without a password. A user row comes back only while LoginStatus
        /// is 1 and DeviceID matches, which LastLogin and LastLoginNew set and GetLogout clears.
        /// Unlike GetLogin, errors here are not written to the log file.
        /// </summary>
        public byte[] GetDirectLogin(string DeviceID, string GrpCode)
        {
            try
            {
                string strSql = " Select Sno,Codes,Names,PWD,UType,Status,Mobile,EMail,Date_Format(LastLogin,'%d/%m/%y %h:%i %p') LastLogin from users Where DeviceID='" + SqlText(DeviceID) + "' and LoginStatus=1; ";
                DataTable dtLogin = DB_Access.ExecuteDataTable(strSql, GrpCode);
                return Cr.DtCompress(dtLogin);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Checks, without writing anything, that UserID and Mobileno belong to one user. A
        /// signed-in match (LoginStatus=1) answers "1" with "Register Sucessfully". Otherwise a
        /// second lookup that ignores LoginStatus answers "1" with the same text plus "..". No
        /// match at all gives "-1". The trailing dots are the only thing that tells the two success
        /// cases apart.
        /// </summary>
        public byte[] Register(string UserID, string Mobileno, string DeviceID, string GrpCode)
        {
            try
            {
                DataTable dt = new DataTable();
                DataTable dtLogin = DB_Access.ExecuteDataTable(" Select Sno,Codes,Names from users Where Codes='" + SqlText(UserID) + "'  and Mobile='" + SqlText(Mobileno) + "'  and LoginStatus=1; ", GrpCode);
                dt.TableName = "InsertTask";
                dt.Columns.Add("Result");
                dt.Columns.Add("Message");
                if (dtLogin.Rows.Count > 0)
                {
                    dt.Rows.Add(new object[] { "1", "Register Sucessfully" });
                }
                else
                {
                    DataTable dtLoginCheck = DB_Access.ExecuteDataTable(" Select Sno,Codes,Names from users Where Codes='" + SqlText(UserID) + "'  and Mobile='" + SqlText(Mobileno) + "'  ; ", GrpCode);
                    if (dtLoginCheck.Rows.Count > 0)
                    {
                        dt.Rows.Add(new object[] { "1", "Register Sucessfully.." });
                    }
                    else
                    {
                        dt.Rows.Add(new object[] { "-1", "User ID Not Found Contact Admin.." });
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
        /// Marks a user as signed in on a device: it sets LoginStatus=1, stamps LastLogin with the
        /// database's Now() and stores the device ID that GetDirectLogin later matches on. Sno
        /// passes through SqlIdList, so only digits, commas and spaces reach the WHERE clause.
        /// </summary>
        public byte[] LastLogin(string Sno, string deviceid, string GrpCode)
        {
            DataTable dt = new DataTable();
            dt.TableName = "InsertTask";
            dt.Columns.Add("Result");
            int res = DB_Access.ExecuteNonQuery(" Update Users set LoginStatus=1,LastLogin=Now(),DeviceID='" + SqlText(deviceid) + "' Where Sno=" + SqlIdList(Sno) + ";", GrpCode);
            // An ExecuteNonQuery return of -1 becomes Result "-1". Any other value becomes "1",
            // including 0 when no user has that Sno.
            if (res == -1)
            {
                dt.Rows.Add(new object[] { "-1" });
            }
            else
            {
                dt.Rows.Add(new object[] { "1" });
            }
            return Cr.DtCompress(dt);
        }

        /// <summary>
        /// Works like LastLogin and also records the client OS in MuserOS.
        /// </summary>
        public byte[] LastLoginNew(string Sno, string deviceid, string ostype, string GrpCode)
        {
            DataTable dt = new DataTable();
            dt.TableName = "InsertTask";
            dt.Columns.Add("Result");
            // The literal "Unknown" is stored as an empty string, so MuserOS holds either a given
            // OS name or ''.
            if (ostype == "Unknown")
            {
                ostype = "";
            }
            int res = DB_Access.ExecuteNonQuery(" Update Users set LoginStatus=1,LastLogin=Now(),DeviceID='" + SqlText(deviceid) + "',MuserOS='" + SqlText(ostype) + "' Where Sno=" + SqlIdList(Sno) + ";", GrpCode);
            if (res == -1)
            {
                dt.Rows.Add(new object[] { "-1" });
            }
            else
            {
                dt.Rows.Add(new object[] { "1" });
            }
            return Cr.DtCompress(dt);
        }

        /// <summary>
        /// Ends device sign-in by setting LoginStatus=0, after which GetDirectLogin no longer
        /// returns the user. DeviceID itself stays in the row. Result codes follow the same -1/1
        /// rule as LastLogin.
        /// </summary>
        public byte[] GetLogout(string Sno, string GrpCode)
        {
            DataTable dt = new DataTable();
            dt.TableName = "InsertTask";
            dt.Columns.Add("Result");
            int res = DB_Access.ExecuteNonQuery(" Update Users set LoginStatus=0 Where Sno=" + SqlIdList(Sno) + ";", GrpCode);
            if (res == -1)
            {
                dt.Rows.Add(new object[] { "-1" });
            }
            else
            {
                dt.Rows.Add(new object[] { "1" });
            }
            return Cr.DtCompress(dt);
        }

        /// <summary>
        /// Finds active (Status='Y') users bound to a device ID, whatever their LoginStatus. There
        /// is no try/catch, so database errors propagate as they are.
        /// </summary>
        public byte[] GetDeviceID(string StrDeviceID, string GrpCode)
        {
            string strSql = " Select Sno,DeviceID,Codes from users where Status='Y' And DeviceID='" + SqlText(StrDeviceID) + "' ";
            DataTable dtMinilist = DB_Access.ExecuteDataTable(strSql, GrpCode);
            return Cr.DtCompress(dtMinilist);
        }

        /// <summary>
        /// Returns four result sets for task entry: active users, task categories, the next task
        /// number and a fixed status list. The next number is max(TaskNo)+1, or 1 when task_master
        /// is empty, because ifnull turns the missing max into 0. In a UNION the column names come
        /// from the first SELECT, so the 'Hold' row still lands under Status.
        /// </summary>
        public byte[] GetData(string Where, string GrpCode)
        {
            string strSql = " Select Sno,Names FName, SName Names,Mobile,EMail,DeviceID,ifnull(AllowSMS,0) as AllowSMS,ifnull(AllowMail,0) as AllowMail,ifnull(AllowWhatsapp,0) as AllowWhatsapp ,IFNULL(TaskUserType,0) TaskUserType from users where Status='Y' group by Names order by Names asc; Select Sno,Names from taskcategory order by Names asc; Select ifnull(max(TaskNo),0) +1 TaskNo from task_master limit 1;  Select 1 as Sno,'Pending' Status Union All Select 2 as Sno,'Post pone' Status Union All Select 3 as Sno,'Complete' Status Union All Select 4 as Sno,'Hold' Union All Select 5 as Sno,'Live' Status Union All Select 6 as Sno,'Cancel' Status; ";
            // Where picks the user filter. A blank value limits the list to UType 3 or 4 and shows
            // Names in both name columns. The value "1" means no extra filter. Anything else is
            // appended right after Status='Y', so it must begin with a connector such as "and".
            if (Where.Trim() == "")
            {
                strSql = " Select Sno,Names FName, Names Names,Mobile,EMail,DeviceID,ifnull(AllowSMS,0) as AllowSMS,ifnull(AllowMail,0) as AllowMail,ifnull(AllowWhatsapp,0) as AllowWhatsapp,IFNULL(TaskUserType,0) TaskUserType from users where Status='Y' and UType in(3,4) group by Names order by Names asc; Select Sno,Names from taskcategory order by Names asc; Select ifnull(max(TaskNo),0) +1 TaskNo from task_master limit 1;  Select 1 as Sno,'Pending' Status Union All Select 2 as Sno,'Post pone' Status Union All Select 3 as Sno,'Complete' Status Union All Select 4 as Sno,'Hold' Union All Select 5 as Sno,'Live' Status Union All Select 6 as Sno,'Cancel' Status; ";
            }
            else
            {
                if (Where == "1")
                {
                    Where = "";
                }
                strSql = " Select Sno,Names FName, SName Names,Mobile,EMail,DeviceID,ifnull(AllowSMS,0) as AllowSMS,ifnull(AllowMail,0) as AllowMail,ifnull(AllowWhatsapp,0) as AllowWhatsapp,IFNULL(TaskUserType,0) TaskUserType from users where Status='Y' " + Where + " group by Names order by Names asc; Select Sno,Names from taskcategory order by Names asc; Select ifnull(max(TaskNo),0) +1 TaskNo from task_master limit 1;  Select 1 as Sno,'Pending' Status Union All Select 2 as Sno,'Post pone' Status Union All Select 3 as Sno,'Complete' Status Union All Select 4 as Sno,'Hold' Union All Select 5 as Sno,'Live' Status Union All Select 6 as Sno,'Cancel' Status; ";
            }
            write_info_logfile(strSql);
            string historydays = ConfigurationManager.AppSettings["historydays"].ToString();
            DataSet dsMinilist = DB_Access.ExecuteDataSet(strSql, GrpCode);
            return Cr.DsCompress(dsMinilist);
        }

        /// <summary>
        /// A non-blank Where is run as the entire query text, not as a filter, and each statement
        /// in it becomes one table of the returned data set. A blank Where lists active users with
        /// a non-empty MNID, the field that ResetMNID clears.
        /// </summary>
        public byte[] GetUsers(string Where, string GrpCode)
        {
            try
            {
                string strSql = "";
                if (Where.Trim() != "")
                {
                    strSql = Where;
                }
                else
                {
                    strSql = " Select Sno,Names FName, SName Names,Mobile,EMail,DeviceID,ifnull(AllowSMS,0) as AllowSMS,ifnull(AllowMail,0) as AllowMail,ifnull(AllowWhatsapp,0) as AllowWhatsapp ,IFNULL(TaskUserType,0) TaskUserType, IFNULL(MNID,'' ) MNID from users where Status='Y' and length(IFNULL(MNID,'' ))>0 group by Names order by Names asc;  ";
                }
                DataSet dsMinilist = DB_Access.ExecuteDataSet(strSql, GrpCode);
                return Cr.DsCompress(dsMinilist);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Returns two result sets for one task number and a set of users. The first gives each
        /// remark with NOD, the days from TaskDate to the remark's timestamp; a remark stamped
        /// three days after the task date gives 3. The second maps one-letter status codes to two
        /// letters (P→PE, O→PO, C→CO, L→LI, D→DE, others unchanged) and computes Nod as the days
        /// past the target date.
        /// </summary>
        public byte[] GetHistoryRemarks(string Usersno, string Tasksno, string GrpCode)
        {
            try
            {
                string strSql = "";
                // Usersno may be a comma-separated list, since SqlIdList keeps commas and the
                // value sits inside IN (...).
                strSql = " select Taskno,ifnull (td.Remarks,'') Remarks,  date_format( td.Dtstamp,'%d/%m/%Y') Dtstamp,DATEDIFF(td.Dtstamp,m.TaskDate ) NOD from task_master m inner join task_details_h td on m.sno=td.MasterSno where m.Taskno=" + SqlIdList(Tasksno) + "  and td.TUserSno in(" + SqlIdList(Usersno) + ") ; ";
                // Sorting by DATEDIFF(now(), TargetDate) ascending puts later targets first. A
                // target due tomorrow gives -1 and sorts ahead of one due yesterday, which gives
                // 1.
                strSql = strSql + " select Date_Format(th.Dtstamp,'%d/%m') as trandate,u.Names,  th.Remarks,CASE WHEN th.Status = 'P' THEN 'PE'   WHEN th.Status =  'O'  THEN 'PO'   WHEN th.Status =  'C'  THEN 'CO'  WHEN th.Status =  'L'  THEN 'LI'  WHEN th.Status =  'D'  THEN 'DE' ELSE th.Status     END AS Status , Date_Format(th.TargetDate,'%d/%m') TargetDate,DATEDIFF(now(),th.TargetDate) Nod from task_master m inner join task_details_h th on  m.sno=th.MasterSno  inner join users u on u.sno=th.TUserSno where  m.Taskno=" + SqlIdList(Tasksno) + "  and th.TUserSno in(" + SqlIdList(Usersno) + ") order by  DATEDIFF(now(),th.TargetDate) ASC,Date_Format(th.TargetDate,'%d/%m/%Y %h:%i') ,Date_Format(th.Dtstamp,'%d/%m/%Y %h:%i');";
                DataSet dsMinilist = DB_Access.ExecuteDataSet(strSql, GrpCode);
                return Cr.DsCompress(dsMinilist);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }
        /// <summary>
        /// Runs the same query as the second set of GetHistoryRemarks. It returns a JSON array of
        /// HistoryRemarksJsonModel objects as UTF-8 bytes instead of a Cr.DsCompress data set.
        /// </summary>
        public byte[] GetHistoryRemarksV1(string Usersno, string Tasksno, string GrpCode)
        {
            try
            {
                string sql = @"select Date_Format(th.Dtstamp,'%d/%m') as trandate,u.Names,  th.Remarks,CASE WHEN th.Status = 'P' THEN 'PE'   WHEN th.Status =  'O'  THEN 'PO'   WHEN th.Status =  'C'  THEN 'CO'  WHEN th.Status =  'L'  THEN 'LI'  WHEN th.Status =  'D'  THEN 'DE' ELSE th.Status     END AS Status , Date_Format(th.TargetDate,'%d/%m') TargetDate,DATEDIFF(now(),th.TargetDate) Nod from task_master m inner join task_details_h th on  m.sno=th.MasterSno  inner join users u on u.sno=th.TUserSno where  m.Taskno=" + SqlIdList(Tasksno) + "  and th.TUserSno in (" + SqlIdList(Usersno) + ") order by  DATEDIFF(now(),th.TargetDate) ASC,Date_Format(th.TargetDate,'%d/%m/%Y %h:%i') ,Date_Format(th.Dtstamp,'%d/%m/%Y %h:%i');";
                DataTable dt = DB_Access.ExecuteDataTable(sql, GrpCode);
                // The list's capacity is preset to the row count so it does not grow during the
                // loop. An empty table serializes to "[]".
                var rows = new List<HistoryRemarksJsonModel>(dt.Rows.Count);
                foreach (DataRow dr in dt.Rows)
                {
                    var m = new HistoryRemarksJsonModel
                    {
                        TranDate = GetDataRowString(dr, "TranDate"),
                        Names = GetDataRowString(dr, "Names"),
                        Remarks = GetDataRowString(dr, "Remarks"),
                        Status = GetDataRowString(dr, "Status"),
                        TargetDate = GetDataRowString(dr, "TargetDate"),
                        NOD = GetDataRowString(dr, "NOD")
                    };
                    rows.Add(m);
                }

                // Formatting.None writes compact JSON with no indentation or line breaks.
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(rows, Newtonsoft.Json.Formatting.None);
                return Encoding.UTF8.GetBytes(json);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Sends a notification to UserSno through NotificationcallSendEmptyimage with an empty
        /// image, then records it with NotificationLog unless the send returned "Error". Unlike
        /// most methods here, an exception is not rethrown as a fault. It yields Result "-1", so
        /// the caller always gets a table.
        /// </summary>
        public byte[] TaskSendNotification(string UserSno, string Tittle, string Messages, string Whatsapp, string Notification, string SMS, string FromUserSno, byte[] bytes, string GrpCode)
        {
            DataTable dt = new DataTable();
            dt.TableName = "InsertTask";
            dt.Columns.Add("Result");
            try
            {
                string retVal = null;
                string strTaskImage = "";
                retVal = NotificationcallSendEmptyimage(UserSno, Tittle, Messages, "", strTaskImage, "", "", "27", "0", GrpCode);
                write_info_logfile(retVal.ToString());
                // Only the exact string "Error" counts as failure. Any other returned value is
                // passed on to NotificationLog as the send result.
                if (retVal != "Error")
                {
                    dt.Rows.Add(new object[] { "1" });
                    NotificationLog(UserSno, "0", "", Tittle, Messages, FromUserSno, "", strTaskImage, retVal, GrpCode);
                }
                else
                {
                    dt.Rows.Add(new object[] { "-1" });
                }
                return Cr.DtCompress(dt);
            }
            catch (Exception ex)
            {
                dt.Rows.Add(new object[] { "-1" });
                return Cr.DtCompress(dt);
            }
        }

        /// <summary>
        /// Changes the password only when the stored Pwd equals OldEncryptedPwd. The reply is "3"
        /// when the old value did not match, "-1" for a failed update and "1" otherwise. The update
        /// repeats the old-password condition, so it only touches the row if Pwd still holds the
        /// old value when it is written.
        /// </summary>
        public byte[] ChangePWD(string USno, string OldEncryptedPwd, string NewEncryptedPwd, string GrpCode)
        {
            DataTable dt = new DataTable();
            dt.TableName = "InsertTask";
            dt.Columns.Add("Result");
            try
            {
                string sqlLogin = "Select * from Users where Sno=" + SqlIdList(USno) + " and Pwd='" + SqlText(OldEncryptedPwd) + "'";
                DataTable dtUserCheck = DB_Access.ExecuteDataTable(sqlLogin, GrpCode);
                if (dtUserCheck.Rows.Count > 0)
                {
                    int retVal = DB_Access.ExecuteNonQuery(" Update Users Set pwd='" + SqlText(NewEncryptedPwd) + "' Where Sno=" + SqlIdList(USno) + " and Pwd='" + SqlText(OldEncryptedPwd) + "' ", GrpCode);
                    if (retVal == -1)
                    {
                        dt.Rows.Add(new object[] { "-1" });
                    }
                    else
                    {
                        dt.Rows.Add(new object[] { "1" });
                    }
                }
                else
                {
                    dt.Rows.Add(new object[] { "3" });
                }
                return Cr.DtCompress(dt);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Unbinds a user's devices by clearing MNID, MobDeviceId, MNID1 and MobDeviceId1.
        /// Afterwards, GetUsers with a blank filter leaves the user out until MNID is set again.
        /// </summary>
        public byte[] ResetMNID(string USno, string GrpCode)
        {
            DataTable dt = new DataTable();
            dt.TableName = "InsertTask";
            dt.Columns.Add("Result");
            try
            {
                int retVal = DB_Access.ExecuteNonQuery(" Update Users Set MNID='' ,MobDeviceId='' ,MNID1='' ,MobDeviceId1=''  Where Sno=" + SqlIdList(USno) + " ", GrpCode);
                if (retVal == -1)
                {
                    dt.Rows.Add(new object[] { "-1" });
                }
                else
                {
                    dt.Rows.Add(new object[] { "1" });
                }
                return Cr.DtCompress(dt);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Sets a new password without checking the old one. It also sets Resetflg to 0, the flag
        /// GetLogin returns in its row.
        /// </summary>
        public byte[] ResetPWD(string USno, string NewEncryptedPwd, string GrpCode)
        {
            DataTable dt = new DataTable();
            dt.TableName = "InsertTask";
            dt.Columns.Add("Result");
            try
            {
                int retVal = DB_Access.ExecuteNonQuery(" Update Users Set pwd='" + SqlText(NewEncryptedPwd) + "' , Resetflg=0 Where Sno=" + SqlIdList(USno) + " ", GrpCode);
                if (retVal == -1)
                {
                    dt.Rows.Add(new object[] { "-1" });
                }
                else
                {
                    dt.Rows.Add(new object[] { "1" });
                }
                return Cr.DtCompress(dt);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Starts password recovery: it generates a four-digit OTP, stores it on the user with the
        /// current time and a zeroed try counter, and queues a WhatsApp message carrying it. The
        /// reply has Flag and ErrMsg columns: 1 on success, and -1 when the user is not found or
        /// the queue insert fails.
        /// </summary>
        public byte[] ForgotPWD(string UID, string GrpCode)
        {
            try
            {
                DataTable dt = new DataTable();
                byte[] otpBytes = new byte[4];
                using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                {
                    rng.GetBytes(otpBytes);
                }
                // Four random bytes give an unsigned value, and modulo 8999 maps it to 0..8998, so
                // the OTP falls in 1000..9998. For example, a value of 9000 gives 9000 % 8999 = 1
                // and OTP 1001.
                int Otp = 1000 + (int)(BitConverter.ToUInt32(otpBytes, 0) % 8999);
                // A user counts as found only when exactly one row changes; 0 rows, or several
                // sharing the code, lead to "No Data Found". Setting OTPTries back to 0 gives
                // SendPWD three fresh attempts.
                if (DB_Access.ExecuteNonQuery("Update users Set otpdatetime=now(),OTP='" + Otp.ToString("0000") + "',OTPTries=0 where codes = '" + SqlText(UID) + "';  ", GrpCode) == 1)
                {
                    dt = DB_Access.ExecuteDataTable("Select codes UID ,codes UID ,Names, Mobile MNO,'' Flag,'' ErrMsg from users where codes = '" + SqlText(UID) + "';", GrpCode);
                    // If no row comes back here, the empty table with the UID, Names, MNO, Flag
                    // and ErrMsg columns is what gets returned.
                    if (dt.Rows.Count > 0)
                    {
                        // The message table changes daily: "WS_" plus the current date as ddMMyy,
                        // i.e. six digits of day, month and two-digit year. SendtaskReminder uses
                        // the same naming.
                        string StrWhatsappTable = "WS_" + (DateTime.Now.ToString("ddMMyy"));
                        // Otp.ToString("0000") always yields four digits here, because the OTP is
                        // at least 1000. The v1 column carries the code and the mobile number
                        // joined by '#'.
                        string sql = " INSERT INTO Whatsapp." + StrWhatsappTable + " (Dtstamp,SType,PSno,CID,Names,SID,Codes,MNO,MSG,DrDate,UQTY,PairStatus,DrType,PairCode,Status,Template,v1) VALUES (NOW(), 1,6,'1','Task','RtAct','BK','" + SqlText(dt.Rows[0]["MNO"].ToString()) + "','Order : " + Otp.ToString("0000") + " This is Your Order ID for " + SqlText(dt.Rows[0]["UID"].ToString()) + " Thank You',NOW(),0,'Y','BK','00:00:00','N','taskotp','" + Otp.ToString("0000") + "#" + SqlText(dt.Rows[0]["MNO"].ToString()) + "');";
                        int retVal = DB_Access.ExecuteNonQuery(sql, GrpCode);
                        write_info_logfile("OTP message queued, result " + retVal.ToString());
                        if (retVal < 0)
                        {
                            write_info_logfile("OTP Send Problem");
                            // When the insert fails, the user row itself is returned with Flag -1
                            // and the error text, so the reply still has the UID, Names and MNO
                            // columns.
                            dt.Rows[0]["Flag"] = -1;
                            dt.Rows[0]["ErrMsg"] = "OTP Send Problem";
                        }
                        else
                        {
                            string strr = " Select 1 Flag,'OTP Send Sucessfully.' ErrMsg;";
                            write_info_logfile(strr);
                            // On success the user row is replaced by a one-row table holding only
                            // Flag 1 and the message.
                            dt = DB_Access.ExecuteDataTable(strr, GrpCode);
                        }
                    }
                }
                else
                {
                    dt = DB_Access.ExecuteDataTable(" Select -1 Flag,'No Data Found.' ErrMsg;", GrpCode);
                }
                return Cr.DtCompress(dt);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Completes recovery. A row is found only if Codes and OTP match, fewer than three failed
        /// tries are recorded, and the OTP was issued on the current calendar day by the database
        /// clock. On a match, the stored password passed through UnScramble comes back as ErrMsg
        /// with Flag 1.
        /// </summary>
        public byte[] SendPWD(string UID, int OTP, string GrpCode)
        {
            try
            {
                DataTable dt = DB_Access.ExecuteDataTable("Select * from users where Codes = '" + SqlText(UID) + "' and OTP = '" + OTP.ToString() + "' and OTPTries < 3 and date_format(OTPDatetime,'%Y/%m/%d')=date_format(now(),'%Y/%m/%d');", GrpCode);
                if (dt.Rows.Count > 0)
                {
                    string Pwd = dt.Rows[0]["PWD"].ToString();
                    dt = DB_Access.ExecuteDataTable(" Select 1 Flag,'" + SqlText(UnScramble(Pwd)) + "' ErrMsg;", GrpCode);
                }
                else
                {
                    // three wrong codes and the code is spent
                    DB_Access.ExecuteNonQuery("Update users Set OTPTries=OTPTries+1 where Codes = '" + SqlText(UID) + "';", GrpCode);
                    // Every miss has already counted against OTPTries above, including a code from
                    // an earlier day or one never issued. The reply then carries Flag -1.
                    dt = DB_Access.ExecuteDataTable(" Select -1 Flag,'Enter Correct OTP.' ErrMsg;", GrpCode);
                }
                return Cr.DtCompress(dt);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Queues WhatsApp reminders for the listed users who have task_details rows with status
        /// 'P' or 'O' and a TargetDate before today. DISTINCT in the subquery means each user
        /// appears once. All inserts go to the database as one batch. The returned table gets a "1"
        /// row only when no user matched; when reminders are queued it has the column but no rows.
        /// </summary>
        public byte[] SendtaskReminder(string valueleaveDS, string Username, string opt_Type, string GrpCode)
        {
            try
            {
                string StrWhatsappTable = "WS_" + (DateTime.Now.ToString("ddMMyy"));
                string whatsappmes = "";
                DataTable dtCombainedOut = new DataTable();
                DataTable dt = new DataTable();
                dtCombainedOut.Columns.Add("Result");
                dtCombainedOut.TableName = "InsertTask";
                dt = DB_Access.ExecuteDataTable(" select ifnull( Mobile,0) Mobile , Names from users where sno in ( SELECT  " +
"  distinct d.TUserSno TUserSno  " +
"  FROM task_details  d " +
" WHERE (d.Status = 'P' or  d.Status='O') " +
" and d.TUserSno in (22,11,3,6,20,19,21) " +
" AND d.TargetDate < CURDATE() ); ", GrpCode);
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i <= dt.Rows.Count - 1; i++)
                    {
                        // A null mobile comes back from ifnull as 0, length 1, so it is skipped
                        // like any number of nine characters or fewer.
                        if (dt.Rows[i]["Mobile"].ToString().Length > 9)
                        {
                            // Each statement ends with its own semicolon, so a single
                            // ExecuteNonQuery call below sends them all.
                            whatsappmes = whatsappmes + " INSERT INTO Whatsapp." + StrWhatsappTable + " (Dtstamp,SType,PSno,CID,Names,SID,Codes,MNO,MSG,DrDate,UQTY,PairStatus,DrType,PairCode,Status,Template,v1) VALUES (NOW(), 1,10,0,'Task','Task','DA','" + SqlText(dt.Rows[i]["Mobile"].ToString()) + "','" + SqlText(dt.Rows[i]["Names"].ToString()) + "# Task Update reminder for you today #Please update your Time Out Task(s)',NOW(),0,'Y','DA','00:00:00','N','t_reminder','" + SqlText(dt.Rows[i]["Names"].ToString()) + "# Task Update reminder for you today #Please update your Time Out Task(s)');";
                        }
                    }
                    DB_Access.ExecuteNonQuery(whatsappmes, GrpCode);
                }
                else
                {
                    dtCombainedOut.Rows.Add(new object[] { "1" });
                }
                return Cr.DtCompress(dtCombainedOut);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Reduces a value to digits, commas and spaces so it can go unquoted into SQL as a number
        /// or an IN list; for example, "12a, 3" becomes "12, 3". A null input returns null.
        /// </summary>
        private static string SqlIdList(string value)
        {
            if (value == null)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder();
            foreach (char ch in value)
            {
                if (char.IsDigit(ch) || ch == ',' || ch == ' ')
                {
                    sb.Append(ch);
                }
            }
            return sb.ToString();
        }
    }
}
