using System.Collections.Generic;

namespace AntennaDelayCal
{
    /// <summary>
    /// Values follow declaration order, so new members belong at the end if these are stored as
    /// numbers.
    /// </summary>
    public enum elevationCorrectionType
    {
        Off,
        Indoor,
        Outdoor,
        AstaZero
    }

    /// <summary>
    /// Declaration order fixes the underlying integers here as well.
    /// </summary>
    public enum surveyMode
    {
        AllSingle,
        OneSingle,
        TwoPair,
        ThreeTriangle,
        FourSquare
    }

    // beacons surveyed together as a group with known distances between them
    public class fullSurveyData
    {
        public int[] beaconIndex;   // indexes into beacons of the group's beacons
        public List<beacon> beacons;
        public List<measurment> measurments;
        public int beaconsInStructure;
        public float pairDistance12;
        public float pairDistance13;
        public float pairDistance14;
        public float pairDistance23;
        public float pairDistance24;
        public float pairDistance34;
    }
}
