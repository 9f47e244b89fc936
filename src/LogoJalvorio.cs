/*
 * Draws a logo as six filled polygons on a PictureBox, scaling every vertex from the control's
 * current Width and Height so the drawing follows the control's size. The paint handler rebuilds
 * all point arrays on each repaint. Each shape is first laid out in a local frame about Width/5
 * wide, then shifted right by a whole multiple of Width/5, so five columns sit side by side across
 * the control. All polygons are filled with the one brush created in the constructor.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

public class LogoJalvorio : PictureBox
{
    private SolidBrush brush;
    /// <summary>
    /// Array lengths equal the vertex counts filled in the paint handler; logoE2 must be as long as
    /// logoE1 because it is copied point by point from it.
    /// </summary>
    private PointF[] logoE1 = new PointF[12];
    private PointF[] logoY = new PointF[9];
    private PointF[] logoE2 = new PointF[12];
    private PointF[] logoL = new PointF[6];
    private PointF[] logoA1 = new PointF[8];
    private PointF[] logoA2 = new PointF[4];

    /// <summary>
    /// Logo Setting
    /// </summary>
    /// <param name="size">logo size</param>
    /// <param name="backcolor">backeround color</param>
    /// <param name="logocolor">logo color</param>
    public LogoJalvorio(Size size,Color backcolor,Color logocolor)
    {
        this.Size = size;
        this.BackColor = backcolor;
        this.brush = new SolidBrush(logocolor);
        this.Paint += new PaintEventHandler(LogoJalvorio_Paint);
    }

    private void LogoJalvorio_Paint(object sender, PaintEventArgs e)
    {
        // Width and Height are ints, so terms like Width / 15 use integer division and drop the
        // remainder (Width 100 gives 6, not 6.67), while Height / 2.5 divides as double and is
        // then converted to float.
        logoE1[0] = new PointF(0,0);
        logoE1[1] = new PointF(this.Width/5,0);
        logoE1[2] = new PointF(this.Width/5, this.Height/10);
        logoE1[3] = new PointF(this.Width / 15, this.Height / 10);
        logoE1[4] = new PointF(this.Width / 15, Convert.ToSingle(this.Height/2.5));
        logoE1[5] = new PointF(this.Width / 5, Convert.ToSingle(this.Height / 2.5));
        logoE1[6] =new PointF(this.Width / 5, Convert.ToSingle(this.Height/2));
        logoE1[7] = new PointF(this.Width / 15,Convert.ToSingle(this.Height /2));
        logoE1[8] = new PointF(this.Width / 15, Convert.ToSingle(this.Height / 1.2));
        logoE1[9] = new PointF(this.Width / 5, Convert.ToSingle(this.Height / 1.2));
        logoE1[10] = new PointF(this.Width / 5, this.Height);
        logoE1[11] = new PointF(0,this.Height);

        logoY[0]=new PointF(0,0);
        logoY[1]=new PointF(this.Width/14,0);
        logoY[2]=new PointF(this.Width/8, Convert.ToSingle(this.Height/2.5));
        logoY[3]=new PointF(Convert.ToSingle(this.Width / 5.7 ),0);
        logoY[4]=new PointF(this.Width/5,0);
        logoY[5]=new PointF(Convert.ToSingle(this.Width/7),Convert.ToSingle(this.Height / 2.1));
        logoY[6]=new PointF(Convert.ToSingle(this.Width/7),this.Height);
        logoY[7]=new PointF(this.Width / 13,this.Height);
        logoY[8] = new PointF(this.Width / 13, Convert.ToSingle(this.Height / 1.8));

        // Moves logoY into the second column: with Width 500, every X gains 100.
        for (int i = 0; i < logoY.Length; i++)
        {
            logoY[i].X += this.Width / 5;
        }

        // logoE2 reuses logoE1's outline shifted two columns right, so logoE1 must be filled
        // first; Width * 2 / 5 multiplies before dividing, so Width 501 gives 200.
        for (int i = 0; i < logoE1.Length; i++)
        {
            this.logoE2[i].X = this.logoE1[i].X + this.Width * 2 / 5;
            this.logoE2[i].Y = this.logoE1[i].Y;
        }

        logoL[0] = new PointF(this.Width / 100, 0);
        logoL[1] = new PointF(this.Width / 15, 0);
        logoL[2] = new PointF(this.Width / 15, Convert.ToSingle(this.Height / 1.2));
        logoL[3] = new PointF(this.Width / 5, Convert.ToSingle(this.Height / 1.2));
        logoL[4] = new PointF(this.Width / 5,this.Height);
        logoL[5] = new PointF(this.Width / 100 , this.Height);

        // Third-column offset: Width * 3 / 5, which is 300 for Width 500.
        for (int i = 0; i < logoL.Length; i++)
        {
            this.logoL[i].X += this.Width * 3 / 5;
        }

        // logoA2 and logoA1 both get the offset Width * 4 / 5, so they share the last column:
        // logoA2 spans Width/7 to Width/5 inside it, and logoA1 lies mostly to its left.
        logoA2[0] = new PointF(this.Width / 7, 0);
        logoA2[1] = new PointF(this.Width / 5, 0);
        logoA2[2] = new PointF(this.Width / 5, this.Height);
        logoA2[3] = new PointF(this.Width / 7, this.Height);

        for (int i = 0; i < logoA2.Length; i++)
        {
            this.logoA2[i].X += this.Width * 4 / 5;
        }

        logoA1[0] = new PointF(this.Width / 7, 0);
        logoA1[1] = new PointF(this.Width / 7, Convert.ToSingle( this.Height/5));
        logoA1[2] = new PointF(Convert.ToSingle(this.Width / 16), Convert.ToSingle(this.Height / 1.5));
        logoA1[3] = new PointF(Convert.ToSingle(this.Width / 7), Convert.ToSingle(this.Height / 1.5));
        logoA1[4] = new PointF(Convert.ToSingle(this.Width / 7), Convert.ToSingle(this.Height / 1.3));
        logoA1[5] = new PointF(Convert.ToSingle(this.Width / 22) , Convert.ToSingle(this.Height / 1.3));
        logoA1[6] = new PointF(0,Convert.ToSingle(this.Height));
        logoA1[7] = new PointF(0 , Convert.ToSingle(this.Height/1.2));

        for (int i = 0; i < logoA1.Length; i++)
        {
            this.logoA1[i].X += this.Width * 4 / 5;
        }

            // Filling starts only after every array has been rebuilt for the current size;
            // FillPolygon closes each outline from its last point back to its first.
            e.Graphics.FillPolygon(brush, this.logoE1);
        e.Graphics.FillPolygon(brush, this.logoY);
        e.Graphics.FillPolygon(brush, this.logoE2);
        e.Graphics.FillPolygon(brush, this.logoL);
        e.Graphics.FillPolygon(brush, this.logoA1);
        e.Graphics.FillPolygon(brush, this.logoA2);
    }
}
