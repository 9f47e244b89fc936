/*
 * Runs three back-to-back tuning trials against one shared Temp connection and records them to a
 * CSV file. The Start button checks the inputs, names the file from the current time, and starts
 * both the form's one-second sampling timer and the first TestModule. Each module's End callback
 * starts the next module until the third finishes, after which the buffered rows and an average
 * table are written. On a worker thread the form timer copies the values of the module indexed by
 * RepeatCnt into lstParam; Save drains that list under a lock and appends it to the file, adding a
 * header when the file is new. Each TestModule steps through its own timer-driven states and
 * switches heater, compressor and pump on the Temp object, marshalling label updates and End calls
 * to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using EPMon;

/// <summary>
/// オートチューニング用フォームクラス
/// </summary>
public class AutoTunningForm : Form
{
    Lag lag;
    /// <summary>
    /// One panel per trial; MaxRepeatCnt (3) sets both this length and the divisor used for the
    /// averages in SaveAverage.
    /// </summary>
    private TestModule[] test = new TestModule[MaxRepeatCnt];
    private Button[]  btnfunction = new Button[4];
    private Label[] lblItem = new Label[5];
    private Label lblUnit = new Label();
    private TextBox txtSV = new TextBox();
    private TextBox txtPreSV = new TextBox();
    private TextBox txtComment = new TextBox();
    private ComboBox cmbCoolOnOff = new ComboBox();
    private ComboBox cmbCoolStrength = new ComboBox();
    /// <summary>
    /// One connection shared by the form and all three modules; each module keeps its own reference
    /// to it.
    /// </summary>
    private Temp temp;
    /// <summary>
    /// Index of the module the form's timer samples; it is set on the UI thread and read on the
    /// timer thread.
    /// </summary>
    private byte RepeatCnt = 0;
    private const byte MaxRepeatCnt = 3;
    /// <summary>
    /// The form's sampling timer, separate from each module's own timer.
    /// </summary>
    private System.Threading.Timer timer1;
    /// <summary>
    /// Written by the timer thread and drained by Save; every access that changes it takes a lock
    /// on the list itself.
    /// </summary>
    private List<AutoTunningParameter> lstParam = new List<AutoTunningParameter>();
    /// <summary>
    /// Set by the Start button for each run; all Save and SaveAverage calls of that run append to
    /// this one file.
    /// </summary>
    private string FileName = "";

    /// <summary>
    /// オートチューニング用フォームクラスのコンストラクタ
    /// </summary>
    public AutoTunningForm(Lag lag, out bool isConnect)
    {
        this.lag = lag;
        // When the connection fails, the Temp is disposed and the constructor returns before any
        // control is added or the timer is created, so the caller must check isConnect before
        // using the form.
        temp = new Temp(lag, out isConnect);
        if (!isConnect)
        {
            temp.Dispose();
            return;
        }
        this.Size = new Size(460, 600);
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Text = "オートチューニング検討";

        for (byte i = 0; i < test.Length; i++)
        {
            test[i] = new TestModule(ref temp,i);
            test[i].End += new TestModule.EndEventHandler(this.AutoTunningForm_End);
            test[i].Size = new Size(this.Width - 25, 130);
            // Panels are stacked 140 pixels apart starting at y 120, giving y 120, 260 and 400.
            test[i].Location = new Point(3, 120 + i * (test[i].Height + 10));
            this.Controls.Add(test[i]);
        }
        //コマンドボタンの作成と配置
        for (int i = 0; i < btnfunction.Length; i++)
        {
            btnfunction[i] = new Button();
            btnfunction[i].Size = new Size(80, 25);
            // Buttons are 85 pixels apart from x 70, giving x 70, 155, 240 and 325, in the order
            // Start, Stop, compressor on and all off.
            btnfunction[i].Location = new Point(70 + i * (btnfunction[i].Width + 5), this.Bottom - 65);
            btnfunction[i].Click += new EventHandler(this.btnfunction_Click);
            this.Controls.Add(btnfunction[i]);
        }
        btnfunction[0].Text = "開始";
        btnfunction[1].Text = "停止";
        btnfunction[2].Text = "冷凍機オン";
        btnfunction[3].Text = "冷凍機オフ";

        //入力項目ラベルの作成と配置
        for (int i = 0; i < lblItem.Length; i++)
        {
            lblItem[i] = new Label();
            // Labels 0 to 2 share the top row at x 3, 133 and 263; labels 3 and 4 sit on their own
            // rows beside txtPreSV and txtComment.
            if (i == 0)
            {
                lblItem[i].Size = new Size(30, 25);
                lblItem[i].Location = new Point(3 + i * 130, 15);
            }
            else if (i == 1)
            {
                lblItem[i].Size = new Size(50, 25);
                lblItem[i].Location = new Point(3 + i * 130, 15);
            }
            else if (i == 2)
            {
                lblItem[i].Size = new Size(40, 25);
                lblItem[i].Location = new Point(3 + i * 130, 15);
            }
            else if (i == 3)
            {
                lblItem[i].Size = new Size(50, 25);
                lblItem[i].Location = new Point(3, 50);
            }
            else if (i == 4)
            {
                lblItem[i].Size = new Size(50, 25);
                lblItem[i].Location = new Point(3, 85);
            }
            
            lblItem[i].Font = new Font("ＭＳ Ｐ ゴシック",8, FontStyle.Regular);
            lblItem[i].TextAlign = ContentAlignment.MiddleLeft;
            this.Controls.Add(lblItem[i]);
        }
        lblItem[0].Text = "SV:";
        lblItem[1].Text = "冷凍機:";
        lblItem[2].Text = "強弱:";
        lblItem[3].Text = "準備SV:";
        lblItem[4].Text = "ｺﾒﾝﾄ:";

        //単位ラベル:℃
        lblUnit.Size = new Size(25, 15);
        lblUnit.Location = new Point(100, 22);
        lblUnit.Text = "[℃]";
        this.Controls.Add(lblUnit);

        //設定温度テキストボックス:SV
        txtSV.Size = new Size(60, 25);
        txtSV.Location = new Point(35, 15);
        txtSV.Font = new Font("ＭＳ Ｐ ゴシック", 10, FontStyle.Bold);
        txtSV.TextAlign = HorizontalAlignment.Right;
        txtSV.Text = "50.0";
        this.Controls.Add(txtSV);

        //準備時の設定温度テキストボックス
        txtPreSV.Size = new Size(60, 25);
        txtPreSV.Location = new Point(55, 50);
        txtPreSV.Font = new Font("ＭＳ Ｐ ゴシック", 10, FontStyle.Bold);
        txtPreSV.TextAlign = HorizontalAlignment.Right;
        txtPreSV.Text = "30.0";
        this.Controls.Add(txtPreSV);

        //コメントテキストボックス:ｺﾒﾝﾄ
        txtComment.Size = new Size(360, 25);
        txtComment.Location = new Point(55, 85);
        txtComment.Font = new Font("ＭＳ Ｐ ゴシック", 10, FontStyle.Regular);
        txtComment.TextAlign = HorizontalAlignment.Left;
        this.Controls.Add(txtComment);

        //コンボボックス : 冷凍機オン/オフ設定
        cmbCoolOnOff.Size = new Size(50, 25);
        cmbCoolOnOff.Location = new Point(185, 15);
        // Index 0 is OFF and 1 is ON; the enum conversion at Start and Save's header both depend
        // on this order.
        cmbCoolOnOff.Items.Add("OFF");
        cmbCoolOnOff.Items.Add("ON");
        cmbCoolOnOff.SelectedIndex = 0;
        this.Controls.Add(cmbCoolOnOff);

        //コンボボックス : 冷凍機の強弱
        cmbCoolStrength.Size = new Size(50, 25);
        cmbCoolStrength.Location = new Point(305, 15);
        // Index 0 is strong and 1 weak; the same order is relied on by the enum conversion and
        // Save's header.
        cmbCoolStrength.Items.Add("強");
        cmbCoolStrength.Items.Add("弱");
        cmbCoolStrength.SelectedIndex = 0;
        this.Controls.Add(cmbCoolStrength);

        // Both due time and period are infinite, so nothing is sampled until Start calls Change.
        timer1= new System.Threading.Timer(AsyncScan,null,Timeout.Infinite,Timeout.Infinite);
    }

    /// <summary>
    /// One handler for all four buttons, chosen by comparing sender; any sender other than the
    /// first three is handled as the all-off button.
    /// </summary>
    private void btnfunction_Click(object sender, EventArgs e)
    {
        if (sender.Equals(btnfunction[0]))
        {
            // Starting needs both temperatures to parse as float in the current culture and a
            // selection in each combo box; otherwise nothing starts and the file name is
            // unchanged.
            if (!float.TryParse(txtSV.Text, out float sv) || cmbCoolOnOff.SelectedIndex < 0 || cmbCoolStrength.SelectedIndex < 0 || !float.TryParse(txtPreSV.Text, out float preSv))
            {
                MessageBox.Show("条件を設定してください");
                return;
            }
            // The timestamp's ':' and '/' become '_' so the text can be used in a file name; its
            // other characters, such as spaces, are kept.
            FileName = DateTime.Now.ToString();
            FileName = FileName.Replace(':','_');
            FileName = FileName.Replace('/','_');
            FileName = PathName.AutoTunning + FileName;
            FileName += ".csv";
            // The first sample is taken one second after Start and then once a second.
            timer1.Change(1000, 1000);
            // Both temperatures were parsed above. The combo index is offset by 48 to give the
            // enum value.
            test[0].Start(sv, (enumCooling)(Convert.ToByte(cmbCoolOnOff.SelectedIndex) + 48), (enumStrength)(Convert.ToByte(cmbCoolStrength.SelectedIndex) + 48), preSv);

            test[0].ForeColor = Color.Red;
            test[1].ForeColor = Color.Black;
            test[2].ForeColor = Color.Black;
            btnfunction[0].Enabled = false;
            btnfunction[1].Enabled = true;
        }
        else if (sender.Equals(btnfunction[1]))
        {
            btnfunction[0].Enabled = true;
            btnfunction[1].Enabled = false;
            // Sampling stops before the rows are saved, and the next Start samples module 0.
            timer1.Change(Timeout.Infinite, Timeout.Infinite);
            // Save runs once per module; the first pass drains the buffer, creating the file with
            // its header if needed, so the later passes append no rows.
            foreach (TestModule tm in test)
            {
                tm.Stop();
                this.Save();
            }
            RepeatCnt = 0;
        }
        else if (sender.Equals(btnfunction[2]))
        {
            // Runs only the compressor; the last branch switches heater and compressor both off.
            temp.HeaterAndComp(enumHeaterOrComp.Comp);
        }
        else
        {
            temp.HeaterAndComp(enumHeaterOrComp.BothOFF);
        }
    }

    private void AutoTunningForm_End(byte num)
    {
        // End is raised through BeginInvoke from the finishing module, so this runs on the UI
        // thread.
        // num runs 0, 1, 2. num 2 is the last of the three trials, so the run finishes here.
        if (num >= MaxRepeatCnt - 1)
        {
            test[0].ForeColor = Color.Black;
            test[1].ForeColor = Color.Black;
            test[2].ForeColor = Color.Black;
            btnfunction[0].Enabled = true;
            btnfunction[1].Enabled = false;
            timer1.Change(Timeout.Infinite, Timeout.Infinite);
            // Blocks the UI thread for 1.5 seconds before the last rows are written.
            Thread.Sleep(1500);
            this.Save();
            // The average table is appended after the last rows, so it ends the file.
            SaveAverage();
            RepeatCnt = 0;
            MessageBox.Show("終了");
        }
        else
        {
            // RepeatCnt moves to the next module's index so that AsyncScan samples the trial now
            // running. After the last trial it stays at a valid index for a tick still running.
            RepeatCnt = Convert.ToByte(num+1);
            // The next trial rereads the text boxes, so edits made during the run take effect;
            // Convert.ToSingle throws here on text that does not parse.
            test[num + 1].Start(Convert.ToSingle(txtSV.Text), (enumCooling)(Convert.ToByte(cmbCoolOnOff.SelectedIndex) + 48), (enumStrength)(Convert.ToByte(cmbCoolStrength.SelectedIndex) + 48), Convert.ToSingle(txtPreSV.Text));

            // num 0 highlights the second panel; any other num reaching here is 1 and highlights
            // the third.
            if (num == 0)
            {
                test[0].ForeColor = Color.Black;
                test[1].ForeColor = Color.Red;
                test[2].ForeColor = Color.Black;
            }
            else
            {
                test[0].ForeColor = Color.Black;
                test[1].ForeColor = Color.Black;
                test[2].ForeColor = Color.Red;
            }
        }
    }

    /// <summary>
    /// Runs on a thread-pool thread each second and records one row, read property by property from
    /// the live module at RepeatCnt.
    /// </summary>
    private void AsyncScan(object o)
    {
        AutoTunningParameter p = new AutoTunningParameter(test[RepeatCnt].SV
            ,test[RepeatCnt].PV
            ,test[RepeatCnt].R
            , test[RepeatCnt].L
            , test[RepeatCnt].L_
            , test[RepeatCnt].P
            , test[RepeatCnt].I
            , test[RepeatCnt].D
            , test[RepeatCnt].P_
            , test[RepeatCnt].I_
            , test[RepeatCnt].D_
            , test[RepeatCnt].State
            , test[RepeatCnt].StartTemp
            , test[RepeatCnt].StartTime);
        lock (this.lstParam)
        {
            this.lstParam.Add(p);
        }
        // Count is read outside the lock. Once more than 30 rows are buffered, that is at 31, this
        // thread writes them to the file, about every 31 seconds at one tick a second.
        if (this.lstParam.Count > 30)
        {
            Save();
        }
    }

    /// <summary>
    /// Builds the whole text first, then opens the file once with FileShare.ReadWrite, so other
    /// readers and writers may hold it open at the same time.
    /// </summary>
    private void Save()
    {

        StringBuilder saveData = new StringBuilder();

        //新規ファイルならヘッダー情報を作成
        if (!System.IO.File.Exists(FileName))
        {
            // Save may run on the timer thread, so the header reads the controls on the UI thread.
            // Invoke blocks until the header is in saveData, so it always comes before the rows
            // appended below; on the UI thread itself (Stop) it runs at once.
            this.Invoke(new MyDelegate(delegate() {
                // Date removes the time of day, but ToString still prints the zero time after the
                // date.
                saveData.Append("日付:," + System.DateTime.Now.Date.ToString() + "\r\n");
                saveData.Append("コメント:," + this.txtComment.Text + "\r\n");
                saveData.Append("SV:," + this.txtSV.Text + "[℃]\r\n");
                saveData.Append("準備SV:," + this.txtPreSV.Text + "[℃]\r\n");

                if (cmbCoolOnOff.SelectedIndex == 0)
                {
                    saveData.Append("冷凍機:,OFF\r\n");
                }
                else
                {
                    saveData.Append("冷凍機:,ON\r\n");
                }

                if (cmbCoolStrength.SelectedIndex == 0)
                {
                    saveData.Append("冷凍機強さ:,強\r\n");
                }
                else
                {
                    saveData.Append("冷凍機強さ:,弱\r\n");
                }

                // Fifteen columns, in the same order as the values appended for each row below.
                saveData.Append("時刻,SV[℃],PV[℃],R[℃/秒],L[秒],L'[秒],P[%],I[秒],D[秒],P'[%],I'[秒],D'[秒],状態,開始温度[℃],開始時刻\r\n");
            }));
        }

        // The rows are taken and the buffer cleared under its lock, so a sampling tick on the timer
        // thread neither changes the list while it is read nor adds a row that the Clear loses.
        // The buffer is cleared whether or not the write below succeeds; rows from a failed write
        // are not retried.
        List<AutoTunningParameter> rows;
        lock (this.lstParam)
        {
            rows = new List<AutoTunningParameter>(this.lstParam);
            this.lstParam.Clear();
        }
        foreach (AutoTunningParameter AT in rows)
        {
            // Time comes from the row object; the other columns are the module values copied when
            // the row was taken.
            saveData.Append(AT.Time.ToString() + ",");
            saveData.Append(AT.SV.ToString() + ",");
            saveData.Append(AT.PV.ToString() + ",");
            saveData.Append(AT.R.ToString() + ",");
            saveData.Append(AT.L.ToString() + ",");
            saveData.Append(AT.L_.ToString() + ",");
            saveData.Append(AT.P.ToString() + ",");
            saveData.Append(AT.I.ToString() + ",");
            saveData.Append(AT.D.ToString() + ",");
            saveData.Append(AT.P_.ToString() + ",");
            saveData.Append(AT.I_.ToString() + ",");
            saveData.Append(AT.D_.ToString() + ",");
            saveData.Append(AT.State.ToString() + ",");
            saveData.Append(AT.StartTemp.ToString() + ",");
            saveData.Append(AT.StartTime.ToString() + "\r\n");
        }

        System.IO.StreamWriter sr = null;
        string str = Convert.ToString(saveData);

        try
        {
            // Repeats the existence check made for the header, so a new file gets the header as
            // its first text.
            if (System.IO.File.Exists(FileName))
            {

                // The encoding name comes from lag's string table, so the file's encoding follows
                // that string.
                sr = new System.IO.StreamWriter(new System.IO.FileStream(FileName, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite), System.Text.Encoding.GetEncoding(lag.get_string(Lag.strList.Encode)));

            }
            else
            {
                sr = new System.IO.StreamWriter(new System.IO.FileStream(FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite), System.Text.Encoding.GetEncoding(lag.get_string(Lag.strList.Encode)));
            }

            sr.Write(str);

        }
        catch (System.IO.IOException)
        {
            // Only IOException is caught and reported; any other exception leaves this method
            // after the finally block closes the writer.
            MessageBox.Show("ファイル書き込みエラーが発生しました。");
        }
        finally
        {
            if (sr != null)
            {
                sr.Close();
            }
        }
    }

    /// <summary>
    /// Appends a summary after two blank lines: one row per quantity with the three trial values
    /// and their mean, read from the modules as they stand when called.
    /// </summary>
    private void SaveAverage()
    {
        StringBuilder saveData = new StringBuilder();

        saveData.Append("\r\n\r\n");
        saveData.Append("項目,1回目,2回目,3回目,平均\r\n");
        // A double holds the sum of the float values before it is divided by MaxRepeatCnt.
        double total;
        total = 0;
        foreach (TestModule tm in test)
        {
            total += tm.R;
        }
        saveData.Append("R,");
        foreach (TestModule tm in test)
        {

            saveData.Append(tm.R.ToString() + ",");
        }
        // MaxRepeatCnt is the number of modules. Example: R of 0.10, 0.12 and 0.14 gives an
        // average of 0.12.
        saveData.Append(Convert.ToString(total / MaxRepeatCnt) + "\r\n");

        // Each quantity below repeats the R pattern: sum, label, the three values, then the mean.
        total = 0;
        foreach (TestModule tm in test)
        {
            total += tm.L;
        }
        saveData.Append("L,");
        foreach (TestModule tm in test)
        {

            saveData.Append(tm.L.ToString() + ",");
        }
        saveData.Append(Convert.ToString(total / MaxRepeatCnt) + "\r\n");

        total = 0;
        foreach (TestModule tm in test)
        {
            total += tm.L_;
        }
        // The L' row shows each module's L_; the P', I' and D' rows likewise show P_, I_ and D_.
        saveData.Append("L',");

        foreach (TestModule tm in test)
        {

            saveData.Append(tm.L_.ToString() + ",");
        }
        saveData.Append(Convert.ToString(total / MaxRepeatCnt) + "\r\n");

        total = 0;
        foreach (TestModule tm in test)
        {
            total += tm.P;
        }
        saveData.Append("P,");
        foreach (TestModule tm in test)
        {

            saveData.Append(tm.P.ToString() + ",");
        }
        saveData.Append(Convert.ToString(total / MaxRepeatCnt) + "\r\n");

        total = 0;
        foreach (TestModule tm in test)
        {
            total += tm.I;
        }
        saveData.Append("I,");
        foreach (TestModule tm in test)
        {

            saveData.Append(tm.I.ToString() + ",");
        }
        saveData.Append(Convert.ToString(total / MaxRepeatCnt) + "\r\n");

        total = 0;
        foreach (TestModule tm in test)
        {
            total += tm.D;
        }
        saveData.Append("D,");
        foreach (TestModule tm in test)
        {

            saveData.Append(tm.D.ToString() + ",");
        }
        saveData.Append(Convert.ToString(total / MaxRepeatCnt) + "\r\n");

        total = 0;
        foreach (TestModule tm in test)
        {
            total += tm.P_;
        }
        saveData.Append("P',");
        foreach (TestModule tm in test)
        {

            saveData.Append(tm.P_.ToString() + ",");
        }
        saveData.Append(Convert.ToString(total / MaxRepeatCnt) + "\r\n");

        total = 0;
        foreach (TestModule tm in test)
        {
            total += tm.I_;
        }
        saveData.Append("I',");
        foreach (TestModule tm in test)
        {

            saveData.Append(tm.I_.ToString() + ",");
        }
        saveData.Append(Convert.ToString(total / MaxRepeatCnt) + "\r\n");

        total = 0;
        foreach (TestModule tm in test)
        {
            total += tm.D_;
        }
        saveData.Append("D',");
        foreach (TestModule tm in test)
        {

            saveData.Append(tm.D_.ToString() + ",");
        }
        saveData.Append(Convert.ToString(total / MaxRepeatCnt) + "\r\n");



        System.IO.StreamWriter sr = null;

        try
        {
            if (System.IO.File.Exists(FileName))
            {

                sr = new System.IO.StreamWriter(new System.IO.FileStream(FileName, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite), System.Text.Encoding.GetEncoding(lag.get_string(Lag.strList.Encode)));

            }
            else
            {
                sr = new System.IO.StreamWriter(new System.IO.FileStream(FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite), System.Text.Encoding.GetEncoding(lag.get_string(Lag.strList.Encode)));
            }

            // The builder's contents are written in one call.
            sr.Write(saveData);

        }
        catch (System.IO.IOException)
        {
            MessageBox.Show("ファイル書き込みエラーが発生しました。");
        }
        finally
        {
            if (sr != null)
            {
                sr.Close();
            }
        }
    }

    /// <summary>
    /// Teardown order: stop sampling, pump messages, close the connection, then flush any rows
    /// still buffered.
    /// </summary>
    protected override void OnHandleDestroyed(EventArgs e)
    {
        timer1.Change(Timeout.Infinite, Timeout.Infinite);
        // Messages are pumped during the pause, so a tick waiting in Invoke for this thread can
        // finish before the handle goes.
        for (int n = 0; n < 150; n++)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        if (temp.IsOpen)
        {
            temp.Close();
        }
        // Rows sampled since the last flush are written before the form goes.
        if (lstParam.Count > 0)
        {
            this.Save();
        }
        base.OnHandleDestroyed(e);
    }

    private delegate void MyDelegate();
}

/// <summary>
/// オートチューニング計算モジュールクラス
/// </summary>
public class TestModule : GroupBox
{
    /// <summary>
    /// Fourteen result labels, laid out in rows of three.
    /// </summary>
    private Label[] lblData = new Label[14];
    /// <summary>
    /// Index of this trial, passed back through End so the form knows which trial finished.
    /// </summary>
    private byte Num;
    private Temp temp;
    private float sv;
    private float PreSv;
    private float pv;
    private float deltaT;
    private float r;
    private float l;
    private float l_;
    private float p;
    private float i;
    private float d;
    private float p_;
    private float i_;
    private float d_;
    private enumCooling cooling;
    private enumStrength strength;
    /// <summary>
    /// Current step of the trial; the timer callback advances it and the form reads it through
    /// State and SV.
    /// </summary>
    private AutoTestState state;
    private System.Threading.Timer timer1;
    /// <summary>
    /// A new instance is made on each Start; its OutOfRangeIndex feeds the progress bar, so it must
    /// stay within 0 to 120.
    /// </summary>
    private TempReachCheck TRC;
    private ProgressBar pb = new ProgressBar();
    private DateTime startTime;
    /// <summary>
    /// Result of the latest BeginInvoke; EndInvoke on it makes the timer thread wait for the UI
    /// work.
    /// </summary>
    private IAsyncResult ar;
    private CalcParam CP = new CalcParam(30);
    private SlopeDetect SD = new SlopeDetect();
    /// <summary>
    /// Moment pv first exceeded sv; L' is measured from here.
    /// </summary>
    private DateTime dropStartTime;
    /// <summary>
    /// Delay1 and Delay2 hold absolute deadlines three minutes after they are set.
    /// </summary>
    private DateTime Delay1;
    private DateTime Delay2;

    public delegate void EndEventHandler(byte num);
    /// <summary>
    /// Raised on the UI thread with Num after the trial's last step.
    /// </summary>
    public event EndEventHandler End;

    public TestModule(ref Temp t,byte num)
    {
        temp = t;
        Num = num;

        this.Text = Convert.ToString(num + 1) + "回目";

        for (int i = 0; i < lblData.Length; i++)
        {
            lblData[i] = new Label();
            lblData[i].BorderStyle = BorderStyle.FixedSingle;
            lblData[i].Size = new Size(140, 20);
            lblData[i].Font = new Font("ＭＳ Ｐ ゴシック", 8, FontStyle.Regular);
            int w= i % 3;
            int h = i/3;
            // w is the column and h the row; for example, i 4 gives column 1, row 1, at x 147 and
            // y 37.
            lblData[i].Location = new Point(2 + w * (lblData[i].Width + 5), 15 + h * (lblData[i].Height + 2));
            this.Controls.Add(lblData[i]);
        }

        timer1 = new System.Threading.Timer(AsyncScan, null, Timeout.Infinite, Timeout.Infinite);

        pb.Size = new Size(140, 20);
        // At (292, 103) the bar fills the empty third cell of the last row, after labels 12 and
        // 13.
        pb.Location = new Point(292, 103);
        // One 0 to 120 scale serves both the wait for the preparation temperature and the two
        // three-minute delays.
        pb.Maximum = 120;
        this.Controls.Add(pb);


    }

    /// <summary>
    /// Sampling stops, and the pause lets a running tick finish before the handle goes. Messages
    /// are pumped during it, so a tick waiting in EndInvoke for this thread can finish.
    /// </summary>
    protected override void OnHandleDestroyed(EventArgs e)
    {
        timer1.Change(Timeout.Infinite, Timeout.Infinite);
        for (int n = 0; n < 100; n++)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        base.OnHandleDestroyed(e);
    }

    /// <summary>
    /// Clears the shown results and computed values so a new trial starts from zero; pv, sv and
    /// state are left for Start and the next tick to set.
    /// </summary>
    private void LabelClear()
    {
        for (int i = 0; i < lblData.Length; i++)
        {
            lblData[i].Text = "";
        }
        r = 0;
        l = 0;
        l_ = 0;
        p = 0;
        i = 0;
        d = 0;
        p_ = 0;
        i_ = 0;
        d_ = 0;
        // The default DateTime makes the start-time label read 00:00:00 until heating begins.
        startTime = new DateTime();
        CP.StartTemp = 0;
    }

    /// <summary>
    /// The controller first targets presv; s is kept in sv and used as the threshold that ends
    /// heating and as the reported SV after the wait.
    /// </summary>
    public void Start(float s,enumCooling cool, enumStrength st, float presv)
    {
        this.LabelClear();
        cooling = cool;
        strength = st;
        // Made fresh on each Start, so samples from an earlier trial are not in it.
        TRC = new TempReachCheck(presv, 0.8F, 120);
        sv = s;
        PreSv = presv;

        temp.SV = presv;
        temp.Start();
        state = AutoTestState.WaitPreTemp;
        timer1.Change(1000, 1000);
    }

    /// <summary>
    /// Stops this module's ticks; state is left as it was.
    /// </summary>
    public void Stop()
    {
        timer1.Change(Timeout.Infinite, Timeout.Infinite);
        // The heater and compressor that the trial switched on are not left running unwatched.
        temp.HeaterAndComp(enumHeaterOrComp.BothOFF);
    }

    public AutoTestState State
    {
        get { return state; }
    }

    /// <summary>
    /// Runs on a thread-pool thread once a second. It reads PV1 into pv, advances the state
    /// machine, then updates the labels on the UI thread and waits for that update.
    /// </summary>
    private void AsyncScan(object o)
    {

        pv = temp.PV1;

        switch (state)
        {
            case AutoTestState.Stop:
                timer1.Change(Timeout.Infinite, Timeout.Infinite);
                temp.HeaterAndComp(enumHeaterOrComp.BothOFF);
                break;
            case AutoTestState.WaitPreTemp:
                // Each sample goes to TRC. Once InLimit, temperature control stops, the
                // three-minute Delay1 begins and the pump is switched on a second later.
                TRC.Enqueue(pv);
                if (TRC.InLimit)
                {
                    temp.Stop();
                    Delay1 = DateTime.Now + new TimeSpan(0, 3, 0);
                    state = AutoTestState.Delay1;
                    Thread.Sleep(1000);
                    temp.Pump(enumPump.ON);
                }
                break;
            case AutoTestState.Delay1:
                // After Delay1 the heater starts, with the compressor too when cooling is on, and
                // the compressor strength is set one second later.
                if (DateTime.Now > Delay1)
                {
                    state = AutoTestState.HeaterOn;
                    if (cooling == enumCooling.ON)
                    {
                        temp.HeaterAndComp(enumHeaterOrComp.BothON);
                    }
                    else
                    {
                        temp.HeaterAndComp(enumHeaterOrComp.Heater);
                    }
                    Thread.Sleep(1000);
                    if (strength == enumStrength.Strong)
                    {
                        temp.CompStrength(enumStrength.Strong);
                    }
                    else
                    {
                        temp.CompStrength(enumStrength.Weak);
                    }

                    // Heating is timed from one second after now, and the current pv becomes the
                    // start temperature.
                    startTime = DateTime.Now + new TimeSpan(0, 0, 1);
                    CP.StartTemp = pv;
                    CP.StartTime = startTime;
                    
                }
                break;
            case AutoTestState.HeaterOn:
                // Every heating tick adds a sample, including the one that crosses sv, so the
                // values computed below on that tick include the crossing sample.
                CP.Enqueue(new TimeAndTemp(pv));
                // Crossing sv ends heating: the compressor alone keeps running when cooling is on;
                // otherwise both turn off.
                if (pv > sv)
                {
                    if (cooling == enumCooling.ON)
                    {
                        temp.HeaterAndComp(enumHeaterOrComp.Comp);
                    }
                    else
                    {
                        temp.HeaterAndComp(enumHeaterOrComp.BothOFF);
                    }
                    
                    state = AutoTestState.WaitDrop;
                    dropStartTime = DateTime.Now;
                }
                this.deltaT = CP.DeltaT;
                this.r = CP.R;
                this.l = CP.L;
                // Example: R 0.05 ℃/s and L 30 s give P 0.83 × 0.05 × 30 = 1.245, I 60 s and D 15
                // s.
                this.p = 0.83f * CP.R * CP.L;
                this.i = 2 * CP.L;
                this.d = 0.5f * CP.L;
                // Cleared on every heating tick, so WaitDrop starts with no earlier samples.
                SD.Clear();
                break;
            case AutoTestState.WaitDrop:
                SD.Add(pv);
                if (SD.Slope == enumSlope.Negative)
                {
                    // L' is the seconds from the sv crossing to SD.NegativeTime; for example, 45.5
                    // s gives I' 91 and D' 22.75, while P' reuses R from heating.
                    TimeSpan ts = SD.NegativeTime - dropStartTime;
                    l_ = Convert.ToSingle(ts.TotalMilliseconds / 1000);
                    p_ = 0.83f * CP.R * l_;
                    i_ = 2 * l_;
                    d_ = 0.5f * l_;
                    state = AutoTestState.Delay2;
                    Delay2 = DateTime.Now + new TimeSpan(0, 3, 0);
                    temp.HeaterAndComp(enumHeaterOrComp.BothOFF);
                }
                break;
            case AutoTestState.Delay2:
                if (DateTime.Now > Delay2)
                {
                    // The End call runs on the UI thread after the timer is stopped and the state
                    // is Stop. EndInvoke makes this tick wait until End, which may start the next
                    // trial, returns.
                    ar = this.BeginInvoke(new MyDelegate(delegate()
                    {
                        timer1.Change(Timeout.Infinite, Timeout.Infinite);
                        state = AutoTestState.Stop;
                        this.End(Num);
                    }));
                    this.EndInvoke(ar);
                }
                break;
           
        }
        
        // Runs on every tick, including the one that ended the trial, so the labels show the final
        // values.
        ar = this.BeginInvoke(new MyDelegate(delegate() {
            string str;
            int pos;

            if (state == AutoTestState.WaitPreTemp)
            {
                pb.Value = TRC.OutOfRangeIndex;
            }
            else if (state == AutoTestState.Delay1 || state == AutoTestState.Delay2)
            { 
                TimeSpan ts;
                if (state == AutoTestState.Delay1)
                {
                    // Elapsed delay is three minutes minus the time left, clamped to 0 to 180
                    // seconds, then scaled to the bar: 90 seconds elapsed gives 60 of 120.
                    ts = (new TimeSpan(0, 3, 0) - (Delay1 - DateTime.Now));
                }
                else
                {
                    ts = (new TimeSpan(0, 3, 0) - (Delay2 - DateTime.Now));
                }

                if (ts.TotalSeconds > 180)
                {
                    ts = new TimeSpan(0, 3, 0);
                }
                if (ts.TotalSeconds < 0)
                {
                    ts = new TimeSpan(0, 0, 0);
                }
               
                double val = ts.TotalSeconds / 180 * 120;
                pb.Value = Convert.ToInt32(val);
            }

            lblData[0].Text = "R = " + Convert.ToString(r) + "[℃/秒]";
            lblData[1].Text = "L = " + Convert.ToString(l) + "[秒]";
            lblData[2].Text = "L' = " + Convert.ToString(l_) + "[秒]";
            lblData[3].Text = "P(L) = " + Convert.ToString(p);
            lblData[4].Text = "I(L) = " + Convert.ToString(i);
            lblData[5].Text = "D(L) = " + Convert.ToString(d);
            lblData[6].Text = "P(L') = " + Convert.ToString(p_);
            lblData[7].Text = "I(L') = " + Convert.ToString(i_);
            lblData[8].Text = "D(L') = " + Convert.ToString(d_);
            lblData[9].Text = "PV = " + Convert.ToString(pv) + "[℃]";
            lblData[10].Text = "SV = " + Convert.ToString(sv) + "[℃]";
            lblData[11].Text = "状態 = " + Convert.ToString(state);
            // The TimeOfDay text has a fractional part after '.', which is cut to leave hours,
            // minutes and seconds. With no fraction there is no '.', and the text stays whole.
            str = startTime.TimeOfDay.ToString();
            pos = str.IndexOf('.');
            if (pos > 0)
            {
                str = str.Remove(pos);   //小数点以下を削除
            }
            lblData[12].Text = "開始時刻 = " + str;
            lblData[13].Text = "開始温度 = " + Convert.ToString(CP.StartTemp) + "[℃]";
        }));
        this.EndInvoke(ar);
    }

    /// <summary>
    /// Reports the preparation setpoint while in WaitPreTemp and sv in every other state, so rows
    /// taken during the wait show the preparation setpoint.
    /// </summary>
    public float SV
    {
        get
        {
            switch (state)
            {
                case AutoTestState.Stop:
                    return this.sv;
                case AutoTestState.WaitPreTemp:
                    return this.PreSv;
                case AutoTestState.Delay1:
                    return this.sv;
                case AutoTestState.HeaterOn:
                    return this.sv;
                case AutoTestState.WaitDrop:
                    return this.sv;
                case AutoTestState.Delay2:
                    return this.sv;
                default:
                    return this.sv;
            }
        }
    }

    public float PV
    {
        get { return this.pv; }
    }

    public float R
    {
        get { return this.r; }
    }

    public float L
    {
        get { return this.l; }
    }

    public float L_
    {
        get { return this.l_; }
    }

    public float P
    {
        get { return this.p; }
    }

    public float I
    {
        get { return this.i; }
    }

    public float D
    {
        get { return this.d; }
    }

    public float P_
    {
        get { return this.p_; }
    }

    public float I_
    {
        get { return this.i_; }
    }

    public float D_
    {
        get { return this.d_; }
    }

    public DateTime StartTime
    {
        get { return startTime; }
    }

    /// <summary>
    /// Read from CP; it is 0 after LabelClear until the end of Delay1 sets it.
    /// </summary>
    public float StartTemp
    {
        get { return CP.StartTemp; }
    }

    private delegate void MyDelegate();
}
