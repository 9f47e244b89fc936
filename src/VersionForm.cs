using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using EPMon;

public class VersionForm : System.Windows.Forms.Form
{
    Lag lag;
    FileVersionInfo ver;
    private Button btnClose = new Button();
    private PictureBox pictBox = new PictureBox();

    public VersionForm(Lag lag)
    {
        this.lag = lag;
        this.Size = new Size(300, 200);
        // These toggle rather than assign; from the Form defaults of true, both boxes end up
        // hidden.
        this.MaximizeBox = !this.MaximizeBox;
        this.MinimizeBox = !this.MinimizeBox;
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Text = lag.get_string(Lag.strList.Version_EPmon);
        this.Icon = EPMon.Properties.Resources.graph;

        pictBox.Size = new Size(32, 25);
        pictBox.Location = new Point(15, 20);
        pictBox.SizeMode = PictureBoxSizeMode.StretchImage;
        pictBox.Image = EPMon.Properties.Resources.bmpGraph;
        this.Controls.Add(pictBox);

        btnClose.Size = new Size(60, 25);
        // At the default location 0,0, Right and Bottom equal the size, giving x = 300-60-20 = 220
        // and y = 200-25-40 = 135.
        btnClose.Location = new Point(this.Right - btnClose.Width - 20, this.Bottom - btnClose.Height - 40);
        btnClose.Text = "OK";
        btnClose.Click += new System.EventHandler(btnClose_Click);
        this.Controls.Add(btnClose);

        //バージョン情報
        ver = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
    }
    protected override void OnActivated(EventArgs e)
    {
        BulletinBoard.isFormActivate = true;
        base.OnActivated(e);
    }
    protected override void OnClosing(CancelEventArgs e)
    {
        // Cleared before the base raises Closing, so the flag drops even if a handler then cancels
        // the close.
        BulletinBoard.isFormActivate = false;
        base.OnClosing(e);
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
        Close();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        // Font name is fetched from Lag on each paint, and the using block disposes the 8-point
        // font.
        string font = lag.get_string(Lag.strList.Font);
        using (Font f = new Font(font, 8, FontStyle.Regular))
        {
            e.Graphics.DrawString(ver.ProductName + "    Version " + ver.ProductVersion,
                f, Brushes.Black, new PointF(82, 20));
            e.Graphics.DrawString(ver.CompanyName,
                f, Brushes.Black, new PointF(82, 70));
            e.Graphics.DrawString(ver.LegalCopyright,
                f, Brushes.Black, new PointF(42, 90));
            e.Graphics.DrawString(ver.Comments,
                f, Brushes.Black, new PointF(42, 110));
        }
        base.OnPaint(e);
    }
}
