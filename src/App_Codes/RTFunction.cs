/*
 * Prepares arguments for DB_Access: it turns paired name and value arrays into MySQL parameters
 * and picks a database name from a date and an item code.
 */
using MySql.Data.MySqlClient;
using System;
using System.Data;
using System.Security.Cryptography;

namespace Task1.App_Codes
{
    public class RTFunction
    {
        public System.Data.IDataParameter[] GetParameters(string[] Prm, string[] Val)
        {
            System.Data.IDataParameter[] pr1 = new System.Data.IDataParameter[Prm.Length];

            for (int i = 0; i < Prm.Length; i++)
            {
                // Names and values are paired by index. A Val shorter than Prm throws, and extra
                // values are ignored.
                pr1[i] = new MySqlParameter(Prm[i], Val[i]);
            }
            return pr1;
        }

        public string GetDB(DateTime DDate, int Item) 
        {
            string dbname;
            if (Item == 1)
            {
                // ddMMyy adds six digits. Item codes other than 1, 2 and 3 all map to MOBLOT.
                dbname = "MRELOT_" + DDate.ToString("ddMMyy");
            }
            else if (Item == 2)
            {
                dbname = "DRELOT_" + DDate.ToString("ddMMyy");
            }
            else if (Item == 3)
            {
                dbname = "ERELOT_" + DDate.ToString("ddMMyy");
            }
            else
            {
                dbname = "MOBLOT";
            }

            return dbname;
        }
    }
}
