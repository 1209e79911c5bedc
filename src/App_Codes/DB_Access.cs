/*
 * Runs SQL text or stored procedures against MySQL databases chosen by name, on a fresh connection
 * each call. Every method passes "Gtask_" plus the name to GetCon, opens the connection and starts
 * a transaction, even for reads. It then commits on success, rolls back on error and closes the
 * connection in finally. The methods differ in how they report failure. ExecuteNonQuery and
 * ExecuteScalar_str turn query errors into -1 or "-1". The DataTable, DataSet and object variants
 * rethrow them as a plain Exception carrying only the message.
 */
using System;
using System.Data;
using System.Configuration;
using MySql.Data;
using MySql.Data.MySqlClient;


namespace Task1.App_Codes
{
    public class DB_Access
    {
        #region ExecuteNonQuery

        public static int ExecuteNonQuery(string Qry, string DB_Name)
        {

            MySqlConnection conn = new MySqlConnection(GetCon("Gtask_" + DB_Name));
            using (conn)
            {
                conn.Open();
                // Open and BeginTransaction run before the try, so a connection failure throws
                // straight to the caller instead of becoming -1.
                MySqlTransaction tran = conn.BeginTransaction();

                int rowsAffected = -1;

                if (conn == null)
                    throw new ArgumentNullException("Connection Problem By Fabrikam");

                try
                {
                    MySqlCommand cmdUpdate = new MySqlCommand(Qry, conn);
                    cmdUpdate.CommandType = CommandType.Text;
                    cmdUpdate.Transaction = tran;
                    // A timeout of 0 removes the time limit, so a long statement blocks the caller
                    // until the server finishes.
                    cmdUpdate.CommandTimeout = 0;
                    rowsAffected = cmdUpdate.ExecuteNonQuery();

                    tran.Commit();
                }
                catch (Exception ex)
                {
                    // Query errors are rolled back and reported as -1 instead of being thrown. The
                    // finally block still closes the connection before that value is returned.
                    tran.Rollback();
                    return -1;
                }
                finally
                {
                    if (conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }
                }

                return rowsAffected;
            }
        }
        #endregion

        #region ExecuteDataTable
        public static DataTable ExecuteDataTable(string Qry, string DB_Name)
        {
            DataTable DTable = new DataTable();

            MySqlConnection conn = new MySqlConnection(GetCon("Gtask_" + DB_Name));
            using (conn)
            {
                conn.Open();
                MySqlTransaction tran = conn.BeginTransaction();

                try
                {
                    if (conn == null)
                        throw new ArgumentNullException("Connection Problem By Fabrikam");

                    MySqlDataAdapter myAdapter = new MySqlDataAdapter(Qry, conn);
                    myAdapter.SelectCommand.CommandTimeout = 0;
                    myAdapter.SelectCommand.Transaction = tran;
                    myAdapter.SelectCommand.CommandType = CommandType.Text;
                    myAdapter.Fill(DTable);

                    tran.Commit();
                }
                catch (Exception ex)
                {
                    tran.Rollback();
                    // Wrapping in a new Exception keeps the message but drops the original type,
                    // such as MySqlException, along with its stack trace. Callers can therefore
                    // only catch Exception.
                    throw new Exception(ex.Message);
                }
                finally
                {
                    if (conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }
                }
                // Each table returned from here is named Tbl1, whatever it was selected from.
                DTable.TableName = "Tbl1";
                return DTable;
            }
        }
        #endregion

