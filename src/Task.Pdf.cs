/*
 * Renders task and notification data as files on disk. One path draws an HTML string in an
 * off-screen Windows Forms WebBrowser on its own message loop and saves the result as a PNG; the
 * other two build A4 PDF reports with iTextSharp from DataTable rows. Both PDF methods first make
 * sure the target folder exists and delete any old file, then stream a new document to the given
 * path. They report success as a bool and log exceptions with write_info_logfile rather than
 * rethrowing.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.IO;
using System.Net.Mail;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Security.Policy;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Text;
using System.Threading.Tasks;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Data.SqlClient;
using System.Drawing.Imaging;
using Application = System.Windows.Forms.Application;
using Color = System.Drawing.Color;
using MySql.Data.MySqlClient;

namespace TaskSvr
{
    public partial class Task : ITask
    {

        #region H2Img
        /// <summary>
        /// Takes the HTML as object so it fits a single-parameter thread entry; anything that is
        /// not a string arrives here as null. The WebBrowser is an ActiveX-based control, so the
        /// thread running this must be single-threaded apartment (STA) for it to work.
        /// </summary>
        private void HtmlToImage_Notify(object htmlTextObj)
        {
            write_info_logfile1("F3");
            string htmlText = htmlTextObj as string;

            System.Windows.Forms.WebBrowser webBrowser = new System.Windows.Forms.WebBrowser();
            webBrowser.ScrollBarsEnabled = false;
            webBrowser.IsWebBrowserContextMenuEnabled = true;
            webBrowser.AllowNavigation = true;
            // The handler is attached before DocumentText is set so it is in place when loading
            // finishes; it renders the page and then ends this thread's message loop.
            webBrowser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(webBrowser_DocumentCompleted_Notify);
            // Loading is asynchronous: DocumentCompleted is raised only once a message loop is
            // pumping on this thread, which starts below.
            webBrowser.DocumentText = htmlText;
            webBrowser.Document.GetElementsByTagName("TITLE");

            // Blocks here, pumping messages, until webBrowser_DocumentCompleted_Notify calls
            // Application.ExitThread; if that event never fires, this call does not return.
            Application.Run();
            // Reached only after the message loop has ended, so the control is no longer in use
            // when it is released.
            webBrowser.Dispose();
        }

        /// <summary>
        /// Runs on the same thread as HtmlToImage_Notify while Application.Run pumps messages; it
        /// saves a snapshot of the rendered page and then stops that loop.
        /// </summary>
        public static void webBrowser_DocumentCompleted_Notify(Object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            write_info_logfile1("F4");
            System.Windows.Forms.WebBrowser webBrowser1 = (System.Windows.Forms.WebBrowser)sender;
            // The page's TITLE text is expected to carry the output name before the first
            // underscore; for a title "AB12_x" the image becomes "AB12Task.png". String.Split
            // always returns at least one element, so index 0 exists even with no underscore, and
            // an empty title gives "Task.png".
            string[] txtfilename = webBrowser1.DocumentTitle.Split('_');
            write_info_logfile1("F5" + txtfilename[0]);
            string filename = txtfilename[0] ?? "";
            

            // One folder per day, named as two-digit day, month and year, so images from different
            // days are kept apart while same-day images share a folder.
            string curdate = DateTime.Now.ToString("ddMMyy");
            string directory = @"D:\Images\BioMatric\" + curdate + "";
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);

            }


            // A control that reports zero width or height falls back to 320 by 130 pixels, because
            // a bitmap cannot be created with a zero dimension.
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(webBrowser1.Width == 0 ? 320 : webBrowser1.Width, webBrowser1.Height == 0 ? 130 : webBrowser1.Height))
            {
                // This sets only the DPI stored in the PNG; the pixel size stays as chosen above.
                bmp.SetResolution(300, 300);
                // Copies what the control has drawn into the whole bitmap area, from the top-left
                // corner.
                webBrowser1.DrawToBitmap(bmp, new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height));
                string fileName = filename + "Task.png";
                string filePath = Path.Combine(directory, fileName);
                // The path depends only on the day folder and the title prefix, so a second page
                // with the same prefix on the same day is saved to the same file.
                bmp.Save(filePath, ImageFormat.Png);
            }
            // Ends the Application.Run loop started in HtmlToImage_Notify, which lets that method
            // continue and dispose the browser.
            Application.ExitThread();


        }
        #endregion





        #region Notification
        /// <summary>
        /// Writes one table of notification rows to filename and returns true, or logs and returns
        /// false on any exception. dt must hold the columns SNo, Taskno, TaskMsg, FrmUser, ToUser,
        /// SendTime, DeliveryTime, DeliveryStatus and ViewTime; a missing column throws inside the
        /// loop and ends up in the catch. An empty dt still gives a valid file with the heading and
        /// the header row.
        /// </summary>
        public bool Create_Pdf_MsgNew(DataTable dt, string filename, string GrpCode)
        {
            // Create a new document
            
            Document document = new Document(PageSize.A4, 10, 10, 20, 20);
            try
            {
                // Path.GetDirectoryName needs filename to include a folder part; the folder is
                // created on demand, with all missing parents.
                if (!Directory.Exists(Path.GetDirectoryName(filename)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(filename));
                }
                // Any earlier report at the same path is removed first, so the file always holds
                // only this run's output.
                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }
                PdfWriter.GetInstance(document, new FileStream(filename, FileMode.Create));
                document.Open();
                Font headingFont = FontFactory.GetFont("Calibri", 14, Font.BOLD, BaseColor.Black);
                // The stamp uses a 12-hour clock with an AM/PM marker and the server's local time.
                Paragraph heading = new Paragraph("Notification Details on " + System.DateTime.Now.ToString("dd/MM/yyyy hh:mm tt"), headingFont);
                heading.Alignment = Element.ALIGN_CENTER;
                heading.SpacingAfter = 15;
                document.Add(heading);
                // Nine columns: a header row of nine cells is added first, then nine cells per
                // data row, so each DataRow fills exactly one table row.
                PdfPTable tableHeader = new PdfPTable(9);
                tableHeader.TotalWidth = 560;
                tableHeader.LockedWidth = true;

                // The widths are relative: they add up to 690 and are scaled to the locked 560
                // points, so the first column gets 40/690 × 560 ≈ 32.5 points. 560 fits inside
                // A4's 595-point width less the 10-point left and right margins.
                float[] widths = new float[] { 40f, 60f, 130f, 70f, 70f,
                80f, 80f, 80f, 80f };
                tableHeader.SetWidths(widths);

                Font SmallFontBOLD = FontFactory.GetFont("Calibri", 9, Font.BOLD, BaseColor.Black);
                Font SmallFont = FontFactory.GetFont("Calibri", 9, Font.NORMAL, BaseColor.Black);
                // The same light green RGB value is used for header cells in TaskPdf.
                BaseColor headerColor = new BaseColor(136, 231, 136);

                // These cells are added as ordinary rows (HeaderRows is not set), so the header
                // prints once and does not repeat when the table breaks onto a new page.
                tableHeader.AddCell(new PdfPCell(new Phrase("SNo", SmallFontBOLD)) { BackgroundColor = headerColor });

                tableHeader.AddCell(new PdfPCell(new Phrase("TaskNo", SmallFontBOLD)) { BackgroundColor = headerColor });

                tableHeader.AddCell(new PdfPCell(new Phrase("Task", SmallFontBOLD)) { BackgroundColor = headerColor });

                tableHeader.AddCell(new PdfPCell(new Phrase("FrmUser", SmallFontBOLD)) { BackgroundColor = headerColor });

                tableHeader.AddCell(new PdfPCell(new Phrase("ToUser", SmallFontBOLD)) { BackgroundColor = headerColor });

                tableHeader.AddCell(new PdfPCell(new Phrase("SendTime", SmallFontBOLD)) { BackgroundColor = headerColor });

                tableHeader.AddCell(new PdfPCell(new Phrase("De.Time", SmallFontBOLD)) { BackgroundColor = headerColor });

                tableHeader.AddCell(new PdfPCell(new Phrase("Status", SmallFontBOLD)) { BackgroundColor = headerColor });

                tableHeader.AddCell(new PdfPCell(new Phrase("ViewTime", SmallFontBOLD)) { BackgroundColor = headerColor });

                // DataRow values that are DBNull print as empty text through ToString.
                foreach (DataRow DR in dt.Rows)
                {
                    // Only the serial number is right-aligned so the numbers line up; the other
                    // cells keep the default left alignment.
                    PdfPCell SNo1 = new PdfPCell(new Phrase(DR["SNo"].ToString(), SmallFont));
                    SNo1.HorizontalAlignment = Element.ALIGN_RIGHT;
                    tableHeader.AddCell(SNo1);

                    tableHeader.AddCell(new PdfPCell(new Phrase(DR["Taskno"].ToString(), SmallFont)));
                    tableHeader.AddCell(new PdfPCell(new Phrase(DR["TaskMsg"].ToString(), SmallFont)));
                    tableHeader.AddCell(new PdfPCell(new Phrase(DR["FrmUser"].ToString(), SmallFont)));
                    tableHeader.AddCell(new PdfPCell(new Phrase(DR["ToUser"].ToString(), SmallFont)));
                    tableHeader.AddCell(new PdfPCell(new Phrase(DR["SendTime"].ToString(), SmallFont)));
                    tableHeader.AddCell(new PdfPCell(new Phrase(DR["DeliveryTime"].ToString(), SmallFont)));
                    tableHeader.AddCell(new PdfPCell(new Phrase(DR["DeliveryStatus"].ToString(), SmallFont)));
                    tableHeader.AddCell(new PdfPCell(new Phrase(DR["ViewTime"].ToString(), SmallFont)));

                }

                // The whole table is added in one step, and iTextSharp splits it across pages as
                // needed.
                document.Add(tableHeader);

                

                // Close writes the PDF trailer and closes the FileStream passed to PdfWriter;
                // until it runs, the file on disk is incomplete.
                document.Close();
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including a missing column or a locked file, is turned into a false
                // return value plus a log line.
                write_info_logfile("TaskPdf Error: " + ex.Message);
                return false;
            }
        }
        #endregion

        #region PDF

        /// <summary>
        /// Builds a task report from Dss.Tables[0]: a title block taken from the first row, one
        /// line per distinct (AssignTo, Task) pair, a date header, and then per assignee a block of
        /// progress rows. Returns true only when the table has rows. A DataSet with no tables makes
        /// Tables[0] throw inside the try, which is caught and returns false.
        /// </summary>
        public bool TaskPdf(DataSet Dss, string filename)
        {
            int i = 0, columns = 9;
            // Left margin 5 and the others 10 points; every block below is a separate 500-point
            // table that iTextSharp centres by default.
            Document doc = new Document(PageSize.A4, 5, 10, 10, 10);
            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(filename)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(filename));
                }
                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }
                // The FileStream is owned by the writer and is closed only through doc.Close in
                // the finally block.
                PdfWriter.GetInstance(doc, new FileStream(filename, FileMode.Create));

                doc.Open();
                if (i != 0)
                {
                    doc.NewPage();
                }
                i = 1;
                // With no rows nothing is added to the document, which is why the finally block
                // must skip Close in that case.
                if (Dss.Tables[0].Rows.Count > 0)
                {

                    PdfPTable table = new PdfPTable(columns);
                    table.TotalWidth = 500f;
                    table.LockedWidth = true;

                    // These nine relative widths (sum 470) are reused for every table below, so
                    // columns line up vertically even though each row is its own PdfPTable.
                    float[] widths = new float[] { 50f, 50f, 50f, 30f, 30f,
                80f, 80f, 50f, 50f };
                    table.SetWidths(widths);

                    string hrd_hed = "Task Details";
                    // The shared CommonHeading helper receives the same column count, widths and
                    // total width so its heading matches the tables that follow.
                    CommonHeading(table, doc, widths, 500f, hrd_hed, "", "", columns);
                    if (Dss.Tables[0].Rows.Count > 0)
                    {
                        // A fresh table is needed here: the one built above was passed to
                        // CommonHeading, and the title block must not share its rows.
                        table = new PdfPTable(columns);

                        table.TotalWidth = 500f;
                        table.LockedWidth = true;
                        table.SetWidths(widths);
                        Font HeaderFont = FontFactory.GetFont("Calibri", 9, Font.BOLD, BaseColor.Black);
                        PdfPCell cell;
                        // Title row spans 1 + 5 + 1 + 2 = 9 columns: label, TaskNo and TaskSub
                        // joined by a space, label, AssignBy. All of these values come from the
                        // first row only.
                        cell = new PdfPCell(new Phrase("TaskTitle", HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, BackgroundColor = new BaseColor(Color.FromArgb(136, 231, 136)) };
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(Dss.Tables[0].Rows[0]["TaskNo"] + " " + Dss.Tables[0].Rows[0]["TaskSub"], HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, Colspan = 5, BackgroundColor = new BaseColor(Color.FromArgb(255, 255, 255)) };
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase("AssignBy", HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, BackgroundColor = new BaseColor(Color.FromArgb(136, 231, 136)) };
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(Dss.Tables[0].Rows[0]["AssignBy"].ToString(), HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, Colspan = 2, BackgroundColor = new BaseColor(Color.FromArgb(255, 255, 255)) };
                        table.AddCell(cell);
                        doc.Add(table);


                        // Sorting by AssignTo then Task and calling ToTable with distinct set to
                        // true keeps one row per (AssignTo, Task) pair. For example, rows (Ann,
                        // Fix), (Ann, Fix), (Bob, Test) become two rows.
                        DataTable Dist = new DataView(Dss.Tables[0]) { Sort = "AssignTo, Task" }.ToTable(true, "AssignTo", "Task");
                        int tkr = 0;
                        PdfPCell cell1, cell2, cell3, cell4;
                        foreach (DataRow DRD in Dist.Rows)
                        {


                            string Assign_To = DRD["AssignTo"].ToString();
                            string Task = DRD["Task"].ToString();

                            table = new PdfPTable(columns);
                            table.TotalWidth = 500f;
                            table.LockedWidth = true;
                            table.SetWidths(widths);

                            // Only the first pair's line shows the "Remarks" label; later lines
                            // get a blank cell in that column so the label appears once above a
                            // stacked list.
                            if (tkr == 0)
                            {
                                cell1 = new PdfPCell(new Phrase("Remarks", HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, BackgroundColor = new BaseColor(Color.FromArgb(136, 231, 136)) };
                                table.AddCell(cell1);
                            }
                            else
                            {
                                cell1 = new PdfPCell(new Phrase("", HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, BackgroundColor = new BaseColor(Color.FromArgb(255, 255, 255)) };
                                table.AddCell(cell1);
                            }
                            tkr++;
                            // The Task text sits in the five-column span and the assignee in the
                            // two-column span, giving 1 + 5 + 1 + 2 = 9 cells.
                            cell1 = new PdfPCell(new Phrase(Task, HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, Colspan = 5, BackgroundColor = new BaseColor(Color.FromArgb(255, 255, 255)) };
                            table.AddCell(cell1);
                            cell1 = new PdfPCell(new Phrase("AssignTo", HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, BackgroundColor = new BaseColor(Color.FromArgb(136, 231, 136)) };
                            table.AddCell(cell1);
                            cell1 = new PdfPCell(new Phrase(Assign_To, HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, Colspan = 2, BackgroundColor = new BaseColor(Color.FromArgb(255, 255, 255)) };
                            table.AddCell(cell1);
                            doc.Add(table);
                        }
                        // Spacer row with the same 1 + 5 + 1 + 2 layout; the "." in the last cell
                        // gives the row visible text and so some height.
                        table = new PdfPTable(columns);

                        table.TotalWidth = 500f;
                        table.LockedWidth = true;
                        table.SetWidths(widths);
                        cell1 = new PdfPCell(new Phrase("", HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, BackgroundColor = new BaseColor(Color.FromArgb(255, 255, 255)) };
                        table.AddCell(cell1);
                        cell2 = new PdfPCell(new Phrase("", HeaderFont)) { HorizontalAlignment = Element.ALIGN_CENTER, Colspan = 5, BackgroundColor = new BaseColor(Color.FromArgb(255, 255, 255)) };
                        table.AddCell(cell2);
                        cell2 = new PdfPCell(new Phrase("", HeaderFont)) { HorizontalAlignment = Element.ALIGN_CENTER, BackgroundColor = new BaseColor(Color.FromArgb(255, 255, 255)) };
                        table.AddCell(cell2);
                        cell2 = new PdfPCell(new Phrase(".", HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, Colspan = 2, BackgroundColor = new BaseColor(Color.FromArgb(255, 255, 255)) };
                        table.AddCell(cell2);
                        doc.Add(table);

                        // Date header row in a peach background: 1 + 2 + 2 + 1 + 1 + 2 = 9
                        // columns, ending with the first row's AssignDate as the reference date
                        // "A".
                        table = new PdfPTable(columns);

                        table.TotalWidth = 500f;
                        table.LockedWidth = true;
                        table.SetWidths(widths);
                        cell3 = new PdfPCell(new Phrase("", HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, BackgroundColor = new BaseColor(Color.FromArgb(255, 197, 152)) };
                        table.AddCell(cell3);
                        cell3 = new PdfPCell(new Phrase("DATE ", HeaderFont)) { HorizontalAlignment = Element.ALIGN_CENTER, Colspan = 2, BackgroundColor = new BaseColor(Color.FromArgb(255, 197, 152)) };
                        table.AddCell(cell3);
                        cell3 = new PdfPCell(new Phrase("NOD", HeaderFont)) { HorizontalAlignment = Element.ALIGN_CENTER, Colspan = 2, BackgroundColor = new BaseColor(Color.FromArgb(255, 197, 152)) };
                        table.AddCell(cell3);
                        cell3 = new PdfPCell(new Phrase("", HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, BackgroundColor = new BaseColor(Color.FromArgb(255, 197, 152)) };
                        table.AddCell(cell3);
                        cell3 = new PdfPCell(new Phrase("Assign(A)", HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, BackgroundColor = new BaseColor(Color.FromArgb(255, 197, 152)) };
                        table.AddCell(cell3);
                        cell3 = new PdfPCell(new Phrase(Dss.Tables[0].Rows[0]["AssignDate"].ToString(), HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, Colspan = 2, BackgroundColor = new BaseColor(Color.FromArgb(255, 255, 255)) };
                        table.AddCell(cell3);
                        doc.Add(table);

                        // Holds the rows of the current assignee; it is merged into and then
                        // cleared on each pass of the loop below.
                        DataSet ds1 = new DataSet();
                        foreach (DataRow DRd in Dist.Rows)
                        {

                            table = new PdfPTable(columns);

                            table.TotalWidth = 500f;
                            table.LockedWidth = true;
                            table.SetWidths(widths);
                            // Column header for each assignee block: Sno, Target(B), Update(C), B
                            // - A, C - A, Remarks over two columns, Status and LstUptBy, again
                            // nine columns.
                            cell4 = new PdfPCell(new Phrase("Sno", HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, BackgroundColor = new BaseColor(Color.FromArgb(136, 231, 136)) };
                            table.AddCell(cell4);
                            cell4 = new PdfPCell(new Phrase("Target(B) ", HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, BackgroundColor = new BaseColor(Color.FromArgb(136, 231, 136)) };
                            table.AddCell(cell4);
                            cell4 = new PdfPCell(new Phrase("Update('C)", HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, BackgroundColor = new BaseColor(Color.FromArgb(136, 231, 136)) };
                            table.AddCell(cell4);
                            cell4 = new PdfPCell(new Phrase("B - A", HeaderFont)) { HorizontalAlignment = Element.ALIGN_RIGHT, BackgroundColor = new BaseColor(Color.FromArgb(136, 231, 136)) };
                            table.AddCell(cell4);
                            cell4 = new PdfPCell(new Phrase("C - A", HeaderFont)) { HorizontalAlignment = Element.ALIGN_RIGHT, BackgroundColor = new BaseColor(Color.FromArgb(136, 231, 136)) };
                            table.AddCell(cell4);
                            cell4 = new PdfPCell(new Phrase("Remarks", HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, Colspan = 2, BackgroundColor = new BaseColor(Color.FromArgb(136, 231, 136)) };
                            table.AddCell(cell4);
                            cell4 = new PdfPCell(new Phrase("Status", HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, BackgroundColor = new BaseColor(Color.FromArgb(136, 231, 136)) };
                            table.AddCell(cell4);
                            cell4 = new PdfPCell(new Phrase("LstUptBy", HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, BackgroundColor = new BaseColor(Color.FromArgb(136, 231, 136)) };
                            table.AddCell(cell4);
                            doc.Add(table);
                            // Rows are filtered by AssignTo only. ISNULL maps a null AssignTo to
                            // an empty string, which matches DBNull.ToString(), so rows with no
                            // assignee still match. Doubling single quotes keeps names such as
                            // O'Neil from breaking the filter literal.
                            ds1.Merge(Dss.Tables[0].Select("ISNULL(AssignTo, '')='" + DRd["AssignTo"].ToString().Replace("'", "''") + "'"));
                            // Merge puts the selected rows into a table inside ds1 that carries
                            // the source table's schema, so the columns read below exist there.
                            foreach (DataTable dt in ds1.Tables)
                            {
                                foreach (DataRow DRtd in dt.Rows)
                                {
                                    // Each data row is its own table with the shared widths, so
                                    // the layout matches the column header row above it.
                                    table = new PdfPTable(columns);

                                    table.TotalWidth = 500f;
                                    table.LockedWidth = true;
                                    table.SetWidths(widths);
                                    cell4 = new PdfPCell(new Phrase(DRtd["Sno"].ToString(), HeaderFont)) { HorizontalAlignment = Element.ALIGN_RIGHT, BackgroundColor = new BaseColor(Color.FromArgb(255, 255, 255)) };
                                    table.AddCell(cell4);
                                    cell4 = new PdfPCell(new Phrase(DRtd["TargetDate"].ToString(), HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, BackgroundColor = new BaseColor(Color.FromArgb(255, 255, 255)) };
                                    table.AddCell(cell4);
                                    cell4 = new PdfPCell(new Phrase(DRtd["LastUpdatedDate"].ToString(), HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, BackgroundColor = new BaseColor(Color.FromArgb(255, 255, 255)) };
                                    table.AddCell(cell4);
                                    // NOD1 and NOD2 fill the "B - A" and "C - A" columns and are
                                    // right-aligned like numbers; their values come straight from
                                    // the data and are not computed here.
                                    cell4 = new PdfPCell(new Phrase(DRtd["NOD1"].ToString(), HeaderFont)) { HorizontalAlignment = Element.ALIGN_RIGHT, BackgroundColor = new BaseColor(Color.FromArgb(255, 255, 255)) };
                                    table.AddCell(cell4);
                                    cell4 = new PdfPCell(new Phrase(DRtd["NOD2"].ToString(), HeaderFont)) { HorizontalAlignment = Element.ALIGN_RIGHT, BackgroundColor = new BaseColor(Color.FromArgb(255, 255, 255)) };
                                    table.AddCell(cell4);
                                    cell4 = new PdfPCell(new Phrase(DRtd["Remarks"].ToString(), HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, Colspan = 2, BackgroundColor = new BaseColor(Color.FromArgb(255, 255, 255)) };
                                    table.AddCell(cell4);
                                    cell4 = new PdfPCell(new Phrase(DRtd["Status"].ToString(), HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, BackgroundColor = new BaseColor(Color.FromArgb(255, 255, 255)) };
                                    table.AddCell(cell4);
                                    cell4 = new PdfPCell(new Phrase(DRtd["LastUpdatedUser"].ToString(), HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, BackgroundColor = new BaseColor(Color.FromArgb(255, 255, 255)) };
                                    table.AddCell(cell4);
                                    doc.Add(table);
                                }
                            }

                            // Separator after each assignee: an empty eight-column cell plus a "."
                            // cell gives the row height.
                            table = new PdfPTable(columns);

                            table.TotalWidth = 500f;
                            table.LockedWidth = true;
                            table.SetWidths(widths);
                            cell4 = new PdfPCell(new Phrase("", HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, Colspan = 8, BackgroundColor = new BaseColor(Color.FromArgb(255, 255, 255)) };
                            table.AddCell(cell4);
                            cell4 = new PdfPCell(new Phrase(".", HeaderFont)) { HorizontalAlignment = Element.ALIGN_LEFT, BackgroundColor = new BaseColor(Color.FromArgb(255, 255, 255)) };
                            table.AddCell(cell4);
                            doc.Add(table);
                            // Empties the merged rows so the next assignee's block does not also
                            // print this assignee's rows.
                            ds1.Tables[0].Clear();

                        }


                    }
                }
                // True only when rows were written; an empty table returns false even though the
                // file was created.
                return Dss.Tables[0].Rows.Count > 0;
            }
            catch (Exception Ex)
            {
                // Exceptions from missing columns, file access or rendering end here; the finally
                // block still runs afterwards.
                write_info_logfile("TaskPdf Error: " + Ex.Message);
                return false;
            }
            finally
            {
                // a document with no page cannot be closed: it throws "The document has no pages."
                if (Dss.Tables.Count > 0 && Dss.Tables[0].Rows.Count > 0)
                {
                    // Runs on both success and caught failure whenever rows exist, so the writer's
                    // FileStream is closed in either case. With zero rows Close is skipped, and
                    // the stream opened by PdfWriter stays open.
                    doc.Close();
                }
            }
        }

        #endregion


    }
}
