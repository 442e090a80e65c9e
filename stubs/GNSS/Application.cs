// Stand-in for the GNSS toolkit's application settings: the unit settings and the man-machine
// interface that the hosting program hands in (MainForm sets both to itself).
using System.Drawing;

namespace GNSS
{
    public static class Application
    {
        public static IUnitSettings Units;
        public static IManMachineInterface MMI;
    }

    public interface IManMachineInterface
    {
        string GetLocalizedString(string value);
        Image GetImage(string value);
    }

    public interface IUnitSettings
    {
        SystemType SystemType { get; }
        LinearUnit LinearUnit { get; }
        AngularUnit AngularUnit { get; }
        ConfidenceLevel ConfidenceLevel { get; }
    }

    public enum SystemType { Geographic, Projected }

    public enum LinearUnit { Meters, SurveyFeet }

    public enum AngularUnit { DMS }

    public enum ConfidenceLevel { Seperate }
}
