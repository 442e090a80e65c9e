using System.Globalization;
using GNSS;
using TransfoProxy;
using Xunit;

namespace MMO.Tests
{
    public class CoordinateTests
    {
        // UTM 32N, 45°N 9°E: northing = 0.9996 x meridian arc 4984944.3780 m; with h = 100 m the
        // Earth-centred X, Y, Z are (N + h) cos φ cos λ, (N + h) cos φ sin λ, (N (1 - e²) + h) sin φ.
        const double Northing = 4982950.4002, X = 4462041.6787, Y = 706717.9740, Z = 4487419.1195;
        const double UsFoot = 1200.0 / 3937;
        internal const string EsriUtm32NUsFeet = "PROJCS[\"WGS_1984_UTM_Zone_32N\",GEOGCS[\"GCS_WGS_1984\",DATUM[\"D_WGS_1984\",SPHEROID[\"WGS_1984\",6378137.0,298.257223563]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]],PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"False_Easting\",1640416.666666667],PARAMETER[\"False_Northing\",0.0],PARAMETER[\"Central_Meridian\",9.0],PARAMETER[\"Scale_Factor\",0.9996],PARAMETER[\"Latitude_Of_Origin\",0.0],UNIT[\"Foot_US\",0.3048006096012192]]";

        class Units : IUnitSettings
        {
            public SystemType SystemType { get; set; }
            public LinearUnit LinearUnit { get; set; }
            public AngularUnit AngularUnit { get; set; }
            public ConfidenceLevel ConfidenceLevel { get; set; }
        }

        public CoordinateTests()
        {
            // The units MainForm creates, in its order.
            var system = new MCoordSystemEx();
            system.CreateLinearUnit("Meters", 1);
            system.CreateLinearUnit("Feet", 0.3048);
            system.CreateLinearUnit("US Survey Feet", UsFoot);
        }

        static MCoordSystemEx Create(string wkt, bool esri = false)
        {
            var system = new MCoordSystemEx();
            Assert.True(system.SetFromWKT(wkt, esri));
            return system;
        }

        [Fact]
        public void WktRoundTripAndCompare()
        {
            MCoordSystemEx utm = Create(MCoordSystemEx.CreateUtmWkt(32, true, 0));
            Assert.False(utm.Compare(MCoordSystemEx.CreateUtmWkt(32, false, 0)));

            // An ESRI .prj: same zone in US survey feet, not in international feet.
            MCoordSystemEx esri = Create(EsriUtm32NUsFeet, true);
            Assert.Equal("WGS_1984", esri.GetDatumName());
            // What the map stores reads back (an ESRI .prj has no AXIS).
            Assert.True(Create(esri.GetWkt()).Compare(EsriUtm32NUsFeet));
            Assert.True(esri.Compare(MCoordSystemEx.CreateUtmWkt(32, true, 2)));
            Assert.False(esri.Compare(MCoordSystemEx.CreateUtmWkt(32, true, 1)));
            Assert.Equal(1 / UsFoot, esri.MetersToUnits(1), 1e-12);

            // Unreadable text is refused and the system stays.
            Assert.False(esri.SetFromWKT("PROJCS[\"broken\""));
            Assert.True(esri.Compare(EsriUtm32NUsFeet));
        }

        [Fact]
        public void UtmPointToEarthCentredAndBack()
        {
            double x = 0, y = 0, z = 0, lon = 0, lat = 0, h = 0;
            MCoordSystemEx utm = Create(MCoordSystemEx.CreateUtmWkt(32, true, 0));
            Assert.True(utm.LocalToWgs(500000, Northing, 100, ref x, ref y, ref z));
            Assert.Equal(X, x, 0.001);
            Assert.Equal(Y, y, 0.001);
            Assert.Equal(Z, z, 0.001);

            // The same point in US feet, height included.
            MCoordSystemEx feet = Create(EsriUtm32NUsFeet, true);
            Assert.True(feet.LocalToWgs(500000 / UsFoot, Northing / UsFoot, 100 / UsFoot, ref x, ref y, ref z));
            Assert.Equal(X, x, 0.001);
            Assert.True(feet.WgsToLocal(X, Y, Z, ref lon, ref lat, ref h));
            Assert.Equal(Northing / UsFoot, lat, 0.001);
            Assert.Equal(100 / UsFoot, h, 0.001);

            MCoordSystemEx geographic = Create(MCoordSystemEx.GeographicWkt);
            Assert.True(geographic.WgsToLocal(X, Y, Z, ref lon, ref lat, ref h));
            Assert.Equal(9, lon, 1e-9);
            Assert.Equal(45, lat, 1e-9);
            Assert.Equal(100, h, 0.001);
        }

        [Fact]
        public void DmsAndDistanceText()
        {
            var units = new Units();
            GNSS.Application.Units = units;
            CultureInfo inv = CultureInfo.InvariantCulture;
            Assert.Equal("45°30'15.1234\"N", new LatitudeConverter().ConvertToString(null, inv, 45 + 30 / 60.0 + 15.1234 / 3600));
            Assert.Equal("9°05'00.0000\"W", new LongitudeConverter().ConvertToString(null, inv, -(9 + 5 / 60.0)));
            // 59.99999" rounds up into the next degree.
            Assert.Equal("11°00'00.0000\"S", new LatitudeConverter().ConvertToString(null, inv, -(10 + 59 / 60.0 + 59.99999 / 3600)));
            Assert.Equal("12.346 m", new DistanceConverter().ConvertToString(null, inv, 12.3456));
            units.LinearUnit = LinearUnit.SurveyFeet;
            Assert.Equal("12.346 ft", new DistanceConverter().ConvertToString(null, inv, 12.3456));
        }

        [Fact]
        public void AreaAndPerimeterOfSquares()
        {
            // 0.01° square at 45°N: area a²/2 Δλ (q(45.01°) - q(45°)); perimeter 2 meridian arcs
            // of 1111.31875 m and parallel arcs N cos φ Δλ of 788.46835 m and 788.33119 m.
            var meter = new Areameter();
            foreach (double[] p in new[] { new[] { 45, 9.0 }, new[] { 45, 9.01 }, new[] { 45.01, 9.01 }, new[] { 45.01, 9.0 }, new[] { 45, 9.0 } })
                meter.Step(p[0], p[1], true);
            Assert.Equal(876163.449, meter.GetArea(), 0.01);
            Assert.Equal(3799.437, meter.GetPerimeter(), 0.001);

            // A 100 m square walked clockwise, not closed: negative area.
            meter.Reset();
            foreach (double[] p in new[] { new[] { 0, 0.0 }, new[] { 100, 0.0 }, new[] { 100, 100.0 }, new[] { 0, 100.0 } })
                meter.Step(p[0], p[1], false);
            Assert.Equal(-10000, meter.GetArea(), 1e-6);
            Assert.Equal(300, meter.GetLength(), 1e-6);
            Assert.Equal(400, meter.GetPerimeter(), 1e-6);
        }
    }
}
