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
        public static readonly TaskSvr.Task Svc = new TaskSvr.Task();
        public static readonly Cryption Cr = new Cryption();
        public static string Today => DateTime.Today.ToString("yyyy-MM-dd");

        static Db()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database");
            Run("DROP DATABASE IF EXISTS Gtask_" + Grp + "; DROP DATABASE IF EXISTS Gtask_" + Grp + "_doc; DROP DATABASE IF EXISTS Gtask_log_" + Grp + ";");
            Run(File.ReadAllText(Path.Combine(dir, "main.sql")));
            Run(File.ReadAllText(Path.Combine(dir, "group.sql")).Replace("GRP", Grp));
            Run("USE Gtask_main; DELETE FROM mob_users WHERE CompanySno IN (SELECT Sno FROM company WHERE Code='" + Grp + "'); DELETE FROM company WHERE Code='" + Grp + "';" +
                "INSERT INTO company (Code, Names, UserMode, OptionsNoNeed, Whatsappflag) VALUES ('" + Grp + "', 'Test Company', 'M', '', 'Y');" +
                "INSERT INTO mob_users (CompanySno, Mobile) VALUES (LAST_INSERT_ID(), '9876500001');" +
                "USE Gtask_" + Grp + ";" +
                "INSERT INTO users (Sno, Codes, Names, SName, PWD, UType, Status, Mobile, EMail, TaskUserType, ApkVer) VALUES" +
                " (1, 'ADMIN', 'Admin', 'ADM', 'klm;<=', 4, 'Y', '9876500001', 'admin@example.com', 1, '20')," +
                " (2, 'RAVI', 'Ravi', 'RAV', 'klm;<=', 3, 'Y', '9876500002', 'ravi@example.com', 1, '20')," +
                " (3, 'KUMAR', 'Kumar', 'KUM', 'klm;<=', 3, 'Y', '9876500003', 'kumar@example.com', 2, '20');" +
                "INSERT INTO sip (sip) VALUES ('127.0.0.1'); INSERT INTO userdetails (MasterSno, T_UserType) VALUES (1, 1);" +
                "INSERT INTO taskcategory (Codes, Names) VALUES ('GEN', 'General'), ('ACC', 'Accounts');" +
                "INSERT INTO optype (Names, FrmTime, ToTime) VALUES ('General', '09:00', '18:00');");
        }

        public static void Run(string sql)
        {
            using (var conn = new MySqlConnection(DB_Access.GetCon("mysql")))
                new MySqlScript(conn, sql).Execute();
        }

        public static object Scalar(string sql) => DB_Access.ExecuteScalar(sql, Grp);
        public static DataTable Query(string sql) => DB_Access.ExecuteDataTable(sql, Grp);
        public static DataTable Table(byte[] answer) => Cr.Decompress(answer).Tables[0];
        public static DataSet Set(byte[] answer) => Cr.Decompress(answer);
        public static string First(byte[] answer) => Convert.ToString(Table(answer).Rows[0][0]);
        public static long WhatsappRows(string like) =>
            Convert.ToInt64(Scalar("SELECT COUNT(*) FROM Whatsapp.ws_" + DateTime.Now.ToString("ddMMyy") + " WHERE MSG LIKE '" + like + "' OR V1 LIKE '" + like + "'"));

        // A new task from user `from` to the given users (#-separated), through InsertTaskNew_V; answers its TaskNo.
        public static string NewTask(string users = "2", string targets = null, string sub = "Sub", string reminder = "", string from = "1")
        {
            targets = targets ?? string.Join("#", Array.ConvertAll(users.Split('#'), u => Today));
            string remarks = string.Join("#", Array.ConvertAll(users.Split('#'), u => "do it"));
            return First(Svc.InsertTaskNew_V(from, Today, Today, sub, "Task body", reminder, "", users, targets, remarks, "dev", null, "0", "27", Grp));
        }
    }
}
