/*
 * Models a site setup as plain objects that Newtonsoft.Json reads and writes: beacons, rovers,
 * radio, CAN, serial and register settings, plus geodetic origin and elevation-correction options.
 * SetupFileParser owns one SiteInfo and a setupLoaded flag that guards every read and edit of it.
 * The setup is filled either by readSetup, which parses a file, or by SetBeacons and addBeacon,
 * which build a fresh SiteInfo when none is loaded. Beacons are then changed in place, and
 * writeSetup writes the whole SiteInfo back out as indented JSON.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace SetupFile
{
    /// <summary>
    /// Holds the beacon and rover lists and system-level settings; the constructor defaults apply
    /// to any field a JSON file leaves out, since the deserializer fills a default-constructed
    /// object.
    /// </summary>
    public class SystemConfigBlock {
        public uint Identifier;
        public JSONbeacon[] Beacons;
        public JSONRover[] Rovers;
        public int OutputRateHz;
        public int Mode;
        /// <summary>
        /// The elevation-correction mode is kept in bits 1 and 2 of Options rather than in a field
        /// of its own, so the other Options bits are left untouched.
        /// </summary>
        public elevationCorrection ElevationCorrectionType {
            get {
                // Shifting right by one and masking with 0x3 isolates the two-bit field, for
                // example Options 5 (binary 101) gives 2, which is LargeRoom; value 0 falls to the
                // default branch and becomes NoElevation.
                switch ((elevationCorrection)((Options >> 1) & 0x3))
                {
                    default:
                        return elevationCorrection.NoElevation;
                    case elevationCorrection.SmallRoom:
                        return elevationCorrection.SmallRoom;
                    case elevationCorrection.LargeRoom:
                        return elevationCorrection.LargeRoom;
                    case elevationCorrection.BrisaFen:
                        return elevationCorrection.BrisaFen;
                }
            }
            set
            {
                // Clearing bits 1 and 2 first means setting NoElevation, or any value outside the
                // enum, leaves the field at zero through the default branch.
                Options &= ~0x6;
                switch(value)
                {
                    default:
                        return;
                    case elevationCorrection.SmallRoom:
                        Options |= (int)elevationCorrection.SmallRoom<<1;
                        return;
                    case elevationCorrection.LargeRoom:
                        Options |= (int)elevationCorrection.LargeRoom << 1;
                        return;
                    case elevationCorrection.BrisaFen:
                        Options |= (int)elevationCorrection.BrisaFen << 1;
                        return;
                }
            }
        }
        public int SystemFilterLatency;
        /// <summary>
        /// Bit field: bits 1 and 2 carry the elevation correction read and written through
        /// ElevationCorrectionType.
        /// </summary>
        public int Options;
        public SystemConfigBlock() {
            Identifier = 0;
            Beacons = null;
            Rovers = null;
            OutputRateHz = 100;
            Mode = 0;
            SystemFilterLatency = 5;
            Options = 0;
        }
    }
    // Use the JSONbeacon and JSONRover classes for a setup file containing the site details.
    public class JSONbeacon {
        public int Identifier;
        public double XMetres, YMetres, UpMetres;
        public double DelayMetres;
        public bool IsUsedForRanging;
        public bool UpOrientation;
        public JSONbeacon() {
            Identifier = 0;
            XMetres = 0.0;
            YMetres = 0.0;
            UpMetres = 0.0;
            DelayMetres = 0.0;
            IsUsedForRanging = true;
            UpOrientation = true;
        }
        /// <summary>
        /// Any beacon built here always gets UpOrientation true; only the ranging flag can be
        /// chosen.
        /// </summary>
        public JSONbeacon(int id, double x = 0.0, double y = 0.0, double z = 0.0, double delay = 0.0, bool UseRange = true)
        {
            Identifier = id;
            XMetres = x;
            YMetres = y;
            UpMetres = z;
            DelayMetres = delay;
            IsUsedForRanging = UseRange;
            UpOrientation = true;
        }
        /// <summary>
        /// Copies every field, including UpOrientation, which the positional constructor cannot
        /// set.
        /// </summary>
        public JSONbeacon(JSONbeacon beaconToClone)
        {
            Identifier = beaconToClone.Identifier;
            XMetres = beaconToClone.XMetres;
            YMetres = beaconToClone.YMetres;
            UpMetres = beaconToClone.UpMetres;
            DelayMetres = beaconToClone.DelayMetres;
            IsUsedForRanging = beaconToClone.IsUsedForRanging;
            UpOrientation = beaconToClone.UpOrientation;
        }
    }
    public class JSONRover {
        public int Identifier;
        /// <summary>
        /// Identifier of the beacon this rover ranges to.
        /// </summary>
        public int BeaconToRangeToIdentifier;
        public double DelayMetres;
        public JSONRover() {
            Identifier = 0;
            BeaconToRangeToIdentifier = 0;
            DelayMetres = 0.0;
        }
        public JSONRover(JSONRover roverToClone) {
            Identifier = roverToClone.Identifier;
            BeaconToRangeToIdentifier = roverToClone.BeaconToRangeToIdentifier;
            DelayMetres = roverToClone.DelayMetres;
        }
    }

    public class radioSetup {
        public int ChannelNumber;
        public int LeadingEdgeTimeThreshold;
        public float PowerLevel;
        public int PreambleNumber;
        public int Prf;
        public int Sfd;
        public int TxPowerMode;
        public radioSetup() {
            Prf = 1;
            PreambleNumber = 18;
            ChannelNumber = 4;
            PowerLevel = 18.5f;
            LeadingEdgeTimeThreshold = 740;
            Sfd = 0;
            TxPowerMode = 0;
        }
    }

    /// <summary>
    /// Field initializers run before the constructor body, so a new instance ends with Identifier
    /// 1793 unless JSON supplies another value.
    /// </summary>
    public class CANInfo {
        public bool IsExtended;
        public int Format = 129;
        public int BitRate = 2;
        public int Identifier = 1777;
        public int Termination = 1;
        public CANInfo()
        {
            Identifier = 1793;
        }
    }

    public class SerialInfo {
        public int Format = 128;
        public int Baud = 3;
    }

    public class registerInfo {
        public int address;
        public int size;
        public int mask;
        public int value;
    }

    /// <summary>
    /// Root object of the JSON file; the constructor creates non-null sub-blocks so a freshly built
    /// setup can be edited and written straight away.
    /// </summary>
    class SiteInfo {
        public uint Identifier;
        public DateTime CreationDateTime;
        public double LatitudeRadians;
        public double LongitudeRadians;
        public double AltitudeMetres;
        public double RotationAngleRadians;
        public SystemConfigBlock SystemConfiguration;
        public radioSetup Radio;
        public CANInfo Can;
        public SerialInfo Serial;
        public int[,] PingTable;
        public bool IsOutdoorIndoor;
        public int Configuration;
        public registerInfo[] RegisterSet;
        public int BinaryOutput = 46;
        public bool IsKalmanFilterEnabled = true;
        public int SerialOutputMode = 2;
        public SiteInfo() {
            SystemConfiguration = new SystemConfigBlock();
            Radio = new radioSetup();
            Can = new CANInfo();
            Serial = new SerialInfo();
            PingTable = null;
            RegisterSet = null;
            IsOutdoorIndoor = false;
        }
    }
    public enum elevationCorrection
    {
        NoElevation = 0,
        SmallRoom = 1,
        LargeRoom = 2,
        BrisaFen = 3,
    }
    /// <summary>
    /// Wraps one SiteInfo. The public methods return false, null or a default while setupLoaded is
    /// false instead of touching SetupData.
    /// </summary>
    public class SetupFileParser
    {
        /// <summary>
        /// True only when SetupData is present with a non-empty beacon list from a file, or after
        /// SetBeacons or addBeacon created or replaced the list.
        /// </summary>
        public bool setupLoaded;
        SiteInfo SetupData;
        public SetupFileParser() {
            setupLoaded = false;
            SetupData = null;
        }
        /// <summary>
        /// Loads the file at once; check setupLoaded afterwards, since the constructor cannot
        /// report failure.
        /// </summary>
        public SetupFileParser(string filename) {
            setupLoaded = false;
            SetupData = null;
            readSetup(filename);
        }
        public bool IsGlobalCoordinates {
            get {
                if (!setupLoaded)
                    return false;
                // A latitude and longitude of exactly zero both count as having no global origin,
                // so a site at 0,0 reads as local coordinates.
                if (SetupData.LatitudeRadians != 0.0 || SetupData.LongitudeRadians != 0.0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// All outputs are zeroed first so callers get defined values when it returns false.
        /// </summary>
        public bool GetGlobalCoordinates(out double latitudeDegrees, out double longitudeDegrees, out double meters, out double rotationRadians) {
            latitudeDegrees = 0.0;
            longitudeDegrees = 0.0;
            meters = 0.0;
            rotationRadians = 0.0;
            if (!IsGlobalCoordinates)
                return false;

            // Converts radians to degrees, for example 0.5 rad becomes about 28.648 degrees;
            // rotation is passed back in radians unchanged.
            latitudeDegrees = SetupData.LatitudeRadians * 180.0 / Math.PI;
            longitudeDegrees = SetupData.LongitudeRadians * 180.0 / Math.PI;
            rotationRadians = SetupData.RotationAngleRadians;
            meters = SetupData.AltitudeMetres;
            return true;
        }
        // write a file with the Beacon and indoor/outdoor configuration information.
        public bool writeSetup(string filename) {
            if (!setupLoaded)
                return false;
            try
            {
                // FileMode.Create replaces any existing file, and any I/O or serialization
                // exception turns into a false return.
                using (StreamWriter outFile = new StreamWriter(File.Open(filename, FileMode.Create)))
                {
                    outFile.WriteLine(JsonConvert.SerializeObject(SetupData, Formatting.Indented));
                    outFile.Close();
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        public bool readSetup(string filename) {

            // Cleared up front so a failed or partial load never leaves the previous loaded state
            // showing.
            setupLoaded = false;
            try
            {
                // FileShare.ReadWrite lets the file be read while another process still has it
                // open for writing.
                using (StreamReader inFile = new StreamReader(File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    SetupData = JsonConvert.DeserializeObject<SiteInfo>(inFile.ReadToEnd());
                    inFile.Close();
                }
            }
            catch (Exception)
            {
                setupLoaded = false;
                return false;
            }

            // A file that parses but has no beacons is not treated as loaded, even though
            // SetupData now holds its contents.
            if (SetupData != null && SetupData.SystemConfiguration != null && SetupData.SystemConfiguration.Beacons != null && SetupData.SystemConfiguration.Beacons.Length != 0)
                setupLoaded = true;

            return setupLoaded;
        }
        /// <summary>
        /// Returns the stored array itself, so changes to its elements change the setup.
        /// </summary>
        public JSONbeacon[] GetBeacons() {
            if (setupLoaded)
                return SetupData.SystemConfiguration.Beacons;
            else
                return null;
        }
        public JSONRover[] GetRovers()
        {
            if (setupLoaded)
                return SetupData.SystemConfiguration.Rovers;
            else
                return null;
        }

        /// <summary>
        /// Replaces the whole list with fresh copies made through the positional constructor, so
        /// every stored beacon gets IsUsedForRanging and UpOrientation set to true whatever the
        /// input held. A null array returns false and leaves the setup as it was.
        /// </summary>
        public bool SetBeacons(JSONbeacon[] beaconArray) {
            if (beaconArray == null)
                return false;
            if (!setupLoaded)
            {
                SetupData = new SiteInfo();
                setupLoaded = true;
            }
            SetupData.SystemConfiguration.Beacons = new JSONbeacon[beaconArray.Length];
            for(int i=0; i<beaconArray.Length; i++)
                SetupData.SystemConfiguration.Beacons[i] = new JSONbeacon(beaconArray[i].Identifier, beaconArray[i].XMetres, beaconArray[i].YMetres, beaconArray[i].UpMetres, beaconArray[i].DelayMetres, true);

            return true;

        }
        /// <summary>
        /// Rejects an id that is already present and otherwise appends a beacon with default flags.
        /// When nothing is loaded it starts a new SiteInfo, so this can build a setup from scratch.
        /// </summary>
        public bool addBeacon(int id, double x = 0, double y = 0, double z = 0, double delay = 0) {
            JSONbeacon[] allBeacons = GetBeacons();

            // check to see if there is another beacon with the same Id
            if (allBeacons != null) 
                for (int i = 0; i < allBeacons.Length; i++)
                    if (allBeacons[i].Identifier == id)
                        return false;

            // The existing beacons are copied into a list and replaced with a new array, since
            // arrays cannot grow.
            List<JSONbeacon> newBeacons = new List<JSONbeacon>();
            if (allBeacons != null)
                newBeacons.AddRange(allBeacons);
            // GetBeacons returned null in this case, so the new SiteInfo starts with just the
            // added beacon.
            if (!setupLoaded)
            {
                SetupData = new SiteInfo();
                setupLoaded = true;
            }
            JSONbeacon newBeacon = new JSONbeacon();
            newBeacon.Identifier = id;
            newBeacon.XMetres = x;
            newBeacon.YMetres = y;
            newBeacon.UpMetres = z;
            newBeacon.DelayMetres = delay;
            newBeacons.Add(newBeacon);

            SetupData.SystemConfiguration.Beacons = newBeacons.ToArray();
            return true;
        }
        /// <summary>
        /// Drops every beacon whose Identifier matches id and returns false if nothing was loaded
        /// or no beacon matched.
        /// </summary>
        public bool removeBeacon(int id) {
            if (!setupLoaded)
                return false;

            List<JSONbeacon> newBeacons = new List<JSONbeacon>();
            JSONbeacon[] allBeacons = GetBeacons();
            if (allBeacons != null)
                for (int i = 0; i < allBeacons.Length; i++)
                    if(allBeacons[i].Identifier != id)
                        newBeacons.Add(allBeacons[i]);

            // An unchanged count means no entry matched, so the stored array stays as it was.
            if (newBeacons.Count == allBeacons.Length)     // the beacon to remove was not found
                return false;

            SetupData.SystemConfiguration.Beacons = newBeacons.ToArray();
            return true;
        }
        /// <summary>
        /// Reads NoElevation while nothing is loaded, and ignores sets until a setup exists.
        /// </summary>
        public elevationCorrection ElevationCorrectionMode {
            get {
                if (setupLoaded)
                    return SetupData.SystemConfiguration.ElevationCorrectionType;
                else
                    return elevationCorrection.NoElevation;
            }
            set
            {
                if (setupLoaded)
                    SetupData.SystemConfiguration.ElevationCorrectionType = value;
            }
        }
    }
}
