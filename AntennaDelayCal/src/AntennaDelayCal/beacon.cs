using System;

namespace AntennaDelayCal
{
    public class beacon
    {
        public uint FID;        // ID of the beacon in this site (250 = rover in beacon mode)
        public uint UniqID;     // unique identifier of the unit
        public double XPos;
        public double YPos;
        public double ZPos;
        public double delay;    // antenna delay as a distance to add (m)
        /// <summary>
        /// Only used beacons with FID 200 or below enter DOPCalculator and the dopDisplay plot.
        /// </summary>
        public bool used;       // position is known, used as a reference
        public bool goodData;   // ranges were measured to this beacon

        /// <summary>
        /// Straight-line distance in 3D. For example, (0,0,0) to (3,4,0) is 5.
        /// </summary>
        public double distanceToBeacon(beacon other)
        {
            double dx = XPos - other.XPos;
            double dy = YPos - other.YPos;
            double dz = ZPos - other.ZPos;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }
    }
}
