/*
 * Edits a table of program steps and runs them as a timed temperature program. Each row holds a
 * step number, a duration, a temperature and a wait flag. Start sends the first step's temperature
 * through the SendData delegate and starts a 500 ms timer. Each tick is marshalled onto the UI
 * thread by AsyncScan. The tick moves through the Run, WaitTemp and Pause states, advances rows
 * when their time is up, blinks the current row and raises Scan with the step number and remaining
 * times. Stop resets everything. The menus edit rows, enabling only what the run state allows, and
 * load or save the table as a keyword-tagged CSV file.
 */
using System.Windows.Forms;
using System.Drawing;
using EPMon;
using System;
using System.Threading;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;
using System.Collections.Generic;

public class SettingForm : Form
{
    //親クラスからデータを取るためのデリゲートを定義する。
    //取得目的・・自動運転中断時の残り時間を取るため
    RecieveData SendData;
    /// <summary>
    /// Called with a TempState and the stop-button flag: Run when a program starts, Stop from
    /// InsideStop when it ends.
    /// </summary>
    RecieveData2 SendData2;
    /// <summary>
    /// Grid columns, as used throughout: 0 step number (grey, filled by Renumber), 1 duration text
    /// parsed by StrToTimeSpan, 2 temperature text, 3 wait-for-temperature flag.
    /// </summary>
    private SettingDataGridView SDG;
    Lag lag;
    CloseButton closeButton;
    /// <summary>
    /// Set by both Save overloads and by Read, and drawn by OnPaint above the grid.
    /// </summary>
    DateTime LastUpDateTime;

    public const int WM_COPYDATA = 0x004A;
    public const int WM_USER = 0x0405;
    public const int WM_MOUSEMOVE = 0x0200;
    public const int WM_LBUTTONDOWN = 0x0201;
    private const int WM_RBUTTONDOWN = 0x0201;
    /// <summary>
    /// Sequential layout keeps the field order the native structure expects; lpData is marshalled
    /// as a pointer to an ANSI string.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct COPYDATASTRUCT
    {
        public int dwData;
        public int cbData;
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpData;
    }
    [DllImport("user32.dll")]
    static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

    [DllImport("user32.dll")]
    static extern int GetMenuItemCount(IntPtr hMenu);

    [DllImport("user32.dll")]
    static extern bool DrawMenuBar(IntPtr hWnd);

    [DllImport("user32.dll")]
    static extern bool RemoveMenu(IntPtr hMenu, uint uPosition, uint uFlags);


    [DllImport("User32.dll")]
    public static extern int FindWindow(string lpClassName, string lpWindowName);
    [DllImport("User32.dll")]
    public static extern int SendMessage(
       int hWnd,      // handle to destination window
       int Msg,       // message
       int wParam,    // first message parameter
       ref COPYDATASTRUCT lParam // second message parameter
    );

    [DllImport("User32.dll")]
    public static extern int SendMessage(
       int hWnd,      // handle to destination window
       int Msg,       // message
       int wParam,    // first message parameter
       int lParam     // second message parameter
    );

    public delegate void ScanEventHandler(object sender, TestState state);
    public event ScanEventHandler Scan;
    private System.Windows.Forms.MenuStrip menuStrip1;
    private System.Windows.Forms.ToolStripMenuItem fileMenuItem;
    private System.Windows.Forms.ToolStripMenuItem editMenuItem;
    private System.Windows.Forms.ToolStripMenuItem openMenuItem;
    private System.Windows.Forms.ToolStripMenuItem insertCopyMenuItem;
    private System.Windows.Forms.ToolStripMenuItem insertMenuItem;
    private System.Windows.Forms.ToolStripMenuItem copyMenuItem;
    private System.Windows.Forms.ToolStripMenuItem deleteMenuItem;
    private System.Windows.Forms.ToolStripMenuItem allDeleteMenuItem;
    /// <summary>
    /// Created stopped in the constructor. Start sets a 500 ms period and InsideStop stops it
    /// again. Its callback runs on a thread-pool thread, so AsyncScan must hop to the UI thread.
    /// </summary>
    private System.Threading.Timer timer1;
    private IAsyncResult ar;

    /// <summary>
    /// Zero-based grid row of the running step. It is 0 before the first run and after every stop,
    /// so Start always begins at the first row.
    /// </summary>
    private int CurrentStepNumber;
    /// <summary>
    /// Moment the current step ends. In Run it is fixed. In WaitTemp and Pause it is pushed forward
    /// every tick, so the countdown is frozen.
    /// </summary>
    private DateTime NextTime;
    /// <summary>
    /// Default value before the first Start is treated everywhere as Stop, which enables all menus.
    /// </summary>
    private AutoOperation state;
    /// <summary>
    /// Step time left at the moment of pausing, or a new step's full time after a skip made while
    /// paused. The Pause branch of AsyncScan keeps NextTime this far ahead.
    /// </summary>
    private TimeSpan StrageRemainTime;
    private PlayStopdButton playButton = new PlayStopdButton();
    private SkipButton skipButton = new SkipButton();
    private PauseButton pauseButton = new PauseButton();
    //親クラスからデータを取るためのデリゲートを定義する。
    //取得目的・・試験が始まっているかの確認、恒温槽との接続を確認
    IsTempConnection TempConnection;
    Temp temp;

