/*
 * Turns a list of candidate coil products into those that meet every selection limit, and explains
 * the failure when none does. Select walks the products, stopping on an abort request, and
 * collects what SelectSingleProduct returns. ComputeSingleProduct evaluates one candidate: it
 * fills derived inputs, runs ComputeCoil, grades the result with RangeStatusManager and prices
 * only candidates that pass. While no product has been found, each grading is added to the shared
 * RangeStatusSummary in selectionLoopData, and if the loop ends with zero products
 * ThrowErrorMessage turns those counts into a localized report. GetCircuitOrPassList and the Find
 * helpers build or trim the pass and circuit count lists held in loopVariableData.
 */
using System;
using System.Collections.Generic;
using Calterex.Price;
using Selleno.LordeRio;
using Calterex.LordeRio;
using DevExpress.Utils;

namespace Calterex.Selection
{
    public static partial class Selection
    {
        #region SelectionLoop
        static partial class SelectionLoop
        {
            #region Nested classes
            // Class which stores how many values for a certain variable, are within or out of range.
            public class RangeStatusCount
            {
                /// <summary>
                /// The counts are stored as double so ThrowErrorMessage can divide them by
                /// TotalCalculations and get a fraction without casting; OK, TooLow and TooHigh are
                /// the three buckets for one criterion.
                /// </summary>
                public double OK;
                public double TooLow;
                public double TooHigh;
            }

            // Class which stores the status (too low, too high, ok) of a number variables.
            public class RangeStatusProduct
            {
                /// <summary>
                /// Holds the grading of one calculation: RangeStatusManager.GetRangeStatusProduct
                /// fills it after ComputeCoil, CheckIfProductIsInRange reads it to accept or reject
                /// the candidate, and it is also passed to UpdateRangeStatusSummary and
                /// UpdateOptimizationVariables.
                /// </summary>
                public RangeStatus capacity;
                public RangeStatus airOutletTemperature;
                public RangeStatus fluidPressureDrop;
                public RangeStatus fluidVelocity;
                public RangeStatus fluidManifoldVelocity;
                public RangeStatus airPressureDrop;
                /// <summary>
                /// The Reynolds status only blocks a candidate when FilterOnLuminarFlow is set, and
                /// then only when it is TooLow.
                /// </summary>
                public RangeStatus fluidReynoldsNumber;
                public RangeStatus airVelocity;
                public RangeStatus trlimit;
                public RangeStatus SurfaceReserve;
                public RangeStatus OutletRelHum;
            }

            // Class which stores how many coils or circuits are "approved"
            public class RangeStatusSummary
            {
                /// <summary>
                /// TotalCalculations is the denominator for every fraction in ThrowErrorMessage.
                /// Each RangeStatusCount is created by its initializer, so a new summary can be
                /// read without null checks. ComputeSingleProduct adds to it only while
                /// NumberOfProductsFound is 0, so the counts stop growing once any product is
                /// found.
                /// </summary>
                public double TotalCalculations = 0;
                public RangeStatusCount Capacity = new RangeStatusCount();
                public RangeStatusCount AirOutletTemperature = new RangeStatusCount();
                public RangeStatusCount FluidPressureDrop = new RangeStatusCount();
                public RangeStatusCount FluidVelocity = new RangeStatusCount();
                public RangeStatusCount FluidManifoldVelocity = new RangeStatusCount();
                public RangeStatusCount AirPressureDrop = new RangeStatusCount();
                public RangeStatusCount Airvelocity = new RangeStatusCount();
                public RangeStatusCount ReynoldsNumber = new RangeStatusCount();
                public RangeStatusCount TRLimit = new RangeStatusCount();
                public RangeStatusCount SurfaceReserve = new RangeStatusCount();
                public RangeStatusCount OutletRelHum = new RangeStatusCount();
            }

            // Class to store some useful optimization variables
            public class OptimizationVariables
            {
                /// <summary>
                /// Passed to OptimizationManager.UpdateOptimizationVariables after each candidate
                /// that reaches the range check or fails with one of the discardable error codes.
                /// </summary>
                public bool capacityAlwaysTooHigh;
                public bool airOutletTempAlwaysExceeded;
                public bool airPressureDropAlwaysTooHigh;
                public bool breakCircuitPassLoop;
                public bool SurfaceReserveAlwaysTooBig;
            }

            // Special double range class
            public class Range
            {
                /// <summary>
                /// Both bounds are readonly and are set only by the constructor, so a Range cannot
                /// change after it is created.
                /// </summary>
                public readonly double MinimumValue;
                public readonly double MaximumValue;
                public Range(double minimumValue, double maximumValue)
                {
                    MinimumValue = minimumValue;
                    MaximumValue = maximumValue;
                }
            }
            #endregion

            #region sortFunctions
            // sorting the values in a vector descending or ascending can be accomplished with the following comparers :
            private static IComparer<double> sortDescendingDouble = new SortDescendingDouble();
            /// <summary>
            /// sortAscendingDouble orders the pass and circuit lists in GetCircuitOrPassList, so
            /// after sorting the last index holds the largest count.
            /// </summary>
            private static IComparer<double> sortAscendingDouble = new SortAscendingDouble();
            private static IComparer<int> sortDescendingInt = new SortDescendingInt();
            private static IComparer<int> sortAscendingInt = new SortAscendingInt();
            #endregion

