/*
 * Shows a small always-on-top form with four toggle buttons that drive peripheral outputs through
 * a Temp object, and records their state once a second. Each button's BackColor is its state:
 * SystemColors.Control means off and Color.LightSalmon means on, and both the click handler and
 * the timer read that color instead of a separate flag. A thread-pool timer adds an SV/PV/MV
 * sample to the caller's sorted list and collects one StorageData per tick, and after 60 of them
 * Save appends them as CSV rows to the file named by the Header. The constructor turns all outputs
 * off before the timer starts, so hardware and button colors agree.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using EPMon;

/// <summary>
/// 周辺機器操作フォームクラス
/// </summary>
public class PeripheralOperation : Form
{
    private Temp temp;
    private Lag lag;
    private System.Threading.Timer timer1;
    /// <summary>
    /// Holds only the latest BeginInvoke result, for the EndInvoke that follows it.
    /// </summary>
    private IAsyncResult ar;
    private Header hd;
    /// <summary>
    /// Static lock taken around each addition to lstData, the list shared with the caller, so a
    /// reader taking the same lock never sees a half-added entry.
    /// </summary>
    public static object LockObject = new object();
    private delegate void MyDelegate();

    /// <summary>
    /// 周辺機器Button群
    /// </summary>
    private Button[] btnFunction = new Button[4];
    private SortedList<DateTime, strTemperature> lstData = new SortedList<DateTime, strTemperature>();
    /// <summary>
    /// Samples gathered since the last Save, guarded by lockObj.
    /// </summary>
    private List<StorageData> lstStorageData = new List<StorageData>();
    private object lockObj = new object();

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="lag"></param>
    /// <param name="isConnect"></param>
    public PeripheralOperation(Lag lag, out bool isConnect, ref SortedList<DateTime, strTemperature> data)
    {
        this.lag = lag;
        // Temp reports the connection through isConnect. When it fails, the Temp is disposed and
        // the constructor returns before any button or timer is made.
        this.temp = new Temp(lag, out isConnect);
        if (!isConnect)
        {
            this.temp.Dispose();
            return;
        }
        // Stores the caller's list reference, so samples added in AsyncScan appear in the caller's
        // list.
        this.lstData = data;
        this.Size = new Size(230, 250);
        this.StartPosition = FormStartPosition.CenterScreen;
        this.TopMost = true;

        this.Text = lag.get_string(Lag.strList.Peripheral_load);
        this.hd = new Header(lag, DateTime.Now);

        for (int i = 0; i < this.btnFunction.Length; i++)
        {
            this.btnFunction[i] = new Button();
            this.btnFunction[i].Size = new Size(70, 30);
            // Buttons are stacked 35 pixels apart (30 height plus 5 gap): tops at 30, 65, 100 and
            // 135.
            this.btnFunction[i].Location = new Point(120, 30 + i * (this.btnFunction[i].Height + 5));
            this.btnFunction[i].BackColor = SystemColors.Control;
            this.btnFunction[i].Click += new System.EventHandler(this.btnFunction_Click);
            this.Controls.Add(this.btnFunction[i]);
        }
        // The text names the action the next click performs, so an off button reads ON, and button
        // 2 reads Strong while the strength is weak.
        this.btnFunction[0].Text = lag.get_string(Lag.strList.ON);
        this.btnFunction[1].Text = lag.get_string(Lag.strList.ON);
        this.btnFunction[2].Text = lag.get_string(Lag.strList.Strong);
        this.btnFunction[3].Text = lag.get_string(Lag.strList.ON);
        this.AllStop();
        // The first callback comes after 5000 ms, then one every 1000 ms, on a thread-pool thread;
        // that is why AsyncScan reaches the buttons through BeginInvoke.
        this.timer1 = new System.Threading.Timer(AsyncScan, null, 5000, 1000);
    }

    protected override void OnHandleDestroyed(EventArgs e)
    {
        this.timer1.Dispose();
        // A callback already running may be waiting in EndInvoke for this thread: messages are
        // pumped for one period, so it finishes before the handle goes.
        for (int n = 0; n < 100; n++)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        base.OnHandleDestroyed(e);
    }

    private void AsyncScan(object o)
    {
        // PV is read once and used for both the graph entry and the storage sample, so both hold
        // the same reading.
        float pv = this.temp.PV1;

        lock (PeripheralOperation.LockObject)
        {
            strTemperature tmpData = new strTemperature(this.temp.SV, pv, this.temp.MV, GraphMode.New);
            this.lstData.Add(DateTime.Now, tmpData);
        }

        // 状態を判定する
        PeripheralState[] StateArray = new PeripheralState[4];
        for (int i = 0; i < StateArray.Length; i++)
        {
            // Button colors are read on the UI thread. EndInvoke blocks this thread until the
            // delegate has run, so the captured i still equals this iteration's index.
            this.ar = this.BeginInvoke(new MyDelegate(delegate
            {
                if (this.btnFunction[i].BackColor == SystemColors.Control)
                {
                    StateArray[i] = PeripheralState.OFF;
                }
                else
                {
                    StateArray[i] = PeripheralState.ON;
                }
            }));
            this.EndInvoke(this.ar);
        }
        // The constructor's third parameter is the pump and the fourth the valve, so button 3 (the
        // pump) goes third and button 2 (the solenoid valve) fourth.
        StorageData strPeriState = new StorageData(pv, StateArray[0], StateArray[1], StateArray[3], StateArray[2]);
        // The sample is added under the lock that Save holds, so a save still running is not
        // disturbed.
        lock (this.lockObj)
        {
            this.lstStorageData.Add(strPeriState);
            // At one tick per second, 60 samples make about one minute per save. Save takes
            // lockObj again on the same thread, which C# lock allows.
            if (this.lstStorageData.Count >= 60)
            {
                this.Save();
            }
        }
    }

    private void AllStop()
    {
        // Heater and compressor off, strength weak and pump off match the initial color and text
        // of every button.
        this.temp.HeaterAndComp(enumHeaterOrComp.BothOFF);
        this.temp.CompStrength(enumStrength.Weak);
        this.temp.Pump(enumPump.OFF);
    }

    private void btnFunction_Click(object sender, EventArgs e)
    {
        // Heater and compressor share one HeaterAndComp command, so each branch combines the new
        // state with the other button's color. For example, turning the heater on while cooling is
        // on sends BothON, and turning it off then sends Comp.
        if (sender.Equals(this.btnFunction[0]))
        {
            if (this.btnFunction[0].BackColor == SystemColors.Control)
            {
                if (this.btnFunction[1].BackColor == SystemColors.Control)
                    this.temp.HeaterAndComp(enumHeaterOrComp.Heater);
                else
                    this.temp.HeaterAndComp(enumHeaterOrComp.BothON);

                this.btnFunction[0].BackColor = Color.LightSalmon;
                this.btnFunction[0].Text = lag.get_string(Lag.strList.OFF);
            }
            else
            {
                if (this.btnFunction[1].BackColor == SystemColors.Control)
                    this.temp.HeaterAndComp(enumHeaterOrComp.BothOFF);
                else
                    this.temp.HeaterAndComp(enumHeaterOrComp.Comp);

                this.btnFunction[0].BackColor = SystemColors.Control;
                this.btnFunction[0].Text = lag.get_string(Lag.strList.ON);
            }
        }
        else if (sender.Equals(this.btnFunction[1]))
        {
            // Mirror of the heater branch: turning cooling on while the heater is off sends Comp,
            // and turning it off while the heater is on sends Heater.
            if (this.btnFunction[1].BackColor == SystemColors.Control)
            {
                if (this.btnFunction[0].BackColor == SystemColors.Control)
                    this.temp.HeaterAndComp(enumHeaterOrComp.Comp);
                else
                    this.temp.HeaterAndComp(enumHeaterOrComp.BothON);

                this.btnFunction[1].BackColor = Color.LightSalmon;
                this.btnFunction[1].Text = lag.get_string(Lag.strList.OFF);
            }
            else
            {
                if (this.btnFunction[0].BackColor == SystemColors.Control)
                    this.temp.HeaterAndComp(enumHeaterOrComp.BothOFF);
                else
                    this.temp.HeaterAndComp(enumHeaterOrComp.Heater);

                this.btnFunction[1].BackColor = SystemColors.Control;
                this.btnFunction[1].Text = lag.get_string(Lag.strList.ON);
            }
        }
        else if (sender.Equals(this.btnFunction[2]))
        {
            // This button changes only the compressor strength between Strong and Weak, not
            // whether it runs.
            if (this.btnFunction[2].BackColor == SystemColors.Control)
            {
                this.temp.CompStrength(enumStrength.Strong);
                this.btnFunction[2].BackColor = Color.LightSalmon;
                this.btnFunction[2].Text = lag.get_string(Lag.strList.Weak);
            }
            else
            {
                this.temp.CompStrength(enumStrength.Weak);
                this.btnFunction[2].BackColor = SystemColors.Control;
                this.btnFunction[2].Text = lag.get_string(Lag.strList.Strong);
            }
        }
        else
        {
            // Any sender other than buttons 0 to 2 reaches here and toggles the pump.
            if (this.btnFunction[3].BackColor == SystemColors.Control)
            {
                this.temp.Pump(enumPump.ON);
                this.btnFunction[3].BackColor = Color.LightSalmon;
                this.btnFunction[3].Text = lag.get_string(Lag.strList.OFF);
            }
            else
            {
                this.temp.Pump(enumPump.OFF);
                this.btnFunction[3].BackColor = SystemColors.Control;
                this.btnFunction[3].Text = lag.get_string(Lag.strList.ON);
            }
        }
    }

    /// <summary>
    /// インデクサ
    /// 周辺機器名称
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    private string this[int index]
    {
        get
        {
            // Label text for button index 0 to 3, drawn by OnPaint. Any other index throws
            // IndexOutOfRangeException.
            switch (index)
            {
                case 0:
                    return lag.get_string(Lag.strList.Heater);
                case 1:
                    return lag.get_string(Lag.strList.Cooling);
                case 2:
                    return lag.get_string(Lag.strList.SolenoidValve);
                case 3:
                    return lag.get_string(Lag.strList.CirculationPump);
                default:
                    throw new IndexOutOfRangeException();
            }
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        // The font name comes from the language strings. The font and brush are disposed after
        // each paint.
        string FontType = lag.get_string(Lag.strList.Font);
        using (Font font = new Font(FontType, 10.0f, FontStyle.Bold))
        using (SolidBrush brush = new SolidBrush(Color.Black))
        {
            // Each label is drawn at x = 0, level with its button's Top, to the left of the
            // buttons at x = 120.
            for (int i = 0; i < this.btnFunction.Length; i++)
                e.Graphics.DrawString(this[i], font, brush, new PointF(0, this.btnFunction[i].Top));
        }
        base.OnPaint(e);
    }

    /// <summary>
    /// 周辺機器データ保存
    /// 60秒毎
    /// </summary>
    private void Save()
    {
        // Only AsyncScan calls this, and it already holds lockObj, so taking it again re-enters
        // the same lock.
        lock (lockObj)
        {
            StreamWriter sw = null;
            string TempByPeriSet = "";
            // The three header parts are written only when the file is new, so later batches are
            // appended without repeating them.
            if (!File.Exists(hd.FileName))
            {
                TempByPeriSet += hd.ModelName + BulletinBoard.ModelName + "\r\n";
                TempByPeriSet += hd.date;
                TempByPeriSet += hd.itemPeripheral;
            }
            foreach (StorageData s in lstStorageData)
            {
                // Each row is time, PV, then heater, refrigerator, valve and pump as 100 for on or
                // 0 for off. For example, a sample with only the heater on gives "…,PV,100,0,0,0".
                TempByPeriSet += s.Time.ToString() + ",";
                TempByPeriSet += s.PV.ToString() + ",";
                if (s.Heater == PeripheralState.ON)
                    TempByPeriSet += "100" + ",";
                else
                    TempByPeriSet += "0" + ",";

                if (s.Refrigerator == PeripheralState.ON)
                    TempByPeriSet += "100" + ",";
                else
                    TempByPeriSet += "0" + ",";

                if (s.Valve == PeripheralState.ON)
                    TempByPeriSet += "100" + ",";
                else
                    TempByPeriSet += "0" + ",";

                if (s.Pump == PeripheralState.ON)
                    TempByPeriSet += "100" + "\r\n";
                else
                    TempByPeriSet += "0" + "\r\n";
            }
            try
            {
                /*Write*/
                string encording = lag.get_string(Lag.strList.Encode);

                // FileShare.ReadWrite lets other readers keep the file open while this batch is
                // appended.
                if (File.Exists(hd.FileName))
                    sw = new StreamWriter(new FileStream(hd.FileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite), System.Text.Encoding.GetEncoding(encording));
                else
                    sw = new StreamWriter(new FileStream(hd.FileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite), System.Text.Encoding.GetEncoding(encording));
                /*Write*/
                sw.Write(TempByPeriSet);
            }
            catch (IOException)
            {
                // Only IOException is caught here. Other exceptions leave the method after the
                // finally block runs.
                MessageBox.Show(lag.get_string(Lag.strList.File_W_err));
            }
            finally
            {
                if (sw != null)
                    sw.Close();
                // Cleared in finally, so the batch is dropped even when the write failed, and the
                // next save starts with new samples.
                this.lstStorageData.Clear();
            }
        }
    }
}

/// <summary>
/// One sample for Save. Time is set to DateTime.Now when AsyncScan builds it, which is after the
/// button colors have been read.
/// </summary>
public struct StorageData
{
    public DateTime Time;
    public float PV;
    public PeripheralState Heater;
    public PeripheralState Refrigerator;
    public PeripheralState Pump;
    public PeripheralState Valve;

    public StorageData(float pv, PeripheralState h, PeripheralState r, PeripheralState p, PeripheralState v)
    {
        this.Time = DateTime.Now;
        this.PV = pv;
        this.Heater = h;
        this.Refrigerator = r;
        this.Pump = p;
        this.Valve = v;
    }
}
