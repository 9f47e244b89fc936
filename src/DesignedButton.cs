/*
 * Two owner-drawn Button subclasses that choose their own bold font size to fit the caption and
 * draw it centered. DesignedButton splits its two captions from an "Off,On" string and keeps an
 * On/Off state; setting State or Enabled recolors the face, and the state chooses which caption is
 * painted. DesignedButton2 has one caption, always white, and always draws a shadow, which is red
 * only on a LightCoral face. Both track mouse down and up to drop the shadow while the button is
 * pressed, and both treat arrow keys without Alt as input keys.
 */
using System.Windows.Forms;
using System.Drawing;
using System;

public class DesignedButton : Button
{
    /// <summary>
    /// Rebuilt at the fitted size on each paint and disposed after drawing.
    /// </summary>
    private Font PaintFont;
    private string OnstrDrawString;
    private string OffstrDrawString;
    /// <summary>
    /// True between mouse down and mouse up; while it is set, the caption is drawn without its
    /// shadow.
    /// </summary>
    private bool isMouseDown;
    private enumButtonState state;
    private Lag lag;

    /// <summary>
    /// Splits str at commas: the first part becomes OffstrDrawString, the second OnstrDrawString,
    /// and any further parts are ignored.
    /// </summary>
    public DesignedButton(Lag lag, string str)
    {
        PaintFont = this.Font;
        this.lag = lag;//言語情報

        //「OnoruOhero,OffOruOhero」の形でくる
        char[] delimiterChars = { ',' };
        int cnt = 0;
        foreach (string s in str.Split(delimiterChars))
        {
            switch (cnt)
            {
                case 0: OffstrDrawString = s; break;
                case 1: OnstrDrawString = s; break;
                default: break;
            }
            cnt++;
        }
    }

