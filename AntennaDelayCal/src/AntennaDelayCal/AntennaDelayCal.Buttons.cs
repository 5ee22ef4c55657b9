/*
 * Runs the calibration tool's button handlers and the serial work behind them: reading a connected
 * unit's firmware, site, radio and antenna-delay settings; writing changed delays back; measuring
 * inter-beacon ranges or site diagnostics on a background thread; and checking there are enough
 * measurements before calling the location and delay solver. Range requests go through
 * requestRemoteRange, whose results feed measurments. calculateValues filters those into
 * measurmentsToUse before solving. fullSiteDetails and beaconLocations are read as parallel lists
 * in which trailing entries with FID above 240 are rovers; these are moved into the site's rover
 * records only while a setup file is written, then put back. Worker-thread code touches controls
 * only through the safe* helpers or BeginInvoke.
 */
using MathNet.Numerics.LinearAlgebra.Double;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;
using Newtonsoft.Json;
using System.Text;
using System.IO.Compression;
using System.Threading;
using System.Diagnostics;
using Path = System.IO.Path;
using File = System.IO.File;

namespace AntennaDelayCal
{
    public partial class AntennaDelayCal : Form
    {
        /// <summary>
        /// Returns the elevation angle in degrees between two entries of a flat array holding four
        /// values per entry, of which only the first three are read, as x, y and z. The horizontal
        /// distance comes from the x and y differences and the height from the z difference.
        /// </summary>
        private static double elevationDeg(int index1, int index2, double[] p)
        {
            // Squared horizontal x difference, then y is added and the root taken. For example,
            // entries at (0,0,0) and (3,4,5) give x = 5 and h = 5, so the result is 45 degrees.
            double x = (p[index1 * 4] - p[index2 * 4]) * (p[index1 * 4] - p[index2 * 4]);
            x += (p[index1 * 4 + 1] - p[index2 * 4 + 1]) * (p[index1 * 4 + 1] - p[index2 * 4 + 1]);
            x = Math.Sqrt(x);
            double h = p[index1 * 4 + 2] - p[index2 * 4 + 2];
            // The height difference is made non-negative, so the angle does not depend on which
            // index is the higher one and Atan2 returns 0 to 90 degrees.
            if (h < 0)
            {
                h = -h;
            }
            double elevationDegree = (Math.Atan2(h, x) * 180) / Math.PI;
            if (elevationDegree > 90)
            {
                elevationDegree = 180 - elevationDegree;
            }
            return elevationDegree;

        }
        //do the calculations
        private void calculateValues()
        {
            //re-enable recal button
            safeEnableControl(RecalcButton, true);


            //find out how many good beacons we have
            //count them
            int goodBeacons = 0;
            // Only beacons flagged goodData are counted, and this count alone sets the minimum
            // number of measurements each mode demands below.
            for (int i = 0; i < beaconLocations.Count; i++)
            {
                if (beaconLocations[i].goodData)
                {
                    goodBeacons++;
                }
            }
            // exclude any measurements deleted by the user
            measurmentsToUse = new List<measurment>();
            // measurmentsToUse is rebuilt on every call from the full list, keeping only rows with
            // useForCalculations set, each as a new measurment built from the original. The full
            // measurments list is left alone, so the temp copy saved at the end still holds the
            // deselected rows.
            for (int i = 0; i < measurments.Count; i++)
            {
                if (measurments[i].useForCalculations)
                {
                    measurmentsToUse.Add(new measurment(measurments[i]));
                }
            }
            //calculate the locations
            //eleavtion correction and antenna delay versions have different limits
            elevationCorrectionType elcorType = elevationCorrectionType.Off;
            // The elevation radio buttons are tested in this order, and the first one checked
            // decides. With none checked the correction stays Off.
            if (ElevationSmall.Checked)
            {
                elcorType = elevationCorrectionType.Indoor;
            }
            else if (ElevationLarge.Checked)
            {
                elcorType = elevationCorrectionType.Outdoor;
            }
            else if (ElevationAsta.Checked)
            {
                elcorType = elevationCorrectionType.AstaZero;
            }

            // The first checked mode wins. Any state other than the four location modes falls
            // through to the delays-only branch at the end.
            if (calc3D.Checked)
            {
                // The minimum grows with the number of good beacons. With 6 good beacons the modes
                // need 20 (3D with delays), 14 (3D, no delays), 16 (2D with delays), 10 (2D, no
                // delays) and 6 (delays only) measurements.
                if (measurmentsToUse.Count >= goodBeacons * 4 - 4)
                {
                    // Across the five calls, the first flag is true for the 2D modes and for
                    // delays-only, the second only for the two no-delay modes, and the third only
                    // for delays-only.
                    calculateLocationAndDelays(false, false, false, elcorType);
                }
                else
                {
                    // When there are too few measurements, the solver is not called and only this
                    // message appears; the values from earlier are left as they were.
                    MessageBox.Show("Insufficent ranges to calculate 3D antenna delays and locations. Minimum of " + (goodBeacons * 4 - 4) + " measurments needed");
                }
            }
            else if (calc3DNoDelay.Checked)
            {
                if (measurmentsToUse.Count >= goodBeacons * 3 - 4)
                {
                    calculateLocationAndDelays(false, true, false, elcorType);
                }
                else
                {
                    MessageBox.Show("Insufficent ranges to calculate 3D antenna locations. Minimum of " + (goodBeacons * 3 - 4) + " measurments needed");
                }
            }
            else if (calc2D.Checked)
            {
                if (measurmentsToUse.Count >= goodBeacons * 3 - 2)
                {
                    calculateLocationAndDelays(true, false, false, elcorType);
                }
                else
                {
                    MessageBox.Show("Insufficent ranges to calculate 2D antenna delays and locations. Minimum of " + (goodBeacons * 3 - 2) + " measurments needed");
                }
            }
            else if (calc2DNoDelay.Checked)
            {
                if (measurmentsToUse.Count >= goodBeacons * 2 - 2)
                {
                    calculateLocationAndDelays(true, true, false, elcorType);
                }
                else
                {
                    MessageBox.Show("Insufficent ranges to calculate 2D antenna locations. Minimum of " + (goodBeacons * 2 - 2) + " measurments needed");
                }
            }
            else
            {
                if (measurmentsToUse.Count >= goodBeacons)
                {
                    calculateLocationAndDelays(true, false, true, elcorType);
                }
                else
                {
                    MessageBox.Show("Insufficent ranges to calculate antenna delays. Minimum of " + (goodBeacons) + " measurments needed");
                }
            }
            // Runs whether or not the solver ran, so the temp copies follow every recalculation
            // attempt.
            saveTmpVersionOfFiles();
        }
        //save a tmp copy of the data so it doesnt get lost
        private void saveTmpVersionOfFiles()
        {
            // The two temp writes have separate try blocks, so a failure writing the setup does
            // not stop the measurement file, and any error is swallowed silently.
            try
            {

                // The file sits in the user's temp folder under a fixed name and is overwritten on
                // every save.
                string tmpFile = Path.GetTempPath() + "VIPSConfig.json";
                // Snapshot of the site's beacons, kept so the full list can be restored after
                // rover entries are removed for writing.
                SetupFile.JSONbeacon[] fullDetails = fullSiteDetails.GetBeacons();
                int rovers = 0;
                // Counts trailing entries whose FID is above 240, scanning beaconLocations
                // backwards from fullDetails.Length - 1, so the two lists are read as parallel and
                // in the same order.
                while (beaconLocations[fullDetails.Length - 1 - rovers].FID > 240)
                {
                    rovers++;
                }
                SetupFile.JSONRover[] roverDetails = fullSiteDetails.GetRovers();
                for (int i = 0; i < rovers; i++)
                {
                    // Rover i takes the delay of the i-th trailing beacon entry. With 6 entries
                    // and 2 rovers, rover 0 gets fullDetails[4] and rover 1 gets fullDetails[5].
                    roverDetails[i].DelayMetres = fullDetails[fullDetails.Length - rovers + i].DelayMetres;
                    // Removed from the site's beacon list so the written file lists these units
                    // only as rovers.
                    fullSiteDetails.removeBeacon((int)beaconLocations[fullDetails.Length - rovers + i].UniqID);
                }

                fullSiteDetails.writeSetup(tmpFile);
                // Restores the snapshot so in-memory site beacons still match the table after the
                // write.
                fullSiteDetails.SetBeacons(fullDetails);    // the rovers stay in the site's beacons, as in the table
            }
            catch
            {

            }
            try
            {
                // Same line format as saveMeasureButton_Click writes, so this temp copy has the
                // same layout as a saved measurements file.
                string tmpFile = Path.GetTempPath() + "VIPSRangeMeasurments.txt";
                StreamWriter tmpFileFD = new StreamWriter(File.Open(tmpFile, FileMode.Create));
                for (int i = 0; i < measurments.Count; i++)
                {
                    // Each line holds the two beacon IDs, the measured value with four decimals
                    // and the ping count. Invariant culture keeps '.' as the decimal separator on
                    // any locale.
                    tmpFileFD.WriteLine(GetBeaconIDFromIndex(measurments[i].index1) + "," + GetBeaconIDFromIndex(measurments[i].index2) + "," + measurments[i].Measured.ToString("F4", CultureInfo.InvariantCulture) + "," + measurments[i].count);
                }
                tmpFileFD.Close();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Asks the open unit for its LPC and BT firmware versions and formats each as three
        /// dot-separated numbers; returns false and leaves both as "Unknown" if the command fails
        /// or the reply is short.
        /// </summary>
        private bool getBeaconFW(out string beaconFW, out string BTFW)
        {
            beaconFW = "Unknown";
            BTFW = "Unknown";
            byte[] cmdReply;
            // The reply must have at least 12 bytes: six UInt16 values read in machine byte order,
            // three for each version.
            if (BeaconComs.sendCommandAwaitReply(71, 0x48, out cmdReply, null, true, 100) && cmdReply.Length >= 12)
            {
                uint fw1 = BitConverter.ToUInt16(cmdReply, 0);
                uint fw2 = BitConverter.ToUInt16(cmdReply, 2);
                uint fw3 = BitConverter.ToUInt16(cmdReply, 4);
                // For example, reply bytes 1,0,2,0,3,0 at the start give "1.2.3".
                beaconFW = fw1.ToString() + "." + fw2.ToString() + "." + fw3.ToString();

                fw1 = BitConverter.ToUInt16(cmdReply, 6);
                fw2 = BitConverter.ToUInt16(cmdReply, 8);
                fw3 = BitConverter.ToUInt16(cmdReply, 10);
                BTFW = fw1.ToString() + "." + fw2.ToString() + "." + fw3.ToString();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Fills the site-summary labels from a site configuration read from the unit. It uses
        /// safeTextUpdate, so it can be called from any thread.
        /// </summary>
        private void updateSiteText(BeaconComms.SiteConfiguration siteData)
        {
            safeTextUpdate(connectedSiteDateControl, siteData.Date);
            // A site whose latitude and longitude are both exactly zero is shown as local metres
            // instead of a geographic origin.
            if (siteData.Lat == 0 && siteData.Lon == 0)
            {
                safeTextUpdate(currentSiteOrigin, "Local meters");
            }
            else
            {
                // Shows absolute values to nine decimals with hemisphere letters: latitude -33.5
                // shows "33.500000000 S". A value that is not positive gets S or W.
                safeTextUpdate(currentSiteOrigin, String.Format("{0:0.000000000} {1} {2:0.000000000} {3}", Math.Abs(siteData.Lat), siteData.Lat > 0 ? "N" : "S", Math.Abs(siteData.Lon), siteData.Lon > 0 ? "E" : "W"));
            }
            // Rotation is held in radians and shown in degrees with two decimals, so π/2 shows as
            // "90.00".
            safeTextUpdate(currentSiteRotation, (siteData.Rot * 180 / Math.PI).ToString("F2", CultureInfo.InvariantCulture));
            safeTextUpdate(currentSiteBCount, siteData.Beacons.Count.ToString());

            // An output type not matched below leaves the text empty, and only the Kalman filter
            // line is shown.
            string outputSettingText = "";
            switch (siteData.OutputType)
            {
                case BeaconComms.SiteConfiguration.eOutputType.VB3i:
                    outputSettingText = "VB3i format Binary data at " + siteData.OutputRate.ToString("F0") + "Hz.";
                    break;
                case BeaconComms.SiteConfiguration.eOutputType.NMEA_GGA:
                    outputSettingText = "NMEA GGA text at " + siteData.OutputRate.ToString("F0") + "Hz.";
                    break;
                case BeaconComms.SiteConfiguration.eOutputType.RLBinary:
                    // The mask is shown as four hex digits, for example a mask of 31 shows as
                    // 0x001F.
                    outputSettingText = "VIPS Binary with a mask of 0x" + siteData.OutputFormat.ToString("X4") + " at " + siteData.OutputRate.ToString("F0") + "Hz.";
                    break;
            }
            if (siteData.KFEnabled)
            {
                outputSettingText += Environment.NewLine + "Internal Kalman Filter enabled.";
            }
            else
            {
                outputSettingText += Environment.NewLine + "Kalman Filter disabled.";
            }
            safeTextUpdate(OutputSettingsDisplay, outputSettingText);
            string timeSettingDisplayText = "";
            // A time mode not matched below leaves the time display empty.
            switch (siteData.TimeMode)
            {
                case BeaconComms.SiteConfiguration.eTimeMode.VB3i:
                    timeSettingDisplayText = "Time and PPS supplied by a VB3i.";
                    break;
                case BeaconComms.SiteConfiguration.eTimeMode.Standalone:
                    timeSettingDisplayText = "Time from internal clock. Internal PPS used.";
                    break;
                case BeaconComms.SiteConfiguration.eTimeMode.externalSync:
                    timeSettingDisplayText = "Time and PPS from an external source.";
                    break;
                case BeaconComms.SiteConfiguration.eTimeMode.externamTime:
                    timeSettingDisplayText = "Time from an external source. Internal PPS used.";
                    break;
            }
            safeTextUpdate(TimeSettingDisplay, timeSettingDisplayText);
        }
        /// <summary>
        /// Runs on the UI thread from the read button and opens and closes the port itself. It
        /// reads firmware, IDs, site, radio settings and the four antenna delays, then refreshes
        /// the display.
        /// </summary>
        private void readBeaconInfo()
        {
            // Without a selected port, nothing is opened and only the status line changes.
            if (BeaconComSelect.SelectedIndex < 0)
            {
                newStatus("No serial port selected");
                return;
            }
            // Closes any connection left open, so the open below starts from a known state.
            if (BeaconComs.isOpen)
            {
                BeaconComs.closeComPort();
            }
            // Placeholders are written first, so values from a previously read unit are not left
            // on screen when a read below fails.
            safeTextUpdate(firmwareDisplay, "Checking...");
            safeTextUpdate(currentRadioChannel, "---");
            safeTextUpdate(currentRadioSetting, "---");
            safeTextUpdate(connectedSIDcontrol, "---");
            safeTextUpdate(connectedUIDControl, "---");
            safeTextUpdate(connectedFIDControl, "---");
            safeTextUpdate(currentSiteOrigin, "---");
            safeTextUpdate(currentSiteRotation, "---");
            safeTextUpdate(currentSiteBCount, "---");
            safeTextUpdate(connectedSiteDateControl, "---");
            safeTextUpdate(OutputSettingsDisplay, "---");
            safeTextUpdate(TimeSettingDisplay, "---");
            // If the port fails to open, the method ends here and the placeholders stay, including
            // "Checking..." for firmware.
            if (BeaconComs.openComPort(basicCOMPorts[BeaconComSelect.SelectedIndex]))
            {
                byte[] stmReply;
                byte[] cmdReply;
                string stmComs = "Failed to read STM FW" + Environment.NewLine;
                // The STM firmware reply needs six bytes, read as three UInt16 values; otherwise
                // the failure text is kept.
                if (BeaconComs.sendSTMCommand(0x17, out stmReply, 1000) && stmReply.Length >= 6)
                {
                    uint firmeare1 = BitConverter.ToUInt16(stmReply, 0);
                    uint firmeare2 = BitConverter.ToUInt16(stmReply, 2);
                    uint firmeare3 = BitConverter.ToUInt16(stmReply, 4);
                    stmComs = "STM F/W:" + firmeare1.ToString() + "." + firmeare2.ToString() + "." + firmeare3.ToString() + Environment.NewLine;
                }
                // enter LPC command mode
                BeaconComs.enterLPCMode();
                // get ranging unit status
                BeaconComs.getUnitInfo();
                // Only a rover shows the STM firmware line; for a beacon the text starts empty.
                if (BeaconComs.isRover)
                {
                    Firmware = stmComs;
                }
                else
                {
                    Firmware = "";
                }
                string beaconFW, BTFW;
                if (getBeaconFW(out beaconFW, out BTFW))
                {
                    Firmware += "LPC F/W: " + beaconFW + Environment.NewLine + "BT F/W:" + BTFW;
                }
                else
                {
                    Firmware += "Failed to read LPC firmware";
                }
                safeTextUpdate(firmwareDisplay, Firmware);
                safeTextUpdate(connectedUIDControl, BeaconComs.getUniqID().ToString());
                safeTextUpdate(connectedFIDControl, BeaconComs.getCurrentID().ToString());
                // The site ID, site details, radio settings and site beacon list are read only for
                // a beacon. Other units get just the site summary.
                if (BeaconComs.getType == BeaconComms.beaconTypes.VIPS_Beacon)
                {
                    // -1 stays when the command fails or returns exactly one byte. An empty reply
                    // is read as site 0, and two or more bytes as a UInt16.
                    siteID = -1;
                    if (BeaconComs.sendCommandAwaitReply(71, 0x49, out cmdReply, null, true, 100))
                    {
                        if (cmdReply.Length >= 2)
                        {
                            siteID = BitConverter.ToUInt16(cmdReply, 0);
                            safeTextUpdate(connectedSIDcontrol, siteID.ToString());
                        }
                        else if (cmdReply.Length == 0)
                        {
                            siteID = 0;
                            safeTextUpdate(connectedSIDcontrol, "0");
                        }
                        else
                        {
                            safeTextUpdate(connectedSIDcontrol, "----");
                        }

                    }
                    else
                    {
                        safeTextUpdate(connectedSIDcontrol, "----");
                    }
                    BeaconComms.SiteConfiguration currentSite = BeaconComs.GetSiteDetails();
                    if (currentSite != null)
                    {
                        updateSiteText(currentSite);
                    }
                    else
                    {
                        safeTextUpdate(connectedSiteDateControl, "----");
                    }
                    BeaconComms.RadioSettings currentRadio = BeaconComs.getRadioSettings();
                    if (currentRadio != null)
                    {
                        // Only channels 4 and 7 get a frequency label; any other channel number is
                        // shown raw.
                        if (currentRadio.channel == 4)
                        {
                            safeTextUpdate(currentRadioChannel, "Channel 4, 3993.6 MHz");
                        }
                        else if (currentRadio.channel == 7)
                        {
                            safeTextUpdate(currentRadioChannel, "Channel 7, 6489.6 MHz");
                        }
                        else
                        {
                            safeTextUpdate(currentRadioChannel, "Non standard channel " + currentRadio.channel.ToString());
                        }
                        // LED txt
                        String ledConfig;
                        // Checked in this order: exactly 740 is normal, above 740 high, exactly 0
                        // off, and anything else low. For example, 500 shows "Low LED threshold
                        // (500)".
                        if (currentRadio.LeadingEdgeThreshold == 740)
                        {
                            ledConfig = "Normal LED threshold";
                        }
                        else if (currentRadio.LeadingEdgeThreshold > 740)
                        {
                            ledConfig = "High LED threshold (" + currentRadio.LeadingEdgeThreshold + ")";
                        }
                        else if (currentRadio.LeadingEdgeThreshold == 0)
                        {
                            ledConfig = "LED threshold off";
                        }
                        else
                        {
                            ledConfig = "Low LED threshold (" + currentRadio.LeadingEdgeThreshold + ")";
                        }

                        String settingsString;
                        // Power is shown to one decimal, followed by the LED text and a line
                        // break; unusual settings are appended after it.
                        settingsString = String.Format("{0:0.0} dB, {1}" + Environment.NewLine, currentRadio.power, ledConfig);

                        if (currentRadio.preamble != 18)
                        {
                            settingsString = settingsString + " Non-default preamble " + currentRadio.preamble;
                        }
                        if (currentRadio.PRF != BeaconComms.RadioSettings.ePRF.PRF64)
                        {
                            settingsString += " Unusual PRF of 16";
                        }
                        if (currentRadio.SFD != BeaconComms.RadioSettings.eSFD.IEEE)
                        {
                            settingsString += " Unusual SFD option";
                        }
                        if (currentRadio.smartPower)
                        {
                            settingsString += " Unusual setting, Smartpower on.";
                        }
                        if (currentRadio.customReg)
                        {
                            settingsString += " Setup has custom register options.";
                        }
                        safeTextUpdate(currentRadioSetting, settingsString);
                    }
                    // Only when both site and radio reads succeed, the unit's beacon list (ID, x,
                    // y, z, delay) replaces the site's beacons and the beacon table is rebuilt
                    // from it; saving JSON becomes possible from then on.
                    if ((currentSite != null) && (currentRadio != null))
                    {
                        fullSiteDetails.SetBeacons(currentSite.Beacons.Select(b => new SetupFile.JSONbeacon(b.ID, b.x, b.y, b.z, b.delay)).ToArray());
                        updateBeaconListFromFullSite();
                        // Set directly rather than through a safe helper, which relies on this
                        // method running on the UI thread.
                        saveJSONButton.Enabled = true;
                    }
                }
                else
                {
                    //not a beacon, not much we can do really
                    safeTextUpdate(connectedSIDcontrol, "N/A");

                    // A non-beacon unit still shows its site summary if it has one, but the beacon
                    // list is left untouched.
                    BeaconComms.SiteConfiguration currentSite = BeaconComs.GetSiteDetails();
                    if (currentSite != null)
                    {
                        updateSiteText(currentSite);
                    }
                }
                // read delays
                for (int i = 0; i < 4; i++)
                {
                    // Zeroed first so a delay that fails to read shows as 0 and not as the
                    // previous unit's value.
                    delays[i] = 0;
                }
                // The two payload bytes select a slot: channel mode, then rate. Slot index = mode
                // * 2 + rate, so (0,0) → 0, (0,1) → 1, (1,0) → 2, (1,1) → 3, matching the four
                // delay controls' handlers below.
                byte[] tmpPayload = new byte[2];
                tmpPayload[0] = 0; // channel mode
                tmpPayload[1] = 0; // 16 MHz
                // The delay is the float in the first four bytes of the reply, read in machine
                // byte order.
                if (BeaconComs.sendCommandAwaitReply(71, 0x41, out cmdReply, tmpPayload, true, 100) && cmdReply.Length >= 4)
                {
                    delays[0] = BitConverter.ToSingle(cmdReply, 0);
                }
                tmpPayload[1] = 1; // 64 MHz
                if (BeaconComs.sendCommandAwaitReply(71, 0x41, out cmdReply, tmpPayload, true, 100) && cmdReply.Length >= 4)
                {
                    delays[1] = BitConverter.ToSingle(cmdReply, 0);
                }
                tmpPayload[0] = 1; // channel mode
                tmpPayload[1] = 0; // 16 MHz
                if (BeaconComs.sendCommandAwaitReply(71, 0x41, out cmdReply, tmpPayload, true, 100) && cmdReply.Length >= 4)
                {
                    delays[2] = BitConverter.ToSingle(cmdReply, 0);
                }
                tmpPayload[1] = 1; // 64 MHz
                if (BeaconComs.sendCommandAwaitReply(71, 0x41, out cmdReply, tmpPayload, true, 100) && cmdReply.Length >= 4)
                {
                    delays[3] = BitConverter.ToSingle(cmdReply, 0);
                }
                updateDelayDisplay();
                // A read unit supplies its own site configuration, so the prompt for one is
                // hidden.
                SiteConfigNeededText.Visible = false;
                safeEnableControl(BeaconConnectButton, true);
                BeaconComs.closeComPort();
            }
        }
        /// <summary>
        /// Writes back only the delay slots marked in delaysChanged, using the same two selector
        /// bytes as the read in readBeaconInfo followed by the float. Each slot takes the value the
        /// unit sends back.
        /// </summary>
        private void sendNewAntennaDelays()
        {
            if (BeaconComSelect.SelectedIndex < 0)
            {
                newStatus("No serial port selected");
                return;
            }
            // The connection used here is opened here and closed at the end.
            if (BeaconComs.openComPort(basicCOMPorts[BeaconComSelect.SelectedIndex]))
            {
                byte[] cmdReply;
                // Payload layout: byte 0 is channel mode, byte 1 is rate, and bytes 2 to 5 are the
                // delay as a float in machine byte order.
                byte[] tmpPayload = new byte[2 + 4];
                tmpPayload[0] = 0; // channel mode
                tmpPayload[1] = 0; // 16 MHz
                byte[] tmparray;
                if (delaysChanged[0])
                {
                    tmparray = BitConverter.GetBytes(delays[0]);
                    for (int i = 0; i < 4; i++)
                    {
                        tmpPayload[i + 2] = tmparray[i];
                    }
                    if (BeaconComs.sendCommandAwaitReply(83, 0x41, out cmdReply, tmpPayload, true, 100) && cmdReply.Length >= 4)
                    {
                        // The value from the reply replaces the local one, so the display shows
                        // what the unit reports rather than what was typed.
                        delays[0] = BitConverter.ToSingle(cmdReply, 0);
                    }
                }
                if (delaysChanged[1])
                {
                    tmpPayload[0] = 0; // channel mode
                    tmpPayload[1] = 1; // 64 MHz
                    tmparray = BitConverter.GetBytes(delays[1]);
                    for (int i = 0; i < 4; i++)
                    {
                        tmpPayload[i + 2] = tmparray[i];
                    }
                    if (BeaconComs.sendCommandAwaitReply(83, 0x41, out cmdReply, tmpPayload, true, 100) && cmdReply.Length >= 4)
                    {
                        delays[1] = BitConverter.ToSingle(cmdReply, 0);
                    }
                }
                if (delaysChanged[2])
                {
                    tmpPayload[0] = 1; // channel mode
                    tmpPayload[1] = 0; // 16 MHz
                    tmparray = BitConverter.GetBytes(delays[2]);
                    for (int i = 0; i < 4; i++)
                    {
                        tmpPayload[i + 2] = tmparray[i];
                    }
                    if (BeaconComs.sendCommandAwaitReply(83, 0x41, out cmdReply, tmpPayload, true, 100) && cmdReply.Length >= 4)
                    {
                        delays[2] = BitConverter.ToSingle(cmdReply, 0);
                    }
                }
                if (delaysChanged[3])
                {
                    tmpPayload[0] = 1; // channel mode
                    tmpPayload[1] = 1; // 64 MHz
                    tmparray = BitConverter.GetBytes(delays[3]);
                    for (int i = 0; i < 4; i++)
                    {
                        tmpPayload[i + 2] = tmparray[i];
                    }
                    if (BeaconComs.sendCommandAwaitReply(83, 0x41, out cmdReply, tmpPayload, true, 100) && cmdReply.Length >= 4)
                    {
                        delays[3] = BitConverter.ToSingle(cmdReply, 0);
                    }
                }
                // Refreshes the delay display whether or not each write succeeded.
                updateDelayDisplay();
                BeaconComs.closeComPort();
            }
        }
        /// <summary>
        /// Starts a range or diagnostic run on a background thread, so the form stays responsive
        /// during runs that can last many seconds per beacon pair.
        /// </summary>
        private void BeaconConnectButton_Click(object sender, EventArgs e)
        {
            // Also rejects an index past the end of the port list, which would make the array
            // lookup below throw.
            if (BeaconComSelect.SelectedIndex < 0 || BeaconComSelect.SelectedIndex >= basicCOMPorts.Length)
            {
                newStatus("No serial port selected");
                return;
            }
            // Control states are copied into locals here on the UI thread; the worker receives
            // them as arguments and does not read the controls itself.
            string portName = basicCOMPorts[BeaconComSelect.SelectedIndex];
            bool connectToRover = isRover.Checked;
            bool checkActive = activeOnly.Checked;
            bool diagnostics = diagModeSelect.Checked;
            bool surveyConnected = CalcBeaconOnDiagComplete.Checked;

            Thread measureThread = new Thread(() => connectAndMeasure(portName, connectToRover, checkActive, diagnostics, surveyConnected));
            // A background thread does not keep the process alive when the form closes mid-run.
            measureThread.IsBackground = true;
            measureThread.Start();
        }

        /// <summary>
        /// Worker-thread body: locks the mode choice and the connect button, opens the port, runs
        /// either diagnostics or the pairwise ranging, then closes the port and unlocks.
        /// </summary>
        private void connectAndMeasure(string portName, bool connectToRover, bool checkActive, bool diagnostics, bool surveyConnected)
        {
            allowModeChange(false);
            safeEnableControl(BeaconConnectButton, false);
            if (BeaconComs.isOpen)
            {
                BeaconComs.closeComPort();
            }
            if (BeaconComs.openComPort(portName))
            {
                // A rover must be put into LPC command mode before it will take the ranging
                // commands.
                if (connectToRover)
                {
                    BeaconComs.enterLPCMode();
                }
                if (diagnostics)
                {
                    runSiteDiagnostics(surveyConnected);
                }
                else
                {
                    measureBeaconRanges(checkActive);
                }
                BeaconComs.closeComPort();
            }
            // Re-enabled even when the port failed to open, so the user can retry.
            safeEnableControl(BeaconConnectButton, true);
            allowModeChange(true);
        }

        // ask the connected unit for the range between two beacons, averaged over a number of pings
        private bool requestRemoteRange(uint fromID, uint toID, int pings, out remoteRangeResultStruct result)
        {
            // The payload is the source ID byte, the target ID byte, then the ping count as a
            // UInt16 in machine byte order.
            byte[] payload = new byte[4];
            // The casts keep only the low 8 bits of each ID and the low 16 bits of the ping count.
            payload[0] = (byte)fromID;
            payload[1] = (byte)toID;
            BitConverter.GetBytes((ushort)pings).CopyTo(payload, 2);
            // Sends without waiting; the result is collected by polling checkSerialForData below.
            BeaconComs.sendBeaconCommand(71, 82, payload);

            // the reply comes once the pings are done, at about 50 a second
            Stopwatch sw = Stopwatch.StartNew();
            // Busy-polls the serial buffer until a complete result arrives or the deadline passes.
            while (!checkSerialForData(out result))
            {
                // The deadline allows 20 ms per ping plus 2 s. One ping gives 2,020 ms, and 1,000
                // pings give 22,000 ms.
                if (sw.ElapsedMilliseconds > pings * 20 + 2000)
                {
                    return false;
                }
            }
            // A reply whose count is zero means no ping succeeded, so the method returns false
            // even though a reply arrived.
            return result.count > 0;    // a reply with no pings back: the beacon did not answer
        }

        /// <summary>
        /// Sets a progress bar from any thread. Off the UI thread, the set is queued with
        /// BeginInvoke, so it happens after this call returns.
        /// </summary>
        private void safeProgressUpdate(ProgressBar UIElement, int value)
        {
            if (UIElement.InvokeRequired)
            {
                UIElement.BeginInvoke((MethodInvoker)delegate () { UIElement.Value = value; });
            }
            else
            {
                UIElement.Value = value;
            }
        }

        // setup and survey modes: the range between each pair of beacons
        private void measureBeaconRanges(bool checkActive)
        {
            // Range mode: builds the list of beacons to measure, then requests 1,000 pings for
            // each unordered pair and adds each successful result.
            remoteRangeResultStruct result;
            List<beacon> activeBeacons = new List<beacon>();
            // The connected unit's ID is read only when checking for active beacons; otherwise 0
            // is used and never passed on.
            uint connectedID = checkActive ? BeaconComs.getCurrentID() : 0;
            foreach (beacon b in beaconLocations)
            {
                // with "Check for active beacons" only the beacons that answer a single ping are measured
                if (!checkActive || b.FID == connectedID || requestRemoteRange(connectedID, b.FID, 1, out result))
                {
                    activeBeacons.Add(b);
                }
            }

            // Number of unordered pairs: 5 active beacons give 5 * 4 / 2 = 10 requests. With fewer
            // than two, the result is 0 and the loops below never divide by it.
            int pairs = activeBeacons.Count * (activeBeacons.Count - 1) / 2;
            int done = 0;
            for (int i = 0; i < activeBeacons.Count; i++)
            {
                // j starts after i, so each pair is measured once, in the order of
                // beaconLocations.
                for (int j = i + 1; j < activeBeacons.Count; j++)
                {
                    newStatus("Measuring range from " + activeBeacons[i].FID + " to " + activeBeacons[j].FID);
                    if (requestRemoteRange(activeBeacons[i].FID, activeBeacons[j].FID, 1000, out result))
                    {
                        // Failed pairs are skipped and add no measurement, but they still count
                        // toward progress.
                        addRangeResult(result);
                    }
                    done++;
                    safeProgressUpdate(remoteRangeProgress, 100 * done / pairs);
                }
            }
            newStatus("Got " + measurments.Count.ToString() + " measurments");
            safeShowControl(measurementText, false);
            safeShowControl(RangesDataTable, true);
            // The table redraw and any calculation are posted to the UI thread, since they touch
            // controls directly.
            this.BeginInvoke((MethodInvoker)delegate ()
            {
                redrawMeasurmentsTable();
                // Only delay-calibration mode solves automatically; the other modes just enable
                // the recalculate and survey buttons.
                if (DelayCalcMode.Checked)
                {
                    calculateValues();
                    updateBeaconTable();
                }
                RecalcButton.Enabled = true;
                beaconSurveyCalc.Enabled = true;
            });
        }

        // site diagnostic mode: pings and the CIR from the connected beacon to every other beacon
        private void runSiteDiagnostics(bool surveyConnected)
        {
            // Diagnostic mode: the connected beacon pings every other beacon and fetches a channel
            // impulse response (CIR) for each, replacing earlier diagnostic results.
            diagnosticBeaconID = BeaconComs.getCurrentID();
            diagnosticPings = new List<remoteRangeResultStruct>();
            CIRResults = new List<CIRResult>();
            // The measurement list is cleared here, so ranges from an earlier delay or survey run
            // are discarded before createMeasurmentsFromPings fills it again.
            measurments = new List<measurment>();
            int done = 0;
            foreach (beacon b in beaconLocations)
            {
                if (b.FID != diagnosticBeaconID)
                {
                    newStatus("Pinging beacon " + b.FID);
                    remoteRangeResultStruct result;
                    // A failed ping adds nothing, but the CIR request below is still tried for
                    // that beacon.
                    if (requestRemoteRange(diagnosticBeaconID, b.FID, diagnosticPingsToAverage, out result))
                    {
                        diagnosticPings.Add(result);
                    }
                    byte[] cirReply;
                    // The CIR request carries the target FID as a single byte and waits up to
                    // 1,000 ms.
                    if (BeaconComs.sendCommandAwaitReply(71, 67, out cirReply, new byte[] { (byte)b.FID }, true, 1000))
                    {
                        CIRResult cir = new CIRResult();
                        cir.ID = b.FID;
                        // The sample count is the byte count halved and rounded down, so a 9-byte
                        // reply gives 4 samples and the last byte is dropped.
                        cir.samples = new short[cirReply.Length / 2];
                        // Raw bytes are copied into 16-bit samples in machine byte order.
                        Buffer.BlockCopy(cirReply, 0, cir.samples, 0, cir.samples.Length * 2);
                        CIRResults.Add(cir);
                    }
                }
                // Counts every beacon, including the connected one that is skipped, so progress
                // reaches 100 at the end. An empty beacon list skips the loop and the division.
                done++;
                safeProgressUpdate(remoteRangeProgress, 100 * done / beaconLocations.Count);
            }
            createMeasurmentsFromPings();
            newStatus("Got " + diagnosticPings.Count.ToString() + " ranges from beacon " + diagnosticBeaconID.ToString());
            safeShowControl(RangesDataTable, true);
            safeEnableControl(viewCIRButton, true);
            this.BeginInvoke((MethodInvoker)delegate ()
            {
                redrawMeasurmentsTable();
                beacon connectedBeacon = GetBeacon(diagnosticBeaconID);
                // When asked to survey the connected beacon, it is marked unused, Survey-all mode
                // is selected, and the survey runs on the UI thread.
                if (surveyConnected && connectedBeacon != null)
                {
                    connectedBeacon.used = false;
                    SurveyAllRadio.Checked = true;
                    beaconSurveyCalculate();
                }
            });
        }

        private void resetButton_Click(object sender, EventArgs e)
        {
            reset();
        }
        //save the beacon file with the delays included
        private void saveButton_Click(object sender, EventArgs e)
        {
            // Writes a CSV of every beacon in beaconLocations: FID, position and delay.
            SaveFileDialog SFD = new SaveFileDialog();
            SFD.Filter = "Text|*.txt|CSV file|*.csv";
            SFD.Title = "Save beacon file with delays";
            SFD.OverwritePrompt = true;

            if (SFD.ShowDialog() == DialogResult.OK)
            {
                //if we got a filename, save the file
                if (SFD.FileName != "")
                {
                    try
                    {
                        // Any error while opening or writing shows one message. The file may then
                        // be left part-written.
                        StreamWriter sw = new StreamWriter(File.Open(SFD.FileName, FileMode.Create));
                        sw.WriteLine("UID,X,Y,Z,Delay");
                        foreach (beacon b in beaconLocations)
                        {
                            // Positions and delay are written with three decimals in invariant
                            // culture, so the file uses '.' on any locale.
                            sw.WriteLine(b.FID.ToString() + "," +
                                         b.XPos.ToString("F3", CultureInfo.InvariantCulture) + "," +
                                         b.YPos.ToString("F3", CultureInfo.InvariantCulture) + "," +
                                         b.ZPos.ToString("F3", CultureInfo.InvariantCulture) + "," +
                                         b.delay.ToString("F3", CultureInfo.InvariantCulture));
                        }
                        sw.Close();
                    }
                    catch
                    {
                        MessageBox.Show("Failed to save beacon file " + SFD.FileName);
                    }
                }
            }
        }
        private void saveDiagFileButton_Click(object sender, EventArgs e)
        {
            SaveFileDialog SFD = new SaveFileDialog();
            SFD.Filter = "RLD|*.rld|JSON|*.json";
            SFD.Title = "Save diagnostics results file";
            SFD.OverwritePrompt = true;
            if (SFD.ShowDialog() == DialogResult.OK)
            {
                //if we got a filename, save the file
                if (SFD.FileName != "")
                {
                    // Bundles everything needed to reload the diagnostic view later: ping count,
                    // ping results, CIRs, beacons and the connected beacon's ID.
                    diagnosticResults diagdata = new diagnosticResults { pingsPerBeacon = diagnosticPingsToAverage, measurments = diagnosticPings, CIRResults = CIRResults, beacons = beaconLocations, diagnosticBeaconID = diagnosticBeaconID };
                    string diagJSON = JsonConvert.SerializeObject(diagdata, Newtonsoft.Json.Formatting.Indented);

                    // The extension is compared case-insensitively. ".rld" writes a zip holding
                    // the JSON; any other extension writes plain JSON.
                    if (SFD.FileName.Substring(SFD.FileName.LastIndexOf('.')).ToLower() == ".rld")
                    {
                        using (var memoryStream = new MemoryStream())
                        {
                            // The zip is built in memory. leaveOpen keeps memoryStream usable
                            // after the archive is disposed, and the disposal must come before
                            // ToArray so the zip's directory is written.
                            using (var archive = new ZipArchive(memoryStream, ZipArchiveMode.Create, true))
                            {
                                using (Stream entryStream = archive.CreateEntry("diag.json", CompressionLevel.Optimal).Open())
                                using (StreamWriter writer = new StreamWriter(entryStream))
                                {
                                    writer.WriteLine(diagJSON);
                                }
                            }
                            var bytes = memoryStream.ToArray();
                            File.WriteAllBytes(SFD.FileName, bytes);
                        }
                    }
                    else
                    {
                        // Plain JSON is written as text, overwriting any existing file.
                        StreamWriter diagFile = new StreamWriter(File.Open(SFD.FileName, FileMode.Create));
                        diagFile.WriteLine(diagJSON);
                        diagFile.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Loads a diagnostics file saved by saveDiagFileButton_Click, either zipped (.rld) or
        /// plain JSON, and rebuilds the diagnostic view from it.
        /// </summary>
        private void loadDiagFileButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog OFD = new OpenFileDialog();
            OFD.Filter = "RLD|*.rld|JSON|*.json";
            OFD.Title = "Load diagnostic results file";


            if (OFD.ShowDialog() == DialogResult.OK)
            {
                if (OFD.FileName != "")
                {

                    string setupString;
                    if (OFD.FileName.Substring(OFD.FileName.LastIndexOf('.')).ToLower() == ".rld")
                    {
                        using (ZipArchive archive = ZipFile.OpenRead(OFD.FileName))
                        {
                            // Looks for an entry named exactly "diag.json" (case-sensitive) and
                            // reads it as UTF-8.
                            setupString = new StreamReader(archive.Entries.Where(x => x.Name.Equals("diag.json", StringComparison.InvariantCulture)).FirstOrDefault().Open(), Encoding.UTF8).ReadToEnd();
                        }
                    }
                    else
                    {
                        StreamReader sr;
                        try
                        {
                            // FileShare.ReadWrite lets the file open even while another process
                            // has it open for writing.
                            sr = new StreamReader(File.Open(OFD.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                        }
                        catch
                        {
                            MessageBox.Show("Failed to open config file " + OFD.FileName);
                            return;
                        }
                        setupString = sr.ReadToEnd();
                        sr.Close();
                    }
                    // reset runs only after the file text has been read, so a file that fails to
                    // open leaves the current session intact.
                    reset();
                    //load the file
                    diagnosticResults data = JsonConvert.DeserializeObject<diagnosticResults>(setupString);
                    // Every loaded field is assigned before createMeasurmentsFromPings and the
                    // table refreshes, the same order runSiteDiagnostics follows after a live run.
                    diagnosticPings = data.measurments;
                    beaconLocations = data.beacons;
                    CIRResults = data.CIRResults;
                    diagnosticPingsToAverage = data.pingsPerBeacon;
                    diagnosticBeaconID = data.diagnosticBeaconID;
                    createMeasurmentsFromPings();
                    updateBeaconTable();
                    updateMeasurmentsTable();
                    viewCIRButton.Enabled = true;
                    SiteConfigNeededText.Visible = false;
                    measurementText.Visible = false;
                }
            }
        }
        private void saveJSONButton_Click(object sender, EventArgs e)
        {

            // beaconLocations and the site's beacon list are indexed in parallel below, so their
            // lengths must match.
            if (beaconLocations.Count() != fullSiteDetails.GetBeacons().Length)
            {
                MessageBox.Show("Inconsistent data. Something's gone wrong");
                return;
            }
            int rovers = 0;
            SetupFile.JSONbeacon[] fullDetails = fullSiteDetails.GetBeacons();
            // Counts trailing entries with FID above 240 as rovers, as saveTmpVersionOfFiles does.
            while (beaconLocations[fullDetails.Length - 1 - rovers].FID > 240)
            {
                rovers++;
            }
            SetupFile.JSONRover[] roverDetails = fullSiteDetails.GetRovers();
            // The site must already hold exactly one rover record per trailing entry (no records
            // counts as zero); otherwise nothing is changed and the save is refused.
            if ((roverDetails == null ? 0 : roverDetails.Length) == rovers)
            {
                for (int i = 0; i < rovers; i++)
                {
                    // Rover i takes the delay from the i-th trailing site beacon and is then
                    // removed from the beacon list, so the file lists it only as a rover.
                    roverDetails[i].DelayMetres = fullDetails[fullDetails.Length - rovers + i].DelayMetres;
                    fullSiteDetails.removeBeacon((int)beaconLocations[fullDetails.Length - rovers + i].UniqID);
                }
            }
            else
            {
                MessageBox.Show("When calibrating rovers with the new format setup file please add all rovers to the config file before loading it into this tool");
                return;
            }
            SaveFileDialog SFD = new SaveFileDialog();
            SFD.Filter = "JSON|*.json";
            SFD.Title = "Save beacon file with delays";
            SFD.OverwritePrompt = true;
            if (SFD.ShowDialog() == DialogResult.OK)
            {
                //if we got a filename, save the file
                if (SFD.FileName != "")
                {
                    // writeSetup reports failure through its return value rather than an
                    // exception.
                    if (!fullSiteDetails.writeSetup(SFD.FileName))
                    {
                        MessageBox.Show("Failed to save setup file", "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            // Runs whether the dialog was saved, cancelled or failed, restoring the rovers to the
            // site's beacons to match the table.
            fullSiteDetails.SetBeacons(fullDetails);    // the rovers stay in the site's beacons, as in the table
        }
        private void RecalcButton_Click(object sender, EventArgs e)
        {
            calculateValues();
            updateBeaconTable();
        }
        private void DelayCalcMode_CheckedChanged(object sender, EventArgs e)
        {

            // Defaults for every mode; only survey mode replaces them with 20 and 50 below.
            rangeMismatchWarningThreshold = 0.2f;
            rangeMismatchErrorThreshold = 0.5f;
            if (beaconStatusMode.Checked)
            {
                RangesDataTable.Visible = false;
                BeaconStatusPanel.Visible = true;
                measurementText.Visible = false;
            }
            else
            {
                RangesDataTable.Visible = true;
                BeaconStatusPanel.Visible = false;
                // The "measure first" hint appears only when beacons are loaded but no
                // measurements exist yet.
                if ((beaconLocations == null) || (beaconLocations.Count == 0))
                {
                    measurementText.Visible = false;
                }
                else if ((measurments != null) && (measurments.Count > 0))
                {
                    measurementText.Visible = false;
                }
                else
                {
                    measurementText.Visible = true;
                }
                // Exactly one of the three option groups is shown, chosen by the mode buttons in
                // this order.
                if (DelayCalcMode.Checked)
                {
                    delayOptionsGroup.Visible = true;
                    diagOptionsGroup.Visible = false;
                    beaconSurveyGroup.Visible = false;
                }
                else if (beaconSurveyMode.Checked)
                {
                    rangeMismatchWarningThreshold = 20;
                    rangeMismatchErrorThreshold = 50;
                    delayOptionsGroup.Visible = false;
                    diagOptionsGroup.Visible = false;
                    beaconSurveyGroup.Visible = true;
                }
                else
                {
                    delayOptionsGroup.Visible = false;
                    diagOptionsGroup.Visible = true;
                    beaconSurveyGroup.Visible = false;
                }
            }
        }
        /// <summary>
        /// In diagnostic mode, opens the CIR chart for the beacon on the selected row. Nothing
        /// happens if no row is selected or no CIR has that ID.
        /// </summary>
        private void showCIR()
        {
            if (diagModeSelect.Checked)
            {
                int selectedRow = -1;
                if (RangesDataTable.SelectedRows.Count > 0)
                {
                    // A selected whole row is used first; otherwise the row of the first selected
                    // cell is used.
                    selectedRow = RangesDataTable.SelectedRows[0].Index;
                }
                else if (RangesDataTable.SelectedCells.Count > 0)
                {
                    selectedRow = RangesDataTable.SelectedCells[0].RowIndex;
                }
                if ((selectedRow >= 0) && (selectedRow < RangesDataTable.Rows.Count))
                {
                    // The second cell of the row is parsed as the beacon ID used to look up the
                    // CIR.
                    int selectedID = int.Parse(RangesDataTable.Rows[selectedRow].Cells[1].Value.ToString());
                    for (int i = 0; i < CIRResults.Count(); i++)
                    {
                        if (CIRResults[i].ID == selectedID)
                        {
                            CIRChartDisplay CCD = new CIRChartDisplay();
                            // The chart receives all diagnostic pings and the ping count, not only
                            // the row's own result.
                            CCD.setData(CIRResults[i], diagnosticPings, diagnosticPingsToAverage);
                            CCD.ShowDialog();
                            return;
                        }
                    }
                }
            }
        }
        private void RangesDataTable_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            showCIR();
        }
        private void saveMeasureButton_Click(object sender, EventArgs e)
        {
            SaveFileDialog SFD = new SaveFileDialog();
            SFD.Filter = "TXT|*.txt";
            SFD.Title = "Save measurments file";
            SFD.OverwritePrompt = true;

            if (SFD.ShowDialog() == DialogResult.OK)
            {
                //if we got a filename, save the file
                if (SFD.FileName != "")
                {
                    StreamWriter sw;
                    try
                    {
                        sw = new StreamWriter(File.Open(SFD.FileName, FileMode.Create));
                    }
                    catch
                    {
                        MessageBox.Show("Failed to open output file " + SFD.FileName);
                        return;
                    }
                    // Lines use the same format as the temp measurement file, so a saved file and
                    // the temp copy look alike.
                    for (int i = 0; i < measurments.Count; i++)
                    {
                        sw.WriteLine(GetBeaconIDFromIndex(measurments[i].index1) + "," + GetBeaconIDFromIndex(measurments[i].index2) + "," + measurments[i].Measured.ToString("F4", CultureInfo.InvariantCulture) + "," + measurments[i].count);
                    }
                    sw.Close();
                }
            }
        }
        private void readBeaconDataButton_Click(object sender, EventArgs e)
        {
            readBeaconInfo();
        }
        private void makeRover_Click(object sender, EventArgs e)
        {
            // With r rover records, the last r entries take the position and delay of the r
            // entries before them, and those earlier entries are then removed.
            int rovers = fullSiteDetails.GetRovers() == null ? 0 : fullSiteDetails.GetRovers().Length;
            for (int i = 0; i < rovers; i++)
            {
                // With 8 entries and 2 rovers, entry 7 copies entry 5 and entry 6 copies entry 4.
                beaconLocations[beaconLocations.Count - 1 - i].XPos = beaconLocations[beaconLocations.Count - 1 - rovers - i].XPos;
                beaconLocations[beaconLocations.Count - 1 - i].YPos = beaconLocations[beaconLocations.Count - 1 - rovers - i].YPos;
                beaconLocations[beaconLocations.Count - 1 - i].ZPos = beaconLocations[beaconLocations.Count - 1 - rovers - i].ZPos;
                beaconLocations[beaconLocations.Count - 1 - i].delay = beaconLocations[beaconLocations.Count - 1 - rovers - i].delay;
            }
            for (int i = 0; i < rovers; i++)
            {
                // The index is recomputed as the list shrinks. With 8 entries and 2 rovers, this
                // removes index 5, then index 4, leaving 6 entries with the rovers last.
                beaconLocations.RemoveAt(beaconLocations.Count - 1 - rovers);
            }
            updateBeaconTable();
        }
        private void Delay_16_4_Control_ValueChanged(object sender, EventArgs e)
        {
            // Each delay control marks its own slot changed, stores the value as a float, and
            // enables the write button, so only edited slots are sent by sendNewAntennaDelays.
            delaysChanged[0] = true;
            delays[0] = (float)Delay_16_4_Control.Value;
            updateAntennaDelayButton.Enabled = true;
        }
        private void Delay_64_4_Control_ValueChanged(object sender, EventArgs e)
        {
            delaysChanged[1] = true;
            delays[1] = (float)Delay_64_4_Control.Value;
            updateAntennaDelayButton.Enabled = true;
        }
        private void Delay_16_7_Control_ValueChanged(object sender, EventArgs e)
        {
            delaysChanged[2] = true;
            delays[2] = (float)Delay_16_7_Control.Value;
            updateAntennaDelayButton.Enabled = true;
        }
        private void Delay_64_7_Control_ValueChanged(object sender, EventArgs e)
        {
            delaysChanged[3] = true;
            delays[3] = (float)Delay_64_7_Control.Value;
            updateAntennaDelayButton.Enabled = true;
        }
        private void updateAntennaDelayButton_Click(object sender, EventArgs e)
        {
            sendNewAntennaDelays();
        }
        private void plotBeacons_Click(object sender, EventArgs e)
        {
            // Count > 3, so the plot dialog needs four or more beacons.
            if (beaconLocations.Count > 3)
            {
                dopDisplay dp = new dopDisplay(beaconLocations);
                dp.ShowDialog();
            }
            else
            {
                MessageBox.Show("Please set at least 3 beacons before attempting to plot");
            }
        }


        /// <summary>
        /// Tries to switch a connected rover into beacon mode and reports the outcome from which of
        /// two replies arrived.
        /// </summary>
        private void RoverToBeaconButton_Click(object sender, EventArgs e)
        {
            if (BeaconComSelect.SelectedIndex < 0)
            {
                newStatus("No serial port selected");
                return;
            }
            if (BeaconComs.isOpen)
            {
                BeaconComs.closeComPort();
            }
            if (BeaconComs.openComPort(basicCOMPorts[BeaconComSelect.SelectedIndex]))
            {
                byte[] cmdReply;
                bool stmCommandComplete = false;
                // A six-byte STM firmware reply counts as the STM side answering.
                if (BeaconComs.sendSTMCommand(0x17, out cmdReply, 1000) && cmdReply.Length >= 6)
                {
                    stmCommandComplete = true;
                }
                // enter LPC command mode
                BeaconComs.enterLPCMode();

                bool rebootCommandComplete = false;
                byte[] tmpPayload = new byte[2];
                tmpPayload[0] = 0; // channel mode
                tmpPayload[1] = 0; // 16 MHz
                // The same delay read used for slot 0 in readBeaconInfo serves here only as a
                // check that the LPC side answers; the value is discarded.
                if (BeaconComs.sendCommandAwaitReply(71, 0x41, out cmdReply, tmpPayload, true, 100) && cmdReply.Length >= 4)
                {
                    rebootCommandComplete = true;
                }
                // Sent in every case, before the outcome is reported.
                BeaconComs.enterBeaconMode();
                // Both answered: the rover is switched. Only the LPC answered: the unit is a
                // beacon or already in beacon mode. Only the STM answered: the switch failed.
                // Neither answered: the unit is reported as not responding.
                if (stmCommandComplete && rebootCommandComplete)
                {
                    MessageBox.Show("Rover set to beacon mode until next power cycle", "Done");
                }
                else
                {
                    if (rebootCommandComplete)
                    {
                        MessageBox.Show("Unit is a beacon or rover already in beacon mode.", "Done");
                    }
                    else
                    {
                        if (stmCommandComplete)
                        {
                            MessageBox.Show("Failed to set rover to beacon mode.", "Failed");
                        }
                        else
                        {
                            MessageBox.Show("Commands failed. Is the unit connected?", "Failed");
                        }
                    }
                }
                BeaconComs.closeComPort();
            }
        }

        private void addRoverButton_Click(object sender, EventArgs e)
        {
            addRover();
        }
    }
}
