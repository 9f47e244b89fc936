/*
 * Shows a small borderless, always-on-top popup where the user picks an interval from a fixed list
 * of second counts. The constructor lays out a close button and a combo box, preselects the
 * current BulletinBoard.IntervalSecond, and only then hooks the selection handler. Each new
 * selection is written back to BulletinBoard.IntervalSecond and raised through ChangeInterval.
 * Button text, the label and the font name all come from the Lag instance.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EPMon;

public class IntervalForm : Form
{
    public delegate void IntervalTimeChangeEventHandler(int time);
    public event IntervalTimeChangeEventHandler ChangeInterval;
    private Lag lag;
    private ComboBox cmbInterval = new ComboBox();
    private Button btnClose = new Button();

    public IntervalForm(Lag lag)
    {
        this.lag = lag;
        this.Size = new System.Drawing.Size(130, 95);
        FormBorderStyle = FormBorderStyle.None;
        StartPosition = FormStartPosition.CenterScreen;
        TopMost = true;

        btnClose.Size = new System.Drawing.Size(60, 25);
        btnClose.Location = new System.Drawing.Point(60, 55);
        btnClose.Text = lag.get_string(Lag.strList.Close);
        btnClose.Click += new EventHandler(this.btnClose_Click);
        this.Controls.Add(btnClose);

        cmbInterval.Size = new System.Drawing.Size(80, 25);
        cmbInterval.Location = new System.Drawing.Point(20, 20);
        this.Controls.Add(cmbInterval);
        cmbInterval.Items.Add(1);
        cmbInterval.Items.Add(2);
        cmbInterval.Items.Add(5);
        cmbInterval.Items.Add(10);
        cmbInterval.Items.Add(20);
        cmbInterval.Items.Add(60);
        cmbInterval.Items.Add(120);
        cmbInterval.Items.Add(300);
        cmbInterval.Items.Add(600);
        cmbInterval.Items.Add(1800);
        cmbInterval.Items.Add(3600);
        // Items are boxed ints, so a stored value missing from the list leaves nothing selected;
        // hooking the handler afterwards keeps this preselection from raising ChangeInterval.
        cmbInterval.SelectedItem = BulletinBoard.IntervalSecond;
        cmbInterval.SelectedIndexChanged += new EventHandler(this.cmbInterval_SelectedIndexChanged);
    }

    private void cmbInterval_SelectedIndexChanged(object sender, EventArgs e)
    {
        BulletinBoard.IntervalSecond = (int)cmbInterval.SelectedItem;
        ChangeInterval((int)cmbInterval.SelectedItem);
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
        this.Close();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        using (Font f = new Font(lag.get_string(Lag.strList.Font), 8, FontStyle.Regular))
        {
            // The label sits at x=102, just right of the combo box, which spans 20 to 100.
            e.Graphics.DrawString(
                lag.get_string(Lag.strList.sec_lab),
                f,
                Brushes.Black,
                new PointF(102, 25));
        }
        base.OnPaint(e);
    }
}
