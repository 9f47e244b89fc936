/*
 * Builds the step grid of the program-setting form: a read-only step column, a masked HH:MM:SS
 * time column, a temperature column and a check-box column, at indices 0 to 3. Text editors get a
 * KeyPress filter. It lets time cells take only digits, colons and backspace, and temperature
 * cells take digits, one '.', one '-' and backspace. The first key of an edit also saves the
 * cell's old value. OnCellEndEdit then normalizes the finished value. Times go through
 * StrToTimeSpan. Temperatures get one decimal place and must lie within -40.0 to 150.0, otherwise
 * the saved value returns. It also clears the editing flag, so the next edit saves its old value
 * anew.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EPMon;

public class SettingDataGridView : DataGridView
{

    private Lag lag;
    /// <summary>
    /// True from the first key of an edit until OnCellEndEdit. While it is set, further keys do not
    /// overwrite the saved former value.
    /// </summary>
    private bool isEditing = false;

    /// <summary>
    /// 編集操作前の値
    /// </summary>
    private string formerColumnTemp = "";

    /// <summary>
    /// 編集操作前の値
    /// </summary>
    private string formerStepTime = "";

    /// <summary>
    /// コンストラクタ
    /// ステップ数、設定温度、時間のデータテーブルを生成
    /// 運転プログラム設定フォームで使用
    /// </summary>
    /// <param name="lag"></param>
    public SettingDataGridView(Lag lag)
    {
        this.lag = lag;
        this.Size = new System.Drawing.Size(327, 450);
        AllowUserToResizeColumns = false;
        AllowUserToResizeRows = false;
        ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        AllowUserToAddRows = false;
        RowHeadersVisible = false;
        BackgroundColor = Color.AntiqueWhite;

        MultiSelect = true;
        BorderStyle = BorderStyle.Fixed3D;

        this.ImeMode = ImeMode.Disable;

        // Step 
        this.Columns.Add("StepCol", lag.get_string(Lag.strList.Step));
        // Step numbers cannot be edited. The KeyPress filter below only acts on columns 1 and 2.
        this.Columns[0].ReadOnly = true;
        this.Columns[0].Width = 55;

        // Time
        DataGridViewMaskedTextBoxColumn MaskingColumn = new DataGridViewMaskedTextBoxColumn(lag);
        MaskingColumn.Name = "TimeCol";
        MaskingColumn.HeaderText = lag.get_string(Lag.strList.Time_HHMMSS);
        MaskingColumn.Mask = "00:00:00";
        MaskingColumn.Width = 125;
        this.Columns.Add(MaskingColumn);

        // Temperature
        this.Columns.Add("TempCol", lag.get_string(Lag.strList.Temp_Cls));
        this.Columns[2].Width = 65;

        // チェックボックス
        DataGridViewCheckBoxColumn Check = new DataGridViewCheckBoxColumn();
        Check.Name = "CheckedColumn";
        Check.HeaderText = lag.get_string(Lag.strList.Temp_Pri);
        Check.Width = 62;
        this.Columns.Add(Check);

        this.ColumnHeadersHeight = 50;

        // The check-box column is added last, so the break gives it the header font and centering
        // but leaves its cells in the default style.
        foreach (DataGridViewColumn col in this.Columns)
        {
            col.SortMode = DataGridViewColumnSortMode.NotSortable;
            col.HeaderCell.Style.Font = new Font("MS UI Gothic", 10, FontStyle.Regular);
            col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            if (col.Name == "CheckedColumn")
                break;
            col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            col.DefaultCellStyle.Font = new Font("MS UI Gothic", 10, FontStyle.Bold);
            col.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
        }
        /*--- 入力誤り対策 追加開始 ---*/
        this.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(dgv_EditingControlShowing);
        /*--- 入力誤り対策 追加終了 ---*/
    }

    /*--- 入力誤り対策 追加開始 ---*/
    private void dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
    {
        if (e.Control is DataGridViewTextBoxEditingControl)
        {
            DataGridView dgv = (DataGridView)sender;
            DataGridViewTextBoxEditingControl tb = (DataGridViewTextBoxEditingControl)e.Control;
            // One editing control is reused for many cells, so the handler is removed before it is
            // added. Without that, each edit would add another subscription and the filter would
            // run several times per key.
            tb.KeyPress -= new KeyPressEventHandler(dgv_KeyPress);

            if (dgv.CurrentCell.OwningColumn.Name != "0")
                tb.KeyPress += new KeyPressEventHandler(dgv_KeyPress);
        }
    }

    private void dgv_KeyPress(object sender, KeyPressEventArgs e)
    {
        string strText = ((TextBox)sender).Text;  // KeyPressされた時点でのテキストボックスの値
        // 編集操作前の値を保持
        if (this.isEditing == false)
        {
            // The old value is saved only on the first key. An empty time cell throws
            // NullReferenceException on ToString, which is caught and leaves formerStepTime as it
            // was; Convert.ToString turns an empty temperature into "".
            this.isEditing = true;
            try
            {
                switch (this.CurrentCell.ColumnIndex)
                {
                    case 1:
                        this.formerStepTime = this.CurrentCell.Value.ToString();
                        break;
                    case 2:
                        this.formerColumnTemp = Convert.ToString(this.CurrentCell.Value);
                        break;
                }
            }
            catch (NullReferenceException)
            {
            }
        }

        // Column 0 is read-only and column 3 holds check boxes, so only columns 1 and 2 are
        // filtered.
        switch (this.CurrentCell.ColumnIndex)
        {
            case 1:
                if (((e.KeyChar >= '0' && e.KeyChar <= '9') ||
                     e.KeyChar == (char)8 || e.KeyChar == ':'))
                {
                    break;  // '0'～'9', BS, :の時のみ入力を通す
                }
                e.Handled = true;
                break;

            case 2:
                if ((e.KeyChar >= '0' && e.KeyChar <= '9') || 
                    e.KeyChar == (char)8 || e.KeyChar == '.' || e.KeyChar == '-')
                {
                    // '0'～'9'、 BS、'.'と'-'の場合は、入力可能にする
                    if (e.KeyChar == '.' && strText.IndexOf(".") >= 0)
                    {
                        // 2 個以上の入力操作を不可
                        e.Handled = true;
                    }

                    // Like '.', a '-' is refused when the text already contains one; the filter
                    // does not check where the sign stands.
                    if (e.KeyChar == '-' && strText.IndexOf("-") >= 0)
                    {
                        // 2 個以上の入力操作を不可
                        e.Handled = true;
                    }
                }
                else
                {
                    // 正負符号と数値以外の入力を不可
                    e.Handled = true;
                }

                // With "12.34" (5 characters) one more key is accepted, giving at most six
                // characters. After that, only backspace passes.
                try
                {
                    // Checks the text before this key is applied, so once the text is over 5
                    // characters only backspace is accepted.
                    if (strText.Length > 5 && e.KeyChar != (char)8)
                    {
                        e.Handled = true; //入力誤り対策

                        // Cell の文字数が 5 個を超える場合、
                        // 入力操作は不可
                        // ※元のテキストは残ったままで、存在しなかったかのような入力動作になる。
                    }
                }
                catch (NullReferenceException)
                {
                }
                break;
        }
    }
    /*--- 入力誤り対策 追加終了 ---*/

    /// <summary>
    /// セル編集終了後
    /// </summary>
    /// <param name="e"></param>
    protected override void OnCellEndEdit(DataGridViewCellEventArgs e)
    {
        string strText = "";
        TimeSpan tInputTime = new TimeSpan();

        // The edited cell is taken from CurrentCell. Only columns 1 and 2 are normalized.
        switch (this.CurrentCell.ColumnIndex)
        {
            case 1:
                try
                {
                    // An empty cell throws NullReferenceException here, which is caught, so the
                    // cell stays empty and the method returns.
                    strText = this.CurrentCell.Value.ToString();
                    // An unfilled mask starts with the prompt '_', and an editor without the mask
                    // (Mono's) leaves no text, so a time that was not entered clears the cell.
                    if (strText.Length == 0 || strText[0] == '_')
                    {
                        this.CurrentCell.Value = null;
                        return;
                    }
                }
                catch (NullReferenceException)
                {
                    /* 時間指定無しの場合は表示しない */
                    return;
                }
                finally
                {
                    // Runs on every path, including the early returns, so the next edit saves its
                    // own former value.
                    this.isEditing = false;
                }

                // The cell stores TimeSpan text. For example, 1 hour 30 minutes becomes
                // "01:30:00".
                tInputTime = StrToTimeSpan.Change(strText);
                this.CurrentCell.Value = tInputTime.ToString();
                break;

            case 2:
                try
                {
                    // Accepted temperature range is -40.0 to 150.0; a value outside it, or one that is
                    // not a number, is reverted to the value held before editing.
                    if (Convert.ToSingle(this.CurrentCell.Value) < -40.0f || Convert.ToSingle(this.CurrentCell.Value) > 150.0f)
                    {
                        MessageBox.Show(lag.get_string(Lag.strList.SettingRange));
                        this.CurrentCell.Value = this.formerColumnTemp;
                        break;
                    }
                    else if (this.CurrentCell.Value == null)
                    {
                        // An empty temperature becomes "0.0". The return here, like the early
                        // returns in the time case, skips base.OnCellEndEdit.
                        this.CurrentCell.Value = "0.0";
                        return;
                    }
                }
                catch (FormatException fe)
                {
                    // Text that is not a number throws FormatException: its message is shown and
                    // the saved value is put back.
                    MessageBox.Show(fe.Message);
                    this.CurrentCell.Value = this.formerColumnTemp;
                    break;
                }
                finally
                {
                    this.isEditing = false;
                }
                // Stored with exactly one decimal place, e.g. "25" becomes "25.0"; a reverted value
                // is kept as it was held.
                this.CurrentCell.Value = string.Format("{0:0.0}", Convert.ToSingle(this.CurrentCell.Value));
                break;
        }
        base.OnCellEndEdit(e);
    }

    /// <summary>
    /// セルの編集状態が変更されるときに呼び出されます。
    /// CurrentCellのIsDirtyプロパティが変更されたとき。
    /// チェックボックスのセルで作動させる。
    /// </summary>
    /// <param name="e">セルの編集状態が変更されるときに呼び出されます。</param>
    protected override void OnCurrentCellDirtyStateChanged(EventArgs e)
    {
        // Column 3 holds the check boxes. Committing as soon as the cell is dirty stores the new
        // check state at the click instead of when the cell loses focus.
        if (CurrentCellAddress.X == 3 && IsCurrentCellDirty)
        {
            CommitEdit(DataGridViewDataErrorContexts.Commit);
        }
        base.OnCurrentCellDirtyStateChanged(e);
    }

    protected override void OnCellValueChanged(System.Windows.Forms.DataGridViewCellEventArgs e)
    {
        base.OnCellValueChanged(e);
    }
}
