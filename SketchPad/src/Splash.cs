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
            // Set before any painting, because Splash_Paint reads this flag to choose the
            // subtitle.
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
            // Shows the wait cursor on every repaint while the splash is visible.
            Cursor.Current = Cursors.WaitCursor;
            Graphics g = e.Graphics;
            Form frm = sender as Form;
            using (Pen pen = new Pen(Color.Black, s_penWidth))
            using (Pen pen2 = new Pen(Color.Red, s_penWidth))
            using (Font font = new Font(FontFamily.GenericSansSerif, 36f, FontStyle.Bold))
            using (Font font2 = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Bold))
            using (Brush brush = new SolidBrush(Color.DarkSlateBlue))
            using (Brush brush2 = new SolidBrush(Color.DarkRed))
            {
                g.DrawRectangle(pen, frm.ClientRectangle);
                string text = "SketchPad v1.0";
                string text2 = _usingEF ? "Using the Entity Framework" : "Using LINQ to SQL";
                SizeF sizeF = g.MeasureString(text, font);
                // Centres the title in the client area; with the 644x464 client size, a title
                // measuring 300 wide gives (644 - 300) / 2 = 172 as the left edge.
                Int32 num = Convert.ToInt32((Double) (frm.ClientRectangle.Width - sizeF.Width) / 2f);
                Int32 num2 = Convert.ToInt32((Double) (frm.ClientRectangle.Height - sizeF.Height) / 2f);
                Rectangle rect = new Rectangle(num, num2, Convert.ToInt32(sizeF.Width), Convert.ToInt32(sizeF.Height));
                SizeF sizeF2 = g.MeasureString(text2, font2);
                // The red frame grows by s_padding on every side, so it sits 3 pixels clear of the
                // measured title.
                rect.Inflate(s_padding, s_padding);
                // The frame is extended downward by the subtitle's height so the second line falls
                // inside it.
                rect.Height += Convert.ToInt32(sizeF2.Height);
                g.DrawRectangle(pen2, rect);
                g.DrawString(text, font, brush, num, num2);
                // The subtitle starts just below the title and is indented by s_padding from the
                // title's left edge.
                g.DrawString(text2, font2, brush2, num + s_padding, num2 + Convert.ToInt32(sizeF.Height));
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

        private static Int32 s_padding = 3;
        private static Int32 s_penWidth = 3;
        private Boolean _usingEF;
        private IContainer components = null;
        #endregion
    }
}
