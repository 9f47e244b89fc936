/*
 * Defines a grid text cell that is edited through DataGridViewMaskedTextBoxEditingControl. When
 * editing starts and the base setup is done, the control gets the cell's value as text. If the
 * owning column is a DataGridViewMaskedTextBoxColumn, the control also gets that column's mask, so
 * the mask is kept on the column and applied at each edit.
 */
using System;
using System.Windows.Forms;

public class DataGridViewMaskedTextBoxCell : DataGridViewTextBoxCell
{
    public DataGridViewMaskedTextBoxCell()
    {
    }

    public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
    {
        base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
        // If the grid's editing control is of another type, the cell keeps only the base setup.
        if (this.DataGridView.EditingControl is DataGridViewMaskedTextBoxEditingControl)
        {
            var control = (DataGridViewMaskedTextBoxEditingControl)this.DataGridView.EditingControl;
            control.Text = this.Value != null ? this.Value.ToString() : "";
            if (OwningColumn is DataGridViewMaskedTextBoxColumn)
            {
                var col = (DataGridViewMaskedTextBoxColumn)this.OwningColumn;
                control.Mask = col.Mask;
            }
        }
    }

    ///<summary>
    ///セルの編集コントロールの型を返す
    ///</summary>
    public override Type EditType
    {
        get
        {
            return typeof(DataGridViewMaskedTextBoxEditingControl);
        }
    }

    // <summary>
    // セルに格納される値の型を返す
    // </summary>
    public override Type ValueType
    {
        get
        {
            return typeof(object);
        }
    }

    ///<summary>
    ///新しい行のセルをデフォルトの値に戻す
    ///</summary>
    public override object DefaultNewRowValue
    {
        get
        {
            return base.DefaultNewRowValue;
        }
    }
}
