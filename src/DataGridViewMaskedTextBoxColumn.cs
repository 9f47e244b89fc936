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

    /// <summary>
    /// The base Clone creates the copy through a parameterless constructor.
    /// </summary>
    public DataGridViewMaskedTextBoxColumn() : this(null) {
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
    /// Mask and lag live in this class, not in the base column, so Clone has to copy them or the
    /// copied column would have an empty mask.
    /// </summary>
    public override object Clone() {
        var col = (DataGridViewMaskedTextBoxColumn)base.Clone();
        col.Mask = this.Mask;
        col.lag = this.lag;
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