    /// <summary>
    /// Gets the current step temperature as SV and one PV sample per tick while waiting; its
    /// InLimit ends the wait.
    /// </summary>
    TempReachCheck TRC = new TempReachCheck(0, (float)0.4, 300);

    //自動制御ファイルのキーワードを制定し、ファイルのフォーマットを確認する
    string KeyWord = "SettingData";



    /// <summary>
    /// Takes callbacks to set the temperature, to start or stop the bath and to test the
    /// connection. It builds the grid, the File and Edit menus with their shortcuts and the four
    /// buttons. Skip and pause stay hidden until Start.
    /// </summary>
    public SettingForm(Lag lag, RecieveData method, RecieveData2 method2, IsTempConnection method3, ref Temp t)
    {
        SendData = method;
        SendData2 = method2;
        TempConnection = method3;
        temp = t;
        this.lag = lag;
        closeButton = new CloseButton(lag);
        this.Size = new Size(385, 600);
        this.BackColor = SystemColors.Control;
        this.Text = lag.get_string(Lag.strList.StepTable);
        this.FormBorderStyle = FormBorderStyle.Fixed3D;

        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        // Both flags default to true, so this turns off the maximize and minimize boxes.
        this.MaximizeBox = !this.MaximizeBox;
        this.MinimizeBox = !this.MinimizeBox;
        // Lets the form see keys before the grid, so the menu shortcuts work while a cell has
        // focus.
        this.KeyPreview = true;
        this.Icon = EPMon.Properties.Resources.graph;

        SDG = new SettingDataGridView(lag);
        SDG.Location = new Point(20, 60);
        this.Controls.Add(SDG);

        this.menuStrip1 = new System.Windows.Forms.MenuStrip();
        this.SuspendLayout();
        this.menuStrip1.SuspendLayout();

        this.fileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.fileMenuItem.Click += new System.EventHandler(this.fileMenuItem_Click);
        this.fileMenuItem.MouseEnter += new System.EventHandler(this.fileMenuItem_MouseEnter);
        this.fileMenuItem.MouseLeave += new System.EventHandler(this.fileMenuItem_MouseLeave);
        this.fileMenuItem.Text = lag.get_string(Lag.strList.File);
        this.menuStrip1.Items.Add(this.fileMenuItem);

        this.openMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.openMenuItem.Text = lag.get_string(Lag.strList.Open_O);
        this.openMenuItem.ShortcutKeys = Keys.O | Keys.Control;
        this.openMenuItem.ShowShortcutKeys = true;
        this.openMenuItem.Click += new System.EventHandler(this.openMenuItem_Click);
        this.fileMenuItem.DropDownItems.Add(this.openMenuItem);

        System.Windows.Forms.ToolStripMenuItem saveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        saveMenuItem.Text = lag.get_string(Lag.strList.Save_S);
        saveMenuItem.ShortcutKeys = Keys.S | Keys.Control;
        saveMenuItem.ShowShortcutKeys = true;
        saveMenuItem.Click += new System.EventHandler(this.saveMenuItem_Click);
        this.fileMenuItem.DropDownItems.Add(saveMenuItem);

        System.Windows.Forms.ToolStripMenuItem saveAsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        saveAsMenuItem.Text = lag.get_string(Lag.strList.SaveAs_N);
        saveAsMenuItem.ShortcutKeys = Keys.N | Keys.Control;
        saveAsMenuItem.ShowShortcutKeys = true;
        saveAsMenuItem.Click += new System.EventHandler(this.saveAsMenuItem_Click);
        this.fileMenuItem.DropDownItems.Add(saveAsMenuItem);

        this.fileMenuItem.DropDownItems.Add(new ToolStripSeparator());

        System.Windows.Forms.ToolStripMenuItem endMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        endMenuItem.Text = lag.get_string(Lag.strList.End_X);
        endMenuItem.ShortcutKeys = Keys.X | Keys.Control;
        endMenuItem.ShowShortcutKeys = true;
        endMenuItem.Click += new System.EventHandler(this.endMenuItem_Click);
        this.fileMenuItem.DropDownItems.Add(endMenuItem);

        this.Controls.Add(this.menuStrip1);
        this.MainMenuStrip = menuStrip1;

        this.editMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.editMenuItem.Text = lag.get_string(Lag.strList.Edit);
        this.editMenuItem.Click += new System.EventHandler(this.editMenuItem_Click);
        this.editMenuItem.MouseEnter += new System.EventHandler(this.editMenuItem_MouseEnter);
        this.editMenuItem.MouseLeave += new System.EventHandler(this.editMenuItem_MouseLeave);
        this.menuStrip1.Items.Add(this.editMenuItem);

        this.insertMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.insertMenuItem.Text = lag.get_string(Lag.strList.Insert);
        this.insertMenuItem.ShortcutKeys = Keys.I | Keys.Control;
        this.insertMenuItem.ShowShortcutKeys = true;
        this.insertMenuItem.Click += new System.EventHandler(this.insertMenuItem_Click);
        this.editMenuItem.DropDownItems.Add(this.insertMenuItem);

        this.insertCopyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.insertCopyMenuItem.Text = lag.get_string(Lag.strList.Copy_Insert);
        this.insertCopyMenuItem.ShortcutKeys = Keys.C | Keys.Control;
        this.insertCopyMenuItem.ShowShortcutKeys = true;
        this.insertCopyMenuItem.Click += new System.EventHandler(this.insertCopyMenuItem_Click);
        this.editMenuItem.DropDownItems.Add(this.insertCopyMenuItem);

        this.copyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.copyMenuItem.Text = lag.get_string(Lag.strList.Copy_Add);
        this.copyMenuItem.ShortcutKeys = Keys.Q | Keys.Control;
        this.copyMenuItem.ShowShortcutKeys = true;
        this.copyMenuItem.Click += new System.EventHandler(this.copyMenuItem_Click);
        this.editMenuItem.DropDownItems.Add(this.copyMenuItem);

        this.editMenuItem.DropDownItems.Add(new ToolStripSeparator());

        this.deleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.deleteMenuItem.Text = lag.get_string(Lag.strList.DelLine);
        this.deleteMenuItem.ShortcutKeys = Keys.D | Keys.Control;
        this.deleteMenuItem.ShowShortcutKeys = true;
        this.deleteMenuItem.Click += new System.EventHandler(this.deleteMenuItem_Click);
        this.editMenuItem.DropDownItems.Add(this.deleteMenuItem);

        this.allDeleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.allDeleteMenuItem.Text = lag.get_string(Lag.strList.DelAll);
        this.allDeleteMenuItem.ShortcutKeys = Keys.W | Keys.Control;
        this.allDeleteMenuItem.ShowShortcutKeys = true;
        this.allDeleteMenuItem.Click += new System.EventHandler(this.allDeleteMenuItem_Click);
        this.editMenuItem.DropDownItems.Add(this.allDeleteMenuItem);

        this.menuStrip1.ResumeLayout(false);
        this.menuStrip1.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

        playButton.Location = new Point(20, this.Bottom - 85);
        playButton.MouseUp += new MouseEventHandler(playButton_MouseUp);
        playButton.MouseEnter += new EventHandler(Button_MouseEnter);
        playButton.MouseLeave += new EventHandler(Button_MouseLeave);
        this.Controls.Add(playButton);

        skipButton.Location = new Point(playButton.Right + 15, this.Bottom - 85);
        skipButton.MouseUp += new MouseEventHandler(skipButton_MouseUp);
        skipButton.MouseEnter += new EventHandler(Button_MouseEnter);
        skipButton.MouseLeave += new EventHandler(Button_MouseLeave);
        skipButton.Hide();
        this.Controls.Add(skipButton);

        pauseButton.Location = new Point(skipButton.Right + 15, this.Bottom - 85);
        pauseButton.MouseUp += new MouseEventHandler(pauseButton_MouseUp);
        pauseButton.MouseEnter += new EventHandler(Button_MouseEnter);
        pauseButton.MouseLeave += new EventHandler(Button_MouseLeave);
        pauseButton.Hide();
        this.Controls.Add(pauseButton);

        closeButton.Location = new Point(pauseButton.Right + 15, this.Bottom - 85);
        closeButton.MouseUp += new MouseEventHandler(closeButton_MouseUp);
        closeButton.MouseEnter += new EventHandler(Button_MouseEnter);
        closeButton.MouseLeave += new EventHandler(Button_MouseLeave);
        this.Controls.Add(closeButton);

        // Due time and period of Timeout.Infinite create the timer without ever firing it until
        // Start calls Change.
        timer1 = new System.Threading.Timer(AsyncScan, null, Timeout.Infinite, Timeout.Infinite);
    }

