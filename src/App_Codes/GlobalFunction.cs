/*
 * Draws a fixed-size PNG card that shows a one-time code. The caller's heading sits on a coloured
 * band, followed by sender, date, the code in large type, a wrapped task block, a note and a
 * footer. Every element sits at a hard-coded position inside a 480 by 300 bitmap, so long text is
 * clipped rather than growing the image. The output folder is created before the file is written.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace TaskSvr.App_Codes
{
    public static class GlobalFunction
    {
        //OTP card image sent on WhatsApp
        public static void CreateOtpImage(string OutputPath, string Heading, string FromName, string Date, string Otp, string TaskInfo, string Note, string Footer)
        {
            // The y offsets below are tuned to this size: the header band takes 48 px, the code
            // takes about 50 px from 130, and the footer sits at 270, which leaves one line above
            // the 300 px bottom edge.
            const int width = 480, height = 300;
            using (Bitmap bmp = new Bitmap(width, height))
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font headingFont = new Font("DejaVu Sans", 16, FontStyle.Bold))
            using (Font textFont = new Font("DejaVu Sans", 10))
            using (Font otpFont = new Font("DejaVu Sans", 28, FontStyle.Bold))
            {
                g.Clear(Color.White);
                g.FillRectangle(Brushes.SeaGreen, 0, 0, width, 48);
                g.DrawString(Heading, headingFont, Brushes.White, 14, 12);
                g.DrawString("From : " + FromName, textFont, Brushes.Black, 14, 62);
                g.DrawString("Date : " + Date, textFont, Brushes.Black, 14, 84);
                g.DrawString("OTP", textFont, Brushes.DimGray, 14, 112);
                g.DrawString(Otp, otpFont, Brushes.SeaGreen, 14, 130);
                // Only this block is drawn into a rectangle, so the task text wraps across the
                // inner width (480 - 2 × 14 = 452 px). Anything past 60 px of height is cut off
                // before the note line at 248.
                g.DrawString(TaskInfo, textFont, Brushes.Black, new RectangleF(14, 184, width - 28, 60));
                g.DrawString(Note, textFont, Brushes.DimGray, 14, 248);
                g.DrawString(Footer, textFont, Brushes.DimGray, 14, 270);
                // The border is drawn last so that it sits on top of the header band. It uses
                // width - 1 and height - 1 because a pen rectangle of the full size would lose its
                // right and bottom edges outside the bitmap.
                g.DrawRectangle(Pens.SeaGreen, 0, 0, width - 1, height - 1);
                // GetFullPath turns a bare file name into a path with a real directory. Without
                // it, GetDirectoryName could return an empty string and CreateDirectory would
                // throw.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(OutputPath)));
                bmp.Save(OutputPath, ImageFormat.Png);
            }
        }
    }
}
