/*
 * Builds and exposes the shared database fixture for the service tests. The static constructor
 * runs the main schema script once, then recreates two groups from the group script, seeding
 * users, a company, a mobile number and storage settings. Helpers run raw scripts through a
 * server-level connection, query the test group, decode the service's compressed byte answers into
 * tables, count today's queued message rows, and create tasks through the real insert operation.
 * Test parallelisation is turned off for the assembly because every test shares this one group and
 * one service instance.
 */
using System;
using System.Data;
using System.IO;
using MySql.Data.MySqlClient;
using Task1.App_Codes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BackEnd.Tests
{
    // A group of databases made from src/Database for the tests, with a few users.
    public static class Db
    {
        public const string Grp = "9001";
        /// <summary>
        /// One service instance is shared by every test, so any instance state it keeps carries
        /// over between tests.
        /// </summary>
        public static readonly TaskSvr.Task Svc = new TaskSvr.Task();
        public static readonly Cryption Cr = new Cryption();
        public static string Today => DateTime.Today.ToString("yyyy-MM-dd");

        /// <summary>
        /// Runs once, before the first use of any Db member, so every test class finds the schema
        /// and both groups already built.
        /// </summary>
        static Db()
        {
            Run(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "main.sql")));
            MakeGroup(Grp);
            MakeGroup("kk");
        }

        // The group's databases made anew from group.sql, with three users, a company row and the S3 settings.
        static void MakeGroup(string grp)
        {
            // Dropping the main, document and log databases first lets group.sql start from
            // nothing on every test run.
            Run("DROP DATABASE IF EXISTS Gtask_" + grp + "; DROP DATABASE IF EXISTS Gtask_" + grp + "_doc; DROP DATABASE IF EXISTS Gtask_log_" + grp + ";");
            // The group script contains the placeholder GRP, which is replaced by the group code,
            // so one script yields Gtask_9001 and Gtask_kk.
            Run(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "group.sql")).Replace("GRP", grp));
            // Company and mobile rows for this code are removed before they are inserted again, so
            // repeated runs do not pile up duplicate companies in the shared main database.
            Run("USE Gtask_main; DELETE FROM mob_users WHERE CompanySno IN (SELECT Sno FROM company WHERE Code='" + grp + "'); DELETE FROM company WHERE Code='" + grp + "';" +
                "INSERT INTO company (Code, Names, UserMode, OptionsNoNeed, Whatsappflag) VALUES ('" + grp + "', 'Test Company', 'M', '', 'Y');" +
                "INSERT INTO mob_users (CompanySno, Mobile) VALUES (LAST_INSERT_ID(), '9876500001');" +
                "USE Gtask_" + grp + ";" +
                "INSERT INTO users (Sno, Codes, Names, SName, PWD, UType, Status, Mobile, EMail, TaskUserType, ApkVer) VALUES" +
                " (1, 'ADMIN', 'Admin', 'ADM', 'klm;<=', 4, 'Y', '9876500001', 'admin@example.com', 1, '20')," +
                " (2, 'RAVI', 'Ravi', 'RAV', 'klm;<=', 3, 'Y', '9876500002', 'ravi@example.com', 1, '20')," +
                " (3, 'KUMAR', 'Kumar', 'KUM', 'klm;<=', 3, 'Y', '9876500003', 'kumar@example.com', 2, '20');" +
                "INSERT INTO sip (sip) VALUES ('127.0.0.1'); INSERT INTO userdetails (MasterSno, T_UserType) VALUES (1, 1);" +
                "INSERT INTO taskcategory (Codes, Names) VALUES ('GEN', 'General'), ('ACC', 'Accounts');" +
                "INSERT INTO optype (Names, FrmTime, ToTime) VALUES ('General', '09:00', '18:00');" +
                "INSERT INTO gms_noc (FrmName, ClmName, Value) VALUES ('S3', 'AccessKey', 'test-access'), ('S3', 'SecretKey', 'test-secret'), ('S3', 'BucketName', 'test-bucket');");
        }

        public static void Run(string sql)
        {
            // MySqlScript runs multi-statement text split on its delimiters. That is why one
            // string can hold several USE, DROP and INSERT statements.
            using (var conn = new MySqlConnection(DB_Access.GetCon("mysql")))
                new MySqlScript(conn, sql).Execute();
        }

        /// <summary>
        /// These go through the service's own data access for group Grp, so they see the same
        /// database the service writes to.
        /// </summary>
        public static object Scalar(string sql) => DB_Access.ExecuteScalar(sql, Grp);
        public static DataTable Query(string sql) => DB_Access.ExecuteDataTable(sql, Grp);
        /// <summary>
        /// Service operations answer with a compressed DataSet. These helpers decompress it and
        /// take the first table, or the first cell of its first row.
        /// </summary>
        public static DataTable Table(byte[] answer) => Cr.Decompress(answer).Tables[0];
        public static DataSet Set(byte[] answer) => Cr.Decompress(answer);
        public static string First(byte[] answer) => Convert.ToString(Table(answer).Rows[0][0]);
        public static long WhatsappRows(string like) =>
            Convert.ToInt64(Scalar("SELECT COUNT(*) FROM Whatsapp.ws_" + DateTime.Now.ToString("ddMMyy") + " WHERE MSG LIKE '" + like + "' OR V1 LIKE '" + like + "'"));

        // A new task from user `from` to the given users (#-separated), through InsertTaskNew_V; answers its TaskNo.
        public static string NewTask(string users = "2", string targets = null, string sub = "Sub", string reminder = "", string from = "1", string grp = Grp, byte[] image = null)
        {
            // One target date per user is built by splitting on "#". For example "2#3" gives two
            // copies of today's date joined with "#".
            targets = targets ?? string.Join("#", Array.ConvertAll(users.Split('#'), u => Today));
            string remarks = string.Join("#", Array.ConvertAll(users.Split('#'), u => "do it"));
            return First(Svc.InsertTaskNew_V(from, Today, Today, sub, "Task body", reminder, "", users, targets, remarks, "dev", image, "0", "27", grp));
        }
    }
}
