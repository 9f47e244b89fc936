/*
 * Builds a fixed-size window of parameter fields for one of two equipment types, NCB or LTI, and
 * moves their values between the on-screen fields, a shared Temp object and CSV files. The
 * constructor creates an array of ParameterPanel controls, and each panel's position in pp sets
 * three things: the screen layout, the row order of saved files, and the hard-coded indices that
 * the Read, Write and SelectIndexChange handlers use. Those handlers pack several option panels
 * into one byte at addresses 0x1E, 0x20 and 0x21. Per-panel events and the bulk read and write
 * menu items all store to and fetch from temp, while Save and Read turn pp into name,value lines
 * and back. Activation toggles a shared flag on BulletinBoard, and destroying the window handle
 * disposes temp.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using EPMon;

/// <summary>
/// A Form that owns the panel array and holds the Temp object it was given; temp is where every
/// handler and bulk loop stores and fetches parameter values.
/// </summary>
public class ParameterSettingForm : Form
{
  /// <summary>
  /// Driven by the bulk read and write loops, which set Value to the current pp index, so Maximum
  /// is set to pp.Length - 1 once pp exists.
  /// </summary>
  private ProgressBar PRB = new ProgressBar();
  /// <summary>
  /// Holds the two pages; its size is derived from the form's size in the constructor.
  /// </summary>
  private TabControl TC = new TabControl();
  /// <summary>
  /// Exactly two pages: pp indices 0 through 68 go on TP[0], and the rest go on TP[1].
  /// </summary>
  private TabPage[] TP = new TabPage[2];
  /// <summary>
  /// Supplies the encoding name used by Read, Save and Export, and is handed to every
  /// TextBoxForGeneral.
  /// </summary>
  private Lag lag;
  /// <summary>
  /// Written through the one-argument indexer and read through the three-argument indexer. The form
  /// disposes whichever object this field holds when its handle is destroyed, and the Temp method
  /// can swap it.
  /// </summary>
  private Temp temp;
  private MenuStrip menuStrip1;
  private ToolStripMenuItem fileMenuItem;
  private ToolStripMenuItem openMenuItem;
  private ToolStripMenuItem saveMenuItem;
  private ToolStripMenuItem saveAsMenuItem;
  private ToolStripMenuItem exportMenuItem;
  private ToolStripMenuItem endMenuItem;
  private ToolStripMenuItem comMenuItem;
  private ToolStripMenuItem readMenuItem;
  private ToolStripMenuItem writeMenuItem;
  /// <summary>
  /// All parameter panels in display and file order: 93 for NCB, 92 for LTI. Many methods reach
  /// members by fixed index, so the order of the constructor's cases is part of the file format and
  /// of the bit-packing logic.
  /// </summary>
  private ParameterPanel[] pp;
  /// <summary>
  /// Set once in the constructor; it selects the panel set, the index groups used for packing, and
  /// the dialogs' default folders.
  /// </summary>
  private enumEquipment Equipment;

  /// <summary>
  /// Builds the whole window. eqp must be NCB or LTI: any other value leaves pp null, and the later
  /// pp.Length access for the progress bar then throws. tp is kept in temp for later use by the
  /// handlers.
  /// </summary>
  public ParameterSettingForm(Lag lag, enumEquipment eqp, ref Temp tp)
  {
    this.lag = lag;
    this.Equipment = eqp;
    this.temp = tp;

    // The fixed size matters, because the tab, page and progress bar sizes below are derived from
    // Width and Height, and the Fixed3D border keeps the user from resizing the form.
    this.Size = new System.Drawing.Size(1045,700);
    this.BackColor = System.Drawing.SystemColors.Control;

    // The title names the equipment type; opening or saving a file later replaces it with a shared
    // label plus the file name.
    if (eqp == enumEquipment.NCB)
      this.Text = "NCBパラメータ設定表";
    else
      this.Text = "LTIパラメータ設定表";

    this.FormBorderStyle = FormBorderStyle.Fixed3D;
    this.StartPosition = FormStartPosition.CenterScreen;
    // A Form starts with both boxes on, so negating the defaults turns the maximize and minimize
    // boxes off.
    this.MaximizeBox = !this.MaximizeBox;
    this.MinimizeBox = !this.MinimizeBox;
    this.Icon = EPMon.Properties.Resources.graph;

    // With the 1045 by 700 form this gives a 1040 by 605 tab control, and Top = 25 leaves room for
    // the menu strip added at the end.
    TC.Size = new System.Drawing.Size(this.Width - 5, this.Height - 95);
    TC.Top = 25;
    this.Controls.Add(TC);

    // Each page is 5 pixels smaller than the tab control in both directions, giving 1035 by 600
    // here.
    for (int i = 0; i < TP.Length; i++)
    {
      TP[i] = new TabPage();
      TP[i].Size = new System.Drawing.Size((TC.Width - 5), (TC.Height - 5));

      switch(i)
      {
        case 0: TP[i].Text = "Page1"; break;
        case 1: TP[i].Text = "Page2"; break;
      }

      TC.Controls.Add(TP[i]);
    }

    // NCB layout, 93 panels. Page 1 has three columns of 23 rows: indices 0 to 22 at x = 0, 23 to
    // 45 right of pp[22], and 46 to 68 right of pp[45]. Page 2 has 69 to 91 in one column and 92
    // beside pp[91].
    if (eqp == enumEquipment.NCB)
    {
      pp = new ParameterPanel[93];
      
      // The loop must run upward, because a panel in a later column reads Right from a panel built
      // earlier (pp[22], pp[45] or pp[91]), and those entries stay null until their own iteration.
      for (int i = 0; i < pp.Length; i++)
      {
        switch (i)
        {
          //設定温度
          case 0:
          { 
            // TextBoxForGeneral receives lag and four numbers that differ per field; fields of one
            // kind share a tuple, e.g. (0, 2, 99, 0) for every 分 field among cases 6 to 18 and (0,
            // 2, 59, 0) for every 秒 field among them.
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 4, 9.9f, -9.9f);
            // The first argument is the panel's address. Most text panels step it by 2 (0x02,
            // 0x04, ...), while each 分/秒 pair from case 6 on uses two consecutive values such as
            // 0x0C and 0x0D.
            pp[i] = new ParameterPanel(0x0, ref tb, eqp);
            // Rows in the first column are stacked by index: with panel height h, panel 5 sits at
            // y = 5h, and panel 22 at y = 22h.
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //比例帯1
          case 1:
          {
            // The tuple (1, 5, 80f, -40f) used by the 比例帯 fields reappears for the fields at 0x1C,
            // 0x44, 0x46 and 0x26.
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 80f, -40f);
            pp[i] = new ParameterPanel(0x02, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //比例帯2
          case 2:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 80f, -40f);
            pp[i] = new ParameterPanel(0x04, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //比例帯3
          case 3:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 80f, -40f);
            pp[i] = new ParameterPanel(0x06, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //比例帯4
          case 4:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 80f, -40f);
            pp[i] = new ParameterPanel(0x08, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //比例帯5
          case 5:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 80f, -40f);
            pp[i] = new ParameterPanel(0x0A, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //積分時間1(分)
          case 6:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 99, 0);
            pp[i] = new ParameterPanel(0x0C, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //積分時間1(秒)
          case 7:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 59, 0);
            pp[i] = new ParameterPanel(0x0D, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //制御方式
          case 8:
          {
            // The packing code later converts each combo panel's Value to a byte and multiplies it
            // by a weight, so a combo's value must stay a small whole number that fits its bit
            // field; two entries need one bit, three need two.
            ComboBox cb = new ComboBox();
            cb.Items.Add("通常PID");
            cb.Items.Add("ﾁｭｰﾆﾝｸﾞPID");
            cb.SelectedIndex = 0;
            // Address 0x0E sits between the two halves of the first time pair, but this combo is a
            // standalone field and goes through the panel's own ByteArrayValue on write.
            pp[i] = new ParameterPanel(0x0E, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //積分時間2(分)
          case 9:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 99, 0);
            pp[i] = new ParameterPanel(0x10, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //積分時間2(秒)
          case 10:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 59, 0);
            pp[i] = new ParameterPanel(0x11, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //積分時間3(分)
          case 11:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 99, 0);
            pp[i] = new ParameterPanel(0x12, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //積分時間3(秒)
          case 12:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 59, 0);
            pp[i] = new ParameterPanel(0x13, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //積分時間4(分)
          case 13:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 99, 0);
            pp[i] = new ParameterPanel(0x14, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //積分時間4(秒)
          case 14:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 59, 0);
            pp[i] = new ParameterPanel(0x15, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //積分時間5(分)
          case 15:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 99, 0);
            pp[i] = new ParameterPanel(0x18, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //積分時間5(秒)
          case 16:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 59, 0);
            pp[i] = new ParameterPanel(0x19, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //微分時間1(分)
          case 17:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 99, 0);
            pp[i] = new ParameterPanel(0x1A, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //微分時間1(秒)
          case 18:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 59, 0);
            pp[i] = new ParameterPanel(0x1B, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //設定温度偏差
          case 19:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 80f, -40f);
            pp[i] = new ParameterPanel(0x1C, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //予測制御
          case 20:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.SelectedIndex = 0;
            // Panels 20 to 25 all use address 0x1E, told apart by the second argument, and share
            // one byte. Writing or reading any one of them repacks or unpacks all six in
            // ParameterSettingForm_Write and ParameterSettingForm_Read, so changing this group
            // means changing those methods too.
            pp[i] = new ParameterPanel(0x1E, 0x0, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //階段状昇温
          case 21:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.SelectedIndex = 0;
            pp[i] = new ParameterPanel(0x1E, 0x2, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //N割制御
          case 22:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.SelectedIndex = 0;
            pp[i] = new ParameterPanel(0x1E, 0x3, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //速度PID
          case 23:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.SelectedIndex = 0;
            pp[i] = new ParameterPanel(0x1E, 0x4, ref cb, eqp);
            // Second column: x is the right edge of pp[22] and y restarts at 0, so panel 23 is at
            // the top and panel 45 at row 22.
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //自動BIAS設定
          case 24:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.SelectedIndex = 0;
            pp[i] = new ParameterPanel(0x1E, 0x5, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //アナログ出力後のRUN/STOP
          case 25:
          {
            // Three entries, so this field takes two bits, bits 7-6 at weight 64, in the packed
            // 0x1E byte.
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.Items.Add("Cont.");
            cb.SelectedIndex = 0;
            pp[i] = new ParameterPanel(0x1E, 0x7, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //WT/REF出力
          case 26:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.Items.Add("Auto");
            cb.SelectedIndex = 0;
            // Panels 26 to 29 form the NCB 0x20 group: 26, 27 and 28 get two bits each at weights
            // 1, 4 and 16, and 29 gets the single bit at weight 128.
            pp[i] = new ParameterPanel(0x20, 0x0, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //外部RUN/STOP出力
          case 27:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.Items.Add("Auto");
            cb.SelectedIndex = 0;
            pp[i] = new ParameterPanel(0x20, 0x2, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //温調値の変更W出力
          case 28:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.Items.Add("Auto");
            cb.SelectedIndex = 0;
            pp[i] = new ParameterPanel(0x20, 0x4, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //温調値の変更確認W出力
          case 29:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.SelectedIndex = 0;
            pp[i] = new ParameterPanel(0x20, 0x7, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //[SET]による温度等の変更
          case 30:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.SelectedIndex = 0;
            // Panels 30 to 32 form the NCB 0x21 group, packed two bits each at weights 1, 4 and
            // 16.
            pp[i] = new ParameterPanel(0x21, 0x0, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //[RUN]キーによる温度の変更
          case 31:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.Items.Add("AUTO");
            cb.SelectedIndex = 0;
            pp[i] = new ParameterPanel(0x21, 0x2, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //[ENT]によるプログラム設定値変更無視機能
          case 32:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.Items.Add("AUTO");
            cb.SelectedIndex = 0;
            pp[i] = new ParameterPanel(0x21, 0x4, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right , (i - 23) * pp[i].Height);
          } break;

          //比例帯の手動調整
          case 33:
          {
            // The tuple (1, 3, 9.9f, 0) is shared by these two adjustment fields and by the fields
            // at 0xA4 and 0xAA on page 2.
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 3, 9.9f, 0);
            pp[i] = new ParameterPanel(0x22, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //積分時間の調整
          case 34:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 3, 9.9f, 0);
            pp[i] = new ParameterPanel(0x23, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right , (i - 23) * pp[i].Height);
          } break;

          //並列動作リモート設定値
          case 35:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 999, -999);
            pp[i] = new ParameterPanel(0x40, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //ロジック設定番号
          case 36:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 20, 0);
            pp[i] = new ParameterPanel(0x42, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //温度偏差上限
          case 37:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 80f, -40f);
            pp[i] = new ParameterPanel(0x44, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //温度偏差下限
          case 38:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 80f, -40f);
            pp[i] = new ParameterPanel(0x46, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //階段状昇温後の時間設定
          case 39:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 3, 360, 0);
            pp[i] = new ParameterPanel(0x48, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //HOLD条件
          case 40:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.Items.Add("Auto");
            cb.SelectedIndex = 0;
            // A three-entry combo at its own address 0x4A, outside the packed groups, so its value
            // is stored and read on its own.
            pp[i] = new ParameterPanel(0x4A, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //トリガー1 イベント動作
          case 41:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 4, 9.9f, -9.9f);
            pp[i] = new ParameterPanel(0x4C, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //トリガー2 イベント動作
          case 42:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 4, 9.9f, -9.9f);
            pp[i] = new ParameterPanel(0x4E, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //トリガー3 イベント動作
          case 43:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 4, 9.9f, -9.9f);
            pp[i] = new ParameterPanel(0x50, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          case 44:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 4, 9.9f, -9.9f);
            pp[i] = new ParameterPanel(0x52, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //温調値変更時の温度上限
          case 45:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 999.9f, 0f);
            pp[i] = new ParameterPanel(0x60, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //温調値変更上限設定時間(分)
          case 46:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x62, ref tb, eqp);
            // The third column starts here: x comes from pp[45].Right, which is in the second
            // column, and y = (i - 46) * height.
            pp[i].Location = new System.Drawing.Point(pp[45].Right , (i - 46) * pp[i].Height);
          } break;

          //温調値変更上限設定時間(秒)
          case 47:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x64, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温調値の変更制御PID手動設定出力制限
          case 48:
          {
            // The (0, 3, 100, 0) field repeats every fourth case from 48 to 76, each time after
            // one temperature field and two time fields.
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 3, 100, 0);
            pp[i] = new ParameterPanel(0x66, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温調値変更時の温度下限
          case 49:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 999.9f, 0f);
            pp[i] = new ParameterPanel(0x68, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温調値変更下限設定時間(分)
          case 50:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x6A, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温調値変更下限設定時間(秒)
          case 51:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x6C, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温調値の変更制御PID手動設定出力制限
          case 52:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 3, 100, 0);
            pp[i] = new ParameterPanel(0x6E, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温調値変更1時の温度
          case 53:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 999.9f, 0f);
            pp[i] = new ParameterPanel(0x70, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温調値変更1設定時間(分)
          case 54:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x72, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温調値変更1設定時間(秒)
          case 55:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x74, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温調値の変更制御PID手動設定出力制限
          case 56:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 3, 100, 0);
            pp[i] = new ParameterPanel(0x76, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温調値変更2時の温度
          case 57:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 999.9f, 0);
            pp[i] = new ParameterPanel(0x78, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温調値変更2設定時間(分)
          case 58:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x7A, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温調値変更2設定時間(秒)
          case 59:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x7C, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温調値の変更制御PID手動設定出力制限
          case 60:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 3, 100, 0);
            pp[i] = new ParameterPanel(0x7E, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温調値変更3時の温度
          case 61:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 999.9f, 0);
            pp[i] = new ParameterPanel(0x80, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温調値変更3設定時間(分)
          case 62:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x82, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温調値変更3設定時間(秒)
          case 63:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x84, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温調値の変更制御PID手動設定出力制限
          case 64:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 3, 100, 0);
            pp[i] = new ParameterPanel(0x86, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //異常温上限2
          case 65:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 999.9f, 0);
            pp[i] = new ParameterPanel(0x88, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //異常温上限2時間設定(分)
          case 66:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x8A, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //異常温上限2時間設定(秒)
          case 67:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x8C, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //異常温時の制御PID手動出力上限2制限
          case 68:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 3, 100, 0);
            pp[i] = new ParameterPanel(0x8E, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          case 69:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 999.9f, 0);
            pp[i] = new ParameterPanel(0x90, ref tb, eqp);
            // Page 2 begins: y restarts at (i - 69) * height, and the i <= 68 test below puts this
            // panel and every later one on TP[1].
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          case 70:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x92, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          case 71:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x94, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          case 72:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 3, 100, 0);
            pp[i] = new ParameterPanel(0x96, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          case 73:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 999.9f, 0);
            pp[i] = new ParameterPanel(0x98, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          case 74:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x9A, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          case 75:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x9C, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          case 76:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 3, 100, 0);
            pp[i] = new ParameterPanel(0x9E, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //リモート動作時のRUN/HOLD設定
          case 77:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON1");
            cb.Items.Add("ON2");
            cb.SelectedIndex = 0;
            // A standalone three-entry combo; 0xA0 is not one of the packed addresses.
            pp[i] = new ParameterPanel(0xA0, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //オートチューニング時の温度設定
          case 78:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 99.9f, -29.9f);
            pp[i] = new ParameterPanel(0xA2, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //オートチューニングの比例帯調整パラメータ
          case 79:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 3, 9.9f, 0);
            pp[i] = new ParameterPanel(0xA4, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //オートチューニングの時の制御PID手動設定出力制限
          case 80:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 3, 100, 0);
            pp[i] = new ParameterPanel(0xA6, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //オートチューニングの時刻
          case 81:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 3, 999, 0);
            pp[i] = new ParameterPanel(0xA8, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //オートチューニング後積分時間調整パラメータ
          case 82:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 3, 9.9f, 0);
            pp[i] = new ParameterPanel(0xAA, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //サブヒータ加温アラーム設定温度
          case 83:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 99.9f, -49.9f);
            pp[i] = new ParameterPanel(0xB0, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //サブヒータ冷却アラーム設定温度
          case 84:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 99.9f, -49.9f);
            pp[i] = new ParameterPanel(0xB2, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //スロープ温度UP時間
          case 85:
          {
            // Address order is not index order on this page, since 0x24, 0x25 and 0x26 follow
            // 0xB2. Saved files follow index order, so moving a case changes which row a saved
            // value lands in and breaks older files.
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 3, 255, 3);
            pp[i] = new ParameterPanel(0x24, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //ON/OFF制御比例帯
          case 86:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 3, 255, 0);
            pp[i] = new ParameterPanel(0x25, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //分割比例の分割点
          case 87:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 80f, -40f);
            pp[i] = new ParameterPanel(0x26, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //サブヒータ加熱ヒステリシス
          case 88:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 99.9f, -99.9f);
            pp[i] = new ParameterPanel(0x54, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //温度変化率監視時間
          case 89:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 3, 999, 0);
            pp[i] = new ParameterPanel(0x56, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //演算周期
          case 90:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 12, 1);
            pp[i] = new ParameterPanel(0x58, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //温度偏差監視用のアラーム
          case 91:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 99.9f, -99.9f);
            pp[i] = new ParameterPanel(0x5A, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //プログラム運転制御出力の切り替え
          case 92:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("0");
            cb.Items.Add("1");
            cb.SelectedIndex = 0;
            pp[i] = new ParameterPanel(0x5C, ref cb, eqp);
            // Only NCB has a 93rd panel; it sits at the top of a second column on page 2, beside
            // pp[91].
            pp[i].Location = new System.Drawing.Point(pp[91].Right, (i - 92) * pp[i].Height);
          } break;
        }

        // The 0 to 68 split matches the three 23-row columns on page 1, leaving 24 panels on page
        // 2 for NCB and 23 for LTI.
        if (i <= 68)
          this.TP[0].Controls.Add(pp[i]);
        else
          this.TP[1].Controls.Add(pp[i]);

        // Each panel's own Read, Write and selection events come back to this form; the handlers
        // find the sender by searching pp, so all panels can share one handler per event.
        pp[i].Read += new ParameterPanel.ReadEventHandler(ParameterSettingForm_Read);
        pp[i].Write += new ParameterPanel.WriteEventHandler(ParameterSettingForm_Write);
        pp[i].SelectIndexChange += new ParameterPanel.SelectIndexChangeEventHandler(ParameterSettingForm_SelectIndexChange);
      }
    }
    else if (eqp == enumEquipment.LTI)
    {
      // LTI layout, 92 panels in the same column scheme. The packed groups sit one index higher
      // than on NCB and are wider: 0x1E is 21 to 26, 0x20 is 27 to 30, and 0x21 is 31 to 34.
      pp = new ParameterPanel[92];

      for (int i = 0; i < pp.Length; i++)
      {
        switch (i)
        {
          //設定温度
          case 0:
          {
            // Cases 0 to 7 repeat the NCB definitions with the same addresses and tuples.
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 4, 9.9f, -9.9f);
            pp[i] = new ParameterPanel(0x0, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //比例帯1
          case 1:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 80f, -40f);
            pp[i] = new ParameterPanel(0x02, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;
          
          //比例帯2
          case 2:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 80f, -40f);
            pp[i] = new ParameterPanel(0x04, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //比例帯3
          case 3:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 80f, -40f);
            pp[i] = new ParameterPanel(0x06, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //比例帯4
          case 4:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 80f, -40f);
            pp[i] = new ParameterPanel(0x08, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //比例帯5
          case 5:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 80f, -40f);
            pp[i] = new ParameterPanel(0x0A, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //積分時間1(分)
          case 6:
          { 
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 99, 0);
            pp[i] = new ParameterPanel(0x0C, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //積分時間1(秒)
          case 7:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 59, 0);
            pp[i] = new ParameterPanel(0x0D, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //冷却出力切替方式
          case 8:
          { 
            // Five entries at the standalone address 0x0E, so this field is not packed with
            // others.
            ComboBox cb = new ComboBox();
            cb.Items.Add("停止");
            cb.Items.Add("弱");
            cb.Items.Add("中");
            cb.Items.Add("強");
            cb.Items.Add("Full");
            cb.SelectedIndex = 0;
            pp[i] = new ParameterPanel(0x0E, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //アンチワインドアップ機能
          case 9:
          {
            // This extra combo at 0x0F pushes every later LTI field through 0x1E one index past
            // its NCB counterpart, e.g. 0x1C is pp[19] on NCB and pp[20] here.
            ComboBox cb = new ComboBox();
            cb.Items.Add("停止");
            cb.Items.Add("自動");
            cb.SelectedIndex = 0;
            pp[i] = new ParameterPanel(0x0F, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //積分時間2(分)
          case 10:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 99, 0);
            pp[i] = new ParameterPanel(0x10,ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //積分時間2(秒)
          case 11:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 59, 0);
            pp[i] = new ParameterPanel(0x11, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //積分時間3(分)
          case 12:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 99, 0);
            pp[i] = new ParameterPanel(0x12, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //積分時間3(秒)
          case 13:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 59, 0);
            pp[i] = new ParameterPanel(0x13, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //積分時間4(分)
          case 14:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 99, 0);
            pp[i] = new ParameterPanel(0x14, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //積分時間4(秒)
          case 15:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 59, 0);
            pp[i] = new ParameterPanel(0x15, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //積分時間5(分)
          case 16:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 99, 0);
            pp[i] = new ParameterPanel(0x18, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //積分時間5(秒)
          case 17:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 59, 0);
            pp[i] = new ParameterPanel(0x19, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //微分時間1(分)
          case 18:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 99, 0);
            pp[i] = new ParameterPanel(0x1A, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //微分時間1(秒)
          case 19:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 59, 0);
            pp[i] = new ParameterPanel(0x1B, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //設定温度偏差
          case 20:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 80f, -40f);
            pp[i] = new ParameterPanel(0x1C, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //予測制御
          case 21:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.SelectedIndex = 0;
            pp[i] = new ParameterPanel(0x1E, 0x0, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //階段状昇温
          case 22:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.SelectedIndex = 0;
            pp[i] = new ParameterPanel(0x1E, 0x2, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(0, i * pp[i].Height);
          } break;

          //ポンプ切替モード
          case 23:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.SelectedIndex = 0;
            pp[i] = new ParameterPanel(0x1E, 0x3, ref cb, eqp);
            // Unlike NCB, the second column starts with the third member of the 0x1E group,
            // because pp[22] is the last row of column one.
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          case 24:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.SelectedIndex = 0;
            pp[i] = new ParameterPanel(0x1E, 0x4, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //N割制御
          case 25:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.SelectedIndex = 0;
            pp[i] = new ParameterPanel(0x1E, 0x5, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          case 26:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.Items.Add("Cont.");
            cb.SelectedIndex = 0;
            // Three entries, taking bits 7-6 at weight 64 in the LTI 0x1E byte.
            pp[i] = new ParameterPanel(0x1E, 0x7, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //GN１割制御
          case 27:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.SelectedIndex = 0;
            // The LTI 0x20 group starts here: panels 27 to 30 get two bits each at weights 1, 4,
            // 16 and 64.
            pp[i] = new ParameterPanel(0x20, 0x1, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //冷却用速度PID
          case 28:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.SelectedIndex = 0;
            pp[i] = new ParameterPanel(0x20, 0x3, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //CP1 WT/REF出力
          case 29:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            // Shown fixed at ON and disabled, so the user cannot change it, yet it still takes
            // part in 0x20 packing at weight 16, and reads from temp can set it to another value.
            cb.SelectedIndex = 1; 
            cb.Enabled = false;
            pp[i] = new ParameterPanel(0x20, 0x5, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //CP2 WT/REF出力
          case 30:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.SelectedIndex = 0;
            pp[i] = new ParameterPanel(0x20, 0x7, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //CP1 WT/REF出力
          case 31:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.SelectedIndex = 0;
            // The LTI 0x21 group starts here: panels 31 to 34 get two bits each at weights 1, 4,
            // 16 and 64.
            pp[i] = new ParameterPanel(0x21, 0x1, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //CP2 WT/REF出力
          case 32:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.SelectedIndex = 0;
            pp[i] = new ParameterPanel(0x21, 0x3, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //CP1[SET]キーによる温度等の変更
          case 33:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.SelectedIndex = 0;
            pp[i] = new ParameterPanel(0x21, 0x5, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //CP2 WT/REF出力
          case 34:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.SelectedIndex = 0;
            pp[i] = new ParameterPanel(0x21, 0x7, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //比例帯の手動調整
          case 35:
          {
            // LTI gives address 0x24 this field at index 35, while NCB puts 0x24 on page 2 and
            // uses 0x22 and 0x23 here. The same address can sit at different indices for each
            // equipment type, so index-based code must be checked against both sets.
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 3, 999, 0);
            pp[i] = new ParameterPanel(0x24, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //リモート設定値
          case 36:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 999, -999);
            pp[i] = new ParameterPanel(0x40, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          case 37:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 20, 0);
            pp[i] = new ParameterPanel(0x42, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          case 38:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 80f, -40f);
            pp[i] = new ParameterPanel(0x44, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          case 39:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 80f, -40f);
            pp[i] = new ParameterPanel(0x46, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          case 40:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 3, 999, 0);
            pp[i] = new ParameterPanel(0x48, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          case 41:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.Items.Add("Auto");
            cb.SelectedIndex = 0;
            pp[i] = new ParameterPanel(0x4A, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //ロジック設定番号
          case 42:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 30, 0);
            pp[i] = new ParameterPanel(0x4C, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //温度偏差上限
          case 43:
          {
            // Two-decimal tuples such as (2, 5, 9.99f, -9.99f) begin here; NCB has no tuple whose
            // first number is 2.
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 2, 5, 9.99f, -9.99f);
            pp[i] = new ParameterPanel(0x4E, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //温度偏差下限
          case 44:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 2, 5, 99.99f, 0f);
            pp[i] = new ParameterPanel(0x60, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //上限異常温上限1
          case 45:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x62, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[22].Right, (i - 23) * pp[i].Height);
          } break;

          //上限異常温下限１
          case 46:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x64, ref tb, eqp);
            // As on NCB, the third column starts at index 46 from pp[45].Right, with pp[45] at row
            // 22 of the second column.
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //制御PID手動設定出力制限
          case 47:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 3, 100, 0);
            pp[i] = new ParameterPanel(0x66, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //下限異常温上限２
          case 48:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 2, 5, 99.99f, 0f);
            pp[i] = new ParameterPanel(0x68, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //下限異常温上限１
          case 49:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x6A, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //下限異常温下限１
          case 50:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x6C, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //制御PID手動設定出力制限
          case 51:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 3, 100, 0);
            pp[i] = new ParameterPanel(0x6E, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温度変化率上限値
          case 52:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 2, 5, 99.99f, 0f);
            pp[i] = new ParameterPanel(0x70, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温度変化率上限温度変化率上限温度時間
          case 53:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x72, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温度変化率上限異常上限１
          case 54:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x74, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温度変化率上限異常制御PID手動設定出力上限１制限
          case 55:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 3, 100, 0);
            pp[i] = new ParameterPanel(0x76, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温度変化率上限異常上限２
          case 56:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 2, 5, 99.99f, 0f);
            pp[i] = new ParameterPanel(0x80, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温度変化率上限異常上限２上限温度
          case 57:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x82, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温度変化率上限異常上限２下限温度
          case 58:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x84, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温度変化率上限異常制御PID手動設定出力上限２制限
          case 59:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 3, 100, 0);
            pp[i] = new ParameterPanel(0x86, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //下限異常温上限1
          case 60:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 2, 5, 99.99f, 0f);
            pp[i] = new ParameterPanel(0x88, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //下限異常温上限温度
          case 61:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x8A, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //下限異常温下限温度
          case 62:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x8C, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //下限異常温務精制御PID手動設定出力上限制限
          case 63:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 3, 100, 0);
            pp[i] = new ParameterPanel(0x8E, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //下限異常温上限２
          case 64:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 2, 5, 99.99f, 0f);
            pp[i] = new ParameterPanel(0x90, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //温度上限下限２下限温度
          case 65:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x92, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          case 66:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x94, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          //下限異常温上限下限２制御PID手動設定出力制限
          case 67:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 3, 100, 0);
            pp[i] = new ParameterPanel(0x96, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          case 68:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 99.9f, -49.9f);
            // Index 68 is the last panel on page 1 for LTI, at row 22 of the third column.
            pp[i] = new ParameterPanel(0xB0, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(pp[45].Right, (i - 46) * pp[i].Height);
          } break;

          case 69:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 99.9f, -49.9f);
            pp[i] = new ParameterPanel(0xB2, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          case 70:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 2, 99, 0);
            // LTI's page 2 mixes low addresses such as 0x16, 0x26 and 0x17 among higher ones; as
            // on NCB, file rows follow index order, not address order.
            pp[i] = new ParameterPanel(0x16, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          case 71:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 80f, -40f);
            pp[i] = new ParameterPanel(0x26, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          case 72:
          {
            ComboBox cb = new ComboBox();
            cb.Items.Add("OFF");
            cb.Items.Add("ON");
            cb.SelectedIndex = 0;
            // Uses the two-number constructor like the packed groups, but 0x17 is not one of the
            // addresses the handlers pack, so its value is stored through the panel's own
            // ByteArrayValue and read into its own Value.
            pp[i] = new ParameterPanel(0x17, 0x4, ref cb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          case 73:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 3, 5, 2f, 0.5f);
            pp[i] = new ParameterPanel(0x50, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //温調値変更1時の温度
          case 74:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 2, 5, 99.99f, 0f);
            pp[i] = new ParameterPanel(0x78, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //温調値変更1設定時間(分)
          case 75:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x7A, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //温調値変更1設定時間(秒)
          case 76:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x7C, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //温調値の変更制御PID手動設定出力制限
          case 77:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 3, 100, 0);
            pp[i] = new ParameterPanel(0x7E, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //温調値変更2時の温度
          case 78:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 2, 5, 99.99f, 0f);
            pp[i] = new ParameterPanel(0x98, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //温調値変更2設定時間(分)
          case 79:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x9A, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //温調値変更2設定時間(秒)
          case 80:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0x9C, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //温調値の変更制御PID手動設定出力制限
          case 81:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 3, 100, 0);
            pp[i] = new ParameterPanel(0x9E, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //温調値変更2先頭ランプ昇温条件
          case 82:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 5, 999.9f, -29.9f);
            pp[i] = new ParameterPanel(0xA0, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //オートチューニング時の温度設定(1)
          case 83:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0xA2, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //オートチューニング時の温度設定(2)
          case 84:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0xA4, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //オートチューニングの時の制御PID手動設定出力制限
          case 85:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0xA6, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //オートチューニング比例帯調整パラメータ(1)
          case 86:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 0, 4, 9999, 0);
            pp[i] = new ParameterPanel(0xA8, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //オートチューニング比例帯調整パラメータ(2)
          case 87:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 4, 9.9f, -9.9f);
            pp[i] = new ParameterPanel(0xAA, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //オートチューニング後積分時間調用パラメータ(1)
          case 88:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 4, 9.9f, -9.9f);
            pp[i] = new ParameterPanel(0xAC, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //オートチューニング後積分時間調用パラメータ(2)
          case 89:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 4, 9.9f, -9.9f);
            pp[i] = new ParameterPanel(0xAE, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //操作端全開時間
          case 90:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 3, 9.9f, 0);
            pp[i] = new ParameterPanel(0x22, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;

          //バルブ制御用オートチューニング比例帯調整パラメータ
          case 91:
          {
            TextBoxForGeneral tb = new TextBoxForGeneral(this.lag, 1, 3, 9.9f, 0);
            pp[i] = new ParameterPanel(0x23, ref tb, eqp);
            pp[i].Location = new System.Drawing.Point(0, (i - 69) * pp[i].Height);
          } break;
        }

        if (i <= 68)
          this.TP[0].Controls.Add(pp[i]);
        else
           this.TP[1].Controls.Add(pp[i]);

        pp[i].Read += new ParameterPanel.ReadEventHandler(ParameterSettingForm_Read);
        pp[i].Write += new ParameterPanel.WriteEventHandler(ParameterSettingForm_Write);
        pp[i].SelectIndexChange += new ParameterPanel.SelectIndexChangeEventHandler(ParameterSettingForm_SelectIndexChange);   
      }    
    }

    // The bar spans 1020 pixels and sits 65 pixels above Bottom, which is read here before the
    // form has been shown and centered.
    PRB.BackColor = Color.SteelBlue;
    PRB.Size = new System.Drawing.Size((this.Width - 25), 20);
    PRB.Location = new System.Drawing.Point(3, (this.Bottom - 65));
    // Maximum is the last index because the bulk loops assign PRB.Value = i; a Value above Maximum
    // would throw.
    PRB.Maximum = pp.Length - 1;
    PRB.Minimum = 0;
    this.Controls.Add(PRB);

    this.menuStrip1 = new MenuStrip();
    // Layout is suspended while the menu strip is filled and resumed once at the end.
    this.SuspendLayout();
    this.menuStrip1.SuspendLayout();

    //メニュー
    fileMenuItem = new ToolStripMenuItem();
    // The File menu receives, in order: open, overwrite save, save as, export, a separator and
    // exit.
    fileMenuItem.Text = "ファイル(&F)";
    this.menuStrip1.Items.AddRange(new ToolStripItem[] { fileMenuItem });

    //開く
    openMenuItem = new ToolStripMenuItem();
    openMenuItem.Text = "開く(&O)...";
    openMenuItem.ShortcutKeys = Keys.Control | Keys.O;
    openMenuItem.ShowShortcutKeys = true;
    openMenuItem.Click += new EventHandler(openMenuItem_Click);
    fileMenuItem.DropDownItems.AddRange(new ToolStripItem[] { openMenuItem });

    //上書保存
    saveMenuItem = new ToolStripMenuItem();
    saveMenuItem.Text = "上書き保存(&S)";
    saveMenuItem.ShortcutKeys = Keys.Control | Keys.S;
    saveMenuItem.ShowShortcutKeys = true;
    // Starts disabled, and only a successful open enables it; once enabled it saves to
    // BulletinBoard.ParameterFileName.
    saveMenuItem.Enabled = false;
    saveMenuItem.Click += new EventHandler(saveMenuItem_Click);
    fileMenuItem.DropDownItems.AddRange(new ToolStripItem[] { saveMenuItem });

    //別名
    saveAsMenuItem = new ToolStripMenuItem();
    saveAsMenuItem.Text = "名前を付けて保存(&A)...";
    saveAsMenuItem.ShortcutKeys = Keys.Control | Keys.A;
    saveAsMenuItem.ShowShortcutKeys = true;
    saveAsMenuItem.Click += new EventHandler(saveAsMenuItem_Click);
    fileMenuItem.DropDownItems.AddRange(new ToolStripItem[] { saveAsMenuItem });

    //EEPROMフォーマット
    exportMenuItem = new ToolStripMenuItem();
    exportMenuItem.Text = "EEPROMﾌｫｰﾏｯﾄで出力(&E)...";
    exportMenuItem.ShortcutKeys = Keys.Control | Keys.E;
    exportMenuItem.ShowShortcutKeys = true;
    exportMenuItem.Click += new EventHandler(exportMenuItem_Click);
    fileMenuItem.DropDownItems.AddRange(new ToolStripItem[] { exportMenuItem, new ToolStripSeparator() });

    //終了
    endMenuItem = new ToolStripMenuItem();
    endMenuItem.Text = "終了(&X)";
    endMenuItem.ShortcutKeys = Keys.Control | Keys.X;
    endMenuItem.ShowShortcutKeys = true;
    endMenuItem.Click += new EventHandler(endMenuItem_Click);
    this.fileMenuItem.DropDownItems.AddRange(new ToolStripItem[] { endMenuItem });


    this.Controls.Add(this.menuStrip1);
    this.MainMenuStrip = this.menuStrip1;


    //メニュー
    comMenuItem = new ToolStripMenuItem();
    comMenuItem.Text = "通信(&C)";
    // The communication menu runs the bulk loops, which go through temp directly rather than
    // raising the per-panel events.
    this.menuStrip1.Items.AddRange(new ToolStripItem[] { comMenuItem });

    //一括読込
    readMenuItem = new ToolStripMenuItem();
    readMenuItem.Text = "温調器から一括読込(&R)...";
    readMenuItem.ShortcutKeys = Keys.Control | Keys.R;
    readMenuItem.ShowShortcutKeys = true;
    readMenuItem.Click += new EventHandler(readMenuItem_Click);
    comMenuItem.DropDownItems.AddRange(new ToolStripItem[] { readMenuItem });

    //一括書込
    writeMenuItem = new ToolStripMenuItem();
    writeMenuItem.Text = "温調器へ一括書込(&W)...";
    writeMenuItem.ShortcutKeys = Keys.Control | Keys.W;
    writeMenuItem.ShowShortcutKeys = true;
    writeMenuItem.Click += new EventHandler(writeMenuItem_Click);
    comMenuItem.DropDownItems.AddRange(new ToolStripItem[] { writeMenuItem });


    // Resumes layout for the strip, then for the form, now that all items and controls are in
    // place.
    this.menuStrip1.ResumeLayout(false);
    this.menuStrip1.PerformLayout();
    this.ResumeLayout(false);
    this.PerformLayout();
  }

  /// <summary>
  /// Disposes the Temp object currently held in temp whenever the window handle is destroyed, so
  /// that object must not be used after the form's window goes away.
  /// </summary>
  protected override void OnHandleDestroyed(EventArgs e)
  {
    temp.Dispose();
    base.OnHandleDestroyed(e);
  }

  /// <summary>
  /// Handles a panel's Write event by storing its value in temp. An ordinary panel supplies its own
  /// bytes. For the packed addresses 0x1E, 0x20 and 0x21, the whole group is rebuilt from its
  /// members' current values, so writing one option also writes the values its siblings show.
  /// </summary>
  private void ParameterSettingForm_Write(object sender)
  {
    int i;

    //Ｉｎｄｅｘ getting.
    for (i = 0; i < pp.Length; i++)
    {
      // The sender must be a member of pp: the search has no not-found branch, and leaving i at
      // pp.Length would index past the array below.
      if (sender.Equals(pp[i])) break;
    }

    //運転操作選択
    if (pp[i].Address == 0x1E)
    {
      byte val;

      if (Equipment == enumEquipment.NCB)
      {
        // NCB 0x1E layout: pp[25] takes bits 7-6 at weight 64, pp[24] to pp[21] take bits 5 to 2,
        // bit 1 stays 0, and pp[20] takes bit 0. Example: pp[25]=1, pp[24]=1, pp[21]=1 and
        // pp[20]=1 with the rest 0 gives 64+32+4+1 = 101.
        val = Convert.ToByte((Convert.ToByte(pp[25].Value) * 64));
        val += Convert.ToByte((Convert.ToByte(pp[24].Value) * 32));
        val += Convert.ToByte((Convert.ToByte(pp[23].Value) * 16));
        val += Convert.ToByte((Convert.ToByte(pp[22].Value) * 8));
        val += Convert.ToByte((Convert.ToByte(pp[21].Value) * 4));
        // Each Value must convert to a byte; Convert.ToByte rejects non-numeric text and any
        // result over 255.
        val += Convert.ToByte(pp[20].Value);

        // The byte is stored as four decimal digit characters, not as a raw byte: 101 becomes
        // "0101", and each char converts to its character code, giving { 48, 49, 48, 49 }.
        string str = string.Format("{0:0000}", val);

        byte[] val1 = { Convert.ToByte(str[0]), Convert.ToByte(str[1]), Convert.ToByte(str[2]), Convert.ToByte(str[3])};
        // The four bytes go to the triggering panel's ByteAddress, whichever member of the group
        // it is.
        temp[pp[i].ByteAddress] = val1;
      }
      else
      {
        // LTI uses the same weights one index higher: pp[26] bits 7-6, pp[25] to pp[22] bits 5 to
        // 2, pp[21] bit 0.
        val = Convert.ToByte((Convert.ToByte(pp[26].Value) * 64));
        val += Convert.ToByte((Convert.ToByte(pp[25].Value) * 32));
        val += Convert.ToByte((Convert.ToByte(pp[24].Value) * 16));
        val += Convert.ToByte((Convert.ToByte(pp[23].Value) * 8));
        val += Convert.ToByte((Convert.ToByte(pp[22].Value) * 4));
        val += Convert.ToByte(pp[21].Value);

        string str = string.Format("{0:0000}", val);

        byte[] val1 = { Convert.ToByte(str[0]), Convert.ToByte(str[1]), Convert.ToByte(str[2]), Convert.ToByte(str[3]) };
        temp[pp[i].ByteAddress] = val1;
      }
    }
    else if ( pp[i].Address == 0x20 )
    {
      byte[] val = new byte[4];
      byte tmp;

      if (Equipment == enumEquipment.NCB)
      {
        // NCB 0x20 layout: pp[29] is bit 7, bit 6 is unused, pp[28] is bits 5-4, pp[27] bits 3-2
        // and pp[26] bits 1-0. Example: 1, 2, 0, 1 gives 128+32+0+1 = 161, which is stored as
        // "0161".
        tmp = Convert.ToByte((Convert.ToByte(pp[29].Value) * 128));
        tmp += Convert.ToByte((Convert.ToByte(pp[28].Value) * 16));
        tmp += Convert.ToByte((Convert.ToByte(pp[27].Value) * 4));
        tmp += Convert.ToByte(pp[26].Value);
      }
      else
      {
        // LTI 0x20 layout: four two-bit fields, pp[30] bits 7-6, pp[29] bits 5-4, pp[28] bits 3-2
        // and pp[27] bits 1-0.
        tmp = Convert.ToByte((Convert.ToByte(pp[30].Value) * 64));
        tmp += Convert.ToByte((Convert.ToByte(pp[29].Value) * 16));
        tmp += Convert.ToByte((Convert.ToByte(pp[28].Value) * 4));
        tmp += Convert.ToByte(pp[27].Value);
      }

      // This uses the same four-digit text form as the 0x1E branch. A byte never needs more than
      // three digits, so the result is always exactly four characters (255 gives "0255").
      string str = string.Format("{0:0000}", tmp);

      val = new byte[4] { Convert.ToByte(str[0]), Convert.ToByte(str[1]), Convert.ToByte(str[2]), Convert.ToByte(str[3]) };
      temp[pp[i].ByteAddress] = val;
    }
    else if (pp[i].Address == 0x21)
    {
      byte[] val = new byte[4];
      byte tmp;

      if (Equipment == enumEquipment.NCB)
      {
        // NCB 0x21 uses only the low six bits: pp[32] bits 5-4, pp[31] bits 3-2, pp[30] bits 1-0.
        tmp = Convert.ToByte((Convert.ToByte(pp[32].Value) * 16));
        tmp += Convert.ToByte((Convert.ToByte(pp[31].Value) * 4));
        tmp += Convert.ToByte(pp[30].Value);
      }
      else
      {
        // LTI 0x21 uses all eight bits as four two-bit fields, from pp[34] at the top down to
        // pp[31].
        tmp = Convert.ToByte((Convert.ToByte(pp[34].Value) * 64));
        tmp += Convert.ToByte((Convert.ToByte(pp[33].Value) * 16));
        tmp += Convert.ToByte((Convert.ToByte(pp[32].Value) * 4));
        tmp += Convert.ToByte(pp[31].Value);
      }

      string str = string.Format("{0:0000}", tmp);

      val = new byte[4] { Convert.ToByte(str[0]), Convert.ToByte(str[1]), Convert.ToByte(str[2]), Convert.ToByte(str[3]) };
      temp[pp[i].ByteAddress] = val;
    }
    else
      temp[pp[i].ByteAddress] = pp[i].ByteArrayValue;
  }

  /// <summary>
  /// Handles a panel's Read event by loading from temp through the three-argument indexer, which
  /// gets the panel index, its ByteAddress and the equipment type. For the packed addresses the
  /// result becomes an 8-character binary string that is split back into the group's panels, the
  /// inverse of ParameterSettingForm_Write.
  /// </summary>
  private void ParameterSettingForm_Read(object sender)
  {
    int i;

    for (i = 0; i < pp.Length; i++)
    {
      // As in the write handler, the sender must be found in pp.
      if (sender.Equals(pp[i])) break;
    }

    //運転操作
    if (pp[i].Address == 0x1E)
    {
      // The value must be 0 to 255 for the split below to line up, because a larger one gives more
      // than eight binary digits and shifts every field.
      int val = Convert.ToInt32(temp[i, pp[i].ByteAddress, Equipment]);
      // Convert.ToString(val, 2) has no leading zeros, so the loop pads it: 101 gives "1100101",
      // which becomes "01100101".
      string str = Convert.ToString(val, 2);

      while (str.Length < 8) str = "0" + str;

      // Characters 0-1 are bits 7-6. In the example, "01" gives pp[25] = 1; characters 2, 3, 4 and
      // 5 give pp[24] = 1, pp[23] = 0, pp[22] = 0 and pp[21] = 1; and character 7 gives pp[20] =
      // 1. Character 6 (bit 1) is not read, matching the write side.
      val = Convert.ToInt32(str.Substring(0, 2), 2);

      if (Equipment == enumEquipment.NCB)
      {
        pp[25].Value = val;
        // Single-character substrings are parsed as decimal, which for "0" and "1" equals the bit
        // value.
        pp[24].Value = Convert.ToInt32(str.Substring(2, 1));
        pp[23].Value = Convert.ToInt32(str.Substring(3, 1));
        pp[22].Value = Convert.ToInt32(str.Substring(4, 1));
        pp[21].Value = Convert.ToInt32(str.Substring(5, 1));
        pp[20].Value = Convert.ToInt32(str.Substring(7, 1));
      }
      else
      {
        // LTI does the same split one index higher, from pp[26] down to pp[21].
        pp[26].Value = val;
        pp[25].Value = Convert.ToInt32(str.Substring(2, 1));
        pp[24].Value = Convert.ToInt32(str.Substring(3, 1));
        pp[23].Value = Convert.ToInt32(str.Substring(4, 1));
        pp[22].Value = Convert.ToInt32(str.Substring(5, 1));
        pp[21].Value = Convert.ToInt32(str.Substring(7, 1));
      }
    }
    else if (pp[i].Address == 0x20)
    {
      int val = Convert.ToInt32(temp[i, pp[i].ByteAddress, Equipment]);
      string str = Convert.ToString(val, 2);

      while (str.Length < 8) str = "0" + str;

      if (Equipment == enumEquipment.NCB)
      {
        // NCB 0x20: character 0 is bit 7 for pp[29], character 1 is skipped, and three two-bit
        // fields follow. For 161, "10100001" gives pp[29] = 1, pp[28] = 2, pp[27] = 0 and pp[26] =
        // 1.
        pp[29].Value = Convert.ToInt32(str.Substring(0, 1));

        val = Convert.ToInt32(str.Substring(2, 2), 2);
        pp[28].Value = val;

        val = Convert.ToInt32(str.Substring(4, 2), 2);
        pp[27].Value = val;

        val = Convert.ToInt32(str.Substring(6, 2), 2);
        pp[26].Value = val;
      }
      else
      {
        // LTI 0x20: four two-bit fields from the high end down, pp[30] to pp[27].
        string tmp = str.Substring(0, 2);
        pp[30].Value = Convert.ToInt32(tmp, 2);

        tmp = str.Substring(2, 2);
        pp[29].Value = Convert.ToInt32(tmp, 2);

        tmp = str.Substring(4, 2);
        pp[28].Value = Convert.ToInt32(tmp, 2);

        tmp = str.Substring(6, 2);
        pp[27].Value = Convert.ToInt32(tmp, 2);
      }
    }
    else if (pp[i].Address == 0x21)
    {
      int val = Convert.ToInt32(temp[i, pp[i].ByteAddress, Equipment]);
      string str = Convert.ToString(val, 2);

      while (str.Length < 8) str = "0" + str;

      if (Equipment == enumEquipment.NCB)
      {
        // NCB 0x21: characters 0-1 (bits 7-6) are not read, and the remaining six bits fill
        // pp[32], pp[31] and pp[30].
        val = Convert.ToInt32(str.Substring(2, 2), 2);
        pp[32].Value = val;

        val = Convert.ToInt32(str.Substring(4, 2), 2);
        pp[31].Value = val;

        val = Convert.ToInt32(str.Substring(6, 2), 2);
        pp[30].Value = val;
      }
      else
      {
        // LTI 0x21: four two-bit fields from the high end down, pp[34] to pp[31].
        string tmp = str.Substring(0, 2);
        pp[34].Value = Convert.ToInt32(tmp, 2);

        tmp = str.Substring(2, 2);
        pp[33].Value = Convert.ToInt32(tmp, 2);

        tmp = str.Substring(4, 2);
        pp[32].Value = Convert.ToInt32(tmp, 2);

        tmp = str.Substring(6, 2);
        pp[31].Value = Convert.ToInt32(tmp, 2);
      }
    }
    else
      pp[i].Value = temp[i, pp[i].ByteAddress, Equipment];
  }

  /// <summary>
  /// Keeps four option panels of the 0x1E group mutually exclusive. When one of them raises
  /// SelectIndexChange, the other three are set to 0. NCB uses indices 21 to 24 and LTI 22 to 25;
  /// any other panel's event finds no case and changes nothing.
  /// </summary>
  private void ParameterSettingForm_SelectIndexChange(object sender)
  {
    int i;

    for (i = 0; i < this.pp.Length; i++)
    {
      if (sender.Equals(pp[i])) break;
    }

    // Equipment picks which four indices form the exclusive set, because LTI's group sits one
    // index higher.
    if (Equipment == enumEquipment.NCB)
    {
      switch (i)
      {
        //比例帯の自動設定
        case 21:
          // The sender keeps the value the user chose; only its three neighbours are cleared, and
          // a later write of any group member packs those zeros into 0x1E.
          pp[22].Value = 0;
          pp[23].Value = 0;
          pp[24].Value = 0;
          break;

        case 22:
          pp[21].Value = 0;
          pp[23].Value = 0;
          pp[24].Value = 0;
          break;

        case 23:
          pp[21].Value = 0;
          pp[22].Value = 0;
          pp[24].Value = 0;
          break;

        case 24:
          pp[21].Value = 0;
          pp[22].Value = 0;
          pp[23].Value = 0;
          break;
      }
    }
    else
    {
      switch (i)
      {
        //比例帯の自動設定
        case 22:
          pp[23].Value = 0;
          pp[24].Value = 0;
          pp[25].Value = 0;
          break;

        case 23:
          pp[22].Value = 0;
          pp[24].Value = 0;
          pp[25].Value = 0;
          break;

        case 24:
          pp[22].Value = 0;
          pp[23].Value = 0;
          pp[25].Value = 0;
          break;

        case 25:
          pp[22].Value = 0;
          pp[23].Value = 0;
          pp[24].Value = 0;
          break;
      }
    }
  }

  /// <summary>
  /// Lets the user pick a CSV and loads it into pp through Read. The dialog opens in the
  /// equipment's parameter folder.
  /// </summary>
  private void openMenuItem_Click(object sender, EventArgs e)
  {
    OpenFileDialog openFileDialog1 = new OpenFileDialog();
    // Only a suggested name; CheckFileExists below still requires the chosen file to exist.
    openFileDialog1.FileName = "新しいファイル.csv";

    if (Equipment == enumEquipment.NCB)
      openFileDialog1.InitialDirectory = PathName.ParameterPathForNCB;
    else if (Equipment == enumEquipment.LTI)
      openFileDialog1.InitialDirectory = PathName.ParameterPathForLTI;

    openFileDialog1.Filter = "CSVファイル(*.csv)|*.csv";
    openFileDialog1.Title = "読みだすファイルを選択してください";
    // RestoreDirectory puts the process's current directory back after the dialog closes.
    openFileDialog1.RestoreDirectory = true;
    openFileDialog1.CheckFileExists = true;
    openFileDialog1.CheckPathExists = true;

    // Only a file that was read changes the title and the shared name, which overwrite save
    // uses later.
    if (openFileDialog1.ShowDialog() == DialogResult.OK && this.Read(openFileDialog1.FileName))
    {
      // The new title drops the equipment name from the constructor and shows the shared label
      // followed by the file name.
      this.Text = "パラメータ設定表_" + Path.GetFileName(openFileDialog1.FileName);
      BulletinBoard.ParameterFileName = openFileDialog1.FileName;
      saveMenuItem.Enabled = true;
    }
  }

  /// <summary>
  /// Loads a CSV made by Save. Each line is "name,value", and lines must be in the same order as
  /// pp, because values are matched by position, not by name. Returns false when nothing was read.
  /// </summary>
  public bool Read(string FileName)
  {
    //ファイルのショートカット禁止
    if (FileName.Length <= 0) return false;

    //ファイルのチェック
    if (File.Exists(FileName) == false) return false;

    // FileShare.ReadWrite lets the file be opened even while another program has it open for
    // writing.
    StreamReader objReader = null;
    string strWork = "";
    try
    {
      // The encoding comes from the language settings, so a file saved under one encoding setting
      // should be read under the same one. A file that cannot be read is reported and loads nothing.
      objReader = new StreamReader(new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.GetEncoding(lag.get_string(Lag.strList.Encode)));
      // The whole file is read at once and parsed only after the reader has been closed.
      strWork = objReader.ReadToEnd();
    }
    catch
    {
      // The bare catch handles every exception type, not only I/O errors, and the panels are left
      // untouched.
      MessageBox.Show("ファイル読み込みエラーが発生しました。");
      return false;
    }
    finally
    {
      // Closing the StreamReader also closes the FileStream it wraps.
      if (objReader != null) objReader.Close();
    }

    // Turning line breaks into commas flattens the file into alternating names and values. Only
    // "\r\n" is replaced, so a line ending in a bare "\n" stays joined to the next name and shifts
    // every following pair; a comma inside a name shifts them too.
    strWork = strWork.Replace("\r\n", ",");
    int i = 0;

    // Odd tokens are values, and i / 2 gives their row. Example: "a,1\r\nb,2" gives a, 1, b, 2, so
    // pp[0]=1 and pp[1]=2. An empty token after a final line break falls on an even index and is
    // skipped, and so are rows past the last panel (a file of the other equipment type).
    foreach (string strWork1 in strWork.Split(new Char[] { ',' }))
    {
      // Value receives the raw token text, and converting it is left to the panel. A file with
      // fewer rows than pp still returns true, and the remaining panels keep their values.
      if (i % 2 != 0 && i / 2 < pp.Length)
        pp[i / 2].Value = strWork1;

      i++;
    }
    return true;
  }

  /// <summary>
  /// Overwrites the file named in the shared BulletinBoard.ParameterFileName, which open or save-as
  /// sets; this item is disabled until an open succeeds.
  /// </summary>
  private void saveMenuItem_Click(object sender, EventArgs e)
  {
    this.Save(BulletinBoard.ParameterFileName);
  }

  /// <summary>
  /// Asks for a CSV name, then records it in BulletinBoard.ParameterFileName and the title before
  /// calling Save, so both change even when Save reports an error. This path does not enable the
  /// overwrite item.
  /// </summary>
  private void saveAsMenuItem_Click(object sender, EventArgs e)
  {
    string FileName = "";

    SaveFileDialog saveFileDialog1 = new SaveFileDialog();
    saveFileDialog1.FileName = "新しいファイル.csv";

    if (Equipment == enumEquipment.NCB)
      saveFileDialog1.InitialDirectory = PathName.ParameterPathForNCB;
    else if (Equipment == enumEquipment.LTI)
      saveFileDialog1.InitialDirectory = PathName.ParameterPathForLTI;

    saveFileDialog1.Filter = "CSVファイル(*.csv)|*.csv";
    saveFileDialog1.Title = "名前をつけて保存してください";
    saveFileDialog1.RestoreDirectory = true;
    // OverwritePrompt asks before an existing file is replaced, and Save then truncates it.
    saveFileDialog1.OverwritePrompt = true;
    saveFileDialog1.CheckPathExists = true;

    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
    {
      FileName = saveFileDialog1.FileName;
      BulletinBoard.ParameterFileName = saveFileDialog1.FileName;
      this.Text = "パラメータ設定表_" + Path.GetFileName(FileName);
      this.Save(FileName);
    }
  }

  /// <summary>
  /// Writes pp as one "ParameterName,Value" line per panel in index order, each ending in "\r\n",
  /// which is the layout Read expects. The encoding comes from lag, as in Read.
  /// </summary>
  private void Save(string FileName)
  {
    string strWork = "";
    for (int i = 0; i < pp.Length; i++)
    {
      strWork += pp[i].ParameterName + ",";
      // Value.ToString() gives the text that Read later assigns back to Value unchanged, so each
      // panel must accept its own text form.
      strWork += pp[i].Value.ToString() + "\r\n";
    }

    StreamWriter objWriter = null;
    try
    {
      // FileMode.Create makes a new file or truncates an existing one before writing.
      objWriter = new StreamWriter(new FileStream(FileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite), Encoding.GetEncoding(lag.get_string(Lag.strList.Encode)));
      objWriter.Write(strWork);
    }
    catch (IOException)
    {
      // Only IOException is caught here. Other exceptions from opening the file, such as a denied
      // path, are not handled in this method.
      MessageBox.Show("ファイル書き込みエラーが発生しました。");
    }
    finally
    {
      //ファイルを閉じる
      if (objWriter != null) objWriter.Close();
    }
  }

  /// <summary>
  /// Asks for a .txt name in the PathName.EEPROM folder and passes it to Export.
  /// </summary>
  private void exportMenuItem_Click(object sender, EventArgs e)
  {
    string FileName = "";

    SaveFileDialog saveFileDialog1 = new SaveFileDialog();
    saveFileDialog1.FileName = "新しいファイル.txt";
    saveFileDialog1.InitialDirectory = PathName.EEPROM;
    saveFileDialog1.Filter = "txtファイル(*.txt)|*.txt";
    saveFileDialog1.Title = "名前をつけて保存してください";
    saveFileDialog1.RestoreDirectory = true;
    saveFileDialog1.OverwritePrompt = true;
    saveFileDialog1.CheckPathExists = true;

    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
    {
      FileName = saveFileDialog1.FileName;
      this.Export(FileName);
    }
  }

  /// <summary>
  /// Creates or truncates the file and writes one header line: three spaces, a colon and the
  /// sixteen column offsets +00 to +0F, ending in "\r\n". This method writes no rows after that
  /// line.
  /// </summary>
  private void Export(string FileName)
  {
    //タグ
    string strWork = "   :+00,+01,+02,+03,+04,+05,+06,+07,+08,+09,+0A,+0B,+0C,+0D,+0E,+0F\r\n";

    StreamWriter objWriter = null;
    try
    {
      // It uses the same encoding and sharing options as Save, and likewise reports only
      // IOException.
      objWriter = new StreamWriter(new FileStream(FileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite), Encoding.GetEncoding(lag.get_string(Lag.strList.Encode)));
      objWriter.Write(strWork);
    }
    catch (IOException)
    {
      MessageBox.Show("ファイル書き込みエラーが発生しました。");
    }
    finally
    {
      //ファイルを閉じる
      if (objWriter != null) objWriter.Close();
    }
  }

  private void endMenuItem_Click(object sender, EventArgs e)
  {
    this.Close();
  }

  /// <summary>
  /// Replaces the Temp object the handlers use, so later reads, writes and the final Dispose all go
  /// to tp. The previous object is not disposed here.
  /// </summary>
  public void Temp(ref Temp tp)
  {
    this.temp = tp;
  }

  /// <summary>
  /// Bulk write. It first refuses to start if any panel reports IsNull, naming the first such
  /// panel, so nothing is stored in that case. It then stores every panel into temp in index order,
  /// packing the groups as ParameterSettingForm_Write does, and advances the progress bar.
  /// </summary>
  private void writeMenuItem_Click(object sender, EventArgs e)
  {
    for (int i = 0; i < pp.Length; i++)
    {
      if (pp[i].IsNull == true)
      {
        MessageBox.Show(pp[i].ParameterName + "が空白です。");
        return;
      }
    }

    // Each member of a packed group repeats the same packing, so the group's bytes are stored once
    // per member with the same content, six times for 0x1E.
    for (int i = 0; i < pp.Length; i++)
    {
      if (pp[i].Address == 0x1E)
      {
        if (Equipment == enumEquipment.NCB)
        {
          byte val = Convert.ToByte((Convert.ToByte(pp[25].Value) * 64));
          val += Convert.ToByte((Convert.ToByte(pp[24].Value) * 32));
          val += Convert.ToByte((Convert.ToByte(pp[23].Value) * 16));
          val += Convert.ToByte((Convert.ToByte(pp[22].Value) * 8));
          val += Convert.ToByte((Convert.ToByte(pp[21].Value) * 4));
          val += Convert.ToByte(pp[20].Value);

          string str = string.Format("{0:0000}", val);

          byte[] val1 = { Convert.ToByte(str[0]), Convert.ToByte(str[1]), Convert.ToByte(str[2]), Convert.ToByte(str[3]) };
          temp[pp[i].ByteAddress] = val1;
        }
        else
        {
          byte val = Convert.ToByte((Convert.ToByte(pp[26].Value) * 64));
          val += Convert.ToByte((Convert.ToByte(pp[25].Value) * 32));
          val += Convert.ToByte((Convert.ToByte(pp[24].Value) * 16));
          val += Convert.ToByte((Convert.ToByte(pp[23].Value) * 8));
          val += Convert.ToByte((Convert.ToByte(pp[22].Value) * 4));
          val += Convert.ToByte(pp[21].Value);

          string str = string.Format("{0:0000}", val);

          byte[] val1 = { Convert.ToByte(str[0]), Convert.ToByte(str[1]), Convert.ToByte(str[2]), Convert.ToByte(str[3]) };
          temp[pp[i].ByteAddress] = val1;
        }
      }
      else if (pp[i].Address == 0x20)
      {
        byte[] val = new byte[4];
        byte tmp;

        if (Equipment == enumEquipment.NCB)
        {
          tmp = Convert.ToByte((Convert.ToByte(pp[29].Value) * 128));
          tmp += Convert.ToByte((Convert.ToByte(pp[28].Value) * 16));
          tmp += Convert.ToByte((Convert.ToByte(pp[27].Value) * 4));
          tmp += Convert.ToByte(pp[26].Value);
        }
        else
        {
          tmp = Convert.ToByte((Convert.ToByte(pp[30].Value) * 64));
          tmp += Convert.ToByte((Convert.ToByte(pp[29].Value) * 16));
          tmp += Convert.ToByte((Convert.ToByte(pp[28].Value) * 4));
          tmp += Convert.ToByte(pp[27].Value);
        }

        string str = string.Format("{0:0000}", tmp);

        val = new byte[4] { Convert.ToByte(str[0]), Convert.ToByte(str[1]), Convert.ToByte(str[2]), Convert.ToByte(str[3]) };
        temp[pp[i].ByteAddress] = val;
      }
      else if (pp[i].Address == 0x21)
      {
        byte[] val = new byte[4];
        byte tmp;

        if (Equipment == enumEquipment.NCB)
        {
          tmp = Convert.ToByte((Convert.ToByte(pp[32].Value) * 16));
          tmp += Convert.ToByte((Convert.ToByte(pp[31].Value) * 4));
          tmp += Convert.ToByte(pp[30].Value);
        }
        else
        {
          tmp = Convert.ToByte((Convert.ToByte(pp[34].Value) * 64));
          tmp += Convert.ToByte((Convert.ToByte(pp[33].Value) * 16));
          tmp += Convert.ToByte((Convert.ToByte(pp[32].Value) * 4));
          tmp += Convert.ToByte(pp[31].Value);
        }

        string str = string.Format("{0:0000}", tmp);

        val = new byte[4] { Convert.ToByte(str[0]), Convert.ToByte(str[1]), Convert.ToByte(str[2]), Convert.ToByte(str[3]) };
        temp[pp[i].ByteAddress] = val;
      }
      else
      {
        temp[pp[i].ByteAddress] = pp[i].ByteArrayValue;
      }

      // PRB.Value reaches pp.Length - 1, the Maximum set in the constructor, on the last
      // iteration.
      PRB.Value = i;
    }
  }

  /// <summary>
  /// Bulk read. It fetches every panel from temp in index order and unpacks the groups as
  /// ParameterSettingForm_Read does. There is no IsNull check here, and each group member repeats
  /// the unpack of the same byte, so a group's panels are set once per member.
  /// </summary>
  private void readMenuItem_Click(object sender, EventArgs e)
  {
    for (int i = 0; i < pp.Length; i++)
    {
      //運転操作
      if (pp[i].Address == 0x1E)
      {
        // The unpacking is the same as in ParameterSettingForm_Read; see the bit examples there.
        int val = Convert.ToInt32(temp[i, pp[i].ByteAddress, Equipment]);
        string str = Convert.ToString(val, 2);

        while (str.Length < 8) str = "0" + str;

        val = Convert.ToInt32(str.Substring(0, 2), 2);

        if (Equipment == enumEquipment.NCB)
        {
          pp[25].Value = val;
          pp[24].Value = Convert.ToInt32(str.Substring(2, 1));
          pp[23].Value = Convert.ToInt32(str.Substring(3, 1));
          pp[22].Value = Convert.ToInt32(str.Substring(4, 1));
          pp[21].Value = Convert.ToInt32(str.Substring(5, 1));
          pp[20].Value = Convert.ToInt32(str.Substring(7, 1));
        }
        else
        {
          pp[26].Value = val;
          pp[25].Value = Convert.ToInt32(str.Substring(2, 1));
          pp[24].Value = Convert.ToInt32(str.Substring(3, 1));
          pp[23].Value = Convert.ToInt32(str.Substring(4, 1));
          pp[22].Value = Convert.ToInt32(str.Substring(5, 1));
          pp[21].Value = Convert.ToInt32(str.Substring(7, 1));
        }
      }
      else if (pp[i].Address == 0x20)
      {
        int val = Convert.ToInt32(temp[i, pp[i].ByteAddress, Equipment]);
        string str = Convert.ToString(val, 2);

        while (str.Length < 8) str = "0" + str;

        if (Equipment == enumEquipment.NCB)
        {
          pp[29].Value = Convert.ToInt32(str.Substring(0, 1));

          val = Convert.ToInt32(str.Substring(2, 2), 2);
          pp[28].Value = val;

          val = Convert.ToInt32(str.Substring(4, 2), 2);
          pp[27].Value = val;

          val = Convert.ToInt32(str.Substring(6, 2), 2);
          pp[26].Value = val;
        }
        else
        {
          string tmp = str.Substring(0, 2);
          pp[30].Value = Convert.ToInt32(tmp, 2);

          tmp = str.Substring(2, 2);
          pp[29].Value = Convert.ToInt32(tmp, 2);

          tmp = str.Substring(4, 2);
          pp[28].Value = Convert.ToInt32(tmp, 2);

          tmp = str.Substring(6, 2);
          pp[27].Value = Convert.ToInt32(tmp, 2);
        }
      }
      else if (pp[i].Address == 0x21)
      {
        int val = Convert.ToInt32(temp[i, pp[i].ByteAddress, Equipment]);
        string str = Convert.ToString(val, 2);

        while (str.Length < 8) str = "0" + str;

        if (Equipment == enumEquipment.NCB)
        {
          val = Convert.ToInt32(str.Substring(2, 2), 2);
          pp[32].Value = val;

          val = Convert.ToInt32(str.Substring(4, 2), 2);
          pp[31].Value = val;

          val = Convert.ToInt32(str.Substring(6, 2), 2);
          pp[30].Value = val;
        }
        else
        {
          string tmp = str.Substring(0, 2);
          pp[34].Value = Convert.ToInt32(tmp, 2);

          tmp = str.Substring(2, 2);
          pp[33].Value = Convert.ToInt32(tmp, 2);

          tmp = str.Substring(4, 2);
          pp[32].Value = Convert.ToInt32(tmp, 2);

          tmp = str.Substring(6, 2);
          pp[31].Value = Convert.ToInt32(tmp, 2);
        }
      }
      else
        pp[i].Value = temp[i, pp[i].ByteAddress, Equipment];

      // This advances the bar to the current index, ending at Maximum.
      PRB.Value = i;
    }
  }

  /// <summary>
  /// Sets the shared BulletinBoard.isFormActivate flag before the base class raises Activated, so
  /// Activated subscribers already see it set.
  /// </summary>
  protected override void OnActivated(EventArgs e)
  {
    BulletinBoard.isFormActivate = true;

    base.OnActivated(e);
  }

  /// <summary>
  /// Clears the same flag before Deactivate subscribers run.
  /// </summary>
  protected override void OnDeactivate(EventArgs e)
  {
    BulletinBoard.isFormActivate = false;

    base.OnDeactivate(e);
  }
}
