/*
 * xUnit tests that drive the main form through FormHelper calls, which reach its controls, fields
 * and handlers by name, using the diag.json data file. LoadResults selects diagnostic mode and
 * queues the file-dialog answer before it calls the load handler, so each test starts with that
 * file loaded. One test saves the results in both formats and checks that each reloads to the same
 * table. The others check that an extra ping record merges into an existing measurement, and what
 * the CIR dialog shows.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Xunit;
using static AntennaDelayCal.Tests.FormHelper;
using MainForm = AntennaDelayCal.AntennaDelayCal;

namespace AntennaDelayCal.Tests
{
    // diag.json: beacon 1 pinged beacons 2 to 6, 1000 pings each, and read their CIR
    public class DiagnosticTests
    {
        static MainForm LoadResults(string file)
        {
            MainForm form = NewForm();
            Get<RadioButton>(form, "diagModeSelect").Checked = true;
            // The answer is queued before the handler runs, because the handler opens the file
            // dialog that consumes it.
            AnswerFileDialog(file);
            Call(form, "loadDiagFileButton_Click", form, EventArgs.Empty);
            return form;
        }

        static string[][] Rows(MainForm form)
        {
            // Each row becomes an array of cell strings, so whole tables can be compared after a
            // reload.
            return Get<DataGridView>(form, "RangesDataTable").Rows.Cast<DataGridViewRow>()
                .Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => c.Value.ToString()).ToArray()).ToArray();
        }

        [Fact]
        public void ResultsSavedAsRldAndAsJsonReloadToTheSameTables()
        {
            string rld = TempFile("diag.rld");
            string json = TempFile("diag.json");
            string[][] loaded;
            using (MainForm form = LoadResults(DataFile("diag.json")))
            {
                loaded = Rows(form);
                // The first row is beacon 1 to beacon 2 at 20.924 m. There are five rows, one for
                // each pinged beacon, and six beacons.
                Assert.Equal(new[] { "1", "2", "20.924" }, loaded[0].Take(3));
                Assert.Equal(5, loaded.Length);
                Assert.Equal(6, Get<DataGridView>(form, "BeaconLocationsGrid").Rows.Count);
                Assert.True(Get<Button>(form, "viewCIRButton").Enabled);
                // Each save gets its own dialog answer. The file name decides the format, and the
                // .rld file is checked below as a zip holding one diag.json entry.
                AnswerFileDialog(rld);
                Call(form, "saveDiagFileButton_Click", form, EventArgs.Empty);
                AnswerFileDialog(json);
                Call(form, "saveDiagFileButton_Click", form, EventArgs.Empty);
            }
            using (ZipArchive archive = ZipFile.OpenRead(rld))
            {
                Assert.Equal(new[] { "diag.json" }, archive.Entries.Select(e => e.Name));
            }
            // Both saved files must reload to the same rows, the same CIR length for the fifth
            // result and the same diagnostic beacon ID.
            foreach (string saved in new[] { rld, json })
            {
                using (MainForm form = LoadResults(saved))
                {
                    Assert.Equal(loaded, Rows(form));
                    Assert.Equal(100, Get<List<CIRResult>>(form, "CIRResults")[4].samples.Length);
                    Assert.Equal(1u, Get<uint>(form, "diagnosticBeaconID"));
                }
            }
        }

        [Fact]
        public void PingsToEachBeaconAreAveragedIntoOneRange()
        {
            using (MainForm form = LoadResults(DataFile("diag.json")))
            {
                List<remoteRangeResultStruct> pings = Get<List<remoteRangeResultStruct>>(form, "diagnosticPings");
                // An extra record for 1 to 2 is added. measurments is cleared so that
                // createMeasurmentsFromPings rebuilds it from the pings alone.
                pings.Add(new remoteRangeResultStruct { from = 1, to = 2, count = 4, range = 21.9245f });
                Set(form, "measurments", new List<measurment>());
                Call(form, "createMeasurmentsFromPings");
                // Beacon FID 2 sits at index 1 and beacon 1 at index 0. The extra record must
                // merge into that measurement, leaving five in total.
                measurment toBeacon2 = Get<List<measurment>>(form, "measurments").Single(m => m.index2 == 1);
                Assert.Equal(0, toBeacon2.index1);
                Assert.Equal(1000u, toBeacon2.count);
                Assert.Equal(20.9285, toBeacon2.Measured, 4);
                Assert.Equal(5, Get<List<measurment>>(form, "measurments").Count);
            }
        }

        [Fact]
        public void ViewCirShowsTheSelectedBeaconsResponseAndItsPings()
        {
            using (MainForm form = LoadResults(DataFile("diag.json")))
            {
                DataGridView table = Get<DataGridView>(form, "RangesDataTable");
                // Row 3 is beacon 5, since the rows run over beacons 2 to 6 in order.
                table.CurrentCell = table.Rows[3].Cells[0];
                string summary = null;
                Image chart = null;
                // The callback reads the label and image while the modal dialog is open, then
                // closes it so the handler call returns.
                AnswerDialog(dialog =>
                {
                    summary = Get<Label>(dialog, "pingSummary").Text;
                    chart = Get<PictureBox>(dialog, "chartBox").Image;
                    dialog.Close();
                });
                Call(form, "viewCIRButton_Click", form, EventArgs.Empty);
                Assert.Equal("Beacon 5: 990 of 1000 pings returned, mean range 9.705 m", summary);
                Assert.NotNull(chart);
            }
        }
    }
}