            #region GetCircuitOrPassList
            /// <summary>
            /// Prepares loopVariableData for the loop. In pass mode (ModePassOrCircuit 1), a null
            /// pass list becomes an empty list, and a given list is sorted ascending and trimmed so
            /// that no entry exceeds RowCount * TubeCount. Otherwise the first circuit entry
            /// decides the case. A missing list or 0 generates either even pass counts (switching
            /// to pass mode) or decimal-pass circuit counts, depending on
            /// SelectCoilWithDecimalPassMode. Positive values are only sorted. A negative first
            /// value switches to pass mode with odd pass counts.
            /// </summary>
            public static void GetCircuitOrPassList(ProductData product, int SelectCoilWithDecimalPassMode)
            {
                if (product.coilInput.ModePassOrCircuit == 1) //passcount is given in the user interface
                {
                    if (product.loopVariableData.passCount == null)
                    {
                        product.loopVariableData.passCount = new List<double>(); // passcount empty : select coil with decimal pass
                    }
                    else
                    {
                        product.loopVariableData.passCount.Sort(sortAscendingDouble);
                        int passCount_size = product.loopVariableData.passCount.Count;
                        // Example: RowCount 2 and TubeCount 4 give 8. For the sorted list [2, 4,
                        // 10, 12], 12 exceeds 8, so the backward scan stops at 4 (index 1) and
                        // keeps [2, 4].
                        if (product.loopVariableData.passCount[passCount_size - 1] > (product.coilInput.RowCount * product.coilInput.TubeCount))
                        {
                            for (int i = passCount_size - 1; i >= 0; --i)
                                if (product.loopVariableData.passCount[i] <= (product.coilInput.RowCount * product.coilInput.TubeCount))
                                {
                                    // GetRange(0, i + 1) keeps every entry up to index i, the
                                    // largest value that fits. The return ends the method because
                                    // nothing else follows in pass mode.
                                    product.loopVariableData.passCount = product.loopVariableData.passCount.GetRange(0, i + 1);
                                    return;
                                }
                        }
                    }
                }
                else
                {
                    int circuitCount_size = 0;
                    // Only the first entry is read, converted to int, and it selects the case. A
                    // missing list or 0 means generate; a positive value means the list already
                    // holds circuit counts; a negative value means generate odd pass counts.
                    if (product.loopVariableData.circuitCount != null && product.loopVariableData.circuitCount.Count > 0)
                        circuitCount_size = Convert.ToInt32(product.loopVariableData.circuitCount[0]);

                    // If SelectCoilWithDecimalPassMode is neither 0 nor 1, nothing is generated
                    // and both lists are left as they were.
                    if (circuitCount_size == 0)
                    {
                        // Decide to select a coil with decimal pass or not.
                        if (SelectCoilWithDecimalPassMode == 0)
                        {
                            // select a coil with NO decimal pass values
                            product.coilInput.ModePassOrCircuit = 1;
                            product.loopVariableData.passCount = FindPassesEvenAlternative(product.coilInput.TubeCount, product.coilInput.RowCount);
                        }
                        else if (SelectCoilWithDecimalPassMode == 1)
                            // select a coil with or without decimal pass
                            product.loopVariableData.circuitCount = FindCircuitWithDecimalPass(product.coilInput.TubeCount, product.coilInput.RowCount);
                    }
                    else if (circuitCount_size > 0)
                    {
                        // circuitCount contains circuits
                        product.loopVariableData.circuitCount.Sort(sortAscendingDouble);
                        // sorting is necessary for Uneven passes, it doesn't hurt for Even passes and Circuits
                    }
                    else
                    {
                        product.coilInput.ModePassOrCircuit = 1;
                        product.loopVariableData.passCount = FindPassesUneven(product.coilInput.TubeCount, product.coilInput.RowCount);
                    }
                }
            }
            #endregion

            #region Find circuit and pass
            /// <summary>
            /// Lists the odd pass counts 1, 3, 5 and so on, up to RowCount * TubeCount and below
            /// TotalCalculationCount. Example: 4 tubes and 2 rows give 8, so 1, 3, 5 and 7 are
            /// added and 9 stops the loop (given a TotalCalculationCount above 9). A zero tube or
            /// row count throws the circuitry error with code 1000 instead of returning an empty
            /// list.
            /// </summary>
            private static List<double> FindPassesUneven(double tubeCount, double rowCount)
            {
                if (tubeCount == 0 || rowCount == 0)
                    throw new CalterexException(Language.Message.CoilSelectionMsgErrorCircuitry, 1000);

                List<double> passCount = new List<double>();

                for (int NofPasses = 1; NofPasses < TotalCalculationCount; NofPasses += 2)
                {
                    if (NofPasses > tubeCount * rowCount)
                        break;
                    passCount.Add(NofPasses);
                }

                return passCount;
            }

