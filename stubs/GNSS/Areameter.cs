// Stand-in for the GNSS toolkit's area meter: length, perimeter and area of a line walked vertex
// by vertex, on the WGS 84 ellipsoid for latitudes/longitudes, on the plane for projected
// coordinates in metres.
using System;

namespace GNSS
{
    public class Areameter
    {
        const double A = 6378137.0, F = 1 / 298.257223563, B = A * (1 - F), E2 = F * (2 - F);
        static readonly double E = Math.Sqrt(E2);

        private int count;
        private bool latLon;
        private double firstNorth, firstEast, lastNorth, lastEast, length, areaSum;

        public void Reset()
        {
            count = 0;
            length = areaSum = 0;
        }

        /// <summary>
        /// Adds a vertex: latitude and longitude in degrees when isLatLon, else northing and
        /// easting in metres.
        /// </summary>
        public void Step(double latitudeOrNorthing, double longitudeOrEasting, bool isLatLon)
        {
            if (count++ == 0)
            {
                latLon = isLatLon;
                firstNorth = latitudeOrNorthing;
                firstEast = longitudeOrEasting;
            }
            else
            {
                length += Distance(lastNorth, lastEast, latitudeOrNorthing, longitudeOrEasting);
                areaSum += AreaTerm(lastNorth, lastEast, latitudeOrNorthing, longitudeOrEasting);
            }
            lastNorth = latitudeOrNorthing;
            lastEast = longitudeOrEasting;
        }

        public double GetLength()
        {
            return length;
        }

        /// <summary>
        /// The length and back to the first vertex.
        /// </summary>
        public double GetPerimeter()
        {
            return count == 0 ? 0 : length + Distance(lastNorth, lastEast, firstNorth, firstEast);
        }

        /// <summary>
        /// Square metres, positive when the vertices turn counter-clockwise (north up, east right).
        /// </summary>
        public double GetArea()
        {
            return count == 0 ? 0 : areaSum + AreaTerm(lastNorth, lastEast, firstNorth, firstEast);
        }

        private double Distance(double north1, double east1, double north2, double east2)
        {
            if (!latLon)
                return Math.Sqrt((north2 - north1) * (north2 - north1) + (east2 - east1) * (east2 - east1));
            return Geodesic(north1 * Math.PI / 180, north2 * Math.PI / 180, (east2 - east1) * Math.PI / 180);
        }

        /// <summary>
        /// The edge's share of the area. Planar: the shoelace term. Ellipsoidal: the edge runs
        /// straight in longitude and authalic latitude (exact along parallels and meridians) and
        /// its share is -a²/2 (λ2 - λ1) (q1 + q2) / 2, q being the authalic function of latitude.
        /// </summary>
        private double AreaTerm(double north1, double east1, double north2, double east2)
        {
            if (!latLon)
                return (east1 * north2 - east2 * north1) / 2;
            return -A * A / 4 * Math.IEEERemainder(east2 - east1, 360) * Math.PI / 180 * (Q(north1) + Q(north2));
        }

        private static double Q(double latitude)
        {
            double s = Math.Sin(latitude * Math.PI / 180);
            return (1 - E2) * (s / (1 - E2 * s * s) + Math.Log((1 + E * s) / (1 - E * s)) / (2 * E));
        }

        /// <summary>
        /// Geodesic distance on the ellipsoid (Vincenty's inverse formula, sub-millimetre except
        /// for nearly antipodal points).
        /// </summary>
        private static double Geodesic(double lat1, double lat2, double l)
        {
            double u1 = Math.Atan((1 - F) * Math.Tan(lat1)), u2 = Math.Atan((1 - F) * Math.Tan(lat2));
            double sinU1 = Math.Sin(u1), cosU1 = Math.Cos(u1), sinU2 = Math.Sin(u2), cosU2 = Math.Cos(u2);
            double lambda = l, previous, sinSigma, cosSigma, sigma, cos2Alpha, cos2SigmaM;
            int iterations = 0;
            do
            {
                double sinLambda = Math.Sin(lambda), cosLambda = Math.Cos(lambda);
                double t = cosU1 * sinU2 - sinU1 * cosU2 * cosLambda;
                sinSigma = Math.Sqrt(cosU2 * sinLambda * cosU2 * sinLambda + t * t);
                if (sinSigma == 0)
                    return 0;
                cosSigma = sinU1 * sinU2 + cosU1 * cosU2 * cosLambda;
                sigma = Math.Atan2(sinSigma, cosSigma);
                double sinAlpha = cosU1 * cosU2 * sinLambda / sinSigma;
                cos2Alpha = 1 - sinAlpha * sinAlpha;
                // On the equator cos²α is 0 and the cos 2σm term drops out.
                cos2SigmaM = cos2Alpha == 0 ? 0 : cosSigma - 2 * sinU1 * sinU2 / cos2Alpha;
                double c = F / 16 * cos2Alpha * (4 + F * (4 - 3 * cos2Alpha));
                previous = lambda;
                lambda = l + (1 - c) * F * sinAlpha * (sigma + c * sinSigma * (cos2SigmaM + c * cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM)));
            }
            while (Math.Abs(lambda - previous) > 1e-12 && ++iterations < 200);

            double uSq = cos2Alpha * (A * A - B * B) / (B * B);
            double bigA = 1 + uSq / 16384 * (4096 + uSq * (-768 + uSq * (320 - 175 * uSq)));
            double bigB = uSq / 1024 * (256 + uSq * (-128 + uSq * (74 - 47 * uSq)));
            double deltaSigma = bigB * sinSigma * (cos2SigmaM + bigB / 4 * (cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM) - bigB / 6 * cos2SigmaM * (-3 + 4 * sinSigma * sinSigma) * (-3 + 4 * cos2SigmaM * cos2SigmaM)));
            return B * bigA * (sigma - deltaSigma);
        }
    }
}
