using System.Collections.Generic;

namespace AntennaDelayCal
{
    // one remote range reply: the mean range between two beacons over count pings
    public struct remoteRangeResultStruct
    {
        public uint from;
        public uint to;
        /// <summary>
        /// Number of pings the range averages. CIRChartDisplay weights ranges by it.
        /// </summary>
        public int count;
        public float range;
    }

    // channel impulse response read from the diagnostic beacon for one beacon
    public class CIRResult
    {
        public uint ID;         // FID of the beacon
        /// <summary>
        /// Plotted as signed values against their index.
        /// </summary>
        public short[] samples;
    }

    public class diagnosticResults
    {
        public int pingsPerBeacon;
        public List<remoteRangeResultStruct> measurments;
        public List<CIRResult> CIRResults;
        public List<beacon> beacons;
        public uint diagnosticBeaconID;
    }
}
