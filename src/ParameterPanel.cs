/*
 * Builds one fixed-size row of a parameter screen for a single device address. The row paints a
 * label and a unit around a caller-supplied editor, which is either a text box or a combo box, and
 * ends with Read and Write buttons. Each constructor runs Initialize1 to size the panel, then
 * places the editor at x=120 and adds it, then runs Initialize2. Initialize2 needs the editor
 * already placed, because it lays out the buttons from the editor's right edge; it also picks the
 * label from the address, the bit and the equipment type. A button click raises Read or Write with
 * the panel as sender, so the handler can read Address or ByteAddress and ByteArrayValue and can
 * push a reply back through Value. Nearly every member branches on whether cbBox is null, which is
 * how the panel tells text-box mode from combo-box mode.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EPMon;

public class ParameterPanel : Panel
{
    /// <summary>
    /// Set only by the text-box constructor. It stays null in combo-box mode, so code that uses it
    /// runs only after a cbBox == null check.
    /// </summary>
    private TextBoxForGeneral textBox;

    /// <summary>
    /// Set by both combo-box constructors. A null value here is the single flag that selects
    /// text-box mode throughout the class.
    /// </summary>
    private ComboBox cbBox;

    /// <summary>
    /// Device address of the parameter. It selects the label and unit in Initialize2 and is sent as
    /// two hex characters through ByteAddress.
    /// </summary>
    private byte Addr;

    /// <summary>
    /// Bit position within the address, set only by the bit constructor. The other constructors
    /// leave it at 0, so for a bit-dependent address such as 30 they would get the bit-0 label.
    /// </summary>
    private byte Bit;

    /// <summary>
    /// Equipment type. For several addresses it switches the label, the unit, or both, between NCB
    /// and the other types.
    /// </summary>
    private enumEquipment Equipment;

    /// <summary>
    /// Index 0 is Read and index 1 is Write. btnFunction_Click relies on that order to decide which
    /// event to raise.
    /// </summary>
    private Button[] btnFunction = new Button[2];

    /// <summary>
    /// Label text painted at the left of the row and returned by ParameterName. It stays empty for
    /// any address that Initialize2 does not match.
    /// </summary>
    private string strItem = "";

    /// <summary>
    /// Unit text painted just right of the editor. Several labelled addresses leave it empty.
    /// </summary>
    private string strUnit = "";

    /// <summary>
    /// Raised by the Read button with this panel as sender.
    /// </summary>
    public event ReadEventHandler Read;

    /// <summary>
    /// Raised with this panel as sender by the Write button, or by any click that does not come
    /// from the Read button.
    /// </summary>
    public event WriteEventHandler Write;

    /// <summary>
    /// Raised only for rows built with the bit constructor, when address 30 at bits 2 to 5 switches
    /// its combo box to index 1.
    /// </summary>
    public event SelectIndexChangeEventHandler SelectIndexChange;

    /// <summary>
    /// Text-box mode. The BeginEdit and EndEdit handlers switch both buttons off while a value is
    /// being edited and back on afterwards.
    /// </summary>
    public ParameterPanel(byte addr, ref TextBoxForGeneral txtbox, enumEquipment eqp)
    {
        Initialize1();
        Addr = addr;
        textBox = txtbox;
        Equipment = eqp;
        textBox.Location = new Point(120, 0);
        textBox.EndEdit += textBox_EndEdit;
        textBox.BeginEdit += textBox_BeginEdit;
        // Adding the text box to Controls makes this panel its parent, so its location (120, 0) is
        // in panel coordinates.
        Controls.Add(textBox);
        Initialize2();
    }

    /// <summary>
    /// Combo-box mode for a single bit of an address. This is the only constructor that listens to
    /// SelectedIndexChanged, so only these rows can raise SelectIndexChange.
    /// </summary>
    public ParameterPanel(byte addr, byte bit, ref ComboBox cbbox, enumEquipment eqp)
    {
        Initialize1();
        Addr = addr;
        cbBox = cbbox;
        Equipment = eqp;
        Bit = bit;
        cbBox.Location = new Point(120, 0);
        // With width 90 the combo box ends at x=210, and Initialize2 places the buttons from that
        // edge.
        cbbox.Size = new Size(90, 18);
        cbbox.SelectedIndexChanged += cbbox_SelectedIndexChanged;
        Controls.Add(cbBox);
        Initialize2();
    }

    /// <summary>
    /// Combo-box mode for a whole address. No SelectedIndexChanged handler is attached, and Bit
    /// stays 0.
    /// </summary>
    public ParameterPanel(byte addr, ref ComboBox cbbox, enumEquipment eqp)
    {
        Initialize1();
        Addr = addr;
        cbBox = cbbox;
        Equipment = eqp;
        cbBox.Location = new Point(120, 0);
        cbbox.Size = new Size(90, 18);
        Controls.Add(cbBox);
        Initialize2();
    }

    /// <summary>
    /// Gives every row the same 340 by 25 size with a single-line border. It runs first in each
    /// constructor.
    /// </summary>
    private void Initialize1()
    {
        base.Size = new Size(340, 25);
        base.BorderStyle = BorderStyle.FixedSingle;
    }

    /// <summary>
    /// Creates the Read and Write buttons and then picks strItem and strUnit. The editor must
    /// already be assigned and positioned, because the button x positions come from its Right edge.
    /// </summary>
    private void Initialize2()
    {
        for (int i = 0; i < btnFunction.Length; i++)
        {
            btnFunction[i] = new Button();
            btnFunction[i].Size = new Size(40, 20);
            btnFunction[i].Click += btnFunction_Click;
            if (cbBox == null)
            {
                // Each button starts 40 pixels past the editor's right edge, which leaves room for
                // the unit text that OnPaint draws at Right + 3. The second button follows the
                // first by one button width.
                btnFunction[i].Location = new Point(textBox.Right + 40 + i * btnFunction[i].Width, 1);
            }
            else
            {
                // For a combo box at x=120 with width 90, Right is 210. The buttons then start at
                // x=250 and x=290 and end at 330, inside the 340-pixel panel.
                btnFunction[i].Location = new Point(cbBox.Right + 40 + i * btnFunction[i].Width, 1);
            }

            Controls.Add(btnFunction[i]);
        }

        btnFunction[0].Text = "Read";
        btnFunction[1].Text = "Write";
        // Each if below tests a different address, so at most one block runs and their order does
        // not matter. The hour and minute halves of a time share a label and differ only in unit,
        // for example addresses 12 and 13.
        byte address = Addr;
        if (address == 0)
        {
            strItem = "温度ｵﾌｾｯﾄ:";
            strUnit = "[℃]";
        }

        if (address == 2)
        {
            strItem = "定値ﾓｰﾄﾞSV:";
            strUnit = "[℃]";
        }

        if (address == 4)
        {
            strItem = "1ｽﾃｯﾌﾟﾓｰﾄﾞSV①:";
            strUnit = "[℃]";
        }

        if (address == 6)
        {
            strItem = "1ｽﾃｯﾌﾟﾓｰﾄﾞSV②:";
            strUnit = "[℃]";
        }

        if (address == 8)
        {
            strItem = "2ｽﾃｯﾌﾟﾓｰﾄﾞSV①:";
            strUnit = "[℃]";
        }

        if (address == 10)
        {
            strItem = "2ｽﾃｯﾌﾟﾓｰﾄﾞSV②:";
            strUnit = "[℃]";
        }

        if (address == 12)
        {
            strItem = "ｵｰﾄｽﾀｰﾄ時間:";
            strUnit = "[時間]";
        }

        if (address == 13)
        {
            strItem = "ｵｰﾄｽﾀｰﾄ時間:";
            strUnit = "[分]";
        }

        // Only NCB and LTI get a label here. Any other equipment type leaves the label empty.
        if (address == 14)
        {
            if (Equipment == enumEquipment.NCB)
            {
                strItem = "ｵｰﾄﾁｭｰﾆﾝｸﾞ結果:";
            }
            else if (Equipment == enumEquipment.LTI)
            {
                strItem = "庫内ファン:";
            }
        }

        // No unit is set, so the row paints only the label.
        if (address == 15)
        {
            strItem = "Auto除霜:";
        }

        if (address == 16)
        {
            strItem = "ｵｰﾄｽﾄｯﾌﾟ①時間:";
            strUnit = "[時間]";
        }

        if (address == 17)
        {
            strItem = "ｵｰﾄｽﾄｯﾌﾟ①時間:";
            strUnit = "[分]";
        }

        if (address == 18)
        {
            strItem = "ｵｰﾄｽﾄｯﾌﾟ②時間:";
            strUnit = "[時間]";
        }

        if (address == 19)
        {
            strItem = "ｵｰﾄｽﾄｯﾌﾟ②時間:";
            strUnit = "[分]";
        }

        if (address == 20)
        {
            strItem = "1ｽﾃｯﾌﾟ時間:";
            strUnit = "[時間]";
        }

        if (address == 21)
        {
            strItem = "1ｽﾃｯﾌﾟ時間:";
            strUnit = "[分]";
        }

        if (address == 22)
        {
            strItem = "2step繰返回数";
            strUnit = "[回]";
        }

        if (address == 23)
        {
            // strUnit is set to empty explicitly, which matches its initial value.
            strItem = "操作ロック";
            strUnit = "";
        }

        if (address == 24)
        {
            strItem = "2ｽﾃｯﾌﾟ時間①:";
            strUnit = "[時間]";
        }

        if (address == 25)
        {
            strItem = "2ｽﾃｯﾌﾟ時間①:";
            strUnit = "[分]";
        }

        if (address == 26)
        {
            strItem = "2ｽﾃｯﾌﾟ時間②:";
            strUnit = "[時間]";
        }

        if (address == 27)
        {
            strItem = "2ｽﾃｯﾌﾟ時間②:";
            strUnit = "[分]";
        }

        if (address == 28)
        {
            strItem = "冷却動作温度:";
            strUnit = "[℃]";
        }

        // Address 30 is split into bits. Bits 1 and 6 have no label here, so such a row would
        // paint none.
        if (address == 30)
        {
            if (Bit == 0)
            {
                strItem = "AutoStart:";
            }

            if (Bit == 2)
            {
                strItem = "AutoStop1:";
            }

            if (Bit == 3)
            {
                strItem = "AutoStop2:";
            }

            if (Bit == 4)
            {
                strItem = "OneStep:";
            }

            if (Bit == 5)
            {
                strItem = "TwoStep:";
            }

            if (Bit == 7)
            {
                strItem = "停電復帰ﾓｰﾄﾞ:";
            }
        }

        // The bit layout differs by equipment. NCB uses bits 0, 2, 4 and 7, and every other type
        // uses bits 1, 3, 5 and 7.
        if (address == 32)
        {
            if (Equipment == enumEquipment.NCB)
            {
                if (Bit == 0)
                {
                    strItem = "水圧(A-5):";
                }

                if (Bit == 2)
                {
                    strItem = "冷凍機(A-14):";
                }

                if (Bit == 4)
                {
                    strItem = "温度センサ(F-1):";
                }

                if (Bit == 7)
                {
                    strItem = "警告音:";
                }
            }
            else
            {
                if (Bit == 1)
                {
                    strItem = "温度ｾﾝｻ(F-1):";
                }

                if (Bit == 3)
                {
                    strItem = "ﾍﾟﾙﾁｪｱﾗｰﾑ(F-12):";
                }

                if (Bit == 5)
                {
                    strItem = "ﾋｰﾀ断線(F-0):";
                }

                if (Bit == 7)
                {
                    strItem = "温調不能(A-1):";
                }
            }
        }

        if (address == 33)
        {
            if (Equipment == enumEquipment.NCB)
            {
                if (Bit == 0)
                {
                    strItem = "温調不能(A-1):";
                }

                if (Bit == 2)
                {
                    strItem = "温度ｱﾗｰﾑHi(A-0):";
                }

                if (Bit == 4)
                {
                    strItem = "温度ｱﾗｰﾑLo(A-0):";
                }
            }
            else
            {
                if (Bit == 1)
                {
                    strItem = "温度ｱﾗｰﾑHi(A-0):";
                }

                if (Bit == 3)
                {
                    strItem = "温度ｱﾗｰﾑLo(A-0):";
                }

                if (Bit == 5)
                {
                    strItem = "ｸﾘｯｸ音:";
                }

                if (Bit == 7)
                {
                    strItem = "警告音:";
                }
            }
        }

        if (address == 34)
        {
            strItem = "温度ｱﾗｰﾑ上限:";
            strUnit = "[℃]";
        }

        if (address == 35)
        {
            strItem = "温度ｱﾗｰﾑ下限:";
            strUnit = "[℃]";
        }

        // No unit is set for this address.
        if (address == 64)
        {
            strItem = "AD値ｵﾌｾｯﾄ:";
        }

        if (address == 66)
        {
            strItem = "温調制御周期:";
            strUnit = "[秒]";
        }

        if (address == 68)
        {
            strItem = "中温範囲下限:";
            strUnit = "[℃]";
        }

        if (address == 70)
        {
            strItem = "中温範囲上限:";
            strUnit = "[℃]";
        }

        // The label depends on equipment, but both cases share the seconds unit set after the
        // branch.
        if (address == 72)
        {
            if (Equipment == enumEquipment.NCB)
            {
                strItem = "冷凍機保護ﾃﾞｨﾚｲ:";
            }
            else
            {
                strItem = "ﾍﾟﾙﾁｪ保護ﾃﾞｨﾚｲ:";
            }

            strUnit = "[秒]";
        }

        // Only the label depends on equipment, and neither case sets a unit.
        if (address == 74)
        {
            if (Equipment == enumEquipment.NCB)
            {
                strItem = "冷凍機動作設定:";
            }
            else
            {
                strItem = "ﾍﾟﾙﾁｪ動作設定:";
            }
        }

        if (address == 76)
        {
            if (Equipment == enumEquipment.NCB)
            {
                strItem = "状態維持下限①:";
                strUnit = "[℃]";
            }
            else
            {
                strItem = "温度表示更新周期:";
                strUnit = "[秒]";
            }
        }

        if (address == 78)
        {
            if (Equipment == enumEquipment.NCB)
            {
                strItem = "状態維持上限①:";
                strUnit = "[℃]";
            }
            else
            {
                strItem = "温度ｵﾌｾｯﾄ補正:";
                strUnit = "[℃]";
            }
        }

        if (address == 80)
        {
            if (Equipment == enumEquipment.NCB)
            {
                strItem = "状態維持下限②:";
                strUnit = "[℃]";
            }
            else
            {
                // Unlike the NCB case, this label comes with no unit.
                strItem = "温度傾き補正:";
            }
        }

        if (address == 82)
        {
            strItem = "状態維持上限②:";
            strUnit = "[℃]";
        }

        // Addresses 36 to 38 are tested here, out of numeric order. No other block tests them, so
        // they never clash.
        if (address == 36)
        {
            if (Equipment == enumEquipment.NCB)
            {
                strItem = "ﾎﾟﾝﾌﾟｱﾗｰﾑ検出時間:";
                strUnit = "[分]";
            }
            else
            {
                strItem = "到達不能検出時間:";
                strUnit = "[分]";
            }
        }

        if (address == 37)
        {
            strItem = "温度到達不能アラーム検出時間:";
            strUnit = "[分]";
        }

        if (address == 38)
        {
            strItem = "停電復帰温度:";
            strUnit = "[℃]";
        }

        if (address == 84)
        {
            strItem = "SV値変更強制上限:";
            strUnit = "[℃]";
        }

        if (address == 86)
        {
            strItem = "冷凍機OFFﾃﾞｨﾚｲ時間:";
            strUnit = "[秒]";
        }

        if (address == 88)
        {
            strItem = "1時間当冷凍機頻度:";
            strUnit = "[回/時]";
        }

        if (address == 90)
        {
            strItem = "冷凍機動作保障温度:";
            strUnit = "[℃]";
        }

        // Only NCB gets a label here. For other equipment the row has no label or unit.
        if (address == 92)
        {
            if (Equipment == enumEquipment.NCB)
            {
                strItem = "冷却動作保障ﾌﾗｸﾞ:";
            }
        }

        // Addresses 96 to 158 form groups of four (P, I, D and ARW) with units ℃, seconds, seconds
        // and percent. Each group starts 8 past the previous one.
        if (address == 96)
        {
            strItem = "P(低温、冷却無):";
            strUnit = "[℃]";
        }

        if (address == 98)
        {
            strItem = "I(低温、冷却無):";
            strUnit = "[秒]";
        }

        if (address == 100)
        {
            strItem = "D(低温、冷却無):";
            strUnit = "[秒]";
        }

        if (address == 102)
        {
            strItem = "ARW(低温、冷却無):";
            strUnit = "[%]";
        }

        if (address == 104)
        {
            strItem = "P(中温、冷却無):";
            strUnit = "[℃]";
        }

        if (address == 106)
        {
            strItem = "I(中温、冷却無):";
            strUnit = "[秒]";
        }

        if (address == 108)
        {
            strItem = "D(中温、冷却無):";
            strUnit = "[秒]";
        }

        if (address == 110)
        {
            strItem = "ARW(中温、冷却無):";
            strUnit = "[%]";
        }

        if (address == 112)
        {
            strItem = "P(高温、冷却無):";
            strUnit = "[℃]";
        }

        if (address == 114)
        {
            strItem = "I(高温、冷却無):";
            strUnit = "[秒]";
        }

        if (address == 116)
        {
            strItem = "D(高温、冷却無):";
            strUnit = "[秒]";
        }

        if (address == 118)
        {
            strItem = "ARW(高温、冷却無):";
            strUnit = "[%]";
        }

        // Here to 126, and again from 152 to 158, only the label text changes with equipment. The
        // unit is set after the branch for both.
        if (address == 120)
        {
            if (Equipment == enumEquipment.NCB)
            {
                strItem = "P(結果、冷却無):";
            }
            else
            {
                strItem = "P(37℃、冷却無):";
            }

            strUnit = "[℃]";
        }

        if (address == 122)
        {
            if (Equipment == enumEquipment.NCB)
            {
                strItem = "I(結果、冷却無):";
            }
            else
            {
                strItem = "I(37℃、冷却無):";
            }

            strUnit = "[秒]";
        }

        if (address == 124)
        {
            if (Equipment == enumEquipment.NCB)
            {
                strItem = "D(結果、冷却無):";
            }
            else
            {
                strItem = "D(37℃、冷却無):";
            }

            strUnit = "[秒]";
        }

        if (address == 126)
        {
            if (Equipment == enumEquipment.NCB)
            {
                strItem = "ARW(結果、冷却無):";
            }
            else
            {
                strItem = "ARW(37℃、冷却無):";
            }

            strUnit = "[%]";
        }

        if (address == 128)
        {
            strItem = "P(低温、冷却有):";
            strUnit = "[℃]";
        }

        if (address == 130)
        {
            strItem = "I(低温、冷却有):";
            strUnit = "[秒]";
        }

        if (address == 132)
        {
            strItem = "D(低温、冷却有):";
            strUnit = "[秒]";
        }

        if (address == 134)
        {
            strItem = "ARW(低温、冷却有):";
            strUnit = "[%]";
        }

        if (address == 136)
        {
            strItem = "P(中温、冷却有):";
            strUnit = "[℃]";
        }

        if (address == 138)
        {
            strItem = "I(中温、冷却有):";
            strUnit = "[秒]";
        }

        if (address == 140)
        {
            strItem = "D(中温、冷却有):";
            strUnit = "[秒]";
        }

        if (address == 142)
        {
            strItem = "ARW(中温、冷却有):";
            strUnit = "[%]";
        }

        if (address == 144)
        {
            strItem = "P(高温、冷却有):";
            strUnit = "[℃]";
        }

        if (address == 146)
        {
            strItem = "I(高温、冷却有):";
            strUnit = "[秒]";
        }

        if (address == 148)
        {
            strItem = "D(高温、冷却有):";
            strUnit = "[秒]";
        }

        if (address == 150)
        {
            strItem = "ARW(高温、冷却有):";
            strUnit = "[%]";
        }

        if (address == 152)
        {
            if (Equipment == enumEquipment.NCB)
            {
                strItem = "P(結果、冷却有):";
            }
            else
            {
                strItem = "P(37℃、冷却有):";
            }

            strUnit = "[℃]";
        }

        if (address == 154)
        {
            if (Equipment == enumEquipment.NCB)
            {
                strItem = "I(結果、冷却有):";
            }
            else
            {
                strItem = "I(37℃、冷却有):";
            }

            strUnit = "[秒]";
        }

        if (address == 156)
        {
            if (Equipment == enumEquipment.NCB)
            {
                strItem = "D(結果、冷却有):";
            }
            else
            {
                strItem = "D(37℃、冷却有):";
            }

            strUnit = "[秒]";
        }

        if (address == 158)
        {
            if (Equipment == enumEquipment.NCB)
            {
                strItem = "ARW(結果、冷却有):";
            }
            else
            {
                strItem = "ARW(37℃、冷却有):";
            }

            strUnit = "[%]";
        }

        // From 160 to 170 the NCB rows and the other rows carry different parameters, so each
        // branch chooses its own label and unit. The NCB row at 160 gets no unit.
        if (address == 160)
        {
            if (Equipment == enumEquipment.NCB)
            {
                strItem = "CTP設定:";
            }
            else
            {
                strItem = "除霜閾値:";
                strUnit = "[℃]";
            }
        }

        if (address == 162)
        {
            if (Equipment == enumEquipment.NCB)
            {
                strItem = "CTP温度:";
                strUnit = "[℃]";
            }
            else
            {
                strItem = "除霜実行ｻｲｸﾙ:";
                strUnit = "[分]";
            }
        }

        if (address == 164)
        {
            if (Equipment == enumEquipment.NCB)
            {
                strItem = "CTP動作隙間:";
                strUnit = "[℃]";
            }
            else
            {
                strItem = "除霜1実行時間:";
                strUnit = "[秒]";
            }
        }

        if (address == 166)
        {
            if (Equipment == enumEquipment.NCB)
            {
                strItem = "CTPﾋｰﾀ出力割合:";
                strUnit = "[%]";
            }
            else
            {
                strItem = "除霜2自動実行時間:";
                strUnit = "[秒]";
            }
        }

        if (address == 168)
        {
            if (Equipment == enumEquipment.NCB)
            {
                strItem = "CTP時間:";
                strUnit = "[分]";
            }
            else
            {
                strItem = "除霜2手動実行時間:";
                strUnit = "[秒]";
            }
        }

        if (address == 170)
        {
            if (Equipment == enumEquipment.NCB)
            {
                strItem = "CTP上限温度:";
                strUnit = "[℃]";
            }
            else
            {
                strItem = "除霜1開始閾値:";
                strUnit = "[℃]";
            }
        }

        if (address == 172)
        {
            strItem = "除霜2自動開始閾値:";
            strUnit = "[℃]";
        }

        if (address == 174)
        {
            strItem = "除霜2手動開始閾値:";
            strUnit = "[℃]";
        }

        if (address == 176)
        {
            strItem = "設定温度下限:";
            strUnit = "[℃]";
        }

        if (address == 178)
        {
            strItem = "設定温度上限:";
            strUnit = "[℃]";
        }
    }

    /// <summary>
    /// Raises SelectIndexChange only for address 30 at bits 2, 3, 4 or 5, and only when index 1 is
    /// chosen. Choosing any other index, or any other address or bit, raises nothing.
    /// </summary>
    private void cbbox_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (Address == 30 && (Bit == 2 || Bit == 3 || Bit == 4 || Bit == 5) && cbBox.SelectedIndex == 1)
        {
            SelectIndexChange(this);
        }
    }

    /// <summary>
    /// Compares the sender with the Read button. Every other sender is treated as the Write button.
    /// </summary>
    private void btnFunction_Click(object sender, EventArgs e)
    {
        if (sender.Equals(btnFunction[0]))
        {
            Read(this);
        }
        else
        {
            Write(this);
        }
    }

    /// <summary>
    /// Empty when the address was not matched in Initialize2.
    /// </summary>
    public string ParameterName => strItem;

    /// <summary>
    /// Reports whether the editor holds no value. In text-box mode that means text of length zero;
    /// in combo-box mode it means SelectedIndex below zero, which is -1 when nothing is selected.
    /// Text made only of spaces counts as a value.
    /// </summary>
    public bool IsNull
    {
        get
        {
            if (cbBox == null)
            {
                if (textBox.Text.Length == 0)
                {
                    return true;
                }

                return false;
            }

            if (cbBox.SelectedIndex < 0)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Draws the label at the left and the unit just past the editor's right edge, then lets the
    /// base class raise Paint. The font is created and disposed on every paint.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        Font font = new Font("ＭＳ Ｐ ゴシック", 8f);
        e.Graphics.DrawString(strItem, font, Brushes.Black, new PointF(3f, 4f));
        if (cbBox == null)
        {
            e.Graphics.DrawString(strUnit, font, Brushes.Black, new PointF(textBox.Right + 3, 4f));
        }
        else
        {
            e.Graphics.DrawString(strUnit, font, Brushes.Black, new PointF(cbBox.Right + 3, 4f));
        }
        font.Dispose();

        base.OnPaint(e);
    }

    /// <summary>
    /// Encodes Addr as two uppercase hexadecimal ASCII characters. For example, 30 gives "1e", then
    /// "1E", and the bytes 0x31 and 0x45. A value of 5 gives "5", which is padded to "05". A byte
    /// never exceeds FF, so the text always has exactly two characters after padding.
    /// </summary>
    public byte[] ByteAddress
    {
        get
        {
            string text = Convert.ToString(Addr, 16);
            text = text.ToUpper();
            if (text.Length == 1)
            {
                text = "0" + text;
            }

            return new byte[2]
            {
                Convert.ToByte(text[0]),
                Convert.ToByte(text[1])
            };
        }
    }

    /// <summary>
    /// The raw address, used by cbbox_SelectedIndexChanged and by callers that need the number
    /// rather than its hex text.
    /// </summary>
    public byte Address => Addr;

    /// <summary>
    /// Hooked only in text-box mode. Both buttons stay disabled from the start of an edit until
    /// EndEdit, so Read or Write cannot be clicked while a value is half typed.
    /// </summary>
    private void textBox_BeginEdit()
    {
        btnFunction[0].Enabled = false;
        btnFunction[1].Enabled = false;
    }

    private void textBox_EndEdit()
    {
        btnFunction[0].Enabled = true;
        btnFunction[1].Enabled = true;
    }

    /// <summary>
    /// Encodes the editor's value as four ASCII characters. Decimal text is turned into an integer
    /// by scaling it by its number of decimal digits, integer text is used as typed, and a combo
    /// box sends its selected index.
    /// </summary>
    public byte[] ByteArrayValue
    {
        get
        {
            if (cbBox == null)
            {
                float result;
                string scaledText;
                // NODD picks the multiplier 10, 100 or 1000. Any other NODD leaves result at 0,
                // which encodes as "0000".
                if (textBox.isDecimalDigit)
                {
                    result = 0f;
                    if (textBox.NODD == 1)
                    {
                        // Text that is not a number makes Convert.ToSingle throw a FormatException
                        // out of this getter.
                        result = Convert.ToSingle(textBox.Text) * 10f;
                    }
                    else if (textBox.NODD == 2)
                    {
                        result = Convert.ToSingle(textBox.Text) * 100f;
                    }
                    else if (textBox.NODD == 3)
                    {
                        result = Convert.ToSingle(textBox.Text) * 1000f;
                    }

                    scaledText = "";
                    // The custom format rounds to a whole number, which absorbs float error. With
                    // NODD 1, "25.3" times 10 gives about 253, which becomes "0253". A negative
                    // value keeps one digit fewer for the sign, so "-1.5" gives -15 and then
                    // "-015".
                    scaledText = !(result < 0f) ? $"{result:0000}" : $"{result:000}";
                    byte[] scaledBytes = new byte[4];
                    // Only the first four characters are copied, so a longer text such as "12345"
                    // is cut to "1234". Each byte is the character's code.
                    for (int i = 0; i < scaledBytes.Length; i++)
                    {
                        scaledBytes[i] = Convert.ToByte(scaledText[i]);
                    }

                    return scaledBytes;
                }

                // Integer input is zero-padded to four digits. For example, 7 becomes "0007". As in
                // the decimal branch, a negative value uses one fewer digit: -5 becomes "-005".
                int value = Convert.ToInt32(textBox.Text);
                // Convert.ToInt32 on the line above throws a FormatException for text with a
                // decimal point. A result longer than four characters, such as "12345" or "-1234",
                // is cut to its first four by the loop below.
                string integerText = !(value < 0) ? $"{value:0000}" : $"{value:000}";
                byte[] integerBytes = new byte[4];
                for (int j = 0; j < integerBytes.Length; j++)
                {
                    integerBytes[j] = Convert.ToByte(integerText[j]);
                }

                return integerBytes;
            }

            // The selected index is padded to four digits, so 3 becomes "0003". With nothing
            // selected the index is -1, which formats as "-0001" and is cut to "-000"; IsNull
            // reports that case.
            string indexText = $"{cbBox.SelectedIndex:0000}";
            byte[] indexBytes = new byte[4];
            for (int k = 0; k < indexBytes.Length; k++)
            {
                indexBytes[k] = Convert.ToByte(indexText[k]);
            }

            return indexBytes;
        }
    }

    /// <summary>
    /// The getter returns a string in text-box mode and a boxed int in combo-box mode, so callers
    /// must cast according to the mode.
    /// </summary>
    public object Value
    {
        get
        {
            try
            {
                if (cbBox == null)
                {
                    return textBox.Text;
                }

                return cbBox.SelectedIndex;
            }
            catch (FormatException)
            {
                return 0;
            }
        }
        set
        {
            // The setter formats the value by NODD, so 25.5 with NODD 2 shows as "25.50". A string
            // value ignores the format and is shown as given. In decimal mode, an NODD outside 1
            // to 3 leaves the text unchanged.
            if (cbBox == null)
            {
                if (textBox.isDecimalDigit)
                {
                    if (textBox.NODD == 1)
                    {
                        textBox.Text = $"{value:0.0}";
                    }
                    else if (textBox.NODD == 2)
                    {
                        textBox.Text = $"{value:0.00}";
                    }
                    else if (textBox.NODD == 3)
                    {
                        textBox.Text = $"{value:0.000}";
                    }
                }
                else
                {
                    // The custom format "0" rounds a fractional value to a whole number, so 7.6
                    // shows as "8".
                    textBox.Text = $"{value:0}";
                }
            }
            else
            {
                // An index outside the combo box's item range makes SelectedIndex throw. A change
                // made here also raises SelectedIndexChanged, so a bit row at address 30 set to
                // index 1 raises SelectIndexChange.
                cbBox.SelectedIndex = Convert.ToInt32(value);
            }
        }
    }

    /// <summary>
    /// The sender passed to these handlers is the panel itself, from which the handler can read
    /// Address, ByteAddress, ByteArrayValue and Value.
    /// </summary>
    public delegate void ReadEventHandler(object sender);

    public delegate void SelectIndexChangeEventHandler(object sender);

    public delegate void WriteEventHandler(object sender);
}
