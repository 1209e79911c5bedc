/*
 * Sends HTML email notifications about tasks, and separately adds a date heading to an iTextSharp
 * PDF table. TaskCompletedmail and TaskReminder share one pattern. Each checks that its numeric id
 * parses, queries task detail rows into a DataSet, gathers distinct parseable addresses from the
 * Email and FEmail columns, and renumbers the rows. It then builds an HTML body, reads sender
 * settings from the first Emailurl row and passes them to SendHTMLMail. Both return "1" when the
 * path finishes, even if nothing matched or no mail went out, and "" on a bad id or any exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace TaskSvr
{
    public partial class Task : ITask
    {
        /// <summary>
        /// Builds a PdfPTable with NOC columns, a fixed absolute width StrSize and the relative
        /// column widths in widths. When ToDate is blank it writes a one-cell heading row to
        /// document, reading StrRpt followed by " ON " and today's date as dd/MM/yy.
        /// </summary>
        public void CommonHeading(iTextSharp.text.pdf.PdfPTable pdfTable, iTextSharp.text.Document document, float[] widths, float StrSize, string StrRpt, string FrDate, string ToDate, int NOC)
        {
            // Bold 9pt black Calibri, used only for the date heading cell below.
            var fontTableHeading = iTextSharp.text.FontFactory.GetFont("Calibri", 9, iTextSharp.text.Font.BOLD, iTextSharp.text.BaseColor.Black);

            pdfTable = new iTextSharp.text.pdf.PdfPTable(NOC);
            pdfTable.TotalWidth = StrSize;
            // With LockedWidth set, TotalWidth is taken as an absolute width rather than a
            // percentage of the page width.
            pdfTable.LockedWidth = true;
            pdfTable.SetWidths(widths);


            // The heading is written only when ToDate is null, empty or whitespace, so a call with
            // a date range adds nothing to document here.
            if (string.IsNullOrWhiteSpace(ToDate))
            {
                var DateHeadingCell = new
              iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(StrRpt + " ON " + DateTime.Now.ToString("dd/MM/yy"), fontTableHeading))
                {
                    // Colspan equal to the column count makes this single cell fill the whole row,
                    // and the text is centred across the table.
                    Colspan = NOC,
                    HorizontalAlignment = iTextSharp.text.Element.ALIGN_CENTER
                };
                DateHeadingCell.BackgroundColor = new iTextSharp.text.BaseColor(System.Drawing.Color.FromArgb(255, 255, 150));
                pdfTable.AddCell(DateHeadingCell);
                // The heading table goes into the document at once, ahead of anything the caller
                // adds afterwards.
                document.Add(pdfTable);
            }


            pdfTable = new iTextSharp.text.pdf.PdfPTable(NOC);
            pdfTable.TotalWidth = StrSize;
            pdfTable.LockedWidth = true;
            pdfTable.SetWidths(widths);
        }

        /// <summary>
        /// Dno is matched against the detail row's Sno and UserSno against its assignee; GrpCode is
        /// handed to each data-access call unchanged.
        /// </summary>
        public static string TaskCompletedmail(string Dno, string UserSno, string GrpCode)
        {

            try
            {
                // Both ids are concatenated into the SQL text below, so each must first parse as a
                // 64-bit integer; for example "12" passes, while "12a" or "" returns "" before any
                // query runs.
                if (!long.TryParse(Dno, out _) || !long.TryParse(UserSno, out _))
                {
                    return "";
                }

                // Finds the detail row with this Sno and assignee whose status is C, L or H and
                // whose target date falls on the database server's current date, grouped so there
                // is one row per TaskNo. Assigned To lists every assignee of the task with a
                // status label such as CompleteDt or HoldDt and a dd/mm date, and Status maps C, H
                // and L to COMPLETED, HOLD and LIST OUT. Sno is the constant 0, and FEmail holds
                // the creator's email or 0 when it is null.
                DataSet ds = Task1.App_Codes.DB_Access.ExecuteDataSet(@" select x.Sno , x.TaskNo , x.`Assigned By`,  case when x.TaskType='Single' and x.`Assigned By`=x.`Assigned To` then ifnull(x.Names,'Self') else x.`Assigned To` end `Assigned To`,x.TaskType, x.TaskSub,x.Task,x.TargetDate ,x.Remarks, x.Status , x.Mobile, x.assigndate , x.Assigned, x.TUserSno, x.Email , x.FEmail, x.TaskDate from (  SELECT u.Names Assigned, Subuser.Names , 0 Sno , m.TaskNo,u1.names `Assigned By`,  ((SELECT GROUP_CONCAT(DISTINCT CONCAT(u.names,' (',CASE WHEN td.Status='C' THEN 'CompleteDt:' WHEN td.Status='H' THEN 'HoldDt:' WHEN td.Status='L' THEN 'ListoutDt:' ELSE 'TargetDt:' END,DATE_FORMAT(td.TargetDate,'%d/%m'),')') ORDER BY u.names SEPARATOR ', ') FROM task_details td INNER JOIN users u ON td.tusersno=u.sno WHERE td.MasterSno=m.sno)   ) `Assigned To`, CASE WHEN (SELECT COUNT(1) FROM task_details WHERE MasterSno = m.sno) = 1 THEN 'Single' ELSE 'Group' END AS TaskType,   m.tasksub TaskSub , m.Task, DATE_FORMAT(d.TargetDate,'%d/%m/%y') TargetDate, d.Remarks,CASE WHEN d.status='P' THEN IF(DATEDIFF(DATE_FORMAT(d.TargetDate,'%Y/%m/%d'),DATE_FORMAT(NOW(),'%Y/%m/%d'))<0,'TIME OUT',IF(IFNULL(d.TargetDate,0)>0,'PENDING','NT'))  WHEN d.status='O' THEN IF(DATEDIFF(DATE_FORMAT(TargetDate,'%Y/%m/%d'),DATE_FORMAT(NOW(),'%Y/%m/%d'))<0,'TIME OUT',IF(IFNULL(TargetDate,0)>0,'POSTPONED','NT'))  WHEN d.status='C' THEN 'COMPLETED'  WHEN d.status='H' THEN 'HOLD' WHEN d.status='L' THEN 'LIST OUT' WHEN d.status='N' THEN 'CANCEL'   ELSE 'UNKNOWN' END AS Status, GROUP_CONCAT(DISTINCT u.Email SEPARATOR ', ') Email,  ifnull(u1.Email,0) FEmail,GROUP_CONCAT(DISTINCT d.TUserSno SEPARATOR ', ') TUserSno, GROUP_CONCAT(DISTINCT u.Mobile SEPARATOR ', ') Mobile, m.assigndate,DATE_FORMAT(m.taskdate,'%d/%m/%y') TaskDate  FROM  task_details d INNER JOIN  task_master m ON m.sno = d.MasterSno  INNER JOIN  users u ON u.sno = d.TUserSno INNER JOIN users u1 ON u1.sno = m.UserSno  LEFT JOIN sub_users Subuser ON Subuser.sno = m.Sub_Usersno  WHERE (d.Status='C' OR d.Status='L' or d.Status='H') AND d.Sno =" + Dno + " and d.tusersno=" + UserSno + " and  DATE(d.TargetDate) = CURDATE()  GROUP BY m.TaskNo) as x  order by x.`Assigned By`, x.assigndate, x.taskno ;", GrpCode);
                string emailIdSend = "";
                // A null DataSet, no tables or zero rows skips all mailing work, and the method
                // still returns "1".
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    HashSet<string> emailSet = new HashSet<string>();

                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        // ---- From Email column (comma-separated) ----
                        string rawEmails = row["Email"]?.ToString();

                        if (!string.IsNullOrWhiteSpace(rawEmails))
                        {
                            // The Email column is a GROUP_CONCAT joined with ", ", so splitting on
                            // the comma and trimming each piece recovers the single addresses.
                            string[] emails = rawEmails.Split(',');

                            foreach (string email in emails)
                            {
                                string trimmedEmail = email.Trim();
                                try
                                {
                                    MailAddress addr = new MailAddress(trimmedEmail);
                                    emailSet.Add(addr.Address); // unique by email only
                                }
                                catch { /* ignore invalid emails */ }
                            }
                        }

                        // ---- From FEmail column (comma-separated) ----
                        string rawFEmails = row["FEmail"]?.ToString();

                        if (!string.IsNullOrWhiteSpace(rawFEmails))
                        {
                            // FEmail is the task creator's address; when the creator has none, the
                            // query supplies "0", which has no "@" and is dropped by the
                            // MailAddress check.
                            string[] fEmails = rawFEmails.Split(',');

                            foreach (string fEmail in fEmails)
                            {
                                string trimmedFEmail = fEmail.Trim();
                                try
                                {
                                    MailAddress addr = new MailAddress(trimmedFEmail);
                                    emailSet.Add(addr.Address);
                                    // unique by email only
                                }
                                catch { /* ignore invalid emails */ }
                            }
                        }
                    }

                    // The joined ", " list suits SendHTMLMail, whose To.Add accepts several
                    // comma-separated addresses in one string.
                    emailIdSend = string.Join(", ", emailSet);




                    // The query returns 0 in every Sno cell, so this loop rewrites it with
                    // positions 1, 2, 3 and so on. The indexer "SNo" finds the "Sno" column
                    // because DataTable column lookup falls back to a case-insensitive match.
                    int i = 0;
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        i = i + 1;
                        row["SNo"] = i;
                    }


                    // The subject and header text come from the first row's Status: COMPLETED
                    // gives "Completed Task", HOLD gives "HOLD Task", and any other value gives
                    // "List Out Task". The query's filter leaves LIST OUT as the only other status
                    // here.
                    string msub = "";

                    if (ds.Tables[0].Rows[0]["Status"].ToString() == "COMPLETED")
                    {
                        msub = "Completed Task";
                    }
                    else if (ds.Tables[0].Rows[0]["Status"].ToString() == "HOLD")
                    {
                        msub = "HOLD Task";
                    }else
                    {
                        msub = "List Out Task";
                    }

                    // Sender settings are read from the first Emailurl row: SendEmailID is the
                    // sender and login, SendEmailPWD the password, and Type is passed as the SMTP
                    // host. An empty table throws at Rows[0] only when there are recipients, and
                    // the catch then returns "".
                    string query = " select * from  Emailurl ";
                    DataTable MTask = Task1.App_Codes.DB_Access.ExecuteDataTable(query, GrpCode);
                    // The HTML body is built before the recipient check, so it is built even when
                    // no valid address was found.
                    var htmlBody = BuildTodayTaskHtmlFromDataTableCompleted(DateTime.Now, ds.Tables[0], msub);
                    if (emailIdSend != "")
                    {
                        // Sends with a subject such as "Completed Task - #1045"; SendHTMLMail adds
                        // the "Reg: " prefix. Any SMTP failure propagates to the catch below and
                        // makes the method return "".
                        SendHTMLMail(MTask.Rows[0]["SendEmailID"].ToString(), MTask.Rows[0]["SendEmailPWD"].ToString(), MTask.Rows[0]["Type"].ToString(), msub + " - #" + ds.Tables[0].Rows[0]["TaskNo"], htmlBody, emailIdSend);
                    }
                }

                return "1";
            }
            catch
            {
                return "";
            }
        }


        /// <summary>
        /// Renders a self-contained HTML email page for the table's rows. A header shows Status,
        /// the date as dd-MM-yy and a 12-hour time; below it each row becomes a bordered card of
        /// five label/value rows. Row values are HTML-encoded, and blank values show as "--".
        /// </summary>
        private static string BuildTodayTaskHtmlFromDataTableCompleted(DateTime date, DataTable table, string Status)
        {
            // ---------------- helpers ----------------
            string GetStr(DataRow r, string col)
            {
                // GetStr returns "" for a null table or row, a missing column or DBNull, and
                // otherwise the trimmed text, so the template never receives null.
                if (table == null || r == null) return "";
                if (!table.Columns.Contains(col)) return "";
                var v = r[col];
                if (v == null || v == DBNull.Value) return "";
                return Convert.ToString(v)?.Trim() ?? "";
            }

            // CellPlain HTML-encodes its text, so "R&D" becomes "R&amp;D". CellDash does the same
            // but shows "--" when the text is blank or whitespace.
            string CellPlain(string s) => WebUtility.HtmlEncode(s ?? "");
            string CellDash(string s) => !string.IsNullOrWhiteSpace(s) ? CellPlain(s) : "--";

            var sb = new StringBuilder();

            // "hh:mm tt" gives a 12-hour clock whose AM/PM designator comes from the current
            // culture.
            string dateTxt = WebUtility.HtmlEncode(date.ToString("dd-MM-yy")); // exactly dd-MM-yy
            string timeTxt = WebUtility.HtmlEncode(date.ToString("hh:mm tt"));

            // ---------------- layout globals ----------------
            int containerW = 420; // change here => width auto changes
            // containerW sets both width and max-width of the card wrapper. Its min-width is fixed
            // at 320px, and the media query stretches it to 100% on screens 480px wide or
            // narrower.
            string borderColor = "#1f2937";

            // layout widths
            int typeW = 60;
            // typeW and statusW fix the pixel widths of the label and value cells in the nested
            // right-hand tables of card rows 1 and 2.
            int statusW = 90;

            // font sizes
            int fsBase = 14;      // base font size
            int fsMini = 12;
            int fsBadge = 11;
            int fsHeader = 19;
            // fsLabel sizes most card text. fsBadge sizes only the status chip, and fsHeader and
            // fsMini size the title and time pill.
            int fsLabel = 13;

            // line heights
            int lhLabel = 14;
            int lhTitle = 23;
            // The body line-height is lhLabel + 3, which is 17px. In the interpolated templates,
            // doubled braces become literal CSS braces and single braces insert values.
            int lhMeta = 12;

            // ---------------- html start ----------------
            sb.Append($@"
<!DOCTYPE html>
<html>
<head>
  <meta charset='utf-8' />
  <meta name='viewport' content='width=device-width, initial-scale=1' />
  <title>New Task Details</title>
  <style>
    body, table, td, div, span, b {{ -webkit-text-size-adjust:100%; -ms-text-size-adjust:100%; }}
    img {{ border:0; outline:none; text-decoration:none; }}
    table {{ border-collapse:collapse; }}
    @media only screen and (max-width:480px) {{
      .container {{ width:100% !important; max-width:100% !important; }}
      .pad {{ padding-left:12px !important; padding-right:12px !important; }}
    }}
  </style>
</head>

<body style='margin:0;padding:0;background:#f4f6f8;text-align:center;font-size:{fsBase}px;line-height:{lhLabel + 3}px;'>
  <table width='100%' cellpadding='0' cellspacing='0' border='0' style='background:#f4f6f8;'>
    <tr>
      <td align='center' style='padding:18px 10px;text-align:center;'>

        <!-- Outer wrapper (responsive) -->
        <table class='container' width='{containerW}' align='center' cellpadding='0' cellspacing='0' border='0'
               style='width:{containerW}px;max-width:{containerW}px;min-width:320px;margin:0 auto;background:#ffffff;border:1px solid {borderColor};border-radius:14px;overflow:hidden;'>
          <!-- Header -->
          <tr>
            <td class='pad' style='background:#1f5bd8;padding:18px 18px 14px 18px;text-align:left;'>
              <div style='font-family:Segoe UI,Arial,sans-serif;font-size:{fsHeader}px;line-height:{lhTitle}px;font-weight:800;color:#fff;'>
               {Status} Details ({dateTxt})
              </div>

              <div style='margin-top:10px;'>
                <span style='display:inline-block;font-family:Segoe UI,Arial,sans-serif;font-size:{fsMini}px;line-height:{lhMeta}px;color:#fff;
                             padding:6px 10px;border:1px solid rgba(255,255,255,0.35);border-radius:999px;font-weight:800;'>
                  Time: {timeTxt}
                </span>
              </div>
            </td>
          </tr>

          <!-- Body -->
          <tr>
            <td class='pad' style='padding:14px 14px 16px 14px;background:#ffffff;text-align:left;'>
");

            // ---------------- no rows ----------------
            if (table == null || table.Rows.Count == 0)
            {
                // A null or empty table produces one "No tasks found." box instead of cards.
                sb.Append($@"
              <table width='100%' cellpadding='0' cellspacing='0' border='0'
                     style='border:1px solid {borderColor};border-radius:10px;overflow:hidden;'>
                <tr>
                  <td style='padding:12px 10px;font-family:Segoe UI,Arial,sans-serif;font-size:{fsLabel}px;color:#6b7280;'>
                    No tasks found.
                  </td>
                </tr>
              </table>
");
                // These closing tags end the elements opened by the start template; returning here
                // means the row loop never runs. They must stay in step with the identical closing
                // block at the end.
                sb.Append(@"
            </td>
          </tr>
        </table>

      </td>
    </tr>
  </table>
</body>
</html>
");
                return sb.ToString();
            }

            // ---------------- rows ----------------
            foreach (DataRow row in table.Rows)
            {
                string sno = GetStr(row, "Sno");
                string taskNo = GetStr(row, "TaskNo");

                // Each field is read by column name through GetStr, so a column missing from the
                // table shows as "--" rather than throwing.
                string taskType = GetStr(row, "TaskType");
                string assignedBy = GetStr(row, "Assigned By");
                string assignedTo = GetStr(row, "Assigned To");
                string taskSub = GetStr(row, "TaskSub");
                string task = GetStr(row, "Task");
                string statusText = GetStr(row, "Status");
                string dtText = GetStr(row, "TaskDate");

                // AssignedTo multiline with color based on keywords
                string[] assignedToParts = assignedTo.Split(',');
                // The comma-separated assignee list is split into one line per person; for example
                // "A (CompleteDt:dd/mm), B (TargetDt:dd/mm)" becomes a green bold A line, a <br>
                // and a plain bold B line.
                string assignedToHtml = "";

                for (int i = 0; i < assignedToParts.Length; i++)
                {
                    string part = assignedToParts[i].Trim();

                    // The keyword test uses the raw part and the output uses the encoded one; the
                    // status labels contain no characters that encoding changes.
                    string partHtml = CellPlain(part);

                    // The colour is chosen by the first keyword found: CompleteDt is green,
                    // ListoutDt purple, HoldDt red, and anything else stays the default colour.
                    if (part.Contains("CompleteDt:"))
                        assignedToHtml += "<span style='color:green;'><b>" + partHtml + "</b></span>";
                    else if (part.Contains("ListoutDt:"))
                        assignedToHtml += "<span style='color:purple;'><b>" + partHtml + "</b></span>";
                    else if (part.Contains("HoldDt:"))
                        assignedToHtml += "<span style='color:red;'><b>" + partHtml + "</b></span>";
                    else
                        assignedToHtml += "<b>" + partHtml + "</b>";

                    // <br> goes only between parts, never after the last. An empty Assigned To
                    // still yields one empty "<b></b>".
                    if (i < assignedToParts.Length - 1)
                        assignedToHtml += "<br>";
                }

                // TaskType bold
                string tasktypeValue = string.IsNullOrWhiteSpace(taskType)
                    ? "<span style='color:#6b7280;'>--</span>"
                    : $"<b style='font-size:{fsLabel}px;line-height:{lhLabel}px;color:#111827;'>{CellPlain(taskType)}</b>";

                // Status chip
                string statusValue = string.IsNullOrWhiteSpace(statusText)
                    ? "<span style='color:#6b7280;'>--</span>"
                    : $@"<span style='display:inline-block;padding:3px 9px;border:1px solid #ff9a9a;color:#d80000;border-radius:999px;
     font-weight:800;font-size:{fsBadge}px;line-height:12px;vertical-align:middle;margin-left:6px;'>
     {CellPlain(statusText)}
</span>";

                // Each card has five rows separated by one-line border rows: TaskNo, TaskDt and
                // TaskType; then Assigned By and Status; then Assigned To, TaskSub and Task, each
                // spanning the two right columns. assignedToHtml, tasktypeValue and statusValue
                // are inserted already built and encoded; the other values go through CellDash
                // here.
                sb.Append($@"
              <!-- Task Card -->
              <table width='100%' cellpadding='0' cellspacing='0' border='0'
                     style='table-layout:fixed;border:1px solid {borderColor};border-radius:10px;border-collapse:separate;border-spacing:0;margin-bottom:12px;overflow:hidden;'>
                <colgroup>
                  <col style='width:35%;'>
                  <col style='width:45%;'>
                  <col style='width:38%;'>
                </colgroup>

                <!-- Row 1 -->
                <tr>
                  <td style='padding:10px 10px;font-family:Segoe UI,Arial,sans-serif;font-size:{fsLabel}px;white-space:nowrap;vertical-align:;'>
                    <span style='color:#6b7280;'>TaskNo :</span> <b>{CellDash(taskNo)}</b>
                  </td>

                  <td style='padding:10px 10px;font-family:Segoe UI,Arial,sans-serif;font-size:{fsLabel}px;white-space:nowrap;vertical-align:middle;'>
                    <span style='color:#6b7280;'>TaskDt :</span> <b>{CellDash(dtText)}</b>
                  </td>

                  <!-- TaskType -->
                  <td align='right' style='padding:10px 6px;font-family:Segoe UI,Arial,sans-serif;text-align:right;white-space:nowrap;vertical-align:middle;'>
                    <table cellpadding='0' cellspacing='0' border='0' align='right' style='border-collapse:collapse;'>
                      <tr>
                        <td style='width:{typeW}px;color:#6b7280;font-size:{fsLabel}px;line-height:{lhLabel}px;vertical-align:middle;text-align:left;white-space:nowrap;'>
                          TaskType : 
                        </td>
                        <td style='width:{statusW}px;vertical-align:middle;text-align:left;white-space:nowrap;'>
                          {tasktypeValue}
                        </td>
                      </tr>
                    </table>
                  </td>
                </tr>

                <tr><td colspan='3' style='border-top:1px solid {borderColor};'></td></tr>

                <!-- Row 2 -->
                <tr>
                  <td style='padding:10px 10px;font-family:Segoe UI,Arial,sans-serif;font-size:{fsLabel}px;color:#6b7280;white-space:nowrap;vertical-align:middle;'>
                    Assigned By
                  </td>

                  <td style='padding:10px 10px;font-family:Segoe UI,Arial,sans-serif;font-size:{fsLabel}px;white-space:nowrap;vertical-align:middle;'>
                    <b>{CellDash(assignedBy)}</b>
                  </td>

                  <!-- Status -->
                  <td align='right' style='padding:10px 6px;font-family:Segoe UI,Arial,sans-serif;text-align:right;white-space:nowrap;vertical-align:middle;'>
                    <table cellpadding='0' cellspacing='0' border='0' align='right' style='border-collapse:collapse;'>
                      <tr>
                        <td style='width:{typeW}px;color:#6b7280;font-size:{fsLabel}px;line-height:{lhLabel}px;vertical-align:middle;text-align:left;white-space:nowrap;'>
                          Status :
                        </td>
                        <td style='width:{statusW}px;vertical-align:middle;text-align:left;white-space:nowrap;'>
                          {statusValue}
                        </td>
                      </tr>
                    </table>
                  </td>
                </tr>

                <tr><td colspan='3' style='border-top:1px solid {borderColor};'></td></tr>


          <!-- Row 3 -->
<tr>
  <td style='padding:10px 10px;font-family:Segoe UI,Arial,sans-serif;font-size:{fsLabel}px;color:#6b7280;white-space:nowrap;vertical-align:middle;'>
    Assigned To
  </td>

  <td colspan='2' style='padding:10px 10px;font-family:Segoe UI,Arial,sans-serif;font-size:13px;word-break:break-word;vertical-align:middle;'>
    {assignedToHtml}
  </td>
</tr>

<tr><td colspan='3' style='border-top:1px solid {borderColor};'></td></tr>


                <!-- Row 4 -->
                <tr>
                  <td style='padding:12px 10px;font-family:Segoe UI,Arial,sans-serif;font-size:{fsLabel}px;color:#6b7280;white-space:nowrap;vertical-align:middle;'>
                    TaskSub
                  </td>
                  <td colspan='2' style='padding:12px 10px;font-family:Segoe UI,Arial,sans-serif;font-size:{fsLabel}px;word-break:break-word;vertical-align:middle;'>
                    <b>{CellDash(taskSub)}</b>
                  </td>
                </tr>

                <tr><td colspan='3' style='border-top:1px solid {borderColor};'></td></tr>

                <!-- Row 5 -->
                <tr>
                  <td style='padding:12px 10px;font-family:Segoe UI,Arial,sans-serif;font-size:{fsLabel}px;color:#6b7280;white-space:nowrap;vertical-align:middle;'>
                    Task
                  </td>
                  <td colspan='2' style='padding:12px 10px;font-family:Segoe UI,Arial,sans-serif;font-size:{fsLabel}px;word-break:break-word;vertical-align:middle;'>
                    <b>{CellDash(task)}</b>
                  </td>
                </tr>

              </table>
");
            }

            // Closes the body cell, the wrapper table, the outer table and the document after the
            // last card.
            sb.Append(@"
            </td>
          </tr>
        </table>

      </td>
    </tr>
  </table>
</body>
</html>
");

            return sb.ToString();
        }

        /// <summary>
        /// Mails the pending or postponed assignees of one task. It returns "" when TaskNo does not
        /// parse as a long or when anything throws, and "1" otherwise, including when no rows
        /// matched.
        /// </summary>
        public static string TaskReminder(string TaskNo , string GrpCode)
        {

            try
            {
                // TaskNo is concatenated into the SQL text below, so a non-numeric value returns
                // "" before any query runs.
                if (!long.TryParse(TaskNo, out _))
                {
                    return "";
                }

                // Selects the task's detail rows with status P or O, one row per TaskNo. For P the
                // status is TIME OUT when the target date is before today, PENDING when a target
                // date is set, and NT otherwise. O works the same way, with POSTPONED in place of
                // PENDING. Here Assigned To lists every assignee with a TargetDt label, whatever
                // each one's status.
                DataSet ds = Task1.App_Codes.DB_Access.ExecuteDataSet(@" select x.Sno , x.TaskNo , x.`Assigned By`,  case when x.TaskType='Single' and x.`Assigned By`=x.`Assigned To` then ifnull(x.Names,'Self') else x.`Assigned To` end `Assigned To`,x.TaskType, x.TaskSub,x.Task,x.TargetDate ,x.Remarks, x.Status , x.Mobile, x.assigndate , x.Assigned, x.TUserSno, x.Email , x.FEmail, x.TaskDate from (  SELECT u.Names Assigned, Subuser.Names , 0 Sno , m.TaskNo,u1.names `Assigned By`,  (SELECT GROUP_CONCAT(CONCAT(u.names, '  (TargetDt:', DATE_FORMAT(TargetDate,'%d/%m'),')')ORDER BY u.names SEPARATOR ', ') FROM task_details td inner join users u on td.tusersno=u.sno WHERE MasterSno in (m.sno)) `Assigned To`, CASE WHEN (SELECT COUNT(1) FROM task_details WHERE MasterSno = m.sno) = 1 THEN 'Single' ELSE 'Group' END AS TaskType,   m.tasksub TaskSub , m.Task, DATE_FORMAT(d.TargetDate,'%d/%m/%y') TargetDate, d.Remarks,CASE WHEN d.status='P' THEN IF(DATEDIFF(DATE_FORMAT(d.TargetDate,'%Y/%m/%d'),DATE_FORMAT(NOW(),'%Y/%m/%d'))<0,'TIME OUT',IF(IFNULL(d.TargetDate,0)>0,'PENDING','NT'))  WHEN d.status='O' THEN IF(DATEDIFF(DATE_FORMAT(TargetDate,'%Y/%m/%d'),DATE_FORMAT(NOW(),'%Y/%m/%d'))<0,'TIME OUT',IF(IFNULL(TargetDate,0)>0,'POSTPONED','NT'))  WHEN d.status='C' THEN 'COMPLETED'  WHEN d.status='H' THEN 'HOLD' WHEN d.status='L' THEN 'LIST OUT' WHEN d.status='N' THEN 'CANCEL'   ELSE 'UNKNOWN' END AS Status, GROUP_CONCAT(DISTINCT u.Email SEPARATOR ', ') Email,  ifnull(u1.Email,0) FEmail,GROUP_CONCAT(DISTINCT d.TUserSno SEPARATOR ', ') TUserSno, GROUP_CONCAT(DISTINCT u.Mobile SEPARATOR ', ') Mobile, m.assigndate,DATE_FORMAT(m.taskdate,'%d/%m/%y') TaskDate  FROM  task_details d INNER JOIN  task_master m ON m.sno = d.MasterSno  INNER JOIN  users u ON u.sno = d.TUserSno INNER JOIN users u1 ON u1.sno = m.UserSno  LEFT JOIN sub_users Subuser ON Subuser.sno = m.Sub_Usersno  WHERE (d.Status='P' OR d.Status='O') AND m.TaskNo =" + TaskNo + "  GROUP BY m.TaskNo) as x  order by x.`Assigned By`, x.assigndate, x.taskno ;", GrpCode);
                string emailIdSend = "";
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // Recipients are gathered exactly as in TaskCompletedmail: distinct,
                    // case-sensitive, with unparseable pieces and the "0" placeholder dropped.
                    HashSet<string> emailSet = new HashSet<string>();

                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        // ---- From Email column (comma-separated) ----
                        string rawEmails = row["Email"]?.ToString();

                        if (!string.IsNullOrWhiteSpace(rawEmails))
                        {
                            string[] emails = rawEmails.Split(',');

                            foreach (string email in emails)
                            {
                                string trimmedEmail = email.Trim();
                                try
                                {
                                    MailAddress addr = new MailAddress(trimmedEmail);
                                    emailSet.Add(addr.Address); // unique by email only
                                }
                                catch { /* ignore invalid emails */ }
                            }
                        }

                        // ---- From FEmail column (comma-separated) ----
                        string rawFEmails = row["FEmail"]?.ToString();

                        if (!string.IsNullOrWhiteSpace(rawFEmails))
                        {
                            string[] fEmails = rawFEmails.Split(',');

                            foreach (string fEmail in fEmails)
                            {
                                string trimmedFEmail = fEmail.Trim();
                                try
                                {
                                    MailAddress addr = new MailAddress(trimmedFEmail);
                                    emailSet.Add(addr.Address); // unique by email only
                                }
                                catch { /* ignore invalid emails */ }
                            }
                        }
                    }

                    emailIdSend = string.Join(", ", emailSet);





                    // Replaces the constant 0 in Sno with 1-based row positions.
                    int i = 0;
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        i = i + 1;
                        row["SNo"] = i;
                    }

                    string query = " select * from  Emailurl ";
                    DataTable MTask = Task1.App_Codes.DB_Access.ExecuteDataTable(query, GrpCode);
                    // The reminder body comes from BuildTodayTaskHtmlFromDataTable, which takes no
                    // status text, unlike the completed-task builder.
                    var htmlBody = BuildTodayTaskHtmlFromDataTable(DateTime.Now, ds.Tables[0]);
                    if (emailIdSend != "")
                    {
                        // The subject uses the TaskNo argument rather than the row value, so it
                        // arrives as "Reg: New Task – #1045".
                        SendHTMLMail(MTask.Rows[0]["SendEmailID"].ToString(), MTask.Rows[0]["SendEmailPWD"].ToString(), MTask.Rows[0]["Type"].ToString(), "New Task – #" + TaskNo, htmlBody, emailIdSend);
                    }
                }

                return "1";
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Sends one HTML message and returns "1", or returns "" without sending when toEmail is
        /// blank. senderId serves as both the From address and the SMTP user name. Failures from
        /// MailAddress or Send are not caught here and reach the caller.
        /// </summary>
        public static string SendHTMLMail(string senderId, string senderPassword, string smtpHost, string subject, string htmlBody, string toEmail)
        {
            if (string.IsNullOrWhiteSpace(toEmail)) return "";

            using (MailMessage msg = new MailMessage())
            {
                msg.From = new MailAddress(senderId);
                // To.Add parses a comma-separated string, so the joined list from the callers
                // becomes separate recipients.
                msg.To.Add(toEmail);

                // Every subject is prefixed with "Reg: ".
                msg.Subject = "Reg: " + subject;
                msg.IsBodyHtml = true;
                msg.Body = htmlBody;

                // Port 587 with EnableSsl makes SmtpClient upgrade the connection with STARTTLS
                // before authenticating. Both the client and the message are disposed once Send
                // returns or throws.
                using (SmtpClient smtp = new SmtpClient(smtpHost, 587))
                {
                    smtp.EnableSsl = true;
                    smtp.Credentials = new NetworkCredential(senderId, senderPassword);
                    smtp.Send(msg);
                }
            }
            return "1";
        }
    }

}
