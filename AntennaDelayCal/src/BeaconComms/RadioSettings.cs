/*
 * Plain holder for a unit's radio settings, filled by getRadioSettings from the device's reply.
 */
namespace BeaconComms
{
    public class RadioSettings
    {
        public enum ePRF
        {
            PRF16 = 0,
            PRF64 = 1
        }

        public enum eSFD
        {
            IEEE = 0,
            DecaWave = 1
        }

        public int channel;
        public int preamble;
        /// <summary>
        /// The device's raw power value halved, so raw 20 gives 10.
        /// </summary>
        public float power;
        public bool smartPower;
        public ePRF PRF;
        public eSFD SFD;
        public int LeadingEdgeThreshold;
        public bool customReg;
    }
}
