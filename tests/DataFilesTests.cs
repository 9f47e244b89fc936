/*
 * Checks the program's data files and saved settings by driving its forms through the reflection
 * helper P. The history tests share the HistoricalData folder, and ClearHistory empties it before
 * and after each of them, so Single() and the file-list assertions see only that test's files. The
 * settings live in static classes, so every test first sets the thread's culture, and the interval
 * test puts the values and the settings file back when it ends.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using EPMon;
using Xunit;
using static MainWindowTests;

public class DataFilesTests
{
    static void ClearHistory()
    {
        // Making the folder first gives GetFiles a folder to list on a fresh machine, where a
        // missing folder would make it throw.
        PathName.MakeDirectory();
        foreach (string f in Directory.GetFiles(PathName.HistoricalData))
        {
            File.Delete(f);
        }
    }

    // History written by the program's own DataStrage, then imported by MainForm.Read: three rows
    // and the blank line that ends a recording.
    [Theory]
    [InlineData("")]
    [InlineData("ja-JP")]
    public void ImportedHistoryFillsThePastDataList(string culture)
    {
        // An empty name gives the invariant culture; "ja-JP" repeats the import under a culture
        // with other date and number formats.
        Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
        ClearHistory();
        var lag = new Lag();
        DateTime start = new DateTime(2026, 12, 13, 10, 0, 0);
        int n = 0;
        BulletinBoard.ModelName = "NCB-100";
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;   // the file follows lag's language
        // Each call of the callback makes one row. n is increased after use, so the rows carry PV
        // 20.5, 21.5 and 22.5 at start, start+1 s and start+2 s.
        var ds = new DataStrage(lag, () =>
        {
            var d = new strData(true, 30f, 20.5f + n, TempState.Run, new List<AlarmState>(), 0f, enumRefrigerator.Off, enumValveState.Powerful);
            d.Jikoku = start.AddSeconds(n++);
            return d;
        });
        Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
        for (int i = 0; i < 3; i++)
        {
            // Three stores write three rows into one file, which Single() below relies on.
            ds.AsyncStarage(null);
        }
        // Stop closes the recording; the blank line it leaves must come back from Read as one more
        // entry.
        ds.Stop();
        string file = Directory.GetFiles(PathName.HistoricalData).Single();
        Assert.Contains("[℃]", Encoding.GetEncoding(lag.get_string(Lag.strList.Encode)).GetString(File.ReadAllBytes(file)));

        using (var form = new MainForm(lag))
        {
            form.Read(file);
            var old = (SortedList<DateTime, strTemperature>)P(form, "lstDataOld");
            // The three written PVs come back in time order, followed by the entry for the blank
            // line, which carries 5000 and the key start+4 s.
            Assert.Equal(new[] { 20.5f, 21.5f, 22.5f, 5000f }, old.Values.Select(t => t.PV));
            Assert.Equal(start.AddSeconds(4), old.Keys.Last());
            Assert.StartsWith("NCB-100", form.Text);
        }
        ClearHistory();
    }

    [Fact]
    public void DeleteListsNewestFirstAndDeletesTheTickedFile()
    {
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        ClearHistory();
        // The names encode year_month_day_hour_minute_second without zero padding. As plain text
        // "2026_1_2…" sorts before "2026_12_1…", but as dates it is older, so the order asserted
        // below shows that the list sorts by date.
        foreach (string name in new[] { "2026_1_2_3_4_5.csv", "2026_12_1_0_0_0.csv", "2025_6_30_23_59_59.csv" })
        {
            File.WriteAllText(PathName.HistoricalData + name, "x");
        }
        using (var form = new DeleteAndExportForm(new Lag(), enumFunctionSelect.Delete))
        {
            var records = (List<Record>)P(form, "lstRecord");
            // The record with the smallest Top is the one shown at the top of the list.
            Assert.Equal("2026_12_1_0_0_0.csv", records.OrderBy(r => r.Top).First().Info.Name);
            Assert.Equal("2025_6_30_23_59_59.csv", records.OrderBy(r => r.Top).Last().Info.Name);

            records.Single(r => r.Info.Name == "2026_1_2_3_4_5.csv").Checked = true;
            P(form, "Delete");
        }
        // Only the ticked file is gone. The names are sorted so the check does not depend on the
        // order GetFiles returns.
        Assert.Equal(new[] { "2025_6_30_23_59_59.csv", "2026_12_1_0_0_0.csv" },
            Directory.GetFiles(PathName.HistoricalData).Select(Path.GetFileName).OrderBy(s => s));
        ClearHistory();
    }

    [Fact]
    public void RecordIntervalAndPortAreSavedAtExitAndReadAtStart()
    {
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        var lag = new Lag();
        using (var form = new MainForm(lag))
        {
            // Opening the interval form and closing it after choosing 5 sets the recording
            // interval the way the menu does.
            P(form, "intervalMenuItem_Click", null, EventArgs.Empty);
            var intervalForm = (IntervalForm)P(form, "intForm");
            ((ComboBox)P(intervalForm, "cmbInterval")).SelectedItem = 5;
            intervalForm.Close();
            BulletinBoard.PortName = "/dev/ttyUSB0";
            // The exit handler is the step that writes InitSetting.dat.
            P(form, "Application_ApplicationExit", null, EventArgs.Empty);
        }
        // The statics are reset so the next asserts can pass only if Read restores them from the
        // file.
        BulletinBoard.IntervalSecond = 1;
        BulletinBoard.PortName = "";
        BulletinBoard.Read(lag);
        Assert.Equal(5, BulletinBoard.IntervalSecond);
        Assert.Equal("/dev/ttyUSB0", BulletinBoard.PortName);
        // Restoring the interval and deleting the file keeps later tests on the defaults.
        BulletinBoard.IntervalSecond = 1;
        File.Delete(PathName.InitSettingPath + "InitSetting.dat");
    }

    [Fact]
    public void ChoosingJapaneseChangesTheMainWindowAtOnce()
    {
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        using (var form = new MainForm(new Lag()))
        {
            var menu = (ToolStripMenuItem)P(form, "fileMenuItem");
            Assert.Equal("File(&F)", menu.Text);
            // Index 0 of the language list is the entry that gives the Japanese texts asserted
            // below. The menu text changes as soon as the form closes, with no restart.
            P(form, "languageMenuItem_Click", null, EventArgs.Empty);
            var languageForm = (Form)P(form, "languageForm");
            ((ComboBox)P(languageForm, "cmbLanguage")).SelectedIndex = 0;
            languageForm.Close();
            Assert.Equal("ファイル(&F)", menu.Text);
            Assert.Equal("温度", ((GroupBox)P(form, "gb")).Text);
        }
    }
}
