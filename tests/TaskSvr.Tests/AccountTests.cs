/*
 * Exercises the account-related service operations against the seeded test group. Covers company
 * lookup by mobile number, sign-in and app-version recording, device binding and registration,
 * push-token rotation, password change, reset and the forgotten-password code flow, form lookup
 * lists, and sub-user and staff maintenance. Each test calls the service, decodes its compressed
 * answer with the Db helpers, and checks rows and flags directly in the database. The tests share
 * one group database and run one at a time, and several of them change the seeded users, so their
 * assertions rely on the state each one sets up itself.
 */
using System;
using System.Data;
using Xunit;
using static BackEnd.Tests.Db;

namespace BackEnd.Tests
{
    public class AccountTests
    {
        [Fact]
        public void CompanyLookupAndSignIn()
        {
            // The lookup goes by mobile number: the seeded mobile row ties this number to the test
            // company, whose code equals Grp.
            DataTable company = Table(Svc.GetGroupCode("9876500001", ""));
            Assert.Contains(company.Rows.Cast(), r => r["Code"].ToString() == Grp && r["Names"].ToString() == "Test Company");

            // An empty password and a wrong one both yield no rows at all rather than an error
            // row.
            Assert.Empty(Table(Svc.GetLogin("RAVI", "", "", "", Grp)).Rows);
            Assert.Empty(Table(Svc.GetLogin("RAVI", "abc124", "", "", Grp)).Rows);
            // A successful sign-in also records the app version passed in. Here user 2 moves from
            // the seeded "20" to "31", as the next lines check.
            DataTable login = Table(Svc.GetLogin("RAVI", "abc123", "31", "", Grp));
            Assert.Single(login.Rows);
            Assert.Equal("klm;<=", login.Rows[0]["PWD"]);
            Assert.Equal("127.0.0.1", login.Rows[0]["sip"]);
            Assert.Equal("31", Scalar("SELECT ApkVer FROM users WHERE Sno=2"));
            // The switch sign-in for user 3 gets an empty version and leaves its stored ApkVer at
            // the seeded "20".
            Assert.Equal("KUMAR", Table(Svc.GetLogin_Switch("KUMAR", "", "", Grp)).Rows[0]["Codes"]);
            Assert.Equal("20", Scalar("SELECT ApkVer FROM users WHERE Sno=3"));

            // LastLogin binds device "dev-ravi" to user 2. That is why the direct-login and
            // device-id lookups that follow find user 2 by device alone.
            Assert.Equal("1", First(Svc.LastLogin("2", "dev-ravi", Grp)));
            Assert.Equal("RAVI", Table(Svc.GetDirectLogin("dev-ravi", Grp)).Rows[0]["Codes"]);
            Assert.Equal("2", Table(Svc.GetDeviceID("dev-ravi", Grp)).Rows[0]["Sno"].ToString());
            Assert.Equal("Register Sucessfully", Table(Svc.Register("RAVI", "9876500002", "dev-ravi", Grp)).Rows[0]["Message"]);
            // A second registration for the same code and device, even with a different mobile,
            // answers -1 instead of the success message.
            Assert.Equal("-1", First(Svc.Register("RAVI", "1111111111", "dev-ravi", Grp)));
        }

        [Fact]
        public void DeviceSessionAndPushTokens()
        {
            // An OS value of "Unknown" is stored as an empty MuserOS rather than the literal text.
            Assert.Equal("1", First(Svc.LastLoginNew("3", "dev-k", "Unknown", Grp)));
            Assert.Equal("", Scalar("SELECT MuserOS FROM users WHERE Sno=3"));
            Assert.Equal("1", First(Svc.GetLogout("3", Grp)));
            // After logout the device no longer signs in directly, so logout clears the device
            // binding that LastLoginNew set.
            Assert.Equal(0, Table(Svc.GetDirectLogin("dev-k", Grp)).Rows.Count);

            Assert.True(Svc.Update_MsgNotify_ID("KUMAR", 3, "token-a", Grp) >= 1);
            Svc.Update_MsgNotify_ID_WithDevice("KUMAR", 3, "token-b", "phone-1", "android", Grp);
            DataRow u = Query("SELECT * FROM users WHERE Sno=3").Rows[0];
            // With a new device the previous token moves to MNID1. After "token-a" then "token-b",
            // the main token is "token-b", the backup is "token-a", and the device and OS are
            // stored.
            Assert.Equal(new[] { "token-b", "phone-1", "token-a", "android" }, new[] { u["MNID"], u["MobDeviceId"], u["MNID1"], u["MuserOS"] });
            // A second token from the same device replaces only MNID. MNID1 stays "token-a", as
            // the next two checks show.
            Svc.Update_MsgNotify_ID_WithDevice("KUMAR", 3, "token-c", "phone-1", "android", Grp);
            Assert.Equal("token-c", Scalar("SELECT MNID FROM users WHERE Sno=3"));
            Assert.Equal("token-a", Scalar("SELECT MNID1 FROM users WHERE Sno=3"));

            object fresh = Scalar("INSERT INTO users (Codes, Names) VALUES ('NEW', 'New'); SELECT LAST_INSERT_ID();");
            // For a fresh user each call pushes the current MNID down to MNID1. After old → new →
            // new2, MNID1 holds "token-new".
            foreach (string token in new[] { "token-old", "token-new", "token-new2" })
                Svc.Update_MsgNotify_ID("NEW", Convert.ToInt32(fresh), token, Grp);
            Assert.Equal("token-new", Scalar("SELECT MNID1 FROM users WHERE Sno=" + fresh));

            Assert.Equal("1", First(Svc.ResetMNID("3", Grp)));
            // CONCAT would return NULL if any column were NULL, so equality with "" shows all four
            // columns are reset to empty strings.
            Assert.Equal("", Scalar("SELECT CONCAT(MNID, MNID1, MobDeviceId, MobDeviceId1) FROM users WHERE Sno=3"));
        }

