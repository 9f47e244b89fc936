using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EPMon;
using Xunit;
using static MainWindowTests;

// Step operation: SettingForm and SettingDataGridView as MainForm joins them.
public class StepProgramTests
{
    public StepProgramTests()
    {
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        PathName.MakeDirectory();
    }

    // The main window's step form with the given rows of time, temperature and Temp. Priority.
    static SettingForm Steps(MainForm form, params object[] rows)
    {
        var sf = (SettingForm)P(form, "sf");
        sf.Show();   // Settings > Step setting
        var grid = (DataGridView)P(sf, "SDG");
        grid.Rows.Clear();
        for (int i = 0; i < rows.Length; i += 3)
        {
            grid.Rows.Add(i / 3 + 1, rows[i], rows[i + 1], rows[i + 2]);
        }
        return sf;
    }

    static string[] Rows(SettingForm sf)
    {
        var grid = (DataGridView)P(sf, "SDG");
        return grid.Rows.Cast<DataGridViewRow>().Select(r => string.Join(",", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))).ToArray();
    }

    [Fact]
    public void ProgramFileSavedIsOpenedAgainAtTheNextStart()
    {
        string file = PathName.PrgSettingPath + "test.csv";
        string[] rows;
        using (var form = new MainForm(new Lag()))
        {
            var sf = Steps(form, "00:10:00", "30.0", true, "01:00:00", "-12.5", false);
            rows = Rows(sf);
            P(sf, "Save", file);
            Steps(form);
            sf.Read(file);
            Assert.Equal(rows, Rows(sf));
            Assert.Equal("SettingData", File.ReadLines(file).First());
        }
        using (var form = new MainForm(new Lag()))
        {
            Assert.Equal(rows, Rows((SettingForm)P(form, "sf")));
        }
        File.Delete(file);
    }

    [Fact]
    public void DeleteRemovesEachSelectedRowOnce()
    {
        using (var form = new MainForm(new Lag()))
        {
            var sf = Steps(form, "00:00:01", "1.0", false, "00:00:02", "2.0", false, "00:00:03", "3.0", false, "00:00:04", "4.0", false);
            var grid = (DataGridView)P(sf, "SDG");
            grid.ClearSelection();
            grid[1, 0].Selected = true;
            grid[2, 0].Selected = true;
            grid[2, 2].Selected = true;
            P(sf, "deleteMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "1,00:00:02,2.0,False", "2,00:00:04,4.0,False" }, Rows(sf));
        }
    }

    [Fact]
    public void TemperatureThatIsNoNumberKeepsTheOldValue()
    {
        using (var boxes = new MessageBoxes())
        using (var form = new MainForm(new Lag()))
        {
            var sf = Steps(form, "00:00:01", "25.0", false);
            var grid = (DataGridView)P(sf, "SDG");
            grid.CurrentCell = grid[2, 0];
            grid.BeginEdit(true);
            var editor = (TextBox)grid.EditingControl;
            P(grid, "dgv_KeyPress", editor, new KeyPressEventArgs('-'));   // the first key keeps the old value
            editor.Text = "-";
            grid.EndEdit();
            Assert.Equal("25.0", grid[2, 0].Value);
            Assert.Equal(1, boxes.Count);
        }
    }

    [Fact]
    public void TimeTextCarriesIntoHours()
    {
        Assert.Equal(new TimeSpan(1, 30, 0), StrToTimeSpan.Change("00:90:00"));
        Assert.Equal(new TimeSpan(1, 2, 0, 5), StrToTimeSpan.Change("1.02:00:05"));
    }

    [Fact]
    public void ShortProgramSendsEachRowsSvThenStops()
    {
        using (new StandIn())
        using (var c = new MonitoringJobsTests.Connected())
        {
            var temp = (Temp)P(c.Form, "temp");
            var sf = Steps(c.Form, "00:00:02", "30.0", false, "00:00:02", "35.0", false);
            sf.Start();
            Assert.Equal(30f, temp.SV);
            Assert.Equal(TempState.Run, temp.State);
            Assert.True(StandIn.PumpUntil(() => sf.CurrentStep == 1));
            Assert.Equal(35f, temp.SV);
            Assert.True(StandIn.PumpUntil(() => sf.State == AutoOperation.Stop));
            Assert.Equal(TempState.Stop, temp.State);
            Assert.Equal(enumButtonState.Off, c.Buttons[1].State);
        }
    }

    [Fact]
    public void PriorityRowWaitsUntilTheTemperatureHasHeld()
    {
        using (new StandIn())
        using (var c = new MonitoringJobsTests.Connected())
        {
            var sf = Steps(c.Form, "00:00:01", "25.0", true);
            sf.Start();
            Thread.Sleep(1500);
            Assert.False(StandIn.PumpUntil(() => sf.State != AutoOperation.WaitTemp, 1500));
            // 300 readings within 0.4 of SV: the step's own time starts.
            var reach = (TempReachCheck)P(sf, "TRC");
            for (int i = 0; i < 300; i++)
            {
                reach.Enqueue(25f);
            }
            Assert.True(StandIn.PumpUntil(() => sf.State == AutoOperation.Run));
            Assert.True(StandIn.PumpUntil(() => sf.State == AutoOperation.Stop));
        }
    }

    [Fact]
    public void AlarmDuringAProgramStopsItAndIsListed()
    {
        using (var device = new StandIn())
        using (var c = new MonitoringJobsTests.Connected())
        {
            var sf = Steps(c.Form, "00:10:00", "30.0", false);
            sf.Start();
            device.Send("alarm A_1");
            var history = (TextBox)P(P(c.Form, "alarmMonitor"), "MessageMonitor");
            Assert.True(StandIn.PumpUntil(() => sf.State == AutoOperation.Stop && history.Text.Contains("Uncontrollable")));
            Assert.True(StandIn.PumpUntil(() => c.Data.Count > 3));   // still polling and drawing
        }
    }
}
