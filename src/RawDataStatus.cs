namespace MMO
{
    using MMO.Properties;

    /// <summary>
    /// One report of raw-data work to an IRawDataManager: the step under way with its progress
    /// percentage, or an error. Message is the text a user reads; Operation names the whole job.
    /// </summary>
    public abstract class RawDataStatus
    {
        private int percentage;
        private bool isError;

        protected RawDataStatus(int percentage)
        {
            this.percentage = percentage;
        }

        /// <summary>
        /// An error status; its percentage is 100, the step being over.
        /// </summary>
        protected RawDataStatus()
        {
            percentage = 100;
            isError = true;
        }

        public int Percentage { get { return percentage; } }

        public bool IsError { get { return isError; } }

        public abstract string Operation { get; }

        public abstract string Message { get; }
    }

    public class RawDataImportFileStatus : RawDataStatus
    {
        /// <summary>
        /// UnknownFormat: neither content nor name is a raw-data format; UnsupportedFormat: a
        /// format that cannot be read here or not of the file's data type; CannotCopy: the copy
        /// into the raw data folder failed; CannotConvert: no post-processing file could be made.
        /// </summary>
        public enum StatusCode { UnknownFormat, UnsupportedFormat, CannotCopy, CannotConvert }

        private string fileName;
        private StatusCode statusCode;
        private string reason;

        public RawDataImportFileStatus(string fileName, int percentage)
            : base(percentage)
        {
            this.fileName = fileName;
        }

        /// <summary>
        /// reason completes the message: the data type for UnsupportedFormat, the cause of the
        /// failure for CannotCopy and CannotConvert.
        /// </summary>
        public RawDataImportFileStatus(string fileName, StatusCode statusCode, string reason)
        {
            this.fileName = fileName;
            this.statusCode = statusCode;
            this.reason = reason;
        }

        public StatusCode Code { get { return statusCode; } }

        public override string Operation { get { return Resources.RawDataImport; } }

        public override string Message
        {
            get
            {
                if (!IsError)
                    return string.Format(Resources.ImportingFileFormat, fileName);
                switch (statusCode)
                {
                    case StatusCode.UnknownFormat:
                        return string.Format(Resources.ImportUnknownFormatFormat, fileName, reason);
                    case StatusCode.UnsupportedFormat:
                        return string.Format(Resources.ImportUnsupportedFormatFormat, fileName, reason);
                    case StatusCode.CannotCopy:
                        return string.Format(Resources.ImportCannotCopyFormat, fileName, reason);
                    default:
                        return string.Format(Resources.ImportCannotConvertFormat, fileName, reason);
                }
            }
        }
    }

    public class RawDataProcessFileStatus : RawDataStatus
    {
        public enum StatusCode { Failed, NoVectors }

        private string roverFileName;
        private string referenceFileName;
        private StatusCode statusCode;

        public RawDataProcessFileStatus(string roverFileName, string referenceFileName, int percentage)
            : base(percentage)
        {
            this.roverFileName = roverFileName;
            this.referenceFileName = referenceFileName;
        }

        public RawDataProcessFileStatus(string roverFileName, string referenceFileName, StatusCode statusCode)
        {
            this.roverFileName = roverFileName;
            this.referenceFileName = referenceFileName;
            this.statusCode = statusCode;
        }

        public StatusCode Code { get { return statusCode; } }

        public override string Operation { get { return Resources.RawDataPostProcessing; } }

        public override string Message
        {
            get
            {
                string format = !IsError ? Resources.ProcessingFileFormat
                    : statusCode == StatusCode.Failed ? Resources.ProcessFailedFormat : Resources.ProcessNoVectorsFormat;
                return string.Format(format, roverFileName, referenceFileName);
            }
        }
    }

    public class RawDataUpdateShapeFileStatus : RawDataStatus
    {
        public enum OperationStep { UpdatingLayer, CreatingVectors }
        public enum StatusCode { CannotCreateLayerPP, CannotCreateVectors }

        private OperationStep step;
        private string layerName;
        private string fileName;
        private StatusCode statusCode;

        public RawDataUpdateShapeFileStatus(OperationStep step, string layerName, string fileName, int percentage)
            : base(percentage)
        {
            this.step = step;
            this.layerName = layerName;
            this.fileName = fileName;
        }

        public RawDataUpdateShapeFileStatus(OperationStep step, string layerName, string fileName, StatusCode statusCode)
        {
            this.step = step;
            this.layerName = layerName;
            this.fileName = fileName;
            this.statusCode = statusCode;
        }

        public StatusCode Code { get { return statusCode; } }

        public override string Operation { get { return Resources.RawDataLayerUpdate; } }

        public override string Message
        {
            get
            {
                string format;
                if (!IsError)
                    format = step == OperationStep.UpdatingLayer ? Resources.UpdatingLayerFormat : Resources.CreatingVectorsFormat;
                else
                    format = statusCode == StatusCode.CannotCreateLayerPP ? Resources.CannotCreateLayerPPFormat : Resources.CannotCreateVectorsFormat;
                return string.Format(format, layerName, fileName);
            }
        }
    }
}
