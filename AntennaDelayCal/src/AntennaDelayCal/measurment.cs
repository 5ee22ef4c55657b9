namespace AntennaDelayCal
{
    public class measurment
    {
        public int index1;      // indexes into beaconLocations
        public int index2;
        public double Measured; // mean measured range (m)
        public double Truth;    // range from the beacon positions (m)
        public uint count;      // number of pings averaged
        public bool useForCalculations;

        /// <summary>
        /// Positive when the measured range is longer than the positions give.
        /// </summary>
        public double error
        {
            get
            {
                return Measured - Truth;
            }
        }

        public measurment()
        {
        }

        /// <summary>
        /// Copies every field. A new field must be added here too, or copies lose it.
        /// </summary>
        public measurment(measurment other)
        {
            index1 = other.index1;
            index2 = other.index2;
            Measured = other.Measured;
            Truth = other.Truth;
            count = other.count;
            useForCalculations = other.useForCalculations;
        }
    }
}
