/*
 * Collects leave, permission and tour requests (Type other than 3) and work-from-home requests
 * (Type 3) from taskpermission, then emails them as HTML tables. Multi-day full-day leaves are
 * first split into a today row and a future row. The request rows are then sorted into previous,
 * current and advance groups by their jsc date. After SendMail reports success, every mailed Sno
 * is flagged with MailSendInfo = 1, and a compressed one-row result table is returned. SendMail
 * also passes the section HTML to StartBrowser. On a background STA thread, StartBrowser renders
 * that HTML with a WebBrowser control, saves a cropped PNG and queues one Whatsapp row per active
 * mobile number that points at the image. The steps run in a fixed order: query, split, group,
 * send, flag; the image and message rows are produced only after the mail was sent without an
 * exception.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.ServiceModel;
using System.Text;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Task1.App_Codes;

namespace TaskSvr
{
    public partial class Task : ITask
    {
        /// <summary>
        /// Returns the compressed "InsertTask" table with one Result column. It has no row when
        /// nothing qualifies or the send fails, "1" after the flag update, and "-1" when that
        /// update returns -1. Any exception is rethrown as a FaultException carrying only its
        /// message.
        /// </summary>
        public byte[] SendMailleave(string valueleaveDS, string Username, string opt_Type,String GrpCode)
        {

            // A null opt_Type becomes "T" and any other value is uppercased. It only appears in
            // the mail sender name and subject.
            if (opt_Type == null)
                opt_Type = "T";
            else
                opt_Type = opt_Type.ToUpper();
            try
            {
                DataTable dtb = new DataTable();
                DataTable dtw = new DataTable();
                // Selects non-work-from-home requests whose Laction is not 'N'. Requests wholly
                // before today qualify only if not yet mailed. In the second branch AND binds
                // tighter than OR, so a start date of today or later qualifies whatever
                // MailSendInfo holds. Day is 'T' for today, 'T+n' for n days ahead and '' for
                // past. JSTime and JCTime come out as HH:mm for type 1 and as dd/MM otherwise. jsc
                // is the later of the two minimum dates as dd/MM. The outer select replaces nod
                // and nodnew with the half-day label for both half-day jobs.
                string Query = @"SELECT X.Sno,X.usno,X.Names,X.FNames,X.Jobold,X.Job,CASE WHEN X.Jobold='Half Day(Day)' THEN 'Half Day(Eve)' WHEN X.Jobold='Half Day(Mor)' THEN 'Half Day(Mor)' ELSE X.nodnew END AS nodnew,CASE WHEN X.Jobold='Half Day(Day)' THEN 'Half Day(Eve)' WHEN X.Jobold='Half Day(Mor)' THEN 'Half Day(Mor)' ELSE X.nod END AS nod,X.Day,X.InfDate,X.InfDatenew,X.EnterDatenew,X.EF1,X.EM1,X.DiffHr,X.Effdt,X.JSTime,X.JCTime,X.Sts,X.FrmType,X.jsc,X.Effdate,X.JobMail,X.Reason,X.EF,X.EM,X.DiffHrEF,X.Shifttype,X.MailSendInfo FROM (  SELECT tp.Sno,u.sno usno,LEFT(u.Names,5) Names,u.Names FNames,tp.Job Jobold,CASE WHEN tp.type=0 THEN 'L' WHEN tp.type=1 THEN 'P' WHEN tp.type=2 THEN 'T' WHEN tp.type=3 THEN 'W' END AS Job,CASE WHEN tp.type=0 THEN IF(DATEDIFF(MAX(tp.JCTime),MIN(tp.JSTime))+1=0,'',IF(SUBSTRING(tp.Job,1,4)='Half','1/2 Day',CONCAT((DATEDIFF(MAX(tp.JCTime),MIN(tp.JSTime))+1)-count_weekdays(MIN(tp.JSTime),MAX(tp.JCTime),7),' Day'))) WHEN tp.type=1 THEN CONCAT(DATE_FORMAT(TIMEDIFF(MAX(tp.JCTime),MIN(tp.JSTime)),'%H:%i'),' Hr') WHEN tp.type=2 THEN CONCAT((DATEDIFF(MAX(tp.JCTime),MIN(tp.JSTime))+1)-count_weekdays(MIN(tp.JSTime),MAX(tp.JCTime),7),' Day') WHEN tp.type=3 THEN CONCAT((DATEDIFF(MAX(tp.JCTime),MIN(tp.JSTime))+1)-count_weekdays(MIN(tp.JSTime),MAX(tp.JCTime),7),' Day') END AS nodnew,IF(tp.type=0,IF(DATEDIFF(MAX(tp.JCTime),MIN(tp.JSTime))+1=0,'',IF(SUBSTRING(tp.Job,1,4)='Half','1/2 Day',CONCAT((DATEDIFF(MAX(tp.JCTime),MIN(tp.JSTime))+1)-count_weekdays(MIN(tp.JSTime),MAX(tp.JCTime),7),' Day'))),CONCAT(DATE_FORMAT(TIMEDIFF(MAX(tp.JCTime),MIN(tp.JSTime)),'%H:%i'),' Hour')) nod  ,CASE WHEN DATE(tp.JSTime)=CURDATE() THEN 'T' WHEN DATE(tp.JSTime)>CURDATE() THEN CONCAT('T+',DATEDIFF(DATE(tp.JSTime),CURDATE())) ELSE '' END AS Day,DATE_FORMAT(tp.ADate,'%d/%m %H:%i') InfDate,DATE_FORMAT(tp.ADate,'%d/%m @ %H:%i') InfDatenew,DATE_FORMAT(tp.Dtstamp,'%d/%m @ %H:%i') EnterDatenew,IF(UNIX_TIMESTAMP(tp.Dtstamp)-UNIX_TIMESTAMP(tp.ADate)<1,1,0) EF1,@diff1:=ABS(UNIX_TIMESTAMP(tp.Dtstamp)-UNIX_TIMESTAMP(tp.ADate)) EM1,CONCAT(CAST(@days1:=IF(@diff1/86400>=1,FLOOR(@diff1/86400),0) AS SIGNED),' D ',CAST(@hours1:=IF(@diff1/3600>=1,FLOOR((@diff1:=@diff1-@days1*86400)/3600),0) AS SIGNED),' Hr ',CAST(@minutess:=IF(@diff1/60>=1,FLOOR((@diff1:=@diff1-@hours1*3600)/60),0) AS SIGNED),' Min') DiffHr,IF(tp.type=0,'',DATE_FORMAT(MIN(tp.JSTime),'%d/%m/%y')) Effdt,IF(tp.type=1,DATE_FORMAT(MIN(tp.JSTime),'%H:%i'),DATE_FORMAT(MIN(tp.JSTime),'%d/%m')) JSTime,IF(tp.type=1,DATE_FORMAT(MAX(tp.JCTime),'%H:%i'),DATE_FORMAT(MAX(tp.JCTime),'%d/%m')) JCTime,tp.Sts,tp.FrmType,IF(MIN(tp.JSTime)>=MIN(tp.JCTime),DATE_FORMAT(MIN(tp.JSTime),'%d/%m'),DATE_FORMAT(MIN(tp.JCTime),'%d/%m')) jsc,IF(tp.type=1,DATE_FORMAT(MIN(tp.JSTime),'%d/%m'),IF(tp.Job='Half Day(Mor)','Morning',IF(tp.Job='Half Day(Day)','Eve',''))) Effdate,CASE WHEN tp.type=0 THEN 'Leave' WHEN tp.type=1 THEN 'Permission' WHEN tp.type=2 THEN 'Tour' WHEN tp.type=3 THEN 'Work From Home' END AS JobMail,tp.Reason,IF((UNIX_TIMESTAMP(IF(tp.type=1,tp.JSTime,DATE_ADD(tp.JSTime,INTERVAL 600 MINUTE)))-UNIX_TIMESTAMP(tp.ADate))<1,1,0) EF,@diff:=ABS(UNIX_TIMESTAMP(IF(tp.type=1,tp.JSTime,DATE_ADD(tp.JSTime,INTERVAL 600 MINUTE)))-UNIX_TIMESTAMP(tp.ADate)) EM,@diff_copy:=@diff,CONCAT(IF((UNIX_TIMESTAMP(IF(tp.type=1,tp.JSTime,DATE_ADD(tp.JSTime,INTERVAL 600 MINUTE)))-UNIX_TIMESTAMP(tp.ADate))>=0,'','-'),' ',IF(FLOOR(@diff_copy/86400)>0,CONCAT(FLOOR(@diff_copy/86400),' D '),''),IF(FLOOR((@diff_copy%86400)/3600)>0,CONCAT(FLOOR((@diff_copy%86400)/3600),' Hr '),''),CONCAT(FLOOR((@diff_copy%3600)/60),' Min')) AS DiffHrEF,IFNULL(CONCAT(op.Names,'(',op.FrmTime,'-',op.ToTime,')'),'') Shifttype,tp.MailSendInfo FROM taskpermission tp INNER JOIN users u ON u.sno=tp.UserSno INNER JOIN projects p ON p.sno=tp.ProjectSNo LEFT JOIN opentry e ON e.UserSno=u.sno AND DATE_FORMAT(e.Fromdate,'%d/%m/%y')=DATE_FORMAT(tp.JSTime,'%d/%m/%y') LEFT JOIN optype op ON op.sno=e.Optype WHERE 1=1 AND tp.Type<>3 AND tp.Laction<>'N' AND (((DATE_FORMAT(tp.JSTime,'%Y-%m-%d')<DATE_FORMAT(NOW(),'%Y-%m-%d') AND DATE_FORMAT(tp.JCTime,'%Y-%m-%d')<DATE_FORMAT(NOW(),'%Y-%m-%d') AND tp.MailSendInfo=0)) OR ((DATE_FORMAT(tp.JSTime,'%Y-%m-%d')>=DATE_FORMAT(NOW(),'%Y-%m-%d') OR DATE_FORMAT(tp.JCTime,'%Y-%m-%d')>=DATE_FORMAT(NOW(),'%Y-%m-%d') AND tp.MailSendInfo IN(0,1)))) GROUP BY u.Names,tp.Job,tp.sno ORDER BY DATE_FORMAT(tp.ADate,'%d/%m %H:%i') DESC,DATE_FORMAT(MIN(tp.JSTime),'%Y') DESC,DATE_FORMAT(MIN(tp.JSTime),'%m') DESC,DATE_FORMAT(MIN(tp.JSTime),'%d') DESC,u.names) X; ";

                // Work-from-home rows use an inner join on ShiftOptypeSno, so a request with no
                // matching optype row is left out. These rows are grouped by name and job and are
                // never split or regrouped by date below.
                string Workquery = @" Select tp.Sno,u.sno usno, left(u.Names, 5) Names,u.Names FNames,tp.Job Jobold, CASE WHEN tp.type = 0 THEN 'L' WHEN tp.type = 1 then 'P'  WHEN tp.type = 2 then 'T'  WHEN tp.type = 3 then 'W' END AS Job,  CASE WHEN tp.type = 0 THEN if (DATEDIFF(max(tp.JCTime), min(tp.JSTime)) + 1 = 0,'', if (substring(tp.Job, 1, 4) = 'Half','1/2 Day',concat((DATEDIFF(max(tp.JCTime), min(tp.JSTime)) + 1) - count_weekdays(min(tp.JSTime),max(tp.JCTime),7), ' Day'))) WHEN tp.type = 1 THEN concat(Date_Format(TIMEDIFF(max(tp.JCTime), min(tp.JSTime)),'%H:%i'), ' Hr') WHEN tp.type = 2 THEN concat((DATEDIFF(max(tp.JCTime), min(tp.JSTime)) + 1)- count_weekdays(min(tp.JSTime),max(tp.JCTime),7), ' Day')  WHEN tp.type = 3 THEN concat((DATEDIFF(max(tp.JCTime), min(tp.JSTime)) + 1)- count_weekdays(min(tp.JSTime),max(tp.JCTime),7), ' Day') end as nodnew, if(tp.type =0,if(DATEDIFF(max(tp.JCTime),min(tp.JSTime))+1=0,'',if(substring(tp.Job,1,4) ='Half','1/2 Day',concat((DATEDIFF(max(tp.JCTime),min(tp.JSTime))+1)- count_weekdays(min(tp.JSTime),max(tp.JCTime),7) ,' Day'))),concat(Date_Format(TIMEDIFF(max(tp.JCTime),min(tp.JSTime)),'%H:%i'),' Hour')) nod,CASE WHEN DATE(tp.JSTime) = CURDATE()THEN 'T'WHEN DATE(tp.JSTime) > CURDATE() THEN CONCAT('T+', DATEDIFF(DATE(tp.JSTime), CURDATE())) ELSE '' END   as day ,  Date_Format(tp.ADate, '%d/%m %H:%i') InfDate,Date_Format(tp.ADate, '%d/%m @ %H:%i') InfDatenew,Date_Format(tp.Dtstamp, '%d/%m @ %H:%i') EnterDatenew,if ( UNIX_TIMESTAMP(tp.Dtstamp) - UNIX_TIMESTAMP(tp.ADate)<1,1,0)  EF1,@diff1:=ABS( UNIX_TIMESTAMP(tp.Dtstamp) - UNIX_TIMESTAMP(tp.ADate) )  EM1, concat( CAST(@days1 := IF(@diff1/86400 >= 1, floor(@diff1 / 86400 ),0) AS SIGNED),' D ',CAST(@hours1 := IF(@diff1/3600 >= 1, floor((@diff1:=@diff1-@days1*86400) / 3600),0) AS SIGNED) , ' Hr ',     CAST(@minutess := IF(@diff1/60 >= 1, floor((@diff1:=@diff1-@hours1*3600) / 60),0) AS SIGNED),' Min' ) DiffHr,if(tp.type=0,'',Date_Format(min(tp.JSTime), '%d/%m/%y')) Effdt ,if (tp.type = 1,Date_Format(min(tp.JSTime), '%H:%i'),Date_Format(min(tp.JSTime), '%d/%m')) JSTime, if (tp.type = 1,Date_Format(max(tp.JCTime), '%H:%i'),Date_Format(max(tp.JCTime), '%d/%m')) JCTime,tp.Sts,tp.FrmType,Date_Format(min(tp.JSTime), '%d/%m') jsc, if (tp.type = 1,Date_Format(min(tp.JSTime), '%d/%m'),if(tp.Job = 'Half Day(Mor)','Morning',if(tp.Job = 'Half Day(Day)','Eve',''))) Effdate,CASE WHEN tp.type = 0 THEN 'Leave' WHEN tp.type = 1 then 'Permission'  WHEN tp.type = 2 then 'Tour' WHEN tp.type = 3 then 'Work From Home' END AS JobMail  , tp.Reason,if (( UNIX_TIMESTAMP(if (tp.type = 1,tp.JSTime,DATE_ADD(tp.JSTime, INTERVAL 600 MINUTE))) - UNIX_TIMESTAMP(tp.ADate) )<1,1,0) EF,  @diff:=ABS( UNIX_TIMESTAMP(if (tp.type = 1,tp.JSTime,DATE_ADD(tp.JSTime, INTERVAL 600 MINUTE))) - UNIX_TIMESTAMP(tp.ADate) )  EM,concat( CAST(@days := IF(@diff/86400 >= 1, floor(@diff / 86400 ),0) AS SIGNED),' D ',CAST(@hours := IF(@diff/3600 >= 1, floor((@diff:=@diff-@days*86400) / 3600),0) AS SIGNED) , ' Hr ',     CAST(@minutes := IF(@diff/60 >= 1, floor((@diff:=@diff-@hours*3600) / 60),0) AS SIGNED),' Min' ) DiffHrEF,ifnull(concat(op.Names,'(',op.FrmTime,'-',op.ToTime,')' ),'') Shifttype  , tp.MailSendInfo from taskpermission tp inner join users u on u.sno=tp.UserSno  inner join projects p on p.sno=tp.ProjectSNo inner join optype op on op.sno= tp.ShiftOptypeSno  Where 1=1  and tp.Type=3 AND tp.Laction<>'N'  and( tp.MailSendInfo=0 or  Date_Format(tp.JcTime,'%Y/%m/%d') >= Date_Format(now(),'%Y/%m/%d') or  Date_Format(tp.JcTime,'%d/%m/%y') between Date_Format(now(),'%d/%m/%y') and Date_Format(now(),'%d/%m/%y')    or Date_Format(tp.JSTime,'%d/%m/%y') between Date_Format(now(),'%d/%m/%y') and Date_Format(now(),'%d/%m/%y')) group by u.Names,tp.Job order by  Date_Format(tp.ADate, '%d/%m %H:%i') desc,Date_Format(min(tp.JSTime),'%yyyy') desc,Date_Format(min(tp.JSTime),'%m') desc,Date_Format(min(tp.JSTime),'%d') desc, u.names ; ";

                // Both queries go through DB_Access with GrpCode, which selects the data source
                // used for this group.
                dtb = DB_Access.ExecuteDataTable(Query,GrpCode);

                // Clone copies only the schema; each row is then either imported unchanged or
                // rebuilt by AddSplitSegment.
                DataTable finalDt = dtb.Clone();

                var ci = System.Globalization.CultureInfo.InvariantCulture;
                var styles = System.Globalization.DateTimeStyles.None;

                // Get column indexes safely (works for 1 or multiple day rows)
                int jscIdx = -1, nodIdx = -1, nodNewIdx = -1, dayIdx = -1, jsIdx = -1, jcIdx = -1;
                // Columns are matched by trimmed name, ignoring case. A missing column keeps index
                // -1, and AddSplitSegment then skips writing it.
                for (int c = 0; c < finalDt.Columns.Count; c++)
                {
                    var name = finalDt.Columns[c].ColumnName.Trim();
                    if (name.Equals("jsc", StringComparison.OrdinalIgnoreCase)) jscIdx = c;
                    else if (name.Equals("nod", StringComparison.OrdinalIgnoreCase)) nodIdx = c;
                    else if (name.Equals("nodnew", StringComparison.OrdinalIgnoreCase)) nodNewIdx = c;
                    else if (name.Equals("Day", StringComparison.OrdinalIgnoreCase)) dayIdx = c;
                    else if (name.Equals("JSTime", StringComparison.OrdinalIgnoreCase)) jsIdx = c;
                    else if (name.Equals("JCTime", StringComparison.OrdinalIgnoreCase)) jcIdx = c;
                }

                DateTime today = DateTime.Today;
                // Holds the Sno of the last row that reached the split. Only a consecutive repeat
                // of that Sno is skipped, so a full-day request yields one set of split rows.
                string lastRequestId = "";

                foreach (DataRow row in dtb.Rows)
                {
                    string requestId = Convert.ToString(row["Sno"]).Trim();
                    string jobType = Convert.ToString(row["Jobold"]).Trim();
                    string NodType = Convert.ToString(row["nod"]).Trim();

                    // if not Full Day, keep as-is
                    if (!jobType.Equals("Full Day", StringComparison.OrdinalIgnoreCase) || NodType == "1 Day")
                    {
                        // Besides non-full-day jobs, a full-day row whose nod is exactly "1 Day"
                        // is copied unchanged, because a single day needs no split.
                        finalDt.ImportRow(row);
                        continue;
                    }

                    // A repeat row for a request already split is dropped, not copied.
                    if (requestId==lastRequestId)
                    {

                        continue;
                    }
                    lastRequestId = requestId;
                    // JSTime and JCTime carry only day and month, so a year is appended before
                    // parsing. It is the current year unless InfDate parses with one of the two
                    // formats.
                    int currentYear = DateTime.Now.Year;

                    DateTime dtInfParsed;
                    {
                        string[] formats = { "dd/MM/yyyy HH:mm", "d/M/yyyy H:mm" };
                        if (DateTime.TryParseExact(
                                Convert.ToString(row["InfDate"]).Trim(),
                                formats, ci, styles,
                                out dtInfParsed))
                        {
                            currentYear = dtInfParsed.Year;   // master current year
                        }
                    }
                    string jsStr = Convert.ToString(row["JSTime"]).Trim();
                    string jcStr = Convert.ToString(row["JCTime"]).Trim();

                    DateTime start;
                    // A value containing '-' is read as dd-MMM and any other value as dd/MM. For
                    // example "05/03" becomes "05/03/" plus the year and is parsed with
                    // "dd/MM/yyyy".
                    bool okStart = jsStr.Contains("-")
                        ? DateTime.TryParseExact(jsStr + "-" + currentYear.ToString(), "dd-MMM-yyyy", ci, styles, out start)
                        : DateTime.TryParseExact(jsStr + "/" + currentYear.ToString(), "dd/MM/yyyy", ci, styles, out start);

                    DateTime end;
                    bool okEnd = jcStr.Contains("-")
                        ? DateTime.TryParseExact(jcStr + "-" + currentYear.ToString(), "dd-MMM-yyyy", ci, styles, out end)
                        : DateTime.TryParseExact(jcStr + "/" + currentYear.ToString(), "dd/MM/yyyy", ci, styles, out end);

                    // start/end only when parse OK, else import and continue
                    if (!okStart || !okEnd || end.Date < start.Date)
                    {
                        // Rows whose dates fail to parse, or whose end falls before their start,
                        // are kept as they came from the query.
                        finalDt.ImportRow(row);
                        continue;
                    }

                    // Times are dropped so that the comparisons below and against today work on
                    // whole days.
                    start = start.Date;
                    end = end.Date;

                    // Builds one output row from a copy of the current row. nod and nodnew are
                    // overwritten with "n Day", Day with the given label, and JSTime, JCTime and
                    // jsc with dd/MM text. The other columns keep the query's values. For the
                    // future segment, jsc is set to the segment's end date, which later places it
                    // in the advance group.
                    Action<int, string, DateTime, DateTime, DateTime> AddSplitSegment = (days, dayText, sDate, eDate, jscDate) =>
                    {
                        string jsText = sDate.ToString("dd/MM", ci);
                        string jcText = eDate.ToString("dd/MM", ci);
                        string jscText = jscDate.ToString("dd/MM", ci);

                        DataRow newRow = finalDt.NewRow();
                        // Cloning the ItemArray copies every value of the source row before the
                        // selected columns are overwritten.
                        newRow.ItemArray = (object[])row.ItemArray.Clone();

                        if (nodIdx >= 0) newRow[nodIdx] = days.ToString() + " Day";
                        if (nodNewIdx >= 0) newRow[nodNewIdx] = days.ToString() + " Day";

                        if (dayIdx >= 0) newRow[dayIdx] = dayText;

                        if (jsIdx >= 0) newRow[jsIdx] = jsText;
                        if (jcIdx >= 0) newRow[jcIdx] = jcText;
                        if (jscIdx >= 0) newRow[jscIdx] = jscText;

                        finalDt.Rows.Add(newRow);
                    };

                    // Fully past: no split (single probe row)
                    if (end < today)
                    {
                        // A leave that ended before today is not split; its single row goes on to
                        // the previous group.
                        finalDt.ImportRow(row);
                        continue;
                    }

                    // Overlaps today: T for dates <= today
                    if (start <= today && today <= end)
                        AddSplitSegment(1, "T", today, today, today);

                    // Future part starts tomorrow
                    if (end > today)
                    {
                        // When the leave started on or before today, the future part begins
                        // tomorrow; otherwise it begins at the start date. Days before today in an
                        // overlapping range get no row of their own. For example, start at today−3
                        // and end at today+4 give a "T" row of 1 day and a "T+1" row covering
                        // today+1 to today+4.
                        DateTime futStart = (start > today) ? start : today.AddDays(1);
                        DateTime futEnd = end;
                        // Counts calendar days inclusively: today+1 to today+4 gives (3)+1 = 4.
                        // Unlike the query's nod, no count_weekdays result is subtracted here.
                        int futDays = (futEnd - futStart).Days + 1;

                        if (futDays > 0)
                        {
                            // The label counts days from today to the segment start; a leave from
                            // today+2 to today+5 gives "T+2" with 4 days.
                            int daysFromToday = (futStart - today).Days;
                            AddSplitSegment(futDays, "T+" + daysFromToday.ToString(), futStart, futEnd, futEnd);
                        }
                    }
                }
                dtb = finalDt;
                // AcceptChanges marks the imported and added rows as unchanged, so the table reads
                // as plain data from here on.
                dtb.AcceptChanges();
                // Work-from-home rows are fetched only now and go directly into SendMail's fourth
                // section.
                dtw = DB_Access.ExecuteDataTable(Workquery,GrpCode);
                var dtSendMail = new DataTable();
                dtSendMail.Columns.Add("Result");
                dtSendMail.TableName = "InsertTask";


                // No mail is sent and no flag is set when both tables are empty; the caller then
                // gets the empty result table.
                if (dtb.Rows.Count > 0 || dtw.Rows.Count > 0 )
                {

                    // SendID is the recipient address. If the setting is missing, ToString throws,
                    // and the exception surfaces as a FaultException.
                    string ids = System.Configuration.ConfigurationManager.AppSettings["SendID"].ToString();


                    DataTable dtprev = dtb.Clone();
                    DataTable dtcur = dtb.Clone();
                    DataTable dtadv = dtb.Clone();
                    DateTime today1 = DateTime.Today;

                    foreach (DataRow row in dtb.Rows)
                    {
                        // Grouping reads only jsc. A row whose jsc parses with neither format
                        // lands in no group, so it is neither mailed nor flagged.
                        string jsc = row["jsc"]?.ToString().Trim();

                        DateTime jscDate;
                        string[] formats = { "dd/MM", "dd-MMM" };

                        if (DateTime.TryParseExact(jsc, formats,
                            System.Globalization.CultureInfo.InvariantCulture,
                            System.Globalization.DateTimeStyles.None, out jscDate))
                        {
                            // The parsed day and month are placed in the current year, so each row
                            // is compared with today by day and month only. Earlier than today
                            // goes to previous, equal goes to current and later goes to advance.
                            jscDate = new DateTime(today1.Year, jscDate.Month, jscDate.Day);

                            if (jscDate < today1)
                                dtprev.ImportRow(row);
                            else if (jscDate == today1)
                                dtcur.ImportRow(row);
                            else
                                dtadv.ImportRow(row);
                        }
                    }
                    // SendMail returns "Sucess#1" after sending, or the exception message
                    // otherwise. Only the text before '#' is compared, and the flag update runs
                    // only on an exact match.
                    if (SendMail(ids, dtprev, dtcur, dtadv, dtw, Username, "", opt_Type,GrpCode).Split('#')[0].Trim() == "Sucess")
                    {

                        // Collects the Sno of every row mailed in the four groups and appends 0,
                        // so the IN list is never empty. Rows 12 and 15 give "12,15,0". Split rows
                        // repeat their Sno, which only repeats a value inside the IN list.
                        string sent = string.Join(",", dtprev.AsEnumerable().Concat(dtcur.AsEnumerable()).Concat(dtadv.AsEnumerable()).Concat(dtw.AsEnumerable()).Select(r => Convert.ToInt64(r["Sno"])).Concat(new long[] { 0 }));
                        // The whole batch is flagged with a single UPDATE. These rows stop
                        // matching the query's MailSendInfo = 0 branches, though the
                        // today-or-later branches can still return them.
                        if (Task1.App_Codes.DB_Access.ExecuteNonQuery(@" Update taskpermission Set MailSendInfo = 1 Where Sno in (" + sent + ") ;",GrpCode) == -1)
                            dtSendMail.Rows.Add("-1");
                        else
                            dtSendMail.Rows.Add("1");
                        return Cr.DtCompress(dtSendMail);
                    }

                }

                // Reached when nothing qualified or the send did not return the success text; the
                // table then has no rows.
                return Cr.DtCompress(dtSendMail);
            }
            catch (Exception ex) { throw new FaultException(ex.Message); }

        }

        /// <summary>
        /// Builds a page with up to four sections: previous, current, advance and work-from-home.
        /// It sends the page by SMTP, then starts rendering it to an image. Errors never escape
        /// this method, because any exception is turned into its message as the return value. The
        /// caller passes an empty Type, so it only pads the sender name and subject with spaces.
        /// </summary>
        public static string SendMail(string Ogmailid, DataTable dtb, DataTable dtc, DataTable dta,DataTable dtwrk, string Username, string Type, string opt_Type,String GrpCode)
        {
            try
            {
                // Stores the caller's user name in User before anything is sent.
                User = Username;
                string trnid = "1";

                string id = "noreply@mailer.example";
                string pass = "<SMTP_PASSWORD>";

                System.Net.Mail.SmtpClient smc = new System.Net.Mail.SmtpClient();
                smc.EnableSsl = true;

                MailMessage msg = new MailMessage();
                // The sender display name embeds Type and opt_Type. When Username is "Auto", it is
                // replaced by a fixed name and the subject marks the mail as a reminder.
                MailAddress from = new MailAddress("noreply@mailer.example", " STAFF LEAVE " + Type + " DETAILS " + opt_Type + " ");
                if (Username == "Auto")
                    from = new MailAddress("noreply@mailer.example", " STAFF LEAVE  DETAILS  ");
                if (Username == "Auto")
                    msg.Subject = "REMINDER : STAFF LEAVE & PERMISSION DETAILS ";
                // The host comes from the SmtpHost setting. Port 587 is used with EnableSsl set,
                // so the connection is upgraded to TLS.
                smc.Host = System.Configuration.ConfigurationManager.AppSettings["SmtpHost"];
                smc.Port = 587;

                msg.From = from;
                // With an empty address no recipient is added, and SmtpClient.Send then throws.
                // The error text returned makes the caller skip the flag update.
                if (Ogmailid != "")
                    msg.To.Add(Ogmailid);

                StringBuilder builder = new StringBuilder();

                builder.Append("<!doctype html><html><head>");
                builder.Append("<meta name='viewport' content='width=device-width, initial-scale=1'>");
                builder.Append("</head>");

                builder.Append("<body style='margin:0;padding:0;background:#f3f4f6;font-family:Segoe UI,Arial;'>");

                // OUTER CENTERING
                builder.Append("<table role='presentation' width='100%' cellspacing='0' cellpadding='0' border='0' style='border-collapse:collapse;background:#f3f4f6;'>");
                builder.Append("<tr><td align='center' style='padding:18px;'>");

                // CARD (center fixed width)
                builder.Append("<table role='presentation' width='980' cellspacing='0' cellpadding='0' border='0' ");
                builder.Append("style='border-collapse:separate;border-spacing:0;background:#ffffff;border:2px solid #111827;border-radius:14px;overflow:hidden;'>");

                // PADDING BOX
                builder.Append("<tr><td style='padding:16px;'>");

                builder.Append("<b style='font-family:Trebuchet MS; font-size:18px; color:Black'>Dear All,</b>");
                builder.Append("<br /><br />");

                // Each section is emitted only when its table has rows. LeaveTableHtml receives
                // the table, the section number 1 to 4 and the heading text.
                if (dtb.Rows.Count > 0)
                {
                    builder.Append(LeaveTableHtml(dtb, 1, "Previous Leave/Permission Details"));
                    builder.Append("<br />");
                }

                if (dtc.Rows.Count > 0)
                {
                    builder.Append(LeaveTableHtml(dtc, 2, "Current Leave/Permission Details"));
                    builder.Append("<br />");
                }

                if (dta.Rows.Count > 0)
                {
                    builder.Append(LeaveTableHtml(dta, 3, "Advance Leave/Permission Details"));
                    builder.Append("<br />");
                }
                if (dtwrk.Rows.Count > 0)
                {
                    builder.Append(LeaveTableHtml(dtwrk, 4, "Work From Home Details"));
                    builder.Append("<br />");
                }

                // Captures the page before the footer is added. The greeting is removed and the
                // literal cellpadding="10" becomes "5". This snapshot, not the sent body, is what
                // gets rendered to the image.
                var imagebodydata = builder.ToString().Trim().Replace("<b style='font-family:Trebuchet MS; font-size:18px; color:Black'>Dear All,</b>", "").Trim().Replace("cellpadding=\"10\"", "cellpadding=\"5\"");

                // FOOTER ROW
                builder.Append("<div style='padding:14px 0 8px 0;border-top:1px solid #CBD5E1;");
                builder.Append("font-size:14px;line-height:20px;color:#111827;background:#ffffff;font-weight:700;'>");
                builder.Append("This is a system generated email, do not reply to this email. Contact management for further help..");
                builder.Append("</div>");


                builder.Append("<table role='presentation' width='100%' cellspacing='0' cellpadding='0' border='0' ");
                builder.Append("style='border-collapse:collapse;border:1px solid #111827;background:#ffffff;'>");
                builder.Append("<tr>");
                builder.Append("<td style='padding:12px;font-size:14px;line-height:20px;color:#111827;");
                builder.Append("font-weight:800;border-right:1px solid #111827;background:#ffffff;'>");
                builder.Append("Operation Team | Norrerex.");
                builder.Append("</td>");


                // The footer stamp uses the server's local clock and the current culture's month
                // abbreviation.
                string currdate = DateTime.Now.ToString("dd-MMM-yyyy HH:mm");
                builder.Append("<td align='right' style='padding:12px;font-size:14px;line-height:20px;color:#111827;font-weight:800;background:#ffffff;'>");
                builder.Append("Generated : " + currdate);
                builder.Append("</td>");
                builder.Append("</tr></table>");

                builder.Append("</td></tr></table>");
                // CARD END
                builder.Append("</td></tr></table>");

                builder.Append("</body></html>");






                // The subject is set again here, after the From address, and replaced with the
                // reminder text for "Auto", so its final value depends only on Type, opt_Type and
                // Username.
                msg.Subject = Type + " STAFF LEAVE & PERMISSION DETAILS " + opt_Type + " ";
                if (Username == "Auto")
                    msg.Subject = "REMINDER : STAFF LEAVE & PERMISSION DETAILS ";
                msg.IsBodyHtml = true;
                msg.Body = builder.ToString();

                smc.DeliveryMethod = SmtpDeliveryMethod.Network;
                smc.Credentials = new NetworkCredential(id, pass);
                // Send blocks until the SMTP server accepts the message or throws. A failure skips
                // the image step below.
                smc.Send(msg);
                // The image is produced on another thread, and SendMail returns its success text
                // without waiting for the render.
                StartBrowser(imagebodydata,GrpCode,Username);
                return "Sucess#" + trnid;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// The WebBrowser control must run on a single-threaded apartment thread. The thread is a
        /// background one, so it does not keep the process alive.
        /// </summary>
        public static void StartBrowser(string htmlText,string GrpCode,string Username)
        {
            var staThread = new Thread(() =>
            {
                HtmlToImage(htmlText,GrpCode,Username);
            });

            staThread.IsBackground = true;
            staThread.SetApartmentState(ApartmentState.STA);
            staThread.Start();
        }

        /// <summary>
        /// Assigning DocumentText loads the page asynchronously. Application.Run then pumps
        /// messages on this thread so DocumentCompleted can fire. The handler ends that loop with
        /// Application.ExitThread.
        /// </summary>
        private static void HtmlToImage(string htmlText,string GrpCode,string Username)
        {
            var webBrowser = new WebBrowser
            {
                ScrollBarsEnabled = false,
                IsWebBrowserContextMenuEnabled = true,
                AllowNavigation = true
            };

            // The lambda captures GrpCode and Username, which the event signature does not carry.
            webBrowser.DocumentCompleted += (sender, e) => webBrowser_DocumentCompleted(sender, e, GrpCode, Username);
            webBrowser.DocumentText = htmlText;

            Application.Run();
        }

        /// <summary>
        /// Sizes the control to the full page height and draws it to a bitmap. The image is saved,
        /// and the file is then overwritten with the cropped result. Finally one Whatsapp queue row
        /// per active mobile number is inserted, each linking to the saved file by name.
        /// </summary>
        public static void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e, string GrpCode, string Username)
        {
            WebBrowser webBrowser = sender as WebBrowser;
            if (webBrowser == null || webBrowser.Document == null)
                return;

            var arr = webBrowser.DocumentTitle.Split('#');
            if (arr.Length < 0)
                return;

            // The name has minute precision, so two renders in the same minute write to the same
            // file.
            string fileName = "LeavePermissionDetails_" + DateTime.Now.ToString("ddMMyyyy_HHmm");

            var yr = "";
            var path1 = @"D:\Images\BioMatric\LeaveDetails\" + yr;

            // The folder is created on first use; CreateDirectory also creates any missing parent
            // folders.
            if (!Directory.Exists(path1))
            {
                Directory.CreateDirectory(path1);
            }

            // Width is fixed before the height is read, so the measured scroll height reflects the
            // layout at 1340 pixels.
            webBrowser.Width = 1340;
            webBrowser.Height = webBrowser.Document.Body.ScrollRectangle.Height;

            using (var bitmap = new Bitmap(webBrowser.Width, webBrowser.Height))
            {
                webBrowser.DrawToBitmap(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));

                string filename = fileName.Replace(" ", "_") + ".png";
                string filePath = Path.Combine(path1, filename);

                // Save original (optional)
                bitmap.Save(filePath, ImageFormat.Png);

                // The cropped bitmap is written to the same path, replacing the full render saved
                // just before.
                using (var cropped = CropInsideBlackBorder(bitmap))
                {
                    // Save / overwrite cropped image back to same path
                    cropped.Save(filePath, ImageFormat.Png);
                }

                // Queue rows go to a per-day table named ws_ plus ddMMyy in the Whatsapp schema.
                string ws_tablename = "ws_" + System.DateTime.Now.ToString("ddMMyy");
                // The message uses '*' around the date and around the reminder prefix for "Auto"
                // runs.
                string message = "Hi, Today (*" + System.DateTime.Now.ToString("dd-MM-yyyy") + "*) Leave and Permission details list";
                if (Username == "Auto")
                    message = " *REMINDER :* Hi, Today (*" + System.DateTime.Now.ToString("dd-MM-yyyy") + "*) Leave and Permission details list";

                string ip = System.Configuration.ConfigurationManager.AppSettings["Imgip"];
                string query2 = "";

                // GROUP_CONCAT folds all matching mobiles into one comma-separated value in a
                // single row. Only users with UType 3 or 4, Status 'Y' and a non-empty mobile are
                // included.
                string sql_wa =
                    "select  GROUP_CONCAT(mobile) mobile from users where UType in (3,4) and Status='Y' and ifnull(mobile,'')<>'';";

                DataSet ds_wa = DB_Access.ExecuteDataSet(sql_wa,GrpCode);

                if (ds_wa.Tables[0].Rows.Count > 0)
                {
                    string[] numbers = ds_wa.Tables[0].Rows[0]["mobile"].ToString().Split(',');

                    for (int idx = 0; idx <= numbers.Length - 1; idx++)
                    {
                        // Backslashes and single quotes are doubled so each number can sit inside
                        // a quoted SQL literal.
                        string number = numbers[idx].Replace("\\", "\\\\").Replace("'", "''");
                        // One INSERT per number is appended to a single batch. The image path
                        // joins the Imgip setting with the file name saved above, so the link
                        // matches the PNG written in this handler.
                        query2 = query2 + @" insert into Whatsapp." + ws_tablename + " (Dtstamp,SType,PSno,CID,Names,SID,Codes,MNO,MSG,DrDate,UQTY,PairStatus,DrType,PairCode,Status,Remarks,TroyID,imgpath,Template,V1)  VALUES(now(), 1,10,0,'Leave Details','da_img','DA','" + number + @"','" + message + @"',now(),0,'Y','DA','00:00:00','N','Leave and Permission details',now(), 'http://" + ip + @"/Whatsappimage/LeaveDetails/" + filename + "','dailypunchimg',concat('Leave Details#',now()));";
                    }
                }

                // All queued inserts run in one call against the same GrpCode data source.
                DB_Access.ExecuteNonQuery(query2,GrpCode);
            }

            // Ends the message loop started by Application.Run in HtmlToImage, which lets the STA
            // thread finish.
            Application.ExitThread();
        }
    }
}
