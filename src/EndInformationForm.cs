/*
 * Shows a small borderless, always-on-top box with two localized messages joined in green text.
 * The background uses the Control color, which is also the TransparencyKey, so only the text is
 * visible on screen.
 */
using System.Windows.Forms;
using System.Drawing;

public class EndInformationForm : Form
{
    private Lag lag;
	public string Result="";

    public EndInformationForm(Lag lag)
	{
        this.lag = lag;

        FormBorderStyle = FormBorderStyle.None;
		Size = new Size(200, 100);
        StartPosition = FormStartPosition.CenterScreen;
        TransparencyKey = SystemColors.Control;
        TopMost = true;
    }
    protected override void OnPaint(PaintEventArgs e)
    {
        string s = lag.get_string(Lag.strList.SaveData_End);
        s = s + lag.get_string(Lag.strList.WaitSecond);
        using (Font f = new Font(lag.get_string(Lag.strList.Font), 15, FontStyle.Bold))
        {
            e.Graphics.DrawString(s, f, Brushes.Green, new PointF(7, 7));
        }
        base.OnPaint(e);
    }
}
