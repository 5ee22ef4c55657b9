/*
 * Tests the main form end to end, starting from site and ranges files dropped on its tables. The
 * tests cover loading and parsing, the delay-only, 2D and 3D calculations, the rover, the use
 * check boxes, the modes and reset, and saving results and reloading them. TruePositions and
 * TrueDelays hold the ground truth the calculated values are checked against; SerialTests uses
 * TrueDelays too. Each test builds its form with LoadSite or NewForm, calls handlers by name, and
 * reads private fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static AntennaDelayCal.Tests.FormHelper;

namespace AntennaDelayCal.Tests
{
    // the ranges files were made from these positions and delays (ranges_outdoor.txt with the large room model)
    public class SiteAndRangesTests
    {
        /// <summary>
        /// Entry i-1 belongs to beacon FID i; for example, beacon 3 is at (21,16,3).
        /// </summary>
        public static readonly double[][] TruePositions =
        {
            new double[] { 0, 0, 2 }, new double[] { 20, 1, 8 }, new double[] { 21, 16, 3 },
            new double[] { 1, 15, 10 }, new double[] { 9, -2, 5 }, new double[] { 11, 8, 20 }
        };
        /// <summary>
        /// Listed in the same FID order as TruePositions.
        /// </summary>
        public static readonly double[] TrueDelays = { 0.05, -0.03, 0.06, 0.02, -0.04, 0.03 };

        [Fact]
        public void SiteFileDroppedOnBeaconTableListsBeaconsRoverAndElevationModel()
        {
            using (var form = LoadSite("site_moved.json"))
            {
                DataGridView grid = Get<DataGridView>(form, "BeaconLocationsGrid");
                // Six beacons, then rover 250 in the last row.
                Assert.Equal(7, grid.Rows.Count);
                Assert.Equal("3", grid.Rows[2].Cells[1].Value);
                // Beacon 3's X is 21.030 in site_moved, not the true 21, and is shown with three
                // decimals.
                Assert.Equal("21.030", grid.Rows[2].Cells[2].Value);
                Assert.Equal("250", grid.Rows[6].Cells[1].Value);
                Assert.Equal("Got 6 beacons and 1 rovers", Get<Label>(form, "StatusText").Text);
                // The elevation model named in the file selects the ElevationLarge button.
                Assert.True(Get<RadioButton>(form, "ElevationLarge").Checked);
                Assert.False(Get<Label>(form, "SiteConfigNeededText").Visible);
                Assert.True(Get<Button>(form, "BeaconConnectButton").Enabled);
            }
        }

        // on a machine whose decimal mark is a comma the file's dots are still read as decimal points
        [Fact]
        public void RangesFileDroppedOnRangesTableSkipsMalformedLineAndEnablesCalculate()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The culture is set to one whose decimal mark is a comma, and the finally block
            // restores it so later tests are not affected.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Timer misreadRanges = AnswerDialog(box => box.Close());   // too few ranges to calculate with
            try
            {
                using (var form = LoadSite("site.json", "ranges.txt"))
                {
                    DataGridView table = Get<DataGridView>(form, "RangesDataTable");
                    Assert.Equal(15, table.Rows.Count);     // the "3,x,12.5,1000" line is left out
                    DataGridViewCellCollection first = table.Rows[0].Cells;
                    // The third and fourth cells still use a dot under this culture; 20.905 is the
                    // distance between TruePositions 1 and 2, sqrt(20² + 1² + 6²) = sqrt(437), and
                    // 0.020 is their difference, the sum of TrueDelays 1 and 2, 0.05 - 0.03.
                    Assert.Equal(new object[] { "1", "2", "20.925", "20.905", "0.020", "1000", true }, first.Cast<DataGridViewCell>().Select(c => c.Value).ToArray());
                    Assert.True(Get<Button>(form, "RecalcButton").Enabled);
                }
            }
            finally
            {
                // Disposed here in case no box ever appeared.
                misreadRanges.Dispose();
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void DelayOnlyCalculationRecoversTheDelaysTheRangesWereMadeWith()
        {
            using (var form = LoadSite("site.json", "ranges.txt"))
            {
                // The loaded delays are zeroed, so the results must come from the calculation.
                Get<List<beacon>>(form, "beaconLocations").ForEach(b => b.delay = 0);
                Call(form, "RecalcButton_Click", form, EventArgs.Empty);
                for (uint i = 1; i <= 6; i++)
                {
                    Assert.Equal(TrueDelays[i - 1], Beacon(form, i).delay, 3);
                }
                // The test expects a calculation to enable saving the results.
                Assert.True(Get<Button>(form, "saveButton").Enabled);
            }
        }

        [Fact]
        public void TwoDPositionCalculationWithLargeRoomModelMovesBeaconsToThePositionsUsed()
        {
            using (var form = LoadSite("site_moved.json"))
            {
                // The mode is chosen before the drop, since the drop alone is expected to run the
                // calculation.
                Get<RadioButton>(form, "calc2DNoDelay").Checked = true;
                Drop(form, "Measurments_DragDrop", DataFile("ranges_outdoor.txt"));
                for (uint i = 1; i <= 6; i++)
                {
                    // Only X and Y are checked, to three decimals.
                    Assert.Equal(TruePositions[i - 1][0], Beacon(form, i).XPos, 3);
                    Assert.Equal(TruePositions[i - 1][1], Beacon(form, i).YPos, 3);
                }
            }
        }

        // the rover (FID 250) stands where beacon 6 was and its ranges are re-checked against the fitted positions
        [Fact]
        public void PositionCalculationUpdatesTheTruthOfRoverRanges()
        {
            string ranges = TempFile("ranges.txt");
            // ",6," matches only where 6 is the second ID, which turns the five ranges from
            // beacons 1 to 5 to beacon 6 into ranges to 250.
            File.WriteAllLines(ranges, File.ReadAllLines(DataFile("ranges_outdoor.txt")).Select(l => l.Replace(",6,", ",250,")));
            using (var form = LoadSite("site_moved.json"))
            {
                // Makes the last beacon, FID 6, into rover 250 at the same position.
                Call(form, "makeRover_Click", form, EventArgs.Empty);
                Get<RadioButton>(form, "calc2DNoDelay").Checked = true;
                Drop(form, "Measurments_DragDrop", ranges);
                List<beacon> beacons = Get<List<beacon>>(form, "beaconLocations");
                Assert.Equal(5, Get<List<measurment>>(form, "measurments").Count(m => beacons[m.index2].FID == 250));
                // index1 and index2 are list indexes, not FIDs; each range's Truth must equal the
                // fitted distance to 9 decimals.
                Assert.All(Get<List<measurment>>(form, "measurments"), m => Assert.Equal(beacons[m.index1].distanceToBeacon(beacons[m.index2]), m.Truth, 9));
            }
        }

        [Fact]
        public void ThreeDPositionCalculationWithLargeRoomModelGivesTheTrueDistances()
        {
            using (var form = LoadSite("site_moved.json"))
            {
                Get<RadioButton>(form, "calc3DNoDelay").Checked = true;
                Drop(form, "Measurments_DragDrop", DataFile("ranges_outdoor.txt"));
                // the solution may turn about the line from beacon 1 to beacon 2, so its distances are compared
                for (uint i = 1; i <= 6; i++)
                {
                    for (uint j = i + 1; j <= 6; j++)
                    {
                        double trueDistance = Math.Sqrt(Enumerable.Range(0, 3).Sum(k => Math.Pow(TruePositions[i - 1][k] - TruePositions[j - 1][k], 2)));
                        // Each fitted distance must lie within 0.002 of the true one.
                        Assert.InRange(Beacon(form, i).distanceToBeacon(Beacon(form, j)) - trueDistance, -0.002, 0.002);
                    }
                }
            }
        }

        [Fact]
        public void TooFewRangesGivesTheInsufficientRangesMessage()
        {
            using (var form = LoadSite("site.json", "ranges.txt"))
            {
                Get<RadioButton>(form, "calc3D").Checked = true;    // 6 beacons need 20 ranges, there are 15
                Func<string> message = AnswerMessageBox();
                Call(form, "RecalcButton_Click", form, EventArgs.Empty);
                Assert.Contains("Insufficent ranges to calculate 3D antenna delays and locations. Minimum of 20", message());
            }
        }

        [Fact]
        public void AddBeaconAndLastBeaconIsRover()
        {
            using (var form = LoadSite("site_survey.json"))
            {
                // Adding a beacon to the six in site_survey gives 7 rows, with FID 7 at X 0.
                Call(form, "addBeaconButton_Click", form, EventArgs.Empty);
                Assert.Equal(7, Get<DataGridView>(form, "BeaconLocationsGrid").Rows.Count);
                Assert.Equal(0.0, Beacon(form, 7).XPos);
            }
            using (var form = LoadSite("site.json"))
            {
                Call(form, "makeRover_Click", form, EventArgs.Empty);
                List<beacon> beacons = Get<List<beacon>>(form, "beaconLocations");
                Assert.Equal(new uint[] { 1, 2, 3, 4, 5, 250 }, beacons.Select(b => b.FID));
                // The rover keeps beacon 6's position, TruePositions entry 6.
                Assert.Equal(new[] { 11.0, 8.0, 20.0 }, new[] { beacons[5].XPos, beacons[5].YPos, beacons[5].ZPos });
            }
        }

        [Fact]
        public void UseBoxesAndHeaderDoubleClicksTickBeaconsAndRanges()
        {
            using (var form = LoadSite("site.json", "ranges.txt"))
            {
                List<beacon> beacons = Get<List<beacon>>(form, "beaconLocations");
                List<measurment> ranges = Get<List<measurment>>(form, "measurments");
                // Column 0 of row 1 is the use box of the second beacon; after it is unticked, the
                // survey ID list holds only FID 2.
                Call(form, "BeaconLocationsGrid_CellContentClick", form, new DataGridViewCellEventArgs(0, 1));
                Assert.False(beacons[1].used);
                Assert.Equal(new object[] { 2u }, Get<ComboBox>(form, "beaconSurveyIDSelect").Items.Cast<object>());
                // A double-click on the header of column 0: beacon 2 is already unticked, so a
                // row-by-row toggle would tick it again, yet the test expects every beacon
                // unticked.
                Call(form, "BeaconLocationsGrid_ColumnHeaderMouseDoubleClick", form, new DataGridViewCellMouseEventArgs(0, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0)));
                Assert.All(beacons, b => Assert.False(b.used));

                // Column 6 is the ranges table's use box; the same single untick followed by a
                // header double-click must leave every range unticked.
                Call(form, "RangesDataTable_CellContentClick", form, new DataGridViewCellEventArgs(6, 2));
                Assert.False(ranges[2].useForCalculations);
                Assert.Equal(false, Get<DataGridView>(form, "RangesDataTable").Rows[2].Cells[6].Value);
                Call(form, "RangesDataTable_ColumnHeaderMouseDoubleClick", form, new DataGridViewCellMouseEventArgs(6, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0)));
                Assert.All(ranges, m => Assert.False(m.useForCalculations));
            }
        }

        [Fact]
        public void ModesShowTheirOptionsAndResetClearsTheData()
        {
            using (var form = LoadSite("site.json", "ranges.txt"))
            {
                Get<RadioButton>(form, "beaconSurveyMode").Checked = true;
                Assert.True(Get<GroupBox>(form, "beaconSurveyGroup").Visible);
                Assert.False(Get<GroupBox>(form, "delayOptionsGroup").Visible);
                // The warning threshold is 20 in survey mode and 0.2 in delay calculation mode.
                Assert.Equal(20f, Get<float>(form, "rangeMismatchWarningThreshold"));
                Get<RadioButton>(form, "diagModeSelect").Checked = true;
                Assert.True(Get<GroupBox>(form, "diagOptionsGroup").Visible);
                Get<RadioButton>(form, "beaconStatusMode").Checked = true;
                Assert.True(Get<GroupBox>(form, "BeaconStatusPanel").Visible);
                Assert.False(Get<DataGridView>(form, "RangesDataTable").Visible);
                Get<RadioButton>(form, "DelayCalcMode").Checked = true;
                Assert.True(Get<GroupBox>(form, "delayOptionsGroup").Visible);
                Assert.Equal(0.2f, Get<float>(form, "rangeMismatchWarningThreshold"));

                Call(form, "resetButton_Click", form, EventArgs.Empty);
                // Reset empties both tables, shows the label asking for a site and disables the
                // connect button.
                Assert.Equal(0, Get<DataGridView>(form, "BeaconLocationsGrid").Rows.Count);
                Assert.Equal(0, Get<DataGridView>(form, "RangesDataTable").Rows.Count);
                Assert.True(Get<Label>(form, "SiteConfigNeededText").Visible);
                Assert.False(Get<Button>(form, "BeaconConnectButton").Enabled);
            }
        }

        [Fact]
        public void SavedResultsAndRangesReloadAsSiteAndRangesFiles()
        {
            string csv = TempFile("results.csv");
            string json = TempFile("results.json");
            string rangesFile = TempFile("ranges.txt");
            using (var form = LoadSite("site.json", "ranges.txt"))
            {
                // Adds FID 250 with delay 0.123 to the site details, which then hold 7 beacons.
                Call(form, "moveBeacon", 250u, 0.0, 0.0, 0.0, 0.123, 200u);
                AnswerFileDialog(csv);
                Call(form, "saveButton_Click", form, EventArgs.Empty);
                // The first JSON save is cancelled through its dialog.
                AnswerDialog(dialog => ((Button)Find(dialog, c => c is Button && c.Text == "Cancel")).PerformClick());
                Call(form, "saveJSONButton_Click", form, EventArgs.Empty);
                // a cancelled save leaves the site as it was, rover included, for the next save
                Assert.Equal(7, Get<SetupFile.SetupFileParser>(form, "fullSiteDetails").GetBeacons().Length);
                AnswerFileDialog(json);
                Call(form, "saveJSONButton_Click", form, EventArgs.Empty);
                AnswerFileDialog(rangesFile);
                Call(form, "saveMeasureButton_Click", form, EventArgs.Empty);
            }
            string[] csvLines = File.ReadAllLines(csv);
            Assert.Equal("UID,X,Y,Z,Delay", csvLines[0]);
            Assert.Equal("3,21.000,16.000,3.000,0.060", csvLines[3]);
            // A header line plus seven rows; row 3 is beacon 3, with its position and TrueDelays
            // entry to three decimals.
            Assert.Equal(8, csvLines.Length);

            using (var form = NewForm())
            {
                Drop(form, "beaconGroupBox_DragDrop", json);
                Drop(form, "Measurments_DragDrop", rangesFile);
                // The reloaded JSON and ranges give back all seven FIDs, the true delays plus
                // 0.123, and the 15 ranges.
                Assert.Equal(new uint[] { 1, 2, 3, 4, 5, 6, 250 }, Get<List<beacon>>(form, "beaconLocations").Select(b => b.FID));
                Assert.Equal(TrueDelays.Concat(new[] { 0.123 }), Get<List<beacon>>(form, "beaconLocations").Select(b => b.delay));
                Assert.Equal(15, Get<List<measurment>>(form, "measurments").Count);
            }
        }

        // the table holds one rover (FID 250): a site with two is not saved with its second rover as a beacon
        [Fact]
        public void SiteWithMoreRoversThanTheTableHoldsIsNotSavedAsJson()
        {
            string site = TempFile("site.json");
            // Adds a second rover, 201, in front of the site's existing rover.
            File.WriteAllText(site, File.ReadAllText(DataFile("site.json")).Replace("\"Rovers\": [", "\"Rovers\": [ { \"Identifier\": 201 },"));
            using (var form = NewForm())
            {
                Drop(form, "beaconGroupBox_DragDrop", site);
                bool saveDialogShown = false;
                Timer saveDialog = null;
                string message = null;
                // The first answer reads and closes the message box, then queues an answer that
                // cancels any save dialog and records that one was shown.
                AnswerDialog(box =>
                {
                    message = MessageText(box);
                    box.Close();
                    saveDialog = AnswerDialog(dialog => { saveDialogShown = true; ((Button)Find(dialog, c => c is Button && c.Text == "Cancel")).PerformClick(); });
                });
                Call(form, "saveJSONButton_Click", form, EventArgs.Empty);
                saveDialog.Dispose();
                Assert.Contains("please add all rovers", message);
                Assert.False(saveDialogShown);
            }
        }

        [Fact]
        public void SiteWithoutRoversSavesAsJsonAndReloads()
        {
            string site = TempFile("site.json");
            // Drops every line containing "Rovers", which gives a site with no rovers.
            File.WriteAllLines(site, File.ReadAllLines(DataFile("site_survey.json")).Where(l => !l.Contains("Rovers")));
            string json = TempFile("results.json");
            using (var form = NewForm())
            {
                Drop(form, "beaconGroupBox_DragDrop", site);
                // The last beacon is made the rover before saving, yet the reload below expects
                // FIDs 1 to 6.
                Call(form, "makeRover_Click", form, EventArgs.Empty);
                AnswerFileDialog(json);
                Call(form, "saveJSONButton_Click", form, EventArgs.Empty);
            }
            using (var form = NewForm())
            {
                Drop(form, "beaconGroupBox_DragDrop", json);
                Assert.Equal(new uint[] { 1, 2, 3, 4, 5, 6 }, Get<List<beacon>>(form, "beaconLocations").Select(b => b.FID));
                // Beacons 5 and 6 reload with X values 9.8 and 12.0.
                Assert.Equal(new[] { 9.8, 12.0 }, new[] { Beacon(form, 5).XPos, Beacon(form, 6).XPos });
            }
        }
    }
}