        [Fact]
        public void Passwords()
        {
            // The seeded PWD value is put back first, so this test does not depend on what the
            // sign-in tests left behind.
            Run("UPDATE Gtask_" + Grp + ".users SET PWD='klm;<=' WHERE Sno=3");
            // A wrong current password answers "3" and changes nothing. A matching one answers "1"
            // and stores the new value exactly as passed.
            Assert.Equal("3", First(Svc.ChangePWD("3", "wrong", "new", Grp)));
            Assert.Equal("1", First(Svc.ChangePWD("3", "klm;<=", "xyz", Grp)));
            Assert.Equal("xyz", Scalar("SELECT PWD FROM users WHERE Sno=3"));
            Run("UPDATE Gtask_" + Grp + ".users SET Resetflg=1 WHERE Sno=3");
            // Reset stores the given value and clears Resetflg to 0 in the same call.
            Assert.Equal("1", First(Svc.ResetPWD("3", "klm;<=", Grp)));
            Assert.Equal("klm;<=|0", Scalar("SELECT CONCAT(PWD, '|', Resetflg) FROM users WHERE Sno=3"));

            // Message rows are counted before and after, so the check holds even when earlier runs
            // left rows in today's queue table.
            long before = WhatsappRows("%for KUMAR%");
            DataTable sent = Table(Svc.ForgotPWD("KUMAR", Grp));
            Assert.Equal("1", sent.Rows[0]["Flag"].ToString());
            Assert.Equal(before + 1, WhatsappRows("%for KUMAR%"));
            int otp = Convert.ToInt32(Scalar("SELECT OTP FROM users WHERE Sno=3"));
            // An unknown user code answers Flag -1 and stores no code.
            Assert.Equal(-1, Convert.ToInt32(Table(Svc.ForgotPWD("NOBODY", Grp)).Rows[0]["Flag"]));

            DataTable right = Table(Svc.SendPWD("KUMAR", otp, Grp));
            Assert.Equal("abc123", right.Rows[0]["ErrMsg"]);
            // One wrong code answers the retry message. After two more wrong tries, three in all,
            // even the correct code is refused.
            Assert.Equal("Enter Correct OTP.", Table(Svc.SendPWD("KUMAR", otp + 1, Grp)).Rows[0]["ErrMsg"]);
            Svc.SendPWD("KUMAR", otp + 1, Grp);
            Svc.SendPWD("KUMAR", otp + 1, Grp);
            Assert.Equal("Enter Correct OTP.", Table(Svc.SendPWD("KUMAR", otp, Grp)).Rows[0]["ErrMsg"]);
        }

        [Fact]
        public void ListsForTheForms()
        {
            // With an empty argument the first table starts with the admin user. Tables 1 and 3
            // have fixed sizes from the seed data.
            DataSet data = Set(Svc.GetData("", Grp));
            Assert.Equal(new[] { "Admin" }, new[] { data.Tables[0].Rows[0]["FName"].ToString() });
            Assert.Equal(2, data.Tables[1].Rows.Count);
            Assert.Equal(6, data.Tables[3].Rows.Count);
            long active = Convert.ToInt64(Scalar("SELECT COUNT(DISTINCT Names) FROM users WHERE Status='Y'"));
            // With argument "1" the first table holds one row per distinct active user name, and
            // the versioned call returns the same count.
            Assert.Equal(active, Set(Svc.GetData("1", Grp)).Tables[0].Rows.Count);
            Assert.Equal(active, Set(Svc.GetData_V("1", "27", Grp)).Tables[0].Rows.Count);

            // User 2 is given a push token first, and then appears in GetUsers.
            Run("UPDATE Gtask_" + Grp + ".users SET MNID='tok' WHERE Sno=2");
            Assert.Contains(Set(Svc.GetUsers("", Grp)).Tables[0].Rows.Cast(), r => r["FName"].ToString() == "Ravi");
            // The shift name is built from the optype row: "General" with FrmTime and ToTime gives
            // "General (09:00 - 18:00)".
            Assert.Equal("General (09:00 - 18:00)", Table(Svc.Getshift(Grp)).Rows[0]["Names"]);
            Run("INSERT INTO Gtask_" + Grp + ".taskmobno (MobileNo, WhatsappUrl) VALUES ('9000000000', 'http://wa')");
            Assert.Equal("9000000000", Set(Svc.GetOTPMobNo("", Grp)).Tables[0].Rows[0]["MobileNo"]);

            Svc.CommonInsert_V("2", "Helper", "sub_users", "I", "", "", "", "27", Grp);
            Assert.Equal("Helper", Table(Svc.CommonLoadData_V("2", "sub_users", "M", "", "27", Grp)).Rows[0]["Names"]);
        }

