using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EPMon;

/// <summary>
/// Step-operation panel of the main window: the program file, its state, the current step and the
/// time left to the end of the step and of the program.
/// </summary>
public class Monitor : Panel
{
    private Lag lag;
    private SettingForm sf;
    private TestState state;
    private Timer timer = new Timer();

    public Monitor(Lag lag, ref SettingForm sf)
    {
        this.lag = lag;
        this.sf = sf;
        this.Size = new Size(lag.get_language() == Lag.langList.Japanese ? 180 : 235, 190);
        this.DoubleBuffered = true;

        // The program raises Scan on the UI thread while it runs.
        sf.Scan += new SettingForm.ScanEventHandler(sf_Scan);

        // A stop by button, alarm or disconnection raises no Scan, and the file may change, so the
        // panel also reads the form's own state once a second.
        timer.Interval = 1000;
        timer.Tick += new EventHandler(timer_Tick);
        timer.Start();
    }

    private void sf_Scan(object sender, TestState state)
    {
        this.state = state;
        this.Invalidate();
    }

    private void timer_Tick(object sender, EventArgs e)
    {
        if (sf.State == AutoOperation.Stop)
        {
            state = new TestState(AutoOperation.Stop, 0, TimeSpan.Zero, TimeSpan.Zero);
        }
        this.Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        string[] lines =
        {
            lag.get_string(Lag.strList.SelFile),
            "    " + Path.GetFileName(BulletinBoard.FullPathName),
            lag.get_string(Lag.strList.StepRunExe),
            "    " + state.State.ToString(),
            lag.get_string(Lag.strList.CurrentStep),
            "    " + state.CurrentStep.ToString(),
            lag.get_string(Lag.strList.TimeToStepEnd),
            "    " + MainFormUnderMonitor.ToText(state.StepRemainTime),
            lag.get_string(Lag.strList.TimeToOpeEnd),
            "    " + MainFormUnderMonitor.ToText(state.TestRemainTime),
        };

        Font font = new Font(lag.get_string(Lag.strList.Font), 9, FontStyle.Bold);
        for (int i = 0; i < lines.Length; i++)
        {
            e.Graphics.DrawString(lines[i], font, new SolidBrush(i % 2 == 0 ? Color.SteelBlue : Color.Black), new PointF(3, 3 + i * 18));
        }
        base.OnPaint(e);
    }
}
