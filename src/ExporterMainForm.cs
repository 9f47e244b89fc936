/*
 * Offers a three-button menu: delete, export or cancel. Choosing delete or export hides this form
 * and opens a DeleteAndExportForm in that mode, subscribing to its End event so that ending the
 * child also closes this hidden form. Activation and deactivation set and clear the shared
 * BulletinBoard flag.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using EPMon;

public class ExporterMainForm : Form
{
    private Lag lag;
    private Button[] btnFunction = new Button[3] { null, null, null };

    public ExporterMainForm(Lag lag)
	{
        this.lag = lag;
        FormBorderStyle = FormBorderStyle.None;
        StartPosition = FormStartPosition.CenterScreen;
        Size = new Size(260, 100);

        //function
        for (int i = 0; i < btnFunction.Length; i++)
        {
            btnFunction[i] = new Button();
            btnFunction[i].Size = new Size(80, 30);
            btnFunction[i].Font = new Font(lag.get_string(Lag.strList.Font), 9, FontStyle.Bold);
            // The buttons are 80 wide at x = 5, 90 and 175, so the row ends at 255 inside the
            // 260-wide form.
            btnFunction[i].Location = new Point(i * (btnFunction[i].Width + 5) + 5, 50);
            btnFunction[i].Click += new EventHandler(btnFunction_Click);
            this.Controls.Add(btnFunction[i]);
        }
        btnFunction[0].Text = lag.get_string(Lag.strList.Del);
        btnFunction[1].Text = lag.get_string(Lag.strList.Export);
        btnFunction[2].Text = lag.get_string(Lag.strList.Cancel);
	}

    protected override void OnActivated(EventArgs e)
    {
        BulletinBoard.isFormActivate = true;
        base.OnActivated(e);
    }
    protected override void OnDeactivate(EventArgs e)
    {
        BulletinBoard.isFormActivate = false;
        base.OnDeactivate(e);
    }

    /// <summary>
    /// The index comes from searching btnFunction; a sender not found there leaves index 3, and the
    /// default case returns.
    /// </summary>
    void btnFunction_Click(object sender, EventArgs e)
    {
        int index;
        for (index = 0; index < btnFunction.Length; index++)
        {
            if (sender.Equals(btnFunction[index])) { break; }
        }

        switch (index)
        {
            case 0:    //削除
                // The form is hidden, not closed, so form_End can still close it when the child
                // raises End.
                this.Hide();
                DeleteAndExportForm fm1 = new DeleteAndExportForm(lag, enumFunctionSelect.Delete);
                fm1.End += new DeleteAndExportForm.EndEventHandler(form_End);
                fm1.Show();
                fm1.Activate();
                break;
            case 1:   //エクスポート
                this.Hide();
                DeleteAndExportForm fm2 = new DeleteAndExportForm(lag, enumFunctionSelect.Export);
                fm2.End += new DeleteAndExportForm.EndEventHandler(form_End);
                fm2.Show();
                fm2.Activate();
                break;
            case 2:    //キャンセル
                this.Close();
                break;
            default: return;
        }
    }
    private void form_End()
    {
        this.Close();
    }
    protected override void OnPaint(PaintEventArgs e)
    {
        using (Font f = new Font(lag.get_string(Lag.strList.Font), 9, FontStyle.Regular))
        {
            e.Graphics.DrawString(lag.get_string(Lag.strList.DelLog), f, Brushes.Black, new PointF(10, 2));
        }
        base.OnPaint(e);
    }
}
