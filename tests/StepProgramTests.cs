/*
 * Tests step-program editing, saving and running through the SettingForm that MainForm owns. Steps
 * loads the grid with rows of time, temperature and the Temp. Priority flag, and Rows turns the
 * grid back into comma-joined strings that the asserts compare. File tests save, clear and read
 * back. The run tests start a StandIn device and a Connected main window, call Start, then pump
 * the message loop with PumpUntil until CurrentStep or State reaches the expected value.
 * MessageBoxes closes and counts the error boxes, so a count proves a message was shown.
 */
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
        // The invariant culture makes the temperature cells and files use '.', which the asserted
        // strings such as "30.0" depend on.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        // The folders must exist before Save writes under PrgSettingPath.
        PathName.MakeDirectory();
    }

    // The main window's step form with the given rows of time, temperature and Temp. Priority.
    static SettingForm Steps(MainForm form, params object[] rows)
    {
        // The form's own SettingForm is used, so a run started here is the one MainForm monitors.
        var sf = (SettingForm)P(form, "sf");
        sf.Show();   // Settings > Step setting
        var grid = (DataGridView)P(sf, "SDG");
        // Clearing first lets every call replace the rows; Steps(form) with no rows leaves an
        // empty grid.
        grid.Rows.Clear();
        for (int i = 0; i < rows.Length; i += 3)
        {
            // The arguments are taken three at a time and numbered from 1. For example, six values
            // give steps 1 and 2. A count that is not a multiple of three runs past the array.
            grid.Rows.Add(i / 3 + 1, rows[i], rows[i + 1], rows[i + 2]);
        }
        return sf;
    }

    static string[] Rows(SettingForm sf)
    {
        var grid = (DataGridView)P(sf, "SDG");
        // Cells are joined in column order, for example "1,00:10:00,30.0,True". A null cell gives
        // an empty field.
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
            // The file's first line is "SettingData", which the assert below checks.
            P(sf, "Save", file);
            // The grid is emptied so the equality shows that Read alone restored the rows.
            Steps(form);
            sf.Read(file);
            Assert.Equal(rows, Rows(sf));
            Assert.Equal("SettingData", File.ReadLines(file).First());
        }
        using (var boxes = new MessageBoxes())
        using (var form = new MainForm(new Lag()))
        {
            // A new MainForm loads the last saved program at start, so the rows match without a
            // Read.
            var sf = (SettingForm)P(form, "sf");
            Assert.Equal(rows, Rows(sf));
            // Opened from another folder, Save overwrites that file; an empty file is refused.
            string other = Path.GetTempFileName();
            File.Copy(file, other, true);
            // After a Read from another folder, the menu's Save targets that file and not the
            // program folder.
            sf.Read(other);
            ((DataGridView)P(sf, "SDG"))[2, 0].Value = "31.0";
            P(sf, "saveMenuItem_Click", null, EventArgs.Empty);
            Assert.Contains("1,00:10:00,31.0,True", File.ReadAllLines(other));
            string empty = Path.GetTempFileName();
            // Reading an empty file is refused with one message box.
            sf.Read(empty);
            Assert.Equal(1, boxes.Count);
            File.Delete(other);
            File.Delete(empty);
        }
        File.Delete(file);
    }

    [Fact]
    public void DeleteAndInsertCopyTakeEachSelectedRowOnce()
    {
        using (var form = new MainForm(new Lag()))
        {
            var sf = Steps(form, "00:00:01", "1.0", false, "00:00:02", "2.0", false, "00:00:03", "3.0", false, "00:00:04", "4.0", false);
            var grid = (DataGridView)P(sf, "SDG");
            grid.ClearSelection();
            // Two cells of row 0 count as one row, so only rows 1 and 3 are deleted and the rest
            // are renumbered 1 and 2.
            grid[1, 0].Selected = true;
            grid[2, 0].Selected = true;
            grid[2, 2].Selected = true;
            P(sf, "deleteMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "1,00:00:02,2.0,False", "2,00:00:04,4.0,False" }, Rows(sf));

            // Copies of rows 1 and 3 go as one block below row 3.
            Steps(form, "00:00:01", "1.0", false, "00:00:02", "2.0", false, "00:00:03", "3.0", false);
            grid.ClearSelection();
            // The copies keep their order and are numbered on after the last selected row.
            grid[2, 0].Selected = true;
            grid[2, 2].Selected = true;
            P(sf, "insertCopyMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "1,00:00:01,1.0,False", "2,00:00:02,2.0,False", "3,00:00:03,3.0,False", "4,00:00:01,1.0,False", "5,00:00:03,3.0,False" }, Rows(sf));
        }
    }

    [Fact]
    public void EntryThatIsNoNumberKeepsTheOldValue()
    {
        string file = PathName.PrgSettingPath + "test.csv";
        using (var boxes = new MessageBoxes())
        using (var form = new MainForm(new Lag()))
        {
            var sf = Steps(form, "00:00:01", "25.0", false);
            var grid = (DataGridView)P(sf, "SDG");
            void Type(int column, string text)
            {
                grid.CurrentCell = grid[column, 0];
                grid.BeginEdit(true);
                var editor = (TextBox)grid.EditingControl;
                P(grid, "dgv_KeyPress", editor, new KeyPressEventArgs(text.Length > 0 ? text[0] : '\b'));   // the first key keeps the old value
                editor.Text = text;
                grid.EndEdit();
            }
            // "-" is no number, so the cell keeps 25.0 and one box is shown.
            Type(2, "-");
            Assert.Equal("25.0", grid[2, 0].Value);
            Assert.Equal(1, boxes.Count);

            // Mono edits the time without the mask: "5" reads as hours, and a cleared time empties
            // the cell, which is saved as an empty field.
            Type(1, "5");
            Assert.Equal("05:00:00", grid[1, 0].Value);
            Type(1, "");
            Assert.Null(grid[1, 0].Value);
            P(sf, "Save", file);
            // The cleared time is saved as an empty field between the step number and the
            // temperature.
            Assert.Equal("1,,25.0,False", File.ReadLines(file).Last());

            // A temperature cell that held nothing keeps nothing.
            Steps(form, "00:00:01", "", false);
            Type(2, "-");
            Assert.Equal("", grid[2, 0].Value);
            // The rejection still shows a box even when the old value was empty.
            Assert.Equal(2, boxes.Count);
        }
        File.Delete(file);
    }

    [Fact]
    public void TimeTextCarriesIntoHours()
    {
        // Minutes past 59 carry into hours. A "d." prefix adds days, as in 1.02:00:05.
        Assert.Equal(new TimeSpan(1, 30, 0), StrToTimeSpan.Change("00:90:00"));
        Assert.Equal(new TimeSpan(1, 2, 0, 5), StrToTimeSpan.Change("1.02:00:05"));
        Assert.Equal(new TimeSpan(12, 1, 0, 0), StrToTimeSpan.Change("12.01:00:00"));
    }

    [Fact]
    public void ShortProgramSendsEachRowsSvThenStops()
    {
        using (new StandIn())
        using (var c = new MonitoringJobsTests.Connected())
        {
            var temp = (Temp)P(c.Form, "temp");
            var sf = Steps(c.Form, "00:00:02", "30.0", false, "00:00:02", "35.0", false);
            // Start sends the first row's SV and sets the device running at once.
            sf.Start();
            Assert.Equal(30f, temp.SV);
            Assert.Equal(TempState.Run, temp.State);
            // After the first row's 2 s, the second row's SV goes out; when its time ends the run
            // stops and the start button returns to Off.
            Assert.True(StandIn.PumpUntil(() => sf.CurrentStep == 1));
            Assert.Equal(35f, temp.SV);
            Assert.True(StandIn.PumpUntil(() => sf.State == AutoOperation.Stop));
            Assert.Equal(TempState.Stop, temp.State);
            Assert.Equal(enumButtonState.Off, c.Buttons[1].State);

            // Skip on the paused last step ends the run without pausing the next one, and Delete
            // during a run keeps the rows up to the running step.
            sf = Steps(c.Form, "00:10:00", "30.0", false);
            sf.Start();
            // Pause followed by Skip on the only step must end the run; a later step would not be
            // left paused.
            P(sf, "pauseButton_MouseUp", null, null);
            P(sf, "skipButton_MouseUp", null, null);
            Assert.True(StandIn.PumpUntil(() => sf.State == AutoOperation.Stop));
            sf = Steps(c.Form, "00:00:01", "30.0", false, "00:10:00", "35.0", false, "00:10:00", "40.0", false, "00:10:00", "45.0", false);
            sf.Start();
            Assert.True(StandIn.PumpUntil(() => sf.CurrentStep == 1));
            Assert.Equal(AutoOperation.Run, sf.State);
            var grid = (DataGridView)P(sf, "SDG");
            grid.ClearSelection();
            grid[2, 0].Selected = true;
            grid[2, 3].Selected = true;
            // Deleting rows 0 and 3 while step 1 runs still leaves the running row, 35.0, at
            // CurrentStep.
            P(sf, "deleteMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal("35.0", grid[2, sf.CurrentStep].Value);
            // Stopping before disposal ends the run while the device is still connected.
            sf.Stop();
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
            // The step's own time is 1 s, yet the state stays WaitTemp for 3 s, because a priority
            // row waits until the temperature check passes.
            Thread.Sleep(1500);
            Assert.False(StandIn.PumpUntil(() => sf.State != AutoOperation.WaitTemp, 1500));
            // 300 readings within 0.4 of SV: the step's own time starts.
            var reach = (TempReachCheck)P(sf, "TRC");
            for (int i = 0; i < 300; i++)
            {
                // Readings fed straight into the check stand in for 300 seconds of polling at SV.
                reach.Enqueue(25f);
            }
            Assert.True(StandIn.PumpUntil(() => sf.State == AutoOperation.Run));
            // Once released, the 1 s step runs out and the program stops.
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
            // The device raises an alarm, which must stop the program and add an "Uncontrollable"
            // line to the history box.
            device.Send("alarm A_1");
            var history = (TextBox)P(P(c.Form, "alarmMonitor"), "MessageMonitor");
            Assert.True(StandIn.PumpUntil(() => sf.State == AutoOperation.Stop && history.Text.Contains("Uncontrollable")));
            Assert.True(StandIn.PumpUntil(() => c.Data.Count > 3));   // still polling and drawing
        }
    }
}
