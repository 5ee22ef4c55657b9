using System.Runtime.InteropServices;

namespace BeaconComms
{
    /// <summary>
    /// Ordinal values count from NotChecked = 0, so inserting a member shifts every later value.
    /// </summary>
    public enum beaconTypes
    {
        NotChecked,
        VIPS_Beacon,
        VIPS_RMM,
        VIPS_MicroBeacon,
        VIPS_Rover,
        Unknown_Beacon,
        Unknown_Rover,
        Unknown_Type
    }

    /// <summary>
    /// Unit information block, reply to G N (256 bytes)
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct VIPSUnitInfo
    {
        public byte UnitType;
        public byte SubType;
        public uint SerialNumber;
        /// <summary>
        /// The 250 reserved bytes fill the block to 256: 1 + 1 + 4 + 250. Resize this array
        /// whenever another field changes size.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)]
        public byte[] reserved;
    }

    /// <summary>
    /// Radio settings, reply to G W
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct VIPSRadioSettings
    {
        public byte channel;
        /// <summary>
        /// With Pack = 1, leadingEdge sits unaligned at byte offset 1, and the whole block is 7
        /// bytes.
        /// </summary>
        public ushort leadingEdge;
        public byte power;          // 0.5 dB steps
        public byte preamble;
        public byte flags;          // bit 0 smart power, bit 1 PRF 64, bit 2 DecaWave SFD
        public byte customRegisters;
    }

    /// <summary>
    /// Start of the site configuration, reply to G S
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct VIPSConfigStart
    {
        public float Altitude;
        public byte numberBeacons;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] Date;         // year, month, day
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] Time;         // seconds, minutes, hours
        public byte indoor;
        /// <summary>
        /// With Pack = 1, Latitude starts at byte offset 12, and the block totals 48 bytes.
        /// </summary>
        public double Latitude;
        public double Longitude;
        public float Rotation;
        public byte timeSource;
        public ushort siteID;
        public byte PingMode;
        public uint OutputMode;
        public uint OutputFormat;
        public uint Latency;
    }

    /// <summary>
    /// One beacon of the site configuration, reply to G O (20 bytes)
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct VIPSConfigBeacon
    {
        /// <summary>
        /// Five 4-byte fields give the 20 bytes stated above, in this order.
        /// </summary>
        public float x;
        public float y;
        public float z;
        public float delay;
        public int ID;
    }
}
