// Stand-in for the GNSS toolkit's WGS 84 position: an Earth-centred X, Y, Z and the standard
// deviations east, north and up obtained by rotating the X, Y, Z covariance into the local
// east-north-up frame at that position.
using System;

namespace GNSS
{
    public class WGS84Position
    {
        const double a = 6378137.0;
        const double f = 1 / 298.257223563;
        const double e2 = f * (2 - f);

        public double dSdE;
        public double dSdN;
        public double dSdH;

        private double latitude;
        private double longitude;

        /// <summary>
        /// Sets the position: its geodetic latitude and longitude orient the east-north-up frame.
        /// </summary>
        public void SetXYZ(double x, double y, double z)
        {
            longitude = Math.Atan2(y, x);
            double p = Math.Sqrt(x * x + y * y);
            latitude = Math.Atan2(z, p * (1 - e2));
            // A few fixed-point steps reach millimetre-level latitude anywhere near the surface.
            for (int i = 0; i < 5; i++)
            {
                double sin = Math.Sin(latitude);
                latitude = Math.Atan2(z + e2 * a / Math.Sqrt(1 - e2 * sin * sin) * sin, p);
            }
        }

        /// <summary>
        /// Takes the X, Y, Z standard deviations and correlation coefficients, and sets dSdE,
        /// dSdN, dSdH to the standard deviations along east, north and up: r C rᵀ for each unit
        /// row r, with C the X, Y, Z covariance.
        /// </summary>
        public void SetXYZCorrel(double errorX, double errorY, double errorZ, double correlXY, double correlXZ, double correlYZ)
        {
            double[] s = { errorX, errorY, errorZ };
            double[,] rho = { { 1, correlXY, correlXZ }, { correlXY, 1, correlYZ }, { correlXZ, correlYZ, 1 } };
            double sinLat = Math.Sin(latitude), cosLat = Math.Cos(latitude);
            double sinLon = Math.Sin(longitude), cosLon = Math.Cos(longitude);
            dSdE = StandardDeviation(new double[] { -sinLon, cosLon, 0 }, s, rho);
            dSdN = StandardDeviation(new double[] { -sinLat * cosLon, -sinLat * sinLon, cosLat }, s, rho);
            dSdH = StandardDeviation(new double[] { cosLat * cosLon, cosLat * sinLon, sinLat }, s, rho);
        }

        private static double StandardDeviation(double[] r, double[] s, double[,] rho)
        {
            double variance = 0;
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    variance += r[i] * rho[i, j] * s[i] * s[j] * r[j];
            return Math.Sqrt(Math.Max(0, variance));
        }
    }
}
