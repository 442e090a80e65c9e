// Stand-in for the GNSS toolkit's position: Earth-centred X, Y, Z in metres, a value type so that
// a copy never changes the original.
using System;

namespace GNSS
{
    public struct Position
    {
        public double x;
        public double y;
        public double z;

        public Position(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static readonly Position UnknownPosition = new Position(0, 0, 0);

        public double GetDistance(Position position)
        {
            double dx = x - position.x, dy = y - position.y, dz = z - position.z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }
    }
}
