/*
 * Packs and unpacks data, encrypts strings under a passphrase, exports tables to CSV, appends to a
 * text log and sends SMS messages through HTTP gateways. DataSet and DataTable values are written
 * as XML that carries its own schema, then gzipped; plain byte arrays use raw deflate instead.
 * Each packing method has its own reverse, and data must go back through that partner, because
 * gzip and raw deflate output cannot be read by each other's decoder. Encrypt and Decrypt share no
 * state except the salt, IV, iteration and key-size constants, which both must keep identical.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Net;
using System.IO;
using System.IO.Compression;
using System.Data;

namespace Task1.App_Codes
{
    public class Cryption
    {
        //byte[] array
        public byte[] DsCompress(DataSet DsCom)
        {
            // ToArray is read only after the using block, because disposing the GZipStream writes
            // the final compressed block and trailer. Disposing also closes ms, but ToArray still
            // works on a closed MemoryStream.
            MemoryStream ms = new MemoryStream();
            byte[] result;
            using (GZipStream gZipStream = new GZipStream(ms, CompressionMode.Compress))
            {
                // WriteSchema puts the table definitions ahead of the rows, which Decompress needs
                // when it reads with XmlReadMode.ReadSchema.
                DsCom.WriteXml(gZipStream, XmlWriteMode.WriteSchema);
            }
            result = ms.ToArray();
            ms.Close();
            return result;
        }
        //byte[] array
        public byte[] DtCompress(DataTable DtCom)
        {
            MemoryStream ms = new MemoryStream();
            byte[] result;
            using (GZipStream gZipStream = new GZipStream(ms, CompressionMode.Compress))
            {
                DtCom.WriteXml(gZipStream, XmlWriteMode.WriteSchema);
            }
            result = ms.ToArray();
            ms.Close();
            return result;
        }
        //convert-datableset
        public DataSet Decompress(byte[] data)
        {
            MemoryStream stream = new MemoryStream(data);
            GZipStream gZipStream = new GZipStream(stream, CompressionMode.Decompress);
            DataSet df = new DataSet();
            df.ReadXml(gZipStream, XmlReadMode.ReadSchema);
            gZipStream.Close();
            stream.Close();

            return df;
        }

        public DataTable DtDecompress(byte[] data)
        {
            // The table is created before the try, so a table still comes back when decompression
            // or parsing fails, with no exception to show that anything went wrong.
            DataTable df = new DataTable();
            try
            {
                MemoryStream stream = new MemoryStream(data);
                GZipStream gZipStream = new GZipStream(stream, CompressionMode.Decompress);
                df.ReadXml(gZipStream);
                gZipStream.Close();
                stream.Close();
            }
            catch { }
            return df;
        }
        
        public byte[] BY_Compress(byte[] data) 
        {
            // This is raw deflate, with no gzip header or checksum, so in this class only
            // BY_Decompress reads it back. The array is taken after disposal because the last
            // deflate block is written then.
            MemoryStream output = new MemoryStream();
            using (DeflateStream dstream = new DeflateStream(output, CompressionLevel.Optimal))
            {
                dstream.Write(data, 0, data.Length);
            }
            return output.ToArray();
        }

        public byte[] BY_Decompress(byte[] data) 
        {
            MemoryStream input = new MemoryStream(data);
            MemoryStream output = new MemoryStream();
            using (DeflateStream dstream = new DeflateStream(input, CompressionMode.Decompress))
            {
                dstream.CopyTo(output);
            }
            return output.ToArray();
        }

        // each encryption draws its own salt and IV, written before the cipher text
        private const int saltsize = 16;
        private const int ivsize = 16;
        /// <summary>
        /// These are PBKDF2 rounds. Changing the count changes every derived key, so cipher texts
        /// made before the change would no longer decrypt.
        /// </summary>
        private const int iterations = 100000;

        private const int keysize = 256;

        //encrypt
        public string Encrypt(string plainText, string passPhrase)
        {
            // The output is Base64 of the 16-byte salt, the 16-byte IV, then CBC cipher text with
            // PKCS7 padding. For example, a 5-byte plaintext pads to one 16-byte block, giving 16
            // + 16 + 16 = 48 bytes and 64 Base64 characters. An empty string still produces a full
            // padding block, so it also gives 48 bytes.
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            byte[] saltBytes = new byte[saltsize], initVectorBytes = new byte[ivsize];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(saltBytes);
                rng.GetBytes(initVectorBytes);
            }
            using (Rfc2898DeriveBytes password = new Rfc2898DeriveBytes(passPhrase, saltBytes, iterations))
            {
                byte[] keyBytes = password.GetBytes(keysize / 8);
                using (RijndaelManaged symmetricKey = new RijndaelManaged())
                {
                    symmetricKey.Mode = CipherMode.CBC;
                    using (ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes))
                    {
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            // Salt and IV are written in clear ahead of the CryptoStream output,
                            // at the offsets 0 and 16 that Decrypt reads them from.
                            memoryStream.Write(saltBytes, 0, saltsize);
                            memoryStream.Write(initVectorBytes, 0, ivsize);
                            using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                            {
                                cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                                cryptoStream.FlushFinalBlock();
                                return Convert.ToBase64String(memoryStream.ToArray());
                            }
                        }
                    }
                }
            }
        }

        //decrypt
        public string Decrypt(string cipherText, string passPhrase)
        {
            try
            {
                // This reverses Encrypt: the first 16 bytes are the salt and the next 16 the IV.
                // The key is derived again with the same iteration count, and only the bytes from
                // offset 32 onward are decrypted.
                byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
                byte[] saltBytes = cipherTextBytes.Take(saltsize).ToArray(), initVectorBytes = cipherTextBytes.Skip(saltsize).Take(ivsize).ToArray();
                using (Rfc2898DeriveBytes password = new Rfc2898DeriveBytes(passPhrase, saltBytes, iterations))
                {
                    byte[] keyBytes = password.GetBytes(keysize / 8);
                    using (RijndaelManaged symmetricKey = new RijndaelManaged())
                    {
                        symmetricKey.Mode = CipherMode.CBC;
                        using (ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes))
                        {
                            // Input shorter than 32 bytes gives a negative count here and throws.
                            // That case, bad Base64 and a wrong passphrase (which normally fails
                            // the padding check) all end in the catch.
                            using (MemoryStream memoryStream = new MemoryStream(cipherTextBytes, saltsize + ivsize, cipherTextBytes.Length - saltsize - ivsize))
                            {
                                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                                {
                                    MemoryStream plainTextBytes = new MemoryStream();
                                    cryptoStream.CopyTo(plainTextBytes);
                                    return Encoding.UTF8.GetString(plainTextBytes.ToArray());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An empty string is also the real result for an encrypted empty string, so a
                // caller cannot tell a failure from that case by the value alone.
                return "";
            }
        }

        //CSV CONVERT
        public void ToCSV(DataTable dt, string Path)
        {
            if (!Directory.Exists(System.IO.Path.GetDirectoryName(Path)))
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
            }

            if (File.Exists(Path))
            {
                File.Delete(Path);
                
            }
            var sb = new StringBuilder();
            var headers = dt.Columns.Cast<DataColumn>();
            // a field with a comma, quote or line break goes in quotes, its quotes doubled
            Func<string, string> csvField = f => f.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? f : "\"" + f.Replace("\"", "\"\"") + "\"";
            // The header goes through the same quoting as the data. A field such as say "hi" is
            // written as "say ""hi""", and a column named a,b is written as "a,b".
            sb.AppendLine(string.Join(",", headers.Select(column => csvField(column.ColumnName))));
            foreach (DataRow row in dt.Rows)
            {
                // ItemArray keeps column order, so each row lines up with the header. DBNull
                // becomes an empty field. Numbers and dates use the current culture, so 1,5 under
                // a comma-decimal culture gets quoted.
                var fields = row.ItemArray.Select(
                    field =>
                       csvField(field.ToString()));
                sb.AppendLine(string.Join(",", fields));
            }
            
            // The file is built fully in memory and written once. Every line, the last one
            // included, ends with Environment.NewLine.
            File.WriteAllText(Path, sb.ToString());

        }

        
        //Error Trace
        public static void writeLogFile(string x)
        {
            // Each call appends one line and keeps earlier entries. The folder must already exist,
            // because only the file is created here.
            string filePath = @"C://test//LoginLogFile.txt";
            if (!File.Exists(filePath))
            {
                // Create a file to write to.
                File.Create(filePath).Dispose();
                
            }
            StreamWriter sw = new StreamWriter(filePath, true);
            sw.WriteLine(x);
            sw.Close();
        }


        public static void ServiceLog(string UserSno,string ServiceName, string Remarks)
        {
       
        }

        //Urlpost Method
        public static bool SendOTP_FPWD_URL(string CID, string PH_MNo, string UOTP, string Flag, string key = "NO", string Urlpost = "")
        {
            string Strmsg;
            // Urlpost is a template. @number@ is replaced first and @Strmsg@ afterwards, so a
            // literal @number@ inside the message stays as it is.
            Urlpost = Urlpost.Replace("@number@", PH_MNo);
            // Flag "R" selects the OTP wording and any other value the login-password wording. A
            // key other than "NO" or blank is trimmed and placed between the customer ID and the
            // warning.
            if (Flag == "R")
            {
                if (key == "NO" || key.Trim() == "")
                {
                    Strmsg = UOTP + " OTP For Your Customer ID - " + CID + ".(OTPs are SECRET,DO NOT Disclose it to anyone) - FABRIKAM LABS";
                }
                else
                {
                    Strmsg = UOTP + " OTP For Your Customer ID - " + CID + ". " + key.Trim() + " (OTPs are SECRET,DO NOT Disclose it to anyone) - FABRIKAM LABS";

                }
            }
            else
            {
                Strmsg = UOTP + " Login Password For Your Customer ID - " + CID + ".(DO NOT Disclose it to anyone) - FABRIKAM LABS";
            }
            Urlpost = Urlpost.Replace("@Strmsg@", Strmsg);
            using WebResponse response = WebRequest.Create(string.Format(Urlpost)).GetResponse();
            // The response body is never read, so true only means the request got a response. HTTP
            // errors throw WebException to the caller.
            return true;
        }


        public static bool SendOTP_FPWD(string CID, string PH_MNo, string UOTP, string Flag, string url)
        {
            string Strmsg;

            if (Flag == "R")
            {
                Strmsg = UOTP + " OTP For Your Customer ID - " + CID + ".(OTPs are SECRET,DO NOT Disclose it to anyone) - FABRIKAM LABS";
            }
            else
            {
                Strmsg = UOTP + " Login Password For Your Customer ID - " + CID + ".(DO NOT Disclose it to anyone) - FABRIKAM LABS";
            }

            // The prefix is 91, so 12345 becomes 9112345.
            string number = "91" + PH_MNo;

            url = "http://203.0.113.10/api/v3/sendsms/plain?user={0}&password={1}&sender={2}&SMSText={3}&GSM={4}&type=longsms";
            // The {3} slot takes the message with a space on each side, and {4} takes the literal
            // @number@, which the next statement swaps for the prefixed number.
            url = string.Format(url, "<SMS_USER>", "<SMS_PASSWORD>", "<SMS_SENDER>", " " + Strmsg + " ", "@number@");

            using WebResponse response = WebRequest.Create(string.Format(url).Replace("@number@", number)).GetResponse();

            return true;

        }


        public static string SendOTP(string CID, string name, string Code)
        {
            // The name argument supplies the phone digits. Unlike the other senders, this one
            // reads the reply: a body starting with S or 1 counts as sent, and anything else is
            // reported as an invalid number.
            string msg = Code + " Is OTP[One Time Password] For Your CID- " + CID + ".";

            string number = "91" + name;
            string response;
            using (WebResponse webResponse = WebRequest.Create(string.Format("http://gateway.web2sms.co.in/api/push?user=<SMS_USER>&pwd=<SMS_PASSWORD>&route=Transactional&sender=<SENDER_ID>&mobileno=" + number + "&text=" + msg).Replace("@number@", number)).GetResponse())
            using (StreamReader reader = new StreamReader(webResponse.GetResponseStream()))
            {
                response = reader.ReadToEnd();
            }
            if (response.StartsWith("S") || response.StartsWith("1"))
            {
                return "OTP Successfully Send To This Number: " + name + " ...";
            }
            else
            {
                return "Invalid Mobile Number";
            }
        }

        public static string SendTokenSms(string CID, string MobNO, string Token, string Qty)
        {
            try
            {
                // %0a is a percent-encoded line feed, so once the gateway decodes the query the
                // token, CID and quantity arrive on separate lines.
                string msg = "Token Number : " + Token + " %0a Your CID : " + CID + " %0a Qty : " + Qty + " ";
                string number = "91" + MobNO;
                var url = "http://203.0.113.10/api/v3/sendsms/plain?user={0}&password={1}&sender={2}&SMSText={3}&GSM={4}&type=longsms";
                url = String.Format(url, "<SMS_USER>", "<SMS_PASSWORD>", "<SMS_SENDER>", " " + msg + " ", "@number@");

                using WebResponse webResponse = WebRequest.Create(string.Format(url).Replace("@number@", number)).GetResponse();
                return "Token Successfully Send To This Number: " + MobNO + " ...";
            }
            catch (Exception ex)
            {
                // Failures come back as the exception message instead of being thrown, so callers
                // must compare the result with the success text.
                return ex.Message;
            }
        }
       

        /// <summary>
        /// This keeps at most maxLen characters, so ("abcdef", 4) gives "abcd". A null value throws
        /// on Length, and a negative maxLen throws from Substring.
        /// </summary>
        public static string RemoveExcessCharacters(string value, int maxLen)
        {
            if (value.Length <= maxLen)
                return value;
            else
                return value.Substring(0, maxLen);
        }
    }
}
