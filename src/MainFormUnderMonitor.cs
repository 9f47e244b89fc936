using System;
using System.Drawing;
using System.Windows.Forms;
using EPMon;

/// <summary>
/// Status bar at the foot of the main window. Once a second it asks the main window for its state
/// and shows whether control runs, whether data is recorded (exactly while connected), the run
/// time and the time since connecting.
/// </summary>
public class MainFormUnderMonitor : Panel
{
    private Lag lag;
    private DelegateProvideStatus provideStatus;
    private MonitorInfomation info;
    private Timer timer = new Timer();

    public MainFormUnderMonitor(Lag lag, DelegateProvideStatus method)
    {
        this.lag = lag;
        provideStatus = method;
        this.DoubleBuffered = true;

        // A Windows Forms timer ticks on the UI thread, where the main window's controls are read.
        timer.Interval = 1000;
        timer.Tick += new EventHandler(timer_Tick);
        timer.Start();
    }

    private void timer_Tick(object sender, EventArgs e)
    {
        info = provideStatus();
        this.Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        string s;
        if (info.tempState == TempState.Run)
        {
            s = lag.get_string(Lag.strList.StatRun) + " " + lag.get_string(Lag.strList.RunTime) + " "
                + ToText(DateTime.Now - BulletinBoard.CtrlStartTime);
        }
        else
        {
            s = lag.get_string(Lag.strList.StatStop);
        }

        if (info.comState == enumComState.Run)
        {
            s += "    " + lag.get_string(Lag.strList.StatRecord) + " " + lag.get_string(Lag.strList.PassTime) + " "
                + ToText(DateTime.Now - BulletinBoard.ComStartTime);
        }

        e.Graphics.DrawString(s, new Font(lag.get_string(Lag.strList.Font), 10, FontStyle.Bold), new SolidBrush(Color.Black), new PointF(5, 3));
        base.OnPaint(e);
    }

    /// <summary>
    /// Whole hours, minutes and seconds, e.g. "27:03:09".
    /// </summary>
    public static string ToText(TimeSpan t)
    {
        return string.Format("{0:00}:{1:00}:{2:00}", (int)t.TotalHours, t.Minutes, t.Seconds);
    }
}
