/*
 * A balloon placed at the bottom-right of the primary screen's working area that shows download
 * progress. It copies each value reported by a Progress<long> into its bar and closes itself at
 * 100 or more. It unsubscribes while closing.
 */
using DevComponents.DotNetBar;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IXVANOR.UI
{
    public partial class Downloading : Balloon
    {
        public Downloading()
        {
            CreateUI();
            Location = new Point(Screen.PrimaryScreen.WorkingArea.Right - Width - 10, Screen.PrimaryScreen.WorkingArea.Bottom - Height);
        }

        public Downloading(Progress<long> progress) : this()
        {
            this.m_progress = progress;
            this.m_progress.ProgressChanged += Downloading_ProgressChanged;
        }
        
        private void Downloading_ProgressChanged(object sender, long e)
        {
            // Invoke marshals the update onto the UI thread, since Progress may raise the event on
            // a thread-pool thread.
            Invoke(new Action(() =>
            {
                progressBarX1.Value = (int)e;

                if (progressBarX1.Value >= 100)
                {
                    Close();
                }
            }));
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (m_progress != null)
                m_progress.ProgressChanged -= Downloading_ProgressChanged;
            base.OnClosing(e);
        }
    }
}
