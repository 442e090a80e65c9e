/*
 * Builds the status reports for raw-data import, post-processing and layer updates. Each subclass
 * has a progress constructor, taking a percentage and a step message, and an error constructor.
 * The error constructor goes through the two-argument base constructor, which fixes the percentage
 * at 100 and marks the status as an error. Messages are resource format strings filled with file
 * or layer names, and Operation holds the resource title of the job.
 */
namespace MMO
{
    using MMO.Properties;

    /// <summary>
    /// One report of raw-data work to an IRawDataManager: the job (Operation), the step or error
    /// a user reads (Message) and the progress percentage, 100 for an error.
    /// </summary>
    public abstract class RawDataStatus
    {
        private string operation;
        private int percentage;
        /// <summary>
        /// Stays false unless the error constructor below runs.
        /// </summary>
        private bool isError;
        private string message;

        protected RawDataStatus(string operation, int percentage, string message)
        {
            this.operation = operation;
            this.percentage = percentage;
            this.message = message;
        }

        /// <summary>
        /// Chains to the first constructor with 100 and only then sets isError, so every error
        /// reports a finished percentage.
        /// </summary>
        protected RawDataStatus(string operation, string message)
            : this(operation, 100, message)
        {
            isError = true;
        }

        public string Operation { get { return operation; } }

        public int Percentage { get { return percentage; } }

        public bool IsError { get { return isError; } }

        public string Message { get { return message; } }
    }

    public class RawDataImportFileStatus : RawDataStatus
    {
        /// <summary>
        /// UnknownFormat: neither content nor name is a raw-data format; UnsupportedFormat: not
        /// readable here or not of the file's data type (reason: the data type); CannotCopy and
        /// CannotConvert: reason is the cause.
        /// </summary>
        public enum StatusCode { UnknownFormat, UnsupportedFormat, CannotCopy, CannotConvert }

        /// <summary>
        /// Progress step: the message names the file being imported.
        /// </summary>
        public RawDataImportFileStatus(string fileName, int percentage)
            : base(Resources.RawDataImport, percentage, string.Format(Resources.ImportingFileFormat, fileName))
        {
        }

        /// <summary>
        /// The status code indexes the format array, so the enum order must match the array order.
        /// For example, CannotCopy is 2 and selects ImportCannotCopyFormat, with {0} the file name
        /// and {1} the reason.
        /// </summary>
        public RawDataImportFileStatus(string fileName, StatusCode statusCode, string reason)
            : base(Resources.RawDataImport, string.Format(new[] { Resources.ImportUnknownFormatFormat, Resources.ImportUnsupportedFormatFormat,
                Resources.ImportCannotCopyFormat, Resources.ImportCannotConvertFormat }[(int)statusCode], fileName, reason))
        {
        }
    }

    public class RawDataProcessFileStatus : RawDataStatus
    {
        public enum StatusCode { Failed, NoVectors }

        public RawDataProcessFileStatus(string roverFileName, string referenceFileName, int percentage)
            : base(Resources.RawDataPostProcessing, percentage, string.Format(Resources.ProcessingFileFormat, roverFileName, referenceFileName))
        {
        }

        /// <summary>
        /// Failed (0) selects ProcessFailedFormat and NoVectors (1) selects ProcessNoVectorsFormat;
        /// both are filled with the rover file name, then the reference file name.
        /// </summary>
        public RawDataProcessFileStatus(string roverFileName, string referenceFileName, StatusCode statusCode)
            : base(Resources.RawDataPostProcessing, string.Format(new[] { Resources.ProcessFailedFormat, Resources.ProcessNoVectorsFormat }[(int)statusCode],
                roverFileName, referenceFileName))
        {
        }
    }

    public class RawDataUpdateShapeFileStatus : RawDataStatus
    {
        public enum OperationStep { UpdatingLayer, CreatingVectors }
        public enum StatusCode { CannotCreateLayerPP, CannotCreateVectors }

        /// <summary>
        /// Any step other than UpdatingLayer takes CreatingVectorsFormat.
        /// </summary>
        public RawDataUpdateShapeFileStatus(OperationStep step, string layerName, string fileName, int percentage)
            : base(Resources.RawDataLayerUpdate, percentage, string.Format(step == OperationStep.UpdatingLayer ? Resources.UpdatingLayerFormat : Resources.CreatingVectorsFormat,
                layerName, fileName))
        {
        }

        /// <summary>
        /// The format is chosen by statusCode: CannotCreateLayerPP has its own text, and any other
        /// code gets CannotCreateVectorsFormat.
        /// </summary>
        public RawDataUpdateShapeFileStatus(OperationStep step, string layerName, string fileName, StatusCode statusCode)
            : base(Resources.RawDataLayerUpdate, string.Format(statusCode == StatusCode.CannotCreateLayerPP ? Resources.CannotCreateLayerPPFormat : Resources.CannotCreateVectorsFormat,
                layerName, fileName))
        {
        }
    }
}