    /// <summary>
    /// Setting a font repaints at once, but painting refits the size from 20 points, so only this
    /// font's family and its size (for the shadow offset) are used.
    /// </summary>
    public override Font Font
    {
        get { return (base.Font); }
        //文字フォント変更
        set
        {
            base.Font = value;
            PaintFont = value;
            this.Refresh();
        }
    }
    /// <summary>
    /// This hides Control.Text rather than overriding it. The setter takes the captions in the
    /// constructor's "Off,On" form.
    /// </summary>
    public string Text
    {
        get { return OnstrDrawString + "," + OffstrDrawString; }
        set 
        {
            OffstrDrawString = value.Split(',')[0];
            OnstrDrawString = value.Split(',')[1];
            this.Refresh();
        }
    }
    protected override void OnMouseDown(MouseEventArgs mevent)
    {
        //クリック時の反応
        isMouseDown = true;
        this.Refresh();
        base.OnMouseDown(mevent);
    }
    /// <summary>
    /// Setting State recolors only while the button is enabled, so a disabled button stays grey
    /// until OnEnabledChanged applies the state color.
    /// </summary>
    public enumButtonState State
    {
        get { return state; }
        set
        {
            state = value;
            if (this.Enabled)
            {
                this.BackColor = (state == enumButtonState.Off) ? Color.SteelBlue : Color.LightSalmon;
            }
            this.Refresh();
        }
    }
    protected override void OnMouseUp(MouseEventArgs mevent)
    {
        //これしないとドラッグした時にずっとクリックのまま。。。仕様の範囲内？
        isMouseDown = false;
        this.Refresh();        
        base.OnMouseUp(mevent);
    }
    protected override void OnMouseClick(MouseEventArgs e)
    {
        //クリックで押し込む感じでintとか切り替えようとしたけど、
        //他から値変えられる可能性がかなり高くてそこで整合性なくなると思い直した
        //止めました。
        base.OnMouseClick(e); 
    }
    /// <summary>
    /// Toggles the state and recolors the face the same way as the State setter.
    /// </summary>
    public void ActingClick()
    {
        if (state == enumButtonState.Off) { state = enumButtonState.On; }
        else { state = enumButtonState.Off; }

        if (this.Enabled)
        {
            this.BackColor = (state == enumButtonState.Off) ? Color.SteelBlue : Color.LightSalmon;
        }
    }
    protected override void OnEnabledChanged(EventArgs e)
    {
        base.OnEnabledChanged(e);
        if (this.Enabled)
        {
            this.BackColor = (state == enumButtonState.Off) ? Color.SteelBlue : Color.LightSalmon;
        }
        else
        {
            this.BackColor = SystemColors.Control;
        }
    }
    /// <summary>
    /// Starts at 20 points and shrinks by 0.1 until the caption fits within 90% of both width and
    /// height, disposing each font that was too big. Example: a caption 60 wide at 20 points on a
    /// 50-wide button must drop below 45, roughly a quarter smaller, near 15 points.
    /// </summary>
    protected override void OnPaint(PaintEventArgs pevent)
    {
        base.OnPaint(pevent);
        //文字の大きさを求める
        bool tooLarge = true;
        float fSize = 20f;
        SizeF stringSize;
        stringSize = new SizeF();
        FontStyle fs = FontStyle.Bold;
        string caption;
        while (tooLarge)
        {
            PaintFont = new Font(Font.FontFamily, fSize, fs);
            caption = (state == enumButtonState.Off) ? OnstrDrawString : OffstrDrawString;
            stringSize = pevent.Graphics.MeasureString(caption, PaintFont);
            if ((stringSize.Height < Height*0.9) && (stringSize.Width < Width*0.9)) { tooLarge = false; }
            else { PaintFont.Dispose(); }
            fSize = fSize - 0.1f;
        }
        //文字の描画位置を求める
        PointF P = new PointF((Width - stringSize.Width) / 2f, (Height - stringSize.Height) / 2f);
        // The shadow shift is 30% of the control's Font size, for example 3 units for a 10-point
        // font, whatever size the fitted paint font has.
        float shadowOffset = Font.Size * 0.3f;
        PointF P2 = new PointF(P.X + shadowOffset, P.Y + shadowOffset);
        Brush c = (lag.get_language() == Lag.langList.Japanese) ? Brushes.White : Brushes.Black; 
        //文字の描画
        caption = (state == enumButtonState.Off) ? OnstrDrawString : OffstrDrawString;
        
        if (isMouseDown) { pevent.Graphics.DrawString(caption, PaintFont, c, P); }
        else
        {
            // Only Japanese mode draws a shadow first, red on an On face (LightSalmon) and dark
            // grey otherwise, and then draws the main text on top.
            if (lag.get_language() == Lag.langList.Japanese)
            {
                if (BackColor == Color.LightSalmon) { pevent.Graphics.DrawString(caption, PaintFont, Brushes.Red, P2); }
                else { pevent.Graphics.DrawString(caption, PaintFont, Brushes.DarkGray, P2); }
            }
            pevent.Graphics.DrawString(caption, PaintFont, c, P);
        }
        PaintFont.Dispose();
    }
    /// <summary>
    /// Arrow keys without Alt are claimed as input keys, so they reach this button's key events
    /// instead of moving focus.
    /// </summary>
    protected override bool IsInputKey(Keys keyData)
    {
        if ((keyData & Keys.Alt) != Keys.Alt)
        {
            switch(keyData & Keys.KeyCode)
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
}
//ボタンのColorからされその辺の処理を飛ばしたverボタン
public class DesignedButton2 : Button
{
    private Font PaintFont;
    private string strDrawString;
    private bool isMouseDown;

    /// <summary>
    /// A single-caption variant with no state, colors or language; the face color is left to the
    /// caller.
    /// </summary>
    public DesignedButton2()
    {
        PaintFont = this.Font;
    }

    public override Font Font
    {
        get { return (base.Font); }
        //文字フォント変更
        set
        {
            base.Font = value;
            PaintFont = value;
            this.Refresh();
        }
    }
    /// <summary>
    /// Hides Control.Text; the caption is kept only here and drawn by OnPaint.
    /// </summary>
    public string Text
    {
        get { return strDrawString; }
        set { strDrawString = value; this.Refresh(); }
    }
    protected override void OnMouseDown(MouseEventArgs mevent)
    {
        //クリック時の反応
        isMouseDown = true;
        this.Refresh();
        base.OnMouseDown(mevent);
    }

    protected override void OnMouseUp(MouseEventArgs mevent)
    {
        //これしないとドラッグした時にずっとクリックのまま。。。仕様の範囲内？
        isMouseDown = false;
        this.Refresh();
        base.OnMouseUp(mevent);
    }

    /// <summary>
    /// Uses the same shrink-to-fit loop as DesignedButton, but measures against the full width and
    /// height instead of 90%.
    /// </summary>
    protected override void OnPaint(PaintEventArgs pevent)
    {
        base.OnPaint(pevent);
        //文字の大きさを求める
        bool tooLarge = true;
        float fSize = 20f;
        SizeF stringSize;
        stringSize = new SizeF();
        while (tooLarge)
        {
            PaintFont = new Font(Font.FontFamily, fSize, FontStyle.Bold);
            stringSize = pevent.Graphics.MeasureString(strDrawString, PaintFont);
            if ((stringSize.Height < Height) && (stringSize.Width < Width)) { tooLarge = false; }
            else { PaintFont.Dispose(); }
            fSize = fSize - 0.1f;
        }
        //文字の描画位置を求める
        PointF P = new PointF((Width - stringSize.Width) / 2f, (Height - stringSize.Height) / 2f);
        float shadowOffset = Font.Size * 0.3f;
        PointF P2 = new PointF(P.X + shadowOffset, P.Y + shadowOffset);
        //文字の描画
        if (isMouseDown) { pevent.Graphics.DrawString(strDrawString, PaintFont, Brushes.White, P); }
        else
        {
            // Draws a red shadow only on a LightCoral face and a dark grey one on any other.
            if (BackColor == Color.LightCoral) { pevent.Graphics.DrawString(strDrawString, PaintFont, Brushes.Red, P2); }
            else { pevent.Graphics.DrawString(strDrawString, PaintFont, Brushes.DarkGray, P2); }
            pevent.Graphics.DrawString(strDrawString, PaintFont, Brushes.White, P);
        }
        PaintFont.Dispose();
    }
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
}