    /// <summary>
    /// Runs on click and from InsideStop's PerformClick. Open is allowed only while stopped,
    /// because Read replaces every row.
    /// </summary>
    private void fileMenuItem_Click(object sender, EventArgs e)
    {
        if (state != AutoOperation.Stop)
        {
            openMenuItem.Enabled = false;
        }
        else
        {
            openMenuItem.Enabled = true;
        }
    }


    /// <summary>
    /// Refreshes the Edit items for the current selection; InsideStop and each step change call it
    /// through PerformClick. During a run, Delete all is off. Insert, copy-insert and delete are
    /// also off when every selected row lies before the running step, since those rows are already
    /// done.
    /// </summary>
    private void editMenuItem_Click(object sender, EventArgs e)
    {
        SortedSet<int> S = new SortedSet<int>();
        foreach (DataGridViewCell c in SDG.SelectedCells)
        {
            S.Add(c.RowIndex);
        }
        if (state != AutoOperation.Stop)
        {

            this.allDeleteMenuItem.Enabled = false;
            if (S.Max < CurrentStep)
            {
                this.insertMenuItem.Enabled = false;
                this.insertCopyMenuItem.Enabled = false;
                this.deleteMenuItem.Enabled = false;
            }
            else
            {
                this.insertMenuItem.Enabled = true;
                this.insertCopyMenuItem.Enabled = true;
                this.deleteMenuItem.Enabled = true;
            }
        }
        else
        {
            this.insertMenuItem.Enabled = true;
            this.insertCopyMenuItem.Enabled = true;
            this.deleteMenuItem.Enabled = true;
            this.allDeleteMenuItem.Enabled = true;
        }
    }
    /// <summary>
    /// Read shows the open dialog and loads the chosen file; Refresh repaints the last-update line.
    /// </summary>
    private void openMenuItem_Click(object sender, EventArgs e)
    {
        Read();
        this.Refresh();
    }
    private void saveMenuItem_Click(object sender, EventArgs e)
    {
        // The title equals the bare table name only until a file has been opened or saved;
        // afterwards that file, whose full path Read and Save record, is overwritten.
        if (this.Text == lag.get_string(Lag.strList.StepTable))
        {
            Save();
        }
        else
        {
            Save(BulletinBoard.FullPathName);
        }
        this.Refresh();
    }
    /// <summary>
    /// Always asks for a name, unlike Save, which reuses the open file.
    /// </summary>
    private void saveAsMenuItem_Click(object sender, EventArgs e)
    {
        Save();
        this.Refresh();
    }
    protected override void OnActivated(EventArgs e)
    {
        // The flag in BulletinBoard tells other code whether this window has focus.
        BulletinBoard.isFormActivate = true;
        base.OnActivated(e);
    }
    protected override void OnDeactivate(EventArgs e)
    {
        BulletinBoard.isFormActivate = false;
        base.OnDeactivate(e);
    }
    /// <summary>
    /// Hides instead of closing, so the table and any running program remain.
    /// </summary>
    private void endMenuItem_Click(object sender, EventArgs e)
    {
        Hide();
    }
    /// <summary>
    /// Adds one row with default values after the last selected row. With cells selected in rows 1
    /// and 3, row becomes 4. With nothing selected it stays 0, so the new row goes at the top.
    /// </summary>
    private void insertMenuItem_Click(object sender, EventArgs e)
    {
        int row = 0;
        foreach (DataGridViewCell c in SDG.SelectedCells)
        {
            if (c.RowIndex + 1 > row)
            {
                row = c.RowIndex + 1;
            }
        }
        // Inserting shifts the later rows down, so Renumber afterwards rewrites every step number.
        SDG.Rows.Insert(row, 1);
        for (int i = 0; i < SDG.Columns.Count; i++)
        {
            switch (i)
            {
                case 0:
                    SDG[i, row].Style.BackColor = Color.FromKnownColor(KnownColor.Control);
                    break;
                case 1:
                    SDG[i, row].Value = ("00:00:00");
                    break;
                case 2:
                    SDG[i, row].Value = ("25.0");
                    break;
                case 3:
                    SDG[i, row].Value = (false);
                    break;
            }
        }

        Renumber();
    }
    /// <summary>
    /// Duplicates every row that has a selected cell, keeping duration, temperature and flag;
    /// Renumber then fixes the number column.
    /// </summary>
    private void insertCopyMenuItem_Click(object sender, EventArgs e)
    {
        SortedSet<int> S = new SortedSet<int>();
        foreach (DataGridViewCell c in SDG.SelectedCells)
        {
            S.Add(c.RowIndex);
        }
        // Nothing to copy when no cell is selected or the grid is empty.
        if (S.Count == 0 || SDG.Rows.Count == 0)
        {
            return;
        }
        // Copies are inserted as one block below the last selected row, in the order of their
        // sources. Example: rows 2 and 4 selected gives copies at 5 and 6; the sources lie above
        // the block, so they do not move.
        SDG.Rows.Insert(S.Max + 1, S.Count);
        int n = S.Max;
        foreach (var i in S)
        {
            n++;
            SDG[0, n].Style.BackColor = Color.FromKnownColor(KnownColor.Control);
            SDG[1, n].Value = SDG[1, i].Value;
            SDG[2, n].Value = SDG[2, i].Value;
            SDG[3, n].Value = SDG[3, i].Value;
        }

        Renumber();
    }
    /// <summary>
    /// Appends copies of the selected rows at the end of the table in ascending source order.
    /// Example: rows 1 and 3 of five selected gives new rows 5 and 6 holding copies of 1 and 3.
    /// </summary>
    private void copyMenuItem_Click(object sender, EventArgs e)
    {
        SortedSet<int> S = new SortedSet<int>();
        foreach (DataGridViewCell c in SDG.SelectedCells)
        {
            S.Add(c.RowIndex);
        }
        if (S.Count == 0 || SDG.Rows.Count == 0)
        {
            return;
        }
        foreach (var i in S)
        {
            SDG.Rows.Add(1);
            SDG[0, SDG.Rows.Count - 1].Style.BackColor = Color.FromKnownColor(KnownColor.Control);
            SDG[1, SDG.Rows.Count - 1].Value = SDG[1, i].Value;
            SDG[2, SDG.Rows.Count - 1].Value = SDG[2, i].Value;
            SDG[3, SDG.Rows.Count - 1].Value = SDG[3, i].Value;
        }

        Renumber();
    }
    /// <summary>
    /// Removes every row that has a selected cell, then renumbers the rest.
    /// </summary>
    private void deleteMenuItem_Click(object sender, EventArgs e)
    {
        if (SDG.Rows.Count == 0)
        {
            return;
        }
        SortedSet<int> S = new SortedSet<int>();
        foreach (DataGridViewCell c in SDG.SelectedCells)
        {
            S.Add(c.RowIndex);
        }
        // Each selected row is removed once, the last first, so a removal does not shift the rows
        // still to be removed. During a run the rows up to the running step stay, so
        // CurrentStepNumber still points at it.
        foreach (int i in S.Reverse())
        {
            if (state == AutoOperation.Stop || i > CurrentStepNumber)
            {
                SDG.Rows.RemoveAt(i);
            }
        }
        Renumber();
    }
    /// <summary>
    /// Removes rows from the end one at a time until none are left; no renumbering is needed.
    /// </summary>
    private void allDeleteMenuItem_Click(object sender, EventArgs e)
    {
        while (SDG.Rows.Count != 0)
        {
            SDG.Rows.RemoveAt(SDG.Rows.Count - 1);
        }
    }
    /// <summary>
    /// Writes 1-based step numbers into column 0, so row i shows i + 1.
    /// </summary>
    private void Renumber()
    {
        for (int i = 0; i < SDG.Rows.Count; i++)
        {
            SDG[0, i].Value = (i + 1);
        }
    }