            /// <summary>
            /// Lists even pass counts that each give a distinct whole quotient of TubeCount *
            /// RowCount, keeping for each quotient the largest pass count that produces it. The
            /// loop counts down from the largest even value, so the first i that reaches a new
            /// floor(product / i) is stored and later i with the same quotient are skipped.
            /// Example: 5 tubes and 2 rows give 10. Then i = 10 gives 1 (kept), 8 and 6 also give 1
            /// (skipped), 4 gives 2 (kept) and 2 gives 5 (kept), so the sorted result is [2, 4,
            /// 10].
            /// </summary>
            private static List<double> FindPassesEvenAlternative(double tubeCount, double rowCount)
            {
                if (tubeCount == 0 || rowCount == 0)
                    throw new CalterexException(Language.Message.CoilSelectionMsgErrorCircuitry, 1000);

                List<double> passCount = new List<double>();
                List<double> tmpPassCount = new List<double>();

                double TubesRowsProduct = tubeCount * rowCount;

                // Number of passes starts at the largest even number not exceeding RowCount * TubeCount
                double div2 = TubesRowsProduct % 2 == 0 ? TubesRowsProduct : TubesRowsProduct - 1;

                double previousValue = -1;

                // Start with largest div2 value en slowly decrease it.
                // Optimal number of passes is the largest number of passes which will give the same calculation results.
                for (int nofPasses = TotalCalculationCount, i = Convert.ToInt32(div2); i >= 2; i -= 2)
                {
                    double division = Math.Floor(tubeCount * rowCount / i);

                    // The remainder filter applies only when the product exceeds 50; smaller
                    // products accept any remainder.
                    if (tubeCount * rowCount > 50)
                    {
                        // decimalValue is the remainder product - division * i. Example: product
                        // 60 with 2 rows. At i = 58 the remainder is 2 (3.3 %, kept); at i = 40 it
                        // is 20 (33 % and more than 2 rows, skipped). A skipped i does not update
                        // previousValue, so a later i with the same quotient can still be stored.
                        double decimalValue = tubeCount * rowCount - (division * i);
                        double percentageDecimalValue = decimalValue / (tubeCount * rowCount);
                        // skip this number of passes if the difference with the surface area is larger than 4 % and larger than the row count.
                        if (percentageDecimalValue > 0.04 && decimalValue > rowCount)
                            continue;
                    }

                    if (division == previousValue)
                        // skip if no new number of passes is found
                        continue;
                    else
                    {
                        tmpPassCount.Add(i);
                        previousValue = division;
                    }
                }

                // Sort the generated list with all possible pass numbers and add them to output
                double[] passes = tmpPassCount.ToArray();
                // The list was built from large to small values, so it is sorted ascending, the
                // same order GetCircuitOrPassList gives to user-supplied lists.
                Array.Sort(passes);
                passCount.AddRange(passes);
                return passCount;
            }

            /// <summary>
            /// Lists circuit counts as rounded quotients of TubeCount * RowCount over the even pass
            /// totals 2, 4, 6 and so on. A count is kept only if it differs from the previous step,
            /// is below 1000 and divides back into an even floor; the loop stops one step after the
            /// rounded count reaches 1. Example: 6 tubes and 2 rows give 12. Pass totals 2, 4 and 6
            /// give 6, 3 and 2 (all kept); 8 gives 1.5, which Math.Round makes 2 (a repeat,
            /// skipped); 10 gives 1 (12 / 1 is even, kept); 12 ends the loop. The result is [6, 3,
            /// 2, 1], in descending order.
            /// </summary>
            private static List<double> FindCircuit(double TubeCount, double RowCount)
            {
                if (TubeCount == 0 || RowCount == 0)
                    throw new CalterexException(Language.Message.CoilSelectionMsgErrorCircuitry, 1000);

                List<double> racksCircuits = new List<double> { };
                double previousValue = -1;
                for (int nofPasses = TotalCalculationCount, totalPasses = 2; totalPasses < nofPasses; totalPasses += 2)
                {
                    double division = Math.Round(TubeCount * RowCount / totalPasses);

                    if (previousValue == 1)
                        break;

                    if (division != previousValue && division < 1000)
                    {
                        double divisionFloor = Math.Floor(TubeCount * RowCount / division);
                        if (divisionFloor % 2 == 0)// only circuits are generated which can provide an even number of passes
                            racksCircuits.Add(division);
                    }
                    // previousValue is updated even when a count is rejected, so a rejected value
                    // still suppresses an equal value in the next step.
                    previousValue = division;
                }
                return racksCircuits;
            }

