/*
 * Builds task and leave reports and records per-user notification and device identifiers for a
 * service class whose parts are split across several files. GenerateExcel_Sir writes each table of
 * a DataSet to its own ClosedXML worksheet, saves the workbook, then passes the saved path to
 * GenerateAutoMail, which sends it over SMTP and returns either a success marker or the error
 * text. LeaveTableHtml turns a leave table into a self-contained HTML fragment with inline styles.
 * The Update_ methods send MySQL statements through DB_Access with GrpCode, escape string inputs,
 * and rethrow any failure as a FaultException for the service caller.
 */
using System;
using System.Data;
using System.Linq;
using System.Net.Mail;
using System.Net.Mime;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using ClosedXML.Excel;
using System.Net;
using System.Net.Http;
using Google.Apis.Auth.OAuth2;
using System.Windows.Forms;
using System.Net.Http.Headers;
using MySql.Data.MySqlClient;

namespace TaskSvr
{
    public partial class Task : ITask
    {
        /// <summary>
        /// Pairs the table at index a of dsresult with the name at index a of the comma-separated
        /// strsheetname, so the list must hold at least one name for each table. A sheet named
        /// exactly "Summary" is written as it stands, under its own column names. Every other sheet
        /// is laid out as a fixed ten-column task grid. After the workbook is saved to Filenamesn,
        /// that path is mailed to mailID, and a mail failure is only logged, never thrown.
        /// </summary>
        public void GenerateExcel_Sir(string mailID, DataSet dsresult, string strsheetname, string Subject, string Filenamesn, string Mailflg, string GrpCode)
        {
            // dtb and dsresult refer to the same DataSet, and both names are used below.
            DataSet dtb = dsresult;
            using (var workbook = new ClosedXML.Excel.XLWorkbook())
            {

                string[] strsheet = strsheetname.Split(',');
                for (int a = 0; a <= dtb.Tables.Count - 1; a++)
                {

                    // Names are not trimmed, so "Summary, Tasks" gives a second sheet named "
                    // Tasks", and that sheet takes the task-grid layout.
                    string sheetname = strsheet[a];
                    
                    var ws = workbook.Worksheets.Add(sheetname);
                    string rn;
                    int row1;
                    {
                        // The comparison is case-sensitive: "summary" falls through to the
                        // task-grid layout.
                        if (sheetname == "Summary")
                        {
                            for (row1 = 0; row1 <= dsresult.Tables[a].Columns.Count - 1; row1++)
                            {

                                // A column literally named EMPTY gets a blank header cell with no
                                // fill, which leaves a gap in the sky-blue header band.
                                if (dsresult.Tables[a].Columns[row1].ColumnName == "EMPTY")
                                {
                                    ws.Cell(1, row1 + 1).Value = "";
                                }
                                else
                                {
                                    ws.Cell(1, row1 + 1).Value = dsresult.Tables[a].Columns[row1].ColumnName;
                                    ws.Cell(1, row1 + 1).Style.Fill.BackgroundColor = XLColor.SkyBlue;
                                }

                            }
                            // InsertData writes each DataRow's values in column order, one record
                            // per worksheet row, starting at A2 directly under the header.
                            ws.Cell(2, 1).InsertData(dsresult.Tables[a].AsEnumerable());
                            rn = "A1:I" + (dtb.Tables[a].Rows.Count + 1).ToString();
                            var rngTable = ws.Range(rn);



                            rngTable.Style.Border.BottomBorder = XLBorderStyleValues.Thick;
                            rngTable.Style.Border.TopBorder = XLBorderStyleValues.Thick;
                            rngTable.Style.Border.RightBorder = XLBorderStyleValues.Thick;
                            rngTable.Style.Border.LeftBorder = XLBorderStyleValues.Thick;
                            ws.Row(1).Style.Font.Bold = true;
                            // The header is row 1, so row Rows.Count+1 is the last data row: with
                            // 5 rows this bolds row 6. With no rows it is row 1 again.
                            ws.Row(dsresult.Tables[a].Rows.Count + 1).Style.Font.Bold = true;
                            ws.Columns().AdjustToContents();
                            // Skips the task-grid header and cell loop below, which apply only to
                            // non-summary sheets.
                            continue;
                        }

                        // Cells are filled by position, not by name, so the source table's first
                        // ten columns must come in the order of these headers, A through J.
                        ws.Cell("A1").Value = "S.No";
                        ws.Cell("A1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
                        ws.Cell("A1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                        ws.Cell("A1").Style.Alignment.WrapText = false;
                        ws.Cell("B1").Value = "Type";
                        ws.Cell("B1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
                        ws.Cell("B1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                        ws.Cell("B1").Style.Alignment.WrapText = false;
                        ws.Cell("C1").Value = "Task No";
                        ws.Cell("C1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
                        ws.Cell("C1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
                        ws.Cell("C1").Style.Alignment.WrapText = false;
                        ws.Cell("D1").Value = "Ass.Date";
                        ws.Cell("D1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
                        ws.Cell("D1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
                        ws.Cell("D1").Style.Alignment.WrapText = false;
                        ws.Cell("E1").Value = "Task";
                        ws.Cell("E1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
                        ws.Cell("E1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
                        ws.Cell("E1").Style.Alignment.WrapText = false;
                        ws.Cell("F1").Value = "Current Status";
                        ws.Cell("F1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
                        ws.Cell("F1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
                        ws.Cell("F1").Style.Alignment.WrapText = false;
                        ws.Cell("G1").Value = "Target Dt";
                        ws.Cell("G1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
                        ws.Cell("G1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
                        ws.Cell("G1").Style.Alignment.WrapText = false;
                        ws.Cell("H1").Value = "To Whom";
                        ws.Cell("H1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
                        ws.Cell("H1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
                        ws.Cell("H1").Style.Alignment.WrapText = false;
                        ws.Cell("I1").Value = "Status";
                        ws.Cell("I1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
                        ws.Cell("I1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
                        ws.Cell("I1").Style.Alignment.WrapText = false;
                        ws.Cell("J1").Value = "Last Update";
                        ws.Cell("J1").Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
                        ws.Cell("J1").Style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
                        ws.Cell("J1").Style.Alignment.WrapText = false;

                        // Maps the column index y to a column letter. Only the first ten entries,
                        // A through J, are reached, because y stops at 9.
                        string[] alpha = "A,B,C,D,E,F,G,H,I,J,K,L,M,O,P,Q,R,S,T,I,V,W,X,Y,G,Z".Split(',');
                        // Covers the header row plus every data row: 3 rows give "A1:J4". With
                        // zero rows it is just the header, "A1:J1".
                        string rn1 = "A1:J" + (dtb.Tables[a].Rows.Count + 1).ToString();
                        string final;
                        if (dtb.Tables[a].Rows.Count > 0)
                        {
                            for (int x = 0; x <= dtb.Tables[a].Rows.Count - 1; x++)
                            {
                                // Data rows start at worksheet row 2, directly below the header.
                                int start = 2 + x;
                                for (int y = 0; y <= 9; y++)
                                {
                                    string fa = alpha[y] + start.ToString();
                                    string fa_return = dtb.Tables[a].Rows[x][y].ToString();
                                    // Needs a column named Status. ToLower makes "TOUT" and "Tout"
                                    // match too. Each pass recolours the range from column A up to
                                    // the current cell, so by y = 9 the whole A–J span of that row
                                    // is pale violet red. For x = 0 the last range is "A2:J2".
                                    if (dtb.Tables[a].Rows[x]["Status"].ToString().ToLower() == "tout")
                                    {
                                        // Values go in as trimmed strings taken from ToString, so
                                        // DBNull becomes an empty cell.
                                        ws.Cell(fa).Value = dtb.Tables[a].Rows[x][y].ToString().Trim();
                                        string rsc = "A" + start.ToString() + ":" + fa;
                                        ws.Range(rsc).Style.Font.FontColor = XLColor.PaleVioletRed;

                                    }
                                    else
                                    {
                                        ws.Cell(fa).Value = dtb.Tables[a].Rows[x][y].ToString().Trim();
                                    }
                                }
                            }

                        }


                        // Draws thick borders on every cell of the grid, header included.
                        var rngTable1 = ws.Range(rn1);
                        rngTable1.Style.Border.BottomBorder = XLBorderStyleValues.Thick;
                        rngTable1.Style.Border.TopBorder = XLBorderStyleValues.Thick;
                        rngTable1.Style.Border.RightBorder = XLBorderStyleValues.Thick;
                        rngTable1.Style.Border.LeftBorder = XLBorderStyleValues.Thick;

                        // Styles the header row again on top of the grid borders: yellow fill,
                        // bold 12-point text.
                        final = "A1:J1";
                        var rng3 = ws.Range(final);
                        rng3.Style.Border.BottomBorder = XLBorderStyleValues.Thick;
                        rng3.Style.Border.TopBorder = XLBorderStyleValues.Thick;
                        rng3.Style.Border.RightBorder = XLBorderStyleValues.Thick;
                        rng3.Style.Fill.BackgroundColor = XLColor.Yellow;
                        rng3.Style.Font.FontSize = 12;
                        rng3.Style.Font.Bold = true;

                        // AdjustToContents runs first, and the fixed widths then override it for
                        // column D (Ass.Date, 11) and column F (Current Status, 40, wrapped). In
                        // the reverse order the autosize would undo them.
                        ws.Columns().AdjustToContents();
                        ws.Column(6).Width = 40;
                        ws.Column(4).Width = 11;
                        ws.Column(6).Style.Alignment.WrapText = true;
                    }


                }
                // GenerateAutoMail reopens this path to attach the file, so the workbook must be
                // saved before the mail call.
                workbook.SaveAs(Filenamesn);
                workbook.Dispose();

                // "Sucess" is the exact string GenerateAutoMail returns on success. Any other
                // result is an exception message, and it goes to the info log.
                string strHow = GenerateAutoMail(mailID, Subject, Filenamesn, GrpCode);
                if (strHow != "Sucess")
                {
                    write_info_logfile(strHow);
                }
            }
        }

        /// <summary>
        /// Returns the builder rather than a string, so a caller can append more content. The
        /// columns fall into four groups split by narrow white spacer cells. Header row one titles
        /// the groups: Subtitle over six columns, an untitled pair, "Different Time" and
        /// "Date&amp;Time". Row two names the columns. Every data row must emit the same sequence
        /// of cells and spacers, or the columns stop lining up under their headers. Each row must
        /// have the columns MailSendInfo, DiffHrEF, FNames, JobMail, Shifttype, Reason, nodnew,
        /// Effdate, JSTime, JCTime, DAY, EF1, DiffHr, InfDatenew and EnterDatenew, or the DataRow
        /// indexer throws.
        /// </summary>
        public static StringBuilder LeaveTableHtml(DataTable dtb, int flgvalue, string Subtitle)
        {
            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append("<table style='font-family:Trebuchet MS; font-size:16px; border:1px solid black; border-collapse:collapse;' cellspacing='0' cellpadding='10'>");
            stringBuilder.Append("<tr bgcolor=\"#F7EBEB\">");
            stringBuilder.Append("<td style='font-size:16px; Font-Weight:900; color:black; border:1px solid black; border-collapse:collapse;' colspan='6'>" + Subtitle + "</td>");
            stringBuilder.Append("<td bgcolor='white' width='6px' style='padding:0;border:0'></td>");
            stringBuilder.Append("<td style='font-size:16px; Font-Weight:900; color:black; border:1px solid black; border-collapse:collapse;' colspan='2'></td>");
            stringBuilder.Append("<td bgcolor='white' width='6px' style='padding:0;border:0'></td>");
            stringBuilder.Append("<td style='font-size:16px; Font-Weight:900; color:black; border:1px solid black; border-collapse:collapse;' colspan='2'>Different Time</td>");
            stringBuilder.Append("<td bgcolor='white' width='6px' style='padding:0;border:0'></td>");
            stringBuilder.Append("<td style='font-size:16px; Font-Weight:900; color:black; border:1px solid black; border-collapse:collapse;' colspan='2'>Date&Time </td>");
            stringBuilder.Append("</tr>");
            stringBuilder.Append("<tr bgcolor=\"#F7EBEB\">");
            stringBuilder.Append("<td style='font-size:16px; Font-Weight:900; color:black; border:1px solid black; border-collapse:collapse;'>Sno</td>");
            stringBuilder.Append("<td style='font-size:16px; Font-Weight:900; color:black; border:1px solid black; border-collapse:collapse;'>Name</td>");

            // flgvalue only changes the width of the Type header: 1, 2 or 3 let it size itself,
            // and any other value fixes it at 146px.
            if (flgvalue == 1 || flgvalue == 2 || flgvalue == 3)
            {
                stringBuilder.Append("<td style='font-size:16px; Font-Weight:900; color:black; border:1px solid black; border-collapse:collapse;'>Type</td>");
            }
            else
            {
                stringBuilder.Append("<td width='146px' style='font-size:16px; Font-Weight:900; color:black; border:1px solid black; border-collapse:collapse;'>Type</td>");
            }

            stringBuilder.Append("<td style='font-size:16px; Font-Weight:900; color:black; border:1px solid black; border-collapse:collapse;'>Shift</td>");
            stringBuilder.Append("<td style='font-size:16px; Font-Weight:900; color:black; border:1px solid black; border-collapse:collapse;'>Reason</td>");
            stringBuilder.Append("<td style='font-size:16px; Font-Weight:900; color:black; border:1px solid black; border-collapse:collapse;'>Day/Hour</td>");
            stringBuilder.Append("<td bgcolor='white' width='6px' style='padding:0;border:0'></td>");
            stringBuilder.Append("<td style='font-size:16px; Font-Weight:900; color:black; border:1px solid black; border-collapse:collapse;width:150px;'>From_To</td>");
            stringBuilder.Append("<td style='font-size:16px; Font-Weight:900; color:black; border:1px solid black; border-collapse:collapse; width:80px;'>Day</td>");
            stringBuilder.Append("<td bgcolor='white' width='6px' style='padding:0;border:0'></td>");
            stringBuilder.Append("<td style='font-size:16px; Font-Weight:900; color:black; border:1px solid black; border-collapse:collapse;'>Informed</td>");
            stringBuilder.Append("<td style='font-size:16px; Font-Weight:900; color:black; border:1px solid black; border-collapse:collapse;'>Entered</td>");
            stringBuilder.Append("<td bgcolor='white' width='6px' style='padding:0;border:0'></td>");
            stringBuilder.Append("<td style='font-size:16px; Font-Weight:900; color:black; border:1px solid black; border-collapse:collapse;'>Informed</td>");
            stringBuilder.Append("<td style='font-size:16px; Font-Weight:900; color:black; border:1px solid black; border-collapse:collapse;'>Entered</td>");
            stringBuilder.Append("</tr>");
            // With no rows the result is just the two header rows and the closing tags.
            if (dtb.Rows.Count > 0)
            {
                for (int k = 0; k < dtb.Rows.Count; k++)
                {
                    // MailSendInfo "1" leaves the Sno cell and the Informed date cell unshaded.
                    // Any other value, including an empty one from DBNull, shades both light
                    // yellow.
                    string strinf = dtb.Rows[k]["MailSendInfo"].ToString();
                    stringBuilder.Append("<tr>");
                    if (strinf == "1")
                    {
                        stringBuilder.Append("<td style='font-size:12px;border:1px solid black;color:black;'>");
                    }
                    else
                    {
                        stringBuilder.Append("<td bgcolor='#FFFFE0' style='font-size:12px;border:1px solid black;color:black;'>");
                    }

                    stringBuilder.Append((k + 1));
                    stringBuilder.Append("</td>");
                    // DiffHrEF must have at least three characters, or Substring throws. A value
                    // starting "0 D", meaning zero days, paints the name red on yellow here and
                    // the informed-difference cell red further down.
                    if (dtb.Rows[k]["DiffHrEF"].ToString().Substring(0, 3) == "0 D")
                    {
                        stringBuilder.Append("<td bgcolor='#FFFFE0' style='font-size:12px;border:1px solid black;color:red;border-collapse:collapse;'>");
                    }
                    else
                    {
                        stringBuilder.Append("<td style='font-size:12px;border:1px solid black;color:black;border-collapse:collapse;'>");
                    }

                    stringBuilder.Append(dtb.Rows[k]["FNames"].ToString());
                    stringBuilder.Append("</td>");
                    stringBuilder.Append("<td style='font-size:12px;border:1px solid black;color:black;border-collapse:collapse;'>");
                    // The replacement changes only the text shown. The Permission check below
                    // compares the unchanged JobMail value.
                    stringBuilder.Append(dtb.Rows[k]["JobMail"].ToString().Replace("Work From Home", "Work_From_Home"));
                    stringBuilder.Append("</td>");
                    stringBuilder.Append("<td width='150px' style='font-size:12px;border:1px solid black;color:black;border-collapse:collapse;'>");
                    stringBuilder.Append(dtb.Rows[k]["Shifttype"].ToString());
                    stringBuilder.Append("</td>");
                    stringBuilder.Append("<td style='font-size:12px;border:1px solid black;color:black;border-collapse:collapse;'>");
                    stringBuilder.Append(dtb.Rows[k]["Reason"].ToString());
                    stringBuilder.Append("</td>");
                    stringBuilder.Append("<td width='100px' style='font-size:12px;border:1px solid black;color:black;border-collapse:collapse;'>");
                    stringBuilder.Append(dtb.Rows[k]["nodnew"].ToString());

                    stringBuilder.Append("</td>");
                    stringBuilder.Append("<td bgcolor='white' width='6px' style='padding:0;border:0'></td>");
                    // Permission rows show the effective date with the time span, as "Effdate @
                    // JSTime To JCTime". Other types show JSTime alone when start and end are
                    // equal, and "JSTime To JCTime" otherwise.
                    if (dtb.Rows[k]["JobMail"].ToString() == "Permission")
                    {
                        stringBuilder.Append("<td bgcolor='#FFFFE0' style='font-size:12px;Font-Weight:900;border:1px solid black;color:black;border-collapse:collapse;'>");
                        stringBuilder.Append("<span style='color:black;'>");
                        stringBuilder.Append(dtb.Rows[k]["Effdate"] + " @ " + dtb.Rows[k]["JSTime"] + " To " + dtb.Rows[k]["JCTime"]);
                        stringBuilder.Append("</span></td>");
                    }
                    else
                    {
                        stringBuilder.Append("<td bgcolor='#FFFFE0' style='font-size:12px;Font-Weight:900;border:1px solid black;color:black;border-collapse:collapse;'>");
                        stringBuilder.Append("<span style='color:black;'>");
                        if (dtb.Rows[k]["JSTime"].ToString() == dtb.Rows[k]["JCTime"].ToString())
                        {
                            stringBuilder.Append(dtb.Rows[k]["JSTime"].ToString());
                        }
                        else
                        {
                            stringBuilder.Append(dtb.Rows[k]["JSTime"] + " To " + dtb.Rows[k]["JCTime"]);
                        }
                        stringBuilder.Append("</span></td>");
                    }

                    stringBuilder.Append("<td style='font-size:12px;border:1px solid black;color:black;border-collapse:collapse;'>");
                    stringBuilder.Append(dtb.Rows[k]["DAY"].ToString());
                    stringBuilder.Append("</td>");
                    stringBuilder.Append("<td bgcolor='white' width='6px' style='padding:0;border:0'></td>");
                    // The same "0 D" test as for the name cell, so a zero-day row gets both its
                    // name and its informed-difference highlighted.
                    if (dtb.Rows[k]["DiffHrEF"].ToString().Substring(0, 3) == "0 D")
                    {
                        stringBuilder.Append("<td width='140px' bgcolor='#FFFFE0' style='font-size:12px;border:1px solid black;border-collapse:collapse;'><span style='color:red;'>");
                        // Strips zero parts for display: "0 D 2 Hr 0 Min" becomes " 2 Hr", keeping
                        // the leading space left where "0 D" was removed.
                        stringBuilder.Append(dtb.Rows[k]["DiffHrEF"].ToString().Replace("0 D", "").Replace(" 0 Hr", "").Replace(" 0 Min", ""));
                        stringBuilder.Append("</span></td>");
                    }
                    else
                    {
                        stringBuilder.Append("<td width='140px' style='font-size:12px;border:1px solid black;border-collapse:collapse;'>");
                        stringBuilder.Append(dtb.Rows[k]["DiffHrEF"].ToString().Replace("0 D", "").Replace(" 0 Hr", "").Replace(" 0 Min", ""));
                        stringBuilder.Append("</td>");
                    }
                    // EF1 "1" turns the entered-difference text red. Unlike the
                    // informed-difference cell, it gets no yellow background.
                    if (dtb.Rows[k]["EF1"].ToString() == "1")
                    {
                        stringBuilder.Append("<td width='140px' style='font-size:12px;border:1px solid black;border-collapse:collapse;'><span style='color:red;'>");
                        stringBuilder.Append(dtb.Rows[k]["DiffHr"].ToString().Replace("0 D", "").Replace(" 0 Hr", "").Replace(" 0 Min", ""));
                        stringBuilder.Append("</span></td>");
                    }
                    else
                    {
                        stringBuilder.Append("<td width='140px' style='font-size:12px;border:1px solid black;border-collapse:collapse;'>");
                        stringBuilder.Append(dtb.Rows[k]["DiffHr"].ToString().Replace("0 D", "").Replace(" 0 Hr", "").Replace(" 0 Min", ""));

                        stringBuilder.Append("</td>");
                    }
                    stringBuilder.Append("<td bgcolor='white' width='6px' style='padding:0;border:0'></td>");
                    // The same MailSendInfo test as for the Sno cell, so both cells in a row are
                    // shaded together.
                    if (strinf == "1")
                    {
                        stringBuilder.Append("<td width='120px' style='font-size:12px;border:1px solid black;color:black;border-collapse:collapse;'>");
                    }
                    else
                    {
                        stringBuilder.Append("<td width='120px' bgcolor='#FFFFE0' style='font-size:12px;border:1px solid black;color:black;border-collapse:collapse;'>");
                    }
                    stringBuilder.Append(dtb.Rows[k]["InfDatenew"].ToString());
                    stringBuilder.Append("</td>");
                    stringBuilder.Append("<td width='120px' style='font-size:12px;border:1px solid black;color:black;border-collapse:collapse;'>");
                    stringBuilder.Append(dtb.Rows[k]["EnterDatenew"].ToString());
                    stringBuilder.Append("</td>");
                    stringBuilder.Append("</tr>");
                }
            }
            stringBuilder.Append("</table>");
            // Two line breaks follow the table, so tables appended one after another by a caller
            // stay visually apart.
            stringBuilder.Append("<br /><br />");
            return stringBuilder;
        }

        /// <summary>
        /// Sends two statements as one batch. The first copies the current MNID into MNID1 when
        /// they differ, and the second stores the new MNID. That order is what keeps the previous
        /// id in MNID1. USno is an int and is spliced in as a number. MNID is escaped, and null
        /// becomes an empty string. The result is whatever DB_Access.ExecuteNonQuery reports.
        /// </summary>
        public int Update_MsgNotify_ID(string UserID, int USno, string MNID, string GrpCode)
        {
            try
            {
                return Task1.App_Codes.DB_Access.ExecuteNonQuery("Update users Set MNID1=MNID Where Sno=" + USno + "" +
                    "  and MNID1<>MNID ; Update users Set MNID='" + MySqlHelper.EscapeString(MNID ?? "") + "' Where Sno=" + USno + ";", GrpCode);
            }
            catch (Exception ex)
            {
                // Any database failure reaches the service caller as a FaultException that carries
                // only the message text.
                throw new System.ServiceModel.FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Sts "D" marks the message delivered and stamps DeliveryTime with the database's current
        /// time. "R" marks it read and stamps ViewTime. Any other value, matched case-sensitively,
        /// touches nothing and returns 0.
        /// </summary>
        public int Update_NotificationMsgID(string UserID, int USno, string MsgID, string Sts, string GrpCode)
        {
            try
            {
                if (Sts == "D")
                {
                    return Task1.App_Codes.DB_Access.ExecuteNonQuery("Update task_notificationlog Set DeliverySts='D',DeliveryTime=Now() " +
                                                 "where MessageID='" + MySqlHelper.EscapeString(MsgID ?? "") + "' ;",GrpCode);
                }
                else if (Sts == "R")
                {
                    return Task1.App_Codes.DB_Access.ExecuteNonQuery("Update task_notificationlog Set DeliverySts='R',ViewTime=Now() " +
                                                   "where MessageID='" + MySqlHelper.EscapeString(MsgID ?? "") + "' ;", GrpCode);
                }
                else
                {
                    return 0;
                }


            }
            catch (Exception ex)
            {
                throw new System.ServiceModel.FaultException(ex.Message);
            }
        }
        /// <summary>
        /// Works like Update_NotificationMsgID, except that for "D" the delivery time comes from
        /// the client in Delverydate, which must match "dd/MM/yy HH:mm:ss" exactly.
        /// </summary>
        public int Update_NotificationMsgIDNew(string UserID, int USno, string MsgID, string Sts, string Delverydate, string GrpCode)
        {
            try
            {
                // A null Delverydate throws here, before Sts is checked, so even an "R" call then
                // ends in the logged fault below.
                write_info_logfile("Delverydate : " + Delverydate.ToString());
                if (Sts == "D")
                {
                    // Parsing uses the invariant culture. A two-digit year such as 24 becomes
                    // 2024, and the value is rewritten with a four-digit year in the same
                    // day/month order, which matches the '%d/%m/%Y %H:%i:%s' pattern that
                    // STR_TO_DATE reads. A value that fails to parse throws FormatException, which
                    // turns into a fault.
                    DateTime delverydt = DateTime.ParseExact(Delverydate, "dd/MM/yy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    // Logs the statement text before it runs, so it is in the log even if
                    // execution then fails.
                    write_info_logfile("Update task_notificationlog Set DeliverySts='D',DeliveryTime=STR_TO_DATE('" + delverydt.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "', '%d/%m/%Y %H:%i:%s')  " +
                                                 "where MessageID='" + MsgID + "'");

                    return Task1.App_Codes.DB_Access.ExecuteNonQuery("Update task_notificationlog Set DeliverySts='D',DeliveryTime=STR_TO_DATE('" + delverydt.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "', '%d/%m/%Y %H:%i:%s')  " +
                                                 "where MessageID='" + MySqlHelper.EscapeString(MsgID ?? "") + "' ;", GrpCode);
                }
                else if (Sts == "R")
                {
                    // Delverydate is ignored for read receipts, and ViewTime takes the database's
                    // current time.
                    return Task1.App_Codes.DB_Access.ExecuteNonQuery("Update task_notificationlog Set DeliverySts='R',ViewTime=Now() " +
                                                   "where MessageID='" + MySqlHelper.EscapeString(MsgID ?? "") + "' ;", GrpCode);
                }
                else
                {
                    return 0;
                }


            }
            catch (Exception ex)
            {
                write_info_logfile("Error : " + ex.Message);
                throw new System.ServiceModel.FaultException(ex.Message);
            }
        }
        /// <summary>
        /// Each users row holds two device slots: MobDeviceId with MNID, and MobDeviceId1 with
        /// MNID1. A device already in either slot only has that slot's notification id replaced. A
        /// new device pushes the primary pair into the secondary slot, dropping whatever was there,
        /// and becomes the primary. Both paths set MuserOS, set LoginStatus to 1 and stamp
        /// LastLogin.
        /// </summary>
        public int Update_MsgNotify_ID_WithDevice(string UserID, int USno, string MNID, string DviceID, string ostype, string GrpCode)
        {
            try
            {

                // Convert.ToString gives an empty string for a null or DBNull scalar, so a user
                // with no matching device takes the else branch.
                if (Convert.ToString(Task1.App_Codes.DB_Access.ExecuteScalar("select Sno  from users where  sno=" + USno + " and (MobDeviceId='" + MySqlHelper.EscapeString(DviceID ?? "") + "' or MobDeviceId1='" + MySqlHelper.EscapeString(DviceID ?? "") + "') ", GrpCode)).Trim().Length > 0)
                {
                    // Only the update whose device column equals DviceID changes a row, so the id
                    // is written to the matching slot alone.
                    return Task1.App_Codes.DB_Access.ExecuteNonQuery("Update users Set MuserOS='" + MySqlHelper.EscapeString(ostype ?? "") + "',LoginStatus=1,LastLogin=Now() where  sno=" + USno + "" +
                                                               "; Update users Set MNID='" + MySqlHelper.EscapeString(MNID ?? "") + "' Where MobDeviceId='" + MySqlHelper.EscapeString(DviceID ?? "") + "' and  Sno=" + USno + " " +
                                                               ";Update users Set MNID1='" + MySqlHelper.EscapeString(MNID ?? "") + "' Where MobDeviceId1='" + MySqlHelper.EscapeString(DviceID ?? "") + "' and  Sno=" + USno + ";", GrpCode);
                }
                else
                {
                    // The order inside this batch matters: the primary slot must move to the
                    // secondary before it is overwritten, or both slots would hold the new device.
                    return Task1.App_Codes.DB_Access.ExecuteNonQuery("Update users Set MuserOS='" + MySqlHelper.EscapeString(ostype ?? "") + "',LoginStatus=1,LastLogin=Now() where  sno=" + USno + "" +
                                                              "; Update users Set MNID1=MNID,MobDeviceId1=MobDeviceId  Where  Sno=" + USno + " " +
                                                              ";Update users Set MNID='" + MySqlHelper.EscapeString(MNID ?? "") + "',MobDeviceId='" + MySqlHelper.EscapeString(DviceID ?? "") + "' Where Sno=" + USno + ";", GrpCode);
                }
            }
            catch (Exception ex)
            {
                throw new System.ServiceModel.FaultException(ex.Message);
            }
        }
       

        /// <summary>
        /// Sends one HTML mail, with an optional attachment, and reports the outcome as a string
        /// instead of throwing: "Sucess" on success, the exception message otherwise. The body is
        /// the text of stringBuilder, which nothing fills, so the content travels in the subject
        /// and the attachment.
        /// </summary>
        public static string GenerateAutoMail(string mailid ,string Strvalue, string Filename, string GrpCode)
        {


            try
            {
                using SmtpClient mailclient = new SmtpClient();
                // With EnableSsl on port 587, SmtpClient upgrades the connection with STARTTLS
                // before authenticating.
                mailclient.EnableSsl = true;
                
                using MailMessage msg = new MailMessage();
                using AttachmentCollection attachments = msg.Attachments; // Mono's MailMessage.Dispose leaves the attached file open
                MailAddress fromAddress = new MailAddress("taskalerts@mail.example", " Task Details ");
                // The host comes from the SmtpHost app setting. If the key is missing the host is
                // null, Send fails, and the error comes back as the returned message.
                mailclient.Host = System.Configuration.ConfigurationManager.AppSettings["SmtpHost"];
                mailclient.Port = 587;
                msg.From = fromAddress;
                // MailAddressCollection.Add accepts a comma-separated list, so mailid may name
                // several recipients. A malformed address throws FormatException, which the catch
                // below returns as text.
                msg.To.Add(mailid);
                StringBuilder stringBuilder = new StringBuilder();
                // The subject appends today's date in dd-MM-yyyy form. For example, Strvalue
                // "Weekly" gives "Weekly Task Details On " followed by that date.
                msg.Subject = Strvalue + " Task Details On " + DateTime.Now.ToString("dd-MM-yyyy");
                msg.IsBodyHtml = true;
                // "0" means send without an attachment. Any other value must be a readable file
                // path, or the Attachment constructor throws and its message is returned.
                if (Filename.ToString() != "0")
                {
                    Attachment attachment = new Attachment(Filename);
                    msg.Attachments.Add(attachment);
                }
                msg.Body = stringBuilder.ToString();
                mailclient.DeliveryMethod = SmtpDeliveryMethod.Network;
                mailclient.Credentials = new System.Net.NetworkCredential("taskalerts@mail.example", "SMTP_PASSWORD_PLACEHOLDER");
                // Send is synchronous. The using declarations dispose the client, the message and
                // the attachments when the method exits, on both the success and the failure path.
                mailclient.Send(msg);
                return "Sucess";
            }
            catch (Exception ex)
            {
                // Callers must compare the result with "Sucess" to detect failure, since no
                // exception escapes this method.
                return ex.Message;
            }



        }


    }
}
