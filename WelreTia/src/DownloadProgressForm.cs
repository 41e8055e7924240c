/*
 * Shows a fixed, centred dialog with a label over a bottom progress bar; each setter pumps pending
 * window messages so the form repaints while the caller keeps the UI thread busy.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelreTia
{
    /// <summary>
    /// The progress form of a firmware download.
    /// </summary>
    public class DownloadProgressForm : Form
    {
        private readonly ProgressBar _progress = new ProgressBar { Dock = DockStyle.Bottom };
        private readonly Label _label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };

        public DownloadProgressForm()
        {
            Text = "固件升级";
            Size = new Size(400, 130);
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // The filling label is added before the bottom-docked bar, so the bar takes its strip
            // first and the label fills what remains.
            Controls.Add(_label);
            Controls.Add(_progress);
        }

        public void setmax(int max)
        {
            _progress.Maximum = max;
            Application.DoEvents();
        }

        public void settext(string text)
        {
            _label.Text = text;
            Application.DoEvents();
        }

        public void setvalue(int value)
        {
            // Values above the maximum are clamped to it, e.g. 120 with maximum 100 shows 100;
            // values below the minimum pass through unchanged.
            _progress.Value = Math.Min(value, _progress.Maximum);
            Application.DoEvents();
        }
    }
}
