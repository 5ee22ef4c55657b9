/*
 * Tests beacon surveying. Each test that uses the form loads a site file in which two beacons are
 * unticked, selects survey mode, and drops a range file. It then runs the survey button handler
 * and compares the beacon positions against the reference positions from SiteAndRangesTests. The
 * last test skips the form and calls the private static constrained-position functions directly by
 * reflection. It places a rotated square whose expected positions are worked out by hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static AntennaDelayCal.Tests.FormHelper;
using MainForm = AntennaDelayCal.AntennaDelayCal;

namespace AntennaDelayCal.Tests
{
    // site_survey.json: beacons 5 and 6 unticked and away from the positions the ranges were made with
    public class SurveyTests
    {
        /// <summary>
        /// Indexed by beacon ID minus one, so beacon 5 is TruePositions[4].
        /// </summary>
        static readonly double[][] TruePositions = SiteAndRangesTests.TruePositions;

        /// <summary>
        /// Each test gets its own form from here, so changes such as unticking every measurement
        /// stay inside one test.
        /// </summary>
        static MainForm SurveySite()
        {
            MainForm form = LoadSite("site_survey.json");
            Set(form, "ElModeToUse", elevationCorrectionType.Off);  // left by the last calculation, as the ranges were made
            Get<RadioButton>(form, "beaconSurveyMode").Checked = true;
            Drop(form, "Measurments_DragDrop", DataFile("ranges.txt"));
            return form;
        }

        [Fact]
        public void SurveyOfAllUnusedBeaconsFindsTheirPositions()
        {
            using (MainForm form = SurveySite())
            {
                // The ID selector holds only the two unticked beacons, as uint values. With two
                // beacons, the two-beacon survey is enabled and the three-beacon one is not.
                Assert.Equal(new object[] { 5u, 6u }, Get<ComboBox>(form, "beaconSurveyIDSelect").Items.Cast<object>());
                Assert.True(Get<RadioButton>(form, "survey2Radio").Enabled);
                Assert.False(Get<RadioButton>(form, "survey3Radio").Enabled);
                Get<RadioButton>(form, "BeaconSurvey3dMode").Checked = true;
                Call(form, "beaconSurveyCalc_Click", form, EventArgs.Empty);
                // All six beacons are compared exactly. Beacons 1 to 4 must keep their positions,
                // and 5 and 6 must land on the reference ones. Beacon 5's delay is then checked
                // against the reference delay at index 4.
                for (uint i = 1; i <= 6; i++)
                {
                    Assert.Equal(TruePositions[i - 1], new[] { Beacon(form, i).XPos, Beacon(form, i).YPos, Beacon(form, i).ZPos });
                }
                Assert.Equal(SiteAndRangesTests.TrueDelays[4], Beacon(form, 5).delay);
            }
        }

        [Fact]
        public void TwoBeaconSurveyKeepsThePairAtItsKnownDistance()
        {
            using (MainForm form = SurveySite())
            {
                Get<RadioButton>(form, "survey2Radio").Checked = true;
                Get<RadioButton>(form, "BeaconSurvey3dMode").Checked = true;
                // 18.14 is the pair's 3D distance. After the survey it must hold to 4 decimals,
                // while each coordinate only needs to match to 2.
                Get<NumericUpDown>(form, "survey2Distance12").Value = 18.14m;
                // Set up before the click, and the returned function is read afterwards to get the
                // text of the message shown during the survey.
                Func<string> message = AnswerMessageBox();
                Call(form, "beaconSurveyCalc_Click", form, EventArgs.Empty);
                Assert.Contains("3D distance is ", message());
                Assert.Equal(18.14, Beacon(form, 5).distanceToBeacon(Beacon(form, 6)), 4);
                for (uint i = 5; i <= 6; i++)
                {
                    Assert.Equal(TruePositions[i - 1][0], Beacon(form, i).XPos, 2);
                    Assert.Equal(TruePositions[i - 1][1], Beacon(form, i).YPos, 2);
                    Assert.Equal(TruePositions[i - 1][2], Beacon(form, i).ZPos, 2);
                }
            }
        }

        // 2D keeps the heights: the pair's are set right, well away from the used beacons' heights
        [Fact]
        public void TwoDPairSurveyPlacesThePairWhenHeightsDiffer()
        {
            using (MainForm form = SurveySite())
            {
                Beacon(form, 5).ZPos = TruePositions[4][2];
                Beacon(form, 6).ZPos = TruePositions[5][2];
                Get<RadioButton>(form, "survey2Radio").Checked = true;
                // 10.2 is the pair's distance in the plane. Only X and Y are checked, since 2D
                // mode keeps the heights set above.
                Get<NumericUpDown>(form, "survey2Distance12").Value = 10.2m;
                Func<string> message = AnswerMessageBox();
                Call(form, "beaconSurveyCalc_Click", form, EventArgs.Empty);
                Assert.Contains("2D distance is ", message());
                for (uint i = 5; i <= 6; i++)
                {
                    Assert.Equal(TruePositions[i - 1][0], Beacon(form, i).XPos, 2);
                    Assert.Equal(TruePositions[i - 1][1], Beacon(form, i).YPos, 2);
                }
            }
        }

        [Fact]
        public void SurveyWithoutUsableRangesSaysSo()
        {
            using (MainForm form = SurveySite())
            {
                // With every measurement unticked, the survey has nothing to work from and must
                // report that.
                Get<List<measurment>>(form, "measurments").ForEach(m => m.useForCalculations = false);
                Func<string> message = AnswerMessageBox();
                Call(form, "beaconSurveyCalc_Click", form, EventArgs.Empty);
                Assert.Contains("Insufficent measurments avalible to calculate required values.", message());
            }
        }

        // a 10 m square, beacons 1 2 4 3 round it, placed at (1, 2) and turned; turned by 3 rad beacons 3 and 4 lie across +-pi from 2
        [Theory]
        [InlineData("calculate2DBeaconLocations", 0.5)]
        [InlineData("calculate3DBeaconLocations", 0.5)]
        [InlineData("calculate2DBeaconLocations", 3.0)]
        [InlineData("calculate3DBeaconLocations", 3.0)]
        public void ConstrainedPositionsPlaceAKnownSquare(string function, double turn)
        {
            // Each corner (x, y) is rotated by turn as (c·x − s·y, s·x + c·y). For example, a turn
            // of 0.5 gives c ≈ 0.8776 and s ≈ 0.4794, so corner (10, 0) becomes (8.776, 4.794).
            double c = Math.Cos(turn), s = Math.Sin(turn);
            double[][] corners = { new double[] { 0, 0 }, new double[] { 10, 0 }, new double[] { 0, 10 }, new double[] { 10, 10 } };
            fullSurveyData square = new fullSurveyData();
            square.beaconsInStructure = 4;
            square.beaconIndex = new[] { 0, 1, 2, 3 };
            square.beacons = corners.Select(p => new beacon { XPos = c * p[0] - s * p[1], YPos = s * p[0] + c * p[1] }).ToList();
            // The pair distances are the square's sides (10) and diagonals (√200 ≈ 14.142). Pairs
            // 1–4 and 2–3 are the diagonals because the beacons run 1, 2, 4, 3 round the square.
            square.pairDistance12 = 10;
            square.pairDistance13 = 10;
            square.pairDistance14 = (float)Math.Sqrt(200);
            square.pairDistance23 = (float)Math.Sqrt(200);
            square.pairDistance24 = 10;
            square.pairDistance34 = 10;
            // The 2D solution is X offset, Y offset and turn. The 3D one adds a Z offset of 3 and
            // two zeros before the turn.
            double[] solution = function.StartsWith("calculate2D") ? new[] { 1, 2, turn } : new[] { 1, 2, 3, 0, 0, turn };

            // args[2] starts null and is filled by the method's out parameter. Invoke writes it
            // back into the array, where it is read after the call.
            object[] args = { square, solution, null };
            // The functions are private and static, so they need NonPublic and Static binding
            // flags. Each must return true.
            Assert.True((bool)typeof(MainForm).GetMethod(function, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args));
            List<double[]> positions = (List<double[]>)args[2];

            // Expected positions are the rotated corners shifted by (1, 2). At a turn of 0.5,
            // corner (10, 0) should come out at (9.776, 6.794). Height is checked only when three
            // values are returned, and must equal the Z offset of 3.
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(1 + c * corners[i][0] - s * corners[i][1], positions[i][0], 4);
                Assert.Equal(2 + s * corners[i][0] + c * corners[i][1], positions[i][1], 4);
                if (positions[i].Length == 3)
                {
                    Assert.Equal(3, positions[i][2], 4);
                }
            }
        }
    }
}
