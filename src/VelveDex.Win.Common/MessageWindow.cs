/*
 * Modal replacement for MessageBox. The private constructor lays out a label and a right-aligned
 * row of buttons whose DialogResult values end the dialog. The static Show methods build, show and
 * dispose one window per call and return the result of the button pressed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VelveDex.Win.Common
{
    /// <summary>
    /// 消息窗口: 模式对话框, 按钮按 MessageBoxButtons 排列, 返回所按按钮的 DialogResult
    /// </summary>
    public class MessageWindow : Form
    {
        private MessageWindow(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            this.Message = text;
            this.Icon = icon;
            this.Text = caption;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(400, 120);
            this.Controls.Add(new Label { Text = text, Location = new Point(16, 14), Size = new Size(368, 62) });
            // Any other MessageBoxButtons value, such as AbortRetryIgnore, falls back to a single
            // OK button.
            DialogResult[] results = buttons == MessageBoxButtons.OKCancel ? new[] { DialogResult.OK, DialogResult.Cancel }
                : buttons == MessageBoxButtons.YesNo ? new[] { DialogResult.Yes, DialogResult.No }
                : buttons == MessageBoxButtons.YesNoCancel ? new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }
                : buttons == MessageBoxButtons.RetryCancel ? new[] { DialogResult.Retry, DialogResult.Cancel }
                : new[] { DialogResult.OK };
            for (int i = 0; i < results.Length; i++)
            {
                Button button = new Button { DialogResult = results[i], Size = new Size(80, 26) };
                // Only five results can reach this point, so anything other than OK, Cancel, Yes
                // or No is Retry.
                button.Text = results[i] == DialogResult.OK ? "确定" : results[i] == DialogResult.Cancel ? "取消"
                    : results[i] == DialogResult.Yes ? "是(&Y)" : results[i] == DialogResult.No ? "否(&N)" : "重试(&R)";
                // Buttons sit in 90-pixel slots counted from the right edge. With three buttons, x
                // is 130, 220 and 310, leaving 10 pixels between buttons and at the right.
                button.Location = new Point(400 - (results.Length - i) * 90, 84);
                this.Controls.Add(button);
                // Enter presses the first button.
                if (i == 0) this.AcceptButton = button;
                // Reassigned on each pass, so Esc maps to the last button: Cancel for OKCancel, No
                // for YesNo, and OK when OK is the only button.
                this.CancelButton = button;
            }
        }

        /// <summary>
        /// 显示的消息
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Hides Form.Icon and only records the requested MessageBoxIcon; the window itself holds
        /// just a label and buttons.
        /// </summary>
        public new MessageBoxIcon Icon { get; private set; }

        public static DialogResult Show(string text)
        {
            return Show(text, StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (MessageWindow window = new MessageWindow(text, caption, buttons, icon))
            {
                // Closing with the title-bar button returns Cancel; the using block disposes the
                // window once the result is read.
                return window.ShowDialog();
            }
        }
    }
}
