using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EPMon;
using Xunit;
using static MainWindowTests;

// The engineering screens: parameter forms (F1/F2), auto-tuning (F4) and peripheral operation (F5).
public class EngineeringTests
{
    public EngineeringTests()
    {
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        PathName.MakeDirectory();
    }

    // A row's Read (0) or Write (1) button, as the form's user presses it.
    static void Press(ParameterPanel row, int button)
    {
        P(row, "btnFunction_Click", ((Button[])P(row, "btnFunction"))[button], EventArgs.Empty);
    }

    // The parameter form on its own link to the stand-in; the form disposes the link when it closes.
    static ParameterSettingForm ParameterForm(enumEquipment equipment)
    {
        var temp = new Temp(new Lag(), out bool connected);
        var form = new ParameterSettingForm(new Lag(), equipment, ref temp);
        form.Show();
        return form;
    }

    [Fact]
    public void F1ConnectsOnceAndOpensTheParameterFormOnThePort()
    {
        using (new StandIn())
        using (var form = new MainForm(new Lag()))
        {
            BulletinBoard.PortName = StandIn.Port;
            form.Show();
            P(form, "OnKeyDown", new KeyEventArgs(Keys.L | Keys.Shift));
            P(form, "OnKeyDown", new KeyEventArgs(Keys.F1));
            var parameters = (ParameterSettingForm)P(form, "PSF");
            Assert.Equal(enumButtonState.Off, ((DesignedButton[])P(form, "btnFunction"))[0].State);
            var rows = (ParameterPanel[])P(parameters, "pp");
            Press(rows[84], 0);   // SV upper limit, address B2
            Assert.Equal("99.9", rows[84].Value);

            // A row that holds no number ("-" alone) goes back to its value at Enter.
            var box = (TextBoxForGeneral)P(rows[0], "textBox");
            rows[0].Value = "-1.5";
            P(box, "OnGotFocus", EventArgs.Empty);
            P(box, "OnKeyDown", new KeyEventArgs(Keys.Delete));
            box.Text = "-";
            P(box, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Assert.Equal("-1.5", rows[0].Value);
            Assert.True(((Button[])P(rows[0], "btnFunction"))[1].Enabled);
            parameters.Close();
        }
    }

    [Theory]
    [InlineData("NCB-100", enumEquipment.NCB, 35, "-999")]    // integer
    [InlineData("NCB-100", enumEquipment.NCB, 0, "-5.5")]     // one decimal
    [InlineData("LTI-200", enumEquipment.LTI, 43, "-9.99")]   // two decimals
    [InlineData("LTI-200", enumEquipment.LTI, 73, "1.234")]   // three decimals
    [InlineData("NCB-100", enumEquipment.NCB, 8, 1)]          // combo box
    public void RowWrittenIsReadBack(string model, enumEquipment equipment, int row, object value)
    {
        using (new StandIn(model))
        using (var form = ParameterForm(equipment))
        {
            var rows = (ParameterPanel[])P(form, "pp");
            rows[row].Value = value;
            Press(rows[row], 1);
            rows[row].Value = value is string ? (object)"" : 0;
            Press(rows[row], 0);
            Assert.Equal(value, rows[row].Value);
        }
    }

    [Fact]
    public void BitPackedRowsAreWrittenAndReadBackTogether()
    {
        // Rows 20-25 share address 0x1E, 26-29 address 0x20 and 30-32 address 0x21.
        var values = new Dictionary<int, int> { [20] = 1, [21] = 1, [25] = 2, [26] = 2, [27] = 1, [28] = 2, [29] = 1, [30] = 1, [31] = 2, [32] = 1 };
        using (new StandIn())
        using (var form = ParameterForm(enumEquipment.NCB))
        {
            var rows = (ParameterPanel[])P(form, "pp");
            foreach (var v in values)
            {
                rows[v.Key].Value = v.Value;
            }
            foreach (int row in new[] { 20, 26, 30 })
            {
                Press(rows[row], 1);
            }
            for (int row = 20; row <= 32; row++)
            {
                rows[row].Value = 0;
            }
            foreach (int row in new[] { 25, 29, 32 })
            {
                Press(rows[row], 0);
            }
            for (int row = 20; row <= 32; row++)
            {
                Assert.Equal(values.TryGetValue(row, out int v) ? v : 0, rows[row].Value);
            }
        }
    }

    [Fact]
    public void ParameterFileSavedIsOpenedAgain()
    {
        string file = PathName.ParameterPathForNCB + "test.csv";
        using (new StandIn())
        using (var form = ParameterForm(enumEquipment.NCB))
        {
            var rows = (ParameterPanel[])P(form, "pp");
            rows[0].Value = "-1.5";
            rows[8].Value = 1;
            rows[92].Value = 1;
            P(form, "Save", file);
            rows[0].Value = "";
            rows[8].Value = 0;
            rows[92].Value = 0;
            form.Read(file);
            Assert.Equal(new object[] { "-1.5", 1, 1 }, new[] { rows[0].Value, rows[8].Value, rows[92].Value });

            // A row past the last panel (a file of the other equipment) is passed over; a locked
            // file is reported and loads nothing.
            File.AppendAllText(file, "x,1\r\n");
            form.Read(file);
            Assert.Equal("-1.5", rows[0].Value);
            rows[0].Value = "2.5";
            using (var boxes = new MessageBoxes())
            using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                form.Read(file);
                Assert.Equal(1, boxes.Count);
            }
            Assert.Equal("2.5", rows[0].Value);
        }
        File.Delete(file);
    }

