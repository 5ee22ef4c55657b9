namespace BeaconComms
{
    /// <summary>
    /// Position and delay of a single beacon in the site configuration
    /// </summary>
    public class BeaconDetails
    {
        /// <summary>
        /// Plain fields, stored as given without range checks.
        /// </summary>
        public float x;
        public float y;
        public float z;
        public float delay;
        public int ID;
    }
}
