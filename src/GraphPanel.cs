/*
 * Shows a scrolling, zoomable chart of timed SV, PV and MV samples, taken from one of two sorted
 * lists that the caller owns and keeps filling; Mode picks the list. The view is a window of 12
 * time divisions by 10 temperature divisions. The StartTime setter snaps the window to the
 * division grid and sets endTime, and the StartTemp setter clamps the bottom edge. Every way of
 * moving the view (buttons, scroll timer, mouse wheel, AutoScale) changes the scale first and then
 * goes through those setters before repainting. The panel's own OnPaint draws axis labels and
 * scale arrows around the inner PictureBox, while PB_Paint draws the grid, the sample lines, a
 * drag cursor and an end message inside it. In New mode a 3-second timer repaints the picture box,
 * and a 200 ms timer steps the window for the auto-scroll buttons.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using System.Collections;

using System.Drawing.Text;


using System.Drawing.Drawing2D;

using EPMon;

/// <summary>
/// Two coordinate spaces are in use. OnPaint, OnMouseMove and OnMouseWheel work in panel
/// coordinates, where PB spans x 60 to 660 and y 35 to 535. PB_Paint, the drawing helpers and
/// PB_MouseMove work in PB coordinates, where the plot is 600 by 500 pixels with 50 pixels per
/// division on both axes.
/// </summary>
public class GraphPanel : System.Windows.Forms.Panel
{
    #region 変数
    /// <summary>
    /// The integer value of each enumTimeScale member is used as the seconds in one horizontal
    /// division, so the visible window is always 12 times that; Min5 gives a 3600-second window.
    /// </summary>
    private enumTimeScale timeScale = enumTimeScale.Min5;                                         //時間軸表示範囲
    /// <summary>
    /// The integer value is the degrees in one vertical division; ten divisions are visible, so
    /// Cd20 shows a 200-degree span.
    /// </summary>
    private enumTempScale tempScale = enumTempScale.Cd20;                                         //縦軸表示範囲
    private PictureBox PB = new PictureBox();                                                     //グラフ表示ボックス
    /// <summary>
    /// Repaints PB every 3000 ms and runs only while Mode is New, since the Mode setter starts and
    /// stops it.
    /// </summary>
    private System.Windows.Forms.Timer tm = new System.Windows.Forms.Timer();                     //データの更新スケジュール
    private Lag lag;                                                                              //言語表示のクラス
    private string strFont;                                                                       //使用フォント
    /// <summary>
    /// The live sample list. The constructor stores the caller's list reference, so entries the
    /// caller adds appear on the next paint without being passed in again. The end-seeking code
    /// skips keys earlier than the year 1900.
    /// </summary>
    private SortedList<DateTime, strTemperature> lstData;                                 //描画データ
    /// <summary>
    /// Drives the auto-scroll started by btnLeftScroll and btnRightScroll, moving the window one
    /// division on each 200 ms tick.
    /// </summary>
    private System.Windows.Forms.Timer ScrollTimer = new System.Windows.Forms.Timer();
    /// <summary>
    /// The stored list that is drawn when Mode is anything other than New; it is held by reference
    /// like lstData.
    /// </summary>
    private SortedList<DateTime, strTemperature> lstDataOld;                              //旧描画データ
    /// <summary>
    /// Written only through the StartTime setter, which snaps it to the time grid and sets endTime
    /// together with it.
    /// </summary>
    private DateTime startTime;                                                                   //描画開始時刻
    /// <summary>
    /// Twelve divisions after startTime; samples whose key equals endTime are still drawn, because
    /// the filter in DrawData rejects only later keys.
    /// </summary>
    private DateTime endTime;                                                                     //描画終了時刻
    /// <summary>
    /// Temperature at the bottom edge of the plot, kept within the StartTemp setter's clamp.
    /// </summary>
    private int startTemp;                                                                        //描画開始温度
    /// <summary>
    /// True while the pointer is over the panel; OnMouseWheel ignores wheel input while it is
    /// false.
    /// </summary>
    private bool InErea;
    private BtnMove btnRight;
    private BtnMove btnLeft;
    private BtnMove btnUp;
    private BtnMove btnDown;
    private BtnMove btnLeftEnd;
    private BtnMove btnRightEnd;
    private BtnMove btnLeftScroll;
    private BtnMove btnRightScroll;
    private BtnMove btnStop;
    /// <summary>
    /// Chooses lstData (New) or lstDataOld for drawing, scrolling, end jumps, AutoScale and the
    /// drag read-out.
    /// </summary>
    private GraphMode mode;
    /// <summary>
    /// Tells ScrollTimer_Tick which way to step. btnStop sets None, and the timer then stops itself
    /// on its next tick.
    /// </summary>
    private ScrollMode scrollMode;
    /// <summary>
    /// Set once an axis hint tooltip has been assigned, so OnMouseMove does not call SetToolTip on
    /// every move. It is cleared on leaving the axis areas or the panel.
    /// </summary>
    private bool isShown;
    private ToolTip tp = new ToolTip();
    /// <summary>
    /// The drag read-out text. It is compared with oldtoolTipStr so that SetToolTip runs only when
    /// the read-out changes.
    /// </summary>
    private string toolTipStr = "";
    private string oldtoolTipStr = "";
    #endregion 変数

    /// <summary>
    /// True between a mouse press and release on PB; while it is set, moving the mouse draws the
    /// dashed cursor and updates the read-out.
    /// </summary>
    bool isMouseDown = false;
    /// <summary>
    /// X of the last drag position in PB coordinates, where the dashed cursor line is drawn.
    /// </summary>
    int HorizontalPosition;
    Pen GreenDashStylePen = new Pen(Color.Green, 0.5f);
    /// <summary>
    /// Set by ShowEndMessage. Nothing in this class clears it, so once set, every later PB paint
    /// ends with the message.
    /// </summary>
    bool ShowFlg = false;
    #region グラフ表示用
    /// <summary>
    /// Builds a fixed layout: a 710 by 590 panel with the 600 by 500 picture box at (60, 35). The
    /// time buttons sit in a row 25 pixels below it and the temperature buttons to its left. Both
    /// lists are kept by reference, not copied.
    /// </summary>
    public GraphPanel(Lag lag,
        ref SortedList<DateTime, strTemperature> lstdata, ref SortedList<DateTime, strTemperature> lstdataold)
    {
        this.lag = lag;

        strFont = lag.get_string(Lag.strList.Font);                                             //使用フォント

        btnRight = new BtnMove(lag, enumBtnMove.Right);
        btnLeft = new BtnMove(lag, enumBtnMove.Left);
        btnUp = new BtnMove(lag, enumBtnMove.Up);
        btnDown = new BtnMove(lag, enumBtnMove.Down);
        btnLeftEnd = new BtnMove(lag, enumBtnMove.LeftEnd);
        btnRightEnd = new BtnMove(lag, enumBtnMove.RightEnd);
        btnLeftScroll = new BtnMove(lag, enumBtnMove.LeftScroll);
        btnRightScroll = new BtnMove(lag, enumBtnMove.RightScroll);
        btnStop = new BtnMove(lag, enumBtnMove.Stop);

        this.Size = new System.Drawing.Size(710, 590);                                          //大きさ設定
        this.TabStop = false;

        // StartTemp 0 passes the clamp under the default Cd20 scale, because 0 + 200 is not above
        // 200. StartTime is snapped to the default Min5 grid, so 10:37:42 becomes 10:35:00 with
        // endTime 11:35:00.
        this.StartTemp = 0;                                                                     //表示開始温度　初期値
        this.StartTime = DateTime.Now;                                                          //表示開始時刻　初期値

        PB.Location = new System.Drawing.Point(60, 35);                                         //表示箇所
        PB.Size = new System.Drawing.Size(600, 500);                                            //表示大きさ
        PB.BackColor = Color.White;                                                             //表示背景色
        PB.Paint += new System.Windows.Forms.PaintEventHandler(PB_Paint);
        PB.MouseDown += new System.Windows.Forms.MouseEventHandler(PB_MouseDown);
        PB.MouseUp += new System.Windows.Forms.MouseEventHandler(PB_MouseUp);
        PB.MouseMove += new System.Windows.Forms.MouseEventHandler(PB_MouseMove);
        PB.BorderStyle = BorderStyle.Fixed3D;
        this.Controls.Add(PB);

        lstData = lstdata;
        lstDataOld = lstdataold;

        // PB.Right is 660 and PB.Bottom is 535 here, so btnRight sits at (540, 560) and btnLeft at
        // (140, 560). The end, scroll and stop buttons are placed 10 pixels beside these two,
        // which is why btnLeft and btnRight must be positioned first.
        btnRight.Location = new System.Drawing.Point(PB.Right - 120, PB.Bottom + 25);
        btnRight.DoMove += new BtnMove.DoMoveEventHandler(btnRight_Move);
        this.Controls.Add(btnRight);

        btnLeft.Location = new System.Drawing.Point(PB.Left + 80, PB.Bottom + 25);
        btnLeft.DoMove += new BtnMove.DoMoveEventHandler(btnLeft_Move);
        this.Controls.Add(btnLeft);

        // This puts btnUp at (10, 110) and btnDown at (10, 410), to the left of PB.
        btnUp.Location = new System.Drawing.Point(PB.Left - 50, PB.Top + 75);
        btnUp.DoMove += new BtnMove.DoMoveEventHandler(btnUp_Move);
        this.Controls.Add(btnUp);

        btnDown.Location = new System.Drawing.Point(PB.Left - 50, PB.Bottom - 125);
        btnDown.DoMove += new BtnMove.DoMoveEventHandler(btnDown_Move);
        this.Controls.Add(btnDown);

        btnLeftEnd.Location = new System.Drawing.Point(btnLeft.Left - 10 - btnLeftEnd.Width, btnLeft.Top);
        btnLeftEnd.Click += new EventHandler(btnLeftEnd_Click);
        this.Controls.Add(btnLeftEnd);

        btnRightEnd.Location = new System.Drawing.Point(btnRight.Right + 10, btnRight.Top);
        btnRightEnd.Click += new EventHandler(btnRightEnd_Click);
        this.Controls.Add(btnRightEnd);

        btnLeftScroll.Location = new System.Drawing.Point(btnLeftEnd.Left - 10 - btnLeftScroll.Width, btnLeft.Top);
        btnLeftScroll.Click += new EventHandler(btnLeftScroll_Click);
        this.Controls.Add(btnLeftScroll);

        btnRightScroll.Location = new System.Drawing.Point(btnRightEnd.Right + 10, btnRight.Top);
        btnRightScroll.Click += new EventHandler(btnRightScroll_Click);
        this.Controls.Add(btnRightScroll);

        btnStop.Location = new System.Drawing.Point(btnRight.Left - 10 - btnStop.Width, btnRight.Top);
        btnStop.Click += new EventHandler(btnStop_Click);
        this.Controls.Add(btnStop);

        // The timer is left stopped here and starts only when Mode is set to New.
        tm.Interval = 3000;                                                                     //3000ミリ秒毎に再描画
        tm.Tick += new EventHandler(tm_Tick);
        tm.Stop();

        // Stays stopped until one of the scroll buttons starts it.
        ScrollTimer.Interval = 200;
        ScrollTimer.Tick += new EventHandler(ScrollTimer_Tick);
        ScrollTimer.Stop();

        GreenDashStylePen.DashStyle = DashStyle.Dash;

        tp.AutoPopDelay = 2000;
    }

    /// <summary>
    /// Moves the window one division earlier; the StartTime setter re-snaps it and moves endTime
    /// along. Refresh repaints the panel labels and PB together.
    /// </summary>
    private void btnLeft_Move()
    {
        StartTime -= new TimeSpan(0, 0, (int)timeScale);
        this.Refresh();
        return;
    }
    private void btnRight_Move()
    {
        StartTime += new TimeSpan(0, 0, (int)timeScale);
        this.Refresh();
        return;
    }
    private void btnUp_Move()
    {
        // Raises the view by one division; the setter stops it once the top edge would pass 200.
        StartTemp += (int)tempScale;
        this.Refresh();
        return;
    }
    private void btnDown_Move()
    {
        // Lowers the view by one division; the setter holds the bottom edge at -50 or above.
        StartTemp -= (int)tempScale;
        this.Refresh();
        return;
    }
    /// <summary>
    /// Jumps to the latest sample. The search walks back from the last key past any key earlier
    /// than 1900, then starts the window 11 divisions before it so the newest point falls in the
    /// last division. With Min5 and a newest key of 14:23:10, the start is 13:28:10, snapped to
    /// 13:25:00, and the window ends at 14:25:00. A list with one key or none leaves the view
    /// unchanged.
    /// </summary>
    private void btnRightEnd_Click(object sender, EventArgs e)
    {
        DateTime dtNewest = new DateTime();
        if (Mode == GraphMode.New)
        {
            if (lstData.Keys.Count <= 1)
            {
                return;
            }
            // i starts at 1 so the first key read is the last one, Keys[Count - 1].
            int i = 1;
            do
            {
                dtNewest = lstData.Keys[lstData.Count - i];
                i++;
            } while (dtNewest < new DateTime(1900, 1, 1));
        }
        else
        {
            if (lstDataOld.Keys.Count <= 1)
            {
                return;
            }
            int i = 1;
            do
            {
                dtNewest = lstDataOld.Keys[lstDataOld.Count - i];
                i++;
            } while (dtNewest < new DateTime(1900, 1, 1));
        }
        StartTime = dtNewest - new TimeSpan(0, 0, (int)timeScale * 11);
        this.Refresh();
    }
    /// <summary>
    /// Jumps to the earliest sample from the front of the list, skipping keys earlier than 1900.
    /// The setter floors it to the grid, so that sample lands in the first division.
    /// </summary>
    private void btnLeftEnd_Click(object sender, EventArgs e)
    {
        DateTime dtOldest = new DateTime();
        if (Mode == GraphMode.New)
        {
            if (lstData.Keys.Count <= 1)
            {
                return;
            }
            int i = 0;
            do
            {
                dtOldest = lstData.Keys[i];
                i++;
            } while (dtOldest < new DateTime(1900, 1, 1));
        }
        else
        {
            if (lstDataOld.Keys.Count <= 1)
            {
                return;
            }
            int i = 0;
            do
            {
                dtOldest = lstDataOld.Keys[i];
                i++;
            } while (dtOldest < new DateTime(1900, 1, 1));
        }
        StartTime = dtOldest;
        this.Refresh();
    }
    /// <summary>
    /// Rewinds to the earliest sample by raising btnLeftEnd's Click, which runs btnLeftEnd_Click.
    /// The scroll timer then steps right until the newest key is on screen.
    /// </summary>
    private void btnRightScroll_Click(object sender, EventArgs e)
    {
        btnLeftEnd.PerformClick();
        scrollMode = ScrollMode.Right;
        ScrollTimer.Start();
    }
    /// <summary>
    /// Mirror of the right scroll: it jumps to the newest sample, then steps left toward the oldest
    /// key.
    /// </summary>
    private void btnLeftScroll_Click(object sender, EventArgs e)
    {
        btnRightEnd.PerformClick();
        scrollMode = ScrollMode.Left;
        ScrollTimer.Start();
    }
    /// <summary>
    /// Each tick moves the window one division and repaints. Left stops once StartTime is at or
    /// before the first key, Right stops once endTime is at or past the last key, and None stops
    /// the timer at once. An empty list returns before repainting and leaves the timer running.
    /// </summary>
    private void ScrollTimer_Tick(object sender, EventArgs e)
    {
        switch (scrollMode)
        {
            case ScrollMode.None:
                ScrollTimer.Stop();
                break;
            case ScrollMode.Left:
                if (Mode == GraphMode.New)
                {
                    if (lstData.Count <= 0)
                    {
                        return;
                    }
                    if (StartTime > lstData.Keys[0])
                    {
                        StartTime -= new TimeSpan(0, 0, (int)TimeScale);
                    }
                    else
                    {
                        ScrollTimer.Stop();
                    }
                }
                else
                {
                    if (lstDataOld.Count <= 0)
                    {
                        return;
                    }
                    if (StartTime > lstDataOld.Keys[0])
                    {
                        StartTime -= new TimeSpan(0, 0, (int)TimeScale);
                    }
                    else
                    {
                        ScrollTimer.Stop();
                    }
                }
                break;
            case ScrollMode.Right:
                if (Mode == GraphMode.New)
                {
                    if (lstData.Count <= 0)
                    {
                        return;
                    }
                    // endTime is compared rather than StartTime because scrolling right is
                    // finished once the newest key is inside the window.
                    if (endTime < lstData.Keys[lstData.Count - 1])
                    {
                        StartTime += new TimeSpan(0, 0, (int)TimeScale);
                    }
                    else
                    {
                        ScrollTimer.Stop();
                    }
                }
                else
                {
                    if (lstDataOld.Count <= 0)
                    {
                        return;
                    }
                    if (endTime < lstDataOld.Keys[lstDataOld.Count - 1])
                    {
                        StartTime += new TimeSpan(0, 0, (int)TimeScale);
                    }
                    else
                    {
                        ScrollTimer.Stop();
                    }
                }
                break;
        }
        this.Refresh();
    }
    /// <summary>
    /// Only changes the mode. ScrollTimer_Tick stops the timer on its next tick, which still
    /// repaints once.
    /// </summary>
    private void btnStop_Click(object sender, EventArgs e)
    {
        scrollMode = ScrollMode.None;
    }
    //グラフ描画遅れ再考　rev6.10
    public DateTime StartTime
    {
        // Floors the value to a multiple of one division, counted within the next larger unit, and
        // rebuilds it without fractions of a second. Sec30 turns 12:34:47 into 12:34:30. Min10
        // (600 / 60 = 10 minutes) turns it into 12:30:00. Hour4 (14400 / 3600 = 4 hours) turns
        // 14:20 into 12:00:00.
        set
        {
            switch (timeScale)
            {
                case enumTimeScale.Sec5:
                case enumTimeScale.Sec10:
                case enumTimeScale.Sec30:
                    int second = value.Second;
                    second -= second % (int)timeScale;
                    startTime = new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, second);
                    break;
                case enumTimeScale.Min1:
                    startTime = new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, 0);
                    break;
                case enumTimeScale.Min2:
                case enumTimeScale.Min5:
                case enumTimeScale.Min10:
                case enumTimeScale.Min30:
                    int minute = value.Minute;
                    minute -= minute % ((int)timeScale / 60);
                    startTime = new DateTime(value.Year, value.Month, value.Day, value.Hour, minute, 0);
                    break;
                case enumTimeScale.Hour1:
                    startTime = new DateTime(value.Year, value.Month, value.Day, value.Hour, 0, 0);
                    break;
                case enumTimeScale.Hour2:
                case enumTimeScale.Hour4:
                case enumTimeScale.Hour6:
                    int hour = value.Hour;
                    hour -= hour % ((int)timeScale / 3600);
                    startTime = new DateTime(value.Year, value.Month, value.Day, hour, 0, 0);
                    break;
            }
            // The window ends 12 divisions later; at 5 minutes per division, a start of 13:25:00
            // gives an end of 14:25:00.
            endTime = startTime + new TimeSpan(0, 0, (int)timeScale * 12);
        }
        get
        {
            return startTime;
        }
    }
    /// <summary>
    /// Clamps the visible range to -50 through 200: the bottom is raised to -50, and the top, 10
    /// divisions up, is held at 200. With Cd5 a value of 180 becomes 150 (150 + 50 = 200); with
    /// Cd20 any value above 0 becomes 0. The upper check runs last, but since the largest span is
    /// 200 degrees the two limits never conflict.
    /// </summary>
    public int StartTemp
    {
        set
        {
            startTemp = value;
            if (startTemp < -50)
                startTemp = -50;
            if (startTemp + ((int)tempScale) * 10 > 200)
                startTemp = 200 - ((int)tempScale) * 10;
        }
        get
        {
            return startTemp;
        }
    }
    /// <summary>
    /// Setting the scale alone leaves startTime and endTime as computed for the old scale.
    /// OnMouseWheel and AutoScale change the scale and then assign StartTime to rebuild the window,
    /// and callers of this setter need to do the same.
    /// </summary>
    public enumTimeScale TimeScale
    {
        set
        {
            timeScale = value;
        }
        get
        {
            return timeScale;
        }
    }
    /// <summary>
    /// Does not re-run the StartTemp clamp, so StartTemp needs to be assigned afterwards to keep
    /// the top edge within 200.
    /// </summary>
    public enumTempScale TempScale
    {
        set
        {
            tempScale = value;
        }
        get
        {
            return tempScale;
        }
    }
    /// <summary>
    /// Zooms about the middle of the window when the wheel turns over an axis area while the
    /// pointer is inside the panel. Wheel up (Delta 0 or more) zooms out and wheel down zooms in.
    /// </summary>
    protected override void OnMouseWheel(System.Windows.Forms.MouseEventArgs e)
    {
        if (InErea)
        {
            if (e.X >= PB.Left && e.X <= PB.Right && e.Y >= PB.Bottom && e.Y <= this.Bottom)                    //時間軸
            {
                // The centre is 6 of the 12 divisions in. From a Min5 window starting at 10:00 the
                // centre is 10:30; zooming out to Min10 sets the start to 10:30 minus 60 minutes,
                // so the window runs from 09:30 to 11:30. Snapping can shift the centre by up to
                // one division.
                DateTime dtMid = startTime + new TimeSpan(0, 0, (int)timeScale * 6);
                if (e.Delta >= 0)
                {
                    TimeReduction();
                }
                else
                {
                    TimeExpansion();
                }
                StartTime = dtMid - new TimeSpan(0, 0, (int)timeScale * 6);
            }
            else if (e.X >= 0 && e.X <= PB.Left && e.Y >= 0 && e.Y <= PB.Bottom)                        //温度軸
            {
                // The centre is 5 of the 10 divisions up. From Cd20 starting at 0 the centre is
                // 100; zooming in to Cd10 gives a start of 50, so the view shows 50 to 150.
                int tempMid = startTemp + 5 * (int)tempScale;
                if (e.Delta >= 0)
                {
                    TempReduction();
                }
                else
                {
                    TempExpansion();
                }
                StartTemp = tempMid - 5 * (int)tempScale;
            }
            this.Refresh();
        }
        base.OnMouseWheel(e);
    }
    /// <summary>
    /// Steps to the next finer time scale; Sec5 has no case and stays as it is. Only the field
    /// changes, and the caller reassigns StartTime.
    /// </summary>
    public void TimeExpansion()																				//時間軸を縮める
    {
        switch (timeScale)
        {
            case enumTimeScale.Sec10:
                timeScale = enumTimeScale.Sec5;
                break;
            case enumTimeScale.Sec30:
                timeScale = enumTimeScale.Sec10;
                break;
            case enumTimeScale.Min1:
                timeScale = enumTimeScale.Sec30;
                break;
            case enumTimeScale.Min2:
                timeScale = enumTimeScale.Min1;
                break;
            case enumTimeScale.Min5:
                timeScale = enumTimeScale.Min2;
                break;
            case enumTimeScale.Min10:
                timeScale = enumTimeScale.Min5;
                break;
            case enumTimeScale.Min30:
                timeScale = enumTimeScale.Min10;
                break;
            case enumTimeScale.Hour1:
                timeScale = enumTimeScale.Min30;
                break;
            case enumTimeScale.Hour2:
                timeScale = enumTimeScale.Hour1;
                break;
            case enumTimeScale.Hour4:
                timeScale = enumTimeScale.Hour2;
                break;
            case enumTimeScale.Hour6:
                timeScale = enumTimeScale.Hour4;
                break;
        }
    }
    /// <summary>
    /// Steps to the next coarser time scale, stopping at Hour6, which has no case.
    /// </summary>
    public void TimeReduction()																     //時間軸を広げる
    {
        switch (timeScale)
        {
            case enumTimeScale.Sec5:
                timeScale = enumTimeScale.Sec10;
                break;
            case enumTimeScale.Sec10:
                timeScale = enumTimeScale.Sec30;
                break;
            case enumTimeScale.Sec30:
                timeScale = enumTimeScale.Min1;
                break;
            case enumTimeScale.Min1:
                timeScale = enumTimeScale.Min2;
                break;
            case enumTimeScale.Min2:
                timeScale = enumTimeScale.Min5;
                break;
            case enumTimeScale.Min5:
                timeScale = enumTimeScale.Min10;
                break;
            case enumTimeScale.Min10:
                timeScale = enumTimeScale.Min30;
                break;
            case enumTimeScale.Min30:
                timeScale = enumTimeScale.Hour1;
                break;
            case enumTimeScale.Hour1:
                timeScale = enumTimeScale.Hour2;
                break;
            case enumTimeScale.Hour2:
                timeScale = enumTimeScale.Hour4;
                break;
            case enumTimeScale.Hour4:
                timeScale = enumTimeScale.Hour6;
                break;
        }
    }
    /// <summary>
    /// Steps to the next finer temperature scale; Cd1 has no case and stays as it is.
    /// </summary>
    public void TempExpansion() 												                 //温度軸を縮める
    {
        switch (tempScale)
        {
            case enumTempScale.Cd2:
                tempScale = enumTempScale.Cd1;
                break;
            case enumTempScale.Cd5:
                tempScale = enumTempScale.Cd2;
                break;
            case enumTempScale.Cd10:
                tempScale = enumTempScale.Cd5;
                break;
            case enumTempScale.Cd20:
                tempScale = enumTempScale.Cd10;
                break;
        }
    }
    /// <summary>
    /// Steps to the next coarser temperature scale, up to Cd20, which has no case.
    /// </summary>
    public void TempReduction()
    {
        switch (tempScale)
        {
            case enumTempScale.Cd1:
                tempScale = enumTempScale.Cd2;
                break;
            case enumTempScale.Cd2:
                tempScale = enumTempScale.Cd5;
                break;
            case enumTempScale.Cd5:
                tempScale = enumTempScale.Cd10;
                break;
            case enumTempScale.Cd10:
                tempScale = enumTempScale.Cd20;
                break;
        }
    }
    /// <summary>
    /// While BulletinBoard.isFormActivate is true, entering is ignored, including the base handler.
    /// InErea is then not set, so this entry does not enable wheel zoom.
    /// </summary>
    protected override void OnMouseEnter(EventArgs e)
    {
        if (BulletinBoard.isFormActivate)
        {
            return;
        }

        this.Focus();
        InErea = true;
        base.OnMouseEnter(e);
    }

    /// <summary>
    /// Same guard. Otherwise it turns off wheel zoom, moves focus to PB and re-arms the axis
    /// tooltip for the next entry.
    /// </summary>
    protected override void OnMouseLeave(EventArgs e)
    {
        if (BulletinBoard.isFormActivate)
        {
            return;
        }

        InErea = false;
        PB.Focus();
        isShown = false;
        base.OnMouseLeave(e);
    }

    /// <summary>
    /// Sets a hint tooltip on the panel itself when the pointer moves into the band below PB (time
    /// axis) or the strip to the left of PB (temperature axis).
    /// </summary>
    protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
    {
        if (e.X >= PB.Left && e.X <= PB.Right && e.Y >= PB.Bottom && e.Y <= this.Bottom && !(isShown))                    //時間軸
        {
            // tp is created by its field initializer; this only recreates it if it has been set to
            // null.
            if (tp == null)
            {
                tp = new ToolTip();
            }
            tp.InitialDelay = 500;
            tp.ReshowDelay = 3000;
            tp.ShowAlways = true;
            tp.SetToolTip(this, lag.get_string(Lag.strList.ScrollTime));
            isShown = true;
        }
        else if (e.X >= 0 && e.X <= PB.Left && e.Y >= 0 && e.Y <= PB.Bottom && !(isShown))                     //温度軸
        {
            if (tp == null)
            {
                tp = new ToolTip();
            }
            tp.InitialDelay = 500;
            tp.ReshowDelay = 3000;
            tp.ShowAlways = true;
            tp.SetToolTip(this, lag.get_string(Lag.strList.ScrollTemp));
            isShown = true;
        }
        else if (!(e.X >= PB.Left && e.X <= PB.Right && e.Y >= PB.Bottom) && !(e.X <= PB.Left && e.Y <= PB.Bottom))
        {
            // Outside both axis areas, so the tooltip is set again on entering either of them.
            isShown = false;
        }
        base.OnMouseMove(e);
    }

    /// <summary>
    /// The paint order is grid, data, cursor, then message, so each layer is drawn over the one
    /// before. Sample drawing holds PeripheralOperation.LockObject for its whole run.
    /// </summary>
    private void PB_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
        DrawRule(e);                                                                                            //目盛描画
        lock (PeripheralOperation.LockObject)
        {
            DrawData(e);                                                                                            //点描画
        }
        if (isMouseDown)
        {
            DrawVerticalLine(e);
        }

        if (ShowFlg)
        {
            DrawMessage(e);
        }
    }

    /// <summary>
    /// Draws the axis decoration in the panel area around PB, so it is repainted with the panel and
    /// not by PB's own refreshes.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        // The two label fonts are made once per paint and released at its end.
        Font font8 = new Font(strFont, 8, FontStyle.Regular);
        Font font10 = new Font(strFont, 10, FontStyle.Regular);
        // Seven date labels, one every two divisions and 100 pixels apart, run from startTime to
        // endTime. With Min5 from 10:00 on day 14 they read 14/10:00:00, 14/10:10:00 and so on up
        // to 14/11:00:00.
        for (int i = 0; i < 7; i++)
        {
            int s = (int)timeScale * i * 2;
            DateTime dt = startTime + new TimeSpan(0, 0, s);
            string strTemp = dt.Day.ToString() + "/" + dt.TimeOfDay.ToString();
            e.Graphics.DrawString(strTemp, font8,
                Brushes.Black, new PointF(PB.Left - 20 + i * 100, PB.Bottom + 7));
        }
        // These lines draw a double-headed arrow 50 pixels wide above the right end of PB, the
        // width of one time division, captioned with the time per division.
        e.Graphics.DrawLine(Pens.Black,
                new Point(PB.Right - 98, PB.Top), new Point(PB.Right - 98, PB.Top - 10));
        e.Graphics.DrawLine(Pens.Black,
                new Point(PB.Right - 48, PB.Top), new Point(PB.Right - 48, PB.Top - 10));
        e.Graphics.DrawLine(Pens.Black,
                new Point(PB.Right - 98, PB.Top - 7), new Point(PB.Right - 48, PB.Top - 7));       //(98,-7)⇔(48,-7)
        e.Graphics.DrawLine(Pens.Black,
                new Point(PB.Right - 98, PB.Top - 7), new Point(PB.Right - 88, PB.Top - 9));
        e.Graphics.DrawLine(Pens.Black,
                new Point(PB.Right - 98, PB.Top - 7), new Point(PB.Right - 88, PB.Top - 5));
        e.Graphics.DrawLine(Pens.Black,
                new Point(PB.Right - 58, PB.Top - 5), new Point(PB.Right - 48, PB.Top - 7));
        e.Graphics.DrawLine(Pens.Black,
                new Point(PB.Right - 58, PB.Top - 9), new Point(PB.Right - 48, PB.Top - 7));       //方向矢印
        // Picks the caption for the current scale; NonStr remains if no case matches.
        Lag.strList strTimeScale = Lag.strList.NonStr;
        switch (timeScale)
        {
            case enumTimeScale.Sec5:
                strTimeScale = Lag.strList.Time5sec;
                break;
            case enumTimeScale.Sec10:
                strTimeScale = Lag.strList.Time10sec;
                break;
            case enumTimeScale.Sec30:
                strTimeScale = Lag.strList.Time30sec;
                break;
            case enumTimeScale.Min1:
                strTimeScale = Lag.strList.Time1min;
                break;
            case enumTimeScale.Min2:
                strTimeScale = Lag.strList.Time2min;
                break;
            case enumTimeScale.Min5:
                strTimeScale = Lag.strList.Time5min;
                break;
            case enumTimeScale.Min10:
                strTimeScale = Lag.strList.Time10min;
                break;
            case enumTimeScale.Min30:
                strTimeScale = Lag.strList.Time30min;
                break;
            case enumTimeScale.Hour1:
                strTimeScale = Lag.strList.Time1hour;
                break;
            case enumTimeScale.Hour2:
                strTimeScale = Lag.strList.Time2hour;
                break;
            case enumTimeScale.Hour4:
                strTimeScale = Lag.strList.Time4hour;
                break;
            case enumTimeScale.Hour6:
                strTimeScale = Lag.strList.Time6hour;
                break;
        }
        e.Graphics.DrawString(lag.get_string(strTimeScale), font8,
             Brushes.Black, new PointF(PB.Right - 90, PB.Top - 25));                  //一目盛あたりの駆動時間
        e.Graphics.DrawString(lag.get_string(Lag.strList.TimeLabel), font8,
             Brushes.Black, new PointF(PB.Left + 250, PB.Bottom + 25));               //時間軸ラベル

        // Eleven temperature labels, one per grid line from the bottom edge up, 50 pixels apart.
        // With StartTemp 20 and Cd5 they read 20, 25 and so on up to 70.
        for (int i = 0; i < 11; i++)
        {
            string strTemp = Convert.ToString(startTemp + i * (int)tempScale);
            e.Graphics.DrawString(strTemp, font8,
                    Brushes.Black, new PointF(PB.Left - 25, PB.Bottom - 5 - i * 50));
        }
        // A vertical double-headed arrow to the right of PB, 50 pixels tall, spans one temperature
        // division and is captioned with the degrees per division.
        e.Graphics.DrawLine(Pens.Black,
                new Point(PB.Right, PB.Top + 52), new Point(PB.Right + 10, PB.Top + 52));
        e.Graphics.DrawLine(Pens.Black,
                new Point(PB.Right, PB.Top + 102), new Point(PB.Right + 10, PB.Top + 102));
        e.Graphics.DrawLine(Pens.Black,
                new Point(PB.Right + 7, PB.Top + 52), new Point(PB.Right + 7, PB.Top + 102));
        e.Graphics.DrawLine(Pens.Black,
                new Point(PB.Right + 7, PB.Top + 52), new Point(PB.Right + 9, PB.Top + 62));
        e.Graphics.DrawLine(Pens.Black,
                new Point(PB.Right + 7, PB.Top + 52), new Point(PB.Right + 5, PB.Top + 62));
        e.Graphics.DrawLine(Pens.Black,
                new Point(PB.Right + 9, PB.Top + 92), new Point(PB.Right + 7, PB.Top + 102));
        e.Graphics.DrawLine(Pens.Black,
                new Point(PB.Right + 5, PB.Top + 92), new Point(PB.Right + 7, PB.Top + 102));
        Lag.strList strTempScale = Lag.strList.NonStr;
        switch (tempScale)
        {
            case enumTempScale.Cd1:
                strTempScale = Lag.strList.Temp1c;
                break;
            case enumTempScale.Cd2:
                strTempScale = Lag.strList.Temp2c;
                break;
            case enumTempScale.Cd5:
                strTempScale = Lag.strList.Temp5c;
                break;
            case enumTempScale.Cd10:
                strTempScale = Lag.strList.Temp10c;
                break;
            case enumTempScale.Cd20:
                strTempScale = Lag.strList.Temp20c;
                break;
        }
        e.Graphics.DrawString(lag.get_string(strTempScale), font10,
                Brushes.Black, new PointF(PB.Right + 8, PB.Top + 67));                    //一目もりあたりの調整温度
        // The axis title is drawn with the graphics rotated by 270 degrees so it runs along the
        // temperature axis.
        e.Graphics.RotateTransform(270);
        e.Graphics.DrawString(lag.get_string(Lag.strList.TempLabel), font10,
                Brushes.Black, new PointF(-300, 10));                                  //温度軸ラベル
        e.Graphics.RotateTransform(0);
        font8.Dispose();
        font10.Dispose();
        base.OnPaint(e);
    }

    /// <summary>
    /// Draws 11 vertical and 9 horizontal light gray grid lines. Integer division of the 600 and
    /// 500 pixel sizes by 12 and 10 gives a 50-pixel step, which matches the label spacing in
    /// OnPaint.
    /// </summary>
    private void DrawRule (PaintEventArgs e)                                                                    //目盛点描画
    {
        Pen pen = new Pen(Color.LightGray, 1);
        for (int i = 1; i < 12; i++)
        {
            e.Graphics.DrawLine(pen,
                new Point(i * (PB.Width / 12), 0),
                new Point(i * (PB.Width / 12), PB.Height));
        }
        for (int i = 1; i < 10; i++)
        {
            e.Graphics.DrawLine(pen,
                new Point(0, i * (PB.Height / 10)),
                new Point(PB.Width, i * (PB.Height / 10)));
        }
        pen.Dispose();
    }

    /// <summary>
    /// Converts each sample between startTime and endTime, both inclusive, into PB pixels and draws
    /// SV, PV and MV as runs of lines. A list with fewer than two samples draws nothing. In New
    /// mode the list is walked while MainForm.lockObject is held.
    /// </summary>
    private void DrawData(PaintEventArgs e)                                                                     //点描画
    {
        #region カスタマイズ
        if (Mode == GraphMode.New)
        {
            if (lstData.Count <= 1)
            {
                return;
            }

            var lstPointSV = new List<PointF>();
            var lstPointPV = new List<PointF>();
            var lstPointMV = new List<PointF>();
            lock (MainForm.lockObject)
            {
                foreach (var time in lstData.Keys)
                {
                    if (time < startTime)
                    {
                        continue;
                    }
                    if (time > endTime)
                    {
                        continue;
                    }

                    // A sample with SV of 4999 or more ends the current run. What was gathered is
                    // drawn and a new run begins, so the lines are not joined across it. The
                    // marker itself is never a point, even when no run has been gathered yet.
                    if (lstData[time].SV >= 4999.0f)
                    {
                        DrawLinesByPointF(lstPointSV, lstPointPV, lstPointMV, e);
                        lstPointSV.Clear();
                        lstPointPV.Clear();
                        lstPointMV.Clear();
                        continue;
                    }

                    // X is the seconds from the start times the pixels per second. With Min5, 600
                    // / 3600 gives 1/6 pixel per second, so a sample 15 minutes in lands at x 150.
                    TimeSpan span = time - startTime;
                    float X = Convert.ToSingle(span.TotalSeconds * (600d / (12d * (int)timeScale)));
                    double dspSV = lstData[time].SV - StartTemp;
                    double dspPV = lstData[time].PV - StartTemp;
                    double dspMV = lstData[time].MV - StartTemp;
                    // Y scales the offset above StartTemp at 500 pixels per 10 divisions and flips
                    // it, since pixel y grows downward. With Cd20 and StartTemp 0, a PV of 55
                    // gives 137.5 and so y 362.5. Values outside the range land outside PB and are
                    // clipped.
                    double SV2CmPos = (dspSV * 500d) / ((int)tempScale * 10d);
                    double PV2CmPos = (dspPV * 500d) / ((int)tempScale * 10d);
                    double MV2CmPos = (dspMV * 500d) / ((int)tempScale * 10d);
                    float poSV = Convert.ToSingle(500 - SV2CmPos);
                    float poPV = Convert.ToSingle(500 - PV2CmPos);
                    float poMV = Convert.ToSingle(500 - MV2CmPos);

                    lstPointSV.Add(new PointF(X, poSV));
                    lstPointPV.Add(new PointF(X, poPV));
                    lstPointMV.Add(new PointF(X, poMV));
                }
            }
            // Draws the run left over after the last marker; DrawLinesByPointF drops a run of one
            // point.
            if (lstPointSV.Count >= 1)
            {
                DrawLinesByPointF(lstPointSV, lstPointPV, lstPointMV, e);
            }
        }
        else
        {
            if (lstDataOld.Count <= 1)
            {
                return;
            }

            var lstPointSV = new List<PointF>();
            var lstPointPV = new List<PointF>();
            var lstPointMV = new List<PointF>();
            foreach (var time in lstDataOld.Keys)
            {
                if (time < startTime)
                {
                    continue;
                }
                if (time > endTime)
                {
                    continue;
                }

                if (lstDataOld[time].SV >= 4999.0f)
                {
                    DrawLinesByPointF(lstPointSV, lstPointPV, lstPointMV, e);
                    lstPointSV.Clear();
                    lstPointPV.Clear();
                    lstPointMV.Clear();
                    continue;
                }

                TimeSpan span = time - startTime;
                float X = Convert.ToSingle(span.TotalSeconds * (600d / (12d * (int)timeScale)));
                double dspSV = lstDataOld[time].SV - StartTemp;
                double dspPV = lstDataOld[time].PV - StartTemp;
                double dspMV = lstDataOld[time].MV - StartTemp;
                double SV2CmPos = (dspSV * 500d) / ((int)tempScale * 10d);
                double PV2CmPos = (dspPV * 500d) / ((int)tempScale * 10d);
                double MV2CmPos = (dspMV * 500d) / ((int)tempScale * 10d);
                float poSV = Convert.ToSingle(500 - SV2CmPos);
                float poPV = Convert.ToSingle(500 - PV2CmPos);
                float poMV = Convert.ToSingle(500 - MV2CmPos);

                lstPointSV.Add(new PointF(X, poSV));
                lstPointPV.Add(new PointF(X, poPV));
                lstPointMV.Add(new PointF(X, poMV));
            }
            if (lstPointSV.Count >= 1)
            {
                DrawLinesByPointF(lstPointSV, lstPointPV, lstPointMV, e);
            }
        }
        #endregion カスタマイズ
    }

    /// <summary>
    /// Draws the three series from matching point lists. The line width shrinks as the time scale
    /// coarsens, from 2 pixels at Sec5 and Sec10 down to 0.4 at Hour6.
    /// </summary>
    private void DrawLinesByPointF(
        List<PointF> lstSV, List<PointF> lstPV, List<PointF> lstMV, PaintEventArgs e)
    {
        // Graphics.DrawLines throws for fewer than two points, so a run with a single point (or
        // none) is dropped.
        if (lstSV.Count <= 1 || lstPV.Count <= 1 || lstMV.Count <= 1)
        {
            return;
        }
        // The lists are copied into arrays because Graphics.DrawLines takes an array of points.
        var pointsSV = new PointF[lstSV.Count];
        var pointsPV = new PointF[lstPV.Count];
        var pointsMV = new PointF[lstMV.Count];
        lstSV.CopyTo(pointsSV);
        lstPV.CopyTo(pointsPV);
        lstMV.CopyTo(pointsMV);

        float fweigth = 2.0f;
        switch (timeScale)
        {
            case enumTimeScale.Sec5:
                fweigth = 2.0f;
                break;
            case enumTimeScale.Sec10:
                fweigth = 2f;
                break;
            case enumTimeScale.Sec30:
                fweigth = 1.8f;
                break;
            case enumTimeScale.Min1:
                fweigth = 1.4f;
                break;
            case enumTimeScale.Min2:
                fweigth = 1.4f;
                break;
            case enumTimeScale.Min5:
                fweigth = 1.4f;
                break;
            case enumTimeScale.Min10:
                fweigth = 1.2f;
                break;
            case enumTimeScale.Min30:
                fweigth = 1f;
                break;
            case enumTimeScale.Hour1:
                fweigth = 0.8f;
                break;
            case enumTimeScale.Hour2:
                fweigth = 0.6f;
                break;
            case enumTimeScale.Hour4:
                fweigth = 0.5f;
                break;
            case enumTimeScale.Hour6:
                fweigth = 0.4f;
                break;
        }

        // Turns on anti-aliased drawing for the lines.
        e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
        e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
        e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

        // Green Line draw
        if (BulletinBoard.ShowMV == true)
        {
            // MV is drawn first, and only when BulletinBoard.ShowMV is true, so SV in blue and
            // then PV in red are painted over it.
            using (Pen pen = new Pen(Color.Green, fweigth))
                e.Graphics.DrawLines(pen, pointsMV);
        }

        using (Pen pen = new Pen(Color.Blue, fweigth))
            e.Graphics.DrawLines(pen, pointsSV);
        using (Pen pen = new Pen(Color.Red, fweigth))
            e.Graphics.DrawLines(pen, pointsPV);
    }

    // The live redraw timer goes with the panel.
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            tm.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Switching to New gives a white background and starts the 3-second repaint timer; any other
    /// mode uses a light pink background and stops the timer. Setting the mode does not move the
    /// window.
    /// </summary>
    public GraphMode Mode
    {
        set
        {
            mode = value;
            if (mode == GraphMode.New)
            {
                PB.BackColor = Color.White;
                tm.Start();
            }
            else
            {
                PB.BackColor = Color.LavenderBlush;
                tm.Stop();
            }
        }
        get
        {
            return mode;
        }
    }
    /// <summary>
    /// Overrides the background until Mode is next assigned, which resets it.
    /// </summary>
    public Color GraphEreaColor
    {
        set
        {
            PB.BackColor = value;
        }
    }
    /// <summary>
    /// Repaints only PB, so new samples in the live list are drawn as lines. startTime is not
    /// moved, so only samples inside the current window show, and the panel's labels are not
    /// redrawn.
    /// </summary>
    private void tm_Tick(object sender, EventArgs e)
    {
        if (mode == GraphMode.New)
        {
            PB.Refresh();
        }
    }
    /// <summary>
    /// Fits the window to the data. It finds the oldest and newest keys from 1900 on, picks the
    /// smallest time scale whose 12-division window covers their span and starts the window at the
    /// oldest sample. It then sizes the temperature axis from the minimum and maximum held in
    /// strTemperature's static members. A list with fewer than two keys leaves everything
    /// unchanged.
    /// </summary>
    public void AutoScale()
    {
        DateTime dtOldest, dtNewest;
        if (Mode == GraphMode.New)
        {
            if (lstData.Keys.Count <= 1)
            {
                return;
            }
            int i = 0;
            do
            {
                dtOldest = lstData.Keys[i];
                i++;
            } while (dtOldest < new DateTime(1900, 1, 1));
            // i is reset to 1 so the backward scan starts at the last key.
            i = 1;
            do
            {
                dtNewest = lstData.Keys[lstData.Keys.Count - i];
                i++;
            } while (dtNewest < new DateTime(1900, 1, 1));
        }
        else
        {
            if (lstDataOld.Keys.Count <= 1)
            {
                return;
            }
            int i = 0;
            do
            {
                dtOldest = lstDataOld.Keys[i];
                i++;
            } while (dtOldest < new DateTime(1900, 1, 1));
            i = 1;
            do
            {
                dtNewest = lstDataOld.Keys[lstDataOld.Keys.Count - i];
                i++;
            } while (dtNewest < new DateTime(1900, 1, 1));
        }
        // Each bound is the full 12-division window of the scale it selects: 60 s for Sec5, 720 s
        // for Min1, 3600 s for Min5 and so on. A span of 50 minutes (3000 s) gets Min5, a one-hour
        // window.
        TimeSpan offset = dtNewest - dtOldest;
        if (offset.TotalSeconds < 60)
        {
            timeScale = enumTimeScale.Sec5;
        }
        else if (offset.TotalSeconds >= 60 && offset.TotalSeconds < 120)
        {
            timeScale = enumTimeScale.Sec10;
        }
        else if (offset.TotalSeconds >= 120 && offset.TotalSeconds < 360)
        {
            timeScale = enumTimeScale.Sec30;
        }
        else if (offset.TotalSeconds >= 360 && offset.TotalSeconds < 720)
        {
            timeScale = enumTimeScale.Min1;
        }
        else if (offset.TotalSeconds >= 720 && offset.TotalSeconds < 1440)
        {
            timeScale = enumTimeScale.Min2;
        }
        else if (offset.TotalSeconds >= 1440 && offset.TotalSeconds < 3600)
        {
            timeScale = enumTimeScale.Min5;
        }
        else if (offset.TotalSeconds >= 3600 && offset.TotalSeconds < 7200)
        {
            timeScale = enumTimeScale.Min10;
        }
        else if (offset.TotalSeconds >= 7200 && offset.TotalSeconds < 21600)
        {
            timeScale = enumTimeScale.Min30;
        }
        else if (offset.TotalSeconds >= 21600 && offset.TotalSeconds < 43200)
        {
            timeScale = enumTimeScale.Hour1;
        }
        else if (offset.TotalSeconds >= 43200 && offset.TotalSeconds < 86400)
        {
            timeScale = enumTimeScale.Hour2;
        }
        else if (offset.TotalSeconds >= 86400 && offset.TotalSeconds < 172800)
        {
            timeScale = enumTimeScale.Hour4;
        }
        else
        {
            timeScale = enumTimeScale.Hour6;
        }
        // StartTime snaps the oldest sample down to the new grid, so it sits in the first
        // division.
        StartTime = dtOldest;
        float minMax;
        if (Mode == GraphMode.New)
        {
            minMax = strTemperature.NewMax - strTemperature.NewMin;
        }
        else
        {
            minMax = strTemperature.OldMax - strTemperature.OldMin;
        }
        // Each bound is nine divisions of the scale it selects (9 times 1, 2, 5 and 10), leaving
        // one division of headroom. Ranges of 90 or more fall through to the last branch and get
        // Cd20.
        if (minMax < 9)
        {
            tempScale = enumTempScale.Cd1;
        }
        else if (minMax >= 9 && minMax < 18)
        {
            tempScale = enumTempScale.Cd2;
        }
        else if (minMax >= 18 && minMax < 45)
        {
            tempScale = enumTempScale.Cd5;
        }
        else if (minMax >= 45 && minMax < 90)
        {
            tempScale = enumTempScale.Cd10;
        }
        else if (minMax >= 10)
        {
            tempScale = enumTempScale.Cd20;
        }
        // The bottom is set one division below the minimum. The int cast truncates toward zero, so
        // a minimum of -3.7 becomes -3 before the division is subtracted. With a minimum of 22.4,
        // a maximum of 48 and Cd5 (range 25.6), StartTemp is 17 and the top is 67.
        if (Mode == GraphMode.New)
        {
            StartTemp = (int)strTemperature.NewMin - (int)tempScale;
        }
        else
        {
            StartTemp = (int)strTemperature.OldMin - (int)tempScale;
        }
        this.Refresh();
    }
    
    /// <summary>
    /// Draws a dashed green line over the full 500-pixel height at the drag position.
    /// </summary>
    private void DrawVerticalLine(PaintEventArgs e)
    {
        e.Graphics.DrawLine(GreenDashStylePen, new Point(HorizontalPosition, 0), new Point(HorizontalPosition, 500));
    }

    /// <summary>
    /// While the button is held, this maps the pointer x to a time in the window and shows that
    /// sample's values. With a Min5 window (3600 s), x 150 gives 900 s, which is the start plus 15
    /// minutes. Keys must match to the whole second; if none matches exactly, one second later is
    /// tried and then one second earlier.
    /// </summary>
    private void PB_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        if (isMouseDown == true)
        {
            HorizontalPosition = e.X;
            // Uses the window length, endTime minus StartTime, over the 600-pixel plot width,
            // rounded to whole seconds by Convert.ToInt32.
            int Horizontal = Convert.ToInt32(((this.endTime - StartTime).TotalSeconds * ((double)HorizontalPosition / 600.0)));
            DateTime spot = StartTime + new TimeSpan(0, 0, Horizontal);

            int index;
            if (Mode == GraphMode.New)
            {
                index = lstData.IndexOfKey(spot);
                if (index < 0)
                {
                    index = lstData.IndexOfKey(spot + new TimeSpan(0, 0, 1));
                    if (index >= 0)
                    {
                        spot = spot + new TimeSpan(0, 0, 1);
                    }
                }

                if (index < 0)
                {
                    index = lstData.IndexOfKey(spot - new TimeSpan(0, 0, 1));
                    if (index >= 0)
                    {
                        spot = spot - new TimeSpan(0, 0, 1);
                    }
                }

                if (index >= 0)
                {
                    // Only samples with SV under 500 get a read-out, so marker entries (SV 4999 or
                    // more) are never shown; otherwise the previous text stays.
                    if (lstData[spot].SV < 500)
                    {
                        toolTipStr = "Time:" + lstData.Keys[index].ToString() + "\r\n";
                        toolTipStr += "SV:" + lstData[spot].SV.ToString() + "[℃]\r\n";
                        toolTipStr += "PV:" + lstData[spot].PV.ToString() + "[℃]\r\n";

                        // Green Line
                        if (BulletinBoard.ShowMV == true)
                        {
                            toolTipStr += "MV:" + lstData[spot].MV.ToString() + "[%]\r\n";
                        }

                        if (oldtoolTipStr != toolTipStr)
                        {
                            this.tp.SetToolTip(this.PB, toolTipStr);
                        }
                        oldtoolTipStr = toolTipStr;
                    }
                }
            }
            else
            {
                index = lstDataOld.IndexOfKey(spot);
                if (index < 0)
                {
                    index = lstDataOld.IndexOfKey(spot + new TimeSpan(0, 0, 1));
                    if (index >= 0)
                    {
                        spot = spot + new TimeSpan(0, 0, 1);
                    }
                }

                if (index < 0)
                {
                    index = lstDataOld.IndexOfKey(spot - new TimeSpan(0, 0, 1));
                    if (index >= 0)
                    {
                        spot = spot - new TimeSpan(0, 0, 1);
                    }
                }

                if (index >= 0)
                {
                    if (lstDataOld[spot].SV < 500)
                    {
                        toolTipStr = "Time:" + lstDataOld.Keys[index].ToString() + "\r\n";
                        toolTipStr += "SV:" + lstDataOld[spot].SV.ToString() + "[℃]\r\n";
                        toolTipStr += "PV:" + lstDataOld[spot].PV.ToString() + "[℃]\r\n";

                        // Green Line
                        if (BulletinBoard.ShowMV == true)
                        {
                            toolTipStr += "MV:" + lstDataOld[spot].MV.ToString() + "[%]\r\n";
                        }

                        if (oldtoolTipStr != toolTipStr)
                        {
                            this.tp.SetToolTip(this.PB, toolTipStr);
                        }
                        oldtoolTipStr = toolTipStr;
                    }
                }
            }

            // Repaints so the cursor line follows the pointer.
            PB.Refresh();
        }
    }

    /// <summary>
    /// Clearing the flag and repainting removes the cursor line.
    /// </summary>
    private void PB_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        isMouseDown = false;
        PB.Refresh();
    }

    private void PB_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        // The line first appears on the next move, which sets HorizontalPosition.
        isMouseDown = true;
    }

    /// <summary>
    /// Turns on the end message for every later paint of PB and repaints at once.
    /// </summary>
    public void ShowEndMessage()
    {
        ShowFlg = true;
        PB.Refresh();
    }

    /// <summary>
    /// Draws the localized save-finished notice, joined by the localized newline string, in
    /// 12-point bold orange at (142, 130) inside PB.
    /// </summary>
    private void DrawMessage (PaintEventArgs e)
    {
        string str;
        str = lag.get_string(Lag.strList.SaveData_End);
        str += lag.get_string(Lag.strList.NewLine);
        str += lag.get_string(Lag.strList.WaitSecond);
        e.Graphics.DrawString(str, new Font(strFont, 12f, FontStyle.Bold),
            new SolidBrush(Color.Orange), new PointF(142, 130));
    }
    #endregion グラフ表示用
}
