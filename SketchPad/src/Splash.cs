/*
 * Shows a borderless, centered splash window with no taskbar entry, drawn entirely in its Paint
 * handler. The constructor's flag chooses the subtitle text, and each repaint draws a black client
 * border, a title centered in the client area, and the subtitle below it, both enclosed in a red
 * frame.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SketchPad
{
    public class Splash : System.Windows.Forms.Form
    {
        public Splash(Boolean usingEF)
        {
            // Read only by the Paint handler to choose between the two subtitle strings.
            _usingEF = usingEF;
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private void Splash_Paint(Object sender, PaintEventArgs e)
        {
            // Set on every repaint, so the wait cursor shows while the splash is visible.
            Cursor.Current = Cursors.WaitCursor;
            Graphics g = e.Graphics;
            Form form = sender as Form;
            using (Pen borderPen = new Pen(Color.Black, s_penWidth))
            using (Pen framePen = new Pen(Color.Red, s_penWidth))
            using (Font titleFont = new Font(FontFamily.GenericSansSerif, 36f, FontStyle.Bold))
            using (Font subtitleFont = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Bold))
            using (Brush titleBrush = new SolidBrush(Color.DarkSlateBlue))
            using (Brush subtitleBrush = new SolidBrush(Color.DarkRed))
            {
                g.DrawRectangle(borderPen, form.ClientRectangle);
                string title = "SketchPad v1.0";
                string subtitle = _usingEF ? "Using the Entity Framework" : "Using LINQ to SQL";
                SizeF titleSize = g.MeasureString(title, titleFont);
                // Centers the measured title, e.g. a 644-pixel client width and a 300-pixel title
                // give (644 - 300) / 2 = 172.
                Int32 titleX = Convert.ToInt32((form.ClientRectangle.Width - titleSize.Width) / 2f);
                Int32 titleY = Convert.ToInt32((form.ClientRectangle.Height - titleSize.Height) / 2f);
                Rectangle frame = new Rectangle(titleX, titleY, Convert.ToInt32(titleSize.Width), Convert.ToInt32(titleSize.Height));
                SizeF subtitleSize = g.MeasureString(subtitle, subtitleFont);
                // Inflate grows every side by s_padding, so with padding 3 the frame becomes 6
                // pixels wider and taller.
                frame.Inflate(s_padding, s_padding);
                // Extends the frame downward by the subtitle's measured height so it also encloses
                // the subtitle line.
                frame.Height += Convert.ToInt32(subtitleSize.Height);
                g.DrawRectangle(framePen, frame);
                g.DrawString(title, titleFont, titleBrush, titleX, titleY);
                // Starts the subtitle just below the title, indented by the same padding as the
                // frame.
                g.DrawString(subtitle, subtitleFont, subtitleBrush, titleX + s_padding, titleY + Convert.ToInt32(titleSize.Height));
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Splash
            // 
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Info;
            ClientSize = new Size(644, 464);
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.None;
            Name = "Splash";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Splash";
            Paint += new PaintEventHandler(Splash_Paint);
            ResumeLayout(false);
        }

        #endregion

        #region class members

        /// <summary>
        /// Pixel gap used both to inflate the frame and to indent the subtitle.
        /// </summary>
        private static Int32 s_padding = 3;
        private static Int32 s_penWidth = 3;
        private Boolean _usingEF;
        private IContainer components = null;
        #endregion
    }
}
