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
        DialogResult[] answers;
        switch (buttons)
        {
            case MessageBoxButtons.OKCancel: answers = new[] { DialogResult.OK, DialogResult.Cancel }; break;
            case MessageBoxButtons.YesNo: answers = new[] { DialogResult.Yes, DialogResult.No }; break;
            case MessageBoxButtons.YesNoCancel: answers = new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }; break;
            case MessageBoxButtons.RetryCancel: answers = new[] { DialogResult.Retry, DialogResult.Cancel }; break;
            case MessageBoxButtons.AbortRetryIgnore: answers = new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore }; break;
            default: answers = new[] { DialogResult.OK }; break;
        }

        Icon picture = null;
        switch (icon)
        {
            case MessageBoxIcon.Information: picture = SystemIcons.Information; break;
            case MessageBoxIcon.Warning: picture = SystemIcons.Warning; break;
            case MessageBoxIcon.Error: picture = SystemIcons.Error; break;
            case MessageBoxIcon.Question: picture = SystemIcons.Question; break;
        }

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
            message.Location = new Point(picture == null ? 12 : 56, 16);
            box.Controls.Add(message);

            if (picture != null)
            {
                PictureBox pictureBox = new PictureBox();
                pictureBox.Image = picture.ToBitmap();
                pictureBox.Bounds = new Rectangle(12, 12, 32, 32);
                box.Controls.Add(pictureBox);
            }

            int top = Math.Max(message.Bottom, 44) + 16;
            int width = Math.Max(message.Right + 12, answers.Length * 81 + 12);
            for (int i = 0; i < answers.Length; i++)
            {
                Button button = new Button();
                button.Text = answers[i].ToString();
                button.DialogResult = answers[i];
                button.Size = new Size(75, 25);
                button.Location = new Point(width - (answers.Length - i) * 81, top);
                box.Controls.Add(button);
                if (i == 0)
                {
                    box.AcceptButton = button;
                }
            }
            box.ClientSize = new Size(width, top + 37);

            // Unanswered, the box closes with the first answer when the time is up.
            timer.Interval = Math.Max(milliseconds, 1);
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                box.DialogResult = answers[0];
            };
            timer.Start();
            return box.ShowDialog();
        }
    }
}
