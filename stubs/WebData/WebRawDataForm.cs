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
        private ListView observationListView = NewListView("Rover file", "Start (UTC)", "End (UTC)");
        private ListView stationListView = NewListView("Station", "Distance");
        private Label statusLabel = new Label { Dock = DockStyle.Bottom, Height = 40, AutoEllipsis = true };
        private Button downloadButton = new Button { Text = "Download" };
        private double shortDistanceToMeters = 1.0;
        private string shortDistanceUnitSymbol = "m";
        private double longDistanceToMeters = 1000.0;
        private string longDistanceUnitSymbol = "km";

        public WebRawDataForm(WebRawDataManager manager)
        {
            this.manager = manager;
            Text = "Download Reference Data";
            ClientSize = new Size(560, 420);
            Padding = new Padding(6);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            AcceptButton = downloadButton;
            CancelButton = cancelButton;
            downloadButton.Click += downloadButton_Click;
            FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttonPanel.Controls.AddRange(new Control[] { cancelButton, downloadButton });
            observationListView.Dock = DockStyle.Top;
            observationListView.Height = 150;
            // Docking goes from the last control added to the first: the station list fills the rest.
            Controls.AddRange(new Control[] { stationListView, observationListView, statusLabel, buttonPanel });

            observationListView.SelectedIndexChanged += observationListView_SelectedIndexChanged;
            foreach (WebRawDataObservation observation in manager.SubmittedObservations)
                observationListView.Items.Add(new ListViewItem(new[] { observation.FileName, observation.StartTime.ToString("yyyy-MM-dd HH:mm:ss"), observation.EndTime.ToString("yyyy-MM-dd HH:mm:ss") }) { Tag = observation });
        }

        public double ShortDistanceToMeters { get { return shortDistanceToMeters; } set { shortDistanceToMeters = value; } }
        public string ShortDistanceUnitSymbol { get { return shortDistanceUnitSymbol; } set { shortDistanceUnitSymbol = value; } }
        public double LongDistanceToMeters { get { return longDistanceToMeters; } set { longDistanceToMeters = value; } }
        public string LongDistanceUnitSymbol { get { return longDistanceUnitSymbol; } set { longDistanceUnitSymbol = value; } }

        /// <summary>
        /// The units are set after construction, so the stations are listed when the dialog
        /// shows: the observation marked Selected is chosen first, else the first one.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            int index = 0;
            for (int i = 0; i < manager.SubmittedObservations.Count; i++)
            {
                if (manager.SubmittedObservations[i].Selected)
                {
                    index = i;
                    break;
                }
            }
            observationListView.Items[index].Selected = true;
        }

        static ListView NewListView(params string[] columns)
        {
            ListView listView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
            foreach (string column in columns)
                listView.Columns.Add(column, 170);
            return listView;
        }

        static object SelectedTag(ListView listView)
        {
            return listView.SelectedItems.Count > 0 ? listView.SelectedItems[0].Tag : null;
        }

        /// <summary>
        /// Lists the stations nearest to the chosen observation, the nearest one selected.
        /// </summary>
        private void observationListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            stationListView.Items.Clear();
            WebRawDataObservation observation = SelectedTag(observationListView) as WebRawDataObservation;
            if (observation == null)
                return;
            foreach (WebReferenceStation station in manager.GetNearestStations(observation))
            {
                // A station closer than one long unit is given in the short units.
                double meters = station.Position.GetDistance(observation.Position);
                string distance = meters < LongDistanceToMeters ? string.Format("{0:0} {1}", meters / ShortDistanceToMeters, ShortDistanceUnitSymbol) : string.Format("{0:0.0} {1}", meters / LongDistanceToMeters, LongDistanceUnitSymbol);
                stationListView.Items.Add(new ListViewItem(new[] { station.Name, distance }) { Tag = station });
            }
            if (stationListView.Items.Count > 0)
                stationListView.Items[0].Selected = true;
            statusLabel.Text = stationListView.Items.Count > 0 ? "" : "No reference stations are listed.";
        }

        /// <summary>
        /// Downloads the chosen station's files and closes with OK; when a file cannot be had the
        /// dialog stays open and says why.
        /// </summary>
        private void downloadButton_Click(object sender, EventArgs e)
        {
            WebReferenceStation station = SelectedTag(stationListView) as WebReferenceStation;
            if (station == null)
                return;
            statusLabel.Text = "Downloading...";
            statusLabel.Refresh();
            string message;
            if (manager.Download((WebRawDataObservation)SelectedTag(observationListView), station, out message))
                DialogResult = DialogResult.OK;
            else
                statusLabel.Text = message;
        }
    }
}
