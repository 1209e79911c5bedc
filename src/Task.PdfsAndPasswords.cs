/*
 * Builds and mails an Excel report from a DataSet, ships query results and PDF files to callers as
 * byte arrays, derives a short time-based code from a numeric id, writes PDFs for task history and
 * notification lists, and sends push notifications to each listed user's devices. The report path
 * runs in a fixed order: lay out the sheets, save the file to disk, then mail it with
 * GenerateAutoMail. The code derivation chains SumDigits, DATOPPWDTIME, DATOPPWD and SCP. The PDF
 * methods create a dated folder, write the file there, and hand back either its bytes or a URL
 * built from the same folder and file name. Most public methods turn exceptions into
 * FaultException, a logged message, or a marker return value, rather than letting them escape.
 */
using System;
using System.Configuration;
using System.Data;
using System.Diagnostics.Tracing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.ServiceModel;
using System.Security.Cryptography;
using Google.Apis.Auth.OAuth2;
using ClosedXML.Excel;
using MySql.Data.MySqlClient;
using Task1.App_Codes;
using DataTable = System.Data.DataTable;
using System.Net.Http;
using System.Linq.Expressions;

namespace TaskSvr
{
    public partial class Task : ITask
    {
        /// <summary>
        /// Adds one worksheet per table in dsresult, each with the same fixed two-row header, then
        /// saves the workbook to Filenamesn and mails that file. Data rows start on row 3, below
        /// the header.
        /// </summary>
        public void GenerateExcel_PosReq(string mailID, DataSet dsresult, string strsheetname, string Subject, string Filenamesn ,string Mailflg,string GrpCode)
        {
            DataSet ds = dsresult;
            using (XLWorkbook wb = new XLWorkbook())
            {
                // Sheet names are matched to tables by position, so strsheetname needs at least as
                // many comma-separated names as ds has tables. Otherwise mystring[i] throws once i
                // passes the last name.
                string[] mystring = strsheetname.Split(',');
            
                for (int i = 0; i <= ds.Tables.Count - 1; i++)
                {
                    string sheetName = mystring[i];
                    var workSheet = wb.Worksheets.Add(sheetName);
                    //// Added Row 1 Headers
                    workSheet.Cell("A1").Value = "S.No";
                    workSheet.Cell("A1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    workSheet.Cell("A1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                    workSheet.Range("A1:A2").Merge();
                    workSheet.Cell("A1").Style.Alignment.WrapText = false;

                    workSheet.Cell("B1").Value = "Task";
                    workSheet.Cell("B1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    workSheet.Cell("B1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                    workSheet.Cell("B1").Style.Alignment.WrapText = false;
                    workSheet.Cell("B2").Value = "No";
                    workSheet.Cell("B2").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    workSheet.Cell("B2").Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                    workSheet.Cell("B2").Style.Alignment.WrapText = false;

                    workSheet.Cell("C1").Value = "Assigned";
                    workSheet.Cell("C1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    workSheet.Cell("C1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                    workSheet.Cell("C1").Style.Alignment.WrapText = false;
                    workSheet.Cell("C2").Value = "Person";
                    workSheet.Cell("C2").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    workSheet.Cell("C2").Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                    workSheet.Cell("C2").Style.Alignment.WrapText = false;

                    workSheet.Cell("D1").Value = "Task";
                    workSheet.Cell("D1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    workSheet.Cell("D1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                    workSheet.Range("D1:D2").Merge();
                    workSheet.Cell("D1").Style.Alignment.WrapText = false;

                    workSheet.Cell("E1").Value = "Current Status";
                    workSheet.Cell("E1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    workSheet.Cell("E1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                    workSheet.Range("E1:E2").Merge();
                    workSheet.Cell("E1").Style.Alignment.WrapText = false;
                    

                    workSheet.Cell("F1").Value = "Reason Pre Requiest (PREQ)";
                    workSheet.Cell("F1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    workSheet.Cell("F1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                    workSheet.Range("F1:F2").Merge();
                    workSheet.Cell("F1").Style.Alignment.WrapText = false;

                    workSheet.Cell("G1").Value = "Assigent";
                    workSheet.Cell("G1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    workSheet.Cell("G1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                    workSheet.Cell("G1").Style.Alignment.WrapText = false;
                    workSheet.Cell("H1").Value = "Old";
                    workSheet.Cell("H1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    workSheet.Cell("H1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                    workSheet.Cell("H1").Style.Alignment.WrapText = false;

                    workSheet.Cell("I1").Value = "New";
                    workSheet.Cell("I1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    workSheet.Cell("I1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                    workSheet.Cell("I1").Style.Alignment.WrapText = false;
                    workSheet.Cell("G2").Value = "Date";
                    workSheet.Cell("G2").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    workSheet.Cell("G2").Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                    // The single "Date" label is merged across G2:I2, so it sits under the three
                    // row-1 labels in G, H and I.
                    workSheet.Range("G2:I2").Merge();
                    workSheet.Cell("G2").Style.Alignment.WrapText = false;

                    workSheet.Cell("J1").Value = "PREQ";
                    workSheet.Cell("J1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    workSheet.Cell("J1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                    workSheet.Cell("J1").Style.Alignment.WrapText = false;
                    workSheet.Cell("J2").Value = "NOD";
                    workSheet.Cell("J2").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    workSheet.Cell("J2").Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                    workSheet.Cell("J2").Style.Alignment.WrapText = false;

                    // Column K gets no header. Together with N, it works as a narrow spacer
                    // between the three bordered blocks A–J, L–M and O–Q.
                    workSheet.Cell("L1").Value = "Total";
                    workSheet.Cell("L1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    workSheet.Cell("L1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                    workSheet.Cell("L1").Style.Alignment.WrapText = false;
                    workSheet.Cell("L2").Value = "NOD";
                    workSheet.Cell("L2").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    workSheet.Cell("L2").Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                    workSheet.Cell("L2").Style.Alignment.WrapText = false;

                    workSheet.Cell("M1").Value = "NOF Time";
                    workSheet.Cell("M1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    workSheet.Cell("M1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                    workSheet.Cell("M1").Style.Alignment.WrapText = false;
                    workSheet.Cell("M2").Value = "Postponed";
                    workSheet.Cell("M2").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    workSheet.Cell("M2").Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                    workSheet.Cell("M2").Style.Alignment.WrapText = false;

                    workSheet.Cell("O1").Value = "Type";
                    workSheet.Cell("O1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    workSheet.Cell("O1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                    workSheet.Range("O1:O2").Merge();
                    workSheet.Cell("O1").Style.Alignment.WrapText = false;

                    workSheet.Cell("P1").Value = "Status";
                    workSheet.Cell("P1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    workSheet.Cell("P1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                    workSheet.Range("P1:P2").Merge();
                    workSheet.Cell("P1").Style.Alignment.WrapText = false;

                    workSheet.Cell("Q1").Value = "Last Update";
                    workSheet.Cell("Q1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    workSheet.Cell("Q1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                    workSheet.Range("Q1:Q2").Merge();
                    workSheet.Cell("Q1").Style.Alignment.WrapText = false;

                    // Maps data column j to the letter columnheader[j]. Columns 0–9 land in A–J,
                    // 10–11 in L–M and 12–14 in O–Q, so K and N stay empty. A table with more than
                    // 25 columns runs past the end of this list.
                    string[] columnheader = "A,B,C,D,E,F,G,H,I,J,L,M,O,P,Q,R,S,T,I,V,W,X,Y,G,Z".Split(',');
                    // Each bordered block runs from row 1 down to the last data row. For example,
                    // 5 rows give "A1:J7": 2 header rows plus 5 data rows.
                    var range1 = "A1:J" + (ds.Tables[i].Rows.Count + 2).ToString();
                    var range2 = "L1:M" + (ds.Tables[i].Rows.Count + 2).ToString();
                    var range3 = "O1:Q" + (ds.Tables[i].Rows.Count + 2).ToString();

                    if (ds.Tables[i].Rows.Count > 0)
                    {
                        for (int c = 0; c <= ds.Tables[i].Rows.Count - 1; c++)
                        {
                            // Row c of the table goes to sheet row 3 + c, because rows 1 and 2
                            // hold the header.
                            int rowfilled = 3 + c;
                            for (int j = 0; j <= ds.Tables[i].Columns.Count - 1; j++)
                            {
                                string cellindex1 = (columnheader[j] + rowfilled.ToString()); // cell definer 

                                if (j == 6 || j == 7 || j == 8)
                                {
                                    workSheet.Cell(cellindex1).Value = "'" + ds.Tables[i].Rows[c][j].ToString().Trim(); // add cell values
                                }
                                else
                                {
                                    workSheet.Cell(cellindex1).Value = ds.Tables[i].Rows[c][j].ToString().Trim();
                                }
                            }
                        }
                    }

                    // Thin borders go on all four sides of every cell in the three blocks, header
                    // included. An empty table still gets borders on rows 1–2.
                    var r3 = workSheet.Range(range1);
                    r3.Style.Border.BottomBorder = XLBorderStyleValues.Thin;
                    r3.Style.Border.TopBorder = XLBorderStyleValues.Thin;
                    r3.Style.Border.RightBorder = XLBorderStyleValues.Thin;
                    r3.Style.Border.LeftBorder = XLBorderStyleValues.Thin;

                    var r4 = workSheet.Range(range2);
                    r4.Style.Border.BottomBorder = XLBorderStyleValues.Thin;
                    r4.Style.Border.TopBorder = XLBorderStyleValues.Thin;
                    r4.Style.Border.RightBorder = XLBorderStyleValues.Thin;
                    r4.Style.Border.LeftBorder = XLBorderStyleValues.Thin;

                    var r5 = workSheet.Range(range3);
                    r5.Style.Border.BottomBorder = XLBorderStyleValues.Thin;
                    r5.Style.Border.TopBorder = XLBorderStyleValues.Thin;
                    r5.Style.Border.RightBorder = XLBorderStyleValues.Thin;
                    r5.Style.Border.LeftBorder = XLBorderStyleValues.Thin;

                    // The header rows of each block get yellow fill, bold 12-point text and thin
                    // borders. This styling is applied after the borders above, so it is layered
                    // on top of them.
                    var range11 = "A1:J2";
                    var r1 = workSheet.Range(range11);
                    r1.Style.Border.BottomBorder = XLBorderStyleValues.Thin;
                    r1.Style.Border.TopBorder = XLBorderStyleValues.Thin;
                    r1.Style.Border.RightBorder = XLBorderStyleValues.Thin;
                    r1.Style.Fill.BackgroundColor = XLColor.Yellow;
                    r1.Style.Font.FontSize = 12;
                    r1.Style.Font.Bold = true;

                    var range22 = "L1:M2";
                    var r2 = workSheet.Range(range22);
                    r2.Style.Border.BottomBorder = XLBorderStyleValues.Thin;
                    r2.Style.Border.TopBorder = XLBorderStyleValues.Thin;
                    r2.Style.Border.RightBorder = XLBorderStyleValues.Thin;
                    r2.Style.Fill.BackgroundColor = XLColor.Yellow;
                    r2.Style.Font.FontSize = 12;
                    r2.Style.Font.Bold = true;

                    var range33 = "O1:Q2";
                    var r3s = workSheet.Range(range33);
                    r3s.Style.Border.BottomBorder = XLBorderStyleValues.Thin;
                    r3s.Style.Border.TopBorder = XLBorderStyleValues.Thin;
                    r3s.Style.Border.RightBorder = XLBorderStyleValues.Thin;
                    r3s.Style.Fill.BackgroundColor = XLColor.Yellow;
                    r3s.Style.Font.FontSize = 12;
                    r3s.Style.Font.Bold = true;

                    // Widths are first fitted to content, then fixed for selected columns. The
                    // fixed widths win because they are set afterwards.
                    workSheet.Columns().AdjustToContents();
                   
                    workSheet.Column(1).Width = 5.5;
                    workSheet.Column(4).Width = 50;
                    workSheet.Column(5).Width = 30;
                    workSheet.Column(6).Width = 30;

                    // Columns 11 (K) and 14 (N) are set to width 1 so they act as thin gaps
                    // between the bordered blocks.
                    workSheet.Column(11).Width = 1;
                    workSheet.Column(14).Width = 1;
                    workSheet.Column(13).Width = 11.5;
                    workSheet.Column(16).Width = 7;

                    workSheet.Column(1).Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
                    workSheet.Column(2).Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
                    workSheet.Column(10).Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
                    workSheet.Column(12).Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
                    workSheet.Column(13).Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;


                }


                // The file must exist on disk before GenerateAutoMail runs, because the mail is
                // given Filenamesn, not the workbook.
                wb.SaveAs(Filenamesn);
                wb.Dispose();
                string status = GenerateAutoMail(mailID, Subject, Filenamesn, GrpCode);
                // Any return value other than the exact string "Sucess" is written to the info
                // log. The method itself returns nothing either way.
                if (status != "Sucess")
                {
                    write_info_logfile(status);
                }
            }
        }        
        
        /// <summary>
        /// Runs StrQuery against the database chosen by GrpCode and returns the table passed
        /// through Cr.DtCompress. The type argument does not affect the result.
        /// </summary>
        public byte[] SelectDT(string type, string StrQuery,string GrpCode)
        {
            try
            {
                string Query = StrQuery.ToString();
                DataTable dt = DB_Access.ExecuteDataTable(Query, GrpCode);

                return Cr.DtCompress(dt);
            }
            catch (Exception ex)
            {
                // Any failure, in the query or in Cr.DtCompress, reaches the service caller as a
                // FaultException carrying only the original message.
                throw new FaultException(ex.Message);
            }
        }
        /// <summary>
        /// Shifts every character code down by 10, wrapping below zero by adding 256. For example,
        /// 'K' (75) becomes 'A' (65), and a code of 5 becomes 251.
        /// </summary>
        public static String UnScramble(String Text)
        {
            int iCounter, iAsciiValue;
            String strWord = "";
            for (iCounter = 0; iCounter < Text.Length; iCounter++)
            {
                iAsciiValue = Convert.ToInt16(Text.Substring(iCounter, 1).ToCharArray()[0]);
                iAsciiValue = iAsciiValue - 10;
                if (iAsciiValue < 0)
                    iAsciiValue = 256 + iAsciiValue;
                strWord = strWord + Convert.ToChar(iAsciiValue);
            }
            return strWord;
        }
        /// <summary>
        /// Returns a 4-character code built from CID, the current time (HHmm) and the current day
        /// and month (ddMM). The same CID gives a different code from one minute to the next.
        /// </summary>
        public string PasswordGeneration(int CID, string Type)
        {
             int iDigits = 0;
            int CID1;
            string PwdValue;
            CID1 = CID;
            // The repeated digit sum of CID (1 to 9, or 0 for CID 0) picks which substitution
            // table DATOPPWDTIME uses.
            iDigits = SumDigits(CID1);
            PwdValue = "'";
            // Joins 4 characters from the time digits with 4 from DATOPPWD, for 8 characters in
            // all. CID is zero-padded to 4 digits, so CID 7 contributes "0007".
            PwdValue = DATOPPWDTIME(System.DateTime.Now.ToString("HHmm"), iDigits) + DATOPPWD(CID.ToString("0000") + System.DateTime.Now.ToString("ddMM"));
            // SCP shuffles the 8 characters, and only the first 4 are kept. Tracing SCP, these are
            // the input characters at positions 2, 6, 3 and 7. That is, two come from the minute
            // digits and two from the last two DATOPPWD characters.
            return (this.SCP(PwdValue)).Substring(0, 4);
        }

        /// <summary>
        /// Reorders an 8-character string in two passes: the first takes the even positions, then
        /// the odd ones; the second takes the odd positions of that result, then the even ones.
        /// "ABCDEFGH" becomes "ACEGBDFH", then "CGDHAEBF". Input shorter than 8 characters makes
        /// Substring throw, and the method returns "SCPERROR".
        /// </summary>
        private string SCP(string PWD)
        {
            try
            {
                int i = 0;
                string strWord = "";
                for (int j = 0; j <= 1; j++)
                {
                    if (j == 0) i = 0;
                    else
                    {
                        i = 1;
                        PWD = strWord;
                    }
                    strWord = "";
                    for (int k = 0; k <= 7; k += 1)
                    {
                        strWord += PWD.Substring(i, 1);
                        // After the 4th character of each pass, the index jumps back to the start
                        // of the other parity: 1 in the first pass, 0 in the second.
                        if (k == 3)
                        {
                            if (j == 0) i = 1; else i = 0;
                        }
                        else
                            i += 2;
                    }
                }
                return strWord;
            }
            catch (Exception ex)
            {
                return "SCPERROR";
            }
        }
        /// <summary>
        /// Turns an 8-digit string (the 4-digit id followed by ddMM) into 4 characters. Each
        /// two-digit pair, plus a running offset, selects one entry of the 120-entry table.
        /// </summary>
        private string DATOPPWD(string PC)
        {
            try
            {
                string[] PwdArray ={"1","3","7","5","1","8","2","6","0","9",
                                    "5","4","9","3","7","0","8","2","6","1",
                                    "9","0","1","8","2","5","7","4","6","3",
                                    "3","9","5","0","4","1","8","6","2","7",
                                    "7","1","6","2","5","4","9","3","8","0",
                                    "2","8","0","9","7","3","1","5","4","6",
                                    "0","2","4","6","3","7","5","1","9","8",
                                    "4","5","3","1","6","2","0","7","8","9",
                                    "6","7","2","4","1","5","3","8","9","0",
                                    "1","0","4","8","9","7","2","5","3","6",
                                    "7","6","1","2","5","9","8","0","3","4",
                                    "8","7","9","6","3","5","4","1","0","2" };
                // The offset starts at the sum of all four pairs minus 10. For PC "12340503" the
                // pairs are 12, 34, 05 and 03, so iTotal = 5 + 12 + 3 + 34 − 10 = 44.
                int iTotal = int.Parse(PC.Substring(4, 2)) + (int.Parse(PC.Substring(0, 2)) + 
                    (int.Parse(PC.Substring(6, 2)) + int.Parse(PC.Substring(2, 2)))) - 10;
                int iStart = 0;
                string strWord = "";
                // The two increments move iC by 2, so the loop reads the pairs at offsets 0, 2, 4
                // and 6.
                for (int iC = 0; iC <= 7; iC += 1, iC += 1)
                {
                    iStart = int.Parse(PC.Substring(iC, 2));
                    // Keeps the table index at 119 or below, the last valid entry, by subtracting
                    // the first pair plus the current pair from the offset. iTotal is not reset
                    // between pairs, so a reduction made for one pair carries over to the pairs
                    // after it.
                    while ((iStart + iTotal) > 119)
                        iTotal -= (int.Parse(PC.Substring(0, 2)) + iStart);
                    if (iTotal <= 0)
                        iTotal = 1;
                    // For "12340503" the offset 44 never needs reducing, so the indexes are
                    // 12+44=56, 34+44=78, 5+44=49 and 3+44=47.
                    strWord += PwdArray[iStart + iTotal];
                }
                return strWord.ToString();
            }
            catch (Exception ex)
            {
                // A non-numeric or too-short PC makes int.Parse or Substring throw, and this
                // marker string is returned instead of 4 characters.
                return "FULLSCREENPWDERROR";
            }
        }
        /// <summary>
        /// Reduces a non-negative number to a single digit by summing its digits repeatedly. For
        /// example, 4567 gives 22, which gives 4. An input of 0 skips the loop and returns 0.
        /// </summary>
        private int SumDigits(int CNo)
        {
            int n = CNo;
            int iSum = 0;
            while (n != 0)
            {
                iSum = iSum + n % 10;
                n = n / 10;
            }
            if (iSum.ToString().Length != 1)
                iSum = SumDigits(iSum);
            return iSum;
        }
        /// <summary>
        /// Maps each of the first four digits of PC through one of ten fixed tables, chosen by PR.
        /// For "0930" the result is the chosen table's entries at positions 0, 9, 3 and 0.
        /// </summary>
        private string DATOPPWDTIME(string PC, int PR)
        {
            string[] TimeArray;
            int iPointer = 0;
            string retunPwd = "";
            try
            {
                // Cases 1 to 9 each have their own table. Any other PR, including the 0 that
                // SumDigits returns for CID 0, uses the default table.
                switch (PR)
                {
                    case 1:
                        TimeArray = new string[] { "9", "2", "8", "5", "1", "0", "7", "3", "4", "6" };
                        break;
                    case 2:
                        TimeArray = new string[] { "0", "7", "5", "3", "8", "9", "2", "1", "6", "4" };
                        break;
                    case 3:
                        TimeArray = new string[] { "5", "1", "9", "4", "3", "7", "6", "8", "2", "0" };
                        break;
                    case 4:
                        TimeArray = new string[] { "8", "5", "6", "1", "7", "9", "3", "4", "0", "2" };
                        break;
                    case 5:
                        TimeArray = new string[] { "4", "3", "9", "0", "2", "5", "1", "7", "8", "6" };
                        break;
                    case 6:
                        TimeArray = new string[] { "2", "9", "4", "6", "0", "3", "5", "8", "1", "7" };
                        break;
                    case 7:
                        TimeArray = new string[] { "7", "4", "2", "9", "6", "1", "8", "5", "3", "0" };
                        break;
                    case 8:
                        TimeArray = new string[] { "1", "8", "3", "7", "5", "0", "9", "4", "2", "6" };
                        break;
                    case 9:
                        TimeArray = new string[] { "3", "6", "4", "1", "9", "8", "0", "5", "7", "2" };
                        break;
                    default:
                        TimeArray = new string[] { "6", "3", "1", "8", "7", "2", "4", "9", "0", "5" };
                        break;
                }
                // Each digit 0–9 indexes directly into the 10-entry table. A non-digit character
                // or a PC shorter than 4 characters throws, and the error marker is returned.
                for (int iC = 0; iC <= 3; iC += 1)
                {
                    iPointer = int.Parse(PC.Substring(iC, 1));
                    retunPwd += TimeArray[iPointer];
                }
                return retunPwd.ToString();
            }
            catch (Exception ex)
            {
                return "FULLSCREENPWDTIMEERROR";
            }
        }
        /// <summary>
        /// Reverses CompressDataTable: un-gzips the bytes and reads the XML back into a new table.
        /// On any failure, such as null input, data that is not gzip, or XML without a schema, the
        /// exception is swallowed and an empty DataTable is returned.
        /// </summary>
        public DataTable DtDeCompress(byte[] data)
        {
            var output = new DataTable();
            try
            {
                using (var inStream = new MemoryStream(data))
                using (var gzip = new GZipStream(inStream, CompressionMode.Decompress))
                {                    
                    // DataTable.ReadXml needs the schema inside the XML to rebuild the columns.
                    // CompressDataTable writes it with XmlWriteMode.WriteSchema for this reason.
                    output.ReadXml(gzip);
                }
            }
            catch (Exception ex)
            {
                
            }
            return output;
        }

        /// <summary>
        /// Writes the table, schema included, as XML through a GZipStream into memory and returns
        /// the compressed bytes. These bytes are the input DtDeCompress expects.
        /// </summary>
        public byte[] CompressDataTable(DataTable DsCom)
        {
            GZipStream ZipObj;
            MemoryStream Memobj = new MemoryStream();
            byte[] obinary;
            ZipObj = new GZipStream(Memobj, CompressionMode.Compress);
            DsCom.WriteXml(ZipObj, XmlWriteMode.WriteSchema);
            // Closing the GZipStream before ToArray flushes the final compressed block and the
            // gzip footer. Without this step the array would be incomplete. MemoryStream.ToArray
            // still works after the stream is closed.
            ZipObj.Close();
            obinary = Memobj.ToArray();
            Memobj.Close();
            return obinary;
        }
        /// <summary>
        /// Has Create_Pdf_Msg write the notification PDF under a path built the same way here, then
        /// reads that file back and returns its bytes passed through Cr.BY_Compress.
        /// </summary>
        public byte[] GetNotificationLog(string USno, string GrpCode)
        {
            try
            {
                // The name carries the time down to millionths of a second, so calls for the same
                // user in the same second still get different files.
                string strImages = "Notify_" + DateTime.Now.ToString("HHmmssffffff") + ".Pdf";
                string drivepath = Path.Combine(@"D:\Images\" + DateTime.Now.ToString("dd-MM-yyyy") + "\\" + USno.ToString(), strImages);
                // Create_Pdf_Msg writes only when USno is numeric. For other values nothing is
                // written, and the existence check below raises the "not found" fault.
                Create_Pdf_Msg(USno, strImages,GrpCode);

                if (System.IO.File.Exists(drivepath))
                {
                    return Cr.BY_Compress(System.IO.File.ReadAllBytes(drivepath));
                }
                else
                {
                    // This FaultException is itself caught below and rethrown as a new
                    // FaultException with the same message.
                    throw new FaultException("Writing File Not Found In Server.");
                }
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }
        /// <summary>
        /// Loads a task's history through a stored procedure, writes it as a PDF with TaskPdf, and
        /// returns a URL to that file. It returns "" for a blank task number, a failed TaskPdf, or
        /// any exception.
        /// </summary>
        public string Create_Pdf_new(string StrTaskNo, string GrpCode)
        {
            try
            { 
            if(StrTaskNo.Trim() !="")
                {
                    // The task number is escaped with MySqlHelper.EscapeString before it is placed
                    // inside the quoted procedure argument.
                    string Query = "call GetHistoryTaskDetails_new('" + MySqlHelper.EscapeString(StrTaskNo) + "') ";

                    DataSet ds = DB_Access.ExecuteDataSet(Query, GrpCode);

                    string strDateTimeString;
                    string strImages;
                    string drivepath;

                    string strSubFolderName;


                    // The file name uses month-to-millisecond time, and the folder uses ddMMyy.
                    // The URL below repeats both, so the on-disk path and the URL stay in step.
                    strDateTimeString = DateTime.Now.ToString("MMddHHmmssfff");
                    strImages = "PDF_" + strDateTimeString + ".pdf";
                    strSubFolderName = DateTime.Now.ToString("ddMMyy");
                    drivepath = @"D:\Images\BioMatric\" + strSubFolderName;

                    var sbID = new StringBuilder();

                    if (!Directory.Exists(drivepath))
                    {
                        Directory.CreateDirectory(drivepath);
                    }

                    drivepath = Path.Combine(drivepath, strImages);

                    // The Imgip app setting is stored in the serverIP field, not a local variable,
                    // so the last value read stays on this instance.
                    serverIP = ConfigurationManager.AppSettings["Imgip"];
                    string ImgUrl = "http://" + serverIP + "/Whatsappimage/" + strSubFolderName + "/" + strImages;


                    // The URL is returned only when TaskPdf reports success. Otherwise the caller
                    // gets "".
                    if (!TaskPdf(ds, drivepath))
                    {
                        return "";
                    }
                    return ImgUrl;
                }
            return "";
            }
            catch(Exception ex)
            {
                write_info_logfile("Create_Pdf_new Error: " + ex.Message);
                return "";
            }
        }
        /// <summary>
        /// Loads a user's notification list and writes it as a PDF named Filenameo, in a folder for
        /// today's date and that user. Returns "ok" after writing, "no" for a blank or non-numeric
        /// user number, and "" after logging an exception.
        /// </summary>
        public string Create_Pdf_Msg(string StrUsno, string Filenameo, string GrpCode)
        {
            try
            {
                // long.TryParse admits only a whole number. That number then becomes a folder
                // name, and Filenameo is used unchanged, so the caller already knows the full
                // path.
                if (StrUsno.Trim() != "" && long.TryParse(StrUsno, out _))
                {
                    string Query = "call GetNotificationList('" + MySqlHelper.EscapeString(StrUsno) + "') ";

                    DataSet ds = DB_Access.ExecuteDataSet(Query, GrpCode);

                    string strDateTimeString;
                    string strImages;
                    string drivepath;

                    string strSubFolderName;


                    strDateTimeString = DateTime.Now.ToString("MMddHHmmssfff");
                    strImages = Filenameo;
                    strSubFolderName = DateTime.Now.ToString("ddMMyy");
                    drivepath = @"D:\Images\" + DateTime.Now.ToString("dd-MM-yyyy") + "\\" + StrUsno;

                    var sbID = new StringBuilder();

                    if (!Directory.Exists(drivepath))
                    {
                        Directory.CreateDirectory(drivepath);
                    }

                    drivepath = Path.Combine(drivepath, strImages);

                    // Only the first table of the procedure's result set is rendered.
                    Create_Pdf_MsgNew(ds.Tables[0], drivepath, GrpCode);

                    return "ok";
                }
                return "no";
            }
            catch (Exception ex)
            {
                write_info_logfile("Create_Pdf_Msg Error: " + ex.Message);
                return "";
            }
        }
        /// <summary>
        /// Sends a push notification to every device id of each user in the comma-separated UserSno
        /// list, and logs each send. Returns the status of the last send, "" if nothing was sent,
        /// or "Error" if any step throws.
        /// </summary>
        public string NotificationcallSendEmptyimage(string UserSno, string Tittle, string Messages, string AssinedBy, string ImgUrl, string PDFUrl, string Strtaskno, string Strtaskversion, string TUserSno, string GrpCode)
        {
            string status = "";
            try
            {
                string[] mystring = UserSno.Split(',');

                int i;
                string Fincheck = "";
                for (i = 0; i <= mystring.Length - 1; i++)
                {
                    // Only repeats that sit next to each other are skipped. For example, "5,5,7,5"
                    // sends to user 5, then 7, then 5 again.
                    if (Fincheck == "" || Fincheck != mystring[i])
                    {
                        Fincheck = mystring[i];

                        // Both device-id columns are joined with a comma, with nulls turned into
                        // empty text. A user with no ids therefore yields "," rather than an empty
                        // value.
                        var query = "Select concat( ifnull(MNID,''),',', ifnull(MNID1,'')) MNID from USERS WHERE SNO ='" + MySqlHelper.EscapeString(mystring[i]) + "'";
                        string strNID = Convert.ToString(DB_Access.ExecuteScalar(query, GrpCode));


                        var ios = "Select ifnull(MuserOS,'') MuserOS from USERS WHERE SNO ='" + MySqlHelper.EscapeString(mystring[i]) + "'";
                        string strios = Convert.ToString(DB_Access.ExecuteScalar(ios, GrpCode));

                        if (!string.IsNullOrEmpty(strNID.Trim()))
                        {
                            int j = 0;
                            string[] Nids = strNID.Split(',');
                            for (j = 0; j <= Nids.Length - 1; j++)
                            {
                                // Ids of 5 characters or fewer, including the empty parts from the
                                // comma join, are skipped.
                                if (Nids[j].Length > 5)
                                {
                                    // .Result blocks until the asynchronous send completes, so
                                    // users and devices are handled one at a time, in order.
                                    status = PushNotificationios(Nids[j], Tittle, Messages + " " + AssinedBy, ImgUrl, strios, PDFUrl, Strtaskno, Strtaskversion).Result;
                                    NotificationLog(mystring[i], Strtaskno, "", Tittle, Messages, TUserSno, Strtaskno, ImgUrl, status, GrpCode);

                                }
                            }

                        }


                    }
                    Fincheck = mystring[i];

                }

                // Earlier statuses are overwritten, so a failure on one device is visible only in
                // its NotificationLog row, not in this return value.
                return status;
            }
            catch(Exception ex)
            {
                return "Error";
            }
        }
        /// <summary>
        /// Returns "" for null or whitespace text and returns text of maxLen characters or fewer
        /// unchanged. Longer text is cut to maxLen characters, trailing spaces are removed, and "…"
        /// is appended.
        /// </summary>
        private string TrimRemark(string text, int maxLen)
        {
            if (string.IsNullOrWhiteSpace(text)) return "";
            if (text.Length <= maxLen) return text;
            // The result can be one character longer than maxLen because of the added ellipsis.
            // For example, "Hello world" with maxLen 5 gives "Hello…", and "Hi there" with maxLen
            // 3 gives "Hi…".
            return text.Substring(0, maxLen).TrimEnd() + "…";
        }

}
}