    //恒温槽インターフェイスのデリゲート
    public Temp pTemp
    {
        // Replaces the source whose PV the WaitTemp branch samples.
        set { temp = value; }
    }
    /// <summary>
    /// Begins the program at CurrentStepNumber, which InsideStop leaves at 0. An empty table only
    /// shows a message and sets the play button back to Stop.
    /// </summary>
    public void Start()
    {
        if (SDG.Rows.Count == 0)
        {
            MessageBox.Show(lag.get_string(Lag.strList.NonStep));
            playButton.State = PlayStopState.Stop;
            playButton.Refresh();
            return;
        }
        skipButton.Show();
        pauseButton.Show();
        // The first row's time is counted from now; WaitTemp keeps pushing it forward until the
        // temperature is reached.
        NextTime = DateTime.Now + StrToTimeSpan.Change(Convert.ToString(SDG[1, CurrentStepNumber].Value));
        // The running row is locked; InsideStop unlocks all rows.
        SDG.Rows[CurrentStepNumber].ReadOnly = true;
        // Column 3 true means the step's time only starts once the measured temperature is within
        // the check's limit.
        if (Convert.ToBoolean(SDG[3, CurrentStepNumber].Value))
        {
            state = AutoOperation.WaitTemp;
        }
        else
        {
            state = AutoOperation.Run;
        }

        //温度設定
        SendData(Convert.ToSingle(SDG[2, CurrentStepNumber].Value));

        SendData2(TempState.Run, false);
        // First tick after 500 ms, then every 500 ms; InsideStop disables it with Timeout.Infinite.
        timer1.Change(500, 500);
    }
    public void Stop()
    {
        InsideStop(false);
    }
    public void Stop(bool isButtonClick)
    {
        InsideStop(isButtonClick);
    }
    /// <summary>
    /// Shared by both Stop overloads. It stops the timer and the bath, resets step and state, and
    /// clears any pending skip. It then unlocks and whitens every row and restores the buttons and
    /// menu states.
    /// </summary>
    private void InsideStop(bool isButtonClick)
    {
        skipButton.Hide();
        pauseButton.Hide();
        // Stopped first, so no further tick can advance steps while the reset is in progress.
        timer1.Change(Timeout.Infinite, Timeout.Infinite);

        // isButtonClick is passed through, so the callee can tell a stop-button press from the end
        // of a program.
        SendData2(TempState.Stop, isButtonClick);
        CurrentStepNumber = 0;
        state = AutoOperation.Stop;
        // A skip still pending when the run ends must not act on the next run's first step change.
        isSkipClick = false;
        // Blocks the calling thread, the UI thread for button clicks and for the end of a program,
        // for 800 ms before the grid is reset.
        System.Threading.Thread.Sleep(800);

        // Column 0 is skipped, so the grey step numbers keep their colour while the other cells
        // lose the blink and completed-row colours.
        for (int r = 0; r < SDG.Rows.Count; r++)
        {
            for (int c = 1; c < SDG.Columns.Count; c++)
            {
                SDG[c, r].Style.BackColor = Color.White;
            }
            SDG.Rows[r].ReadOnly = false;
        }


        pauseButton.State = PauseState.Off;
        pauseButton.Refresh();
        playButton.State = PlayStopState.Stop;
        playButton.Refresh();

        // Simulated clicks rerun the enable logic now that state is Stop, turning every Edit item
        // and Open back on.
        this.editMenuItem.PerformClick();
        this.fileMenuItem.PerformClick();
    }

