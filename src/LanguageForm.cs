/*
 * Shows a small borderless, always-on-top window whose combo box lets the user pick one of three
 * languages. Each pick is stored in the shared Lag object and then announced through the
 * ChangeLanguage event, so subscribers can refresh their text; the Close button only closes this
 * window.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

class LanguageForm : Form
{
    public delegate void LanguageChangeEventHandler(Lag.langList language);
    private Lag lag;
    public event LanguageChangeEventHandler ChangeLanguage;
    private ComboBox cmbLanguage = new ComboBox();
    private Button btnClose = new Button();

    public LanguageForm(Lag lag)
    {
        this.lag = lag;
        this.Size = new Size(130, 95); //Set Form Size
        this.FormBorderStyle = FormBorderStyle.None;
        this.StartPosition = FormStartPosition.CenterScreen;
        this.TopMost = true;

        //set Button
        btnClose.Size = new Size(60, 25);
        btnClose.Location = new Point(60, 55);
        btnClose.Text = lag.get_string(Lag.strList.Close);
        btnClose.Click += new EventHandler(btnClose_Click);
        this.Controls.Add(btnClose);

        cmbLanguage.Size = new Size(100, 25);
        cmbLanguage.Location = new Point(20, 20);
        this.Controls.Add(cmbLanguage);
        cmbLanguage.Items.Add("日本語(JP)");
        cmbLanguage.Items.Add("英語(EN)");
        cmbLanguage.Items.Add("中国語(CN)");
        // The initial index is set before the SelectedIndexChanged handler is attached, so opening
        // the form does not raise ChangeLanguage.
        cmbLanguage.SelectedIndex = lag.get_language_num();
        cmbLanguage.SelectedIndexChanged += new EventHandler(cmbLanguage_SelectedIndexChanged);

    }

    private void cmbLanguage_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The combo position (0, 1 or 2, in the order the items were added) is the number passed
        // to set_language and get_language.
        int ch = cmbLanguage.SelectedIndex;
        this.lag.set_language(ch);
        ChangeLanguage(this.lag.get_language(ch));
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
        this.Close();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
    }
}
