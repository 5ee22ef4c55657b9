/*
 * Lets the user load a site's beacons and range measurements, then solves beacon positions and
 * antenna delays by least squares with MPFit. beaconLocations is rebuilt from the setup-file
 * parser in fullSiteDetails. Ranges from serial replies, diagnostic pings or a CSV file go through
 * addMeasurment, which averages repeated beacon pairs weighted by their counts.
 * calculateLocationAndDelays packs every beacon into four solver parameters (x, y, z, delay) and
 * sets the static fields that the static residual callbacks read during Solve. It then writes the
 * fitted values back and redraws both tables, which rewrites the parser's beacons. UI changes go
 * through BeginInvoke when the caller is not on the control's thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MPFitLib;
using SetupFile;

namespace AntennaDelayCal
{
    public partial class AntennaDelayCal : Form
    {
        /// <summary>
        /// The position in this list is what measurment.index1 and index2 hold. FID is a separate
        /// number: updateBeaconListFromFullSite numbers file beacons 1..n in file order and appends
        /// any rover last with FID 250.
        /// </summary>
        private List<beacon> beaconLocations = new List<beacon>();
        /// <summary>
        /// One entry per beacon pair, keyed by the FIDs found at its two indexes. Measured is the
        /// count-weighted mean of every range added for that pair.
        /// </summary>
        private List<measurment> measurments = new List<measurment>();
        /// <summary>
        /// Passed to the solver as its private data. Its Count sets how many residuals
        /// FitMeasureDelayPos must fill.
        /// </summary>
        private List<measurment> measurmentsToUse = new List<measurment>();
        /// <summary>
        /// Replaced wholesale when a site file is read. updateBeaconTable writes the current beacon
        /// list back into it.
        /// </summary>
        private SetupFileParser fullSiteDetails = new SetupFileParser();
        private BeaconComms.BeaconDebugComs BeaconComs = new BeaconComms.BeaconDebugComs();
        private string[] basicCOMPorts = new string[0];

        // antenna delays of the connected unit: channel 4 and 7, PRF 16 and 64 MHz
        private float[] delays = new float[4];
        /// <summary>
        /// Parallel to delays. updateDelayDisplay clears each flag when it writes the matching
        /// value to its control.
        /// </summary>
        private bool[] delaysChanged = new bool[4];
        private int siteID = -1;
        private string Firmware = "";

        /// <summary>
        /// An absolute range error above this colours a row yellow and stops that pair being used
        /// for calculations.
        /// </summary>
        private float rangeMismatchWarningThreshold = 0.2f;
        /// <summary>
        /// An absolute range error above this colours the row red instead of yellow.
        /// </summary>
        private float rangeMismatchErrorThreshold = 0.5f;

        private surveyMode surveType = surveyMode.AllSingle;
        private uint[] beaconSurveyTarget = new uint[4];

        // site diagnostics
        private List<remoteRangeResultStruct> diagnosticPings = new List<remoteRangeResultStruct>();
        private List<CIRResult> CIRResults = new List<CIRResult>();
        /// <summary>
        /// FIDs (not list indexes) for the four survey beacon pickers.
        /// </summary>
        private int diagnosticPingsToAverage = 1000;   // pings asked of each beacon, more than 800 so that the ranges are used
        private uint diagnosticBeaconID;

        // used by the static fit functions
        private static double roverWeight = 1.0;
        /// <summary>
        /// The residual callbacks are static, so the elevation mode and rover weight are copied
        /// here before each Solve.
        /// </summary>
        private static elevationCorrectionType ElModeToUse = elevationCorrectionType.Off;
        /// <summary>
        /// b1x, b1y and bearingB1toB2 describe the line from beacon 0 through beacon 1's starting
        /// position. They are set in calculateLocationAndDelays and read by getB2XValue.
        /// </summary>
        private static double b1x;
        private static double b1y;
        private static double bearingB1toB2;

        public AntennaDelayCal()
        {
            InitializeComponent();
            // Calls the port refresh handler directly so the port list is filled when the form
            // opens.
            PortRefreshButton_Click_1(this, EventArgs.Empty);
        }

        /// <summary>
        /// Waits up to 1000 for a reply of type 82 and accepts it only when it is exactly 8 bytes.
        /// Byte 0 is the sender and byte 1 the target. Bytes 2-3 hold the count as Int16 and bytes
        /// 4-7 the range as a float, read in the machine's byte order. On false, result stays all
        /// zeros.
        /// </summary>
        private bool checkSerialForData(out remoteRangeResultStruct result)
        {
            byte[] bytes;
            result = new remoteRangeResultStruct();    // equivalent to memset 0

            if (BeaconComs.getBeaconReply(82, out bytes, 1000) && 
                            bytes.Length == 8)
            {
                result.from = bytes[0];
                result.to = bytes[1];
                result.count = BitConverter.ToInt16(bytes, 2);
                result.range = BitConverter.ToSingle(bytes, 4);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Linear search by FID. Returns null when no beacon has that FID.
        /// </summary>
        private beacon GetBeacon(uint FID)
        {
            foreach (beacon b in beaconLocations)
            {
                if (b.FID == FID)
                {
                    return b;
                }
            }
            return null;
        }
        /// <summary>
        /// An index at or past the end gives FID 0 instead of throwing.
        /// </summary>
        private uint GetBeaconIDFromIndex(int index)
        {
            if (index < beaconLocations.Count)
            {
                return beaconLocations[index].FID;
            }
            return 0;
        }
        /// <summary>
        /// Returns Count, not -1, when the FID is unknown. Callers must test index &lt; Count
        /// before indexing, as readMeasurmentFile does.
        /// </summary>
        private int GetBeaconIndex(uint FID)
        {
            int index = 0;
            foreach (beacon b in beaconLocations)
            {
                if (b.FID == FID)
                {
                    return index;
                }
                index++;
            }
            return beaconLocations.Count;
        }

        /// <summary>
        /// The match is directional: UID1 must be at index1 and UID2 at index2. Ordered pairs such
        /// as (1,3) and (3,1) therefore find each other only after addMeasurment has sorted the
        /// IDs.
        /// </summary>
        private measurment GetMeasurment(uint UID1, uint UID2)
        {
            foreach (measurment m in measurments)
            {
                if(beaconLocations[m.index1].FID == UID1 && beaconLocations[m.index2].FID == UID2)
                {
                    return m;
                }
            }
            return null;
        }




        /// <summary>
        /// Allowed only while no rover exists. After the rebuild the rover would be appended after
        /// all beacons, so the last entry would no longer be the new beacon. The new beacon gets
        /// FID equal to the list length, which is the same number updateBeaconListFromFullSite gave
        /// it.
        /// </summary>
        private bool addBeacon()
{
            if (GetBeacon(250) == null)
            {
                fullSiteDetails.addBeacon(beaconLocations.Count + 1, 0, 0, 0, 0);
                updateBeaconListFromFullSite();
                beaconLocations[beaconLocations.Count - 1].FID = (uint)(beaconLocations.Count);

                updateBeaconTable();
                return true;
            }
            else
            { // rover already in
                return false;  
            }
        }
        /// <summary>
        /// Adds an entry through the same parser call. The rebuilt list then ends with it, and it
        /// is relabelled as FID 250, the rover number that calculateLocationAndDelays detects by
        /// testing the last FID against 200.
        /// </summary>
        private bool addRover()
        { 
            // make a new beacon wiht FID 250.
            if (GetBeacon(250) == null) // no rover yet.
            {
                fullSiteDetails.addBeacon(0, 0, 0, 0, 0);
                updateBeaconListFromFullSite();
                beaconLocations[beaconLocations.Count - 1].FID = 250;
            

               updateBeaconTable();
                return true;
            }
            else
            { // rover already in
                return false;
            }
        }
        /// <summary>
        /// Returns false and leaves the table unchanged when no beacon has the FID.
        /// </summary>
        private bool moveBeacon(uint ID, double x, double y, double z)
        {
            beacon b = GetBeacon(ID);
            if (b != null)
            {
                b.XPos = x;
                b.YPos = y;
                b.ZPos = z;
                updateBeaconTable();
                return true;
            }
            return false;
        }

        private bool moveBeacon(uint ID, double x, double y, double z, double delay, uint UID)
        {
            beacon b = GetBeacon(ID);
            if (b != null)
            {
                b.XPos = x;
                b.YPos = y;
                b.ZPos = z;
                b.delay = delay;
                b.UniqID = UID;
                updateBeaconTable();
                return true;
            }
            return false;
        }

        /// <summary>
        /// ID must name an existing beacon, because the result of GetBeacon is used directly. The
        /// edited values are applied and JSON saving is enabled only when the dialog returns OK.
        /// </summary>
        private void changeLocation(uint ID)
        {
            beacon b = GetBeacon(ID);
            BeaconPosDlg BPD = new BeaconPosDlg();
            BPD.xVal = b.XPos;
            BPD.yVal = b.YPos;
            BPD.zVal = b.ZPos;
            BPD.delay = b.delay;
            BPD.UID = b.UniqID;
            BPD.FID = ID;


            if (BPD.ShowDialog() == DialogResult.OK)
            {
                moveBeacon(ID, BPD.xVal, BPD.yVal, BPD.zVal, BPD.delay, BPD.UID);
                saveJSONButton.Enabled = true;
            }
        }

        /// <summary>
        /// Replaces the parser and rebuilds beacons from it. Existing measurements keep their old
        /// index1/index2 positions.
        /// </summary>
        private void readBeaconJson(string file)
        {
            fullSiteDetails = new SetupFileParser(file);
            updateBeaconListFromFullSite();

        }

        /// <summary>
        /// beaconLocations is cleared and refilled only when the file has beacons. Only the first
        /// rover is used: it is placed at the origin with its file delay, although the status line
        /// reports every rover counted.
        /// </summary>
        private void updateBeaconListFromFullSite()
        {
            JSONbeacon[] jbeacons = fullSiteDetails.GetBeacons();
            int nBeacons = 0;

            if (jbeacons != null && jbeacons.Length > 0 )
            { // beacons from file.


                nBeacons = jbeacons.Length;

                beaconLocations.Clear();
                for (int i = 0; i < nBeacons; i++)
                {
                    beacon newB = new beacon();
                    newB.FID = (uint)(i + 1);
                    // The file Identifier is kept as UniqID. FID is just the 1-based position in
                    // file order.
                    newB.UniqID = (uint)jbeacons[i].Identifier;
                    newB.XPos = jbeacons[i].XMetres;
                    newB.YPos = jbeacons[i].YMetres;
                    newB.ZPos = jbeacons[i].UpMetres;
                    newB.delay = jbeacons[i].DelayMetres;
                    newB.used = jbeacons[i].IsUsedForRanging;
                    beaconLocations.Add(newB);
                }

            }

           int nRovers = 0;
            JSONRover[] jRovers = fullSiteDetails.GetRovers();
           
            if (jRovers != null && jRovers.Length > 0)
            {
                nRovers = jRovers.Length;
                beacon newR = new beacon();
                newR.FID = 250;
                newR.UniqID = (uint)jRovers[0].Identifier;
                newR.XPos = 0;
                newR.YPos = 0;
                newR.ZPos = 0;
                newR.delay = jRovers[0].DelayMetres;
                newR.used = true;
                beaconLocations.Add(newR);
            }

            if (nRovers > 0)
            {
                newStatus("Got " + nBeacons.ToString() + " beacons and " + nRovers.ToString() + " rovers");
            }
            else
            {
                newStatus("Got " + nBeacons.ToString() + " beacons");
            }

            // Elevation modes other than these four leave the radio buttons as they were.
            switch (fullSiteDetails.ElevationCorrectionMode) {

                case elevationCorrection.NoElevation:
                    ElevationOff.Checked = true;
                    break;
                case elevationCorrection.SmallRoom:
                    ElevationSmall.Checked = true;
                    break;
                case elevationCorrection.LargeRoom:
                    ElevationLarge.Checked = true;
                    break;
                case elevationCorrection.BrisaFen:
                    ElevationAsta.Checked = true;
                    break;

            }
            updateBeaconTable();
        }

        private void newStatus(string text)
        {
            if (StatusText.InvokeRequired)
            {
                StatusText.BeginInvoke((MethodInvoker)delegate () { StatusText.Text = text; });
            }
            else
            {
                StatusText.Text = text;
            }
        }

        /// <summary>
        /// A zero count is ignored. With OrderIDs the smaller FID goes first, so (5,2) and (2,5)
        /// share one entry. A pair whose FIDs are not both in beaconLocations is dropped.
        /// </summary>
        private void addMeasurment(uint id1, uint id2, double measuredDistance, uint count, bool OrderIDs = true)
        {
            if (count == 0) return;

            if (OrderIDs)
            {
                if (id2 < id1)
                {
                    uint t = id1;
                    id1 = id2;
                    id2 = t;
                }
            }

            measurment m = GetMeasurment(id1, id2);
            if (m != null)
            {
                // Count-weighted mean. Example: 2.0 over 500 pings merged with 2.2 over 500 gives
                // (1000 + 1100) / 1000 = 2.1 over 1000.
                double totalRange = m.Measured * m.count + measuredDistance * count;
                uint totalCount = m.count + count;
                if (totalCount > 0)
                {
                    m.Measured = totalRange / totalCount;
                }

                m.count = totalCount;
                // Recomputed after each merge, so a pair with fewer than 801 pings can become
                // usable once more data arrives. The error tested is whatever measurment.error
                // gives after Measured has changed.
                m.useForCalculations = (Math.Abs(m.error) < rangeMismatchWarningThreshold) && (totalCount > 800);
            }
            else
            {
                beacon b1 = GetBeacon(id1);
                beacon b2 = GetBeacon(id2);

                if (b1 != null && b2 != null)
                {
                    m = new measurment();
                    m.index1 = GetBeaconIndex(id1);
                    m.index2 = GetBeaconIndex(id2);

                    // Truth is the distance between the two beacons' current positions.
                    // calculateLocationAndDelays recomputes it after a successful fit.
                    m.Truth = b1.distanceToBeacon(b2);
                    m.Measured = measuredDistance;
                    m.count = count;
                    m.useForCalculations = (Math.Abs(m.error) < rangeMismatchWarningThreshold) && (count > 800);
                    measurments.Add(m);
                }
            }

        }

        // add a remote range reply to the ranges and mark both its beacons as measured
        private void addRangeResult(remoteRangeResultStruct result, bool OrderIDs = true)
        {
            // The reply's Int16 count is cast to uint before merging.
            addMeasurment(result.from, result.to, result.range, (uint)result.count, OrderIDs);
            foreach (beacon b in beaconLocations)
            {
                if (b.FID == result.from || b.FID == result.to)
                {
                    b.goodData = true;
                }
            }
        }

        // ranges from the diagnostic beacon to each beacon, kept in the order pinged so that the "To" column is the beacon
        private void createMeasurmentsFromPings()
        {
            foreach (remoteRangeResultStruct ping in diagnosticPings)
            {
                // OrderIDs is false, so (from,to) and (to,from) stay as separate entries.
                addRangeResult(ping, false);
            }
        }

        /// <summary>
        /// Reads lines of four comma-separated fields: FID1, FID2, range (invariant culture, so '.'
        /// decimals) and count. A header starting "UID1", lines of any other field count, and lines
        /// that fail to parse are skipped without a message.
        /// </summary>
        private void readMeasurmentFile(string file)
        {
            StreamReader filin;
            try
            {
                // FileShare.ReadWrite lets the file be read while another process still has it
                // open for writing.
                filin = new StreamReader(File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            }
            catch
            {
                MessageBox.Show("Failed to open config file " + file);
                return;
            }

            while (!filin.EndOfStream)
            {
                string[] elements = filin.ReadLine().Split(',');
                if (elements.Length == 4 && elements[0] != "UID1")
                {
                    try
                    {
                        uint id1 = uint.Parse(elements[0]);
                        uint id2 = uint.Parse(elements[1]);
                        double measurement = double.Parse(elements[2], CultureInfo.InvariantCulture);
                        uint count = uint.Parse(elements[3]);

                        addMeasurment(id1, id2, measurement, count);
                        int index = GetBeaconIndex(id1);
                        // GetBeaconIndex returns Count for an unknown FID, so this bound skips
                        // those beacons.
                        if(index >= 0 && index < beaconLocations.Count)
                        {
                            beaconLocations[index].goodData = true;
                        }
                        index = GetBeaconIndex(id2);
                        if (index >= 0 && index < beaconLocations.Count)
                        {
                            beaconLocations[index].goodData = true;
                        }
                    }
                    catch
                    {

                    }

                }
            }
            filin.Close();
            // BeginInvoke runs even on the UI thread, so the status text changes only once the
            // message loop processes it.
            StatusText.BeginInvoke((MethodInvoker)delegate () { StatusText.Text = "Got " + measurments.Count.ToString() + " measurments"; });
            updateMeasurmentsTable();

        }

        /// <summary>
        /// When called off the UI thread, the change is queued with BeginInvoke and applies later,
        /// after this method has returned. The safe* helpers below follow the same pattern.
        /// </summary>
        private void safeEnableControl(Control UIElement, bool enable)
        {
            if (UIElement.InvokeRequired)
            {

                UIElement.BeginInvoke((MethodInvoker)delegate () { UIElement.Enabled = enable; });
            }
            else
            {
                UIElement.Enabled = enable;
            }
        }

        private void safeShowControl(Control UIElement, bool show)
        {
            if (UIElement.InvokeRequired)
            {
                UIElement.BeginInvoke((MethodInvoker)delegate () { UIElement.Visible = show; });
            }
            else
            {
                UIElement.Visible = show;
            }
        }

        private void safeTextUpdate(Control UIElement, string text)
        {
            if (UIElement.InvokeRequired)
            {
                UIElement.BeginInvoke((MethodInvoker)delegate () { UIElement.Text = text; });
            }
            else
            {
                UIElement.Text = text;
            }
        }

        /// <summary>
        /// NumericUpDown throws if the value lies outside its Minimum–Maximum range. When
        /// marshalled, that happens later on the UI thread.
        /// </summary>
        private void safeValueUpdate(NumericUpDown UIElement, float newValue)
        {
            if (UIElement.InvokeRequired)
            {

                UIElement.BeginInvoke((MethodInvoker)delegate () { UIElement.Value = (decimal)newValue; });

            }
            else
            {
                UIElement.Value = (decimal)newValue;
            }
        }

        /// <summary>
        /// The delays array order is index 0: 16 MHz ch 4, 1: 64 MHz ch 4, 2: 16 MHz ch 7, 3: 64
        /// MHz ch 7. Each changed flag is cleared in the same step that writes its value, on
        /// whichever thread writes it.
        /// </summary>
        private void updateDelayDisplay()
        {
            if (Delay_16_4_Control.InvokeRequired)
            {

                Delay_16_4_Control.BeginInvoke((MethodInvoker)delegate () { Delay_16_4_Control.Value = (decimal)delays[0]; delaysChanged[0] = false; });

            }
            else
            {
                Delay_16_4_Control.Value = (decimal)delays[0];
                delaysChanged[0] = false;
            }

            if (Delay_64_4_Control.InvokeRequired)
            {

                Delay_64_4_Control.BeginInvoke((MethodInvoker)delegate () { Delay_64_4_Control.Value = (decimal)delays[1]; delaysChanged[1] = false; });

            }
            else
            {
                Delay_64_4_Control.Value = (decimal)delays[1];
                delaysChanged[1] = false;
            }

            if (Delay_16_7_Control.InvokeRequired)
            {

                Delay_16_7_Control.BeginInvoke((MethodInvoker)delegate () { Delay_16_7_Control.Value = (decimal)delays[2]; delaysChanged[2] = false; });

            }
            else
            {
                Delay_16_7_Control.Value = (decimal)delays[2];
                delaysChanged[2] = false;
            }

            if (Delay_64_7_Control.InvokeRequired)
            {

                Delay_64_7_Control.BeginInvoke((MethodInvoker)delegate () { Delay_64_7_Control.Value = (decimal)delays[3]; delaysChanged[3] = false; });

            }
            else
            {
                Delay_64_7_Control.Value = (decimal)delays[3];
                delaysChanged[3] = false;
            }


        }
       
        /// <summary>
        /// Swaps in new beacon and measurement lists rather than clearing them. measurmentsToUse
        /// and fullSiteDetails are left as they were. Connection and calculation controls are
        /// disabled until a site config is loaded again.
        /// </summary>
        private void reset()
        {
            beaconLocations = new List<beacon>();
            updateBeaconTable();
            measurments = new List<measurment>();
            updateMeasurmentsTable();
            safeEnableControl(beaconSurveyCalc, false);
            safeEnableControl(RecalcButton, false);
            safeEnableControl(saveButton, false);
            safeEnableControl(saveDiagFileButton, false);
            safeEnableControl(viewCIRButton, false);
            safeEnableControl(BeaconConnectButton, false);
            safeShowControl(SiteConfigNeededText, true);
            safeShowControl(measurementText, false);
        }

        private void allowModeChange(bool enable)
        {
            safeEnableControl(DelayCalcMode, enable);
            safeEnableControl(diagModeSelect, enable);
            safeEnableControl(activeOnly, enable);
        }
        /// <summary>
        /// Touches the grid directly, so it must run on the UI thread. updateMeasurmentsTable
        /// ensures that.
        /// </summary>
        private void redrawMeasurmentsTable()
        {
            RangesDataTable.Rows.Clear();
            foreach (measurment m in measurments)
            {
                RangesDataTable.Rows.Add(new object[] {beaconLocations[m.index1].FID.ToString(),
                    beaconLocations[m.index2].FID.ToString(),
                    m.Measured.ToString("F3", CultureInfo.InvariantCulture),
                    m.Truth.ToString("F3", CultureInfo.InvariantCulture),
                    m.error.ToString("F3", CultureInfo.InvariantCulture),
                    m.count.ToString(),
                    m.useForCalculations});
                // The red test comes first, so an error above both thresholds shows red, not
                // yellow.
                if (Math.Abs(m.error) > rangeMismatchErrorThreshold)
                {
                    RangesDataTable.Rows[RangesDataTable.Rows.Count - 1].DefaultCellStyle.BackColor = Color.Red;
                }
                else if (Math.Abs(m.error) > rangeMismatchWarningThreshold)
                {
                    RangesDataTable.Rows[RangesDataTable.Rows.Count - 1].DefaultCellStyle.BackColor = Color.Yellow;
                }
            }

            // The diagnostic file can be saved only when at least one range exists.
            safeEnableControl(saveDiagFileButton, measurments.Count > 0);

        }

        private void updateMeasurmentsTable()
        {

            if (RangesDataTable.InvokeRequired)
            {

                RangesDataTable.BeginInvoke((MethodInvoker)delegate () { redrawMeasurmentsTable(); });
            }
            else
            {
                redrawMeasurmentsTable();
            }
        }

        /// <summary>
        /// Refills the beacon grid and rebuilds the parser's beacon array from the list. The four
        /// survey pickers are refilled with the FIDs of beacons whose used flag is false, and the
        /// survey mode radios are limited to how many such candidates exist.
        /// </summary>
        private void updateBeaconTable()
        {

            if (BeaconLocationsGrid.InvokeRequired)
            {

                BeaconLocationsGrid.BeginInvoke((MethodInvoker)delegate () {
                    BeaconLocationsGrid.Rows.Clear();
                    foreach (beacon b in beaconLocations)
                    {
                        BeaconLocationsGrid.Rows.Add(new object[] { b.used, b.FID.ToString(), b.XPos.ToString("F3", CultureInfo.InvariantCulture), b.YPos.ToString("F3", CultureInfo.InvariantCulture), b.ZPos.ToString("F3", CultureInfo.InvariantCulture), b.delay.ToString("F3", CultureInfo.InvariantCulture) });
                    }
                });
            }
            else
            {
                BeaconLocationsGrid.Rows.Clear();
                foreach (beacon b in beaconLocations)
                {
                    BeaconLocationsGrid.Rows.Add(new object[] { b.used, b.FID.ToString(), b.XPos.ToString("F3", CultureInfo.InvariantCulture), b.YPos.ToString("F3", CultureInfo.InvariantCulture), b.ZPos.ToString("F3", CultureInfo.InvariantCulture), b.delay.ToString("F3", CultureInfo.InvariantCulture) });
                }
            }

            // update the fullSiteDetails
            JSONbeacon[] jbeacons = new JSONbeacon[beaconLocations.Count];
            // Selections are saved before Clear resets them, so they can be restored below.
            int survey1Index = beaconSurveyIDSelect.SelectedIndex;
            int survey2Index = beacon2SurveyIDSelect.SelectedIndex;
            int survey3Index = beaconSurveyIDSelect3.SelectedIndex;
            int survey4Index = beaconSurveyIDSelect4.SelectedIndex;

            beaconSurveyIDSelect.Items.Clear();
            beacon2SurveyIDSelect.Items.Clear();
            beaconSurveyIDSelect3.Items.Clear();
            beaconSurveyIDSelect4.Items.Clear();

            for (int i=0; i<beaconLocations.Count;i++)
            {
                jbeacons[i] = new JSONbeacon((int)(beaconLocations[i].UniqID),
                    beaconLocations[i].XPos,
                    beaconLocations[i].YPos,
                    beaconLocations[i].ZPos,
                    beaconLocations[i].delay, beaconLocations[i].used);

                // Only beacons not marked as used for ranging are offered as survey targets.
                if (!beaconLocations[i].used)
                {
                    beaconSurveyIDSelect.Items.Add(beaconLocations[i].FID);
                    beacon2SurveyIDSelect.Items.Add(beaconLocations[i].FID);
                    beaconSurveyIDSelect3.Items.Add(beaconLocations[i].FID);
                    beaconSurveyIDSelect4.Items.Add(beaconLocations[i].FID);
                }
            }
            // A saved selection is kept if it is still in range. Otherwise each picker falls back
            // to position 0, 1, 2 or 3. Example: the second picker had index 2 but now holds 2
            // items, so it falls back to 1.
            if (beaconSurveyIDSelect.Items.Count > survey1Index && survey1Index >= 0) beaconSurveyIDSelect.SelectedIndex = survey1Index;
            else if (beaconSurveyIDSelect.Items.Count > 0) beaconSurveyIDSelect.SelectedIndex = 0;
            else beaconSurveyIDSelect.SelectedIndex = -1;
            if (beacon2SurveyIDSelect.Items.Count > survey2Index && survey2Index >= 0) beacon2SurveyIDSelect.SelectedIndex = survey2Index;
            else if (beacon2SurveyIDSelect.Items.Count > 1) beacon2SurveyIDSelect.SelectedIndex = 1;
            else beacon2SurveyIDSelect.SelectedIndex = -1;
            if (beaconSurveyIDSelect3.Items.Count > survey3Index && survey3Index >= 0) beaconSurveyIDSelect3.SelectedIndex = survey3Index;
            else if (beaconSurveyIDSelect3.Items.Count > 2) beaconSurveyIDSelect3.SelectedIndex = 2;
            else beaconSurveyIDSelect3.SelectedIndex = -1;
            if (beaconSurveyIDSelect4.Items.Count > survey4Index && survey4Index >= 0) beaconSurveyIDSelect4.SelectedIndex = survey4Index;
            else if (beaconSurveyIDSelect4.Items.Count > 3) beaconSurveyIDSelect4.SelectedIndex = 3;
            else beaconSurveyIDSelect4.SelectedIndex = -1;

            // With no candidates the survey radios are disabled. With fewer candidates than the
            // checked mode needs, the largest mode that fits is checked instead.
            if (beaconSurveyIDSelect.Items.Count == 0)
            {
                safeEnableControl(SurveyAllRadio, false);
                safeEnableControl(survey2Radio, false);
                safeEnableControl(surveyOneRadio, false);
            }
            else if (beaconSurveyIDSelect.Items.Count == 1)
            {
                if (survey2Radio.Checked || survey3Radio.Checked || survey4Radio.Checked)
                {
                    if (surveyOneRadio.InvokeRequired)
                    {
                        surveyOneRadio.BeginInvoke((MethodInvoker)delegate () { surveyOneRadio.Checked = true; });
                    }
                    else
                    {
                        surveyOneRadio.Checked = true;
                    }
                }
            }
            else if (beaconSurveyIDSelect.Items.Count == 2)
            {
                if (survey3Radio.Checked || survey4Radio.Checked)
                {
                    if (survey2Radio.InvokeRequired)
                    {
                        survey2Radio.BeginInvoke((MethodInvoker)delegate () { survey2Radio.Checked = true; });
                    }
                    else
                    {
                        survey2Radio.Checked = true;
                    }
                }
            }
            else if (beaconSurveyIDSelect.Items.Count == 3)
            {
                if (survey4Radio.Checked)
                {
                    if (survey3Radio.InvokeRequired)
                    {
                        survey3Radio.BeginInvoke((MethodInvoker)delegate () { survey3Radio.Checked = true; });
                    }
                    else
                    {
                        survey3Radio.Checked = true;
                    }
                }
            }

            // surveyN is enabled only when at least N candidate beacons exist.
            if (beaconSurveyIDSelect.Items.Count > 0)
            {
                safeEnableControl(SurveyAllRadio, true);
                safeEnableControl(surveyOneRadio, true);
                safeEnableControl(survey2Radio, beaconSurveyIDSelect.Items.Count > 1);
                safeEnableControl(survey3Radio, beaconSurveyIDSelect.Items.Count > 2);
                safeEnableControl(survey4Radio, beaconSurveyIDSelect.Items.Count > 3);
            }

            // update full site details.

            lock (fullSiteDetails)
            {
                // The parser instance is locked while its beacon array is replaced.
                fullSiteDetails.SetBeacons(jbeacons);
            }
        }
        // find any point on the line that is known (B2) to calculate truth ranges
        // supposed to calcualte based on bearings from B1 to B2, and then solve equation
        //  (bearing)   y = (y2-y1)/(x2-x1)  +  y2
        // (distance)   (x-x2)^2 + (y-y2)^2 = d^2
        //
        private static double getB2XValue(double b2YValue)
        {
            // Inverse of the line through beacon 0 with slope bearingB1toB2: x = (y − b1y) / slope
            // + b1x. Example: beacon 0 at (0,0) and beacon 1 starting at (3,4) give slope 4/3, so
            // y = 8 returns x = 6. Beacon 1 thus stays on that line, and only its y varies.
            return ((b2YValue - b1y) / bearingB1toB2) + b1x;
        }

        // correct range for elevation means taking a full non-corrected range measurment and turning it into the correct planar range
        // this is what we would expect to see for the range if the anchors were in the same plane as the tag.
        private static double correctRangeForElevation(double rangeIn, double elevationDeg, elevationCorrectionType elevationMode)
        {
            // Adjusts a delay-corrected range by elevation angle. Indoor: above 80° the range
            // becomes 0. Outdoor: +0.04 between 50° and 65°, ramping from 0 at 35°, and falling to
            // −0.14 at 90°. AstaZero example: 60° gives −0.01 + 0.04·(−5)/10 = −0.03, and 90°
            // gives −0.05 + 0.30 = +0.25.
            switch (elevationMode)
            {
                case elevationCorrectionType.Off:
                    return rangeIn;

                case elevationCorrectionType.Indoor:
                    if (elevationDeg > 80)
                    {
                        // assume very close - lower range so upper bound.
                        return 0;
                    }
                    return rangeIn;

                case elevationCorrectionType.Outdoor:
                    if (elevationDeg >= 65)
                    {
                        return rangeIn + 0.04 - (0.18 * (elevationDeg - 65) / 25.0);
                    }
                    if (elevationDeg >= 50)
                    {
                        return rangeIn + 0.04;
                    }
                    if (elevationDeg >= 35)
                    {
                        return rangeIn + (0.04 * (elevationDeg - 35) / 15.0);
                    }
                    return rangeIn;

                case elevationCorrectionType.AstaZero:
                    if (elevationDeg >= 75)  // high elevations add on lots 
                    {
                        return rangeIn - 0.05 + (0.30 * (elevationDeg - 75) / 15.0);
                    }
                    if (elevationDeg >= 50)  // mid elevations have small extra added
                    {
                        return rangeIn - 0.01 + (0.04 * (elevationDeg - 65) / 10.0);
                    }
                    if (elevationDeg >= 20)
                    {
                        return rangeIn + (0.05 * (elevationDeg - 20) / 30.0);
                    }
                    // low elevations use standard calc.
                    return rangeIn;

                default:
                    return rangeIn;

            }

        }


        /// <summary>
        /// Needs at least two beacons, since beacon 1 and parameter p[4] are used. The rover weight
        /// applies only when the last beacon's FID is above 200. On success, beacons with goodData
        /// get fitted values rounded to 3 decimals, every measurement's Truth is recomputed, and
        /// the save buttons are enabled. Otherwise a message box is shown.
        /// </summary>
        private void calculateLocationAndDelays(bool fixZValues, bool fixDelays, bool fixXYValues, elevationCorrectionType elevationMode)
        {
            if (beaconLocations[beaconLocations.Count - 1].FID > 200)
            { // rover included.
                roverWeight = (double)userRoverWeight.Value;
            }
            else
            {
                roverWeight = 1.0;
            }
            ElModeToUse = elevationMode;
            int i;
            // Layout: beacon i uses p[4i] x, p[4i+1] y, p[4i+2] z, p[4i+3] delay.
            double[] p = new double[beaconLocations.Count * 4];

            // check the measurments are full data - or could cause divide by zero.
            if ((beaconLocations[1].XPos - beaconLocations[0].XPos) == 0)
                beaconLocations[1].XPos = beaconLocations[1].XPos + 0.0001;
            // Beacon 1 is moved by 0.0001 on any axis equal to beacon 0's. This moves the stored
            // beacon itself, and it keeps the slope below, and the division by it in getB2XValue,
            // away from zero.
            if ((beaconLocations[1].YPos - beaconLocations[0].YPos) == 0)
                beaconLocations[1].YPos = beaconLocations[1].YPos + 0.0001;

            for (i = 0; i < beaconLocations.Count; i++)
            {
                p[i * 4] = beaconLocations[i].XPos;
                p[i * 4 + 1] = beaconLocations[i].YPos;
                p[i * 4 + 2] = beaconLocations[i].ZPos;
                p[i * 4 + 3] = beaconLocations[i].delay;
            }

            mp_par[] pars = new mp_par[p.Length];
            for (i = 0; i < p.Length; i++)
            {
                pars[i] = new mp_par();
            }
            pars[0].isFixed = 1;    // very 1st beacon is (0,0,z) so fix it's position and z 
            pars[1].isFixed = 1;
            pars[2].isFixed = 1;

            // The solver never moves p[4]. distance() overwrites it from p[5] on every residual
            // evaluation.
            pars[4].isFixed = 1;    // always fix the x value for the 2nd point (the y value is the free parameter)

            // Store known values of b1x, b1y and gradient from  B1->B2  as globals
            b1x = beaconLocations[0].XPos;
            b1y = beaconLocations[0].YPos;

            // Slope of beacon 1 as seen from beacon 0. Example: (0,0) to (3,4) gives 4/3. A zero
            // slope is replaced so getB2XValue can divide by it.
            bearingB1toB2 = (beaconLocations[1].YPos - beaconLocations[0].YPos) / ((beaconLocations[1].XPos - beaconLocations[0].XPos));
            if (bearingB1toB2 == 0)
                bearingB1toB2 = 0.000001;


            // Starts at beacon 1 because beacon 0's x, y and z are already fixed.
            if (fixXYValues)
            {
                for (i = 1; i < beaconLocations.Count; i++)
                {
                    pars[i * 4].isFixed = 1;   // this beacon is fixed - so needs to be excluded from solving steps.
                    pars[i * 4 + 1].isFixed = 1;   // this beacon is fixed - so needs to be excluded from solving steps.
                }
            }

            if (fixZValues)
            {
                for (i = 1; i < beaconLocations.Count; i++)
                {

                    pars[i * 4 + 2].isFixed = 1;   // this beacon Z value is fixed - so needs to be excluded from solving steps.
                }
            }

            // This loop includes beacon 0, whose delay is otherwise free.
            if (fixDelays)
            {
                for (i = 0; i < beaconLocations.Count; i++)
                {

                    pars[i * 4+3].isFixed = 1;   // this beacon delay is fixed - so needs to be excluded from solving steps.
                }
            }

            // fix beacons for which no ranges were measured
            for (i = 0; i < beaconLocations.Count; i++)
            {
                // A beacon that appears in no range is fixed in all four parameters, so its values
                // pass through unchanged.
                if (!beaconLocations[i].goodData)
                {
                    pars[i * 4].isFixed = 1;   // this beacon is fixed - so needs to be excluded from solving steps.
                    pars[i * 4 + 1].isFixed = 1;   // this beacon is fixed - so needs to be excluded from solving steps.
                    pars[i * 4 + 2].isFixed = 1;   // this beacon is fixed - so needs to be excluded from solving steps.
                    pars[i * 4 + 3].isFixed = 1;   // this beacon is fixed - so needs to be excluded from solving steps.
                }
            }
            mp_result result;
            result = new mp_result(p.Length);

            // Arguments: the residual callback, the residual count (measurmentsToUse.Count), the
            // parameter count, the starting and result vector p, the per-parameter settings, and
            // measurmentsToUse as callback data. A positive return means MPFit finished.
            int ans = MPFitLib.MPFit.Solve(FitMeasureDelayPos, measurmentsToUse.Count, p.Length, p, pars, null, measurmentsToUse, ref result, null);
            if (ans > 0)
            { // for a change it worked :-)

                // calc x for 2nd pos from y
                p[4] = getB2XValue(p[5]);

                for (i = 0; i < beaconLocations.Count; i++)
                {   // only update 'usable' beacons - leave all other values as is.
                    // Beacons without goodData keep their values, matching their fully fixed
                    // parameters.
                    if (beaconLocations[i].goodData == true)
                    {
                        beaconLocations[i].XPos = roundToDP(p[i * 4], 3);
                        beaconLocations[i].YPos = roundToDP(p[i * 4 + 1], 3);
                        beaconLocations[i].ZPos = roundToDP(p[i * 4 + 2], 3);
                        beaconLocations[i].delay = roundToDP(p[i * 4 + 3], 3);
                    }
                }
                updateBeaconTable();

                // Calculate the truth from measured pairs
                foreach (measurment m in measurments)
                {
                    // Goes index → FID → beacon, so measurements whose index is past the list end
                    // are skipped.
                    beacon b1 = GetBeacon(GetBeaconIDFromIndex(m.index1));
                    beacon b2 = GetBeacon(GetBeaconIDFromIndex(m.index2));
                    if (b1 != null && b2 != null)
                    {
                        m.Truth = b1.distanceToBeacon(b2);
                    }
                }
                updateMeasurmentsTable();

                if (saveButton.InvokeRequired)
                {
                    saveButton.BeginInvoke((MethodInvoker) delegate { saveButton.Enabled = true; });
                }
                else
                {
                    saveButton.Enabled = true;
                }
                // JSON saving is enabled only when the parser holds beacons.
                if (fullSiteDetails.GetBeacons() != null)
                {
                    if (saveJSONButton.InvokeRequired)
                    {
                        saveJSONButton.BeginInvoke((MethodInvoker)delegate { saveJSONButton.Enabled = true; });
                    }
                    else
                    {
                        saveJSONButton.Enabled = true;
                    }
                }
                

            }
            else
            {
                MessageBox.Show("least squares failed for some reason");
            }
        }

        /// <summary>
        /// Example: 1.23456 with 3 decimals gives 1234.56, rounded to 1235, then 1.235. The +0.01
        /// guards against Math.Pow returning just under a power of ten before truncation to int.
        /// Math.Round rounds midpoints to even by default.
        /// </summary>
        private double roundToDP(double input, int decimals = 3)
        {
            int precision = (int)(Math.Pow(10, decimals) + 0.01);
            return Math.Round(input * precision) / precision;
        }


        /// <summary>
        /// For each measurement the residual is the model distance minus the measured range after
        /// subtracting both beacons' delay parameters and applying the elevation correction.
        /// Example: measured 10.30, delays 0.10 and 0.05, positions 10.00 apart, no elevation
        /// correction: dy = 10.00 − 10.15 = −0.15. dvec is not filled, and returning 0 reports no
        /// error to MPFit.
        /// </summary>
        public static int FitMeasureDelayPos(double[] p, double[] dy, IList<double>[] dvec,  //misfits and optional vector of partial derivatives to fill
                                          object vars)
        {
            int i;

            List<measurment> data = (List<measurment>)vars;
            int nBeacons = p.Length / 4;

            for (i = 0; i < dy.Length; i++)
            {
                // include range offset corrections where necessary
                double CorrectedRange = data[i].Measured - p[data[i].index1 * 4 + 3] - p[data[i].index2 * 4 + 3];
                double calcRange = distance(data[i].index1, data[i].index2, p);

                double el_deg = elevationDeg(data[i].index1, data[i].index2, p);
                CorrectedRange = correctRangeForElevation(CorrectedRange, el_deg, ElModeToUse);
                dy[i] = calcRange - CorrectedRange;

                // Any pair involving the last beacon is scaled by roverWeight. When no rover was
                // detected, that weight is 1.0, so the scaling has no effect.
                if (data[i].index1 == nBeacons - 1 || data[i].index2 == nBeacons - 1)
                {
                    dy[i] *= roverWeight;
                }
            }

            return 0;
        }

        /// <summary>
        /// Same residual as FitMeasureDelayPos, except beacon 1's x is used as the solver gives it
        /// rather than recomputed onto the B1 line.
        /// </summary>
        public static int FitMeasureDelayPosNoFixedHeading(double[] p, double[] dy, IList<double>[] dvec,  //misfits and optional vector of partial derivatives to fill
                                        object vars)
        {
            int i;

            List<measurment> data = (List<measurment>)vars;
            int nBeacons = p.Length / 4;

            for (i = 0; i < dy.Length; i++)
            {
                // include range offset corrections where necessary
                double CorrectedRange = data[i].Measured - p[data[i].index1 * 4 + 3] - p[data[i].index2 * 4 + 3];
                double calcRange = distanceNoHeading(data[i].index1, data[i].index2, p);

                double el_deg = elevationDeg(data[i].index1, data[i].index2, p);
                CorrectedRange = correctRangeForElevation(CorrectedRange, el_deg, ElModeToUse);
                dy[i] = calcRange - CorrectedRange;

                if (data[i].index1 == nBeacons - 1 || data[i].index2 == nBeacons - 1)
                {
                    dy[i] *= roverWeight;
                }
            }

            return 0;
        }




        /// <summary>
        /// Overwrites p[4] in the solver's working array on every call as a side effect. This keeps
        /// beacon 1 on the line from beacon 0 for every residual in the pass.
        /// </summary>
        private static double distance(int index1, int index2, double[] p)
        {
            // calc x for 2nd pos from y
            p[4] = getB2XValue(p[5]);
            return Math.Sqrt((p[index1 * 4] - p[index2 * 4]) * (p[index1 * 4] - p[index2 * 4]) + ((p[index1 * 4 + 1] - p[index2 * 4 + 1]) * (p[index1 * 4 + 1] - p[index2 * 4 + 1])) + (p[index1 * 4 + 2] - p[index2 * 4 + 2]) * (p[index1 * 4 + 2] - p[index2 * 4 + 2]));
        }

        private static double distanceNoHeading(int index1, int index2, double[] p)
        {
            // x value for the 2nd beacon is not recalculated here
            return Math.Sqrt((p[index1 * 4] - p[index2 * 4]) * (p[index1 * 4] - p[index2 * 4]) + ((p[index1 * 4 + 1] - p[index2 * 4 + 1]) * (p[index1 * 4 + 1] - p[index2 * 4 + 1])) + (p[index1 * 4 + 2] - p[index2 * 4 + 2]) * (p[index1 * 4 + 2] - p[index2 * 4 + 2]));
        }



        /// <summary>
        /// Residuals for surveying beacons in 2D. calculate2DBeaconLocations turns p into positions
        /// for the beacons listed in fullData.beaconIndex. Each measurement is matched to a survey
        /// beacon at either end, and its residual compares that computed position, using the stored
        /// z, against the other end's stored position. Measurements touching no survey beacon get
        /// residual 0.
        /// </summary>
        public static int Fit2DBeaconPair(double[] p, double[] dy, IList<double>[] dvec,  //misfits and optional vector of partial derivatives to fill
                                          object vars)
        {
            int i;
            fullSurveyData fullData = (fullSurveyData)vars;
            List<double[]> beaconPositions;
            calculate2DBeaconLocations(fullData, p, out beaconPositions);

            for (i = 0; i < dy.Length; i++)
            {
                int index = -1;
                // find a beacon that corrosponds to this measurment
                // search through the indeces to find each beacon
                for(int j = 0; j< fullData.beaconsInStructure; j++)
                {
                    // There is no break, so when both ends are survey beacons the later one in
                    // beaconIndex is used.
                    if (fullData.measurments[i].index1 == fullData.beaconIndex[j] || fullData.measurments[i].index2 == fullData.beaconIndex[j])
                    {
                        index = j;
                    }
                }

                if (index >= 0)
                {
                    beacon other;
                    if (fullData.measurments[i].index1 == fullData.beaconIndex[index])
                    {
                        // The other end always comes from stored beacon data, even when it is
                        // itself a survey beacon.
                        other = fullData.beacons[fullData.measurments[i].index2];
                    }
                    else
                    {
                        other = fullData.beacons[fullData.measurments[i].index1];
                    }

                    // assume zero error due to delay offset for this beacon - error could get compounded for other beacons. Indeed if there are any ranges that do not contain this beacon, bad.
                    double surveyBeaconDelay = fullData.beacons[fullData.beaconIndex[index]].delay;
                    double dx = beaconPositions[index][0] - other.XPos;
                    double dy1 = beaconPositions[index][1] - other.YPos;
                    double dz = fullData.beacons[fullData.beaconIndex[index]].ZPos - other.ZPos;


                    // Sign convention matches FitMeasureDelayPos: model distance minus (measured −
                    // both delays).
                    dy[i] = Math.Sqrt(dx * dx + dy1 * dy1 + dz * dz) - fullData.measurments[i].Measured + other.delay + surveyBeaconDelay;
                    
                }
                else
                {
                    dy[i] = 0;
                }
                
            }

            return 0;
        }

        /// <summary>
        /// Same as Fit2DBeaconPair, except z also comes from the computed survey position rather
        /// than the stored beacon.
        /// </summary>
        public static int Fit3DBeaconPair(double[] p, double[] dy, IList<double>[] dvec,  //misfits and optional vector of partial derivatives to fill
                                   object vars)
        {
            int i;
            fullSurveyData fullData = (fullSurveyData)vars;
            List<double[]> beaconPositions;
            calculate3DBeaconLocations(fullData, p, out beaconPositions);

            for (i = 0; i < dy.Length; i++)
            {
                int index = -1;
                // find a beacon that corrosponds to this measurment
                // search through the indeces to find each beacon
                for (int j = 0; j < fullData.beaconsInStructure; j++)
                {
                    if (fullData.measurments[i].index1 == fullData.beaconIndex[j] || fullData.measurments[i].index2 == fullData.beaconIndex[j])
                    {
                        index = j;
                    }
                }

                if (index >= 0)
                {
                    beacon other;
                    if (fullData.measurments[i].index1 == fullData.beaconIndex[index])
                    {
                        other = fullData.beacons[fullData.measurments[i].index2];
                    }
                    else
                    {
                        other = fullData.beacons[fullData.measurments[i].index1];
                    }

                    // assume zero error due to delay offset for this beacon - error could get compounded for other beacons. Indeed if there are any ranges that do not contain this beacon, bad.
                    double surveyBeaconDelay = fullData.beacons[fullData.beaconIndex[index]].delay;
                    double dx = beaconPositions[index][0] - other.XPos;
                    double dy1 = beaconPositions[index][1] - other.YPos;
                    double dz = beaconPositions[index][2] - other.ZPos;


                    dy[i] = Math.Sqrt(dx * dx + dy1 * dy1 + dz*dz) - fullData.measurments[i].Measured + other.delay + surveyBeaconDelay;

                }
                else
                {
                    dy[i] = 0;
                }

            }

            return 0;
        }


    }
}
