/*
 * Tests Temp, the program's link to the controller, and the main window's monitoring jobs against
 * the simulated controller of stubs/Controller. That device starts with PV and SV at 25 and with
 * parameters B0 "-400" and B2 "0999". TempProtocolTests drives Temp directly: connecting, scanning
 * alarms, writes whose replies carry no BCC, timeout counting and refused commands.
 * MonitoringJobsTests builds the main window through Connected, which sets the port and presses
 * the Communication button, and reaches private members through P. Each test first empties the
 * history folder, so a test that disconnects finds exactly one file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EPMon;
using Xunit;
using static MainWindowTests;

// Temp, the program's link to the controller, against the stand-in.
public class TempProtocolTests
{
    /// <summary>
    /// Parameter addresses of the SV limits times ten; the device starts them at "-400" and "0999".
    /// </summary>
    static readonly byte[] B0 = { (byte)'B', (byte)'0' }, B2 = { (byte)'B', (byte)'2' };

    public TempProtocolTests()
    {
        // Fixes the culture so numbers print with a dot on any machine, as expected strings such
        // as "25.0" assume.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
    }

    [Fact]
    public void ConnectReadsModelNameAndTheLimitParameters()
    {
        // The model name passed here is what the device answers to ML, and so what ModelName
        // returns.
        using (new StandIn("NCB-100"))
        using (var temp = new Temp(new Lag(), out bool connected))
        {
            Assert.True(connected);
            Assert.Equal("NCB-100", temp.ModelName);
            // B2's "0999" comes back as 99.9 and, below, B0's "-400" as -40: the stored texts
            // divided by ten.
            Assert.Equal(99.9f, (float)temp[83, B2, enumEquipment.NCB]);
            Assert.Equal(-40f, (float)temp[84, B0, enumEquipment.NCB]);
        }
    }

    [Fact]
    public void ScanStateRaisesAlarmSetAndResetAndReadsTheRunFlag()
    {
        using (var device = new StandIn())
        using (var temp = new Temp(new Lag(), out bool connected))
        {
            BulletinBoard.ModelName = temp.ModelName;
            var events = new List<string>();
            temp.Alarm += (state, val) => events.Add(state + " " + val);
            device.Send("alarm A_0");
            device.Send("alarm F_7");
            // ScanState is called repeatedly until both alarms set on the device have been
            // reported.
            Assert.True(StandIn.PumpUntil(() => { temp.ScanState(); return events.Count == 2; }));
            device.Send("clear A_0");
            Assert.True(StandIn.PumpUntil(() => { temp.ScanState(); return events.Count == 3; }));
            // Sorting makes the check independent of the order in which one scan reports several
            // alarms.
            Assert.Equal(new[] { "A_0 Set", "F_7 Set", "A_0 Reset" }, events.OrderBy(s => s.Length).ThenBy(s => s));

            // The run flag is the device's: a second link that never sent Start reads it.
            temp.Start();
            using (var other = new Temp(new Lag(), out connected))
            {
                other.Alarm += (state, val) => { };
                other.ScanState();
                Assert.Equal(TempState.Run, other.State);
                temp.Stop();
                other.ScanState();
                Assert.Equal(TempState.Stop, other.State);
            }
        }
    }

    [Fact]
    public void ValuesWrittenAreReadBackAlsoWhenTheReplyHasNoBcc()
    {
        using (new StandIn())
        using (var temp = new Temp(new Lag(), out bool connected))
        {
            // The device stores -12.5 and answers it as "-00012.5", its eight-character form for
            // negative values.
            temp.SV = -12.5f;
            Assert.Equal(-12.5f, temp.SV);
            // "10" = "-974": the reply's XOR is 0x11, so the device sends no BCC byte.
            byte[] address = { (byte)'1', (byte)'0' };
            temp[address] = new[] { (byte)'-', (byte)'9', (byte)'7', (byte)'4' };
            Assert.Equal(-974, (int)temp[6, address, enumEquipment.NCB]);
        }
    }

    [Fact]
    public void OnlyTimeoutsInARowCutTheLink()
    {
        using (var device = new StandIn())
        using (var temp = new Temp(new Lag(), out bool connected))
        {
            var cuts = new List<enumComState>();
            temp.ComBlackout += state => cuts.Add(state);
            // Five timeouts earlier in the run, each followed by replies.
            typeof(Temp).GetField("ContinusComErrorCnt", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(temp, 5);
            // This successful read falls between those timeouts and the one below, so the timeouts
            // are not in a row.
            Assert.Equal(25f, temp.SV);
            // After quit the device answers nothing, so the next request times out.
            device.Send("quit");
            // One scan, started by reflection with a null argument, gives exactly one timeout.
            P(temp, "AsyncScan", new object[] { null });   // one timeout
            Assert.Empty(cuts);
        }
    }

    [Fact]
    public void RefusedCommandChangesNothingAndTheLinkGoesOn()
    {
        using (new StandIn())
        using (var temp = new Temp(new Lag(), out bool connected))
        {
            temp.SV = 31f;
            // The device accepts output flags '0' to '3' only and answers '7' with NAK error
            // "001"; the SV read afterwards shows the link still works.
            temp.HeaterAndComp((enumHeaterOrComp)'7');   // not an output code: the device answers NAK
            Assert.Equal(31f, temp.SV);
        }
    }
}

// The monitoring jobs of the main window, as the program joins them, against the stand-in.
public class MonitoringJobsTests
{
    public MonitoringJobsTests()
    {
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        // Keeps MV out of scaling and history columns; the F3 test turns it on and sets it back.
        BulletinBoard.ShowMV = false;
        PathName.MakeDirectory();
        // Leaves the folder empty, so each test that records finds its history file with Single.
        foreach (string f in Directory.GetFiles(PathName.HistoricalData))
        {
            File.Delete(f);
        }
    }

    // The main window as Program builds it, connected to the stand-in by its Communication button;
    // disposing it disconnects first, as the button does.
    internal sealed class Connected : IDisposable
    {
        public readonly MainForm Form = new MainForm(new Lag());
        public readonly DesignedButton[] Buttons;

        public Connected()
        {
            // Set after MainForm has been built, since the form reads InitSetting.dat and would
            // otherwise replace the port.
            BulletinBoard.PortName = StandIn.Port;   // MainForm has read InitSetting.dat
            // A one-second interval lets rows accumulate within a PumpUntil wait.
            BulletinBoard.IntervalSecond = 1;
            Form.Show();
            // Index 0 is the Communication button and index 1 the Operation button, as the tests
            // use them.
            Buttons = (DesignedButton[])P(Form, "btnFunction");
            Buttons[0].PerformClick();
        }

        public SortedList<DateTime, strTemperature> Data
        {
            get { return (SortedList<DateTime, strTemperature>)P(Form, "lstData"); }
        }

        public void Dispose()
        {
            // Pressed only while still On, because a test or a cut link may already have turned it
            // off.
            if (!Form.IsDisposed && Buttons[0].State == enumButtonState.On)
            {
                Buttons[0].PerformClick();
            }
            Form.Dispose();
        }
    }

    // Confirm in the connection dialog with the given port chosen (null: none).
    static void Confirm(string port)
    {
        var cf = new ConnectionForm(new Lag());
        cf.Show();
        var list = (ComboBox)P(cf, "cmbComport");
        // A port must be one the dialog lists; null leaves the selection empty.
        Assert.True(port == null || list.Items.Contains(port));
        list.SelectedItem = port;
        ((Button[])P(cf, "btnFunction"))[0].PerformClick();
        cf.Dispose();
    }

    [Fact]
    public void PortIsKeptOnlyWhenTheDeviceAnswers()
    {
        using (var device = new StandIn())
        {
            BulletinBoard.PortName = "";
            // A port path that no device answers; it is deleted once the loop is done.
            string silent = StandIn.SilentPort();
            // The answering port first, then a silent one, then none; after each, only the
            // answering port must be kept.
            foreach (string port in new[] { StandIn.Port, silent, null })
            {
                Confirm(port);
                Assert.Equal(StandIn.Port, BulletinBoard.PortName);
            }
            File.Delete(silent);

            // A stray byte before the reply's STX is dropped.
            BulletinBoard.PortName = "";
            // The pause lets the device read the command from its input before the dialog sends
            // its request.
            device.Send("noise");
            Thread.Sleep(200);
            using (new MessageBoxes())
            {
                Confirm(StandIn.Port);
            }
            Assert.Equal(StandIn.Port, BulletinBoard.PortName);
        }
        // This model name gives the ML reply a BCC of 0x11, which the device leaves out.
        using (new StandIn("NCB-100D"))
        using (new MessageBoxes())
        {
            BulletinBoard.PortName = "";
            Confirm(StandIn.Port);
            Assert.Equal(StandIn.Port, BulletinBoard.PortName);
        }
    }

    [Fact]
    public void CommunicationButtonConnectsRecordsAndDisconnects()
    {
        using (new StandIn())
        using (var c = new Connected())
        {
            // The window title joins the model name read at connect with the mode name.
            Assert.Equal("NCB-100_Real time measurement", c.Form.Text);
            // The device starts at 25 degrees.
            Assert.Equal("25.0", ((Label)P(c.Form, "txtPV")).Text);
            // With a one-second interval, three rows take at least two seconds of recording.
            Assert.True(StandIn.PumpUntil(() => c.Data.Count >= 3));
            Assert.Equal(enumComState.Run, ((MonitorInfomation)P(c.Form, "ProvideState")).comState);

            c.Buttons[0].PerformClick();
            Assert.Equal(enumButtonState.Off, c.Buttons[0].State);
            Assert.False(c.Form.IsConnect());   // what the step form asks before a run
            // Single holds because the constructor emptied the folder and this is the only
            // connection.
            string[] lines = File.ReadAllLines(Directory.GetFiles(PathName.HistoricalData).Single());
            // The first line can start with a byte-order mark, which is trimmed before comparing.
            Assert.Equal("Model:,NCB-100", lines[0].TrimStart('\uFEFF'));
            Assert.Equal("Time,SettingsTemp[℃], MesTemp[℃],State,Alarm", lines[2]);
            // A stopped device at 25 with SV 25 and no alarm ends the row this way.
            Assert.EndsWith(",25,25,Stop,", lines[3]);
            Assert.Equal("", lines.Last());
        }
    }

    [Fact]
    public void ConnectingWithNoDeviceLeavesTheButtonOff()
    {
        // No device runs behind the port, so connecting fails.
        using (var c = new Connected())   // no stand-in behind the port
        {
            Assert.Equal(enumButtonState.Off, c.Buttons[0].State);
            // Operation stays disabled while there is no link.
            Assert.False(c.Buttons[1].Enabled);
        }
    }

    [Fact]
    public void OperationButtonRunsTheDeviceTowardTheSetValue()
    {
        using (new StandIn())
        using (var c = new Connected())
        {
            ((Temp)P(c.Form, "temp")).SV = 40f;
            c.Buttons[1].PerformClick();
            // Running, PV moves by at most 0.05 per 0.1 s step: toward SV 40 from 25, (40-25)/20 =
            // 0.75 per second is clamped to 0.5, so PV passes 25.5 after just over one second.
            Assert.True(StandIn.PumpUntil(() => c.Buttons[1].State == enumButtonState.On && c.Data.Values.Last().PV > 25.5f));
            Assert.Equal(TempState.Run, ((MonitorInfomation)P(c.Form, "ProvideState")).tempState);
            c.Buttons[1].PerformClick();
            Assert.True(StandIn.PumpUntil(() => c.Buttons[1].State == enumButtonState.Off));
        }
    }

    [Fact]
    public void KeypadSetsTheDeviceSvWithinTheLimitsOnly()
    {
        using (new StandIn())
        using (var c = new Connected())
        {
            var box = (TextBoxWithKeyBoard)P(c.Form, "txtSV");
            var temp = (Temp)P(c.Form, "temp");
            // Keys are fed one at a time to the keypad's receiving method, as the on-screen keypad
            // would send them.
            foreach (string key in new[] { "Clear", "3", "0", ".", "0", "Enter" })
            {
                P(box, "RecieveText", key);
            }
            Assert.Equal(30f, temp.SV);
            foreach (string key in new[] { "Clear", "1", "5", "0", "Enter" })
            {
                P(box, "RecieveText", key);   // above the limit of 99.9 read at connect
            }
            // 150 exceeds the limit of 99.9, so the device keeps 30.
            Assert.Equal(30f, temp.SV);
            Assert.Equal("30.0", box.Text);
            foreach (string key in new[] { "Clear", "-", ".", "Enter" })
            {
                P(box, "RecieveText", key);   // no number: the old value stays
            }
            Assert.Equal(30f, temp.SV);
            Assert.Equal("30.0", box.Text);
        }
    }

    [Fact]
    public void AlarmsAreListedAndASilentDeviceDisconnects()
    {
        using (var device = new StandIn())
        using (var c = new Connected())
        {
            // The alarm monitor's text box holds the alarm history as text.
            var history = (TextBox)P(P(c.Form, "alarmMonitor"), "MessageMonitor");
            device.Send("alarm A_0");
            Assert.True(StandIn.PumpUntil(() => history.Text.Contains("limits alarm occurred")));
            Assert.Equal(Color.LightSalmon, ((Button)P(c.Form, "btnAlarm")).BackColor);
            Thread.Sleep(1000);
            device.Send("clear A_0");
            Assert.True(StandIn.PumpUntil(() => history.Text.Contains("limits alarm cancellation")));

            // A device that stops answering must lead to a cut, reported within 20 s.
            device.Send("quit");
            Assert.True(StandIn.PumpUntil(() => history.Text.Contains("Communication cutoff"), 20000));
            Assert.Equal(enumButtonState.Off, c.Buttons[0].State);
        }
    }

    [Fact]
    public void F3ShowsMvAndAddsItsColumnsToTheHistory()
    {
        using (new StandIn())
        using (var c = new Connected())
        {
            P(c.Form, "OnKeyDown", new KeyEventArgs(Keys.L | Keys.Shift));
            P(c.Form, "OnKeyDown", new KeyEventArgs(Keys.F3));
            // The key sequence above switches MV display on and shows its label.
            Assert.True(BulletinBoard.ShowMV);
            Assert.True(((Label)P(c.Form, "lblMV")).Visible);
            Assert.True(StandIn.PumpUntil(() => c.Data.Count >= 2));
            c.Buttons[0].PerformClick();
            BulletinBoard.ShowMV = false;
            string[] lines = File.ReadAllLines(Directory.GetFiles(PathName.HistoricalData).Single());
            // The last line is empty, so the last row is the one before it; stopped, the device
            // reports MV 0, strength '0' and the pump off.
            Assert.EndsWith(",Stop,,0,Off,Powerful", lines[lines.Length - 2]);
        }
    }

    [Fact]
    public void ClosingWhileConnectedSavesTheRowsAndTheSettings()
    {
        using (new StandIn())
        using (var c = new Connected())
        {
            // Deleting the file first shows that closing writes it again with the port.
            File.Delete(PathName.InitSettingPath + "InitSetting.dat");
            Assert.True(StandIn.PumpUntil(() => c.Data.Count >= 2));
            c.Form.Close();
            Assert.Contains(StandIn.Port, File.ReadAllText(PathName.InitSettingPath + "InitSetting.dat"));
            // The empty last line shows the rows were written out when the form closed.
            Assert.Equal("", File.ReadAllLines(Directory.GetFiles(PathName.HistoricalData).Single()).Last());
        }
    }
}
