namespace MMO
{
    using System;
    using System.Collections.Generic;
    using DevComponents.DotNetBar;

    /// <summary>
    /// The progress window of raw-data import, post-processing and layer updates: it shows each
    /// status, keeps the errors for ReportErrors and passes every status on to the manager set by
    /// SetRawDataManager, if any.
    /// </summary>
    public class RawDataProcessForm : RunningForm, IRawDataManager
    {
        private List<string> errors = new List<string>();
        private IRawDataManager rawDataManager;

        /// <summary>
        /// Lists the errors received so far in one message box, if there are any.
        /// </summary>
        public void ReportErrors()
        {
            if (errors.Count > 0)
                MessageBoxEx.Show(string.Join(Environment.NewLine, errors));
        }

        private void ShowStatus(RawDataStatus status)
        {
            Text = status.Operation;
            StatusText = status.Message;
            ProgressPercentage = status.Percentage;
            if (status.IsError)
                errors.Add(status.Message);
        }

        public void SetRawDataManager(IRawDataManager manager)
        {
            rawDataManager = manager;
        }

        public void OnImportFile(RawDataImportFileStatus status)
        {
            ShowStatus(status);
            if (rawDataManager != null)
                rawDataManager.OnImportFile(status);
        }

        public void OnImportFileError(RawDataImportFileStatus status)
        {
            ShowStatus(status);
            if (rawDataManager != null)
                rawDataManager.OnImportFileError(status);
        }

        public void OnProcessFile(RawDataProcessFileStatus status)
        {
            ShowStatus(status);
            if (rawDataManager != null)
                rawDataManager.OnProcessFile(status);
        }

        public void OnProcessFileError(RawDataProcessFileStatus status)
        {
            ShowStatus(status);
            if (rawDataManager != null)
                rawDataManager.OnProcessFileError(status);
        }

        public void OnUpdateShapeFile(RawDataUpdateShapeFileStatus status)
        {
            ShowStatus(status);
            if (rawDataManager != null)
                rawDataManager.OnUpdateShapeFile(status);
        }

        public void OnUpdateShapeFileError(RawDataUpdateShapeFileStatus status)
        {
            ShowStatus(status);
            if (rawDataManager != null)
                rawDataManager.OnUpdateShapeFileError(status);
        }
    }
}
