// Stand-in for the reference-station download service's dialog: picks a rover observation and one
// of the stations nearest to it, and downloads that station's files covering the observation.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WebData
{
    public class WebRawDataForm : Form
    {
        private WebRawDataManager manager;
        private ListView observationListView = new ListView();
        private ListView stationListView = new ListView();
        private Label statusLabel = new Label();
        private Button downloadButton = new Button();
        private Button cancelButton = new Button();

        public WebRawDataForm(WebRawDataManager manager)
        {
            this.manager = manager;

            Text = "Download Reference Data";
            ClientSize = new Size(560, 420);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            InitializeListView(observationListView, "Rover file", 220, "Start (UTC)", 150, "End (UTC)", 150);
            InitializeListView(stationListView, "Station", 220, "Distance", 150);
            statusLabel.Dock = DockStyle.Fill;
            statusLabel.AutoEllipsis = true;
            downloadButton.Text = "Download";
            downloadButton.Click += downloadButton_Click;
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            AcceptButton = downloadButton;
            CancelButton = cancelButton;

            FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttonPanel.Controls.Add(cancelButton);
            buttonPanel.Controls.Add(downloadButton);

            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, Padding = new Padding(6) };
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 40));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 60));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 40));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.Controls.Add(new Label { Text = "Rover observations:", AutoSize = true });
            layout.Controls.Add(observationListView);
            layout.Controls.Add(new Label { Text = "Nearest reference stations:", AutoSize = true });
            layout.Controls.Add(stationListView);
            layout.Controls.Add(statusLabel);
            layout.Controls.Add(buttonPanel);
            Controls.Add(layout);

            observationListView.SelectedIndexChanged += observationListView_SelectedIndexChanged;
            stationListView.SelectedIndexChanged += (sender, e) => UpdateDownloadButton();

            // The selected observation comes first in the dialog, else the first one.
            WebRawDataObservation selected = manager.SubmittedObservations.Find(observation => observation.Selected);
            foreach (WebRawDataObservation observation in manager.SubmittedObservations)
            {
                ListViewItem item = new ListViewItem(new string[] { observation.FileName, observation.StartTime.ToString("yyyy-MM-dd HH:mm:ss"), observation.EndTime.ToString("yyyy-MM-dd HH:mm:ss") });
                item.Tag = observation;
                observationListView.Items.Add(item);
            }
            int index = selected != null ? manager.SubmittedObservations.IndexOf(selected) : 0;
            if (observationListView.Items.Count > 0)
                observationListView.Items[index].Selected = true;
            UpdateDownloadButton();
        }

        /// <summary>
        /// Metres per short distance unit: distances under one long unit are shown in it.
        /// </summary>
        public double ShortDistanceToMeters { get; set; } = 1.0;
        public string ShortDistanceUnitSymbol { get; set; } = "m";

        /// <summary>
        /// Metres per long distance unit, the unit station distances are shown in.
        /// </summary>
        public double LongDistanceToMeters { get; set; } = 1000.0;
        public string LongDistanceUnitSymbol { get; set; } = "km";

        static void InitializeListView(ListView listView, params object[] columns)
        {
            listView.Dock = DockStyle.Fill;
            listView.View = View.Details;
            listView.FullRowSelect = true;
            listView.MultiSelect = false;
            listView.HideSelection = false;
            for (int i = 0; i < columns.Length; i += 2)
                listView.Columns.Add((string)columns[i], (int)columns[i + 1]);
        }

        WebRawDataObservation SelectedObservation
        {
            get { return observationListView.SelectedItems.Count > 0 ? (WebRawDataObservation)observationListView.SelectedItems[0].Tag : null; }
        }

        WebReferenceStation SelectedStation
        {
            get { return stationListView.SelectedItems.Count > 0 ? (WebReferenceStation)stationListView.SelectedItems[0].Tag : null; }
        }

        string FormatDistance(double meters)
        {
            if (meters < LongDistanceToMeters)
                return string.Format("{0:0.0} {1}", meters / ShortDistanceToMeters, ShortDistanceUnitSymbol);
            return string.Format("{0:0.0} {1}", meters / LongDistanceToMeters, LongDistanceUnitSymbol);
        }

        /// <summary>
        /// Lists the stations nearest to the chosen observation, the nearest one selected.
        /// </summary>
        private void observationListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            WebRawDataObservation observation = SelectedObservation;
            stationListView.Items.Clear();
            statusLabel.Text = "";
            if (observation != null)
            {
                foreach (WebReferenceStation station in manager.GetNearestStations(observation))
                {
                    ListViewItem item = new ListViewItem(new string[] { station.Name, FormatDistance(station.Position.GetDistance(observation.Position)) });
                    item.Tag = station;
                    stationListView.Items.Add(item);
                }
                if (stationListView.Items.Count > 0)
                    stationListView.Items[0].Selected = true;
                else
                    statusLabel.Text = "No reference stations are listed.";
            }
            UpdateDownloadButton();
        }

        void UpdateDownloadButton()
        {
            downloadButton.Enabled = SelectedObservation != null && SelectedStation != null;
        }

        /// <summary>
        /// Downloads the chosen station's files and closes with OK; when a file cannot be had the
        /// dialog stays open and says why.
        /// </summary>
        private void downloadButton_Click(object sender, EventArgs e)
        {
            if (!downloadButton.Enabled)
                return;
            statusLabel.Text = "Downloading...";
            statusLabel.Refresh();
            string message;
            Cursor = Cursors.WaitCursor;
            bool downloaded = manager.Download(SelectedObservation, SelectedStation, out message);
            Cursor = Cursors.Default;
            if (downloaded)
                DialogResult = DialogResult.OK;
            else
                statusLabel.Text = message;
        }
    }
}
