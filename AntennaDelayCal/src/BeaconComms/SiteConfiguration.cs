using System.Collections.Generic;
using System.Linq;

namespace BeaconComms
{
    /// <summary>
    /// Contains primary information for the site including LLA and configuration of beacons (placement, time)
    /// </summary>
    public class SiteConfiguration
    {
        /// <summary>
        /// How the beacons will synronise. Using VB3i or the external methods causes the beacon to fall sick in operational mode if not
        /// available
        /// </summary>
        public enum eTimeMode
        {
            Standalone = 0,
            VB3i = 1,
            externalSync = 2,
            externamTime = 3
        }

        public enum eOutputType
        {
            VB3i = 0,
            RLBinary = 1,
            NMEA_GGA = 2
        }
        /// <summary>
        /// Operating ID of the site
        /// </summary>
        public int ID;
        
        /// <summary>
        /// Is KF+ disabled
        /// </summary>
        public bool indoorOnly;  // if set, will ignore outdoor (KF+ received) commands over radio

        /// <summary>
        /// LLA. Latitude
        /// </summary>
        public double  Lat;
        
        /// <summary>
        /// Longitude
        /// </summary>
        public double Lon;
        
        /// <summary>
        /// Altitude
        /// </summary>
        public float Alt;
        
        /// <summary>
        /// Forward angle is top of the serial marking on a beacon.
        /// </summary>
        public float Rot;
        
        /// <summary>
        /// DD/MM/YYYY
        /// </summary>
        public string Date;
        
        /// <summary>
        /// Time of last sync, or daa read from internal clock. May be out of sync if not re-read
        /// </summary>
        public string Time;

        /// <summary>
        /// How time is sourced
        /// </summary>
        public int timeSource;

        /// <summary>
        /// Less latent 50Hz beacons, or higher latency (66.667ms) with less bandwidth used. 
        /// </summary>
        public bool HighAccuracy;

        public uint OutputMode;
        
        public uint OutputFormat;

        public uint Latency;
        
        /// <summary>
        /// List of beacons, either only fixed, or if compiled with dead reckoning, can also be the moving beacons
        /// </summary>
        public List<BeaconDetails> Beacons;

        public eTimeMode TimeMode
        {
            get
            {
                // Codes 0 to 3 map to the matching enum member; any other code reads as
                // Standalone.
                switch (timeSource)
                {
                    case 0:  return eTimeMode.Standalone;
                    case 1: return eTimeMode.VB3i;
                    case 2: return eTimeMode.externalSync;
                    case 3: return eTimeMode.externamTime;
                }
                return eTimeMode.Standalone;
            }
        }

        public eOutputType OutputType
        {
            get
            {
                // Bits 1 to 16 of OutputMode select the type. Codes 1 and 3 both give VB3i, and
                // unknown codes fall back to VB3i. For example, OutputMode 0x05 gives (0x05 >> 1)
                // = 2, which is RLBinary.
                switch ((OutputMode >> 1) & 0xFFFF)
                {
                    case 0x01:
                        return eOutputType.VB3i;
                    case 0x02:
                        return eOutputType.RLBinary;
                    case 0x03:
                        return eOutputType.VB3i;
                    case 0x04:
                        return eOutputType.NMEA_GGA;
                }
                return eOutputType.VB3i;
            }
        }

        public float OutputRate
        {
            get
            {
                // The top byte is a divisor minus one, so the divisor runs from 1 to 256 and is
                // never zero. Byte 0 gives 100, byte 1 gives 50, and byte 255 gives about 0.39.
                return 100.0f / (((OutputMode >> 24) & 0xFF) + 1);
            }
        }

        public bool KFEnabled
        {
            get
            {
                // A clear bit 0 means KF is enabled; a set bit disables it.
                return ((OutputMode & 0x01) == 0);
            }
        }

        public SiteConfiguration()
        {
            // Starts empty so beacons can be added without a null check.
            Beacons = new List<BeaconDetails>();
        }
       
    }

}
