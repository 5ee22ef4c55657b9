/*
 * Drives two of the main form's windows through the FormHelper reflection calls: the beacon edit
 * dialog that opens on a double-click in the beacon grid, and the DOP map plot. Each modal window
 * gets its answer queued before the handler that opens it is called, because that call returns
 * only after the window closes. The edit test checks that OK carries the dialog's values into the
 * grid, the beacon list and the site details, and that Cancel leaves the beacon unchanged. The
 * plot test checks the HDOP map over a square of four beacons, the invalid result for two beacons,
 * and the form's refusal to plot with none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static AntennaDelayCal.Tests.FormHelper;

namespace AntennaDelayCal.Tests
{
    public class DialogTests
    {
        [Fact]
        public void DoubleClickedBeaconIsEditedOnOkAndKeptOnCancel()
        {
            using (var form = LoadSite("site.json"))
            {
                DataGridView grid = Get<DataGridView>(form, "BeaconLocationsGrid");
                // Row 2 is the third beacon, FID 3, as asserted below; the current cell and the
                // event arguments both point at it.
                grid.CurrentCell = grid.Rows[2].Cells[1];
                BeaconPosDlg shown = null;
                AnswerDialog(dialog =>
                {
                    shown = (BeaconPosDlg)dialog;
                    // The dialog opens with beacon 3's stored position, which matches its entry in
                    // TruePositions.
                    Assert.Equal(new[] { 21.0, 16.0, 3.0 }, new[] { shown.xVal, shown.yVal, shown.zVal });
                    shown.xVal = 21.5;
                    shown.delay = 0.071;
                    shown.UID = 333;
                    ((Button)Find(dialog, c => c.Text == "OK")).PerformClick();
                });
                Call(form, "BeaconLocationsGrid_CellDoubleClick", form, new DataGridViewCellEventArgs(1, 2));
                Assert.Equal(3u, shown.FID);
                Assert.Equal(333u, Beacon(form, 3).UniqID);
                // The new X appears in the row's third cell with three decimals, so 21.5 reads
                // "21.500".
                Assert.Equal("21.500", grid.Rows[2].Cells[2].Value);
                Assert.Equal(0.071, Get<SetupFile.SetupFileParser>(form, "fullSiteDetails").GetBeacons()[2].DelayMetres);
                Assert.True(Get<Button>(form, "saveJSONButton").Enabled);

                // Cancel after changing X to 99 must leave XPos at 21.5 from the OK edit above.
                AnswerDialog(dialog =>
                {
                    ((BeaconPosDlg)dialog).xVal = 99;
                    ((Button)Find(dialog, c => c.Text == "Cancel")).PerformClick();
                });
                Call(form, "BeaconLocationsGrid_CellDoubleClick", form, new DataGridViewCellEventArgs(1, 2));
                Assert.Equal(21.5, Beacon(form, 3).XPos);
            }
        }

        [Fact]
        public void BeaconPlotShowsLowHdopInsideTheBeaconSquare()
        {
            List<beacon> square = new List<beacon>();
            for (uint i = 0; i < 4; i++)
            {
                // i = 0 to 3 gives corners (0,0), (20,0), (0,20) and (20,20) at height 3, with
                // FIDs 1 to 4.
                square.Add(new beacon { FID = i + 1, XPos = 20 * (i % 2), YPos = 20 * (i / 2), ZPos = 3, used = true });
            }
            using (dopDisplay plot = new dopDisplay(square))
            {
                // If indices 0 to 99 cover the 30 m, a step is 0.3 m: index 50 is 10 m, the
                // square's centre; index 2 is -4.4 m, outside a corner; index 97 is 24.1 m, past a
                // side at 20 m.
                double[,] hdop = Get<double[,]>(plot, "hdop");
                // the map spans 30 m, from -5 to 25 in x and y
                double centre = hdop[50, 50], corner = hdop[2, 2], side = hdop[50, 97];
                Assert.True(centre < corner && centre < side, centre + " " + corner + " " + side);
                Assert.Equal(centre, Enumerable.Range(0, 100).Min(i => hdop[i, i]), 2);
                Assert.NotNull(Get<PictureBox>(plot, "plotBox").Image);
            }
            // two beacons fix no position: every DOP is the invalid flag
            DOPCalculator pair = new DOPCalculator();
            // Beacons 1 and 2, at (0,0) and (20,0), are queried at the point (10,10).
            pair.setBeacons(square.GetRange(0, 2));
            DOPCalculator.DOPValues dop = pair.DOPCalculate(10, 10);
            Assert.Equal(new double[] { DOPCalculator.invalidFlag, DOPCalculator.invalidFlag, DOPCalculator.invalidFlag }, new[] { dop.GDOP, dop.HDOP, dop.VDOP });
            using (var form = LoadSite("site.json"))
            {
                // Reset empties the beacon list, so the plot handler has no beacons; the answer to
                // its message box is queued before the click.
                Call(form, "resetButton_Click", form, EventArgs.Empty);
                Func<string> message = AnswerMessageBox();
                Call(form, "plotBeacons_Click", form, EventArgs.Empty);
                Assert.Contains("Please set at least 3 beacons before attempting to plot", message());
            }
        }
    }
}