            /// <summary>
            /// Lists circuit counts, taken from the loop counter, for which floor(TubeCount *
            /// RowCount / counter) is even, so the quotient itself may be fractional. The loop
            /// stops once that floor reaches 1. Example: product 12 keeps 1, 2 and 3 (quotients 12,
            /// 6 and 4), skips 4 (floor 3 is odd), keeps 5 (2.4 floors to 2) and 6, and stops at 7
            /// (1.71 floors to 1). The result is [1, 2, 3, 5, 6].
            /// </summary>
            private static List<double> FindCircuitWithDecimalPass(double TubeCount, double RowCount)
            {
                if (TubeCount == 0 || RowCount == 0)
                    throw new CalterexException(Language.Message.CoilSelectionMsgErrorCircuitry, 1000);

                List<double> racksCircuits = new List<double> { };
                double previousValue = -1;
                for (int nofPasses = TotalCalculationCount, totalPasses = 1; totalPasses < nofPasses; totalPasses++)
                {
                    double division = (TubeCount * RowCount) / totalPasses;
                    double divisionFloor = Math.Floor(division);

                    // This test comes before the odd check, so a floor of 1 ends the loop instead
                    // of only being skipped as odd.
                    if (divisionFloor == 1)
                        break;

                    if (divisionFloor % 2 != 0)
                        continue;

                    // The 1000 cap rejects small counters whose quotient is too large. Example: a
                    // product of 2400 rejects counters 1 and 2 (2400 and 1200) and first keeps 3
                    // (800).
                    if (division != previousValue && division < 1000)
                        racksCircuits.Add(totalPasses);

                    previousValue = division;
                }
                return racksCircuits;
            }
            #endregion

