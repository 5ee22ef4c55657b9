/*
 * Estimates geometric, horizontal and vertical dilution of precision for a point at a fixed height
 * among a set of beacons. setBeacons must be called first, because it copies the positions of
 * qualifying beacons into a matrix and sets the count that DOPCalculate relies on. For each query
 * point, DOPCalculate orders beacons by horizontal distance and keeps the nearest maxBeaconsToUse.
 * It drops any whose range isUsableRange rejects, then derives the DOP values from the inverse of
 * H transposed times H, scaled by the stored range variance. Values that are non-finite or above
 * invalidFlag, or that cannot be computed because no range is usable, come back as invalidFlag.
 */
using MathNet.Numerics.LinearAlgebra;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AntennaDelayCal
{
    class DOPCalculator
    {
        MathNet.Numerics.LinearAlgebra.Matrix<double> BeaconLocations;
        private double frequencyToUse = 3993.6;
        public int maxBeaconsToUse = 8;
        /// <summary>
        /// Holds a variance, not a standard deviation: the default 0.0009 equals 0.03 squared.
        /// </summary>
        private double rangeErrorSigma = 0.0009;
        public DOPCalculator()
        {

        }

        public void setSigma(double value)
        {
            // Squared because DOPCalculate multiplies the covariance by this value directly;
            // setSigma(0.05) stores 0.0025.
            rangeErrorSigma = value*value;
        }

        public void setFrequency(double value)
        {
            frequencyToUse = value;
        }
        int beaconCount = 0;
        public void setBeacons(List<beacon> beaconData)
        {
            // Counting first sizes the matrix exactly; the second loop applies the same filter in
            // the same order, so row k holds the k-th beacon that is used and has FID at most 200.
            beaconCount = 0;
            for (int index = 0; index < beaconData.Count; index++)
            {
                if (beaconData[index].used && beaconData[index].FID <= 200)
                {
                    beaconCount++;
                }
            }
            BeaconLocations = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(beaconCount, 3);
            int index2 = 0;
            for (int index = 0; index < beaconData.Count; index++)
            {
                if (beaconData[index].used && beaconData[index].FID <= 200)
                {

                    BeaconLocations[index2, 0] = beaconData[index].XPos;
                    BeaconLocations[index2, 1] = beaconData[index].YPos;
                    BeaconLocations[index2, 2] = beaconData[index].ZPos;
                    index2++;
                }
            }
        }
        public int maxRange = 60;
        public double height = 1;
        const int minRange = 0;
        public bool useGroundBounce = false;
        
        /// <summary>
        /// Accepts ranges between minRange and maxRange inclusive; with useGroundBounce on, it also
        /// rejects the band between RM and UM, computed from both heights at frequencyToUse minus
        /// and plus 375.
        /// </summary>
        bool isUsableRange(double height1, double height2, double range)
        {
            if (range > maxRange)
                return false;
            if (range < minRange)
                return false;
            if (!useGroundBounce)
                return true;
            // With the default 3993.6 this is 299.792458/3618.6, about 0.0828; at height 1 for
            // both ends RM is about 3.993/0.1657, roughly 24.1, and UM is about 29.1, so ranges
            // between them are rejected.
            double pulseWidth = (299792458 / 1e6) / (frequencyToUse - 375);
            double departureTime1 = Math.Sqrt(4 * height1 * height1 - pulseWidth * pulseWidth);
            double departureTime2 = Math.Sqrt(4 * height2 * height2 - pulseWidth * pulseWidth);
            double RM = (departureTime1 * departureTime2) / (2 * pulseWidth);

            pulseWidth = (299792458 / 1e6) / (frequencyToUse + 375);
            departureTime1 = Math.Sqrt(4 * height1 * height1 - pulseWidth * pulseWidth);
            departureTime2 = Math.Sqrt(4 * height2 * height2 - pulseWidth * pulseWidth);
            double UM = (departureTime1 * departureTime2) / (2 * pulseWidth);

            // If twice a height is below pulseWidth, Sqrt gives NaN, both comparisons fail and the
            // range counts as usable.
            if (range < UM && range > RM)
                return false;
            return true;
        }

        /// <summary>
        /// Keeps ranges ascending with indexs matching: the new entry goes before the first larger
        /// one, later entries shift down and the last is dropped; a range not smaller than any
        /// entry is discarded, and ties go after existing entries.
        /// </summary>
        void insertIntoList(int index, double range, ref int[] indexs, ref double[] ranges)
        {
            for (int i = 0; i < indexs.Length; i++)
            {
                if (range < ranges[i])
                {
                    for (int j = indexs.Length - 1; j > i; j--)
                    {
                        ranges[j] = ranges[j - 1];
                        indexs[j] = indexs[j - 1];
                    }
                    ranges[i] = range;
                    indexs[i] = index;
                    return;
                }
            }
        }
        /// <summary>
        /// Linear scan of only the first beaconsToUse entries of distanceOrder.
        /// </summary>
        bool isInPingList(int ID, int[] distanceOrder, int beaconsToUse)
        {
            for (int i = 0; i < beaconsToUse; i++)
            {
                if (distanceOrder[i] == ID)
                {
                    return true;
                }
            }
            return false;
        }
        public struct DOPValues
        {
            public double GDOP;
            public double HDOP;
            public double VDOP;
        }
        /// <summary>
        /// Returned for every DOP value that cannot be computed or is not finite, and used as the
        /// upper clamp.
        /// </summary>
        public const float invalidFlag = 999.0f;
        public DOPValues DOPCalculate(double X, double Y)
        {
            DOPValues returnDOP = new DOPValues();
            returnDOP.HDOP = invalidFlag;
            returnDOP.GDOP = invalidFlag;
            returnDOP.VDOP = invalidFlag;
            var co_traget = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(new[] { X, Y, height });
            var rangeToTarget = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(beaconCount);
            MathNet.Numerics.LinearAlgebra.Matrix<double> GMatrix = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(beaconCount, 3);
            var usableRanges = new List<int>();

            var distanceOrder = new int[beaconCount];
            var distance = new double[beaconCount];
            // Every real squared distance below this sentinel sorts ahead of the empty slots.
            for (int i = 0; i < beaconCount; i++) distance[i] = 100000000;


            for (int i = 0; i < beaconCount; i++)
            {
                MathNet.Numerics.LinearAlgebra.Vector<double> diff = BeaconLocations.Row(i) - co_traget;
                rangeToTarget[i] = Math.Sqrt(diff[0] * diff[0] + diff[1] * diff[1] + diff[2] * diff[2]);
                // Ordering uses squared horizontal distance only, so beacon heights do not affect
                // which beacons are chosen.
                insertIntoList(i, diff[0] * diff[0] + diff[1] * diff[1], ref distanceOrder, ref distance);
            }
            int beaconsToUse = maxBeaconsToUse;
            if (beaconCount < beaconsToUse) beaconsToUse = beaconCount;
            for (int i = 0; i < beaconsToUse; i++)
            {
                var ID = distanceOrder[i];

                MathNet.Numerics.LinearAlgebra.Vector<double> beaconCo_ords = BeaconLocations.Row(ID);
                MathNet.Numerics.LinearAlgebra.Vector<double> diff = beaconCo_ords - co_traget;
                rangeToTarget[ID] = Math.Sqrt(diff[0] * diff[0] + diff[1] * diff[1] + diff[2] * diff[2]);
                // Unit vector from the target to the beacon; rows for beacons that are not chosen
                // stay zero and are never read.
                GMatrix[ID, 0] = diff[0] / rangeToTarget[ID];
                GMatrix[ID, 1] = diff[1] / rangeToTarget[ID];
                GMatrix[ID, 2] = diff[2] / rangeToTarget[ID];
                if (isUsableRange(beaconCo_ords[2], co_traget[2], rangeToTarget[ID]))
                {
                    usableRanges.Add(ID);
                }
            }
            if (usableRanges.Count > 0)
            {
                MathNet.Numerics.LinearAlgebra.Matrix<double> H = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(usableRanges.Count, 3);
                for (int i = 0; i < usableRanges.Count; i++)
                {
                    // The sign flip leaves H transposed times H unchanged, since each of its
                    // entries multiplies two negated terms.
                    H[i, 0] = -GMatrix[usableRanges[i], 0];
                    H[i, 1] = -GMatrix[usableRanges[i], 1];
                    H[i, 2] = -GMatrix[usableRanges[i], 2];
                }
                // Rows 0 to 2 and columns 0 to 2 correspond to X, Y and Z.
                MathNet.Numerics.LinearAlgebra.Matrix<double> HTH = (H.Transpose() * H).Inverse();
                for (int row = 0; row < HTH.RowCount; row++)
                {
                    for (int col = 0; col < HTH.ColumnCount; col++)
                    {
                        HTH[row, col] = HTH[row, col] * rangeErrorSigma;
                    }
                }

                // Because of the variance scaling these equal sigma times the unitless DOP; a
                // trace of 4 with sigma 0.03 gives GDOP 0.06.
                returnDOP.GDOP = Math.Sqrt(HTH.Trace());
                returnDOP.HDOP = Math.Sqrt(HTH[0, 0] + HTH[1, 1]);
                returnDOP.VDOP = Math.Sqrt(HTH[2, 2]);
                // Each value is checked separately, so one non-finite component does not
                // invalidate the others.
                if (double.IsNaN(returnDOP.GDOP) || double.IsInfinity(returnDOP.GDOP)) returnDOP.GDOP = invalidFlag;
                if (returnDOP.GDOP > invalidFlag) returnDOP.GDOP = invalidFlag;
                if (double.IsNaN(returnDOP.HDOP) || double.IsInfinity(returnDOP.HDOP)) returnDOP.HDOP = invalidFlag;
                if (returnDOP.HDOP > invalidFlag) returnDOP.HDOP = invalidFlag;
                if (double.IsNaN(returnDOP.VDOP) || double.IsInfinity(returnDOP.VDOP)) returnDOP.VDOP = invalidFlag;
                if (returnDOP.VDOP > invalidFlag) returnDOP.VDOP = invalidFlag;
            }

            return returnDOP;
        }
    }
}
