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
        /// Sets the position and keeps its geodetic latitude and longitude (radians), which orient
        /// the east-north-up frame.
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
                double n = a / Math.Sqrt(1 - e2 * sin * sin);
                latitude = Math.Atan2(z + e2 * n * sin, p);
            }
        }

        /// <summary>
        /// Takes the X, Y, Z standard deviations and correlation coefficients, and sets dSdE,
        /// dSdN, dSdH to the standard deviations along east, north and up: the diagonal of
        /// R C Rᵀ, with C the X, Y, Z covariance and R the rows east, north, up.
        /// </summary>
        public void SetXYZCorrel(double errorX, double errorY, double errorZ, double correlXY, double correlXZ, double correlYZ)
        {
            double[] s = { errorX, errorY, errorZ };
            double[,] c = new double[3, 3];
            double[,] rho = { { 1, correlXY, correlXZ }, { correlXY, 1, correlYZ }, { correlXZ, correlYZ, 1 } };
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    c[i, j] = rho[i, j] * s[i] * s[j];

            double sinLat = Math.Sin(latitude), cosLat = Math.Cos(latitude);
            double sinLon = Math.Sin(longitude), cosLon = Math.Cos(longitude);
            double[][] r = {
                new double[] { -sinLon, cosLon, 0 },
                new double[] { -sinLat * cosLon, -sinLat * sinLon, cosLat },
                new double[] { cosLat * cosLon, cosLat * sinLon, sinLat } };

            double[] sd = new double[3];
            for (int k = 0; k < 3; k++)
            {
                double variance = 0;
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                        variance += r[k][i] * c[i, j] * r[k][j];
                sd[k] = Math.Sqrt(Math.Max(0, variance));
            }
            dSdE = sd[0];
            dSdN = sd[1];
            dSdH = sd[2];
        }
    }
}
