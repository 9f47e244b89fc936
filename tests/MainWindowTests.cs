using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EPMon;
using Xunit;

// The program keeps its settings in static classes and its files in one folder tree.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MainWindowTests
{
    public MainWindowTests()
    {
        // Lag picks English from the invariant culture, which also reads numbers with '.'.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
    }

    // Reads a private field, or calls a private method, of the program's own classes.
    internal static object P(object o, string name, params object[] args)
    {
        var flags = BindingFlags.NonPublic | BindingFlags.Instance;
        var field = o.GetType().GetField(name, flags);
        return field != null ? field.GetValue(o) : o.GetType().GetMethods(flags).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(o, args);
    }

    [Fact]
    public void MainWindowOpensWithItsPanelsInTheStoppedState()
    {
        using (var form = new MainForm(new Lag()))
        {
            form.Show();
            Application.DoEvents();
            Assert.Single(form.Controls.OfType<GraphPanel>());
            Assert.Single(form.Controls.OfType<Monitor>());
            Assert.Single(form.Controls.OfType<MainFormUnderMonitor>());
            var state = (MonitorInfomation)P(form, "ProvideState");
            Assert.Equal(enumComState.Stop, state.comState);
            Assert.Equal(TempState.Stop, state.tempState);
        }
    }

    [Fact]
    public void AutoScaleFitsImportedHistoryAndSkipsTheGap()
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file,
            "Model:,NCB-100\r\nDate:,Sunday, 13 December 2026\r\nTime,SettingsTemp[℃], MesTemp[℃],State,Alarm\r\n" +
            "12/13/2026 10:00:27,30,21.5,Run,\r\n12/13/2026 10:00:28,30,25,Run,\r\n\r\n" +
            "12/13/2026 10:05:00,30,34.5,Run,\r\n12/13/2026 10:05:01,30,33,Run,\r\n");
        using (var form = new MainForm(new Lag()))
        {
            var graph = (GraphPanel)P(form, "GP");
            graph.Mode = GraphMode.Old;
            strTemperature.Clear(GraphMode.Old);
            form.Read(file);
            graph.AutoScale();

            // 21.5 to 34.5 is a range of 13: 2-degree divisions starting one division below 21.
            Assert.Equal(enumTempScale.Cd2, graph.TempScale);
            Assert.Equal(19, graph.StartTemp);
            Assert.Equal(new DateTime(2026, 12, 13, 10, 0, 0), graph.StartTime);
            Assert.Equal(enumTimeScale.Sec30, graph.TimeScale);

            // The gap's marker (10:00:30) first in the view is no point: nothing is drawn above
            // PV 34.5 (y 112).
            graph.StartTime = new DateTime(2026, 12, 13, 10, 0, 30);
            using (var plot = new Bitmap(600, 500))
            using (var g = Graphics.FromImage(plot))
            {
                P(graph, "PB_Paint", null, new PaintEventArgs(g, new Rectangle(0, 0, 600, 500)));
                Assert.All(Enumerable.Range(0, 100), y => Assert.True(plot.GetPixel(449, y).R < 128 || plot.GetPixel(449, y).G > 128));
            }
        }
        File.Delete(file);
    }

    [Fact]
    public void MaskedTimeEntryKeepsTheColonsForStrToTimeSpan()
    {
        var control = new DataGridViewMaskedTextBoxEditingControl();
        control.Mask = "00:00:00";
        control.Text = "0130";
        string value = (string)control.EditingControlFormattedValue;
        Assert.StartsWith("01:30:", value);
        Assert.Equal(new TimeSpan(1, 30, 0), StrToTimeSpan.Change(value));
    }
}
