/*
 * Main window of a temperature-controller monitor: lays out the graph, SV/PV/MV readouts, two
 * toggle buttons and menus, and ties them to a Temp device object, a SettingForm step program and
 * a DataStrage recorder. ComStart opens or reuses Temp, subscribes to its events and starts ds,
 * which holds Collect to add timed samples to lstData, the live series GraphPanel shares by
 * reference; comStop undoes this. Read(string) loads a saved CSV into lstDataOld for Old graph
 * mode. Device events and samples reach the UI thread through BeginInvoke. Keys pan and zoom the
 * graph; Shift+L unlocks F1 to F5.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using System.Text;
using EPMon;

/// <summary>
/// temp stays null until the first ComStart; sf receives it by ref at construction and later
/// through pTemp, and the F1 and F2 parameter form gets it by ref as well.
/// </summary>
public class MainForm : Form
{
    GraphPanel GP;
    MenuStrip menuStrip1;
    /// <summary>
    /// Live samples keyed by whole-second time. GraphPanel receives this list by ref, Collect adds
    /// to it under lockObject, and ComStart clears it at each new connection. A second sample for
    /// the same second throws ArgumentException in Add and is dropped. PeripheralOperation also
    /// gets it by ref on F5.
    /// </summary>
    SortedList<DateTime, strTemperature> lstData = new SortedList<DateTime, strTemperature>();
    /// <summary>
    /// Past data loaded by Read(string); the import menu clears it before each load, so only one
    /// file is shown at a time. Empty CSV rows become 5000 placeholder entries in it.
    /// </summary>
    SortedList<DateTime, strTemperature> lstDataOld = new SortedList<DateTime, strTemperature>();

    Label lblSV = new Label();
    Label lblPV = new Label();
    Label lblMV = new Label();
    Label lblRef = new Label();
    Label txtPV = new Label();
    Label txtMV = new Label();
    Label[] unit = new Label[2];
    /// <summary>
    /// Index 0 is the communication toggle, index 1 the operation toggle. Their State is what
    /// btnFunction_Click, WndProc and the F1/F2 keys test, while ProvideState looks at their
    /// BackColor instead.
    /// </summary>
    DesignedButton[] btnFunction = new DesignedButton[2];
    Label lblMonitor = new Label();
    GroupBox gb = new GroupBox();
    ToolStripMenuItem fileMenuItem;
    ToolStripMenuItem importMenuItem;
    ToolStripMenuItem importEndMenuItem;
    ToolStripMenuItem exportMenuItem;
    ToolStripMenuItem printMenuItem;
    ToolStripMenuItem settingMenuItem;
    ToolStripMenuItem comportMenuItem;
    ToolStripMenuItem intervalMenuItem;
    ToolStripMenuItem stepMenuItem;
    ToolStripMenuItem languageMenuItem;
    ToolStripMenuItem helpMenuItem;
    ToolStripMenuItem subhelpMenuItem;
    ToolStripMenuItem versionMenuItem;
    /// <summary>
    /// Source of every visible string and of the font name; the language it holds decides button
    /// widths and the shape of the toggle captions.
    /// </summary>
    Lag lag;
    /// <summary>
    /// Constructed with limits that ComStart replaces by the upper and lower values read from the
    /// device. It is enabled only between ComStart and comStop, and its EndEdit writes the typed
    /// value to temp.SV.
    /// </summary>
    TextBoxWithKeyBoard txtSV;
    MojiButton btnFit;
    MojiButton btnAlarm;
    SettingForm sf;
    /// <summary>
    /// Null until the first ComStart. comStop disposes it but keeps the reference, so later code
    /// tests ComState or IsOpen rather than null to tell whether a link is live.
    /// </summary>
    Temp temp;
    /// <summary>
    /// Recorder started in ComStart and stopped in comStop and on window close; it is built with
    /// Collect as its StrageMethod.
    /// </summary>
    DataStrage ds;
    ToolTip tp;
    /// <summary>
    /// Copies a block of pixels from one device context to another; both capture methods call it
    /// with SRCCOPY over the whole bitmap from origin (0,0).
    /// </summary>
    [DllImport("gdi32.dll")]
    private static extern bool BitBlt(
        IntPtr hdcDest, // コピー先Dcへのハンドル
        int nXDest, // コピー先の長方形の左上隅Xの論理X座標
        int nYDest, // コピー先の長方形の左上隅Yの論理Y座標
        int nWidth, // 幅
        int nHeight, // 高
        IntPtr hdcSrc, // コピー元のデバイスコンテキストハンドル
        int nXSrc, // コピー元の長方形の左上隅のX論理座標
        int nYSrc, // 　　　〃　　　　　　　　　　　Y　　〃
        int dwRop // ラスタオペレーションコード
        );

    [DllImport("user32.dll")]
    private static extern IntPtr GetDC(
        IntPtr hwnd // ウィンドウハンドル
        );

    /// <summary>
    /// Returns a device context obtained with GetWindowDC; CaptureActiveWindow pairs the two calls.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern IntPtr ReleaseDC(
        IntPtr hwnd, // ウィンドウのハンドル
        IntPtr hdc // デバイスコンテキストのハンドル
        );
    // ウィンドウを含む物のハンドルをえて

    [DllImport("user32.dll")]
    private static extern IntPtr GetWindowDC(
        IntPtr hwnd // ウィンドウハンドル
        );
    //　返すものはウィンドウを含んだデバイスコンテキスト

    [DllImport("user32.dll")]
    private static extern IntPtr GetForegroundWindow();
    // アクティブなウィンドウのハンドルをえて

    [DllImport("user32.dll")]
    private static extern int GetWindowRect(
        IntPtr hwnd,
        ref RECT lpRect
        );
    // ウィンドウの（相対）位置情報をえる

    const int SRCCOPY = 0xCC0020; // ビット転送モード
    /// <summary>
    /// Set by ComStart so the first Collect after a connection records at once, whatever FormerTime
    /// holds; Collect clears it.
    /// </summary>
    bool FirstTime;

    /// <summary>
    /// Time of the last alarm temp_Alarm accepted; a new alarm less than one second later is
    /// dropped without a message.
    /// </summary>
    DateTime RecieveTime;
    /// <summary>
    /// Same role for temp_ComBlackout, with a three-second window.
    /// </summary>
    DateTime RecieveTime2;

    /// <summary>
    /// EMF, cf, intForm, vf and languageForm are each created on first use and created again after
    /// they have been disposed; cf alone is shown modally.
    /// </summary>
    ExporterMainForm EMF;
    ConnectionForm cf;
    IntervalForm intForm;
    VersionForm vf;
    LanguageForm languageForm;

    /// <summary>
    /// Serialises screen captures: each ThreadMethod waits on it, so two quick print requests save
    /// one after the other.
    /// </summary>
    Mutex mtx = new Mutex();
    /// <summary>
    /// Handle of the latest BeginInvoke. Collect and temp_ComBlackout pass it to EndInvoke right
    /// after, so they wait until the queued UI work has run; temp_Alarm stores it but does not
    /// wait.
    /// </summary>
    IAsyncResult ar;
    AlarmMonitor alarmMonitor;
    AutoTunningForm AF;
    PeripheralOperation PO;
    ParameterSettingForm PSF;

    /// <summary>
    /// Builds every control in order, because later positions are read from earlier ones: gb is
    /// placed from GP, the MV row from gb, the toggles from gb and GP, and btnFit and btnAlarm from
    /// the toggles. sf and ds are made after BulletinBoard.Read has loaded the saved settings.
    /// </summary>
    public MainForm( Lag lag )
    {
        this.lag = lag;

        // Japanese gets 80 px buttons and a 900 px wide form; any other language gets 114 px and
        // 960 px, and every button on the form shares this width.
        int buttonWidth = lag.get_language() == Lag.langList.Japanese ? 80 : 114;
        int FormWidth = lag.get_language() == Lag.langList.Japanese ? 900 : 960;

        txtSV = new TextBoxWithKeyBoard( lag, 1, 99.9f, -40.0f );
        alarmMonitor = new AlarmMonitor( lag );
        PathName.MakeDirectory();

        this.StartPosition = FormStartPosition.CenterScreen;
        this.Size = new Size( FormWidth, 680 );
        this.Icon = EPMon.Properties.Resources.graph;

        // The form sees key presses before its child controls, so OnKeyDown receives the arrow,
        // keypad and F-keys.
        this.KeyPreview = true;

        // Create Main Graph
        GP = new GraphPanel( lag,ref lstData, ref lstDataOld );
        // y = 25 leaves room for the menu strip above the graph.
        GP.Location = new Point( 0, 25 );
        this.Controls.Add( GP );

        // Create Menubutton
        menuStrip1 = new MenuStrip();
        // Layout is suspended while the menus are filled and resumed with PerformLayout once every
        // item has been added.
        this.SuspendLayout();
        menuStrip1.SuspendLayout();

        // File
        fileMenuItem = new ToolStripMenuItem();
        fileMenuItem.Click += new EventHandler( fileMenuItem_Click );
        fileMenuItem.MouseEnter += new EventHandler( fileMenuItem_MouseEnter );
        fileMenuItem.Text = lag.get_string( Lag.strList.File );
        fileMenuItem.ShortcutKeys = Keys.F | Keys.Control;
        fileMenuItem.ShowShortcutKeys = true;

        menuStrip1.Items.Add( fileMenuItem );

        // ->途中データ読み込み
        importMenuItem = new ToolStripMenuItem();
        importMenuItem.Text = lag.get_string( Lag.strList.Import );
        importMenuItem.ShortcutKeys = Keys.I | Keys.Control;
        importMenuItem.ShowShortcutKeys = true;
        importMenuItem.Click += new EventHandler( importMenuItem_Click );
        importMenuItem.MouseEnter += new EventHandler( importMenuItem_MouseEnter );

        fileMenuItem.DropDownItems.Add( importMenuItem );

        // ->途中データ終了
        importEndMenuItem = new ToolStripMenuItem();
        importEndMenuItem.Text = lag.get_string( Lag.strList.EndImpDisp );
        importEndMenuItem.ShortcutKeys = Keys.R | Keys.Control;
        importEndMenuItem.ShowShortcutKeys = true;
        importEndMenuItem.Click += new EventHandler( importEndMenuItem_Click );
        importEndMenuItem.MouseEnter += new EventHandler( importEndMenuItem_MouseEnter );

        fileMenuItem.DropDownItems.Add( importEndMenuItem );

        // ->途中データ変換
        exportMenuItem = new ToolStripMenuItem();
        exportMenuItem.Text = lag.get_string( Lag.strList.Export_E );
        exportMenuItem.ShortcutKeys = Keys.E | Keys.Control;
        exportMenuItem.ShowShortcutKeys = true;
        exportMenuItem.Click += new EventHandler( exportMenuItem_Click );
        exportMenuItem.MouseEnter += new EventHandler( exportMenuItem_MouseEnter );

        fileMenuItem.DropDownItems.Add(exportMenuItem);

        // ->画面プリント
        printMenuItem = new ToolStripMenuItem();
        printMenuItem.Text = lag.get_string( Lag.strList.ScreenPrn );
        printMenuItem.ShortcutKeys = Keys.P | Keys.Control;
        printMenuItem.ShowShortcutKeys = true;
        printMenuItem.Click += new EventHandler( printMenuItem_Click );
        printMenuItem.MouseEnter += new EventHandler( printMenuItem_MouseEnter );

        fileMenuItem.DropDownItems.Add( printMenuItem );

        fileMenuItem.DropDownItems.Add( new ToolStripSeparator() );

        // ->終了
        ToolStripMenuItem endMenuItem = new ToolStripMenuItem();
        endMenuItem.Text = lag.get_string( Lag.strList.End_X );
        endMenuItem.ShortcutKeys = Keys.X | Keys.Control;
        endMenuItem.ShowShortcutKeys = true;
        endMenuItem.Click += new EventHandler( endMenuItem_Click );
        endMenuItem.MouseEnter += new EventHandler( endMenuItem_MouseEnter );

        fileMenuItem.DropDownItems.Add( endMenuItem );

        this.Controls.Add( menuStrip1 );
        this.MainMenuStrip = menuStrip1;

        // Setting
        settingMenuItem = new ToolStripMenuItem();
        settingMenuItem.Text = lag.get_string( Lag.strList.Config );
        settingMenuItem.Click += new EventHandler( settingMenuItem_Click );
        settingMenuItem.MouseEnter += new EventHandler( settingMenuItem_MouseEnter );
        settingMenuItem.ShortcutKeys = Keys.S | Keys.Control;
        settingMenuItem.ShowShortcutKeys = true;

        menuStrip1.Items.Add( settingMenuItem );

        // ->通信ポート設定
        comportMenuItem = new ToolStripMenuItem();
        comportMenuItem.Text = lag.get_string( Lag.strList.CommPort );
        comportMenuItem.ShortcutKeys = Keys.C | Keys.Control;
        comportMenuItem.ShowShortcutKeys = true;
        comportMenuItem.Click += new EventHandler( comportMenuItem_Click );
        comportMenuItem.MouseEnter += new EventHandler( comportMenuItem_MouseEnter );

        settingMenuItem.DropDownItems.Add( comportMenuItem );

        // ->データ記録間隔設定
        intervalMenuItem = new ToolStripMenuItem();
        intervalMenuItem.Text = lag.get_string( Lag.strList.RecIntrval );
        intervalMenuItem.ShortcutKeys = Keys.R | Keys.Control;
        intervalMenuItem.ShowShortcutKeys = true;
        intervalMenuItem.Click += new EventHandler( intervalMenuItem_Click );
        intervalMenuItem.MouseEnter += new EventHandler( intervalMenuItem_MouseEnter );

        settingMenuItem.DropDownItems.Add( intervalMenuItem );

        // ->ステップ設定
        stepMenuItem = new ToolStripMenuItem();
        stepMenuItem.Text = lag.get_string( Lag.strList.StepSet );
        stepMenuItem.ShortcutKeys = Keys.T | Keys.Control;
        stepMenuItem.ShowShortcutKeys = true;
        stepMenuItem.Click += new EventHandler( stepMenuItem_Click );
        stepMenuItem.MouseEnter += new EventHandler( stepMenuItem_MouseEnter );

        settingMenuItem.DropDownItems.Add( stepMenuItem );

        // ->言語設定
        languageMenuItem = new ToolStripMenuItem();
        languageMenuItem.Text = lag.get_string( Lag.strList.Language );
        languageMenuItem.Click += new EventHandler( languageMenuItem_Click );

        settingMenuItem.DropDownItems.Add( languageMenuItem );

        // Help
        helpMenuItem = new ToolStripMenuItem();
        helpMenuItem.Text = lag.get_string( Lag.strList.Help_H );
        helpMenuItem.Click += new EventHandler( helpMenuItem_Click );
        helpMenuItem.ShortcutKeys = Keys.H | Keys.Control;
        helpMenuItem.ShowShortcutKeys = true;

        menuStrip1.Items.Add( helpMenuItem );

        // ->ヘルプ
        subhelpMenuItem = new ToolStripMenuItem();
        subhelpMenuItem.Text = lag.get_string( Lag.strList.Help_L );
        subhelpMenuItem.ShortcutKeys = Keys.L | Keys.Control;
        subhelpMenuItem.ShowShortcutKeys = true;
        subhelpMenuItem.Click += new EventHandler( subhelpMenuItem_Click );
        subhelpMenuItem.MouseEnter += new EventHandler( subhelpMenuItem_MouseEnter );

        helpMenuItem.DropDownItems.Add( subhelpMenuItem );

        // ->バージョン
        versionMenuItem = new ToolStripMenuItem();
        versionMenuItem.Text = lag.get_string( Lag.strList.Version  );
        versionMenuItem.ShortcutKeys = Keys.V | Keys.Control;
        versionMenuItem.ShowShortcutKeys = true;
        versionMenuItem.Click += new EventHandler( versionMenuItem_Click );
        versionMenuItem.MouseEnter += new EventHandler( versionMenuItem_MouseEnter );

        helpMenuItem.DropDownItems.Add( versionMenuItem );

        menuStrip1.ResumeLayout( false );
        menuStrip1.PerformLayout();
        this.ResumeLayout( false );
        this.PerformLayout();

        // 備考
        gb.Size = new Size( 170, 100 );
        // 3 px right of the graph and 30 px below its top; lblMV, the toggles and btnFit/btnAlarm
        // are placed from gb's bounds.
        gb.Location = new Point( GP.Right + 3, GP.Top + 30 );
        gb.Text = lag.get_string( Lag.strList.Temp );
        gb.Paint += new PaintEventHandler( gb_Paint );
        this.Controls.Add(gb);

        lblSV.Size = new Size( 65, 30 );
        lblSV.Location = new Point( 3, 15 );
        lblSV.Font = new Font( lag.get_string( Lag.strList.Font ), 12, FontStyle.Bold );
        lblSV.TextAlign = ContentAlignment.MiddleLeft;
        lblSV.Text = lag.get_string( Lag.strList.SetVal );
        gb.Controls.Add( lblSV );

        lblPV.Size = new Size( 65, 30 );
        lblPV.Location = new Point( 3, lblSV.Bottom + 10 );
        lblPV.Font = new Font( lag.get_string( Lag.strList.Font ), 12, FontStyle.Bold );
        lblPV.TextAlign = ContentAlignment.MiddleLeft;
        lblPV.Text = lag.get_string( Lag.strList.MesVal );
        gb.Controls.Add( lblPV );

        // Stays disabled until ComStart, so no SV can be typed while there is no device link.
        txtSV.Size = new Size( 70, 30 );
        txtSV.Location = new Point( lblSV.Right + 3, lblSV.Top );
        txtSV.Enabled = false;
        txtSV.BeginEdit += new TextBoxWithKeyBoard.BeginEditEventHandler(txtSV_BeginEdit);
        txtSV.EndEdit += new TextBoxWithKeyBoard.EndEditEventHandler(txtSV_EndEdit);
        gb.Controls.Add( txtSV );

        txtPV.Size = new Size( 70, 30 );
        txtPV.Location = new Point( lblPV.Right + 3, lblPV.Top );
        txtPV.Font = new Font( lag.get_string( Lag.strList.Font ), 13, FontStyle.Bold );
        txtPV.TextAlign = ContentAlignment.MiddleRight;
        txtPV.BorderStyle = BorderStyle.Fixed3D;
        gb.Controls.Add( txtPV );

        lblMV.Size = new Size( 65, 30 );
        // Placed on the form, not inside gb, 20 px under the group box, with its left edge at
        // gb.Left + 3.
        lblMV.Location = new Point( gb.Left + 3, gb.Bottom + 20 );
        lblMV.Font = new Font(lag.get_string(Lag.strList.Font), 12, FontStyle.Bold);
        lblMV.TextAlign = ContentAlignment.MiddleLeft;
        lblMV.Text = lag.get_string( Lag.strList.ManipVal );
        this.Controls.Add( lblMV );

        // The MV row (lblMV, txtMV, lblRef) is shown only when BulletinBoard.ShowMV is true; F3
        // flips the flag and the three controls together.
        if (BulletinBoard.ShowMV == false)
        {
            lblMV.Hide();
        }

        txtMV.Size = new Size( 70, 30 );
        txtMV.Location = new Point( lblMV.Right + 3, lblMV.Top );
        txtMV.Font = new Font( lag.get_string( Lag.strList.Font ), 13, FontStyle.Bold );
        txtMV.TextAlign = ContentAlignment.MiddleRight;
        txtMV.BorderStyle = BorderStyle.Fixed3D;
        this.Controls.Add( txtMV );

        if (BulletinBoard.ShowMV == false)
        {
            txtMV.Hide();
        }

        lblRef.Size = new Size( 165, 30 );
        lblRef.Location = new Point( lblMV.Left, lblMV.Bottom + 15 );
        lblRef.Font = new Font(lag.get_string( Lag.strList.Font ), 10, FontStyle.Bold);
        lblRef.TextAlign = ContentAlignment.MiddleLeft;
        this.Controls.Add( lblRef );

        if (BulletinBoard.ShowMV == false)
        {
            lblRef.Hide();
        }

        // Communication Control Button
        btnFunction[0] = new DesignedButton( lag, CommunicationButtonName() );

        // Temperature Control Button
        btnFunction[1] = new DesignedButton( lag, OperationButtonName() );

        // Toggles sit side by side, 3 px apart. With width 80: button 0 at x = GP.Right + 3,
        // button 1 at GP.Right + 3 + 83 = GP.Right + 86; both at y = gb.Bottom + 135. Each caption
        // string holds the Off and On texts separated by a comma.
        for (int i = 0; i < btnFunction.Length; i++)
        {
            btnFunction[i].Size = new Size(buttonWidth,30);
            btnFunction[i].Location = new Point( GP.Right + 3 + ( 3 + btnFunction[i].Width ) * i, gb.Bottom + 135 );
            btnFunction[i].Click += new EventHandler(btnFunction_Click);
            btnFunction[i].MouseEnter += new EventHandler( btnFunction_MouseEnter );
            this.Controls.Add( btnFunction[i] );
        }

        // close button
        btnFunction[1].Enabled = false;
        // The operation toggle stays disabled until ComStart succeeds; both toggles begin in the
        // Off state.
        btnFunction[0].State = enumButtonState.Off;
        btnFunction[1].State = enumButtonState.Off;

        // Automatic set scale button
        btnFit = new MojiButton(lag, lag.get_string(Lag.strList.AutoScale));
        btnFit.Size = new Size(buttonWidth, 30);
        btnFit.Location = new Point( btnFunction[0].Left, btnFunction[0].Bottom + 5 );
        btnFit.Click += new EventHandler( btnFit_Click);
        btnFit.MouseEnter += new EventHandler( btnFit_MouseEnter);
        this.Controls.Add( btnFit );

        // Alarm History button
        btnAlarm = new MojiButton(lag, lag.get_string(Lag.strList.AlarmHis));
        btnAlarm.Size = new Size( buttonWidth, 30 );
        btnAlarm.Location = new Point( btnFunction[1].Left, btnFunction[0].Bottom + 5 );
        btnAlarm.Click += new EventHandler( btnAlarm_Click);
        btnAlarm.MouseEnter += new EventHandler( btnAlarm_MouseEnter);
        this.Controls.Add( btnAlarm );

        // Loads saved settings before sf.Read uses BulletinBoard.FullPathName and before the
        // recorder is made.
        BulletinBoard.Read( lag );

        // temperature setting form
        RecieveData receiveData = new RecieveData( RecieveProgramData );
        // Three callbacks let SettingForm drive the device through this form: RecieveProgramData
        // writes an SV, RecieveProgramData2 starts or stops control, and IsConnect reports whether
        // communication is running.
        RecieveData2 receiveData2 = new RecieveData2(RecieveProgramData2);
        IsTempConnection check = new IsTempConnection( IsConnect );
        // temp is still null at this point; ComStart later hands the live object over through
        // sf.pTemp.
        sf = new SettingForm( lag, receiveData, receiveData2, check, ref temp );
        sf.Scan += new SettingForm.ScanEventHandler( sf_Scan );
        sf.Read( BulletinBoard.FullPathName );
        // sf is created once and kept hidden; the step menu shows it again, and btnFunction_Click,
        // comStop and temp_Alarm query its State.
        sf.Hide();

        // 通信クラスの接続先が決まってない為、後でイベント定義
        StrageMethod SM = new StrageMethod( Collect );
        // ds is handed Collect as its StrageMethod; Collect reads temp, so ds is only started once
        // ComStart has a working Temp.
        ds = new DataStrage( lag, SM );

        // Monitor
        Monitor monitor = new Monitor( lag, ref sf );
        // Fixed position, independent of the language-dependent form width.
        monitor.Location = new Point( 713, 365 );
        this.Controls.Add( monitor );

        alarmMonitor.Hide();
        alarmMonitor.Deactivate += new EventHandler( alarmMonitor_Deactivate );

        // Main Form
        DelegateProvideStatus DPS = new DelegateProvideStatus(ProvideState);
        pnlStatus = new MainFormUnderMonitor( lag, DPS );
        pnlStatus.BorderStyle = BorderStyle.Fixed3D;
        pnlStatus.Size = new Size(this.Width - 10, 25 );
        pnlStatus.Location = new Point( 0, this.Bottom - pnlStatus.Height - 40 );

        this.Controls.Add( pnlStatus );

        this.Load += new EventHandler( MainForm_Load );
    }

    /// <summary>
    /// Caption of the Communication button in lag's language, as "Off,On".
    /// </summary>
    private string CommunicationButtonName()
    {
        String btnName;

        // Japanese builds each half from a noun plus start or stop, e.g. Communication+start, then
        // Communication+stop; other languages use the separate Connection and DisConnection
        // strings. The comma splits the Off caption from the On caption.
        if (lag.get_language() == Lag.langList.Japanese)
        {
            btnName = lag.get_string(Lag.strList.Communication);
            btnName += lag.get_string(Lag.strList.start);
            btnName += ",";
            btnName += lag.get_string(Lag.strList.Communication);
            btnName += lag.get_string(Lag.strList.stop);
        }
        else
        {
            btnName = lag.get_string(Lag.strList.Connection);
            btnName += ",";
            btnName += lag.get_string(Lag.strList.DisConnection);
        }
        return btnName;
    }

    /// <summary>
    /// Caption of the Operation button in lag's language, as "Off,On".
    /// </summary>
    private string OperationButtonName()
    {
        String btnName;
        
        if (lag.get_language() == Lag.langList.Japanese)
        {
            btnName = lag.get_string(Lag.strList.Operation);
            btnName += lag.get_string(Lag.strList.start);
            btnName += ",";
            btnName += lag.get_string(Lag.strList.Operation);
            btnName += lag.get_string(Lag.strList.stop);
        }
            
        else
        {
            // The English Off caption uses Stop, a different entry from the lowercase stop used in
            // the Japanese branch.
            btnName = lag.get_string(Lag.strList.Operation);
            btnName += ",";
            btnName += lag.get_string(Lag.strList.Stop);
        }
        return btnName;
    }

    private void MainForm_Load( object sender, EventArgs e )
    {
        // Saves BulletinBoard settings when the application exits; WndProc also saves them on
        // close while communication is on, so they can be written twice.
        Application.ApplicationExit += new EventHandler( Application_ApplicationExit );
    }

    /// <summary>
    /// Intercepts WM_CLOSE before the base procedure runs, so recording and the device are shut
    /// down whether the title bar or the End menu's Close started it. base.WndProc is still called
    /// for every message, including WM_CLOSE, so the close itself proceeds.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
        const int WM_CLOSE = 0x10; // ウィンドウを閉じる通知
        if (m.Msg == WM_CLOSE)
        {
            // 通信中の場合は中断モードで終了する
            if (btnFunction[0].State == enumButtonState.On)
            {
                GP.ShowEndMessage();
                ds.Stop();
                BulletinBoard.Save(lag);

                // Blocks the UI thread for three seconds after ds.Stop and the settings save,
                // before the device is shut down.
                Thread.Sleep(3000);
            }

            // 温調システムが起動中の場合は、シャットダウン
            if (temp != null)
            {
                // Only a device still reporting Run is stopped and closed; one already stopped by
                // comStop is left as is.
                if (temp.ComState == enumComState.Run)
                {
                    temp.ComStop();
                    temp.Close();
                }
            }
        }

        // 親ウィンドウのプロシージャを実行する
        base.WndProc(ref m);
    }
    private void Application_ApplicationExit(object sender, EventArgs e)
    {
        BulletinBoard.Save( lag );
    }
    MainFormUnderMonitor pnlStatus;

    #region Mainformの状態提供。下部モニター用
    /// <summary>
    /// Reads the two toggles' colours: both LightSalmon gives Run/Run, only the communication
    /// toggle gives Run/Stop, anything else gives Stop/Stop. The operation toggle's colour is
    /// ignored when the communication toggle is not LightSalmon.
    /// </summary>
    MonitorInfomation ProvideState()
    {
        MonitorInfomation mon_temp = new MonitorInfomation();

        if (btnFunction[0].BackColor == Color.LightSalmon)      //これ色で判断してますね。危険
        {
            if (btnFunction[1].BackColor == Color.LightSalmon)
            {
                mon_temp.comState = enumComState.Run;
                mon_temp.tempState = TempState.Run;
            }
            else
            {
                mon_temp.comState = enumComState.Run;
                mon_temp.tempState = TempState.Stop;
            }
        }
        else
        {
            mon_temp.comState = enumComState.Stop;
            mon_temp.tempState = TempState.Stop;
        }

        return mon_temp;
    }
    #endregion

    /// <summary>
    /// Button 0 toggles the link from its State. Button 1 is enabled only by ComStart, so temp
    /// exists here; a stopped device is started and a running one stopped, except that while a step
    /// program runs or waits for temperature the click stops only the program via sf.Stop(true) and
    /// returns. Any other TempState does nothing.
    /// </summary>
    private void btnFunction_Click(object sender, EventArgs e)
    {
        if (sender.Equals(btnFunction[0]))
        {
            if (btnFunction[0].State == enumButtonState.Off)
            {
                ComStart();
            }
            else
            {
                comStop();
            }
        }
        else
        {
            // params.dat の許容上下限範囲を超えて動作しないこと。
            if (temp.State == TempState.Stop)
            {
                temp.Start();
            }
            else if (temp.State == TempState.Run)
            {
                if (sf != null)
                {
                    if (sf.State == AutoOperation.Run || sf.State == AutoOperation.WaitTemp)
                    {
                        sf.Stop(true);
                        return;
                    }
                }
                temp.Stop();
            }
        }
    }

    /// <summary>
    /// Opens the device or reuses an open Temp, and on success resets the live graph, reads the
    /// current state and SV/PV, sets the SV box limits, starts device polling and the recorder, and
    /// marks the toggle On. On failure the toggle stays Off and the new Temp is released.
    /// </summary>
    private void ComStart()
    {
        bool success;

        if (temp == null || !temp.IsOpen)
        {
            // The constructor reports success through its out parameter; everything below branches
            // on it.
            temp = new Temp(lag, out success);
        }
        else
        {
            success = true;
        }

        if (success)
        {
            sf.pTemp = temp;
            temp.Alarm += new Temp.AlarmEventHandler(temp_Alarm);
            temp.ComBlackout += new Temp.CommunicationBlackoutEventHandler(temp_ComBlackout);
            FirstTime = true;

            // The previous session's samples are dropped before ds.Start, so the live graph begins
            // empty for each connection.
            lstData.Clear();
            strTemperature.Clear( GraphMode.New );

            // Block Number と Model Name取得
            BulletinBoard.ModelName = temp.ModelName;

            // Temp ボタン on
            btnFunction[1].Enabled = true;
            // ScanState runs before temp.State is read, so CtrlStartTime is set only when the
            // device is already running at connect time.
            temp.ScanState();   // 現在の状態を取得

            if(temp.State == TempState.Run)
            {
                BulletinBoard.CtrlStartTime = DateTime.Now;    
            }

            txtSV.Enabled = true;
            temp.Interval = 1;
            temp.ComStart();
            ds.Start();
            txtPV.Text = string.Format( "{0:0.0}", temp.PV );
            txtSV.Text = string.Format("{0:0.0}", temp.SV);

            // Two device values, each addressed by a number, a two-byte code and
            // enumEquipment.NCB, are converted to float and become txtSV's HiLimit and LowLimit.
            float Control_max = Convert.ToSingle(temp[ 83, new byte[] { Convert.ToByte('B'), Convert.ToByte('2') }, enumEquipment.NCB ]);
            float Control_min = Convert.ToSingle(temp[ 84, new byte[] { Convert.ToByte('B'), Convert.ToByte('0') }, enumEquipment.NCB ]);

            txtSV.HiLimit = Control_max;
            txtSV.LowLimit = Control_min;

            this.Text = temp.ModelName + lag.get_string(Lag.strList.RealTimeMes);
            GP.Mode = GraphMode.New;

            // Communication Start Time
            BulletinBoard.ComStartTime = DateTime.Now;

            // Set last, after every step above, so the toggle shows On only once the link and
            // recorder are running.
            btnFunction[0].State = enumButtonState.On;
        }
        else
        {
            btnFunction[0].State = enumButtonState.Off;
            temp.Dispose();
            temp.Close();
        }
    }

    /// <summary>
    /// Order: ds is stopped first, since Collect reads temp, then any step program that is running
    /// or waiting for temperature, then the device link; the UI then returns to its disconnected
    /// state with SV editing and the operation toggle disabled.
    /// </summary>
    private void comStop()
    {
        ds.Stop();
        if (sf != null)
        {
            if (sf.State == AutoOperation.Run || sf.State == AutoOperation.WaitTemp)
            {
                // Stop() without argument here, unlike the Stop(true) used by the operation
                // toggle.
                sf.Stop();
            }
        }
        
        // temp is disposed but not set to null; IsConnect reads its Stop state afterwards.
        // ComStart builds a new Temp only when IsOpen is false.
        if (temp != null)
        {
                temp.ComStop();
                temp.Dispose();
        }

        btnFunction[0].State = enumButtonState.Off;
        txtSV.Enabled = false;
        btnFunction[1].Enabled = false;
    }

    // 参考 button　にしてmouse が中にある場合
    private void btnFunction_MouseEnter(object sender, EventArgs e)
    {
        // One ToolTip is shared by all MouseEnter handlers and created by whichever runs first;
        // each handler resets the same delays before setting its own text.
        if (tp == null)
        {
            tp = new ToolTip();
        }

        tp.InitialDelay = 500;
        tp.ReshowDelay = 3000;
        tp.ShowAlways = true;
        if (sender.Equals(btnFunction[0]))
        {
            tp.SetToolTip(btnFunction[0], lag.get_string(Lag.strList.StartStopComm));
        }
        
        else
        {
            tp.SetToolTip(btnFunction[1], lag.get_string(Lag.strList.StartStopTempCtrl));
        }
            
    }

    // 警報発生イベント
    private void temp_Alarm(AlarmState state, AlarmSetReset val)
    {
        // Throttle: an alarm less than one second after the last accepted one is dropped. E.g.
        // accepted at 10:00:00.2, a later one at 10:00:00.9 is dropped and one at 10:00:01.3 is
        // accepted. This includes a Reset arriving within a second of its Set.
        if (DateTime.Now < (RecieveTime + new TimeSpan(0, 0, 1)))
        {
            return;
        }

        RecieveTime = DateTime.Now;

        // The handler may be raised from a non-UI thread, so the work is marshalled with
        // BeginInvoke. It is not waited for: Temp raises Alarm while it holds its lock, and the UI
        // may need that lock to stop the step program (sf.Stop sends Stop to the device).
        ar = this.BeginInvoke(
            new MyDelegate(
                () =>
                {
                    if (sf != null )
                    {
                        // A running step program is stopped, also while it waits for the
                        // temperature, as in btnFunction_Click and comStop.
                        if( sf.State == AutoOperation.Run || sf.State == AutoOperation.WaitTemp )
                        {
                            sf.Stop();
                        }
                    }

                    string star = lag.get_string(Lag.strList.star);
                    string Temp_control_limit_over = lag.get_string(Lag.strList.TempCtrlLmt);
                    string UncontrollableTemp = lag.get_string(Lag.strList.Uncontrollable);
                    string DoorSensorI_on = lag.get_string(Lag.strList.Door);
                    string Blackout = lag.get_string(Lag.strList.Blackout);
                    string LowW_level = lag.get_string(Lag.strList.LowW_level);
                    string CompOver = lag.get_string(Lag.strList.CompOver);
                    string HeaterDisconnection = lag.get_string(Lag.strList.HeaterDiscnn);
                    string TempSensErr = lag.get_string(Lag.strList.TempSensErr);
                    string OverheatSafeFuncWorked = lag.get_string(Lag.strList.OverheatSafe);
                    string PeltierErr = lag.get_string(Lag.strList.PeltierErr);
                    string AlmOccur = lag.get_string(Lag.strList.AlmOccur);
                    string AlmRecv = lag.get_string(Lag.strList.AlmRecv);
                    string Occurred = lag.get_string(Lag.strList.Occurred);
                    string Recover = lag.get_string(Lag.strList.Recover);
                    string Worked = lag.get_string(Lag.strList.Worked);

                    // "???" marks an unlisted AlarmState; the default case keeps it, and no
                    // message is written for it.
                    string alarm = "???";
                    string value;

                    switch (state)
                    {
                        // Ten AlarmState values are handled. Each turns btnAlarm LightSalmon only
                        // on Set; a Reset writes the recovery word but leaves the colour. A_0,
                        // A_1, A_2, A_4 and A_5 use the AlmOccur/AlmRecv pair.
                        case AlarmState.A_0:
                            if (val == AlarmSetReset.Set)
                            {
                                btnAlarm.BackColor = Color.LightSalmon;
                                value = AlmOccur;
                            }
                            else
                            {
                                value = AlmRecv;
                            }
                            alarm = Temp_control_limit_over;
                            break;

                        case AlarmState.A_1:
                            if (val == AlarmSetReset.Set)
                            {
                                btnAlarm.BackColor = Color.LightSalmon;
                                value = AlmOccur;
                            }
                            else
                            {
                                value = AlmRecv;
                            }
                            alarm = UncontrollableTemp;
                            break;

                        case AlarmState.A_2:
                            if (val == AlarmSetReset.Set)
                            {
                                btnAlarm.BackColor = Color.LightSalmon;
                                value = AlmOccur;
                            }
                            else
                            {
                                value = AlmRecv;
                            }
                            alarm = DoorSensorI_on;
                            break;

                        case AlarmState.A_5:
                            if (val == AlarmSetReset.Set)
                            {
                                btnAlarm.BackColor = Color.LightSalmon;
                                value = AlmOccur;
                            }
                            else
                            {
                                value = AlmRecv;
                            }
                            alarm = LowW_level;
                            break;

                        // A_14, F_0, F_1 and F_12 use the Occurred/Recover pair; F_7 uses Worked
                        // on Set and Recover on Reset.
                        case AlarmState.A_14:
                            if (val == AlarmSetReset.Set)
                            {
                                btnAlarm.BackColor = Color.LightSalmon;
                                value = Occurred;
                            }
                            else
                            {
                                value = Recover;
                            }
                            alarm = CompOver;
                            break;

                        case AlarmState.F_0:
                            if (val == AlarmSetReset.Set)
                            {
                                btnAlarm.BackColor = Color.LightSalmon;
                                value = Occurred;
                            }
                            else
                            {
                                value = Recover;
                            }
                            alarm = HeaterDisconnection;
                            break;

                        case AlarmState.F_1:
                            if (val == AlarmSetReset.Set)
                            {
                                btnAlarm.BackColor = Color.LightSalmon;
                                value = Occurred;
                            }
                            else
                            {
                                value = Recover;
                            }
                            alarm = TempSensErr;
                            break;

                        case AlarmState.F_7:
                            if (val == AlarmSetReset.Set)
                            {
                                btnAlarm.BackColor = Color.LightSalmon;
                                value = Worked;
                            }
                            else
                            {
                                value = Recover;
                            }
                            alarm = OverheatSafeFuncWorked;
                            break;

                        case AlarmState.F_12:
                            if (val == AlarmSetReset.Set)
                            {
                                btnAlarm.BackColor = Color.LightSalmon;
                                value = Occurred;
                            }
                            else
                            {
                                value = Recover;
                            }
                            alarm = PeltierErr;
                            break;

                        case AlarmState.A_4:
                            if (val == AlarmSetReset.Set)
                            {
                                btnAlarm.BackColor = Color.LightSalmon;
                                value = AlmOccur;
                            }
                            else
                            {
                                value = AlmRecv;
                            }
                            alarm = Blackout;
                            break;
                        default:
                            alarm = "???";
                            value = "???";
                            break;
                    }

                    if (alarm != "???")
                    {
                        // Message is assigned twice: first the star mark and current time ending
                        // in CRLF, then the alarm name followed by its state word, e.g. the
                        // heater-disconnection text plus the Occurred text.
                        alarmMonitor.Message = star + System.DateTime.Now.ToString() + "\r\n";
                        alarmMonitor.Message = alarm + value;
                    }
                }
            )
        );
    }

    // 通信ブラックアウト時のイベント呼び出し
    void temp_ComBlackout(enumComState state)
    {
        // Blackouts within three seconds of the last accepted one are ignored, so repeated reports
        // run comStop once. E.g. accepted at 10:00:00, reports until 10:00:02.9 are dropped.
        if (DateTime.Now < (RecieveTime2 + new TimeSpan(0, 0, 3)))
        {
            return;
        }
        RecieveTime2 = DateTime.Now;

        // On the UI thread: disconnect as the toggle would, mark btnAlarm, and write a timestamped
        // communication-error message. EndInvoke below makes the caller wait until this has run.
        ar = this.BeginInvoke(
            new MyDelegate(
                () =>
                {
                    comStop();
                    btnAlarm.BackColor = Color.LightSalmon;

                    string star = lag.get_string(Lag.strList.star);
                    string lblError = lag.get_string(Lag.strList.CommunicationErr);

                    alarmMonitor.Message = star + System.DateTime.Now.ToString() + "\r\n";
                    alarmMonitor.Message = lblError;
                }
            )
        );
        this.EndInvoke( ar );
    }

    void alarmMonitor_Deactivate(object sender, EventArgs e)
    {
        // The alarm window's Deactivate resets btnAlarm to grey only when alarmMonitor.Exist is
        // false; otherwise the salmon mark stays.
        if (!alarmMonitor.Exist)
        {
            btnAlarm.BackColor = Color.LightGray;
        }
    }

    /// <summary>
    /// NumPad5 triggers the same handler through PerformClick.
    /// </summary>
    private void btnFit_Click( object sender, EventArgs e)
    {
        GP.AutoScale();
    }

    private void btnFit_MouseEnter( object sender, EventArgs e )
    {
        if (tp == null)
        {
            tp = new ToolTip();
        }

        tp.InitialDelay = 500;
        tp.ReshowDelay = 3000;
        tp.ShowAlways = true;

        // The tooltip text is two strings joined without a separator; btnAlarm's tooltip uses the
        // same pattern.
        String st = lag.get_string( Lag.strList.AutoScaling1 ) + lag.get_string( Lag.strList.AutoScaling2 );
        tp.SetToolTip( btnFit, st );
    }

    private void btnAlarm_MouseEnter( object sender, EventArgs e )
    {
        if (tp == null)
        {
            tp = new ToolTip();
        }

        tp.InitialDelay = 500;
        tp.ReshowDelay = 3000;
        tp.ShowAlways = true;

        String st = lag.get_string( Lag.strList.DisAlmHis ) + lag.get_string( Lag.strList.RedDisp );
        tp.SetToolTip( btnAlarm, st );
    }

    private void btnAlarm_Click( object sender, EventArgs e )
    {
        alarmMonitor.Show();
    }

    /// <summary>
    /// This and the other empty handlers do nothing; the drop-down items and shortcut keys carry
    /// the actions.
    /// </summary>
    private void fileMenuItem_Click(object sender, EventArgs e)
    {

    }

    private void fileMenuItem_MouseEnter(object sender, EventArgs e)
    {

    }

    private void importMenuItem_Click(object sender, EventArgs e)
    {
        Read();
    }

    /// <summary>
    /// Opens a file dialog starting in the historical-data folder; only on OK is the graph switched
    /// to Old mode and the past series cleared before loading, so Cancel leaves the current view
    /// untouched.
    /// </summary>
    private void Read()
    {
        var ofd = new OpenFileDialog();
        ofd.FileName = "";
        ofd.InitialDirectory = PathName.HistoricalData;
        ofd.Filter = "CSV Files(*.csv)|*.csv|All Files(*.*)|*.*";
        ofd.Title = lag.get_string(Lag.strList.SelReadFile);
        ofd.RestoreDirectory = true;
        ofd.CheckFileExists = true;
        ofd.CheckPathExists = true;

        if (ofd.ShowDialog() == DialogResult.OK)
        {
            GP.Mode = GraphMode.Old;
            lstDataOld.Clear();
            strTemperature.Clear( GraphMode.Old );
            Read( ofd.FileName );
        }
    }

    /// <summary>
    /// Parses a saved CSV into lstDataOld: checks the name, reads the whole file, takes the title
    /// from the first line, cuts off the header, then turns each row into a strTemperature keyed by
    /// its date. An empty name or missing file returns with nothing loaded.
    /// </summary>
    public void Read( string FileName )
    {
        /* エラーチェック */
        if (FileName.Length <= 0)
        {
            return;
        }

        if (System.IO.File.Exists(FileName) == false)
        {
            return;
        }

        /* ファイルを読み込む
        */
        StreamReader sr = null;
        string buf = "";
        try
        {
            // FileShare.ReadWrite lets the file be opened while another writer still has it open.
            // The encoding name comes from lag. A read error is swallowed and leaves buf empty,
            // which the header step below turns into an early return.
            sr = new StreamReader(new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite),
                                   Encoding.GetEncoding( lag.get_string( Lag.strList.Encode ) ) );
            buf = sr.ReadToEnd();
        }
        catch
        {
        }
        finally
        {
            if (sr != null)
            {
                sr.Close();
            }
        }

        // The header wording decides which language's column names are searched for below; a file
        // without the Japanese date word is treated as English.
        Lag.langList from_lag;
        /* １行目の日付と記録間隔、測定温度部分を抜粋( 読み込んだファイルの言語で場合分けして判定 )
         */
        if (buf.IndexOf("日付") != -1)
        {
            from_lag = Lag.langList.Japanese;
        }
        else
        {
            from_lag = Lag.langList.English;
        }

        try
        {
            // Title: the first line's text after its first comma. E.g. a first line "Date,Model A"
            // yields "Model A" + DipPastData + "_" + file name. A buffer with no CRLF makes
            // Substring throw, caught below.
            int x = buf.IndexOf("\r\n");
            String sub = buf.Substring(0, x);

            x = sub.IndexOf(",");
            sub = sub.Remove(0, x + 1);
            this.Text = sub + lag.get_string(Lag.strList.DipPastData) + "_" + Path.GetFileName(FileName);

            /* ２行目以降を制御周期気に分割する
             */
            String n = lag.get_string(from_lag, Lag.strList.SolValv);
            // Data starts after the header's last column name. If SolValv's name is found, the
            // name and the following CRLF (2 chars) are cut; otherwise the cut ends right after
            // the Alarm column name.
            x = buf.IndexOf(n);

            if (x > 0)
            {
                buf = buf.Remove(0, x + n.Length + 2);
            }
            else
            {
                n = lag.get_string(from_lag, Lag.strList.Alarm);
                x = buf.IndexOf(n);
                buf = buf.Remove(0, x + n.Length);
            }

            // Rows are joined with '|' and the final character, the separator left by the file's
            // last CRLF, is removed. E.g. "r1\r\nr2\r\n" becomes "r1|r2|" and then "r1|r2".
            buf = buf.Replace("\r\n", "|");

            buf = buf.Remove(buf.Length - 1);
        }
        catch( ArgumentOutOfRangeException )
        {
            return;
        }


        /* 分割区切り文字を定義する
         */
        var slitter = new char[] { '|' };
        var slitter2 = new char[] { ',' };
        // Column index within the current row; it advances with itr and is reset after each row.
        // date and the three old values live outside the loop, so they carry over between rows.
        int Count = 0;
        DateTime date = new DateTime();
        Single oldSV = 0;
        Single oldPV = 0;
        Single oldMV = 0;

        // 一行ごとに分割
        foreach (var s in buf.Split( slitter ))
        {
            // 値がない場合は、間隔を在り得ない数値でダミーを埋め込む
            if (s.Length == 0)
            {
                // An empty row marks a gap: a 5000 placeholder for SV, PV and MV is stored two
                // seconds after the previous row's date. Two empty rows in a row map to the same
                // key, so the second is dropped by the caught ArgumentException.
                strTemperature NewTemperature = new strTemperature( 5000f, 5000f, 5000f, GraphMode.Old );
                try
                {
                    lstDataOld.Add( date + new TimeSpan( 0, 0, 2 ), NewTemperature );
                }
                catch (ArgumentException)
                {
                }
            }
            else
            {
                String[] data = s.Split( slitter2 );

                for (int itr = 0; itr < data.Length; ++Count, ++itr)
                {
                    String sub;
                    sub = data[ itr ];
                    // Column 0 is the date, 1 SV, 2 PV and 5 MV; columns 3, 4 and any after 5 are
                    // read but not used. A row with fewer columns keeps the previous row's values
                    // for the missing ones.
                    switch (Count)
                    {
                        case 0:
                            date = Convert.ToDateTime( sub );
                            break;

                        case 1:
                            oldSV = Convert.ToSingle( sub );
                            break;

                        case 2:
                            oldPV = Convert.ToSingle( sub );
                            break;

                        case 5:
                            oldMV = Convert.ToSingle( sub );
                            break;
                    }
                }
                Count = 0;

                strTemperature NewTemperature = new strTemperature( oldSV, oldPV, oldMV, GraphMode.Old );
                try
                {
                    // For duplicate timestamps the first row wins; later ones are discarded by the
                    // caught exception.
                    lstDataOld.Add( date, NewTemperature );
                }
                catch (ArgumentException)
                {
                }
            }
        }
    }

    private void importMenuItem_MouseEnter(object sender, EventArgs e)
    {

    }

    private void importEndMenuItem_Click(object sender, EventArgs e)
    {
        // Returns the graph to live data; the title goes back to the live caption only if a Temp
        // has been created, else it keeps the past-file title.
        GP.Mode = GraphMode.New;
        if (temp != null)
        {
            this.Text = temp.ModelName + lag.get_string(Lag.strList.RealTimeMes);
        }
    }

    private void importEndMenuItem_MouseEnter(object sender, EventArgs e)
    {

    }

    private void exportMenuItem_Click(object sender, EventArgs e)
    {
        // The form is built once and rebuilt only after closing has disposed it; Activate brings
        // an already open one to the front.
        if (EMF == null || EMF.IsDisposed)
        {
            EMF = new ExporterMainForm( lag );
        }

        EMF.Show();
        EMF.Activate();
    }

    private void exportMenuItem_MouseEnter(object sender, EventArgs e)
    {

    }

    private void printMenuItem_Click(object sender, EventArgs e)
    {
        CaptureScreen();
    }

    private void printMenuItem_MouseEnter(object sender, EventArgs e)
    {

    }

    private void endMenuItem_Click(object sender, EventArgs e)
    {
        Close();
    }

    private void endMenuItem_MouseEnter(object sender, EventArgs e)
    {

    }

    private void settingMenuItem_MouseEnter(object sender, EventArgs e)
    {

    }

    private void settingMenuItem_Click(object sender, EventArgs e)
    {

    }

    private void comportMenuItem_Click( object sender, EventArgs e )
    {
        if (cf == null || cf.IsDisposed)
        {
            cf = new ConnectionForm( lag );
        }

        // Modal: the main window waits until the port dialog is closed.
        cf.ShowDialog();
    }

    private void comportMenuItem_MouseEnter(object sender, EventArgs e)
    {

    }

    private void intervalMenuItem_Click( object sender, EventArgs e )
    {
        if (intForm == null || intForm.IsDisposed)
        {
            // ChangeInterval is subscribed once for each newly created form, not on every Show.
            intForm = new IntervalForm( lag );
            intForm.ChangeInterval += new IntervalForm.IntervalTimeChangeEventHandler( intForm_ChangeInterval );
        }

        intForm.Show();
    }

    /// <summary>
    /// Collect reads BulletinBoard.IntervalSecond on each call, so the new interval applies from
    /// the next due-time check.
    /// </summary>
    void intForm_ChangeInterval( int time )
    {
        BulletinBoard.IntervalSecond = time;
    }

    private void intervalMenuItem_MouseEnter(object sender, EventArgs e)
    {

    }

    private void stepMenuItem_Click(object sender, EventArgs e)
    {
        // sf is the hidden form built in the constructor, never recreated here; it is shown and
        // brought to the front.
        sf.Show();
        sf.Activate();
    }

    private void stepMenuItem_MouseEnter(object sender, EventArgs e)
    {

    }

    private void languageMenuItem_Click( object sender, EventArgs e )
    {
        if (languageForm == null || languageForm.IsDisposed)
        {
            languageForm = new LanguageForm( lag );
            languageForm.ChangeLanguage += new LanguageForm.LanguageChangeEventHandler( languageForm_ChangeLanguage );
        }

        languageForm.Show();
    }

    // lag already holds the chosen language; the main window's texts are set again from it, and
    // the forms opened afterwards read it too.
    void languageForm_ChangeLanguage( Lag.langList language )
    {
        fileMenuItem.Text = lag.get_string( Lag.strList.File );
        importMenuItem.Text = lag.get_string( Lag.strList.Import );
        importEndMenuItem.Text = lag.get_string( Lag.strList.EndImpDisp );
        exportMenuItem.Text = lag.get_string( Lag.strList.Export_E );
        printMenuItem.Text = lag.get_string( Lag.strList.ScreenPrn );
        // endMenuItem has no field; it is the last entry of the File drop-down, so this index
        // relies on it staying last.
        fileMenuItem.DropDownItems[ fileMenuItem.DropDownItems.Count - 1 ].Text = lag.get_string( Lag.strList.End_X );
        settingMenuItem.Text = lag.get_string( Lag.strList.Config );
        comportMenuItem.Text = lag.get_string( Lag.strList.CommPort );
        intervalMenuItem.Text = lag.get_string( Lag.strList.RecIntrval );
        stepMenuItem.Text = lag.get_string( Lag.strList.StepSet );
        languageMenuItem.Text = lag.get_string( Lag.strList.Language );
        helpMenuItem.Text = lag.get_string( Lag.strList.Help_H );
        subhelpMenuItem.Text = lag.get_string( Lag.strList.Help_L );
        versionMenuItem.Text = lag.get_string( Lag.strList.Version );

        gb.Text = lag.get_string( Lag.strList.Temp );
        lblSV.Text = lag.get_string( Lag.strList.SetVal );
        lblPV.Text = lag.get_string( Lag.strList.MesVal );
        lblMV.Text = lag.get_string( Lag.strList.ManipVal );

        // Rebuilt through the same caption builders as in the constructor, so the "Off,On" shape
        // stays the same.
        btnFunction[0].Text = CommunicationButtonName();
        btnFunction[1].Text = OperationButtonName();
        // set_str also restores the default size and colour, so both are kept.
        Color alarmColor = btnAlarm.BackColor;
        btnFit.set_str( lag, lag.get_string( Lag.strList.AutoScale ) );
        btnAlarm.set_str( lag, lag.get_string( Lag.strList.AlarmHis ) );
        btnFit.Size = btnAlarm.Size = btnFunction[0].Size;
        btnAlarm.BackColor = alarmColor;

        // Only the live-mode title is rebuilt; a past-data title keeps its previous wording.
        if (temp != null && GP.Mode == GraphMode.New)
        {
            this.Text = temp.ModelName + lag.get_string( Lag.strList.RealTimeMes );
        }
        this.Refresh();
    }

    private void helpMenuItem_Click(object sender, EventArgs e)
    {

    }

    private void helpMenuItem_MouseEnter(object sender, EventArgs e)
    {

    }

    private void subhelpMenuItem_Click( object sender, EventArgs e )
    {
        // The help file name comes from lag, so each language can name its own file, opened at its
        // table of contents from the PathName.Help folder.
        String SourceURL = lag.get_string( Lag.strList.HelpFile );
        Help.ShowHelp(this, PathName.Help + SourceURL, HelpNavigator.TableOfContents);
    }

    private void subhelpMenuItem_MouseEnter(object sender, EventArgs e)
    {

    }

    private void versionMenuItem_Click( object sender, EventArgs e )
    {
        if (vf == null || vf.IsDisposed)
        {
            vf = new VersionForm( lag );
        }
        vf.Show();
        vf.Activate();
    }

    private void versionMenuItem_MouseEnter(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// Ends the process with Process.Kill, so neither the WM_CLOSE handling in WndProc nor
    /// Application_ApplicationExit runs and settings are not saved.
    /// </summary>
    public void SelfEnd()
    {
        var curProcess = System.Diagnostics.Process.GetCurrentProcess();
        curProcess.Kill();
        curProcess.Close();
        curProcess.Dispose();
        curProcess.WaitForExit();
    }

    void txtSV_EndEdit( object sender )
    {
        // txtSV is enabled only between ComStart and comStop, so temp is set when an edit ends;
        // the text is parsed with Convert.ToSingle under the current culture.
        temp.SV = Convert.ToSingle( txtSV.Text );
    }

    void txtSV_BeginEdit( object sender )
    {
    }

    /// <summary>
    /// Draws the unit string beside both readouts at fixed points (142,30) and (142,68), and 2 px
    /// lines under the boxes, blue for SV and red for PV, each 2 px below its box.
    /// </summary>
    private void gb_Paint( object sender, PaintEventArgs e )
    {
        string strFont = lag.get_string( Lag.strList.Font );
        String st = lag.get_string( Lag.strList.Celcis );
        using (Font font = new Font( strFont, 8, FontStyle.Regular ))
        using (SolidBrush brush = new SolidBrush( Color.Black ))
        using (Pen bluePen = new Pen( Color.Blue, 2 ))
        using (Pen redPen = new Pen( Color.Red, 2 ))
        {
            e.Graphics.DrawString( st, font, brush, new PointF( 142, 30 ) );
            e.Graphics.DrawString( st, font, brush, new PointF( 142, 68 ) );

            e.Graphics.DrawLine( bluePen, new Point( txtSV.Left, txtSV.Bottom + 2 ), new Point( txtSV.Right, txtSV.Bottom + 2 ) );
            e.Graphics.DrawLine( redPen, new Point( txtPV.Left, txtPV.Bottom + 2 ), new Point( txtPV.Right, txtPV.Bottom + 2 ) );
        }
    }

    /// <summary>
    /// The "[%]" unit and a green underline for txtMV are drawn on the form only while the MV row
    /// is shown; F3 calls Refresh so this repaints after a toggle.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        if (BulletinBoard.ShowMV == true)
        {
            string strFont = lag.get_string( Lag.strList.Font );
            using (Font font = new Font( strFont, 8, FontStyle.Regular ))
            using (SolidBrush brush = new SolidBrush( Color.Black ))
            using (Pen greenPen = new Pen( Color.Green, 2 ))
            {
                e.Graphics.DrawString( "[%]", font, brush, new PointF( txtMV.Right + 1, txtMV.Bottom - 12 ) );
                e.Graphics.DrawLine( greenPen, new Point( txtMV.Left, txtMV.Bottom + 2 ), new Point( txtMV.Right, txtMV.Bottom + 2 ) );
            }
        }

        base.OnPaint(e);
    }

    private void CaptureScreen()
    {
        // 描く一瞬、画面に描画中が見えるため、新スレッド化

        Thread t = new Thread(ThreadMethod);
        // The thread is started without being kept or joined; mtx orders overlapping captures.
        t.Start();
    }

    private void ThreadMethod()
    {
        mtx.WaitOne();


        try
        {
            // The one-second wait happens on the worker thread, before the form is copied.
            Thread.Sleep( 1000 );

            // Copies only the form's client area; title bar and borders are not included.
            Bitmap bitmap = CaptureControl(this);

            // The date and time characters / : and space are replaced with underscores so the
            // timestamp can be used in a file name. An error during capture or save is shown.
            string tm = DateTime.Now.ToString();
            tm = tm.Replace( "/", "_" );
            tm = tm.Replace( ":", "_" );
            tm = tm.Replace( " ", "_" );

            // Saved in PathName.PictureData under the timestamp name with a .bmp extension; the
            // bitmap is disposed only after saving succeeds.
            bitmap.Save(PathName.PictureData + tm + ".bmp");
            bitmap.Dispose();
        }
        catch
        {
            MessageBox.Show( lag.get_string( Lag.strList.File_W_err ) );
        }
        finally
        {
            mtx.ReleaseMutex();
        }

    }
    #region Bitmap取得処理関連
    /// <summary>
    /// Returns a new bitmap of ctrl's client size with its pixels copied by BitBlt; the caller owns
    /// it and must dispose it. Both HDCs are released before their Graphics objects are disposed.
    /// </summary>
    public Bitmap CaptureControl(Control ctrl)
    {
        Graphics g1,g2;
        g1 = ctrl.CreateGraphics();
        // The bitmap is made with the control's Graphics, so it takes that surface's resolution.
        Bitmap bitmap = new Bitmap(ctrl.ClientRectangle.Width, ctrl.ClientRectangle.Height, g1);

        g2 = Graphics.FromImage(bitmap);
        IntPtr SourceHDC, DestinationHDC;

        // コントロールのハンドルを取る
        SourceHDC = g1.GetHdc();

        // 作成するビットマップにコントロールをコピー
        DestinationHDC = g2.GetHdc();

        // 実際のコピーの部分はここから
        BitBlt(DestinationHDC, 0, 0, bitmap.Width, bitmap.Height, SourceHDC, 0, 0, SRCCOPY);

        g1.ReleaseHdc(SourceHDC);
        g2.ReleaseHdc(DestinationHDC);  //Save();利用の前に行う

        g2.Dispose();
        g1.Dispose();

        return bitmap;
    }

    /// <summary>
    /// Copies the whole foreground window, frame included, into a new bitmap sized from
    /// GetWindowRect. E.g. left 100, right 900, top 50, bottom 650 gives an 800 x 600 bitmap; the
    /// caller owns the result.
    /// </summary>
    public static Bitmap CaptureActiveWindow()
    {
        IntPtr WindowHWND, SourceHDC, DestinationHDC; // windows handle

        // 取得したいウィンドウのハンドルを取る
        WindowHWND = GetForegroundWindow();

        // ウィンドウのデバイスコンテキストを取る
        SourceHDC = GetWindowDC(WindowHWND);

        // ウィンドウのサイズをえる
        RECT rect = new RECT();
        GetWindowRect(WindowHWND, ref rect);

        Bitmap CaptureBitmap = new Bitmap(rect.right - rect.left, rect.bottom - rect.top);
        Graphics CL = Graphics.FromImage(CaptureBitmap);

        // ビットマップの先のグラフィックスのオブジェクトよりハンドルを取る
        DestinationHDC = CL.GetHdc();
        BitBlt(
            DestinationHDC,
            0, 0,
            CaptureBitmap.Width,
            CaptureBitmap.Height,
            SourceHDC, 0, 0,
            SRCCOPY);

        // GCへの返却処理
        CL.ReleaseHdc(DestinationHDC);
        CL.Dispose();
        // Pairs with GetWindowDC above; the bitmap's HDC is released through its Graphics first.
        ReleaseDC(WindowHWND, SourceHDC);

        return CaptureBitmap;

    }

    /// <summary>
    /// Field order and the four ints match the Win32 RECT that GetWindowRect fills by reference.
    /// </summary>
    private struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    #endregion

    // 温調装置への温調温度の設定の送信要求、sf_settingform rd。
    void RecieveProgramData( float data )
    {
        // Ignored until a Temp exists. E.g. data 25 writes SV 25 to the device and shows "25.0" in
        // txtSV.
        if (temp == null)
        {
            return;
        }

        temp.SV = data;
        txtSV.Text = string.Format( "{0:0.0}", data );
    }

    // 温調装置への温調実行動作の送信要求、sf_settingform rd。
    void RecieveProgramData2( TempState tempstate, bool IsButtonClick )
    {
        if (temp == null)
        {
            MessageBox.Show( lag.get_string( Lag.strList.ExeAfterConn ) );
            return;
        }

        // Run starts the device; any other state stops it only if it is running. When the request
        // does not come from a button click, the operation toggle State is set to match.
        if (tempstate == TempState.Run)
        {
            temp.Start();

            // ボタンクリックではない、温調実行の場合
            if (IsButtonClick == false)
            {
                btnFunction[1].State = enumButtonState.On;
            }
        }
        else
        {
            if (temp.State == TempState.Run)
            {
                temp.Stop();
            }

            // ボタンクリックではない、温調実行の場合
            if (IsButtonClick == false)
            {
                btnFunction[1].State = enumButtonState.Off;
            }
        }
    }

    /// <summary>
    /// Empty: SettingForm's Scan event is subscribed but triggers no action here.
    /// </summary>
    void sf_Scan( object sender, TestState state )
    {
    }

    public bool IsConnect()
    {
        // comStop keeps the disposed temp for F1 and F2, so its state tells whether the link is on.
        if (temp == null || temp.ComState != enumComState.Run)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Time of the last recorded sample, truncated to whole seconds; TimeNow holds the current
    /// call's truncated time.
    /// </summary>
    DateTime FormerTime;
    DateTime TimeNow;
    // 温調装置への計測温度の送信要求、Temp rd。。
    strData Collect()
    {
        // Handed to ds as its StrageMethod. When a sample is due it reads the device, updates the
        // readouts on the UI thread, adds the sample to lstData and returns a strData flagged
        // true; otherwise it returns a strData flagged false with zeros and TempState.Error.
        float pv;
        float mv;
        float sv;

        enumValveState vstate;
        TempState state;

        TimeNow = DateTime.Now;
        // Milliseconds are dropped so keys and comparisons work in whole seconds; e.g.
        // 12:00:05.730 becomes 12:00:05.
        TimeNow = new DateTime( TimeNow.Year, TimeNow.Month, TimeNow.Day, TimeNow.Hour, TimeNow.Minute, TimeNow.Second );

        DateTime NewTime = FormerTime + new TimeSpan( 0, 0, BulletinBoard.IntervalSecond );
        // With IntervalSecond 5 and FormerTime 12:00:00, NewTime is 12:00:05: a call at 12:00:04
        // returns the not-due record, one at 12:00:05 or later records and moves FormerTime there.
        // FirstTime forces a record after a new connection.
        if (TimeNow.ToString() == NewTime.ToString() || FirstTime == true || TimeNow >= NewTime)
        {
            FormerTime = TimeNow;
            FirstTime = false;

            // MV stays 0 and the valve state Powerful when the MV row is hidden, since the device
            // is then not asked for them.
            sv = 0;
            pv = 0;
            mv = 0;
            vstate = enumValveState.Powerful;
            state = temp.State;
            List<AlarmState> AlarmStates = temp.AlarmStates;
            pv = temp.PV;
            sv = temp.SV;

            if (BulletinBoard.ShowMV == true)
            {
                mv = temp.MV;
                vstate = temp.ValveState;
            }

            // Readouts are set on the UI thread and EndInvoke waits for them before the record is
            // built. txtSV is overwritten only when editing is complete, and the operation toggle
            // follows the device's run state.
            ar = this.BeginInvoke(
                    new MyDelegate(
                        () =>
                        {
                            txtPV.Text = string.Format( "{0:0.0}", pv );
                            txtMV.Text = string.Format( "{0:0.0}", mv );

                            // 温調温度の実際の変更および温調のデバイスのPVは装置データ読み出し間隔での更新となるため、
                            // txtSVへの描画も編集完了時だけにする
                            if (txtSV.IsComplete)
                            {
                                txtSV.Text = string.Format("{0:0.0}", sv);
                            }

                            // lblRef shows the refrigerator on/off text followed by the
                            // solenoid-valve strong/weak text.
                            if (temp.RefState == enumRefrigerator.On)
                            {
                                lblRef.Text = lag.get_string( Lag.strList.CoolStart );
                            }
                            else
                            {
                                lblRef.Text = lag.get_string( Lag.strList.CoolStop );
                            }
                            if (vstate == enumValveState.Powerful)
                            {
                                lblRef.Text += lag.get_string( Lag.strList.SolValvStrong );
                            }
                            else
                            {
                                lblRef.Text += lag.get_string( Lag.strList.SolValvWeak );
                            }

                            if (state == TempState.Run)
                            {
                                btnFunction[1].State = enumButtonState.On;
                            }
                            else
                            {
                                btnFunction[1].State = enumButtonState.Off;
                            }
                        }
                        )
                        );

            this.EndInvoke( ar );

            strData d = new strData( true, sv, pv, state, AlarmStates, mv, temp.RefState, vstate );

            try
            {
                // A second sample within the same second throws in Add and is skipped; the strData
                // is still returned.
                lock (lockObject)
                { 
                    lstData.Add( TimeNow, new strTemperature( sv, pv, mv, GraphMode.New ) );
                }
            }
            catch (ArgumentException)
            {
            }

            return d;
        }
        else
        {
            return new strData( false, 0f, 0f, TempState.Error, new List<AlarmState>(), 0, enumRefrigerator.Off, enumValveState.Powerful );
        }
    }
    /// <summary>
    /// Public and static, so it is shared by every MainForm and lets code outside this form take
    /// the same lock around lstData.
    /// </summary>
    public static object lockObject = new object();

    /// <summary>
    /// Starts true; Shift+L toggles it, and each F1–F5 case returns early while it is true.
    /// </summary>
    bool InhibitFunctionKey = true;
    protected override void OnKeyDown( KeyEventArgs e )
    {
        // The two branches toggle the flag on Shift+L; the key still reaches the switch, where
        // Shift|L matches no case.
        if ( InhibitFunctionKey == true && e.KeyCode == Keys.L && e.Shift == true  )
        { 
            InhibitFunctionKey = false; 
        }
        else if ( InhibitFunctionKey == false && e.KeyCode == Keys.L && e.Shift == true)
        {
            InhibitFunctionKey = true; 
        }

        //=====================  拡大機能==================================================
            DateTime CenterTime = new DateTime();
            int CenterTemp=0;
            // KeyData includes modifier bits, so Shift+Left or Ctrl+NumPad4 match none of these
            // cases.
            switch (e.KeyData) // e.Key ではない!!!
            {
                case Keys.Left:
                    // Pans by one TimeScale in seconds; e.g. TimeScale 60 moves StartTime back one
                    // minute. Up and Down pan the temperature axis by one TempScale.
                    GP.StartTime = GP.StartTime - new TimeSpan(0, 0, (int)GP.TimeScale);
                    GP.Refresh();   //強制描画
                break;
                case Keys.Right:
                    GP.StartTime = GP.StartTime + new TimeSpan(0, 0, (int)GP.TimeScale);
                    GP.Refresh();   //強制描画
                break;
                case Keys.Up:
                    GP.StartTemp = GP.StartTemp + (int)GP.TempScale;
                    GP.Refresh();   //強制描画
                break;
                case Keys.Down:
                    GP.StartTemp = GP.StartTemp - (int)GP.TempScale;
                    GP.Refresh();   //強制描画
                    break;
                //テンキー
                case Keys.NumPad4:
                    // Zooms around the point 6 TimeScale steps after StartTime: centre = StartTime
                    // + 6 × TimeScale, then StartTime = centre − 6 × new TimeScale. E.g. start
                    // 10:00:00, scale 60 gives centre 10:06:00; if the scale becomes 120, start
                    // becomes 09:54:00.
                    CenterTime = GP.StartTime + new TimeSpan(0, 0, (int)GP.TimeScale *6);
                    GP.TimeReduction();
                    GP.StartTime = CenterTime - new TimeSpan(0, 0, (int)GP.TimeScale * 6 );
                    GP.Refresh();   //強制描画
                        break;
                case Keys.NumPad6:
                        CenterTime = GP.StartTime + new TimeSpan(0, 0, (int)GP.TimeScale * 6 );
                        GP.TimeExpansion();
                        GP.StartTime = CenterTime - new TimeSpan(0, 0, (int)GP.TimeScale * 6 );
                        GP.Refresh();   //強制描画
                        break;
                case Keys.NumPad2:
                    // Same centring for temperature, five TempScale steps up: StartTemp 20 with
                    // scale 2 gives centre 30; if the scale becomes 4, StartTemp becomes 10.
                    CenterTemp = GP.StartTemp + 5 * (int)GP.TempScale;
                    GP.TempReduction();
                    GP.StartTemp = CenterTemp - 5* (int)GP.TempScale;
                    GP.Refresh();
                    break;
                case Keys.NumPad8:
                    CenterTemp = GP.StartTemp + 5 * (int)GP.TempScale;
                    GP.TempExpansion();
                    GP.StartTemp = CenterTemp - 5 * (int)GP.TempScale;
                    GP.Refresh();
                    break;
                case Keys.NumPad5:
                    btnFit.PerformClick();
                    break;
                case Keys.F1:
                    if (InhibitFunctionKey)
                    {
                        return;
                    }
                    // Either path ends with communication stopped: if Off, the toggle is clicked
                    // to connect and, when that succeeds, clicked again to disconnect; if
                    // connecting fails the key returns. If already On, one click disconnects. The
                    // disposed temp is then reopened with Open for the parameter form.
                    if (btnFunction[0].State == enumButtonState.Off)
                    {
                        btnFunction[0].PerformClick();
                        if (btnFunction[0].State == enumButtonState.On)
                        {
                            btnFunction[0].PerformClick();
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        btnFunction[0].PerformClick();
                    }
                    // An existing PSF is given the current temp by ref instead of being rebuilt; a
                    // new one is built for enumEquipment.NCB.
                    if (PSF == null || PSF.IsDisposed)
                    {
                        PSF = new ParameterSettingForm( lag, enumEquipment.NCB, ref temp );

                        if (!temp.IsOpen)
                        {
                            temp.Open();
                        }
                    }
                    else
                    {
                        PSF.Temp( ref temp );

                        if (!temp.IsOpen)
                        {
                            temp.Open();
                        }
                    }
                    PSF.Show();
                    PSF.Activate();
                    break;
                case Keys.F2:
                    if (InhibitFunctionKey)
                    {
                        return;
                    }
                    // Same sequence as F1, with a new parameter form built for enumEquipment.LTI.
                    if (btnFunction[0].State == enumButtonState.Off)
                    {
                        btnFunction[0].PerformClick();
                        if (btnFunction[0].State == enumButtonState.On)
                        {
                            btnFunction[0].PerformClick();
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        btnFunction[0].PerformClick();
                    }
                    if (PSF == null || PSF.IsDisposed)
                    {
                        PSF = new ParameterSettingForm( lag, enumEquipment.LTI, ref temp );

                        if (!temp.IsOpen)
                        {
                            temp.Open();
                        }
                    }
                    else
                    {
                        PSF.Temp( ref temp );

                        if (!temp.IsOpen)
                        {
                            temp.Open();
                        }
                    }
                    PSF.Show();
                    PSF.Activate();
                    break;

                case Keys.F3:
                    if (InhibitFunctionKey)
                    {
                        return;
                    }

                    // The setting is toggled in BulletinBoard, so Collect starts or stops reading
                    // MV and valve state from its next sample.
                    if (BulletinBoard.ShowMV == false)
                    {
                        BulletinBoard.ShowMV = true;
                        txtMV.Show();
                        lblMV.Show();
                        lblRef.Show();
                    }
                    else
                    {
                        BulletinBoard.ShowMV = false;
                        txtMV.Hide();
                        lblMV.Hide();
                        lblRef.Hide();
                    }

                    this.Refresh();
                    break;

                case Keys.F4:
                    if (InhibitFunctionKey)
                    {
                        return;
                    }

                    // The auto-tuning form reports connection success through its out parameter;
                    // on failure a message is shown.
                    if (AF == null || AF.IsDisposed)
                    {
                        bool success;
                        AF = new AutoTunningForm( lag, out success );

                        if (!success)
                        {
                            MessageBox.Show( lag.get_string( Lag.strList.NonConnTempCtrl ) );
                            // The half-built form is released, so the next key press connects again.
                            AF.Dispose();
                            AF = null;
                            return;
                        }
                    }
                    AF.Show();
                    AF.Activate();
                    break;
                case Keys.F5:
                    if (InhibitFunctionKey)
                    {
                       return;
                    }

                    if (PO == null || PO.IsDisposed)
                    {
                        bool success;
                        PO = new PeripheralOperation( lag, out success, ref lstData );

                        if (!success)
                        {
                            MessageBox.Show( lag.get_string( Lag.strList.NonConnTempCtrl ) );
                            // The half-built form is released, so the next key press connects again.
                            PO.Dispose();
                            PO = null;
                            return;
                        }
                    }
                    // The graph returns to live mode before the peripheral form, which shares
                    // lstData by ref, is shown.
                    GP.Mode = GraphMode.New;
                    PO.Show();
                    PO.Activate();
                    break;
                case Keys.NumPad3:

                    break;
                case Keys.NumPad7:

                    break;
                   case Keys.NumPad9:

                    break;
                    case Keys.Multiply:

                    break;
                case Keys.Add:

                    break;
                case Keys.Separator:

                    break;
                case Keys.Subtract:
                    break;
                case Keys.Decimal:
                    break;
                case Keys.Divide:
                    break;
            }

            // Reached by every key except the F-key cases that return early; those skip
            // base.OnKeyDown.
            base.OnKeyDown(e);
        }
    #region 定義
        /// <summary>
        /// Parameterless delegate wrapping the lambdas passed to BeginInvoke, which needs a
        /// concrete delegate type.
        /// </summary>
        private delegate void MyDelegate();
    #endregion
}