    //UIスレッドでの動作
    private delegate void MyDelegate();
    /// <summary>
    /// Timer callback. BeginInvoke queues the tick onto the UI thread, where the grid and state may
    /// be touched. EndInvoke then blocks this pool thread until the tick has finished.
    /// </summary>
    private void AsyncScan(object o)
    {
        ar = this.BeginInvoke
        (
            (MyDelegate)(() =>
            {
                bool isRowChanged = false;
                if (state == AutoOperation.Run)
                {
                    // In Run, a step ends once its NextTime has passed; a skip forces this by
                    // setting NextTime to now.
                    if (DateTime.Now > NextTime)
                    {
                        CurrentStepNumber += 1;
                        // Past the last row the program ends. Stop resets everything, and Scan
                        // reports step 0 with zero times. The return skips the row colouring,
                        // which has already been reset.
                        if (CurrentStepNumber >= SDG.Rows.Count)
                        {
                            Stop();
                            playButton.State = PlayStopState.Stop;
                            playButton.Refresh();
                            Scan(this, new TestState(State, 0, new TimeSpan(0, 0, 0), new TimeSpan(0, 0, 0)));
                            return;
                        }
                        // The new step's time is counted from now, not from the old NextTime, so
                        // lateness of up to one tick is not carried over.
                        NextTime = DateTime.Now + StrToTimeSpan.Change(Convert.ToString(SDG[1, CurrentStepNumber].Value));
                        // Rechecks the Edit items, because the row range that may still be edited
                        // has moved.
                        this.editMenuItem.PerformClick();
                        SendData(Convert.ToSingle(SDG[2, CurrentStepNumber].Value));
                        // A step without the flag keeps the Run state it arrived in.
                        if (Convert.ToBoolean(SDG[3, CurrentStepNumber].Value))
                        {
                            state = AutoOperation.WaitTemp;
                        }
                        isRowChanged = true;
                        // A skip made while paused leaves the new step paused with its whole
                        // duration stored. Resuming then starts it from its full time, or from
                        // WaitTemp if it has the flag.
                        if (isSkipClick)
                        {
                            if (formerState == AutoOperation.Pause)
                            {
                                state = formerState;
                            }
                            StrageRemainTime = StrToTimeSpan.Change(Convert.ToString(SDG[1, CurrentStepNumber].Value));
                            isSkipClick = false;
                        }
                    }
                }
                else if (state == AutoOperation.Pause)
                {
                    // Holds the remaining time constant while paused: with 6 minutes stored,
                    // StepRemainTime reads 6 minutes on every tick until resume.
                    NextTime = DateTime.Now + StrageRemainTime;
                }
                else if (state == AutoOperation.WaitTemp)
                {
                    // The step's time does not run while waiting. NextTime is kept a full step
                    // duration ahead, so Run starts from the complete time once the temperature is
                    // reached.
                    NextTime = DateTime.Now + StrToTimeSpan.Change(Convert.ToString(SDG[1, CurrentStepNumber].Value));
                    this.TRC.SV = Convert.ToSingle(this.SDG[2, this.CurrentStepNumber].Value);
                    this.TRC.Enqueue(this.temp.PV);
                    // When the sample sequence is within limit, the check is cleared for the next
                    // waiting step and the timed part begins.
                    if (this.TRC.InLimit)
                    {
                        this.TRC.Clear();
                        state = AutoOperation.Run;
                        NextTime = DateTime.Now + StrToTimeSpan.Change(Convert.ToString(SDG[1, CurrentStepNumber].Value));
                    }
                }

                // Raised on every tick in every state but Stop, with a 1-based step number, the
                // current step's remaining time and the whole program's remaining time.
                Scan(this, new TestState(State, CurrentStepNumber + 1, this.StepRemainTime, this.TestRemainTime));
                for (int i = 1; i < SDG.Columns.Count; i++)
                {
                    // After a step change the row just finished turns grey, using
                    // CurrentStepNumber - 1, which is at least 0 here because the step was
                    // increased. The new row is locked. Rows already finished stay locked until
                    // InsideStop.
                    if (isRowChanged)
                    {
                        SDG[i, CurrentStepNumber - 1].Style.BackColor = Color.FromKnownColor(KnownColor.Control);
                        SDG.Rows[CurrentStepNumber].ReadOnly = true;
                    }
                    else
                    {
                        // Otherwise the running row toggles between salmon and white, so it blinks
                        // with a one-second cycle at the 500 ms period.
                        if (SDG[i, CurrentStepNumber].Style.BackColor == Color.Salmon)
                        {
                            SDG[i, CurrentStepNumber].Style.BackColor = Color.White;
                        }
                        else
                        {
                            SDG[i, CurrentStepNumber].Style.BackColor = Color.Salmon;
                        }

                    }
                }
            }));
        this.EndInvoke(ar);
    }
    public AutoOperation State
    {
        get { return state; }
    }

