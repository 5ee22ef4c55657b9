/*
 * Opens the main window through FormHelper's NewForm and checks how it first appears: both grids
 * and the delay options group are visible, delay calculation mode is selected, the elevation
 * choice has the expected label, and the recalculate button is disabled.
 */
using System.Windows.Forms;
using Xunit;
using static AntennaDelayCal.Tests.FormHelper;

namespace AntennaDelayCal.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowOpensWithTablesModesAndOptions()
        {
            // The using block disposes the form once the checks are done, so the window does not
            // outlive the test.
            using (var form = NewForm())
            {
                Assert.True(form.Visible);
                Assert.NotNull(form.Icon);
                Assert.True(Get<DataGridView>(form, "BeaconLocationsGrid").Visible);
                Assert.True(Get<DataGridView>(form, "RangesDataTable").Visible);
                Assert.True(Get<RadioButton>(form, "DelayCalcMode").Checked);
                Assert.True(Get<GroupBox>(form, "delayOptionsGroup").Visible);
                Assert.Equal("BrisaFen", Get<RadioButton>(form, "ElevationAsta").Text);
                Assert.False(Get<Button>(form, "RecalcButton").Enabled);
            }
        }
    }
}
