namespace MMO
{
    /// <summary>
    /// The quality limits a post-processed vector must meet to count as good. HRMS and VRMS are in
    /// the map's short distance units, as the vectors layer stores them.
    /// </summary>
    public class QualityControl
    {
        public double MaxHRMS { get; set; } = 0.5;
        public double MaxVRMS { get; set; } = 1.0;
        public double MaxPDOP { get; set; } = 6.0;

        /// <summary>
        /// True when all three values are within their limits; a value equal to its limit passes.
        /// </summary>
        public bool Check(double hrms, double vrms, double pdop)
        {
            return hrms <= MaxHRMS && vrms <= MaxVRMS && pdop <= MaxPDOP;
        }
    }
}
