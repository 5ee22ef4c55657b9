/*
 * Handles the beacon-survey side of the calibration form: grid clicks that flag beacons as fixed
 * references or measurements as usable, drag-and-drop loading of site and measurement files,
 * serial port listing, and the survey solver. beaconSurveyCalculate first runs a least-squares fit
 * with MPFit over four parameters per beacon (X, Y, Z, delay). Only beacons left free by the
 * "used" flags, the survey mode and the selected target IDs move in that fit. When the mode names
 * a structure of two to four beacons with known spacings, a second fit solves only that rigid
 * shape's pose (2D: position and heading; 3D: position and three angles).
 * calculate2DBeaconLocations or calculate3DBeaconLocations then turn the pose back into beacon
 * coordinates. The mode, the target IDs in beaconSurveyTarget and the beaconLocations and
 * measurments lists are form state shared between these handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.IO.Compression;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization;
using System.Windows.Forms.DataVisualization.Charting;
using System.Management;
using SetupFile;
using Newtonsoft.Json;
using MPFitLib;

namespace AntennaDelayCal
{
    public partial class AntennaDelayCal : Form
    {
        private void BeaconLocationsGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A click on the column header row reports RowIndex -1, so there is no beacon to move
            // to.
            if (e.RowIndex < 0) return;

            // The selected row is used rather than e.RowIndex; the bounds check below stops a
            // selection past the end of beaconLocations from indexing it.
            int selectedRow = -1;
            if (BeaconLocationsGrid.SelectedRows.Count > 0)
            {
                selectedRow = BeaconLocationsGrid.SelectedRows[0].Index;
            }
            else if (BeaconLocationsGrid.SelectedCells.Count > 0)
            {
                selectedRow = BeaconLocationsGrid.SelectedCells[0].RowIndex;
            }
            if (selectedRow >= 0 && selectedRow < beaconLocations.Count())
            {
                changeLocation(beaconLocations[selectedRow].FID);
            }
        }

        private void addBeaconButton_Click(object sender, EventArgs e)
        {
            addBeacon();
        }

        private void BeaconLocationsGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;

            // Column 0 is the "used" check box; toggling it marks the beacon as a fixed reference
            // for the survey.
            if (e.ColumnIndex == 0)
            {
                try
                {
                    // The scroll position is saved before the refresh and put back afterwards so
                    // the visible rows stay where they were; any exception from the toggle or the
                    // refresh is swallowed.
                    int offset = BeaconLocationsGrid.FirstDisplayedScrollingRowIndex;

                    beaconLocations[e.RowIndex].used = !beaconLocations[e.RowIndex].used;
                    updateBeaconTable();

                    BeaconLocationsGrid.FirstDisplayedScrollingRowIndex = offset;
                }
                catch { };
            }
        }

        private void RangesDataTable_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Column 6 is the "used" check box of the ranges table; it flips whether this
            // measurement feeds the survey and delay calculations.
            if (e.ColumnIndex == 6)
            {
                try
                {
                    int offset = RangesDataTable.FirstDisplayedScrollingRowIndex;

                    measurments[e.RowIndex].useForCalculations = !measurments[e.RowIndex].useForCalculations;
                    updateMeasurmentsTable();

                    RangesDataTable.FirstDisplayedScrollingRowIndex = offset;
                }
                catch { };
            }
        }

        /// <summary>
        /// Maps the survey mode to the number of beacons in the constrained structure; AllSingle
        /// and any other mode give 0, which turns off target matching and the constrained fit.
        /// </summary>
        int doConstrainedSurve()
        {
            if (surveType == surveyMode.OneSingle) return 1;
            if (surveType == surveyMode.TwoPair) return 2;
            if (surveType == surveyMode.ThreeTriangle) return 3;
            if (surveType == surveyMode.FourSquare) return 4;

            return 0;
        }

        private void beaconSurveyCalculate()
        {
            // roverWeight is reset to 1.0 on every run before any fit is started.
            roverWeight = 1.0;
            fullSurveyData fullData = new fullSurveyData();
            // Each slot of beaconIndex will hold the beaconLocations index of target beacon 1 to
            // 4; -1 means not found yet.
            fullData.beaconIndex = new int[] { -1, -1, -1, -1 };

            //get the list of measurments that we will be using
            measurmentsToUse = new List<measurment>();
            // A measurement is kept only if it is flagged for use and at least one of its two
            // beacons is a fixed reference. Each kept entry is a new measurment built from the
            // original, so the fit works on its own list.
            for (int i = 0; i < measurments.Count; i++)
            {
                if (measurments[i].useForCalculations)
                {
                    if (beaconLocations[measurments[i].index1].used || beaconLocations[measurments[i].index2].used)
                    {
                        measurmentsToUse.Add(new measurment(measurments[i]));
                    }
                }
            }

            // Parameter layout is four values per beacon: index i*4 is X, i*4+1 is Y, i*4+2 is Z
            // and i*4+3 is the delay.
            double[] inParam = new double[beaconLocations.Count * 4];
            mp_par[] param = new mp_par[inParam.Length];
            // Starts as the total parameter count and is reduced for each one fixed, leaving the
            // number of unknowns the fit must solve.
            int totalToSurvey = inParam.Length;
            for (int i = 0; i < inParam.Length; i++)
            {
                param[i] = new mp_par();
            }

            // The target FIDs must be read from the combo boxes before the loop below matches
            // beacons against beaconSurveyTarget.
            setSurveyTargetIDs();
            fullData.beaconIndex[0] = -1;
            fullData.beaconIndex[1] = -1;
            fullData.beaconIndex[2] = -1;
            fullData.beaconIndex[3] = -1;
            // These are the user-entered spacings between structure beacons; a distance whose box
            // is hidden for the mode is still copied but not used. There is no input for 1 to 4.
            fullData.pairDistance12 = (float)survey2Distance12.Value;
            fullData.pairDistance13 = (float)survey2Distance13.Value;
            fullData.pairDistance23 = (float)survey2Distance23.Value;
            fullData.pairDistance24 = (float)survey2Distance24.Value;
            fullData.pairDistance34 = (float)survey2Distance34.Value;
            fullData.pairDistance14 = 0.0f;
            fullData.beaconsInStructure = doConstrainedSurve();
            // For a four-beacon structure, the 1 to 4 distance is derived. The code takes the
            // angle at beacon 2 in triangle 1-2-3 and the angle at beacon 2 in triangle 4-2-3,
            // adds them, and applies the law of cosines. Example with 12=1, 13=1, 23=1.414, 24=1,
            // 34=1: both angles are 45 degrees, the sum is 90, and 14 = sqrt(1+1-0) = 1.414.
            if (fullData.beaconsInStructure == 4)
            {
                double distSq12 = fullData.pairDistance12 * fullData.pairDistance12;
                double distSq13 = fullData.pairDistance13 * fullData.pairDistance13;
                double distSq24 = fullData.pairDistance24 * fullData.pairDistance24;
                double distSq23 = fullData.pairDistance23 * fullData.pairDistance23;
                double distSq34 = fullData.pairDistance34 * fullData.pairDistance34;

                double theta1prime = Math.Acos((distSq12 + distSq23 - distSq13) / (2 * fullData.pairDistance12 * fullData.pairDistance23));
                double theta2prime = Math.Acos((distSq24 + distSq23 - distSq34) / (2 * fullData.pairDistance24 * fullData.pairDistance23));

                fullData.pairDistance14 = (float)Math.Sqrt(distSq12 + distSq24 - 2 * fullData.pairDistance12 * fullData.pairDistance24 * Math.Cos(theta1prime + theta2prime));
            }

            for (int i = 0; i < beaconLocations.Count; i++)
            {
                // Current table values are the starting guesses for the fit.
                inParam[i * 4] = beaconLocations[i].XPos;
                inParam[i * 4 + 1] = beaconLocations[i].YPos;
                inParam[i * 4 + 2] = beaconLocations[i].ZPos;
                inParam[i * 4 + 3] = beaconLocations[i].delay;
                // Beacons marked used are fixed references: their X, Y and Z never move.
                if (beaconLocations[i].used)
                {
                    param[i * 4].isFixed = 1;
                    param[i * 4 + 1].isFixed = 1;
                    param[i * 4 + 2].isFixed = 1;
                    totalToSurvey -= 3;
                }
                else
                {
                    // In "survey all" mode every unused beacon is free. In the constrained modes
                    // only an unused beacon whose FID matches one of the first beaconsInStructure
                    // targets stays free, and its index is recorded in that target's slot.
                    if (!SurveyAllRadio.Checked)
                    {
                        bool beaconToBeFixed = true;
                        for (int c = 0; c < fullData.beaconsInStructure; c++)
                        {
                            if (beaconLocations[i].FID == beaconSurveyTarget[c])
                            {
                                fullData.beaconIndex[c] = i;
                                beaconToBeFixed = false;
                            }
                        }

                        if (beaconToBeFixed)
                        {
                            param[i * 4].isFixed = 1;
                            param[i * 4 + 1].isFixed = 1;
                            param[i * 4 + 2].isFixed = 1;
                            totalToSurvey -= 3;
                        }
                    }
                }
                // The isFixed check keeps a Z that is already fixed from being subtracted from
                // totalToSurvey a second time.
                if(BeaconSurvey2dMode.Checked && param[i * 4 + 2].isFixed == 0)
                {
                    param[i * 4 + 2].isFixed = 1;
                    totalToSurvey -= 1;
                }
                // The delay is fixed for every beacon, so this survey solves positions only.
                param[i * 4 + 3].isFixed = 1;
                totalToSurvey -= 1;
            }

            for (int i = 0; i < fullData.beaconsInStructure; i++)
            {
                // A target ID with no matching beacon, or matching only a used beacon, leaves its
                // slot at -1 and stops the survey here.
                if (fullData.beaconIndex[i] < 0)
                {
                    MessageBox.Show("Failed to look up survey pair in array!!!!!!!111oneone");
                    return;
                }
            }

            //do least squares
            if (totalToSurvey > measurmentsToUse.Count)
            {
                // The fit needs at least one measurement per unknown. Example: two free beacons in
                // 3D give 6 unknowns, so at least 6 kept measurements are needed.
                MessageBox.Show("Insufficent measurments avalible to calculate required values.");
                return;
            }

            mp_result fitResult = new mp_result(inParam.Length);
            // MPFit.Solve refines inParam in place using the residual function and
            // measurmentsToUse as its private data; a status of zero or below is a failure, and
            // the form keeps its old values.
            if (MPFit.Solve(FitMeasureDelayPosNoFixedHeading, measurmentsToUse.Count, inParam.Length, inParam, param, null, measurmentsToUse, ref fitResult, null) <= 0)
            {
                MessageBox.Show("least squares failed for some reason");
                return;
            }

            //That seemed to work, update the property list with the new parameters.
            for (int i = 0; i < beaconLocations.Count; i++)
            {
                // Only non-reference beacons are written back, rounded to 3 decimal places, which
                // is millimetres given the metre-to-centimetre scaling in the messages below.
                if (!beaconLocations[i].used)
                {
                    beaconLocations[i].XPos = roundToDP(inParam[i * 4], 3);
                    beaconLocations[i].YPos = roundToDP(inParam[i * 4 + 1], 3);
                    beaconLocations[i].ZPos = roundToDP(inParam[i * 4 + 2], 3);
                }
            }

            updateBeaconTable();

            // The unconstrained result just written into beaconLocations is the starting point for
            // the constrained fit. fullData.beacons refers to that same list, and the location
            // helpers use it to choose which side of the 1 to 2 line each further beacon lies on.
            if (fullData.beaconsInStructure >= 2)
            {
                fullData.measurments = measurmentsToUse;
                fullData.beacons = beaconLocations;


                //do constrained calcs.
                double XPosDelta = beaconLocations[fullData.beaconIndex[1]].XPos - beaconLocations[fullData.beaconIndex[0]].XPos;
                // These deltas run from target beacon 1 to target beacon 2 in the unconstrained
                // solution.
                double YPosDelta = beaconLocations[fullData.beaconIndex[1]].YPos - beaconLocations[fullData.beaconIndex[0]].YPos;
                double ZPosDelta = beaconLocations[fullData.beaconIndex[1]].ZPos - beaconLocations[fullData.beaconIndex[0]].ZPos;
                double distInXY = Math.Sqrt(XPosDelta * XPosDelta + YPosDelta * YPosDelta);
                double distIn3D = Math.Sqrt(XPosDelta * XPosDelta + YPosDelta * YPosDelta + ZPosDelta * ZPosDelta);

                if (BeaconSurvey2dMode.Checked)
                {
                    // Reports how far the unconstrained pair spacing is from the entered distance,
                    // times 100 to give centimetres.
                    MessageBox.Show("2D distance is " + (100 * Math.Abs(distInXY - fullData.pairDistance12)).ToString("F1") + " cm from expected without constraint");

                    // The 2D structure has fixed shape, so only three parameters are fitted: X and
                    // Y of beacon 1 and the heading of the line from beacon 1 to beacon 2, in
                    // radians, starting from the unconstrained heading.
                    inParam = new double[3];
                    param = new mp_par[3];

                    for (int i = 0; i<param.Length; i++)
                    {
                        param[i] = new mp_par();
                    }

                    inParam[0] = beaconLocations[fullData.beaconIndex[0]].XPos;
                    inParam[1] = beaconLocations[fullData.beaconIndex[0]].YPos;
                    double heading = Math.Atan2(YPosDelta, XPosDelta);
                    inParam[2] = heading;

                    fitResult = new mp_result(inParam.Length);
                    if (MPFit.Solve(Fit2DBeaconPair, measurmentsToUse.Count, inParam.Length, inParam, param, null, fullData, ref fitResult, null) <= 0)
                    {
                        MessageBox.Show("Constrained 2D position calulation failed!");
                        return;
                    }

                    List<double[]> positionResult;
                    // The fitted pose is turned back into X and Y for every structure beacon; Z is
                    // left at the value from the first fit.
                    calculate2DBeaconLocations(fullData, inParam, out positionResult);

                    for (int i = 0; i < fullData.beaconsInStructure; i++)
                    {
                        beaconLocations[fullData.beaconIndex[i]].XPos = positionResult[i][0];
                        beaconLocations[fullData.beaconIndex[i]].YPos = positionResult[i][1];
                    }

                    updateBeaconTable();

                }
                else
                {

                    MessageBox.Show("3D distance is " + (100 * Math.Abs(distIn3D - fullData.pairDistance12)).ToString("F1") + " cm from expected without constraint");

                    // The 3D pose is six parameters: beacon 1 X, Y and Z in slots 0 to 2, then
                    // roll, pitch and yaw in slots 3 to 5 as used by applyRotation.
                    inParam = new double[6];
                    param = new mp_par[6];

                    for (int i = 0; i < 6; i++)
                    {
                        param[i] = new mp_par();
                    }

                    inParam[0] = beaconLocations[fullData.beaconIndex[0]].XPos;
                    inParam[1] = beaconLocations[fullData.beaconIndex[0]].YPos;
                    inParam[2] = beaconLocations[fullData.beaconIndex[0]].ZPos;
                    // With roll zero, applyRotation maps the baseline (d12,0,0) to y =
                    // d12*sin(yaw) and z = -d12*cos(yaw)*sin(pitch). These two lines invert that
                    // to seed yaw and pitch from the unconstrained deltas.
                    inParam[5] = Math.Asin(YPosDelta / fullData.pairDistance12);
                    try
                    {
                        inParam[4] = Math.Asin(-ZPosDelta / (Math.Cos(inParam[5]) * fullData.pairDistance12));
                    }
                    catch
                    {
                        inParam[4] = 0.0;
                    }
                    if (double.IsNaN(inParam[4]))   // Asin gives NaN, not an exception, out of its range
                    {
                        inParam[4] = 0.0;
                    }
                    // Roll, a turn about the 1 to 2 baseline, starts at zero.
                    inParam[3] = 0.0;

                    fitResult = new mp_result(inParam.Length);
                    if (MPFit.Solve(Fit3DBeaconPair, measurmentsToUse.Count, inParam.Length, inParam, param, null, fullData, ref fitResult, null) <= 0)
                    {
                        MessageBox.Show("Constrained 3D position calulation failed!");
                        return;
                    }

                    
                    List<double[]> positionResult;
                    // The fitted 3D pose sets X, Y and Z of every structure beacon.
                    calculate3DBeaconLocations(fullData, inParam, out positionResult);

                    for (int i = 0; i < fullData.beaconsInStructure; i++)
                    {
                        beaconLocations[fullData.beaconIndex[i]].XPos = positionResult[i][0];
                        beaconLocations[fullData.beaconIndex[i]].YPos = positionResult[i][1];
                        beaconLocations[fullData.beaconIndex[i]].ZPos = positionResult[i][2];
                    }

                    updateBeaconTable();
                }
            }


            // Save is enabled after a successful survey; JSON save also needs site details with
            // beacons.
            safeEnableControl(saveButton, true);
            if (fullSiteDetails.GetBeacons() != null)
            {
                safeEnableControl(saveJSONButton, true);
            }
        }


        /// <summary>
        /// Turns a 2D pose (beacon 1 X, Y and heading) into coordinates for 2 to 4 beacons. It
        /// returns false with an empty list for a structure size outside 2 to 4 or a pose that is
        /// not three values. Beacon 2 lies d12 along the heading.
        /// </summary>
        private static bool calculate2DBeaconLocations(fullSurveyData fullData, double[] positionSolution, out List<double[]> beaconPos)
        {
            beaconPos = new List<double[]>();
            if (fullData.beaconsInStructure < 2 || fullData.beaconsInStructure > 4)
            {
                return false;
            }
            if (positionSolution.Length != 3)
            {
                return false;
            }
            for (int i = 0; i < fullData.beaconsInStructure; i++)
            {
                beaconPos.Add(new double[2]);
            }


            beaconPos[0][0] = positionSolution[0];
            beaconPos[0][1] = positionSolution[1];
            beaconPos[1][0] = positionSolution[0] + Math.Cos(positionSolution[2]) * fullData.pairDistance12;
            beaconPos[1][1] = positionSolution[1] + Math.Sin(positionSolution[2]) * fullData.pairDistance12;

            if (fullData.beaconsInStructure == 2)
            {
                return true;
            }

            // Beacon 3 is placed in a local frame with beacon 1 at the origin and the x axis
            // toward beacon 2: x = (d12^2 + d13^2 - d23^2) / (2*d12), y = sqrt(d13^2 - x^2).
            // Example: d12=4, d13=3, d23=5 gives x=0, y=3.
            double distSq12 = fullData.pairDistance12 * fullData.pairDistance12;
            double distSq13 = fullData.pairDistance13 * fullData.pairDistance13;
            double distSq23 = fullData.pairDistance23 * fullData.pairDistance23;

            // This heading is taken from the beacon list, not from the fitted pose; it is used
            // only to pick the sign of y.
            double heading = Math.Atan2(fullData.beacons[fullData.beaconIndex[1]].YPos - fullData.beacons[fullData.beaconIndex[0]].YPos, fullData.beacons[fullData.beaconIndex[1]].XPos - fullData.beacons[fullData.beaconIndex[0]].XPos);
            double solutionX = (distSq12 + distSq13 - distSq23) / (2 * fullData.pairDistance12);
            double solutionY = Math.Sqrt(distSq13 - solutionX * solutionX);

            double solveRightSolutionHeading = Math.Atan2(fullData.beacons[fullData.beaconIndex[2]].YPos - fullData.beacons[fullData.beaconIndex[0]].YPos, fullData.beacons[fullData.beaconIndex[2]].XPos - fullData.beacons[fullData.beaconIndex[0]].XPos);
            // A negative sine of the angle from the 1 to 2 direction to the 1 to 3 direction puts
            // beacon 3 clockwise of the baseline in the current positions, so the mirror solution
            // with negative y is taken.
            if (Math.Sin(solveRightSolutionHeading - heading) < 0)
            {
                solutionY = -solutionY;
            }

            // Rotates the local (x, y) by the fitted heading and adds beacon 1's position.
            beaconPos[2][0] = positionSolution[0] + Math.Cos(positionSolution[2]) * solutionX - Math.Sin(positionSolution[2]) * solutionY;
            beaconPos[2][1] = positionSolution[1] + Math.Cos(positionSolution[2]) * solutionY + Math.Sin(positionSolution[2]) * solutionX;

            if (fullData.beaconsInStructure == 3)
            {
                return true;
            }

            // Beacon 4 uses the same construction with the derived 1 to 4 distance and the 2 to 4
            // distance, and its side is chosen the same way.
            double distSq14 = fullData.pairDistance14 * fullData.pairDistance14;
            double distSq24 = fullData.pairDistance24 * fullData.pairDistance24;

            double solutionX_4 = (distSq12 + distSq14 - distSq24) / (2 * fullData.pairDistance12);
            double solutionY_4 = Math.Sqrt(distSq14 - solutionX_4 * solutionX_4);

            double solveRightSolutionHeading_4 = Math.Atan2(fullData.beacons[fullData.beaconIndex[3]].YPos - fullData.beacons[fullData.beaconIndex[0]].YPos, fullData.beacons[fullData.beaconIndex[3]].XPos - fullData.beacons[fullData.beaconIndex[0]].XPos);
            if (Math.Sin(solveRightSolutionHeading_4 - heading) < 0)
            {
                solutionY_4 = -solutionY_4;
            }

            beaconPos[3][0] = positionSolution[0] + Math.Cos(positionSolution[2]) * solutionX_4 - Math.Sin(positionSolution[2]) * solutionY_4;
            beaconPos[3][1] = positionSolution[1] + Math.Cos(positionSolution[2]) * solutionY_4 + Math.Sin(positionSolution[2]) * solutionX_4;

            return true;
        }


        /// <summary>
        /// Rotates a 3-vector by three angles in radians. xyzOut stays all zero if the input is not
        /// length 3. With all angles zero the matrix is the identity. With only yaw set, (d,0,0)
        /// becomes (d*cos(yaw), d*sin(yaw), 0), which matches the 2D heading.
        /// </summary>
        private static void applyRotation(double[] xyzIn, double roll, double pitch, double yaw, out double[] xyzOut)
        {
            xyzOut = new double[3];
            if (xyzIn.Length != 3)
            {
                return;
            }

            double cosAlpha = Math.Cos(roll);
            double cosBeta = Math.Cos(pitch);
            double cosGamma = Math.Cos(yaw);
            double sinAlpha = Math.Sin(roll);
            double sinBeta = Math.Sin(pitch);
            double sinGamma = Math.Sin(yaw);

            /*
            roll       is rotation about the y axis
            pitch is rotation about the x axis (moves the xz plane "up" or "down")
            yaw        is the rotation about the z axis 
            */

            xyzOut[0] =     xyzIn[0] * (cosBeta) * (cosGamma)               
                        +   xyzIn[1] * (-cosBeta) * (sinGamma)              
                        +   xyzIn[2] * (sinBeta);
 
            xyzOut[1] =     xyzIn[0] * ((cosGamma) * (sinAlpha) * (sinBeta) + (cosAlpha) * (sinGamma))    
                        +   xyzIn[1] * ((cosAlpha) * (cosGamma) - (sinAlpha) * (sinBeta) * (sinGamma))    
                        +   xyzIn[2] * (-cosBeta) * (sinAlpha);
            
            xyzOut[2] =     xyzIn[0] * ((-cosAlpha) * (cosGamma) * (sinBeta) + (sinAlpha) * (sinGamma))
                        +   xyzIn[1] * ((cosGamma) * (sinAlpha) + (cosAlpha) * (sinBeta) * (sinGamma))
                        +   xyzIn[2] * (cosAlpha) * (cosBeta);

        }


        /// <summary>
        /// The 3D form of calculate2DBeaconLocations: it returns false with an empty list for a
        /// structure size outside 2 to 4 or a pose that is not six values. Each structure beacon is
        /// built in a local plane through beacon 1 with x toward beacon 2 and z = 0, then rotated
        /// by roll, pitch and yaw and offset by beacon 1's position.
        /// </summary>
        private static bool calculate3DBeaconLocations(fullSurveyData fullData, double[] positionSolution, out List<double[]> beaconPos)
        {
            beaconPos = new List<double[]>();
            if (fullData.beaconsInStructure < 2 || fullData.beaconsInStructure > 4)
            {
                return false;
            }
            if (positionSolution.Length != 6)
            {
                return false;
            }
            for (int i = 0; i < fullData.beaconsInStructure; i++)
            {
                beaconPos.Add(new double[3]);
            }

            beaconPos[0][0] = positionSolution[0];
            beaconPos[0][1] = positionSolution[1];
            beaconPos[0][2] = positionSolution[2];

            // baseBeacon12 is reused as the local-frame vector for beacons 2, 3 and 4 in turn; its
            // Z is reset to zero before each rotation.
            double[] baseBeacon12 = new double[3];

            baseBeacon12[0] = fullData.pairDistance12;
            baseBeacon12[1] = 0.0;
            baseBeacon12[2] = 0.0;

            double[] result;

            applyRotation(baseBeacon12, positionSolution[3], positionSolution[4], positionSolution[5], out result);
            beaconPos[1][0] = positionSolution[0] + result[0];
            beaconPos[1][1] = positionSolution[1] + result[1];
            beaconPos[1][2] = positionSolution[2] + result[2];

            if (fullData.beaconsInStructure == 2)
            {
                return true;
            }

            double distSq12 = fullData.pairDistance12 * fullData.pairDistance12;
            double distSq13 = fullData.pairDistance13 * fullData.pairDistance13;
            double distSq23 = fullData.pairDistance23 * fullData.pairDistance23;

            // As in the 2D case, this heading and the one below come from the beacon list and only
            // choose the sign of the local y, measured in the XY plane.
            double heading = Math.Atan2(fullData.beacons[fullData.beaconIndex[1]].YPos - fullData.beacons[fullData.beaconIndex[0]].YPos, fullData.beacons[fullData.beaconIndex[1]].XPos - fullData.beacons[fullData.beaconIndex[0]].XPos);

            // Same law-of-cosines placement as the 2D case: x along the baseline, y perpendicular
            // within the structure's plane.
            baseBeacon12[0] = (distSq12 + distSq13 - distSq23) / (2 * fullData.pairDistance12);
            baseBeacon12[1] = Math.Sqrt(distSq13 - baseBeacon12[0] * baseBeacon12[0]);
  
            double solveRightSolutionHeading = Math.Atan2(fullData.beacons[fullData.beaconIndex[2]].YPos - fullData.beacons[fullData.beaconIndex[0]].YPos, fullData.beacons[fullData.beaconIndex[2]].XPos - fullData.beacons[fullData.beaconIndex[0]].XPos);
            if (Math.Sin(solveRightSolutionHeading - heading) < 0)
            {
                baseBeacon12[1] = -baseBeacon12[1];
            }

            baseBeacon12[2] = 0.0;

            applyRotation(baseBeacon12, positionSolution[3], positionSolution[4], positionSolution[5], out result);
            
            beaconPos[2][0] = positionSolution[0] + result[0];
            beaconPos[2][1] = positionSolution[1] + result[1];
            beaconPos[2][2] = positionSolution[2] + result[2];

            if (fullData.beaconsInStructure == 3)
            {
                return true;
            }

            double distSq14 = fullData.pairDistance14 * fullData.pairDistance14;
            double distSq24 = fullData.pairDistance24 * fullData.pairDistance24;

            // Beacon 4 uses the derived 1 to 4 distance with the 2 to 4 distance, on the side
            // given by its current position relative to the 1 to 2 line.
            baseBeacon12[0] = (distSq12 + distSq14 - distSq24) / (2 * fullData.pairDistance12);
            baseBeacon12[1] = Math.Sqrt(distSq14 - baseBeacon12[0] * baseBeacon12[0]);
            
            double solveRightSolutionHeading_4 = Math.Atan2(fullData.beacons[fullData.beaconIndex[3]].YPos - fullData.beacons[fullData.beaconIndex[0]].YPos, fullData.beacons[fullData.beaconIndex[3]].XPos - fullData.beacons[fullData.beaconIndex[0]].XPos);
            if (Math.Sin(solveRightSolutionHeading_4 - heading) < 0)
            {
                baseBeacon12[1] = -baseBeacon12[1];
            }

            baseBeacon12[2] = 0.0;

            applyRotation(baseBeacon12, positionSolution[3], positionSolution[4], positionSolution[5], out result);
            beaconPos[3][0] = positionSolution[0] + result[0];
            beaconPos[3][1] = positionSolution[1] + result[1];
            beaconPos[3][2] = positionSolution[2] + result[2];
            
            return true;
        }
    

        private void beaconSurveyCalc_Click(object sender, EventArgs e)
        {
            beaconSurveyCalculate();
        }

        /// <summary>
        /// Sets the survey mode from the checked radio button; a later check in this list wins if
        /// more than one reads checked. The structure size controls which target selectors are
        /// enabled: one for any constrained mode, two for pair and above, three for triangle and
        /// above, four for square. It also controls which distance boxes and their R labels are
        /// shown.
        /// </summary>
        private void SurveyAllRadio_CheckedChanged(object sender, EventArgs e)
        {
            if (SurveyAllRadio.Checked)
                surveType = surveyMode.AllSingle;
            if (survey2Radio.Checked)
                surveType = surveyMode.TwoPair;
            if (surveyOneRadio.Checked)
                surveType = surveyMode.OneSingle;
            if (survey4Radio.Checked)
                surveType = surveyMode.FourSquare;
            if (survey3Radio.Checked)
                surveType = surveyMode.ThreeTriangle;

            beaconSurveyIDSelect.Enabled = surveType != surveyMode.AllSingle;
            beacon2SurveyIDSelect.Enabled = surveType == surveyMode.TwoPair || surveType == surveyMode.ThreeTriangle || surveType == surveyMode.FourSquare;
            beaconSurveyIDSelect3.Enabled = surveType == surveyMode.ThreeTriangle || surveType == surveyMode.FourSquare;
            beaconSurveyIDSelect4.Enabled = surveType == surveyMode.FourSquare;
            survey2Distance12.Visible = surveType == surveyMode.TwoPair || surveType == surveyMode.ThreeTriangle || surveType == surveyMode.FourSquare;
            survey2Distance13.Visible = surveType == surveyMode.ThreeTriangle || surveType == surveyMode.FourSquare;
            survey2Distance23.Visible = surveType == surveyMode.ThreeTriangle || surveType == surveyMode.FourSquare;
            survey2Distance24.Visible = surveType == surveyMode.FourSquare;
            survey2Distance34.Visible = surveType == surveyMode.FourSquare;

            R12a.Visible = survey2Distance12.Visible;
            R12b.Visible = survey2Distance12.Visible;
            R13a.Visible = survey2Distance13.Visible;
            R13b.Visible = survey2Distance13.Visible;
            R24a.Visible = survey2Distance24.Visible;
            R24b.Visible = survey2Distance24.Visible;
            R23a.Visible = survey2Distance23.Visible;
            R23b.Visible = survey2Distance23.Visible;
            R34a.Visible = survey2Distance34.Visible;
            R34b.Visible = survey2Distance34.Visible;
        }

        /// <summary>
        /// Keeps the first two target selectors from naming the same beacon by moving the second
        /// one to index 1, or to index 0 when the first is at 0. This needs at least two items, and
        /// selectors 3 and 4 are not checked.
        /// </summary>
        private void beaconSurveyIDSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (beaconSurveyIDSelect.Items.Count > 1)
            {
                if (beacon2SurveyIDSelect.SelectedIndex == beaconSurveyIDSelect.SelectedIndex)
                {
                    if (beaconSurveyIDSelect.SelectedIndex == 0)
                        beacon2SurveyIDSelect.SelectedIndex = 1;
                    else
                        beacon2SurveyIDSelect.SelectedIndex = 0;
                }
            }
        }

        private void beacon2SurveyIDSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Mirror of the handler above: when the second selector matches the first, the first
            // selector is the one moved.
            if (beacon2SurveyIDSelect.Items.Count > 1 && beacon2SurveyIDSelect.SelectedIndex == beaconSurveyIDSelect.SelectedIndex)
            {
                if (beacon2SurveyIDSelect.SelectedIndex == 0)
                    beaconSurveyIDSelect.SelectedIndex = 1;
                else
                    beaconSurveyIDSelect.SelectedIndex = 0;
            }
        }

        private void RangesDataTable_ColumnHeaderMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == 6) //column is the "used" check box
            {
                if (measurments.Count > 0)
                {
                    // The new state is the inverse of the first row's flag, so a mixed list
                    // becomes all on or all off in one double-click.
                    bool newState = !measurments[0].useForCalculations;
                    for (int i = 0; i < measurments.Count; i++)
                    {
                        measurments[i].useForCalculations = newState;
                    }
                    int offset = RangesDataTable.FirstDisplayedScrollingRowIndex;
                    updateMeasurmentsTable();
                    RangesDataTable.FirstDisplayedScrollingRowIndex = offset;
                }
            }
        }

        private void BeaconLocationsGrid_ColumnHeaderMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == 0) //column is the "used" check box
            {
                if (beaconLocations.Count > 0)
                {
                    // Same all-on/all-off toggle for the beacon "used" flags, keyed on the first
                    // beacon.
                    bool newState = !beaconLocations[0].used;
                    for (int i = 0; i < beaconLocations.Count; i++)
                    {
                        beaconLocations[i].used = newState;
                    }
                    int offset = BeaconLocationsGrid.FirstDisplayedScrollingRowIndex;
                    updateBeaconTable();
                    BeaconLocationsGrid.FirstDisplayedScrollingRowIndex = offset;
                }
            }
        }

        private void viewCIRButton_Click(object sender, EventArgs e)
        {
            showCIR();
        }

        private void setSurveyTargetIDs()
        {
            // Copies the selected FID of each of the four selectors into beaconSurveyTarget, using
            // 0 when nothing is selected. The items must be boxed uint values for the cast to
            // succeed.
            ComboBox[] surveyIDSelects = { beaconSurveyIDSelect, beacon2SurveyIDSelect, beaconSurveyIDSelect3, beaconSurveyIDSelect4 };
            for (int i = 0; i < surveyIDSelects.Length; i++)
            {
                beaconSurveyTarget[i] = surveyIDSelects[i].SelectedItem != null ? (uint)surveyIDSelects[i].SelectedItem : 0;
            }
        }

        private void beaconGroupBox_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops are accepted; any other data leaves the drop effect unset, so the
            // drop is refused.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        private void beaconGroupBox_DragDrop(object sender, DragEventArgs e)
        {
            // Only the first dropped file is read as the site config.
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
            readBeaconJson(files[0]);
            // Once beacons exist, the prompt switches from asking for a site config to asking for
            // measurements, and connecting to a beacon is allowed.
            if (beaconLocations.Count > 0)
            {
                SiteConfigNeededText.Visible = false;
                measurementText.Visible = true;
                BeaconConnectButton.Enabled = true;
            }
        }

        private void Measurments_DragEnter(object sender, DragEventArgs e)
        {
            beaconGroupBox_DragEnter(sender, e);
        }

        private void Measurments_DragDrop(object sender, DragEventArgs e)
        {
            // Measurements refer to beacons by index, so they are refused until a site config has
            // filled the beacon table.
            if (beaconLocations.Count == 0)
            {
                newStatus("Drop a site config file on the beacon table first");
                return;
            }
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
            // As with the beacon drop, only the first file is read.
            readMeasurmentFile(files[0]);
            measurementText.Visible = false;
            if (DelayCalcMode.Checked)
            {   // the survey and diagnostic modes keep the delays they have
                calculateValues();
                updateBeaconTable();
            }
            // Recalculate and survey become available once measurements are loaded.
            safeEnableControl(RecalcButton, true);
            safeEnableControl(beaconSurveyCalc, true);
        }

        private void PortRefreshButton_Click_1(object sender, EventArgs e)
        {
            // The port list is rebuilt from the ports present now, and the first one is selected
            // if there are any.
            basicCOMPorts = SerialPort.GetPortNames();
            BeaconComSelect.Items.Clear();
            BeaconComSelect.Items.AddRange(basicCOMPorts);
            if (basicCOMPorts.Length > 0)
            {
                BeaconComSelect.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds designer-created components and can be null when none were added.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
