/*
 * Shows a borderless, topmost window that collects alarm text for later review. Writes to Message
 * append to a multiline text box and set Exist. The Clear button empties the box and resets Exist.
 * The Close button only hides the window, so the text and Exist survive until cleared. Both
 * buttons share one tooltip created on first hover, and OnPaint draws a red heading in the strip
 * above the text box.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using EPMon;

    /// <summary>
    /// アラームモニターフォームクラス
    /// </summary>
public class AlarmMonitor : Form
{
    /// <summary>
    /// Supplies every display string on this form by key through get_string, including the
    /// heading's font name.
    /// </summary>
    Lag lag;
    private MojiButton btnClose, btnClear;
    private TextBox MessageMonitor;
    private ToolTip tp;

    /// <summary>
    /// アラームモニターフォームクラスのコンストラクタ
    /// </summary>
    public AlarmMonitor(Lag lag)
    {
        this.lag = lag;
        MessageMonitor = new TextBox();
        btnClose = new MojiButton(lag,lag.get_string(Lag.strList.Close));
        btnClear = new MojiButton(lag, lag.get_string(Lag.strList.Clear));
        //属性
        TopMost = true;//常に最前面に置く

        this.Size = new System.Drawing.Size(300, 400);
        FormBorderStyle = FormBorderStyle.None;
        this.StartPosition = FormStartPosition.CenterScreen;
        //閉じるボタンの設置
        this.btnClose.Location = new System.Drawing.Point(this.Right - 30 - btnClose.Width, this.Bottom - 20 - btnClose.Height);
        this.btnClose.Click += new EventHandler(this.btnClose_Click);
        this.btnClose.MouseEnter += new EventHandler(btnClose_MouseEnter);
        this.Controls.Add(this.btnClose);
        //クリアボタンの設置
        this.btnClear.Location = new System.Drawing.Point(this.Right - 100 - btnClose.Width, this.Bottom - 20 - btnClose.Height);
        this.btnClear.Click += new EventHandler(this.btnClear_Click);
        this.btnClear.MouseEnter += new EventHandler(btnClear_MouseEnter);
        this.Controls.Add(this.btnClear);

        //メッセージモニターテキストボックスの設置
        MessageMonitor.Multiline = true;
        // Leaves a 5-pixel margin at each side and a 40-pixel strip at the top for the heading
        // drawn in OnPaint; a 300 by 400 form gives a 290 by 300 box.
        MessageMonitor.Size = new System.Drawing.Size(this.Width - 10, this.Height - 100);
        MessageMonitor.Location = new System.Drawing.Point(5, 40);
        MessageMonitor.ScrollBars = ScrollBars.Vertical;
        this.Controls.Add(MessageMonitor);
       

    }

    /// <summary>
    /// 閉じるボタンクリック時
    /// </summary>
    private void btnClose_Click(object sender, EventArgs e)
    {
        // Hiding keeps the instance, so the text and Exist remain for the next Show.
        this.Hide();
    }

    /// <summary>
    /// マウスを[閉じる]ボタンの上に移動した時
    /// </summary>
    private void btnClose_MouseEnter(object sender, EventArgs e)
    {
        if (tp == null)
        {
            tp = new ToolTip();
        }
        tp.InitialDelay = 500;
        tp.ReshowDelay = 3000;
        tp.ShowAlways = true;
        tp.SetToolTip(this.btnClose, lag.get_string( Lag.strList.CloseAlmHis));
    }

    /// <summary>
    /// モニターテキストの書き込み
    /// </summary>
    public string Message
    {
        // Each write appends, so callers supply their own line breaks; Exist becomes true even for
        // an empty string.
        set 
        { 
            MessageMonitor.Text += value;
            Exist = true;
        }
    }
    public bool Exist = false;//アラームメッセージがあるかどうか
    /// <summary>
    /// モニターテキストのクリア
    /// </summary>
    private void btnClear_Click(object sender, EventArgs e)
    {
        MessageMonitor.Text = "";
        Exist = false;
    }

    /// <summary>
    /// マウスを[クリア]ボタンの上に移動した時
    /// </summary>
    private void btnClear_MouseEnter(object sender, EventArgs e)
    {
        if (tp == null)
        {
            tp = new ToolTip();
        }
        tp.InitialDelay = 500;
        tp.ReshowDelay = 3000;
        tp.ShowAlways = true;
        string str = lag.get_string(Lag.strList.ClearAlmHis) +
            lag.get_string(Lag.strList.WhenClr);
        tp.SetToolTip(this.btnClear, str);
    }

    /// <summary>
    /// フォームへの表示
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        using (Font f = new Font(lag.get_string(Lag.strList.Font), 20, FontStyle.Bold))
        {
            // Drawn at y 2, inside the strip above the text box.
            e.Graphics.DrawString(lag.get_string( Lag.strList.Star_AlmHis), f, Brushes.Red, new PointF(5,2));
        }
        base.OnPaint(e);
    }
}