    private void editMenuItem_MouseEnter(object sender, EventArgs e)
    {
    }
    private void editMenuItem_MouseLeave(object sender, EventArgs e)
    {
    }
    private void fileMenuItem_MouseEnter(object sender, EventArgs e)
    {
    }
    private void fileMenuItem_MouseLeave(object sender, EventArgs e)
    {
    }
    private void Button_MouseEnter(object sender, EventArgs e)
    {
    }
    private void Button_MouseLeave(object sender, EventArgs e)
    {
    }
    /// <summary>
    /// Nothing starts or stops without a bath connection. Otherwise the button toggles: Start when
    /// stopped, and Stop in any other state, including Pause.
    /// </summary>
    private void playButton_MouseUp(object sender, MouseEventArgs e)
    {
        if (!TempConnection())
        {
            MessageBox.Show(lag.get_string(Lag.strList.ExeAfterConn));
            playButton.State = PlayStopState.Stop;
            playButton.Refresh();
            return;
        }
        if (state == AutoOperation.Stop)
        {
            Start();
        }
        else
        {
            Stop();
        }
    }
    /// <summary>
    /// Ends the current step at the next tick by setting NextTime to now and forcing Run, even from
    /// WaitTemp or Pause. formerState lets the tick keep a paused program paused.
    /// </summary>
    private void skipButton_MouseUp(object sender, MouseEventArgs e)
    {
        NextTime = DateTime.Now;
        formerState = state;
        state = AutoOperation.Run;
        isSkipClick = true;
    }
    /// <summary>
    /// Toggles between Pause and the state that was active before it.
    /// </summary>
    private void pauseButton_MouseUp(object sender, MouseEventArgs e)
    {
        if (state == AutoOperation.Pause)
        {
            // Resuming goes back to WaitTemp when the step has the wait flag, so a pause during
            // waiting re-checks the temperature; a step that had reached it (paused in Run) keeps
            // running with its remaining time.
            if (Convert.ToBoolean(SDG[3, CurrentStepNumber].Value) && formerState != AutoOperation.Run)
            {
                state = AutoOperation.WaitTemp;
            }
            else
            {
                state = AutoOperation.Run;
            }

        }
        else if (state == AutoOperation.Run || state == AutoOperation.WaitTemp)
        {
            formerState = state;
            state = AutoOperation.Pause;
            // Taken before the tick freezes NextTime. From WaitTemp this is the full step time,
            // because NextTime is held that far ahead.
            StrageRemainTime = StepRemainTime;
        }
    }
    private void closeButton_MouseUp(object sender, MouseEventArgs e)
    {
        this.Hide();
    }

