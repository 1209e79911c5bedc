/*
 * Builds task summaries for WhatsApp delivery and as an HTML email-style page. The HTML builder
 * turns each DataRow into a bordered card, HTML-encoding every column value. The two Whatsapp
 * methods first check that the company row for GrpCode has Whatsappflag 'Y', then query one task's
 * details. They pass the rows to ExportModernTaskToPng with a file path under the group's folder.
 * They then insert one message row per distinct 10-digit mobile number into that day's ws_ddMMyy
 * table, pointing at a URL built from serverIP and the same file name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace TaskSvr
{
    public partial class Task : ITask
    {
        /// <summary>
        /// Output is the page head, then either a single "No tasks found." box or one card per row,
        /// then the closing tags. A null table and an empty table both take the "No tasks found."
        /// branch.
        /// </summary>
        private static string BuildTodayTaskHtmlFromDataTable(DateTime date, DataTable table)
        {
            // Returns "" for a null table or row, a column the table lacks, or a null/DBNull
            // value; otherwise the trimmed text. A row missing "TaskType" therefore renders as
            // "--" instead of throwing.
            string GetStr(DataRow r, string col)
            {
                if (table == null || r == null) return "";
                if (!table.Columns.Contains(col)) return "";
                object v = r[col];
                if (v == null || v == DBNull.Value) return "";
                return Convert.ToString(v)?.Trim() ?? "";
            }

            // Every value from the table goes through this before it is placed in markup, so "<"
            // in a subject shows as text and does not become a tag.
            string CellPlain(string s) => WebUtility.HtmlEncode(s ?? "");
            // Blank or whitespace-only values show as "--"; for example CellDash("  ") gives "--"
            // and CellDash("A&B") gives "A&amp;B".
            string CellDash(string s) => !string.IsNullOrWhiteSpace(s) ? CellPlain(s) : "--";

            var sb = new StringBuilder();

            // Day-month-two-digit-year is used for the header title.
            string dateStr = WebUtility.HtmlEncode(date.ToString("dd-MM-yy"));
            // "hh" with "tt" is a 12-hour clock, so 14:05 renders as "02:05 PM".
            string timeStr = WebUtility.HtmlEncode(date.ToString("hh:mm tt"));


            // Because this template goes through string.Format, every literal CSS brace is doubled
            // ({{ }}). A single brace added to the style block would throw FormatException, and
            // placeholders {0} to {11} must line up with the twelve arguments at the end.
            sb.Append(string.Format(@"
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

<body style='margin:0;padding:0;background:#f4f6f8;text-align:center;font-size:{0}px;line-height:{1}px;'>
  <table width='100%' cellpadding='0' cellspacing='0' border='0' style='background:#f4f6f8;'>
    <tr>
      <td align='center' style='padding:18px 10px;text-align:center;'>

        <!-- Outer wrapper (responsive) -->
        <table class='container' width='{2}' align='center' cellpadding='0' cellspacing='0' border='0'
               style='width:{3}px;max-width:{4}px;min-width:320px;margin:0 auto;background:#ffffff;border:1px solid {5};border-radius:14px;overflow:hidden;'>
          <!-- Header -->
          <tr>
            <td class='pad' style='background:#1f5bd8;padding:18px 18px 14px 18px;text-align:left;'>
              <div style='font-family:Segoe UI,Arial,sans-serif;font-size:{6}px;line-height:{7}px;font-weight:800;color:#fff;'>
                New Task Details ({8})
              </div>

              <div style='margin-top:10px;'>
                <span style='display:inline-block;font-family:Segoe UI,Arial,sans-serif;font-size:{9}px;line-height:{10}px;color:#fff;
                             padding:6px 10px;border:1px solid rgba(255,255,255,0.35);border-radius:999px;font-weight:800;'>
                  Time: {11}
                </span>
              </div>
            </td>
          </tr>

          <!-- Body -->
          <tr>
            <td class='pad' style='padding:14px 14px 16px 14px;background:#ffffff;text-align:left;'>
",
        14, 17, 420, 420, 420, "#1f2937", 19, 23, dateStr, 12, 12, timeStr));




            // The Rows.Count check must come after the null check, which the || short-circuit
            // guarantees.
            if (table == null || table.Rows.Count == 0)
            {
                sb.Append(string.Format(@"
              <table width='100%' cellpadding='0' cellspacing='0' border='0'
                     style='border:1px solid {0};border-radius:10px;overflow:hidden;'>
                <tr>
                  <td style='padding:12px 10px;font-family:Segoe UI,Arial,sans-serif;font-size:{1}px;color:#6b7280;'>
                    No tasks found.
                  </td>
                </tr>
              </table>
", "#1f2937", 13));
            }
            else
            {
                // Each row becomes its own fixed-layout table, so cards stack vertically with a
                // 12px bottom margin.
                foreach (DataRow ce in table.Rows)
                {
                    // Column names must match the query aliases exactly, including the spaces in
                    // "Assigned By" and "Assigned To"; a mismatch silently yields "--".
                    var Sno = GetStr(ce, "Sno");
                    var taskNo = GetStr(ce, "TaskNo");
                    var taskType = GetStr(ce, "TaskType");
                    var assignedBy = GetStr(ce, "Assigned By");
                    var assignedTo = GetStr(ce, "Assigned To");
                    var taskSub = GetStr(ce, "TaskSub");
                    var task = GetStr(ce, "Task");
                    var status = GetStr(ce, "Status");
                    var taskDate = GetStr(ce, "TaskDate");
                    // An empty "Assigned To" splits into one empty item, which renders as an empty
                    // bold tag and no line break.
                    var aname = assignedTo.Split(',');
                    string stringWithBreaks = "";
                    for (int i = 0; i < aname.Length; i++)
                    {
                        string item = aname[i].Trim();
                        // Splits each assignee on the literal "TargetDt-". "Ravi TargetDt-12/03,
                        // Anu" gives "<b>Ravi</b> TargetDt: <b>12/03</b>", a <br>, then
                        // "<b>Anu</b>". An item without the marker is shown whole in bold.
                        string[] parts = item.Split(new[] { "TargetDt-" }, StringSplitOptions.None);

                        // Only parts[0] and parts[1] are used, so text after a second "TargetDt-"
                        // in the same item is dropped.
                        if (parts.Length > 1)
                        {
                            stringWithBreaks += "<b>" + CellPlain(parts[0].Trim()) + "</b> <span style='color:#6b7280;'>TargetDt:</span> <b>" + CellPlain(parts[1].Trim()) + "</b>";
                        }
                        else
                        {
                            stringWithBreaks += $"<b>{CellPlain(item)}</b>";
                        }

                        // The <br> goes between items only, so there is no trailing break after
                        // the last assignee.
                        if (i < aname.Length - 1)
                        {
                            stringWithBreaks += "<br>";
                        }
                    }


                    // Blank TaskType becomes a grey "--" span instead of an empty bold tag. The
                    // status badge below applies the same rule.
                    string taskTypeHtml = string.IsNullOrWhiteSpace(taskType) ? "<span style='color:#6b7280;'>--</span>"
                        : string.Format("<b style='font-size:{0}px;line-height:14px;color:#111827;'>{1}</b>", 13, CellPlain(taskType));

                    // Smaller Status badge
                    string statusBadge = string.IsNullOrWhiteSpace(status) ? "<span style='color:#6b7280;'>--</span>"
                        : string.Format(@"<span style='display:inline-block;padding:3px 9px;border:1px solid #ff9a9a;color:#d80000;border-radius:999px;
                               font-weight:800;font-size:{0}px;line-height:12px;vertical-align:middle;'>
                        {1}
                    </span>", 11, CellPlain(status));

                    // The 28 placeholders {0} to {27} map positionally to the argument list
                    // closing this call. Row 3 ({18},{19}) receives stringWithBreaks unencoded
                    // because its pieces were already encoded per item, while the other text cells
                    // go through CellDash here.
                    sb.Append(string.Format(@"
              <!-- Task Card -->
              <table width='100%' cellpadding='0' cellspacing='0' border='0'
                     style='table-layout:fixed;border:1px solid {0};border-radius:10px;border-collapse:separate;border-spacing:0;margin-bottom:12px;overflow:hidden;'>
                <colgroup>
                  <col style='width:35%;'>
                  <col style='width:45%;'>
                  <col style='width:35%;'>
                </colgroup>

                <!-- Row 1 -->
                <tr>
                  <td style='padding:10px 10px;font-family:Segoe UI,Arial,sans-serif;font-size:{1}px;white-space:nowrap;vertical-align:;'>
                    <span style='color:#6b7280;'>TaskNo :</span> <b>{2}</b>
                  </td>

                  <td style='padding:10px 10px;font-family:Segoe UI,Arial,sans-serif;font-size:{3}px;white-space:nowrap;vertical-align:middle;'>
                    <span style='color:#6b7280;'>TaskDt :</span> <b>{4}</b>
                  </td>

                  <!-- TaskType -->
                  <td align='right' style='padding:10px 6px;font-family:Segoe UI,Arial,sans-serif;text-align:right;white-space:nowrap;vertical-align:middle;'>
                    <table cellpadding='0' cellspacing='0' border='0' align='right' style='border-collapse:collapse;'>
                      <tr>
                        <td style='width:{5}px;color:#6b7280;font-size:{6}px;line-height:14px;vertical-align:middle;text-align:left;white-space:nowrap;'>
                          TaskType : 
                        </td>
                        <td style='width:{7}px;vertical-align:middle;text-align:left;white-space:nowrap;'>
                          {8}
                        </td>
                      </tr>
                    </table>
                  </td>
                </tr>

                <tr><td colspan='3' style='border-top:1px solid {9};'></td></tr>

                <!-- Row 2 -->
                <tr>
                  <td style='padding:10px 10px;font-family:Segoe UI,Arial,sans-serif;font-size:{10}px;color:#6b7280;white-space:nowrap;vertical-align:middle;'>
                    Assigned By
                  </td>

                  <td style='padding:10px 10px;font-family:Segoe UI,Arial,sans-serif;font-size:{11}px;white-space:nowrap;vertical-align:middle;'>
                    <b>{12}</b>
                  </td>

                  <!-- Status -->
                  <td align='right' style='padding:10px 6px;font-family:Segoe UI,Arial,sans-serif;text-align:right;white-space:nowrap;vertical-align:middle;'>
                    <table cellpadding='0' cellspacing='0' border='0' align='right' style='border-collapse:collapse;'>
                      <tr>
                        <td style='width:{13}px;color:#6b7280;font-size:{14}px;line-height:14px;vertical-align:middle;text-align:left;white-space:nowrap;'>
                          Status :
                        </td>
                        <td style='width:{15}px;vertical-align:middle;text-align:left;white-space:nowrap;'>
                          {16}
                        </td>
                      </tr>
                    </table>
                  </td>
                </tr>

                <tr><td colspan='3' style='border-top:1px solid {17};'></td></tr>


          <!-- Row 3 -->
<tr>
  <td style='padding:10px 10px;font-family:Segoe UI,Arial,sans-serif;font-size:{18}px;color:#6b7280;white-space:nowrap;vertical-align:middle;'>
    Assigned To
  </td>

  <td colspan='2' style='padding:10px 10px;font-family:Segoe UI,Arial,sans-serif;font-size:13px;word-break:break-word;vertical-align:middle;'>
    {19}
  </td>
</tr>

<tr><td colspan='3' style='border-top:1px solid {20};'></td></tr>


                <!-- Row 4 -->
                <tr>
                  <td style='padding:12px 10px;font-family:Segoe UI,Arial,sans-serif;font-size:{21}px;color:#6b7280;white-space:nowrap;vertical-align:middle;'>
                    TaskSub
                  </td>
                  <td colspan='2' style='padding:12px 10px;font-family:Segoe UI,Arial,sans-serif;font-size:{22}px;word-break:break-word;vertical-align:middle;'>
                    <b>{23}</b>
                  </td>
                </tr>

                <tr><td colspan='3' style='border-top:1px solid {24};'></td></tr>

                <!-- Row 5 -->
                <tr>
                  <td style='padding:12px 10px;font-family:Segoe UI,Arial,sans-serif;font-size:{25}px;color:#6b7280;white-space:nowrap;vertical-align:middle;'>
                    Task
                  </td>
                  <td colspan='2' style='padding:12px 10px;font-family:Segoe UI,Arial,sans-serif;font-size:{26}px;word-break:break-word;vertical-align:middle;'>
                    <b>{27}</b>
                  </td>
                </tr>

              </table>
", "#1f2937", 13, CellDash(taskNo),
           13, CellDash(taskDate),
           60, 13, 90, taskTypeHtml,
           "#1f2937",
           13, 13, CellDash(assignedBy),
           60, 13, 90, statusBadge,
           "#1f2937",
           13, stringWithBreaks,
           "#1f2937",
           13, 13, CellDash(taskSub),
           "#1f2937",
           13, 13, CellDash(task)
));
                }
            }

            // Closes the body cell, the container table and the outer table opened in the head
            // template, so it must run on both the empty and non-empty paths.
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

            // The result is a complete HTML document string.
            return sb.ToString();
        }

        /// <summary>
        /// Returns "1" when it runs without an exception, including when the company is not enabled
        /// or no row matches. It returns "" when Dno or UserSno is not an integer, or when anything
        /// throws.
        /// </summary>
        public static string WhatsappUpdatedTask(string Dno, string UserSno, string GrpCode)
        {
            try
            {
                // The second argument is "main" for this company lookup but GrpCode for the task
                // queries and inserts below.
                DataSet data = Task1.App_Codes.DB_Access.ExecuteDataSet("select * from company where code='" + SqlText(GrpCode) + "' and Whatsappflag='Y'", "main");
                if (data != null && data.Tables.Count > 0 && data.Tables[0].Rows.Count > 0)
                {
                    // Dno and UserSno are spliced directly into the next query, so this check
                    // limits them to integer text before that happens.
                    if (!long.TryParse(Dno, out _) || !long.TryParse(UserSno, out _))
                    {
                        return "";
                    }
                    // Selects the detail row Dno for user UserSno whose TargetDate is today and
                    // whose status is C, L or H, grouped per TaskNo. For a Single task where
                    // assigner and assignee are the same user, "Assigned To" becomes the sub-user
                    // name, or "Self" when there is none.
                    DataSet obj = Task1.App_Codes.DB_Access.ExecuteDataSet(" select x.Sno , x.TaskNo , x.`Assigned By`,  case when x.TaskType='Single' and x.`Assigned By`=x.`Assigned To` then ifnull(x.Names,'Self') else x.`Assigned To` end `Assigned To`,x.TaskType, x.TaskSub,x.Task,x.TargetDate ,x.Remarks, x.Status , x.Mobile, x.assigndate , x.Assigned, x.TUserSno, x.M1 , x.M2, x.TaskDate from (  SELECT u.Names Assigned, Subuser.Names , 0 Sno , m.TaskNo,u1.names `Assigned By`,  ((SELECT GROUP_CONCAT(DISTINCT CONCAT(u.names,' (',CASE WHEN td.Status='C' THEN 'CompleteDt:' WHEN td.Status='H' THEN 'HoldDt:' WHEN td.Status='L' THEN 'ListoutDt:' ELSE 'TargetDt:' END,DATE_FORMAT(td.TargetDate,'%d/%m'),')') ORDER BY u.names SEPARATOR ', ') FROM task_details td INNER JOIN users u ON td.tusersno=u.sno WHERE td.MasterSno=m.sno)   ) `Assigned To`, CASE WHEN (SELECT COUNT(1) FROM task_details WHERE MasterSno = m.sno) = 1 THEN 'Single' ELSE 'Group' END AS TaskType,   m.tasksub TaskSub , m.Task, DATE_FORMAT(d.TargetDate,'%d/%m/%y') TargetDate, d.Remarks,CASE WHEN d.status='P' THEN IF(DATEDIFF(DATE_FORMAT(d.TargetDate,'%Y/%m/%d'),DATE_FORMAT(NOW(),'%Y/%m/%d'))<0,'TIME OUT',IF(IFNULL(d.TargetDate,0)>0,'PENDING','NT'))  WHEN d.status='O' THEN IF(DATEDIFF(DATE_FORMAT(TargetDate,'%Y/%m/%d'),DATE_FORMAT(NOW(),'%Y/%m/%d'))<0,'TIME OUT',IF(IFNULL(TargetDate,0)>0,'POSTPONED','NT'))  WHEN d.status='C' THEN 'COMPLETED'  WHEN d.status='H' THEN 'HOLD' WHEN d.status='L' THEN 'LIST OUT' WHEN d.status='N' THEN 'CANCEL'   ELSE 'UNKNOWN' END AS Status, GROUP_CONCAT(DISTINCT u.mobile SEPARATOR ', ') M1,  ifnull(u1.mobile,0) M2,GROUP_CONCAT(DISTINCT d.TUserSno SEPARATOR ', ') TUserSno, GROUP_CONCAT(DISTINCT u.Mobile SEPARATOR ', ') Mobile, m.assigndate,DATE_FORMAT(m.taskdate,'%d/%m/%y') TaskDate  FROM  task_details d INNER JOIN  task_master m ON m.sno = d.MasterSno  INNER JOIN  users u ON u.sno = d.TUserSno INNER JOIN users u1 ON u1.sno = m.UserSno  LEFT JOIN sub_users Subuser ON Subuser.sno = m.Sub_Usersno  WHERE (d.Status='C' OR d.Status='L' or d.Status='H') AND d.Sno =" + Dno + " and d.tusersno=" + UserSno + " and  DATE(d.TargetDate) = CURDATE()  GROUP BY m.TaskNo) as x  order by x.`Assigned By`, x.assigndate, x.taskno ;", GrpCode);
                    if (obj != null && obj.Tables.Count > 0 && obj.Tables[0].Rows.Count > 0)
                    {
                        string headerText = "";
                        // Only the first row decides the header. The query admits only COMPLETED,
                        // HOLD or LIST OUT, so the else branch corresponds to LIST OUT.
                        if (obj.Tables[0].Rows[0]["Status"].ToString() == "COMPLETED")
                        {
                            headerText = "Completed Task Details";
                        }
                        else if (obj.Tables[0].Rows[0]["Status"].ToString() == "HOLD")
                        {
                            headerText = "HOLD Task Details";
                        }
                        else
                        {
                            headerText = "List Out Task Details";
                        }

                        // The set merges numbers across rows and columns. M1 "9876543210,
                        // 9123456780" plus M2 "9876543210" yields two entries.
                        HashSet<string> mobileNos = new HashSet<string>();
                        foreach (DataRow row in obj.Tables[0].Rows)
                        {
                            string mobile1 = Convert.ToString(row["M1"]);
                            string mobile2 = Convert.ToString(row["M2"]);

                            // M1 is a ", "-joined list, so splitting on ',' and trimming is
                            // required; without Trim the leading space would stop the digit
                            // pattern from matching.
                            Action<string> AddMobile = delegate (string mob)
                            {
                                foreach (string no in mob.Split(','))
                                    if (no.Trim() != "") mobileNos.Add(no.Trim());
                            };
                            AddMobile(mobile1);
                            AddMobile(mobile2);
                        }

                        string allMobiles = string.Join(",", mobileNos);

                        string taskno = Convert.ToString(obj.Tables[0].Rows[0]["TaskNo"]);

                        // Millisecond precision keeps repeated updates of the same task apart;
                        // TaskNo 57 at 14:05:09.123 gives "57_140509123_Update.png".
                        var time = DateTime.Now.ToString("HHmmssfff");
                        var fileName = taskno.Trim() + "_" + time + "_Update.png";
                        // The file lands in a subfolder named by the trimmed GrpCode; the URL
                        // built below uses the same segment and file name.
                        var filePath = Path.Combine(@"D:\Images\BioMatric\Task", GrpCode.Trim(), fileName);

                        ExportModernTaskToPng(obj.Tables[0], filePath, headerText);

                        var shortFile = fileName.Replace(".png", "");
                        // Messages go to a per-day table named "ws_" followed by day, month and
                        // two-digit year of the server clock.
                        string table = "ws_" + DateTime.Now.ToString("ddMMyy");
                        var message = "Dear Team, Your Update Task Order is ready. Please review at " + shortFile + ". Thank You.";
                        // The URL is built from serverIP, the group code and the file name,
                        // matching the path used for the export above.
                        var url = "http://" + serverIP + "/Whatsappimage/Task/" + GrpCode.Trim() + "/" + fileName;

                        // Each distinct number gets its own insert, so two recipients produce two
                        // rows.
                        foreach (var item in mobileNos)
                        {
                            // Only exactly ten digits pass; the "0" that ifnull puts in M2 for a
                            // missing assigner mobile is skipped here.
                            if (Regex.IsMatch(item, @"^\d{10}$"))
                            {

                                // V1 carries "Update Task#" plus the short file name, which is
                                // what distinguishes these rows from new-task rows in the same
                                // table.
                                Task1.App_Codes.DB_Access.ExecuteNonQuery("INSERT INTO Whatsapp." + table + " (Dtstamp,SType,PSno,CID,Names,SID,Codes,MNO,MSG,DrDate,UQTY,PairStatus,DrType,PairCode,Status,imgpath,V1)  VALUES(now(),1,6,0,'Task Entry Details','dir_img','BK','" + item + "','" + SqlText(message) + "',now(),0,'Y','BK','00:00:00','N','" + SqlText(url) + "','Update Task#" + SqlText(shortFile) + "')", GrpCode);

                            }

                        }
                    }
                }

                // Reached on every non-throwing path, including when nothing was sent.
                return "1";
            }
            catch
            {
                // Any failure in the lookup, export or insert is swallowed and reported only as an
                // empty string.
                return "";
            }
        }
        /// <summary>
        /// Same flow as WhatsappUpdatedTask, but it looks up by TaskNo alone, covers pending or
        /// postponed details (status P or O) with no date filter, and uses a fixed "NEW TASK
        /// ASSIGNED" header.
        /// </summary>
        public static string WhatsappNewTask(string TaskNo, string GrpCode)
        {
            try
            {
                DataSet data = Task1.App_Codes.DB_Access.ExecuteDataSet("select * from company where code='" + SqlText(GrpCode) + "' and Whatsappflag='Y'", "main");
                if (data != null && data.Tables.Count > 0 && data.Tables[0].Rows.Count > 0)
                {
                    // TaskNo is concatenated into the query unquoted, so non-numeric input is
                    // rejected before it gets there.
                    if (!long.TryParse(TaskNo, out _))
                    {
                        return "";
                    }
                    // "Assigned To" is built here as "name  (TargetDt:dd/mm)" per detail row,
                    // joined by ", ", in name order.
                    DataSet obj = Task1.App_Codes.DB_Access.ExecuteDataSet(" select x.Sno , x.TaskNo , x.`Assigned By`,  case when x.TaskType='Single' and x.`Assigned By`=x.`Assigned To` then ifnull(x.Names,'Self') else x.`Assigned To` end `Assigned To`,x.TaskType, x.TaskSub,x.Task,x.TargetDate ,x.Remarks, x.Status , x.Mobile, x.assigndate , x.Assigned, x.TUserSno, x.M1 , x.M2, x.TaskDate from (  SELECT u.Names Assigned, Subuser.Names , 0 Sno , m.TaskNo,u1.names `Assigned By`,  (SELECT GROUP_CONCAT(CONCAT(u.names, '  (TargetDt:', DATE_FORMAT(TargetDate,'%d/%m'),')')ORDER BY u.names SEPARATOR ', ') FROM task_details td inner join users u on td.tusersno=u.sno WHERE MasterSno in (m.sno)) `Assigned To`, CASE WHEN (SELECT COUNT(1) FROM task_details WHERE MasterSno = m.sno) = 1 THEN 'Single' ELSE 'Group' END AS TaskType,   m.tasksub TaskSub , m.Task, DATE_FORMAT(d.TargetDate,'%d/%m/%y') TargetDate, d.Remarks,CASE WHEN d.status='P' THEN IF(DATEDIFF(DATE_FORMAT(d.TargetDate,'%Y/%m/%d'),DATE_FORMAT(NOW(),'%Y/%m/%d'))<0,'TIME OUT',IF(IFNULL(d.TargetDate,0)>0,'PENDING','NT'))  WHEN d.status='O' THEN IF(DATEDIFF(DATE_FORMAT(TargetDate,'%Y/%m/%d'),DATE_FORMAT(NOW(),'%Y/%m/%d'))<0,'TIME OUT',IF(IFNULL(TargetDate,0)>0,'POSTPONED','NT'))  WHEN d.status='C' THEN 'COMPLETED'  WHEN d.status='H' THEN 'HOLD' WHEN d.status='L' THEN 'LIST OUT' WHEN d.status='N' THEN 'CANCEL'   ELSE 'UNKNOWN' END AS Status, GROUP_CONCAT(DISTINCT u.mobile SEPARATOR ', ') M1,  ifnull(u1.Mobile,0) M2,GROUP_CONCAT(DISTINCT d.TUserSno SEPARATOR ', ') TUserSno, GROUP_CONCAT(DISTINCT u.Mobile SEPARATOR ', ') Mobile, m.assigndate,DATE_FORMAT(m.taskdate,'%d/%m/%y') TaskDate  FROM  task_details d INNER JOIN  task_master m ON m.sno = d.MasterSno  INNER JOIN  users u ON u.sno = d.TUserSno INNER JOIN users u1 ON u1.sno = m.UserSno  LEFT JOIN sub_users Subuser ON Subuser.sno = m.Sub_Usersno  WHERE (d.Status='P' OR d.Status='O') AND m.TaskNo =" + TaskNo + "  GROUP BY m.TaskNo) as x  order by x.`Assigned By`, x.assigndate, x.taskno ;", GrpCode);                    if (obj != null && obj.Tables.Count > 0 && obj.Tables[0].Rows.Count > 0)
                    {


                        // Same dedup as the update path: numbers from M1 and M2 of every row,
                        // split on ',' and trimmed.
                        HashSet<string> mobileNos = new HashSet<string>();
                        foreach (DataRow row in obj.Tables[0].Rows)
                        {
                            string mobile1 = Convert.ToString(row["M1"]);
                            string mobile2 = Convert.ToString(row["M2"]);

                            Action<string> AddMobile = delegate (string mob)
                            {
                                foreach (string no in mob.Split(','))
                                    if (no.Trim() != "") mobileNos.Add(no.Trim());
                            };
                            AddMobile(mobile1);
                            AddMobile(mobile2);
                        }

                        string allMobiles = string.Join(",", mobileNos);


                        string taskno = Convert.ToString(obj.Tables[0].Rows[0]["TaskNo"]);

                        // Minute precision means two sends of the same task within one minute
                        // produce the same file name, e.g. "57_1405_New.png".
                        var time = DateTime.Now.ToString("HHmm");
                        var fileName = taskno.Trim() + "_" + time + "_New.png";
                        var filePath = Path.Combine(@"D:\Images\BioMatric\Task", GrpCode.Trim(), fileName);

                        // The header text is fixed here rather than derived from the row status.
                        ExportModernTaskToPng(obj.Tables[0], filePath, "NEW TASK ASSIGNED");

                        var shortFile = fileName.Replace(".png", "");
                        string table = "ws_" + DateTime.Now.ToString("ddMMyy");
                        // The message quotes the short file name so the recipient can match it to
                        // the image.
                        var message = "Dear Team, Your Task Entry Order is ready. Please review at " + shortFile + ". Thank You.";
                        var url = "http://" + serverIP + "/Whatsappimage/Task/" + GrpCode.Trim() + "/" + fileName;

                        foreach (var item in mobileNos)
                        {
                            if (Regex.IsMatch(item, @"^\d{10}$"))
                            {

                                // V1 is "Task Entry#" plus the short file name; all other constant
                                // columns match the update insert.
                                Task1.App_Codes.DB_Access.ExecuteNonQuery("INSERT INTO Whatsapp." + table + " (Dtstamp,SType,PSno,CID,Names,SID,Codes,MNO,MSG,DrDate,UQTY,PairStatus,DrType,PairCode,Status,imgpath,V1)  VALUES(now(),1,6,0,'Task Entry Details','dir_img','BK','" + item + "','" + SqlText(message) + "',now(),0,'Y','BK','00:00:00','N','" + SqlText(url) + "','Task Entry#" + SqlText(shortFile) + "')", GrpCode);

                            }

                        }
                    }
                }

                // Like the update method, "1" means no exception occurred, not that any message
                // was queued.
                return "1";
            }
            catch
            {
                return "";
            }
        }
    }
}
