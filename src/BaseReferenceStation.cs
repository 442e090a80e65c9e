namespace MMO
{
    using GNSS;

    /// <summary>
    /// A reference raw-data file to import, with the station position when its source knows it
    /// (a download does; a file picked by the user has Position.UnknownPosition).
    /// </summary>
    public class BaseReferenceStation
    {
        public BaseReferenceStation(string fileName, Position position = default(Position))
        {
            FileName = fileName;
            Position = position;
        }

        public string FileName { get; }

        public Position Position { get; }
    }
}