            #region ThrowErrorMessage
            /// <summary>
            /// Builds and throws the failure report used when no product was found. Each
            /// criterion's TooLow and TooHigh counts are divided by TotalCalculations to give
            /// fractions. The first pass lists every criterion with a fraction of at least 0.5;
            /// only if that lists nothing does a second pass use the largest fraction as the
            /// threshold. Example: 200 calculations with 60 capacity too low and 80 air pressure
            /// drop too high give 0.3 and 0.4. Pass one finds nothing, and pass two, with threshold
            /// 0.4, reports only the air pressure drop message.
            /// </summary>
            private static void ThrowErrorMessage(ProductData input, SelectionLoopData selectionLoopData)
            {
                // The fallback summary has every count at zero, so the field reads below do not
                // throw when no summary was recorded.
                RangeStatusSummary rangeStatusSummary = selectionLoopData.rangeStatusSummary ?? new RangeStatusSummary();

                double capacityPrcTooLow = rangeStatusSummary.Capacity.TooLow / rangeStatusSummary.TotalCalculations;
                double capacityPrcTooHigh = rangeStatusSummary.Capacity.TooHigh / rangeStatusSummary.TotalCalculations;
                double temperaturePrcTooLow = rangeStatusSummary.AirOutletTemperature.TooLow / rangeStatusSummary.TotalCalculations;
                double temperaturePrcTooHigh = rangeStatusSummary.AirOutletTemperature.TooHigh / rangeStatusSummary.TotalCalculations;
                double fluidPressurePrcTooLow = rangeStatusSummary.FluidPressureDrop.TooLow / rangeStatusSummary.TotalCalculations;
                double fluidPressurePrcTooHigh = rangeStatusSummary.FluidPressureDrop.TooHigh / rangeStatusSummary.TotalCalculations;
                double fluidVelocityPrcTooLow = rangeStatusSummary.FluidVelocity.TooLow / rangeStatusSummary.TotalCalculations;
                double fluidVelocityPrcTooHigh = rangeStatusSummary.FluidVelocity.TooHigh / rangeStatusSummary.TotalCalculations;
                double airPressurePrcTooLow = rangeStatusSummary.AirPressureDrop.TooLow / rangeStatusSummary.TotalCalculations;
                double airPressurePrcTooHigh = rangeStatusSummary.AirPressureDrop.TooHigh / rangeStatusSummary.TotalCalculations;
                double airVelocityPrcTooLow = rangeStatusSummary.Airvelocity.TooLow / rangeStatusSummary.TotalCalculations;
                double airVelocityPrcTooHigh = rangeStatusSummary.Airvelocity.TooHigh / rangeStatusSummary.TotalCalculations;
                double ReynoldsNrPrcTooLow = rangeStatusSummary.ReynoldsNumber.TooLow / rangeStatusSummary.TotalCalculations;
                double fluidManifoldVelocityPrcTooLow = rangeStatusSummary.FluidManifoldVelocity.TooLow / rangeStatusSummary.TotalCalculations;
                double fluidManifoldVelocityPrcTooHigh = rangeStatusSummary.FluidManifoldVelocity.TooHigh / rangeStatusSummary.TotalCalculations;
                double trLimitPrcTooLow = rangeStatusSummary.TRLimit.TooLow / rangeStatusSummary.TotalCalculations;
                double trLimitPrcTooHigh = rangeStatusSummary.TRLimit.TooHigh / rangeStatusSummary.TotalCalculations;
                // The surface reserve fractions stay 0 unless ModeLoad is 1, so in other modes
                // they can neither be reported nor raise greatestError.
                double surfaceReservePrcTooLow = 0;
                double surfaceReservePrcTooHigh = 0;
                if (input.coilInput.ModeLoad == 1)
                {
                    surfaceReservePrcTooHigh = rangeStatusSummary.SurfaceReserve.TooHigh / rangeStatusSummary.TotalCalculations;
                    surfaceReservePrcTooLow = rangeStatusSummary.SurfaceReserve.TooLow / rangeStatusSummary.TotalCalculations;
                }
                double outletRelHumTooLow = rangeStatusSummary.OutletRelHum.TooLow / rangeStatusSummary.TotalCalculations;
                double outletRelHumTooHigh = rangeStatusSummary.OutletRelHum.TooHigh / rangeStatusSummary.TotalCalculations;

                // List to store error limit messages
                var limits = new List<string>();
                var majorReason = 0.5;

                // greatestError, the largest of the fractions folded in here, becomes the
                // threshold for the second pass.
                double greatestError = Math.Max(capacityPrcTooLow, capacityPrcTooHigh);
                greatestError = Math.Max(greatestError, temperaturePrcTooLow);
                greatestError = Math.Max(greatestError, temperaturePrcTooHigh);
                greatestError = Math.Max(greatestError, fluidPressurePrcTooLow);
                greatestError = Math.Max(greatestError, fluidPressurePrcTooHigh);
                greatestError = Math.Max(greatestError, airPressurePrcTooLow);
                greatestError = Math.Max(greatestError, airPressurePrcTooHigh);
                greatestError = Math.Max(greatestError, airVelocityPrcTooLow);
                greatestError = Math.Max(greatestError, fluidManifoldVelocityPrcTooHigh);
                greatestError = Math.Max(greatestError, trLimitPrcTooLow);
                greatestError = Math.Max(greatestError, trLimitPrcTooHigh);
                greatestError = Math.Max(greatestError, surfaceReservePrcTooLow);
                greatestError = Math.Max(greatestError, surfaceReservePrcTooHigh);
                greatestError = Math.Max(greatestError, outletRelHumTooLow);
                greatestError = Math.Max(greatestError, outletRelHumTooHigh);

                // Each flag holds when ModeLoad is 1 and that limit's minimum is 0. It suppresses
                // the matching too-low message, while the too-high branch is still checked, and
                // CoilSelectionMsgLimit14 is appended once after both passes.
                var capacityLimitViolated = input.coilInput.ModeLoad == 1 && selectionLoopData.CapacityLimit.MinimumValue == 0;
                var fluidPressureDropLimitViolated = input.coilInput.ModeLoad == 1 && selectionLoopData.FluidPressureDropLimit.MinimumValue == 0;

                // Loop two times over the error codes. First time with 50% error ratio, second time with the error ratio the greates error has, this is done so we print the most reasons for the most likely reason(s) of error.
                for (int i = 0; i < 2; i++)
                {
                    if (i == 1)
                        majorReason = greatestError;
                    // Each criterion is an if/else-if pair, so at most one message per criterion
                    // is added per pass. For most criteria the too-low test runs first, while
                    // surface reserve and outlet relative humidity test too-high first.
                    if (!capacityLimitViolated && capacityPrcTooLow >= majorReason)
                        limits.Add(Language.GetMessage(Language.Message.CoilSelectionMsgLimit1, selectionLoopData.LanguageID));
                    else if (capacityPrcTooHigh >= majorReason)
                        limits.Add(Language.GetMessage(Language.Message.CoilSelectionMsgLimit2, selectionLoopData.LanguageID));

                    // Air outlet temperature is reported only when ModeLoad is 0, which matches
                    // CheckIfProductIsInRange ignoring that status when ModeLoad is 1.
                    if (input.coilInput.ModeLoad == 0)
                    {
                        if (temperaturePrcTooLow >= majorReason)
                            limits.Add(Language.GetMessage(Language.Message.CoilSelectionMsgLimit3, selectionLoopData.LanguageID));
                        else if (temperaturePrcTooHigh >= majorReason)
                            limits.Add(Language.GetMessage(Language.Message.CoilSelectionMsgLimit4, selectionLoopData.LanguageID));
                    }

                    if (!fluidPressureDropLimitViolated && fluidPressurePrcTooLow >= majorReason)
                        limits.Add(Language.GetMessage(Language.Message.CoilSelectionMsgLimit5, selectionLoopData.LanguageID));
                    else if (fluidPressurePrcTooHigh >= majorReason)
                        limits.Add(Language.GetMessage(Language.Message.CoilSelectionMsgLimit6, selectionLoopData.LanguageID));

                    if (fluidVelocityPrcTooLow >= majorReason)
                        limits.Add(Language.GetMessage(Language.Message.CoilSelectionMsgLimit7, selectionLoopData.LanguageID));
                    else if (fluidVelocityPrcTooHigh >= majorReason)
                        limits.Add(Language.GetMessage(Language.Message.CoilSelectionMsgLimit8, selectionLoopData.LanguageID));

                    if (fluidManifoldVelocityPrcTooLow >= majorReason)
                        limits.Add(Language.GetMessage(Language.Message.CoilSelectionMsgLimit15, selectionLoopData.LanguageID));
                    else if (fluidManifoldVelocityPrcTooHigh >= majorReason)
                        limits.Add(Language.GetMessage(Language.Message.CoilSelectionMsgLimit16, selectionLoopData.LanguageID));

                    if (airPressurePrcTooLow >= majorReason)
                        limits.Add(Language.GetMessage(Language.Message.CoilSelectionMsgLimit9, selectionLoopData.LanguageID));
                    else if (airPressurePrcTooHigh >= majorReason)
                        limits.Add(Language.GetMessage(Language.Message.CoilSelectionMsgLimit10, selectionLoopData.LanguageID));

                    if (airVelocityPrcTooLow >= majorReason)
                        limits.Add(Language.GetMessage(Language.Message.CoilSelectionMsgLimit11, selectionLoopData.LanguageID));
                    else if (airVelocityPrcTooHigh >= majorReason)
                        limits.Add(Language.GetMessage(Language.Message.CoilSelectionMsgLimit12, selectionLoopData.LanguageID));

                    // The Reynolds number message appears only with FilterOnLuminarFlow set, the
                    // same condition under which CheckIfProductIsInRange rejects a too-low
                    // Reynolds number; there is no too-high case.
                    if (selectionLoopData.FilterOnLuminarFlow && ReynoldsNrPrcTooLow >= majorReason)
                        limits.Add(Language.GetMessage(Language.Message.CoilSelectionMsgLimit13, selectionLoopData.LanguageID));

                    if (trLimitPrcTooLow >= majorReason)
                        limits.Add(Language.GetMessage(Language.Message.CoilSelectionMsgLimit17, selectionLoopData.LanguageID));
                    else if (trLimitPrcTooHigh >= majorReason)
                        limits.Add(Language.GetMessage(Language.Message.CoilSelectionMsgLimit18, selectionLoopData.LanguageID));

                    if (input.coilInput.ModeLoad == 1)
                    {
                        if (surfaceReservePrcTooHigh >= majorReason)
                            limits.Add(Language.GetMessage(Language.Message.CoilSelectionMsgLimit19, selectionLoopData.LanguageID));
                        else if (surfaceReservePrcTooLow >= majorReason)
                            limits.Add(Language.GetMessage(Language.Message.CoilSelectionMsgLimit20, selectionLoopData.LanguageID));
                    }

                    if (outletRelHumTooHigh >= majorReason)
                        limits.Add(Language.GetMessage(Language.Message.CoilSelectionMsgLimit21, selectionLoopData.LanguageID));
                    else if (outletRelHumTooLow >= majorReason)
                        limits.Add(Language.GetMessage(Language.Message.CoilSelectionMsgLimit22, selectionLoopData.LanguageID));

                    // Stopping after the first pass that found messages keeps the lower
                    // second-pass threshold from adding weaker causes.
                    if (limits.Count != 0)
                        break;
                }
                if (capacityLimitViolated || fluidPressureDropLimitViolated)
                    limits.Add(Language.GetMessage(Language.Message.CoilSelectionMsgLimit14, selectionLoopData.LanguageID));

                // This is the message string what will end up in the error messagebox.
                var wholeErrorMessage = "";

                // With no listed causes the report uses the no-advice message; otherwise each
                // cause follows the header on its own " - " line.
                if (limits.Count == 0)
                    wholeErrorMessage = Language.GetMessage(Language.Message.CoilSelectionMsgLimitErrorNoAdvise, selectionLoopData.LanguageID);
                else
                {
                    wholeErrorMessage = Language.GetMessage(Language.Message.CoilSelectionMsgLimitError, selectionLoopData.LanguageID);
                    for (int i = 0; i < limits.Count; i++)
                    {
                        wholeErrorMessage += Environment.NewLine + " - " + limits[i];
                    }
                }

                wholeErrorMessage += Environment.NewLine + Environment.NewLine + Language.GetMessage(Language.Message.CoilSelectionMsgChangeParameters, selectionLoopData.LanguageID);

                // At most the first four entries of MostCoilErrors and of MostPriceErrors are
                // appended, each list under its own localized heading and only when it is not
                // empty.
                if (selectionLoopData.MostCoilErrors.Count > 0)
                {
                    wholeErrorMessage += Environment.NewLine + Language.GetMessage(Language.Message.UnexpectedConsiderFRTerrors, selectionLoopData.LanguageID);
                    int max = Math.Min(selectionLoopData.MostCoilErrors.Count, 4);
                    for (int i = 0; i < max; i++)
                    {
                        wholeErrorMessage += Environment.NewLine + "-" + selectionLoopData.MostCoilErrors[i];
                    }
                }

                if (selectionLoopData.MostPriceErrors.Count > 0)
                {
                    wholeErrorMessage += Environment.NewLine + Language.GetMessage(Language.Message.UnexpectedConsiderPriceErrors, selectionLoopData.LanguageID);
                    int max = Math.Min(selectionLoopData.MostPriceErrors.Count, 4);

                    for (int i = 0; i < max; i++)
                    {
                        wholeErrorMessage += Environment.NewLine + "-" + selectionLoopData.MostPriceErrors[i];
                    }
                }

                throw new Exception(wholeErrorMessage);
            }
            #endregion

