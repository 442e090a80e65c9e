namespace MMO
{
    using GNSS;

    /// <summary>
    /// A reference raw-data file to import, with the station position when its source knows it
    /// (a download names the station's position; a file picked by the user has none).
    /// </summary>
    public class BaseReferenceStation
    {
        private string fileName;
        private Position position = Position.UnknownPosition;

        public BaseReferenceStation(string fileName)
        {
            this.fileName = fileName;
        }

        public BaseReferenceStation(string fileName, Position position)
        {
            this.fileName = fileName;
            this.position = position;
        }

        public string FileName { get { return fileName; } }

        public Position Position { get { return position; } }

        /// <summary>
        /// False when no position was given or it is Position.UnknownPosition.
        /// </summary>
        public bool HasPosition
        {
            get { return position.x != 0 || position.y != 0 || position.z != 0; }
        }
    }
}
