// Stand-in for Excel's interop API: the small modal prompt behind Application.InputBox.
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Excel
{
    internal static class InputPrompt
    {
        /// <summary>Shows the prompt with a text box; returns the text, or null when cancelled.</summary>
        public static string Ask(string prompt, string title, string text)
        {
            using (var form = new Form { Text = title, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false,
                                         StartPosition = FormStartPosition.CenterScreen, ClientSize = new Size(320, 110), ShowInTaskbar = false })
            {
                var label = new Label { Text = prompt, Location = new System.Drawing.Point(10, 10), Size = new Size(300, 30) };
                var box = new TextBox { Text = text, Location = new System.Drawing.Point(10, 45), Width = 300 };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(154, 78) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(235, 78) };
                form.Controls.AddRange(new Control[] { label, box, ok, cancel });
                form.AcceptButton = ok; form.CancelButton = cancel;
                return form.ShowDialog() == DialogResult.OK ? box.Text : null;
            }
        }

        public static void Warn(string message, string title) => MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }
}
