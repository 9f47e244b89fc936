/*
 * Owner-drawn WinForms buttons for playback, paging and scrolling controls. Each button tracks
 * whether the mouse is held down and repaints on press and on release. The icon or label is drawn
 * twice: a dark gray copy offset two pixels down and right acts as a shadow, and a white copy sits
 * on top. While the button is pressed only the white copy is drawn, so it looks pushed in.
 * PlayStopdButton and PauseButton also flip a state on every mouse-up, BtnMove repeats its DoMove
 * event at increasing speed while held, and the text buttons take their font and captions from a
 * Lag instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;

namespace EPMon
{
    /// <summary>
    /// ON/OFF”{^
    /// </summary>

    public class PlayStopdButton : Button
    {
        private bool isMouseDown = false;
        private PlayStopState state;

        public PlayStopdButton()
        {
            // The fixed 70x30 size fits the hard-coded polygon coordinates in OnPaint, which do
            // not scale with the button.
            this.Size = new Size(70, 30);
            BackColor = Color.LightGray;
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            // Refresh repaints at once, so the pressed look shows before the base handler raises
            // MouseDown.
            isMouseDown = true;
            this.Refresh();
            base.OnMouseDown(mevent);
        }
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            isMouseDown = false;
            // The state flips before base.OnMouseUp runs, so MouseUp subscribers already see the
            // new State. It flips on any mouse button. Setting State from code does not refresh,
            // so that change shows only at the next paint.
            if (state == PlayStopState.Play) state = PlayStopState.Stop;
            else state = PlayStopState.Play;

            this.Refresh();
            base.OnMouseUp(mevent);
        }

        public PlayStopState State
        {
            get { return state; }
            set { state = value; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Index 0 holds the shadow polygon and index 1 the face; each face point is the shadow
            // point shifted by (-2,-2). The paint loops below rely on this order.
            List<Point[]> poly = new List<Point[]>();

            //’²®‚·‚é
            if (state == PlayStopState.Play)
            {
                // State Play draws a triangle and any other state draws a square, so the icon
                // always reflects the current State.
                Point[] pt1 = { new Point(27, 7), new Point(27, 27), new Point(47, 17) };
                poly.Add(pt1);
                Point[] pt2 = { new Point(25, 5), new Point(25, 25), new Point(45, 15) };
                poly.Add(pt2);
            }
            else
            {
                Point[] pt1 = { new Point(27, 7), new Point(27, 27), new Point(47, 27), new Point(47, 7) };
                poly.Add(pt1);
                Point[] pt2 = { new Point(25, 5), new Point(25, 25), new Point(45, 25), new Point(45, 5) };
                poly.Add(pt2);
            }

            // While pressed, the shadow at index 0 is skipped and only the face is filled, which
            // makes the icon appear to sink.
            if (isMouseDown)
            {
                int j = 0;
                foreach (Point[] pt in poly)
                {
                    if (j != 0) e.Graphics.FillPolygon(new SolidBrush(Color.White), pt);
                    j++;
                }
            }
            else
            {
                int j = 0;

                foreach (Point[] pt in poly)
                {
                    if (j == 0) e.Graphics.FillPolygon(new SolidBrush(Color.DarkGray), pt);
                    else e.Graphics.FillPolygon(new SolidBrush(Color.White), pt);

                    j++;
                }
            }
        }
    }

    public class SkipButton : Button
    {
        private bool isMouseDown = false;

        public SkipButton()
        {
            this.Size = new Size(70, 30);
            BackColor = Color.LightGray;
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            isMouseDown = true;
            this.Refresh();
            base.OnMouseDown(mevent);
        }
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            // Release only repaints here; this button keeps no state of its own.
            isMouseDown = false;
            this.Refresh();
            base.OnMouseUp(mevent);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);


            // Indices 0 and 1 are the two shadow shapes and indices 2 and 3 their faces, so the
            // paint loops split at j <= 1.
            List<Point[]> poly = new List<Point[]>();

            Point[] pt1 = { new Point(27, 7), new Point(27, 27), new Point(47, 17) };
            poly.Add(pt1);
            Point[] pt2 = { new Point(47, 7), new Point(47, 27), new Point(52, 27), new Point(52, 7) };
            poly.Add(pt2);
            Point[] pt3 = { new Point(25, 5), new Point(25, 25), new Point(45, 15) };
            poly.Add(pt3);
            Point[] pt4 = { new Point(45, 5), new Point(45, 25), new Point(50, 25), new Point(50, 5) };
            poly.Add(pt4);

            if (isMouseDown)
            {
                int j = 0;
                foreach (Point[] pt in poly)
                {
                    if (j > 1) e.Graphics.FillPolygon(new SolidBrush(Color.White), pt);
                    j++;
                }
            }
            else
            {
                int j = 0;
                foreach (Point[] pt in poly)
                {
                    if (j <= 1) e.Graphics.FillPolygon(new SolidBrush(Color.DarkGray), pt);
                    else e.Graphics.FillPolygon(new SolidBrush(Color.White), pt);

                    j++;
                }
            }
        }

    }

    /// <summary>
    ///  ˆêƒXƒeƒbƒv{^
    /// </summary>
    public class PauseButton : Button
    {
        private bool isMouseDown = false;
        private PauseState state;

        public PauseButton()
        {
            this.Size = new Size(70, 30);
            BackColor = Color.LightGray;
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            isMouseDown = true;
            this.Refresh();
            base.OnMouseDown(mevent);
        }
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            isMouseDown = false;
            // Each release toggles between Off and On, and the background stays SteelBlue while
            // On, so the pause appears latched.
            if (state == PauseState.Off)
            {
                state = PauseState.On;
                BackColor = Color.SteelBlue;
            }
            else
            {
                state = PauseState.Off;
                BackColor = Color.LightGray;
            }
            this.Refresh();
            base.OnMouseUp(mevent);
        }
        public PauseState State
        {
            get { return state; }
            // Setting State from code keeps BackColor in step, just as the mouse toggle does.
            set
            {
                state = value;
                if (state == PauseState.On) BackColor = Color.SteelBlue;
                else BackColor = Color.LightGray;
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            List<Point[]> poly = new List<Point[]>();

            //’²®‚·‚é
            Point[] pt1 = { new Point(27, 7), new Point(27, 27), new Point(32, 27), new Point(32, 7) };
            // The two bars follow the same layout: shadows at indices 0 and 1, faces at 2 and 3,
            // matching the j <= 1 split below.
            poly.Add(pt1);
            Point[] pt2 = { new Point(42, 7), new Point(42, 27), new Point(47, 27), new Point(47, 7) };
            poly.Add(pt2);
            Point[] pt3 = { new Point(25, 5), new Point(25, 25), new Point(30, 25), new Point(30, 5) };
            poly.Add(pt3);
            Point[] pt4 = { new Point(40, 5), new Point(40, 25), new Point(45, 25), new Point(45, 5) };
            poly.Add(pt4);

            if (isMouseDown)
            {
                int j = 0;
                foreach (Point[] pt in poly)
                {
                    if (j > 1) e.Graphics.FillPolygon(new SolidBrush(Color.White), pt);
                    j++;
                }
            }
            else
            {
                int j = 0;
                foreach (Point[] pt in poly)
                {
                    if (j <= 1) e.Graphics.FillPolygon(new SolidBrush(Color.DarkGray), pt);
                    else e.Graphics.FillPolygon(new SolidBrush(Color.White), pt);

                    j++;
                }
            }
        }
    }

    /// <summary>
    ///  •Â‚¶‚é{^
    /// </summary>
    public class CloseButton : Button
    {
        private bool isMouseDown = false;
        /// <summary>
        /// Supplies the font name and caption text that OnPaint looks up on each paint.
        /// </summary>
        private Lag lag;

        public CloseButton(Lag lag)
        {
            this.Size = new Size(70, 30);
            BackColor = Color.LightGray;
            this.lag = lag;
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            isMouseDown = true;
            this.Refresh();
            base.OnMouseDown(mevent);
        }
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            isMouseDown = false;
            this.Refresh();
            base.OnMouseUp(mevent);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            string font;
            // The font name and caption are fetched from lag on every paint instead of being
            // cached.
            font = lag.get_string(Lag.strList.Font);

            string str;
            str = lag.get_string(Lag.strList.Close);

            if (isMouseDown)
            {
                // While pressed, only the white caption is drawn at (8,5). When released, a dark
                // gray copy is drawn first at (10,7) as its shadow.
                e.Graphics.DrawString(str, new Font(font, 12, FontStyle.Bold),

                                        new SolidBrush(Color.White),
                                        new PointF(8f, 5));
            }
            else
            {
                e.Graphics.DrawString(str,
                                        new Font(font, 12, FontStyle.Bold),
                                        new SolidBrush(Color.DarkGray),
                                        new PointF(10f, 7));

                e.Graphics.DrawString(str,
                                        new Font(font, 12, FontStyle.Bold),
                                        new SolidBrush(Color.White),
                                        new PointF(8f, 5));
            }
        }
    }

    /// <summary>
    /// •¶š‚Ì‚Â‚¢‚½•W€”{^‚Ì‚İ
    /// </summary>
    public class MojiButton : Button
    {
        private Lag lag;
        private bool isMouseDown = false;
        private string moji;

        /// <summary>
        /// This constructor leaves lag and moji null. set_str must be called before the button
        /// paints, because OnPaint and get_font_size read both fields.
        /// </summary>
        public MojiButton()
        {
        }

        public MojiButton(Lag lag, string str)
        {
            this.Size = new Size(70, 30);
            BackColor = Color.LightGray;
            this.lag = lag;
            moji = str;
        }

        /// <summary>
        /// Performs the same setup as the two-argument constructor, for buttons created with the
        /// empty one.
        /// </summary>
        public void set_str(Lag lag, string str)
        {
            this.Size = new Size(70, 30);
            BackColor = Color.LightGray;
            this.lag = lag;
            moji = str;
        }

        /// <summary>
        /// Japanese captions always get size 8. Other captions get 9 when longer than 20 characters
        /// and 10 otherwise, so a 15-character English caption uses 10 and a 25-character one uses
        /// 9.
        /// </summary>
        private int get_font_size()
        {
            int len = moji.Length;
            int fsize = 8;

            if (lag.get_language() == Lag.langList.Japanese)
            {

                if (len > 20) fsize = 8;
                else if (len > 10) fsize = 8;
                else fsize = 8;
            }
            else
            {
                if (len > 20) fsize = 9;
                else if (len > 10) fsize = 10;
                else fsize = 10;

            }
            return fsize;
        }


        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            isMouseDown = true;
            this.Refresh();
            base.OnMouseDown(mevent);
        }
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            isMouseDown = false;
            this.Refresh();
            base.OnMouseUp(mevent);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);


            string font;
            font = lag.get_string(Lag.strList.Font);

            int fsize;
            fsize = get_font_size();

            FontStyle style;
            Color color;

            // Japanese captions are drawn white with a dark gray shadow; captions in other
            // languages are drawn black with no shadow.
            if (lag.get_language() == Lag.langList.Japanese)
            {
                style = FontStyle.Bold;
                color = Color.White;
            }
            else
            {
                style = FontStyle.Bold;
                color = Color.Black;
            }

            Font f = new Font(font, fsize, style);
            SolidBrush b = new SolidBrush(color);
            if (isMouseDown)
            {
                e.Graphics.DrawString(moji, f,

                                        b,
                                        new PointF(3, 8));
            }
            else
            {
                // The shadow copy at (5,10) is drawn only for Japanese captions, and only while
                // the button is released.
                if (lag.get_language() == Lag.langList.Japanese)
                {
                    e.Graphics.DrawString(moji,
                                            f,
                                            Brushes.DarkGray,
                                            new PointF(5, 10));
                }

                e.Graphics.DrawString(moji,
                                        f,
                                        b,
                                        new PointF(3, 8));
            }
            // The font and brush are created on every paint and released here.
            f.Dispose();
            b.Dispose();
        }
    }

    public class BtnMove : Button
    {
        private Lag lag;

        /// <summary>
        /// Kind decides the size, the icon, the tooltip and whether the button auto-repeats. It is
        /// read on every paint and mouse event.
        /// </summary>
        public enumBtnMove Kind;
        /// <summary>
        /// Counts timer ticks since the press and sets the repeat speed; it is reset to 0 on
        /// release.
        /// </summary>
        private int Cnt;
        private bool isDown;

        private ToolTip tp;

        /// <summary>
        /// This is a WinForms timer, so Tick and the DoMove calls it makes run on the UI thread.
        /// </summary>
        private System.Windows.Forms.Timer tm = new Timer();

        public delegate void DoMoveEventHandler();
        /// <summary>
        /// Raised once on press and again on each timer tick for the four arrow kinds. It is
        /// invoked without a null check, so a handler must be attached before those buttons are
        /// pressed.
        /// </summary>
        public event DoMoveEventHandler DoMove;

        public BtnMove(Lag lag, enumBtnMove kind)
        {
            Kind = kind;
            this.lag = lag;

            // Horizontal kinds are 50x20 and the rest, Up and Down, are 20x50, matching the point
            // coordinates in OnPaint.
            if (kind == enumBtnMove.Left || kind == enumBtnMove.Right
                    || kind == enumBtnMove.RightEnd
                     || kind == enumBtnMove.LeftEnd
                      || kind == enumBtnMove.LeftScroll
                       || kind == enumBtnMove.RightScroll
                        || kind == enumBtnMove.Stop)
            {

                Size = new System.Drawing.Size(50, 20);
            }
            else
            {
                Size = new System.Drawing.Size(20, 50);
            }

            BackColor = SystemColors.Control;

            tm.Tick += new EventHandler(tm_Tick);
        }



        void tm_Tick(object sender, EventArgs e)
        {
            // The first four ticks come 1000 ms apart. The ticks with Cnt 3 and 4 set 500 ms, 5
            // and 6 set 250, 7 and 8 set 125, and from 9 on 65 ms. Each new interval applies from
            // the following tick.
            if (Cnt > 2)
            {
                if (Cnt > 2 && Cnt <= 4) tm.Interval = 500;
                else if (Cnt > 4 && Cnt <= 6) tm.Interval = 250;
                else if (Cnt > 6 && Cnt <= 8) tm.Interval = 125;
                else if (Cnt > 8)
                {
                    tm.Interval = 65;
                    // Pinning Cnt at 9 (10 after the increment) stops it growing however long the
                    // button is held, and keeps the rate at 65 ms.
                    Cnt = 9;
                }
            }

            DoMove();

            Cnt++;
        }


        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            isDown = true;
            this.Refresh();

            // Only the four single-step arrows repeat. The End, Scroll and Stop kinds neither call
            // DoMove nor start the timer here.
            if (Kind == enumBtnMove.Left || Kind == enumBtnMove.Right
                    || Kind == enumBtnMove.Up || Kind == enumBtnMove.Down)
            {
                DoMove();
                // The first repeat waits a full second, so a quick click moves exactly once.
                tm.Interval = 1000;
                tm.Start();
            }

            base.OnMouseDown(mevent);
        }
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            isDown = false;
            this.Refresh();


            if (Kind == enumBtnMove.Left || Kind == enumBtnMove.Right
                || Kind == enumBtnMove.Up || Kind == enumBtnMove.Down)
            {
                // Stopping the timer and zeroing Cnt makes the next press start again from the
                // slow 1000 ms rate.
                tm.Stop();
                Cnt = 0;
            }
            base.OnMouseUp(mevent);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            // One ToolTip is created on the first hover and reused afterwards. Its text is set
            // again on each enter from the current Kind and the lag strings.
            if (tp == null) tp = new ToolTip();

            tp.InitialDelay = 500;
            tp.ReshowDelay = 3000;
            tp.ShowAlways = true;

            switch (Kind)
            {
                case enumBtnMove.Left:
                    tp.SetToolTip(this, lag.get_string(Lag.strList.ResetTime));
                    break;
                case enumBtnMove.Right:
                    tp.SetToolTip(this, lag.get_string(Lag.strList.AdvTime));
                    break;
                case enumBtnMove.Up:
                    tp.SetToolTip(this, lag.get_string(Lag.strList.MoveHiTemp));
                    break;
                case enumBtnMove.Down:
                    tp.SetToolTip(this, lag.get_string(Lag.strList.MoveLoTemp));
                    break;

                case enumBtnMove.RightEnd:
                    tp.SetToolTip(this, lag.get_string(Lag.strList.MoveBtmData));
                    break;
                case enumBtnMove.LeftEnd:
                    tp.SetToolTip(this, lag.get_string(Lag.strList.MoveTopData));
                    break;
                case enumBtnMove.LeftScroll:
                    tp.SetToolTip(this, lag.get_string(Lag.strList.SclTopData));
                    break;
                case enumBtnMove.RightScroll:
                    tp.SetToolTip(this, lag.get_string(Lag.strList.SclBtmData));
                    break;

                case enumBtnMove.Stop:
                    tp.SetToolTip(this, lag.get_string(Lag.strList.StopScl));
                    break;
            }

            base.OnMouseEnter(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            List<Point[]> poly = new List<Point[]>();

            Point[] p1;
            Point[] pt;


            // The array length depends on Kind: 8 points for the End kinds, 7 for Scroll, 4 for
            // Stop and 3 for the arrows. A Kind with no case below leaves its points at (0,0).
            if (Kind == enumBtnMove.RightEnd || Kind == enumBtnMove.LeftEnd) //4['j2[
            {
                p1 = new Point[8];
                pt = new Point[8];
            }
            else if (Kind == enumBtnMove.RightScroll || Kind == enumBtnMove.LeftScroll) //6['j2[
            {
                p1 = new Point[7];
                pt = new Point[7];
            }
            else if (Kind == enumBtnMove.Stop) //6['j2[
            {
                p1 = new Point[4];
                pt = new Point[4];
            }
            else
            {
                p1 = new Point[3];
                pt = new Point[3];
            }

            switch (Kind)
            {
                // In every case p1 is the shadow and pt the face, with each p1 point two pixels
                // right of and below the matching pt point.
                case enumBtnMove.Right:
                    p1[0] = new Point(18, 4);
                    p1[1] = new Point(18, 16);
                    p1[2] = new Point(36, 10);
                    pt[0] = new Point(16, 2);
                    pt[1] = new Point(16, 14);
                    pt[2] = new Point(34, 8);
                    break;

                case enumBtnMove.Left:
                    p1[0] = new Point(36, 4);
                    p1[1] = new Point(36, 16);
                    p1[2] = new Point(18, 10);
                    pt[0] = new Point(34, 2);
                    pt[1] = new Point(34, 14);
                    pt[2] = new Point(16, 8);
                    break;

                case enumBtnMove.Up:
                    p1[0] = new Point(10, 18);
                    p1[1] = new Point(4, 36);
                    p1[2] = new Point(16, 36);
                    pt[0] = new Point(8, 16);
                    pt[1] = new Point(2, 34);
                    pt[2] = new Point(14, 34);
                    break;

                case enumBtnMove.Down:
                    p1[0] = new Point(4, 18);
                    p1[1] = new Point(16, 18);
                    p1[2] = new Point(10, 36);
                    pt[0] = new Point(2, 16);
                    pt[1] = new Point(14, 16);
                    pt[2] = new Point(8, 34);
                    break;

                case enumBtnMove.LeftEnd:
                    p1[0] = new Point(16, 4);
                    p1[1] = new Point(16, 16);
                    p1[2] = new Point(20, 16);
                    p1[3] = new Point(20, 10);
                    p1[4] = new Point(32, 16);
                    p1[5] = new Point(32, 4);
                    p1[6] = new Point(20, 10);
                    p1[7] = new Point(20, 4);
                    pt[0] = new Point(14, 2);
                    pt[1] = new Point(14, 14);
                    pt[2] = new Point(18, 14);
                    pt[3] = new Point(18, 8);
                    pt[4] = new Point(30, 14);
                    pt[5] = new Point(30, 2);
                    pt[6] = new Point(18, 8);
                    pt[7] = new Point(18, 2);
                    break;

                case enumBtnMove.RightEnd:
                    p1[0] = new Point(18, 4);
                    p1[1] = new Point(18, 16);
                    p1[2] = new Point(30, 10);
                    p1[3] = new Point(30, 16);
                    p1[4] = new Point(34, 16);
                    p1[5] = new Point(34, 4);
                    p1[6] = new Point(30, 4);
                    p1[7] = new Point(30, 10);
                    pt[0] = new Point(16, 2);
                    pt[1] = new Point(16, 14);
                    pt[2] = new Point(28, 8);
                    pt[3] = new Point(28, 14);
                    pt[4] = new Point(32, 14);
                    pt[5] = new Point(32, 2);
                    pt[6] = new Point(28, 2);
                    pt[7] = new Point(28, 8);
                    break;

                case enumBtnMove.LeftScroll:
                    p1[0] = new Point(13, 10);
                    p1[1] = new Point(25, 16);
                    p1[2] = new Point(25, 10);
                    p1[3] = new Point(37, 16);
                    p1[4] = new Point(37, 4);
                    p1[5] = new Point(25, 10);
                    p1[6] = new Point(25, 4);
                    pt[0] = new Point(11, 8);
                    pt[1] = new Point(23, 14);
                    pt[2] = new Point(23, 8);
                    pt[3] = new Point(35, 14);
                    pt[4] = new Point(35, 2);
                    pt[5] = new Point(23, 8);
                    pt[6] = new Point(23, 2);
                    break;

                case enumBtnMove.RightScroll:
                    p1[0] = new Point(13, 4);
                    p1[1] = new Point(13, 16);
                    p1[2] = new Point(25, 10);
                    p1[3] = new Point(25, 16);
                    p1[4] = new Point(37, 10);
                    p1[5] = new Point(25, 4);
                    p1[6] = new Point(25, 10);
                    pt[0] = new Point(11, 2);
                    pt[1] = new Point(11, 14);
                    pt[2] = new Point(23, 8);
                    pt[3] = new Point(23, 14);
                    pt[4] = new Point(35, 8);
                    pt[5] = new Point(23, 2);
                    pt[6] = new Point(23, 8);
                    break;

                case enumBtnMove.Stop:
                    p1[0] = new Point(19, 4);
                    p1[1] = new Point(19, 16);
                    p1[2] = new Point(31, 16);
                    p1[3] = new Point(31, 4);
                    pt[0] = new Point(17, 2);
                    pt[1] = new Point(17, 14);
                    pt[2] = new Point(29, 14);
                    pt[3] = new Point(29, 2);
                    break;
            }

            // p1 is added first so that index 0 is the shadow, which the pressed loop below skips.
            poly.Add(p1);
            poly.Add(pt);

            if (isDown)
            {
                int j = 0;
                foreach (Point[] lpt in poly)
                {
                    if (j != 0) e.Graphics.FillPolygon(Brushes.White, lpt);
                    j++;
                }
            }
            else
            {
                int j = 0;
                foreach (Point[] lpt in poly)
                {
                    if (j == 0) e.Graphics.FillPolygon(Brushes.DarkGray, lpt);
                    else e.Graphics.FillPolygon(Brushes.White, lpt);

                    j++;
                }
            }
        }



        /// <summary>
        /// Arrow keys pressed without Alt are treated as input keys, so they reach this button's
        /// key events instead of moving focus to another control.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            if ((keyData & Keys.Alt) != Keys.Alt)
            {
                switch (keyData & Keys.KeyCode)
                {
                    case Keys.Up:
                    case Keys.Down:
                    case Keys.Left:
                    case Keys.Right:
                        return true;
                }
            }
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// When the button is disposed, this releases the timer and, if one was created on hover,
        /// the tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                tm.Dispose();
                if (tp != null) tp.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
