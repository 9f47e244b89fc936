using System;
using System.Windows.Forms;

/// <summary>
/// Grid column whose cells edit through a masked text box. Every cell in the column uses the
/// column's Mask.
/// </summary>
public class DataGridViewMaskedTextBoxColumn : DataGridViewColumn {
    private Lag lag;
    private string maskValue = "";

    public DataGridViewMaskedTextBoxColumn(Lag lag) : base(new DataGridViewMaskedTextBoxCell()) {
        this.lag = lag;
    }

    public string Mask {
        get {
            return this.maskValue;
        }
        set {
            this.maskValue = value;
        }
    }

    /// <summary>
    /// Mask lives in this class, not in the base column, so Clone has to copy it or the copied
    /// column would have an empty mask.
    /// </summary>
    public override object Clone() {
        var col = (DataGridViewMaskedTextBoxColumn)base.Clone();
        col.Mask = this.Mask;
        return col;
    }

    public override DataGridViewCell CellTemplate {
        get {
            return base.CellTemplate;
        }
        set {
            // Only masked cells are accepted as the template, because the cell code relies on
            // editing through the masked control.
            if (!(value is DataGridViewMaskedTextBoxCell)) {
                throw new InvalidCastException("DataGridViewMaskedTextBoxCell" + this.lag.get_string(Lag.strList.SpcObject));
            }
            base.CellTemplate = value;
        }
    }
}
