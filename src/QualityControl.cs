namespace MMO
{
    /// <summary>
    /// The quality limits a post-processed vector must meet to count as good. HRMS and VRMS are in
    /// the map's short distance units, as the vectors layer stores them.
    /// </summary>
    public class QualityControl
    {
        private double maxHRMS = 0.5;
        private double maxVRMS = 1.0;
        private double maxPDOP = 6.0;

        public double MaxHRMS { get { return maxHRMS; } set { maxHRMS = value; } }
        public double MaxVRMS { get { return maxVRMS; } set { maxVRMS = value; } }
        public double MaxPDOP { get { return maxPDOP; } set { maxPDOP = value; } }

        /// <summary>
        /// True when all three values are within their limits; a value equal to its limit passes.
        /// </summary>
        public bool Check(double hrms, double vrms, double pdop)
        {
            return hrms <= MaxHRMS && vrms <= MaxVRMS && pdop <= MaxPDOP;
        }
    }
}
