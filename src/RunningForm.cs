namespace MMO
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// A small modeless progress window: Text names the job, StatusText the step. The jobs run on
    /// the UI thread without pumping messages, so every change repaints the window at once.
    /// </summary>
    public partial class RunningForm : Form
    {
        public RunningForm()
        {
            InitializeComponent();
        }

        public string StatusText
        {
            get { return statusLabel.Text; }
            set
            {
                if (statusLabel.Text != value)
                {
                    statusLabel.Text = value;
                    Refresh();
                }
            }
        }

        public int ProgressPercentage
        {
            get { return progressBar.Value; }
            set
            {
                if (progressBar.Value != value)
                {
                    progressBar.Value = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Under Mono the controls are windows of their own, which Update of the form leaves
        /// unpainted.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            foreach (Control control in Controls)
                control.Update();
        }

        /// <summary>
        /// Centres the window over its owner: CenterParent only applies to ShowDialog.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Owner != null)
                Location = new System.Drawing.Point(Owner.Left + (Owner.Width - Width) / 2, Owner.Top + (Owner.Height - Height) / 2);
        }
    }
}
