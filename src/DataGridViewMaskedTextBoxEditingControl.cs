using System;
using System.Windows.Forms;

/// <summary>
/// Masked text box that edits a DataGridViewMaskedTextBoxCell. The value it hands back keeps the
/// mask's literals and prompts ("01:3_:__"), which StrToTimeSpan reads.
/// </summary>
public class DataGridViewMaskedTextBoxEditingControl : MaskedTextBox, IDataGridViewEditingControl
{
    private DataGridView dataGridView;
    private int rowIndex;
    private bool valueChanged;

    public DataGridViewMaskedTextBoxEditingControl()
    {
        this.TabStop = false;
        this.TextMaskFormat = MaskFormat.IncludePromptAndLiterals;
    }

    public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
    {
        return this.Text;
    }

    public object EditingControlFormattedValue
    {
        get { return GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Formatting); }
        set { this.Text = (string)value; }
    }

    public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
    {
        this.Font = dataGridViewCellStyle.Font;
        this.ForeColor = dataGridViewCellStyle.ForeColor;
        this.BackColor = dataGridViewCellStyle.BackColor;
    }

    public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
    {
        // The caret keys move inside the text; the others go to the grid.
        switch (keyData & Keys.KeyCode)
        {
            case Keys.Left:
            case Keys.Right:
            case Keys.Home:
            case Keys.End:
            case Keys.Delete:
                return true;
        }
        return !dataGridViewWantsInputKey;
    }

    public void PrepareEditingControlForEdit(bool selectAll)
    {
        if (selectAll)
        {
            SelectAll();
        }
    }

    public bool RepositionEditingControlOnValueChange
    {
        get { return false; }
    }

    public DataGridView EditingControlDataGridView
    {
        get { return dataGridView; }
        set { dataGridView = value; }
    }

    public int EditingControlRowIndex
    {
        get { return rowIndex; }
        set { rowIndex = value; }
    }

    public bool EditingControlValueChanged
    {
        get { return valueChanged; }
        set { valueChanged = value; }
    }

    public Cursor EditingPanelCursor
    {
        get { return base.Cursor; }
    }

    protected override void OnTextChanged(EventArgs e)
    {
        // Tells the grid that the cell is dirty, so the edit is committed.
        valueChanged = true;
        if (dataGridView != null)
        {
            dataGridView.NotifyCurrentCellDirty(true);
        }
        base.OnTextChanged(e);
    }
}