            #region ComputeSingleProduct
            /// <summary>
            /// Evaluates one candidate and returns the same, mutated instance only when it computes
            /// without error, passes every range check and prices without error; otherwise it
            /// returns null or throws. Fin thickness, manifold set count and manifold mode are
            /// filled in first because ComputeCoil runs on the completed input. While
            /// NumberOfProductsFound is 0, each graded result, including discarded failures, feeds
            /// rangeStatusSummary, which ThrowErrorMessage reports from.
            /// </summary>
            private static ProductData ComputeSingleProduct(ProductData product, OptimizationVariables optimizationVariables, SelectionLoopData selectionLoopData, CoilNEW coil)
            {
                // A fin thickness of 0 is replaced by Coil.GetFinThickness, using geometry, row
                // count, fin material and fin pitch. The value is copied to priceInput so pricing
                // uses the same thickness, and a result of 0 or less discards the candidate.
                if (product.coilInput.FinThickness == 0)
                {
                    Calterex.LordeRio.Coil tmpCoil = new Calterex.LordeRio.Coil();
                    product.coilInput.FinThickness = tmpCoil.GetFinThickness(product.coilInput.GeometryID,
                        product.coilInput.RowCount, product.coilInput.FinMaterialID, product.coilInput.FinPitch);
                    product.priceInput.FinThickness = product.coilInput.FinThickness;
                    if (product.coilInput.FinThickness <= 0)
                        return null;
                }

                // For CoilType 3 without a given manifold set count, circuits / 33 goes through
                // Math.Ceiling and the result is applied only if it is below 7. When CircuitCount
                // is 0, the circuits come from TubeCount * RowCount / PassCount. Example: 66
                // circuits give 2 sets, while 231 circuits give 7 and leave the count at 0.
                if (product.coilInput.CoilType == 3 && product.coilInput.ManifoldSetCount == 0)
                {
                    if (product.coilInput.CircuitCount != 0 && product.coilInput.CircuitCount > 33)
                    {
                        double manifoldSets = Math.Ceiling(product.coilInput.CircuitCount / 33);
                        if (manifoldSets < 7)
                            product.coilInput.ManifoldSetCount = Convert.ToInt32(manifoldSets);
                    }
                    else if (product.coilInput.CircuitCount == 0)
                    {
                        double circuits = product.coilInput.TubeCount * product.coilInput.RowCount / product.coilInput.PassCount;
                        if (circuits > 33)
                        {
                            double manifoldSets = Math.Ceiling(circuits / 33);
                            if (manifoldSets < 7)
                                product.coilInput.ManifoldSetCount = Convert.ToInt32(manifoldSets);
                        }
                    }
                }
                // This runs after the set count above may have been filled, so a computed count
                // counts as given when the manifold mode is chosen.
                SetCoilInputManifoldMode(product);

                ComputeCoil(product, selectionLoopData, coil);
                RangeStatusProduct rangeStatusProduct = RangeStatusManager.GetRangeStatusProduct(product, selectionLoopData);

                // if error occured during calculations coil or circuit will be discarded and loops will continue.
                if (product.coilOutput.ErrorNumber != 0)
                {
                    // Only these codes (20, 46, 53, 54, 71 to 75, 1000 and anything from 1007 up)
                    // take the discard path; any other non-zero code throws ErrorDescription
                    // instead.
                    if (product.coilOutput.ErrorNumber == 20 
                        || product.coilOutput.ErrorNumber == 46
                        || product.coilOutput.ErrorNumber == 53
                        || product.coilOutput.ErrorNumber == 54
                        || product.coilOutput.ErrorNumber == 1000
                        || product.coilOutput.ErrorNumber >= 1007
                        || (product.coilOutput.ErrorNumber >= 71 && product.coilOutput.ErrorNumber <= 75))
                    {
                        // Don't update rangeStatusSummary if a previous one will be used
                        if (selectionLoopData.NumberOfProductsFound == 0)
                            RangeStatusManager.UpdateRangeStatusSummary(ref selectionLoopData.rangeStatusSummary, rangeStatusProduct);
                        OptimizationManager.UpdateOptimizationVariables(optimizationVariables, rangeStatusProduct, selectionLoopData, product);
                        return null;
                    }
                    throw new Exception(product.coilOutput.ErrorDescription);
                }
                
                // The summary stops growing once any product has been found, because Select calls
                // ThrowErrorMessage only when none was.
                if (selectionLoopData.NumberOfProductsFound == 0)
                    RangeStatusManager.UpdateRangeStatusSummary(ref selectionLoopData.rangeStatusSummary, rangeStatusProduct);

                OptimizationManager.UpdateOptimizationVariables(optimizationVariables, rangeStatusProduct, selectionLoopData, product);

                if (RangeStatusManager.CheckIfProductIsInRange(product, rangeStatusProduct, selectionLoopData))
                {
                    // update the static fields before pricing
                    if (product.coilInput.ModeHeight == 1) product.priceInput.TubeCount = product.coilInput.TubeCount;
                    // Length and TubeCount are copied before ComputePrice so the price uses the
                    // values the coil was computed with, and only when their modes are 1.
                    if (product.coilInput.ModeLength == 1) product.priceInput.Length = product.coilInput.Length;

                    ComputePrice(product, selectionLoopData);

                    // A pricing error discards the candidate without throwing, unlike coil errors
                    // outside the discard list.
                    if (product.priceOutput.ErrorNumber != 0)
                    {
                        return null;
                    }
                    return product;
                }
                return null;
            }
            #endregion

