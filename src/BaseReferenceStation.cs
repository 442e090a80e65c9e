namespace MMO
{
    using GNSS;

    /// <summary>
    /// A reference raw-data file to import, with the station position when its source knows it
    /// (a download does; a file picked by the user has Position.UnknownPosition).
    /// </summary>
    public class BaseReferenceStation
    {
        private string fileName;
        private Position position;

        public BaseReferenceStation(string fileName, Position position = default(Position))
        {
            this.fileName = fileName;
            this.position = position;
        }

        public string FileName { get { return fileName; } }

        public Position Position { get { return position; } }
    }
}
