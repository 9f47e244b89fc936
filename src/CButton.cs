/*
 * Draws a button clipped to an octagon with cut corners, with its label text drawn over a shadow.
 * The constructor fixes the size and builds the clipping region once from the shorter side. Mouse
 * down and up flip a pressed flag and repaint at once. The Paint handler reads that flag and, on
 * each paint, fits the font from Lag to the button.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

public class CButton : Button
{
    Lag lag;
    bool isMouseDown = false;
    /// <summary>
    /// Shorter of width and height, set once in the constructor; it sizes both the corner cut and
    /// the shadow offset.
    /// </summary>
    private int ShortLength;
    private string Mark = "";

    public CButton(Lag lag, Size size, string mark)
    {
        //四隅が面取りされた形のボタンクラス
        this.lag = lag;
        this.Size = size;
        Mark = mark;
        if (this.Height > this.Width)
        {
            ShortLength = this.Width;
        }
        else
        {
            ShortLength = this.Height;
        }
        this.SetBounds(0, 0, size.Width, size.Height);

        //多角形のパスを作成
        GraphicsPath path = new GraphicsPath();
        // Each corner is cut by ShortLength / 8 in integer division; for an 80x40 button that is
        // 40 / 8 = 5 px.
        PointF[] points = {
            new PointF(ShortLength / 8, 0),
        new PointF(0, ShortLength / 8),
        new PointF(0, this.Height - ShortLength / 8),
        new PointF(ShortLength / 8, this.Height),
        new PointF(this.Width - ShortLength / 8, this.Height),
        new PointF(this.Width, this.Height - ShortLength / 8),
        new PointF(this.Width, ShortLength / 8),
        new PointF(this.Width - ShortLength / 8, 0)};
        path.AddPolygon(points);

        //Regionにパスを割り当てる
        this.Region = new Region(path);

        //Tabキーなどでフォーカスされないようにする
        this.SetStyle(ControlStyles.Selectable, false);
        this.BackColor = System.Drawing.SystemColors.Control;
        this.FlatStyle = FlatStyle.Standard;
        // Text is drawn in this handler after the base button painting.
        this.Paint += new PaintEventHandler(RButton_Paint);
    }

    protected override void OnMouseDown(MouseEventArgs mevent)
    {
        //マウスの左ボタンが押された
        this.isMouseDown = true;
        // Refresh repaints right away, so the pressed look shows before the base click handling
        // runs.
        this.Refresh();
        base.OnMouseDown(mevent);
    }
    protected override void OnMouseUp(MouseEventArgs mevent)
    {
        //マウスの左ボタンが上げられた
        this.isMouseDown = false;
        this.Refresh();
        base.OnMouseUp(mevent);
    }
    void RButton_Paint(object sender, PaintEventArgs e)
    {
        // This 30-point font is only a starting value and is disposed on the first loop pass.
        Font font = new Font(lag.get_string(Lag.strList.Font), 30, FontStyle.Bold);
        // Tries 30, 29, down to 2 points and keeps the first size whose measured text is strictly
        // smaller than the button in both directions; if none fits, the 2-point font stays in use.
        for (float size = 30; size > 1; size--)
        {
            font.Dispose();
            //指定したサイズ
            font = new Font(lag.get_string(Lag.strList.Font), size, FontStyle.Bold);
            Size s = TextRenderer.MeasureText(e.Graphics, Mark, font);
            //widthに余裕があったら終了
            if ((this.Size.Width > s.Width) && (this.Size.Height > s.Height))
            {
                break;
            }
        }

        SolidBrush whiteBrush = new SolidBrush(Color.White);
        SolidBrush blackBrush = new SolidBrush(Color.Black);
        StringFormat sf = new StringFormat();

        sf.Alignment = StringAlignment.Center;
        sf.LineAlignment = StringAlignment.Center;
        if (isMouseDown)
        {
            //ずらして表示する
            e.Graphics.TranslateTransform(ShortLength / 30f, ShortLength / 30f);
            e.Graphics.DrawString(this.Mark, font, whiteBrush, this.ClientRectangle, sf);
            //座標を戻す
            e.Graphics.ResetTransform();
        }
        else
        {
            //黒文字書いて
            e.Graphics.TranslateTransform(ShortLength / 30f, ShortLength / 30f);
            e.Graphics.DrawString(this.Mark, font, blackBrush, this.ClientRectangle, sf);
            //座標を戻す
            e.Graphics.ResetTransform();

            //白文字書いて
            e.Graphics.DrawString(this.Mark, font, whiteBrush, this.ClientRectangle, sf);
        }
        // Font, brushes and format are created anew on every paint, so they are all released here.
        font.Dispose();
        whiteBrush.Dispose();
        blackBrush.Dispose();
        sf.Dispose();
    }
}