            #region Range Status Manager
            private static partial class RangeStatusManager
            {
                /// <summary>
                /// A candidate fails outright when the laminar-flow filter is on and the Reynolds
                /// number is too low, or when ModeLoad is 1 and PartloadCapacity is -1. Otherwise
                /// every listed status must be OK, except that air outlet temperature is ignored
                /// when ModeLoad is 1. The Reynolds status is not part of the final conjunction.
                /// </summary>
                public static bool CheckIfProductIsInRange(ProductData product, RangeStatusProduct rangeStatusProduct, SelectionLoopData selectionLoopData)
                {
                    if (selectionLoopData.FilterOnLuminarFlow && rangeStatusProduct.fluidReynoldsNumber == RangeStatus.TooLow)
                    {
                        return false;
                    }
                    else if (product.coilInput.ModeLoad == 1 && product.coilOutput.PartloadCapacity == -1)
                        return false;
                    else
                        return (
                            rangeStatusProduct.capacity == RangeStatus.OK && rangeStatusProduct.SurfaceReserve == RangeStatus.OK
                            && (rangeStatusProduct.airOutletTemperature == RangeStatus.OK || product.coilInput.ModeLoad == 1)
                            && (rangeStatusProduct.airVelocity == RangeStatus.OK && rangeStatusProduct.airPressureDrop == RangeStatus.OK
                                && rangeStatusProduct.fluidVelocity == RangeStatus.OK && rangeStatusProduct.fluidManifoldVelocity == RangeStatus.OK
                                && rangeStatusProduct.trlimit == RangeStatus.OK && rangeStatusProduct.fluidPressureDrop == RangeStatus.OK)
                            && rangeStatusProduct.OutletRelHum == RangeStatus.OK
                            );
                }                
            }
            #endregion

