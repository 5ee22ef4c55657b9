/*
 * Tests SetupFileParser directly, with no form. It checks global coordinates read from a site that
 * has them and from one that has none. It also checks an elevation mode written out through
 * writeSetup and read back with its beacons and rover, and how a parser created with no file
 * treats a mode change, a write, a read of a file that is not a site file, and an added beacon.
 */
using System;
using SetupFile;
using Xunit;
using static AntennaDelayCal.Tests.FormHelper;

namespace AntennaDelayCal.Tests
{
    // the SysConfigLib calls that the program itself does not make
    public class SetupFileTests
    {
        [Fact]
        public void GlobalCoordinatesComeFromTheSiteLatitudeAndLongitude()
        {
            SetupFileParser site = new SetupFileParser(DataFile("site.json"));
            double latitude, longitude, metres, rotation;
            Assert.True(site.IsGlobalCoordinates);
            Assert.True(site.GetGlobalCoordinates(out latitude, out longitude, out metres, out rotation));
            // The expected values are 0.9 and -0.02 converted from radians to degrees, about
            // 51.566 and -1.146, checked to 9 decimals.
            Assert.Equal(0.9 * 180 / Math.PI, latitude, 9);
            Assert.Equal(-0.02 * 180 / Math.PI, longitude, 9);
            Assert.Equal(55.5, metres);
            Assert.Equal(0.5, rotation);

            SetupFileParser local = new SetupFileParser(DataFile("site_moved.json"));
            Assert.False(local.IsGlobalCoordinates);
            // This site has no global coordinates, and the call reports false.
            Assert.False(local.GetGlobalCoordinates(out latitude, out longitude, out metres, out rotation));
        }

        [Fact]
        public void ElevationModeSetIsWrittenAndReadBack()
        {
            string file = TempFile("site.json");
            SetupFileParser site = new SetupFileParser(DataFile("site.json"));
            Assert.Equal(elevationCorrection.NoElevation, site.ElevationCorrectionMode);
            site.ElevationCorrectionMode = elevationCorrection.BrisaFen;
            // The change is written to a new temporary file, which the parser below reads back.
            Assert.True(site.writeSetup(file));

            SetupFileParser reread = new SetupFileParser(file);
            Assert.Equal(elevationCorrection.BrisaFen, reread.ElevationCorrectionMode);
            // The written file keeps all six beacons and rover 200.
            Assert.Equal(6, reread.GetBeacons().Length);
            Assert.Equal(200, reread.GetRovers()[0].Identifier);

            SetupFileParser empty = new SetupFileParser();
            empty.ElevationCorrectionMode = elevationCorrection.LargeRoom;
            // Without a loaded site the mode does not change and reads NoElevation.
            Assert.Equal(elevationCorrection.NoElevation, empty.ElevationCorrectionMode);
            Assert.False(empty.writeSetup(file));
            // A ranges file is not a site file, so reading it fails.
            Assert.False(empty.readSetup(DataFile("ranges.txt")));
            // A beacon can still be added, and its last argument becomes DelayMetres.
            Assert.True(empty.addBeacon(7, 1.0, 2.0, 3.0, 0.25));
            Assert.Equal(0.25, empty.GetBeacons()[0].DelayMetres);
        }
    }
}
