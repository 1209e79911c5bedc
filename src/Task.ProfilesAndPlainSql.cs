/*
 * Builds task reports as Excel files and runs plain SQL for a service whose data sits in one MySQL
 * database per group, named from "Gtask_" plus the group code, with a "_doc" twin holding profile
 * images. Report, profile and lookup methods compose SQL, run it through DB_Access, and hand back
 * compressed bytes, plain strings or a one-cell result table. The raw query methods each open
 * their own connection and transaction, run one command, commit, and close, so no connection state
 * is shared between calls. Service-facing methods turn errors into FaultException so the client
 * receives the message text, while a few helpers return "-1" instead. Small file loggers append
 * timestamped lines to daily text files.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Configuration;
using MySql.Data;
using MySql.Data.MySqlClient;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Management;
using ClosedXML.Excel;
using System.Drawing;
using System.IO.Compression;
using System.ComponentModel;
using System.Web;
using System.Data.SqlClient;
using System.Net.Http;
using Newtonsoft.Json;
using Google.Apis.Auth.OAuth2;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using Task1.App_Codes;
namespace TaskSvr
{
    public partial class Task : ITask
    {
        #region SendMailTaskDetails_Cat
        /// <summary>
        /// Returns the compressed bytes of a generated Excel report, or null when the query finds
        /// no rows or the file was not written. typeval picks the report: SELCAT filters by status,
        /// POSREQ lists postponed tasks, and USERS or CAT build one result table per user or
        /// category.
        /// </summary>
        public byte[] SendMailTaskDetails_Cat(string Whereclasetask, string typeval, string GrpCode)
        {
            byte[] bfile = null;

            DataSet dsGetCutOff = new DataSet();
            try
            {
                // ItemTable is the column the USERS/CAT report groups by, and ItemWise is the
                // label passed to the Excel generator.
                string ItemTable = null;
                string ItemWise = null;
                string Qry = "";
                string Clause = "";
                int value = 0;
                // The type is compared in upper case, so "selcat" and "SelCat" both pick this
                // report.
                if (typeval.ToUpper() == "SELCAT")
                {
                    Clause = " Selcted Category";
                    // The inner query maps raw status codes to report codes. P becomes TOUT when
                    // the target date is before today, PEN when a target date is set, otherwise
                    // NT. O becomes TOUT, POST or NT by the same test, and C, H and L become COM,
                    // HOLD and LIST OUT. For example, a P task due yesterday has a negative
                    // datediff and becomes TOUT. A task with no target date gets a NULL datediff,
                    // fails the test, and becomes NT. FIELD returns 0 for codes it does not list,
                    // so POST and LIST OUT rows sort ahead of PEN.
                    Qry = " set  @a:=0;Select  @a:=@a+1 Sno,s.Type,s.TaskNo,s.AssignDate, s.Task,cstatus, s.TargetDate, s.Names, s.Status,LastAction from( select tc.names as Type,Task,Date_Format(TargetDate,'%d/%m/%Y') as TargetDate,u.Names,t.TaskNo,Date_Format(t.AssignDate,'%d/%m/%Y') AssignDate, t.Description cstatus, t.Dtstamp lastaction,  CASE WHEN t.Status = 'P' THEN if(datediff(Date_Format(TargetDate,'%Y/%m/%d'),Date_Format(now(),'%Y/%m/%d')) < 0,'TOUT',if(ifnull(TargetDate,0) >0,'PEN','NT')) WHEN t.Status = 'O' THEN if(datediff(Date_Format(TargetDate,'%Y/%m/%d'),Date_Format(now(),'%Y/%m/%d')) < 0,'TOUT',if(ifnull(TargetDate,0) >0,'POST','NT')) WHEN t.Status = 'C' THEN 'COM' WHEN t.Status = 'H' THEN 'HOLD' WHEN t.Status = 'L' THEN 'LIST OUT' END AS Status,IFNULL(TargetDate, '31/12/3090') odrtdate  From taskassign t inner join users u on u.sno=t.TUsersno inner join Taskcategory tc on t.type=tc.Sno where 1=1 and t.Status <> 'N' order by u.Names,t.TargetDate asc ) s  where  S.Status in (" + SqlInList(Whereclasetask) + ") order by FIELD(Status,'PEN','COM','HOLD','NT','TOUT'),YEAR(odrtdate) desc, month(odrtdate) asc, date(odrtdate) asc; ";
                    ItemWise = "Details Report";
                }
                else if (typeval.ToUpper() == "POSREQ")
                {
                    Clause = " Pos.Req";
                    // Only tasks in status O with PospandCnt above zero appear. When FTargetDate
                    // is null, the first date falls back to the assign date plus five days. 'Total
                    // NOD' counts days from that first date to the postponed date, and PREQNO
                    // counts days from the target date to the postponed date.
                    Qry = " set  @a:=0;Select  @a:=@a+1 Sno, s.* from (Select t.TaskNo, u.Names, t.Task, t.Description, t.PospandingReason, date_format(ifnull(t.FTargetDate, ADDDATE(t.Assigndate, 5)), '%d/%m') as 'First Date',  date_format(t.TargetDate, '%d/%m') TargetDate, date_format(t.PospandingDate, '%d/%m') PospandingDate,datediff(t.PospandingDate, t.TargetDate) as PREQNO,  datediff(t.PospandingDate, ifnull(t.FTargetDate, ADDDATE(t.Assigndate, 5))) 'Total NOD', t.PospandCnt 'NOF Time',  tc.Names Type, if(t.Status='O','POST',t.Status) Status, date_format(t.Dtstamp,'%d/%m/%Y %H:%i:%s') 'Last Update' from taskassign t inner join users u on u.sno = t.TUserSno  inner join taskcategory tc on tc.sno = t.Type where PospandCnt > 0 and t.Status='O') s order by Names ";
                    ItemWise = "PosPonding Report";
                }
                else
                {
                    // For USERS the grouping column is the user name, and for CAT it is the
                    // category name.
                    if (typeval.ToUpper() == "USERS")
                    {
                        ItemTable = " s.Names";
                        Clause = " User Wise";
                    }
                    else if (typeval.ToUpper() == "CAT")
                    {
                        ItemTable = " S.Type";
                        Clause = " Category Wise";
                    }

                    // A first query collects the distinct group keys, such as user names, under
                    // the same status mapping and Whereclasetask filter the detail queries use.
                    // This way every key found here has matching detail rows.
                    dsGetCutOff = DB_Access.ExecuteDataSet(" Select distinct " + ItemTable + " from( select tc.names as Type,Task,Date_Format(TargetDate,'%d/%m/%Y') as TargetDate,u.Names,t.TaskNo,Date_Format(t.AssignDate,'%d/%m/%Y') AssignDate, t.Description cstatus, t.Dtstamp lastaction,  CASE WHEN t.Status = 'P' THEN if(datediff(Date_Format(TargetDate,'%Y/%m/%d'),Date_Format(now(),'%Y/%m/%d')) < 0,'TOUT',if(ifnull(TargetDate,0) >0,'PEN','NT')) WHEN t.Status = 'O' THEN if(datediff(Date_Format(TargetDate,'%Y/%m/%d'),Date_Format(now(),'%Y/%m/%d')) < 0,'TOUT',if(ifnull(TargetDate,0) >0,'POST','NT')) WHEN t.Status = 'C' THEN 'COM' WHEN t.Status = 'H' THEN 'HOLD' WHEN t.Status = 'L' THEN 'LIST OUT' END AS Status  From taskassign t inner join users u on u.sno=t.TUsersno inner join Taskcategory tc on t.type=tc.Sno where 1=1 and t.Status <> 'N' " + Whereclasetask + " order by u.Names,t.TargetDate asc ) s  group by  " + ItemTable + "; ", GrpCode);

                    if (dsGetCutOff.Tables[0].Rows.Count > 0)
                    {

                        // Each key appends one "set @a:=0; select ..." pair to Qry, so the
                        // combined batch yields one result table per key. The counter restarts at
                        // 1 in each table.
                        for (value = 0; value < dsGetCutOff.Tables[0].Rows.Count; value++)
                        {
                            // The key is escaped before being placed in the quoted comparison, so
                            // names with quotes do not break the statement. Null target dates are
                            // replaced by a fixed fallback value before the year, month and day
                            // ordering.
                            Qry = Qry + " set  @a:=0;Select  @a:=@a+1 Sno,s.Type,s.TaskNo,s.AssignDate, s.Task,cstatus, s.TargetDate, s.Names, s.Status,LastAction from( select tc.names as Type,Task,Date_Format(TargetDate,'%d/%m/%Y') as TargetDate,u.Names,t.TaskNo,Date_Format(t.AssignDate,'%d/%m/%Y') AssignDate, t.Description cstatus, t.Dtstamp lastaction,  CASE WHEN t.Status = 'P' THEN if(datediff(Date_Format(TargetDate,'%Y/%m/%d'),Date_Format(now(),'%Y/%m/%d')) < 0,'TOUT',if(ifnull(TargetDate,0) >0,'PEN','NT')) WHEN t.Status = 'O' THEN if(datediff(Date_Format(TargetDate,'%Y/%m/%d'),Date_Format(now(),'%Y/%m/%d')) < 0,'TOUT',if(ifnull(TargetDate,0) >0,'POST','NT')) WHEN t.Status = 'C' THEN 'COM' WHEN t.Status = 'H' THEN 'HOLD' WHEN t.Status = 'L' THEN 'LIST OUT' END AS Status,IFNULL(TargetDate, '31/12/3090') odrtdate  From taskassign t inner join users u on u.sno=t.TUsersno inner join Taskcategory tc on t.type=tc.Sno where 1=1 and t.Status <> 'N' " + Whereclasetask + " order by  IFNULL(TargetDate, '31/12/3090') ) s  where " + ItemTable + "='" + MySqlHelper.EscapeString(dsGetCutOff.Tables[0].Rows[value][0].ToString()) + "' order by YEAR(odrtdate) desc, month(odrtdate) asc, date(odrtdate) asc; ";
                            // ItemWise starts as null, and C# concatenation treats null as empty.
                            // Two keys "Ann" and "Raj" therefore give "Ann,Raj,", with a trailing
                            // comma.
                            ItemWise = ItemWise + dsGetCutOff.Tables[0].Rows[value][0] + ",";
                        }
                    }
                }

                // An empty Qry, for example a USERS report with no keys, is not sent to the
                // database. The empty DataSet then fails the row check below, and the method
                // returns null.
                DataSet ds = Qry == "" ? new DataSet() : DB_Access.ExecuteDataSet(Qry, GrpCode);
                var worksheet = new DataTable();
                worksheet.TableName = "InsertTask";
                worksheet.Columns.Add("Result");

                
                // Only the first result table is checked. A grouped report is produced when that
                // table has at least one row.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    string fileNMs = "";
                    worksheet.Rows.Add("1");

                    // If the TaskSendID setting is missing, ToString throws
                    // NullReferenceException, which the catch turns into a FaultException.
                    string filename = System.Configuration.ConfigurationManager.AppSettings["TaskSendID"].ToString();

                    if (typeval.ToUpper() == "POSREQ")
                    {
                        // The file name joins the Clause text, which starts with a space, and a
                        // ddMMyyyyHHmm stamp. The same path is passed to the generator and then
                        // read back, so both must agree on the name.
                        fileNMs = "C:\\Export\\ " + Clause + "_Task_PosReq" + "" + System.DateTime.Now.ToString("ddMMyyyyHHmm") + ".xlsx";
                        GenerateExcel_PosReq(filename, ds, ItemWise, Clause, fileNMs, "", GrpCode);
                    }
                    else
                    {
                        fileNMs = "C:\\Export\\" + Clause + "_Task_Details_" + "" + System.DateTime.Now.ToString("ddMMyyyyHHmm") + ".xlsx";
                        GenerateExcel_Sir(filename, ds, ItemWise, Clause, fileNMs, "", GrpCode);
                    }

                    // The bytes are returned only if the generator actually wrote the file.
                    // Otherwise bfile stays null.
                    if (File.Exists(fileNMs))
                    {
                        bfile = File.ReadAllBytes(fileNMs);

                        bfile = Cr.BY_Compress(bfile);
                    }
                }
                else
                {
                    worksheet.Rows.Add("-1");
                }

                return bfile;
            }
            catch (Exception Ex)
            {
                write_info_logfile(Ex.Message);
                // Any failure, including database and file errors, reaches the WCF client as a
                // FaultException carrying only the message.
                throw new FaultException(Ex.Message);
            }
            finally
            {
            }
        }

        #endregion

        public static string GetCon(string DB_Name)
        {
            return "Initial Catalog =" + DB_Name.Trim().ToUpper() + ";Data Source=" + ConfigurationManager.AppSettings["Server"] + ";user ID=MyUser; pwd = YOUR_PASSWORD; Port=" + ConfigurationManager.AppSettings["Port"] + "; Allow User Variables=True;pooling=false;";
        }

        /// <summary>
        /// Serialises the DataSet as XML including its schema, so the receiver can rebuild column
        /// types. The XML is gzip-compressed into a byte array.
        /// </summary>
        public byte[] Compress(System.Data.DataSet DsCom)
        {
            MemoryStream memStream = new MemoryStream();

            //Compress the dataset and store it in the stream

            GZipStream compressedStream = new GZipStream(memStream, CompressionMode.Compress);
            DsCom.WriteXml(compressedStream, XmlWriteMode.WriteSchema); 

            // Closing the GZipStream flushes the final compressed block. Reading the memory stream
            // before this would give truncated data. MemoryStream.ToArray still works after the
            // close also closes the underlying stream.
            compressedStream.Close();
            byte[] data = memStream.ToArray();
            memStream.Close();
            return data;
        }

        /// <summary>
        /// Runs one non-query statement against the group's database and returns the affected row
        /// count. Any exception is swallowed and reported as -1, so callers learn of failure only
        /// through the return value.
        /// </summary>
        public int ExecuteNonQuery(string StrQry, string Grpcode)
        {
            MySqlTransaction tran;
            using (MySqlConnection conn = new MySqlConnection(DB_Access.GetCon("Gtask_" + Grpcode)))
            {
                conn.Open();
                // The transaction is committed after the command succeeds and rolled back on any
                // exception.
                tran = conn.BeginTransaction();
                int returnValue = -1;
                if (conn == null)
                {
                    throw (new ArgumentNullException("Server Connectivity Problem."));
                }
                try
                {
                    DbCommand cmd1 = new MySqlCommand(StrQry, conn);
                    cmd1.CommandType = CommandType.Text;
                    // A timeout of 0 lets the command run without a time limit.
                    cmd1.CommandTimeout = 0;
                    returnValue = cmd1.ExecuteNonQuery();


                    tran.Commit();

                }
                catch (Exception)
                {

                    tran.Rollback();
                    // Returning from the catch still runs the finally block, so the connection is
                    // closed on failure too.
                    return -1;
                }
                finally
                {


                    if (conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }

                }
                return returnValue;
            }

        }

        #region ExecuteDataSet
        /// <summary>
        /// Fills a DataSet from the query and returns it compressed by Compress. Multi-statement
        /// text yields one table per result set.
        /// </summary>
        public byte[] ExecuteDataSet(string StrQry, string Grpcode)
        {
            DataSet oDs = new DataSet();
            MySqlTransaction tran;
            using (MySqlConnection conn = new MySqlConnection(DB_Access.GetCon("Gtask_" + Grpcode)))
            {
                conn.Open();
                tran = conn.BeginTransaction();
                if (conn == null)
                {

                    throw (new ArgumentNullException("Server Connectivity Problem."));
                }
                try
                {
                    var da = new MySqlDataAdapter(StrQry, conn);
                    da.SelectCommand.CommandTimeout = 0;
                    da.SelectCommand.CommandType = CommandType.Text;
                    da.Fill(oDs);
                    tran.Commit();

                }
                catch (Exception ex)
                {

                    tran.Rollback();
                    // The rethrown exception keeps only the message text, not the original type or
                    // stack trace.
                    throw new Exception(ex.Message);
                }
                finally
                {
                    if (conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }

                }
                // The connection is already closed here, since compression works on the filled
                // in-memory DataSet.
                return Compress(oDs);
            }
        }
        #endregion
        #region ExecuteDataTable
        /// <summary>
        /// Same flow as ExecuteDataSet, but only the first result table is compressed and returned.
        /// The query must produce at least one result set, or Tables[0] throws.
        /// </summary>
        public byte[] ExecuteDataTable(string StrQry, string Grpcode)
        {
            DataSet oDs = new DataSet();
            MySqlTransaction tran;
            using (MySqlConnection conn = new MySqlConnection(DB_Access.GetCon("Gtask_" + Grpcode)))
            {
                conn.Open();
                tran = conn.BeginTransaction();
                if (conn == null)
                {

                    throw (new ArgumentNullException("Server Connectivity Problem."));
                }
                try
                {
                    var da = new MySqlDataAdapter(StrQry, conn);
                    da.SelectCommand.CommandTimeout = 0;
                    da.SelectCommand.CommandType = CommandType.Text;
                    da.Fill(oDs);
                    tran.Commit();

                }
                catch (Exception ex)
                {

                    tran.Rollback();
                    throw new Exception(ex.Message);
                }
                finally
                {
                    if (conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }

                }
                // Any further result sets from a multi-statement query are dropped.
                return CompressDataTable(oDs.Tables[0]);
            }
        }


        #endregion
        /// <summary>
        /// Returns the first column of the first row as a string. Convert.ToString turns null and
        /// DBNull into "", so no row and a NULL value look the same.
        /// </summary>
        public string ExecuteScalar(string StrQry, string Grpcode)
        {
            string result = "";
            MySqlTransaction tran;
            using (MySqlConnection conn = new MySqlConnection(DB_Access.GetCon("Gtask_" + Grpcode)))
            {
                conn.Open();
                tran = conn.BeginTransaction();

                if (conn == null)
                {
                    throw (new ArgumentNullException("Server Connectivity Problem."));
                }
                try
                {


                    DbCommand cmd1 = new MySqlCommand(StrQry, conn);
                    cmd1.CommandType = CommandType.Text;
                    cmd1.CommandTimeout = 0;
                    // Numbers and dates are converted with the server's current culture.
                    result = Convert.ToString(cmd1.ExecuteScalar());
                    tran.Commit();
                }
                catch (Exception)
                {

                    tran.Rollback();
                    // Failure is signalled by the string "-1" rather than an exception.
                    result = "-1";
                    return result;
                }
                finally
                {
                    if (conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }
                }

                return result;
            }
        }
        #region InsertProfileImage
        /// <summary>
        /// Stores one profile image per user in the group's "_doc" database. The return value is a
        /// compressed one-row "InsertTask" table holding "1" on success or "-1" when the delete or
        /// insert failed.
        /// </summary>
        public byte[] InsertUserProfile(string USno, byte[] bytes, string Remarks, string GrpCode)
        {
            DataTable dtgetOver = new DataTable();
            dtgetOver.TableName = "InsertTask";
            dtgetOver.Columns.Add("Result");


            try
            {
                // The connection targets the "_doc" database, not the group's main task database.
                using (MySqlConnection conn = new MySqlConnection(DB_Access.GetCon("Gtask_" + GrpCode + "_doc")))
                {
                    conn.Open();
                    MySqlTransaction tran = conn.BeginTransaction();

                    if (conn == null)
                    {

                        throw (new ArgumentNullException("Server Connectivity Problem."));
                    }

                    try
                    {
                        write_info_logfile("delete from Gtask_" + GrpCode + "_doc.task_userprofile where UserSno=" + USno + ";");

                        write_info_logfile("Gtask_" + GrpCode + "_doc");
                        // Deleting the user's earlier row first, in the same transaction as the
                        // insert, keeps at most one image per user. If the insert fails, the
                        // rollback restores the old image.
                        new MySqlCommand("delete from `Gtask_" + SqlName(GrpCode) + "_doc`.task_userprofile where UserSno='" + MySqlHelper.EscapeString(USno ?? "") + "';", conn, tran).ExecuteNonQuery();

                        // Both values go in as parameters, so the image bytes are sent as binary
                        // data rather than text.
                        using (MySqlCommand cmd = new MySqlCommand(" INSERT INTO `Gtask_" + SqlName(GrpCode) + "_doc`.task_userprofile(DtStamp,UserSno,IDP_Img) VALUES (Now(),@usersno,@Img);"))
                        {
                            write_info_logfile("INSERT INTO Gtask_" + GrpCode + "_doc.task_userprofile(DtStamp,UserSno,IDP_Img) VALUES (Now(),@usersno,@Img);");

                            cmd.Connection = conn;
                            cmd.Transaction = tran;


                            cmd.Parameters.AddWithValue("@usersno", USno);
                            cmd.Parameters.AddWithValue("@Img", bytes);


                            cmd.CommandTimeout = 0;


                            cmd.ExecuteNonQuery();

                            // The commit happens only after both the delete and the insert
                            // succeed.
                            tran.Commit();

                            dtgetOver.Rows.Add("1");
                        }
                    }
                    catch (Exception ex)
                    {
                        write_info_logfile("Error UserProfile 1: " + ex.Message);
                        tran.Rollback();
                        // Failures inside the transaction are reported through the result row, not
                        // as an exception to the client.
                        dtgetOver.Rows.Add("-1");
                    }
                    finally
                    {
                        if (conn.State == ConnectionState.Open)
                        {
                            conn.Close();
                        }
                    }
                }


                // Cr.DtCompress is shown only being called here, so the result's format is
                // whatever it produces.
                return Cr.DtCompress(dtgetOver);
            }
            catch (Exception Ex)
            {
                dtgetOver.Rows.Add("-1");
                write_info_logfile("Error UserProfile 2: " + Ex.Message);
                // This catch covers failures outside the transaction block, such as a failed
                // connection open, and reaches the client as a FaultException.
                throw new FaultException(Ex.Message);
            }
        }
        #endregion
        #region ViewUserProfile
        /// <summary>
        /// Returns the stored image bytes for a user from the "_doc" database.
        /// </summary>
        public byte[] ViewUserProfile(string USno, string GrpCode)
        {
            string strSql = "";

            try
            {
                // Database names cannot be parameters, so the group code goes through SqlName and
                // the user number is escaped inside quotes.
                strSql = "Select IDP_Img from `Gtask_" + SqlName(GrpCode) + "_doc`.task_userprofile where UserSno='" + MySqlHelper.EscapeString(USno ?? "") + "';";

                write_info_logfile(strSql);
                Object objview = DB_Access.ExecuteScalar(strSql, GrpCode + "_doc");




                // No row and a NULL image both return a zero-length array, so callers never
                // receive null from this path.
                if (objview == null || objview == DBNull.Value)
                {
                    return GetDefaultProfileImage();
                }

                // The cast throws if the column holds something other than binary data, and the
                // catch turns that into a FaultException.
                return (byte[])objview;
            }
            catch (Exception Ex)
            {
                write_info_logfile("Error view UserProfile 1: " + Ex.Message);
                throw new FaultException(Ex.Message);
            }
        }
        #endregion
        #region GetDefaultProfileImage
        /// <summary>
        /// Returns an empty byte array, which is the "no image" answer of ViewUserProfile.
        /// </summary>
        private byte[] GetDefaultProfileImage()
        {
            return new byte[0];
        }
        #endregion
        #region TaskDetails_PDF
        /// <summary>
        /// Returns the path string produced by Create_Pdf_new for the given task number and group.
        /// </summary>
        public string TaskDetails_PDF(string USno, string TaskNo, string TaskVersion, string GrpCode)
        {
            string Fpath = "";
            try
            {
                Fpath = Create_Pdf_new(TaskNo, GrpCode);

                return Fpath;
            }
            catch (Exception Ex)
            {
                write_info_logfile("Error view UserProfile 1: " + Ex.Message);
                throw new FaultException(Ex.Message);
            }
        }
        #endregion
        #region GetNotifyMeaage
        /// <summary>
        /// Returns one pending notification message for a device, or "NO RECORDS".
        /// </summary>
        public string GetNotifyMeaage(string StrDeviceID, string GrpCode)
        {
            string strSql = "   Select Message from tasknotify where ViewCount='1' And DeviceID='" + MySqlHelper.EscapeString(StrDeviceID ?? "") + "' ";
            // The pending rows are read before the update below clears them. Reversing the order
            // would always find nothing.
            DataTable notifyRows = DB_Access.ExecuteDataTable(strSql, GrpCode);
            string updatedoc = "Update tasknotify set ViewCount=0 where  DeviceID='" + MySqlHelper.EscapeString(StrDeviceID ?? "") + "' and ViewCount='1'; ";
            // Every pending row for the device is reset, not just the one returned. Rows after the
            // first are marked viewed without their message being sent back.
            DB_Access.ExecuteNonQuery(updatedoc, GrpCode);
            string PathFiles = "";
            if (notifyRows.Rows.Count > 0)
            {
                // Only the first message is returned. With no ORDER BY, which row comes first is
                // up to the database.
                PathFiles = notifyRows.Rows[0][0].ToString();
            }
            else
            {
                PathFiles = "NO RECORDS";
            }

            return PathFiles;
        }
        #endregion
        #region GetOTPMobNo
        /// <summary>
        /// Returns every row of taskmobno, mobile number and WhatsApp URL, as a compressed DataSet.
        /// </summary>
        public byte[] GetOTPMobNo(string value1, string GrpCode)
        {
            try
            {
                DataSet mobileNos = DB_Access.ExecuteDataSet(" Select MobileNo,WhatsappUrl from taskmobno ;", GrpCode);

                return Cr.DsCompress(mobileNos);
            }
            catch (Exception Ex)
            {
                throw new FaultException(Ex.Message);
            }
        }
        #endregion


        #region StringOperationContracts
        /// <summary>
        /// Appends "Suffix" to StringValue when BoolValue is true, otherwise returns the object
        /// unchanged. A null argument throws ArgumentNullException.
        /// </summary>
        public CompositeType GetDataUsingDataContract(CompositeType composite)
        {
            if (composite == null)
            {
                throw new ArgumentNullException("composite");
            }
            if (composite.BoolValue)
            {
                composite.StringValue += "Suffix";
            }
            return composite;
        }
        #endregion
        /// <summary>
        /// Writes each DataTable of the DataSet to its own worksheet, named after the table, and
        /// saves the workbook to filepath. Two tables with the same name would need two sheets with
        /// that name.
        /// </summary>
        public static void ExportDataSetToExcel(DataSet ds, string filepath)
        {
            // The workbook is disposed by the using block after SaveAs has written it.
            using (XLWorkbook wb = new XLWorkbook())
            {

                //loop through all tables in the dataset and add them to the workbook as worksheets.
                for (int i = 0; i < ds.Tables.Count; i++)
                {
                    //write the datatable as a worksheet in the workbook. the name of the worksheet is the table name.
                    wb.Worksheets.Add(ds.Tables[i], ds.Tables[i].TableName);
                }

                //center align everything
                wb.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;

                //make the column names bold to indicate that they are the column header
                wb.Style.Font.Bold = true;

                // save the worksheet as an excel 2007 compatible file.
                wb.SaveAs(filepath);
            }
        }

        #region Logfile
        #region write_info_logfileView
        /// <summary>
        /// Appends one timestamped line to a daily text file under C:\TaskViewLog. For example, it
        /// writes "DateTime : dd-MM-yyyy HH:mm:ss - text" into LogFile&lt;dd-MM-yyyy&gt;.Txt.
        /// </summary>
        private void write_info_logfileView(string strSQL)
        {
            string folderPath = "C:" + "\\TaskViewLog";
            // File.Exists returns false for a directory, so CreateDirectory runs on every call. It
            // does nothing when the folder already exists.
            if (!System.IO.File.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            // The date in the file name starts a new log file each day.
            string path = folderPath + "\\LogFile" + System.DateTime.Now.ToString("dd-MM-yyyy") + ".Txt";
            FileStream fst;
            StreamWriter sw;
            // New files are opened with OpenOrCreate, and existing files with Append, so earlier
            // lines are kept.
            if (!System.IO.File.Exists(path))
            {
                fst = new FileStream(path, FileMode.OpenOrCreate);
                sw = new StreamWriter(fst);
            }
            else
            {
                fst = new FileStream(path, FileMode.Append);
                sw = new StreamWriter(fst);
            }
            System.DateTime datetime = DateTime.Now;
            // The invariant culture keeps the timestamp separators fixed whatever the server's
            // regional settings.
            var strDateLine = datetime.ToString("dd-MM-yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            sw.WriteLine("DateTime : " + strDateLine + " - " + strSQL);
            sw.Close();
            fst.Close();
            return;
        }
        #endregion
        #region write_info_logfile_Update
        private void write_info_logfile_Update(string strSQL)
        {
            return;
        }
        #endregion
        #region write_info_logfile_v1
        private void write_info_logfile_v1(string strSQL)
        {
            return;
        }
        #endregion
        #region write_info_logfile_Otp
        /// <summary>
        /// Same daily-file logger as write_info_logfileView, but writing to C:\Error with the
        /// "LogFileotp" file name prefix.
        /// </summary>
        private void write_info_logfile_Otp(string strSQL)
        {
            string folderPath = "C:" + "\\Error";
            if (!System.IO.File.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            // One file per day, for example LogFileotp<dd-MM-yyyy>.Txt, with lines appended for
            // the rest of that day.
            string path = folderPath + "\\LogFileotp" + System.DateTime.Now.ToString("dd-MM-yyyy") + ".Txt";
            FileStream fst;
            StreamWriter sw;
            if (!System.IO.File.Exists(path))
            {
                fst = new FileStream(path, FileMode.OpenOrCreate);
                sw = new StreamWriter(fst);
            }
            else
            {
                fst = new FileStream(path, FileMode.Append);
                sw = new StreamWriter(fst);
            }
            System.DateTime datetime = DateTime.Now;
            var strDateLine = datetime.ToString("dd-MM-yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            sw.WriteLine("DateTime : " + strDateLine + " - " + strSQL);
            sw.Close();
            fst.Close();
            return;
        }
        #endregion

        #region Common write_info_logfile LATEST
        private void write_info_logfile(string strSQL)
        {
        }
        #endregion
        #region write_info_logfile_Emoji
        private void write_info_logfile_Emoji(string strSQL, string filename)
        {
        }
        #endregion
        #region
        private void write_info_logfile_filename(string strSQL, string filename)
        {
        }
        #endregion
        #region
        public static void write_info_logfilepdf(string strSQL)
        {
        }
        #endregion

        #region Logfile copy
        #region
        public static void write_info_logfile1(string strSQL)
        {
        }
        #endregion
        #endregion
        #endregion
    }
}