            #region RunAlgorithm
            /// <summary>
            /// Maps which manifold inputs are present to ModeManifold: a set count and a diameter
            /// give 1, a set count alone gives 0, and neither gives 2. Either an inlet or an outlet
            /// diameter counts as given. A diameter without a set count throws, so ManifoldSetCount
            /// must be filled first whenever a diameter is set.
            /// </summary>
            private static void SetCoilInputManifoldMode(ProductData product)
            {
                bool isManifoldSetCountGiven = product.coilInput.ManifoldSetCount != 0;
                bool isManifoldDiameterGiven = product.coilInput.ManifoldInletDiameter != 0 || product.coilInput.ManifoldOutletDiameter != 0;
                if (isManifoldSetCountGiven && isManifoldDiameterGiven)
                    product.coilInput.ModeManifold = 1;
                else if (isManifoldSetCountGiven && !isManifoldDiameterGiven)
                    product.coilInput.ModeManifold = 0;
                else if (!isManifoldSetCountGiven && !isManifoldDiameterGiven)
                    product.coilInput.ModeManifold = 2;
                else
                    throw new Exception("ManifoldSetCount should also be given when ManifoldDiameter is specified");
            }

            // Returns the list with the product which are within range, input is a List of all the possible products
            public static List<ProductData> Select(SelectionData selectionData)
            {
                // Create new CoilNEW class
                CoilNEW coil = new CoilNEW();

                // Generate a new ProgressInfo class to keep track of the progress of the selectioning
                ProgressInfo progressInfo = new ProgressInfo();

                // List to return, which contains the correct products
                List<ProductData> allProductsWithinRange = new List<ProductData>();

                // Progress is reported as Running before the loop and as Stopped in finally, so
                // the Stopped notice is sent whether the loop completes, aborts or fails.
                try
                {
                    TriggerProgressInformation(progressInfo, ProgressStatus.Running, selectionData.allProducts, 0, 0, 0);

                    // Products are evaluated in list order and their solutions are appended in
                    // that order; the single CoilNEW instance is passed to every
                    // SelectSingleProduct call.
                    for (int i = 0; i < selectionData.allProducts.Count; i++)
                    {
                        // The abort flag is checked before each product, so an abort takes effect
                        // between products, not inside one.
                        if (AbortSelectCoils) throw new CalterexException(Language.Message.CoilSelectionMsgAbort, 1000);
                        // The product index and progressInfo are passed along; a null result adds
                        // nothing.
                        List<ProductData> allSolutions = SelectSingleProduct(selectionData.allProducts[i], selectionData, coil, progressInfo, i);

                        if (allSolutions != null)
                        {
                            allProductsWithinRange.AddRange(allSolutions);
                        }
                    }

                    // The failure report reads only ModeLoad from the first product, together with
                    // the summary gathered during the loop.
                    if (selectionData.selectionLoopData.NumberOfProductsFound == 0)
                        ThrowErrorMessage(selectionData.allProducts[0], selectionData.selectionLoopData);

                    return allProductsWithinRange;
                }
                catch (Exception exception)
                {
                    // Exceptions of exactly the CalterexException type (abort and circuitry
                    // errors) pass through unchanged. Any other exception, including this method's
                    // own failure report, is wrapped with the main-loop message prefix.
                    if (exception.GetType() == typeof(CalterexException))
                        throw;
                    throw new Exception(Language.GetMessage(Language.Message.UnexpectedErrMainLoop, selectionData.selectionLoopData.LanguageID) + Environment.NewLine + exception.Message);
                }
                finally
                {
                    TriggerProgressInformation(progressInfo, ProgressStatus.Stopped);
                }
            }

            #endregion
        }
        #endregion SelectionLoop
    }
           
}