        #region ExecuteDataTable using parameters
        public static DataTable ExecuteDataTable(string Qry, string DB_Name, params IDataParameter[] procParams)
        {
            DataTable DTable = new DataTable();

            MySqlDataAdapter cmd;
            MySqlConnection conn = new MySqlConnection(GetCon("Gtask_" + DB_Name));
            using (conn)
            {
                conn.Open();
                MySqlTransaction tran = conn.BeginTransaction();

                try
                {
                    if (conn == null)
                        throw new ArgumentNullException("Connection Problem By Fabrikam");
                    cmd = new MySqlDataAdapter(Qry, conn);
                    cmd.SelectCommand.CommandTimeout = 0;
                    cmd.SelectCommand.Transaction = tran;
                    // Qry is treated as a stored procedure name, not SQL text. Parameters are
                    // attached in array order, for example as built by RTFunction.GetParameters.
                    cmd.SelectCommand.CommandType = CommandType.StoredProcedure;
                    for (int i = 0; i < procParams.Length; i++)
                    {
                        cmd.SelectCommand.Parameters.Add(procParams[i]);
                    }
                    cmd.Fill(DTable);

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
                DTable.TableName = "Tbl1";
                return DTable;
            }
        }
        #endregion

        #region ExecuteDataSet

        public static DataSet ExecuteDataSet(string Qry, string DB_Name)
        {
            DataSet DTable = new DataSet();

            MySqlConnection conn = new MySqlConnection(GetCon("Gtask_" + DB_Name));
            using (conn)
            {
                conn.Open();
                MySqlTransaction tran = conn.BeginTransaction();

                try
                {
                    if (conn == null)
                        throw new ArgumentNullException("Connection Problem By Fabrikam");

                    MySqlDataAdapter myAdapter = new MySqlDataAdapter(Qry, conn);
                    myAdapter.SelectCommand.CommandTimeout = 0;
                    myAdapter.SelectCommand.Transaction = tran;
                    myAdapter.SelectCommand.CommandType = CommandType.Text;
                    // Fill adds one table per result set, named Table, Table1, Table2 and so on,
                    // so a multi-statement query returns several tables.
                    myAdapter.Fill(DTable);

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
                return DTable;
            }
        }
        #endregion

        #region ExecuteDataSet using Param

        public static DataSet ExecuteDataSet(string Qry, string DB_Name, params IDataParameter[] procParams)
        {
            DataSet DTable = new DataSet();

            MySqlDataAdapter cmd;

            MySqlConnection conn = new MySqlConnection(GetCon("Gtask_" + DB_Name));
            using (conn)
            {
                conn.Open();
                MySqlTransaction tran = conn.BeginTransaction();

                try
                {
                    if (conn == null)
                        throw new ArgumentNullException("Connection Problem By Fabrikam");

                    cmd = new MySqlDataAdapter(Qry, conn);
                    cmd.SelectCommand.CommandTimeout = 0;

                    cmd.SelectCommand.CommandType = CommandType.StoredProcedure;
                    for (int i = 0; i < procParams.Length; i++)
                    {
                        cmd.SelectCommand.Parameters.Add(procParams[i]);
                    }
                    cmd.SelectCommand.Transaction = tran;
                    // Result sets are named from "Tables": the first is Tables, then Tables1, then
                    // Tables2.
                    cmd.Fill(DTable, "Tables");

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
                return DTable;
            }
        }
        #endregion

        #region ExecuteScalar
        public static object ExecuteScalar(string Qry, string DB_Name)
        {

            object result = "-1";

            MySqlConnection conn = new MySqlConnection(GetCon("Gtask_" + DB_Name));
            using (conn)
            {
                conn.Open();
                MySqlTransaction tran = conn.BeginTransaction();

                try
                {
                    if (conn == null)
                        throw new ArgumentNullException("Connection Problem By Fabrikam");

                    MySqlCommand cmdSelect = new MySqlCommand(Qry, conn);
                    cmdSelect.CommandType = CommandType.Text;
                    cmdSelect.CommandTimeout = 0;
                    cmdSelect.Transaction = tran;
                    // The first column of the first row is returned unchanged. It is null when no
                    // row comes back and DBNull.Value for a SQL NULL.
                    result = cmdSelect.ExecuteScalar();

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
                return result;
            }
        }


        #endregion



        #region ExecuteScalar_str
        public static string ExecuteScalar_str(string Qry, string DB_Name)
        {

            string result = "-1";

            MySqlConnection conn = new MySqlConnection(GetCon("Gtask_" + DB_Name));
            using (conn)
            {
                conn.Open();
                MySqlTransaction tran = conn.BeginTransaction();

                try
                {
                    if (conn == null)
                        throw new ArgumentNullException("Connection Problem By Fabrikam");

                    MySqlCommand cmdSelect = new MySqlCommand(Qry, conn);
                    cmdSelect.CommandType = CommandType.Text;
                    cmdSelect.CommandTimeout = 0;
                    cmdSelect.Transaction = tran;
                    // Convert.ToString turns both null and DBNull into "". So "" means no value,
                    // while "-1" comes from the catch after a failure.
                    result = Convert.ToString(cmdSelect.ExecuteScalar());

                    tran.Commit();
                }
                catch (Exception ex)
                {
                    tran.Rollback();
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


        #endregion

        public static string GetCon(string DB_Name)
        {
            // The catalog is trimmed and upper-cased, so ExecuteNonQuery(q, "moblot") uses
            // GTASK_MOBLOT. Server and Port come from appSettings. With pooling=false every open
            // makes a new physical connection. Allow User Variables=True lets queries use MySQL
            // @variables without the driver treating them as missing parameters.
            return "Initial Catalog =" + DB_Name.Trim().ToUpper() + ";" + "Data Source=" + ConfigurationManager.AppSettings["Server"] + ";user ID=MyUser; pwd = <DB_PASSWORD>; Port=" + ConfigurationManager.AppSettings["Port"] + "; Allow User Variables=True;pooling=false;";
        }

    }
}