    /// <summary>
    /// Removes the last two items of the window's system menu once the handle exists.
    /// </summary>
    protected override void OnLoad(EventArgs e) //フォームがロードされた後に
    {
        base.OnLoad(e);

        //フォームのコントロールボックスのメニューを変更する処理
        IntPtr hSysMenu = GetSystemMenu(this.Handle, false); //フォームの「コントロールボックスのメニューのハンドル」を取得
        int n = GetMenuItemCount(hSysMenu); //コントロールボックスのメニューの項目数を取得

        if (n > 1)
        {
            // 0x00000400 makes the second argument a position instead of a command id. The last
            // item is removed first, so position n - 2 still refers to the same item for the next
            // call.
            RemoveMenu(hSysMenu, (uint)(n - 1), 0x00000400 | 0x00001000); //元々のウィンドウサイズンを復元するメニューを削除 
            RemoveMenu(hSysMenu, (uint)(n - 2), 0x00000400 | 0x00001000); //ウィンドウサイズンを変更するメニューを削除

            //コントロールボックスのメニューを更新
            DrawMenuBar(this.Handle);
        }
    }

    /// <summary>
    /// Writes the table to FileName in the form Read expects: the keyword line, the save time, then
    /// one line per row. Each row holds its cells in column order, joined by commas and ending in
    /// CRLF, including the last. FileMode.Create replaces any existing content.
    /// </summary>
    private void Save(string FileName)
    {
        string csvData = KeyWord + "\r\n";
        csvData += System.DateTime.Now.ToString() + "\r\n";
        LastUpDateTime = DateTime.Now;
        foreach (var row in SDG.Rows)
        {
            foreach (DataGridViewCell c in ((DataGridViewRow)row).Cells)
            {
                // A cell without a value (a time that was cleared) is written as an empty field.
                csvData += Convert.ToString(c.Value);
                csvData += ",";
            }
            // Drops the comma after the last cell of the row.
            csvData = csvData.Remove(csvData.Length - 1, 1);
            csvData += "\r\n";
        }
        StreamWriter sw = null;
        try
        {
            // The encoding name comes from the language table, and Read decodes with the same
            // name.
            sw = new StreamWriter(new FileStream(FileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite), Encoding.GetEncoding(lag.get_string(Lag.strList.Encode)));
            sw.Write(csvData);
        }
        catch (IOException)
        {
            System.Windows.Forms.MessageBox.Show(lag.get_string(Lag.strList.File_W_err));
        }
        finally
        {
            if (sw != null)
            {
                sw.Close();
            }
        }
        // The path is recorded here so that a later plain Save writes to the same file.
        BulletinBoard.FullPathName = FileName;
        BulletinBoard.Save(lag);
    }
    /// <summary>
    /// Asks for a file name and saves there. On Cancel nothing is written and the title stays
    /// unchanged.
    /// </summary>
    private void Save()
    {
        string fileName = "";
        SaveFileDialog sfd = new SaveFileDialog();
        sfd.FileName = lag.get_string(Lag.strList.NewFile_csv);
        sfd.InitialDirectory = PathName.PrgSettingPath;
        sfd.Filter = lag.get_string(Lag.strList.csvFile);
        sfd.Title = lag.get_string(Lag.strList.MakeName);
        sfd.RestoreDirectory = true;
        sfd.OverwritePrompt = true;
        sfd.CheckPathExists = true;
        if (sfd.ShowDialog() == DialogResult.OK)
        {
            fileName = sfd.FileName;
            // The title now differs from the bare table name, which makes saveMenuItem_Click reuse
            // the recorded path.
            this.Text = lag.get_string(Lag.strList.StepTable_) + Path.GetFileName(fileName);
            Save(fileName);
        }
    }
    /// <summary>
    /// Loads a file written by Save, replacing all rows. Line one must be the keyword and line two
    /// is parsed as the last-update time. Each following line gives the cells of one row in column
    /// order.
    /// </summary>
    public void Read(string FileName)
    {
        // An empty name or a missing file returns silently, leaving the table and title as they
        // were.
        if (FileName.Length <= 0)
        {
            return;
        }
        if (!File.Exists(FileName))
        {
            return;
        }
        StreamReader sr = null;
        string csvData = "";
        try
        {
            sr = new StreamReader(new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.GetEncoding(lag.get_string(Lag.strList.Encode)));
            csvData = sr.ReadToEnd();
        }
        catch (Exception ex)
        {
            // A file that cannot be read is reported and changes nothing.
            System.Windows.Forms.MessageBox.Show(ex.Message);
            return;
        }
        finally
        {
            if (sr != null)
            {
                sr.Close();
            }
        }
        // The keyword is taken from the first line minus one character, which assumes CRLF line
        // ends; a file without a line break has no keyword.
        int first = csvData.IndexOf("\n"); //改行コードを調べる
        string keyWord = first > 0 ? csvData.Substring(0, first - 1) : "";
        if (KeyWord != keyWord)
        {
            System.Windows.Forms.MessageBox.Show(lag.get_string(Lag.strList.NotAutoSetData));
            return;
        }
        // Drops the keyword line with its line feed, so the save time is now first.
        csvData = csvData.Remove(0, first + 1);
        // The file is taken from here on, so the title names it.
        this.Text = lag.get_string(Lag.strList.StepTable_) + Path.GetFileName(FileName);
        // The old rows are removed only after the keyword check has passed, so a wrong file keeps
        // the current table.
        if (SDG.Rows.Count != 0)
        {
            while (SDG.Rows.Count != 0)
            {
                SDG.Rows.RemoveAt(SDG.Rows.Count - 1);
            }
        }
        // Every CRLF becomes '|'. Example: "T\r\n1,00:10:00,25.0,True\r\n" becomes
        // "T|1,00:10:00,25.0,True|". ut takes "T", and the trailing '|' is removed below, leaving
        // one row line.
        csvData = csvData.Replace("\r\n", "|");
        first = csvData.IndexOf("|");
        string ut = csvData.Substring(0, first);
        csvData = csvData.Remove(0, first + 1);
        //最終行は空行なので厄除けする
        if (csvData.Length != 0)
        {
            csvData = csvData.Remove(csvData.Length - 1, 1);
        }
        else
        {
            // A program without rows is still the file that Save overwrites.
            BulletinBoard.FullPathName = FileName;
            return;
        }
        // Parsed with the current culture, which is also what DateTime.ToString used when Save
        // wrote it.
        LastUpDateTime = Convert.ToDateTime(ut);
        char[] kugiri = new char[] { '|' };
        char[] comma = new char[] { ',' };
        int i = 0;
        // Fields fill columns from 0, so the saved step number also comes back. Every value is
        // loaded as text, including the flag column.
        foreach (string csvline in csvData.Split(kugiri))
        {
            SDG.Rows.Add(1);
            foreach (string field in csvline.Split(comma))
            {
                SDG[i, SDG.Rows.Count - 1].Value = field;
                if (i == 0)
                {
                    SDG[i, SDG.Rows.Count - 1].Style.BackColor = Color.FromKnownColor(KnownColor.Control);
                }
                i += 1;
            }
            i = 0;
        }
        BulletinBoard.FullPathName = FileName;
        BulletinBoard.Save(FileName, lag);
    }

