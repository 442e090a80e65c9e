namespace MMO
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// A small modeless window showing the progress of a long job: Text names the job, StatusText
    /// the step and ProgressPercentage how far it is. The jobs run on the UI thread without
    /// pumping messages, so every change repaints the window at once.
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

        /// <summary>
        /// Values outside 0 to 100 are clamped.
        /// </summary>
        public int ProgressPercentage
        {
            get { return progressBar.Value; }
            set
            {
                value = Math.Max(0, Math.Min(100, value));
                if (progressBar.Value != value)
                {
                    progressBar.Value = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Paints the window and its controls now. Update paints a single window (under Mono the
        /// children are windows of their own), so each control is updated too.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            foreach (Control control in Controls)
                control.Update();
        }

        /// <summary>
        /// A modeless window is placed over its owner here, as CenterParent only applies to
        /// ShowDialog.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Owner != null)
                Location = new System.Drawing.Point(Owner.Left + (Owner.Width - Width) / 2, Owner.Top + (Owner.Height - Height) / 2);
        }
    }
}
