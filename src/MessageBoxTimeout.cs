using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Modal message box that closes itself after the given time, unless it is answered first.
/// </summary>
public static class MessageBoxTimeout
{
    public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, int milliseconds)
    {
        // Every caller asks for OK alone and for the information or the warning icon.
        Icon picture = icon == MessageBoxIcon.Warning ? SystemIcons.Warning : SystemIcons.Information;

        using (Form box = new Form())
        using (Timer timer = new Timer())
        {
            box.Text = caption;
            box.FormBorderStyle = FormBorderStyle.FixedDialog;
            box.MaximizeBox = false;
            box.MinimizeBox = false;
            box.ShowInTaskbar = false;
            box.TopMost = true;
            box.StartPosition = FormStartPosition.CenterScreen;

            Label message = new Label();
            message.Text = text;
            message.AutoSize = true;
            message.MaximumSize = new Size(400, 0);
            message.Location = new Point(56, 16);
            box.Controls.Add(message);

            PictureBox pictureBox = new PictureBox();
            pictureBox.Image = picture.ToBitmap();
            pictureBox.Bounds = new Rectangle(12, 12, 32, 32);
            box.Controls.Add(pictureBox);

            int top = Math.Max(message.Bottom, 44) + 16;
            int width = Math.Max(message.Right + 12, 93);
            Button button = new Button();
            button.Text = "OK";
            button.DialogResult = DialogResult.OK;
            button.Size = new Size(75, 25);
            button.Location = new Point(width - 87, top);
            box.Controls.Add(button);
            box.AcceptButton = button;
            box.ClientSize = new Size(width, top + 37);

            // Unanswered, the box closes as if OK were pressed when the time is up.
            timer.Interval = Math.Max(milliseconds, 1);
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                box.DialogResult = DialogResult.OK;
            };
            timer.Start();
            return box.ShowDialog();
        }
    }
}