        [Fact]
        public void SubUserAndUserAdmin()
        {
            // The plain and "_M" flag families are checked the same way: insert, duplicate insert,
            // rename through the matching update flag, delete, and then the row is gone.
            foreach (string f in new[] { "I", "I_M" })
            {
                string name = "Sub" + f;
                Assert.Equal("1", First(Svc.CommonInsert_V("1", name, "sub_users", f, "", "", "", "27", Grp)));
                Assert.Equal("User Name Already Found", First(Svc.CommonInsert_V("1", name, "sub_users", f, "", "", "", "27", Grp)));
                string sno = Scalar("SELECT Sno FROM sub_users WHERE Names='" + name + "'").ToString();
                Assert.Equal("1", First(Svc.CommonInsert_V("1", name + "2", "sub_users", f == "I" ? "U" : "U_M", sno, "", "", "27", Grp)));
                Assert.Equal(name + "2", Scalar("SELECT Names FROM sub_users WHERE Sno=" + sno));
                Assert.Equal("1", First(Svc.CommonInsert_V("1", "", "sub_users", f == "I" ? "D" : "D_M", sno, "", "", "27", Grp)));
                Assert.Null(Scalar("SELECT Sno FROM sub_users WHERE Sno=" + sno));
            }
            Svc.CommonInsert_V("1", "Other", "sub_users", "I", "", "", "", "27", Grp);
            string other = Scalar("SELECT Sno FROM sub_users WHERE Names='Other'").ToString();
            Svc.CommonInsert_V("1", "Taken", "sub_users", "I", "", "", "", "27", Grp);
            // Renaming one sub-user to a name another sub-user already holds is refused with the
            // same duplicate message as an insert.
            Assert.Equal("User Name Already Found", First(Svc.CommonInsert_V("1", "Taken", "sub_users", "U", other, "", "", "27", Grp)));
            // A task_master row that points at the sub-user is enough to block its delete.
            Run("INSERT INTO Gtask_" + Grp + ".task_master (TaskNo, Sub_Usersno) VALUES (900, " + other + ")");
            Assert.Equal("User Name Already Found In Task", First(Svc.CommonInsert_V("1", "", "sub_users", "D", other, "", "", "27", Grp)));

            Assert.Equal("1", First(Svc.CommonInsert_V("1", "Staff", "users", "I_S", "", "", "", "27", Grp)));
            DataTable taken = Table(Svc.CommonInsert_V("1", "Staff", "users", "I_S", "", "", "", "27", Grp));
            // A duplicate staff insert answers exactly one row holding the message, not an extra
            // result row.
            Assert.Equal("User Name Already Found|1", taken.Rows[0][0] + "|" + taken.Rows.Count);
            string staff = Scalar("SELECT Sno FROM users WHERE Names='Staff'").ToString();
            Assert.Equal("User Name Already Found", First(Svc.CommonInsert_V("1", "Ravi", "users", "U_S", staff, "", "", "27", Grp)));
            Assert.Equal("1", First(Svc.CommonInsert_V("1", "Staff2", "users", "U_S", staff, "", "", "27", Grp)));
            NewTask("2");
            // User 2 now has a task assigned, so deleting it with D_S is refused. The new staff
            // user has none and is deleted.
            Assert.Equal("User Name Already Found In Task", First(Svc.CommonInsert_V("1", "", "users", "D_S", "2", "", "", "27", Grp)));
            Assert.Equal("1", First(Svc.CommonInsert_V("1", "", "users", "D_S", staff, "", "", "27", Grp)));
            Assert.Null(Scalar("SELECT Sno FROM users WHERE Sno=" + staff));
        }
    }

    /// <summary>
    /// Lets the tests use LINQ-style predicates on DataRowCollection without importing System.Linq
    /// in the account tests.
    /// </summary>
    static class RowsExtension
    {
        public static System.Collections.Generic.IEnumerable<DataRow> Cast(this DataRowCollection rows) => System.Linq.Enumerable.Cast<DataRow>(rows);
    }
}