    /// <summary>
    /// Shows the open dialog; Read(FileName) does the work only on OK.
    /// </summary>
    private void Read()
    {
        List<DataGridViewRow> readRows = new List<DataGridViewRow>();
        foreach (DataGridViewRow c in SDG.Rows)
        {
            readRows.Add(c);
        }
        OpenFileDialog ofd = new OpenFileDialog();
        ofd.FileName = lag.get_string(Lag.strList.NewFile_csv);
        ofd.InitialDirectory = PathName.PrgSettingPath;
        ofd.Filter = lag.get_string(Lag.strList.csvFile);
        ofd.Title = lag.get_string(Lag.strList.SelReadFile);
        ofd.RestoreDirectory = true;
        ofd.CheckFileExists = true;
        ofd.CheckPathExists = true;
        if (ofd.ShowDialog() == DialogResult.OK)
        {
            Read(ofd.FileName);
        }
    }
    /// <summary>
    /// Set by a skip and cleared at the next step change or by InsideStop.
    /// </summary>
    private bool isSkipClick;
    /// <summary>
    /// State at the last pause or skip. It decides whether a resume returns to WaitTemp and whether
    /// a skip keeps the program paused.
    /// </summary>
    private AutoOperation formerState;

    /// <summary>
    /// Draws the last save or load time between the menu and the grid, which starts at y = 60.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        string s = lag.get_string(Lag.strList.LastDate) + LastUpDateTime.ToString();
        Font font = new Font(lag.get_string(Lag.strList.Font), 10, FontStyle.Bold);
        e.Graphics.DrawString(s, font, Brushes.SteelBlue, new PointF(120, 38));
        font.Dispose();
        base.OnPaint(e);
    }
    /// <summary>
    /// Time until NextTime, clamped at zero when the moment has passed.
    /// </summary>
    public TimeSpan StepRemainTime
    {
        get
        {
            if (NextTime - DateTime.Now > new TimeSpan(0, 0, 0))
            {
                return NextTime - DateTime.Now;
            }
            return new TimeSpan(0, 0, 0);
        }
    }
    /// <summary>
    /// The current step's remaining time plus the full durations of all later rows. Example: rows
    /// of 10, 20 and 5 minutes, step 0 with 3 minutes left, gives 20 + 5 + 3 = 28 minutes.
    /// </summary>
    public TimeSpan TestRemainTime
    {
        get
        {
            TimeSpan t = new TimeSpan();
            for (int i = CurrentStep + 1; i < SDG.Rows.Count; i++)
            {
                t += StrToTimeSpan.Change(Convert.ToString(SDG[1, i].Value));
            }
            return t + StepRemainTime;
        }
    }
    public int CurrentStep
    {
        get { return CurrentStepNumber; }
    }
    /// <summary>
    /// Lets the owner block or allow starting without touching the run state.
    /// </summary>
    public bool StartButtonEnabled
    {
        set
        {
            playButton.Enabled = value;
        }
    }
}