    [Fact]
    public void F4ConnectsOnceTheDeviceAnswersAndStopEndsARun()
    {
        using (var boxes = new MessageBoxes())
        using (var form = new MainForm(new Lag()))
        {
            BulletinBoard.PortName = StandIn.Port;
            form.Show();
            P(form, "OnKeyDown", new KeyEventArgs(Keys.L | Keys.Shift));
            P(form, "OnKeyDown", new KeyEventArgs(Keys.F4));   // no device behind the port
            Assert.Equal(2, boxes.Count);
            using (new StandIn())
            {
                P(form, "OnKeyDown", new KeyEventArgs(Keys.F4));
                var tuning = (AutoTunningForm)P(form, "AF");
                var buttons = (Button[])P(tuning, "btnfunction");
                var temp = (Temp)P(tuning, "temp");
                var sv = (TextBox)P(tuning, "txtSV");
                sv.Text = "5O";
                buttons[0].PerformClick();   // an SV that is no number: a message, and no run
                Assert.Equal(3, boxes.Count);
                Assert.True(buttons[0].Enabled);
                sv.Text = "50.0";
                buttons[0].PerformClick();   // Start: control toward the preparatory SV
                Assert.Equal(30f, temp.SV);
                P(tuning, "AutoTunningForm_End", (byte)0);   // the first trial ends, the second starts
                buttons[2].PerformClick();   // compressor on
                buttons[1].PerformClick();   // Stop
                Assert.True(buttons[0].Enabled);
                temp.Stop();
                BulletinBoard.ModelName = temp.ModelName;
                temp.ScanState();
                Assert.Equal(enumRefrigerator.Off, temp.RefState);
                Assert.StartsWith("日付:", File.ReadLines((string)P(tuning, "FileName")).First().TrimStart('\uFEFF'));
                buttons[0].PerformClick();   // a new run samples the first trial again
                Assert.Equal((byte)0, P(tuning, "RepeatCnt"));
                buttons[1].PerformClick();
                tuning.Close();
            }
        }
    }

    [Fact]
    public void AutoTuningComputesSlopeDeadTimeFallAndReach()
    {
        // Heating from 30: 10 s dead time, then 0.25 degC/s for 20 s, then 0.5 degC/s.
        var start = new DateTime(2026, 1, 1, 10, 0, 0);
        var cp = new CalcParam(30) { StartTemp = 30f, StartTime = start };
        for (int t = 0; t < 90; t++)
        {
            float pv = t < 10 ? 30f : t < 30 ? 30f + 0.25f * (t - 10) : 35f + 0.5f * (t - 30);
            cp.Enqueue(new TimeAndTemp(pv) { Time = start.AddSeconds(t) });
        }
        // The steepest 29 s window is 30-59 s: R = 0.5 * 100 / 120, and L = 30 s * (5 / 19.5) * 100 / 120.
        Assert.Equal(0.5 * 100 / 120, cp.R, 4);
        Assert.Equal(30 * (5 / 19.5) * 100 / 120, cp.L, 3);

        // Heating stopped: the fall counts once PV is more than 0.05 below its peak.
        var sd = new SlopeDetect();
        foreach (float pv in new[] { 50f, 50.5f, 51f, 50.96f })
        {
            sd.Add(pv);
        }
        Assert.Equal(enumSlope.Positive, sd.Slope);
        sd.Add(50.9f);
        Assert.Equal(enumSlope.Negative, sd.Slope);

        // The preparatory SV counts as reached once the last 5 readings are all within 0.8.
        var trc = new TempReachCheck(30f, 0.8f, 5);
        foreach (float pv in new[] { 29.3f, 30.9f, 30.2f, 29.5f, 29.9f, 30f })
        {
            trc.Enqueue(pv);
        }
        Assert.False(trc.InLimit);
        trc.Enqueue(30.1f);
        Assert.True(trc.InLimit);
    }

    [Fact]
    public void PeripheralButtonsReachTheDeviceAndTheirColumns()
    {
        using (new StandIn())
        {
            var data = new SortedList<DateTime, strTemperature>();
            using (var form = new PeripheralOperation(new Lag(), out bool connected, ref data))
            {
                form.Show();
                var buttons = (Button[])P(form, "btnFunction");
                var temp = (Temp)P(form, "temp");
                BulletinBoard.ModelName = temp.ModelName;
                buttons[1].PerformClick();   // cooling: the device's compressor starts
                buttons[3].PerformClick();   // pump
                temp.ScanState();
                Assert.Equal(enumRefrigerator.On, temp.RefState);

                Assert.True(StandIn.PumpUntil(() => ((List<StorageData>)P(form, "lstStorageData")).Count >= 1));
                string file = ((Header)P(form, "hd")).FileName;
                P(form, "Save");
                string[] lines = File.ReadAllLines(file);
                Assert.Equal("Time,MesTemp.[℃],Heater,Cooling,SolenoidValve,Pump", lines[2]);
                Assert.EndsWith(",0,100,0,100", lines.Last());
                File.Delete(file);
            }
        }
    }
}
