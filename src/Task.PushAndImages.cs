/*
 * Holds the part of the task service that sends push notifications and makes images.
 * PushNotificationios builds a Firebase Cloud Messaging HTTP v1 message, authenticates with a
 * scoped service-account token, and returns the created message name or "Error".
 * CreatePushNotificationImage turns task details into an HTML card and renders it on a separate
 * single-threaded apartment thread. ExportModernTaskToPng draws every row of a task table as a
 * block of label/value lines in a PNG whose height grows with the row count. Two plain models with
 * string-only properties carry rows of history remarks and of today's task list.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using Google.Apis.Auth.OAuth2;
using Newtonsoft.Json;
using Task1.App_Codes;

namespace TaskSvr
{
    public partial class Task : ITask
    {
        /// <summary>
        /// Each Task instance creates its own Cryption helper.
        /// </summary>
        Cryption Cr = new Cryption();
        /// <summary>
        /// Static, so the image host setting is read once when the type is first used. A change to
        /// the setting needs a restart.
        /// </summary>
        public static string serverIP = ConfigurationManager.AppSettings["Imgip"];
        static string User;
        string DBName = ConfigurationManager.AppSettings["DBName"];
        /// <summary>
        /// One shared HttpClient serves every push call, so connections are reused instead of being
        /// opened per notification.
        /// </summary>
        static readonly HttpClient FcmHttp = new HttpClient();

        #region PushNotification
        public async System.Threading.Tasks.Task<string> PushNotificationios(string Token, string Title, string Body, string ImgUrl, string OSType, string PDFUrl, string TaskNo, string TaskVersion, string ReminderType = "", string GrpCode = "")
        {
            try
            {
                // The key file is loaded and scoped on every call, so a replaced key file takes
                // effect on the next notification without a restart.
                GoogleCredential credential = GoogleCredential.FromFile(ConfigurationManager.AppSettings["FcmKeyFile"]).CreateScoped("https://www.googleapis.com/auth/firebase.messaging");
                string accessToken = await ((ITokenAccess)credential).GetAccessTokenForRequestAsync().ConfigureAwait(false);
                // The cast assumes the key file is a service-account key, because only that
                // credential type carries the project id that the send URL needs.
                string projectId = ((ServiceAccountCredential)credential.UnderlyingCredential).ProjectId;

                var notification = new Dictionary<string, object> { { "title", Title }, { "body", Body } };
                // The notification image field is added only for a non-empty URL. The same URL is
                // still sent in the data block, as an empty string when it is null.
                if (!string.IsNullOrEmpty(ImgUrl))
                    notification.Add("image", ImgUrl);
                // The data payload uses string values only, and every null is turned into ""
                // before it is serialised.
                var message = new Dictionary<string, object>
                {
                    { "token", Token },
                    { "notification", notification },
                    { "data", new Dictionary<string, string> { { "ImgUrl", ImgUrl ?? "" }, { "PDFUrl", PDFUrl ?? "" }, { "TaskNo", TaskNo ?? "" }, { "TaskVersion", TaskVersion ?? "" }, { "ReminderType", ReminderType ?? "" }, { "GrpCode", GrpCode ?? "" } } }
                };

                // TrimEnd('/') lets the base URL setting end with or without a slash without
                // producing "//v1" in the path.
                var request = new HttpRequestMessage(HttpMethod.Post, ConfigurationManager.AppSettings["FcmBaseUrl"].TrimEnd('/') + "/v1/projects/" + projectId + "/messages:send");
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);
                // Serialising an anonymous object with one property named message yields the
                // {"message": {...}} wrapper that the v1 send call expects.
                request.Content = new StringContent(JsonConvert.SerializeObject(new { message }), Encoding.UTF8, "application/json");
                HttpResponseMessage response = await FcmHttp.SendAsync(request).ConfigureAwait(false);
                string answer = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                // A non-success status answers "Error" without reading the body's error details,
                // so the caller cannot tell an invalid token from a quota or auth failure.
                if (!response.IsSuccessStatusCode)
                    return "Error";
                // On success the reply is a JSON object whose "name" field identifies the sent
                // message, and that text is returned as is.
                return Convert.ToString(JsonConvert.DeserializeObject<Dictionary<string, object>>(answer)["name"]);
            }
            catch (Exception ex)
            {
                // Any exception, including a missing key file or a network failure, is turned into
                // the same "Error" string, so callers only ever receive a name or "Error".
                return "Error";
            }
        }

        public void CreatePushNotificationImage(string ImageName, string Title, string AssignedBy, string AssignedTo, string Status, string Date, string Remark)
        {
            // Every caller-supplied value passes through HtmlEncode, so a remark containing < or &
            // shows as text instead of changing the card's markup.
            string htmlText = "<html><head><title>" + WebUtility.HtmlEncode(ImageName) + "_Task</title></head>" +
                "<body style='margin:0;width:320px;font-family:Arial;font-size:11px'><div style='border:1px solid #1565c0;padding:6px'>" +
                "<div style='font-weight:bold;color:#1565c0'>" + WebUtility.HtmlEncode(Title) + "</div>" +
                "<div>Assign: " + WebUtility.HtmlEncode(AssignedBy) + " --&gt; " + WebUtility.HtmlEncode(AssignedTo) + "</div>" +
                "<div>Status: " + WebUtility.HtmlEncode(Status) + " - Dt: " + WebUtility.HtmlEncode(Date) + "</div>" +
                "<div>Remark: " + WebUtility.HtmlEncode(Remark) + "</div></div></body></html>";

            // Mono's WebBrowser has no HTML engine (its Document stays null): the image is not made there, and that must not end the process.
            var staThread = new Thread(() => { try { HtmlToImage_Notify(htmlText); } catch (NullReferenceException) { } });
            // As a background thread it cannot keep the process alive if rendering hangs.
            staThread.IsBackground = true;
            // The apartment state must be set before Start. A browser-style HTML control needs a
            // single-threaded apartment and will not work on a pool thread.
            staThread.SetApartmentState(ApartmentState.STA);
            // The method returns as soon as the thread starts, so the image may not exist yet when
            // the caller goes on.
            staThread.Start();
        }
        #endregion

        #region TaskImage
        public static void ExportModernTaskToPng(DataTable Dt, string FilePath, string HeaderText)
        {
            // Each pair is a source column name and the label drawn beside it. A column missing
            // from the table shows an empty value instead of throwing.
            string[][] fields = { new[] { "TaskNo", "Task No" }, new[] { "TaskDate", "Task Date" }, new[] { "TaskType", "Type" }, new[] { "Assigned By", "Assigned By" },
                new[] { "Assigned To", "Assigned To" }, new[] { "Status", "Status" }, new[] { "TaskSub", "Subject" }, new[] { "Task", "Task" } };
            const int width = 640, lineHeight = 22, headerHeight = 44;
            // Each row takes 8 × 22 + 12 = 188 px. Two rows give 44 + 2 × 188 + 10 = 430 px, and
            // an empty table still gives a 54 px image with only the header.
            int height = headerHeight + Dt.Rows.Count * (fields.Length * lineHeight + 12) + 10;

            using (Bitmap bmp = new Bitmap(width, height))
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font headerFont = new Font("DejaVu Sans", 14, FontStyle.Bold))
            using (Font labelFont = new Font("DejaVu Sans", 9, FontStyle.Bold))
            using (Font valueFont = new Font("DejaVu Sans", 9))
            {
                g.Clear(Color.White);
                g.FillRectangle(Brushes.SteelBlue, 0, 0, width, headerHeight);
                g.DrawString(HeaderText, headerFont, Brushes.White, 12, 10);
                // Drawing starts 6 px below the header band, and y then moves down by 22 per field
                // and by 12 per row separator, which matches the height formula exactly.
                int y = headerHeight + 6;
                foreach (DataRow row in Dt.Rows)
                {
                    foreach (string[] field in fields)
                    {
                        string value = Dt.Columns.Contains(field[0]) ? Convert.ToString(row[field[0]]) : "";
                        g.DrawString(field[1], labelFont, Brushes.DimGray, 12, y);
                        // Values are drawn into a one-line rectangle from x = 130, so long text is
                        // clipped to a single 22 px line instead of overlapping the next field.
                        g.DrawString(value, valueFont, Brushes.Black, new RectangleF(130, y, width - 142, lineHeight));
                        y += lineHeight;
                    }
                    g.DrawLine(Pens.LightGray, 12, y + 4, width - 12, y + 4);
                    y += 12;
                }
                // GetFullPath gives GetDirectoryName a real folder even for a bare file name, so
                // the folder can be created before saving.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
                bmp.Save(FilePath, ImageFormat.Png);
            }
        }
        #endregion
    }

    /// <summary>
    /// Every property is a string, so dates, counts and statuses travel to the client as text.
    /// </summary>
    public class HistoryRemarksJsonModel
    {
        public string TranDate { get; set; }
        public string Names { get; set; }
        public string Remarks { get; set; }
        public string Status { get; set; }
        public string TargetDate { get; set; }
        public string NOD { get; set; }
    }

    /// <summary>
    /// Shape of one row of the task list. Every field is a string, including the raw target date
    /// and the last-update timestamps.
    /// </summary>
    public class ViewTaskTodayJsonModel
    {
        public string TaskNo { get; set; }
        public string Users { get; set; }
        public string UsersName { get; set; }
        public string TaskSub { get; set; }
        public string TaskSubFul { get; set; }
        public string TaskName { get; set; }
        public string Status { get; set; }
        public string USno { get; set; }
        public string TargetDate { get; set; }
        public string TargetDateRaw { get; set; }
        public string LastUpdatedRemarks { get; set; }
        public string Tsno { get; set; }
        public string FromUSno { get; set; }
        public string UserSnoLst { get; set; }
        public string FromUser { get; set; }
        public string LU_DateAndTime { get; set; }
        public string LU_DateAndTime_Full { get; set; }
    }
}
