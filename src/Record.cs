/*
 * Represents one row of the file list: a 375 by 30 bordered panel with a checkbox at the left and
 * the file's name and size drawn beside it. Every checkbox change, whether from the user or the
 * Checked setter, raises Changhe.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

public class Record : Panel
{
    //EventHandler
    public event CheckChangeEventHandler Changhe;
    public delegate void CheckChangeEventHandler();

    //Resource
    private Lag lag;
    private FileInfo FI;
    private CheckBox cb = new CheckBox();

	public Record(Lag lag, FileInfo fi)
	{
        this.lag = lag;
        FI = fi;

        this.Size = new Size(375, 30);
        this.BorderStyle = BorderStyle.Fixed3D;

        cb.Width = 15;
        cb.CheckedChanged += new EventHandler(cb_CheckedChanged);
        this.Controls.Add(cb);
    }

    void cb_CheckedChanged(object sender, EventArgs e)
    {
        // Raised without a null check, so a subscriber must be attached before Checked changes.
        Changhe();
    }
    public FileInfo Info
    {
        get { return FI; }
    }
    public bool Checked
    {
        get { return cb.Checked; }
        set { cb.Checked = value; }
    }
    protected override void OnPaint(PaintEventArgs e)
    {
        using (Font f = new Font(lag.get_string(Lag.strList.Font), 9, FontStyle.Regular))
        {
            // The size is shown as bytes divided by 1000, so 2500 bytes gives 2.5 in the current
            // culture's number format.
            e.Graphics.DrawString(
                FI.Name + " : " + Convert.ToString(FI.Length / 1000f) + "[kB]",
                f,
                Brushes.Black,
                new PointF(20, 2));
        }
        base.OnPaint(e);
    }
}
