/*
 * Turns string-input selections into candidate products, then grades each calculated product
 * against the selection limits. The expander walks the string-input variables by index,
 * recursively. At each variable it branches one product into the products that variable maps to,
 * and it concatenates the results from the deepest level. A null result means that branch yields
 * nothing. The optimization helper keeps flags in a shared OptimizationVariables object, in the
 * order reset, update per graded product, then check-and-reset. The range-status helper returns
 * OK/TooLow/TooHigh per criterion, adjusts TR and several limits on the product and loop data as
 * it goes, and tallies results into a summary.
 */
namespace Calterex.Selection
{
    using System;
    using System.Collections.Generic;
    using System.Security;
    using System.Windows.Forms;
    using System.Xml.Schema;

    using Selleno.LordeRio;
    using Calterex.Price;

    public static partial class Selection
    {
        /// <summary>
        /// Expansion recurses over the string-input index, which runs from 0 up to
        /// variableCollection.SI.Length. A list is returned on success and null when no product
        /// survives. Loop-variable steps write their value lists onto the passed product object
        /// itself, so every product reaching such a step is the same instance that was passed in.
        /// </summary>
        private static class StringInputToProductDataExpander
        {
            /// <summary>
            /// Starts at index 0 with unconditional expansion, so a variable whose mapping gives
            /// nothing keeps the current product instead of dropping it. The throw flag is false,
            /// so this path never raises the empty-mapping exception.
            /// </summary>
            public static List<ProductData> ExpandUnconditionally(ProductData initialProduct, StringInputVariableData[] stringInputVariableData, Selection.VariableCollection variableCollection)
            {
                return StringInputToProductDataExpander.ExpandFromIndex(initialProduct, stringInputVariableData, variableCollection, 0, false, true);
            }
            /// <summary>
            /// Each StringInputData entry is expanded separately from the same initialProduct, and
            /// all surviving products are concatenated in entry order. For example, if entry 0
            /// yields 2 products and entry 1 yields 3, the result holds 5. The result is null if
            /// every entry yields nothing.
            /// </summary>
            public static List<ProductData> Expand(ProductData initialProduct, StringInputData[] stringInputData, VariableCollection variableCollection, bool ThrowExceptionOnEmptyMapping)
            {
                List<ProductData> products = null;

                for (int i = 0; i < stringInputData.Length; i++)
                {
                    if (i == 0)
                    {
                        // The first entry's result is taken as is and may be null. Later entries
                        // are then added onto it or replace it.
                        products = StringInputToProductDataExpander.ExpandFromIndex(initialProduct, stringInputData[i].variableData, variableCollection, 0, false, false);
                    }
                    else
                    {
                        List<ProductData> products2 = StringInputToProductDataExpander.ExpandFromIndex(initialProduct, stringInputData[i].variableData, variableCollection, 0, false, false);
                        if (products2 != null)
                        {
                            if (products == null)
                                products = products2;
                            else
                                products.AddRange(products2);
                        }
                    }
                }

                // The first entry is expanded a second time with the throw flag set, only to raise
                // the exception that names the value and variable where mapping came up empty. If
                // that run completes without throwing, null is still returned.
                if (ThrowExceptionOnEmptyMapping && products == null)
                {
                    StringInputToProductDataExpander.ExpandFromIndex(initialProduct, stringInputData[0].variableData, variableCollection, 0, true, false);
                }
                return products;
            }

            /// <summary>
            /// The product passes through the variable at stringInputIndex, then recurses to the
            /// next index for each resulting product. The last index returns its products directly.
            /// ExpandUnconditionally keeps the product wherever a mapping gives nothing. Otherwise
            /// only variables whose string-input definition is invisible keep it, and any other
            /// empty mapping ends the branch with null, or throws when ThrowExceptionOnEmptyMapping
            /// is set.
            /// </summary>
            private static List<ProductData> ExpandFromIndex(ProductData product, StringInputVariableData[] stringInputVariableData, VariableCollection variableCollection, int stringInputIndex, bool ThrowExceptionOnEmptyMapping, bool ExpandUnconditionally)
            {
                // A null entry means no value is given for this variable. It is skipped, so the
                // same product moves on to the next index unchanged.
                if (stringInputVariableData[stringInputIndex] == null)
                {
                    if (stringInputIndex + 1 < variableCollection.SI.Length)
                    {
                        return StringInputToProductDataExpander.ExpandFromIndex(product, stringInputVariableData, variableCollection, stringInputIndex + 1, ThrowExceptionOnEmptyMapping, ExpandUnconditionally);
                    }
                    else if (stringInputIndex + 1 == variableCollection.SI.Length)
                    {
                        // At the last index, a missing value still yields the product only when
                        // expansion is unconditional or this SI entry's definition is invisible.
                        // Otherwise the whole branch is discarded.
                        if (ExpandUnconditionally || variableCollection.SI[stringInputIndex].stringInputDefinition.invisible)
                        {
                            return new List<ProductData>() { product };
                        }
                        else return null;
                    }
                    else return null;
                }
                else
                {
                    List<ProductData> products = null;
                    StringInputVariableData stringInputVariableDatum = stringInputVariableData[stringInputIndex];

                    // A loop variable does not branch the product. Its double values are copied
                    // into the matching loop list on the product, which then continues as a
                    // single-item list. Loop types outside these four cases leave the product
                    // untouched.
                    if (!(stringInputVariableDatum.variable.loopVariableType == LoopVariableType.NotApplicable))
                    {
                        switch (stringInputVariableDatum.variable.loopVariableType)
                        {
                            case LoopVariableType.RowCount:
                                {
                                    product.loopVariableStringInputData.rowCount = new List<double>(stringInputVariableDatum.valueArrayDouble);
                                    break;
                                }
                            case LoopVariableType.FinPitch:
                                {
                                    product.loopVariableStringInputData.finPitch = new List<double>(stringInputVariableDatum.valueArrayDouble);
                                    break;
                                }
                            case LoopVariableType.PassCount:
                                {
                                    product.loopVariableStringInputData.passCount = new List<double>(stringInputVariableDatum.valueArrayDouble);
                                    break;
                                }
                            case LoopVariableType.CircuitCount:
                                {
                                    product.loopVariableStringInputData.circuitCount = new List<double>(stringInputVariableDatum.valueArrayDouble);
                                    break;
                                }
                        }
                        products = new List<ProductData>();
                        products.Add(product);
                    }
                    else
                    {
                        // The mapping is chosen by the variable's value type. Any other type
                        // leaves products null and falls through to the empty-mapping handling
                        // below.
                        switch (stringInputVariableDatum.variable.typeEnumerated)
                        {
                            case VariableType.String:
                                products = ApplyStringInputMapping(product, stringInputVariableDatum.variable, stringInputVariableDatum.valueArrayString, ExpandUnconditionally);
                                break;
                            case VariableType.Int32:
                                products = ApplyStringInputMapping(product, stringInputVariableDatum.variable, stringInputVariableDatum.valueArrayInt, ExpandUnconditionally);
                                break;
                            case VariableType.Double:
                                products = ApplyStringInputMapping(product, stringInputVariableDatum.variable, stringInputVariableDatum.valueArrayDouble, ExpandUnconditionally);
                                break;
                        }
                        // A null mapping result is treated as empty. Unconditional or invisible
                        // variables keep the current product, and anything else either throws or
                        // ends this branch.
                        if (products == null)
                        {
                            if (ExpandUnconditionally || (stringInputVariableDatum.variable.stringInputDefinition.invisible && products == null))
                            {
                                products = new List<ProductData>();
                                products.Add(product);
                            }
                            else
                            {
                                if (ThrowExceptionOnEmptyMapping)
                                {
                                    // The value array of the matching type is turned into text for
                                    // the error message. Any other type leaves it as the empty
                                    // string.
                                    string s = "";
                                    switch (stringInputVariableDatum.variable.typeEnumerated)
                                    {
                                        case VariableType.String:
                                            s = ConvertArrayToString<string>(stringInputVariableDatum.valueArrayString);
                                            break;
                                        case VariableType.Int32:
                                            s = ConvertArrayToString<int>(stringInputVariableDatum.valueArrayInt);
                                            break;
                                        case VariableType.Double:
                                            s = ConvertArrayToString<double>(stringInputVariableDatum.valueArrayDouble);
                                            break;
                                    }
                                    // The message arguments are the value text and the variable
                                    // name, and 1000 is passed as the exception's numeric
                                    // argument.
                                    throw new CalterexException(Language.Message.StringInputLeadsToNoProducts, new List<string>() { s, stringInputVariableData[stringInputIndex].variable.name }, 1000);
                                }
                                return null;
                            }
                        }
                    }

                    // Except at the last index, each product is expanded through the remaining
                    // variables and the results are concatenated. Products whose sub-branch
                    // returns null are dropped. For example, 2 products here, each yielding 3
                    // further on, give 6. If every sub-branch is null, null is returned.
                    if (stringInputIndex < variableCollection.SI.Length - 1)
                    {
                        List<ProductData> products2 = null;
                        for (int i = 0; i < products.Count; i++)
                        {
                            List<ProductData> products3 = StringInputToProductDataExpander.ExpandFromIndex(products[i], stringInputVariableData, variableCollection, stringInputIndex + 1, ThrowExceptionOnEmptyMapping, ExpandUnconditionally);
                            if (products3 == null)
                            {
                            }
                            else if (products2 == null)
                            {
                                products2 = products3;
                            }
                            else
                            {
                                products2.AddRange(products3);
                            }
                        }
                        return products2;
                    }
                    return products;
                }
            }
        }

        private static partial class SelectionLoop
        {
            private static class OptimizationManager
            {
                /// <summary>
                /// All "always" flags start true, meaning nothing has yet been seen outside the
                /// too-high direction. Updates only ever clear them. breakCircuitPassLoop starts
                /// false.
                /// </summary>
                public static void ResetOptimizationVariables(SelectionLoop.OptimizationVariables optimizationVariables)
                {
                    optimizationVariables.capacityAlwaysTooHigh = true;
                    optimizationVariables.airOutletTempAlwaysExceeded = true;
                    optimizationVariables.airPressureDropAlwaysTooHigh = true;
                    optimizationVariables.breakCircuitPassLoop = false;
                    optimizationVariables.SurfaceReserveAlwaysTooBig = true;
                }
                /// <summary>
                /// Reports whether a limiting flag survived every update since the last reset, then
                /// resets all flags. Updates for the next pass must therefore come after this call.
                /// Cooling checks capacity, outlet temperature and air pressure drop. Part-load
                /// checks surface reserve and air pressure drop. Any other load mode returns false.
                /// </summary>
                public static bool CheckForRowCountLoopAndReset(OptimizationVariables optimizationVariables, ProductData product)
                {
                    bool result = false;
                    if (product.coilInput.ModeLoad == CurveType.Cooling) result = (optimizationVariables.capacityAlwaysTooHigh || optimizationVariables.airOutletTempAlwaysExceeded || optimizationVariables.airPressureDropAlwaysTooHigh);
                    else if (product.coilInput.ModeLoad == CurveType.PartLoad) result = (optimizationVariables.SurfaceReserveAlwaysTooBig || optimizationVariables.airPressureDropAlwaysTooHigh);
                    OptimizationManager.ResetOptimizationVariables(optimizationVariables);
                    return result;
                }
                /// <summary>
                /// Each flag is cleared by the first graded product that is OK or TooLow for that
                /// criterion, and stays cleared until the next reset. One acceptable product is
                /// enough to show the criterion is not always exceeded.
                /// </summary>
                public static void UpdateOptimizationVariables(OptimizationVariables optimizationVariables, RangeStatusProduct rangeStatusProduct, SelectionLoopData selectionLoopData, ProductData product)
                {
                    if (optimizationVariables.capacityAlwaysTooHigh && (rangeStatusProduct.capacity == RangeStatus.OK || rangeStatusProduct.capacity == RangeStatus.TooLow))
                    {
                        optimizationVariables.capacityAlwaysTooHigh = false;
                    }
                    if (optimizationVariables.SurfaceReserveAlwaysTooBig && (rangeStatusProduct.SurfaceReserve == RangeStatus.OK || rangeStatusProduct.SurfaceReserve == RangeStatus.TooLow))
                    {
                        optimizationVariables.SurfaceReserveAlwaysTooBig = false;
                    }
                    if (optimizationVariables.airPressureDropAlwaysTooHigh && (rangeStatusProduct.airPressureDrop == RangeStatus.OK || rangeStatusProduct.airPressureDrop == RangeStatus.TooLow))
                    {
                        optimizationVariables.airPressureDropAlwaysTooHigh = false;
                    }

                    // The direction for outlet temperature depends on coil type. For AL and
                    // Copper, an OK or TooLow outlet temperature clears the flag. For every other
                    // type, OK or TooHigh clears it.
                    bool isAlOrCopper = product.coilInput.CoilType == Selleno.LordeRio.CoilType.AL || product.coilInput.CoilType == Selleno.LordeRio.CoilType.Copper;
                    if (optimizationVariables.airOutletTempAlwaysExceeded && isAlOrCopper && (rangeStatusProduct.airOutletTemperature == RangeStatus.OK || rangeStatusProduct.airOutletTemperature == RangeStatus.TooLow))
                    {
                        optimizationVariables.airOutletTempAlwaysExceeded = false;
                    }
                    else if (optimizationVariables.airOutletTempAlwaysExceeded && !isAlOrCopper && (rangeStatusProduct.airOutletTemperature == RangeStatus.OK || rangeStatusProduct.airOutletTemperature == RangeStatus.TooHigh))
                    {
                        optimizationVariables.airOutletTempAlwaysExceeded = false;
                    }

                    // Once at least one product has been found, a too-high fluid pressure drop
                    // sets breakCircuitPassLoop. It also clears the capacity and air-pressure-drop
                    // flags, so a later row-count check cannot report them for this pass.
                    if (selectionLoopData.NumberOfProductsFound > 0 && rangeStatusProduct.fluidPressureDrop == RangeStatus.TooHigh)
                    {
                        optimizationVariables.breakCircuitPassLoop = true;
                        optimizationVariables.capacityAlwaysTooHigh = false;
                        optimizationVariables.airPressureDropAlwaysTooHigh = false;
                    }
                }
            }
            private static partial class RangeStatusManager
            {
                /// <summary>
                /// Grades one calculated product against each limit and returns the statuses. It
                /// also writes to both arguments. The manifold limits are replaced per product, and
                /// the TR part can overwrite TRLimit, RowCountLimit, TR, TRMinSelected, CustomerTR
                /// and TRMaxForSelection. For load modes other than cooling and part-load, capacity
                /// and SurfaceReserve keep whatever the RangeStatusProduct constructor set.
                /// </summary>
                public static RangeStatusProduct GetRangeStatusProduct(ProductData product, SelectionLoopData selectionLoopData)
                {
                    RangeStatusProduct rangeStatusProduct = new RangeStatusProduct();

                    // Range status Capacity and surface resever
                    if (product.coilInput.ModeLoad == CurveType.Cooling)
                    {
                        // In cooling mode only capacity is graded, and surface reserve is marked
                        // OK so it never blocks. Part-load does the reverse.
                        rangeStatusProduct.capacity = GetRangeStatus(product.coilOutput.Capacity, selectionLoopData.CapacityLimit);
                        rangeStatusProduct.SurfaceReserve = RangeStatus.OK;
                    }
                    else if (product.coilInput.ModeLoad == CurveType.PartLoad)
                    {
                        rangeStatusProduct.SurfaceReserve = GetRangeStatus(product.coilOutput.PartloadSurfaceSpare, selectionLoopData.SurfaceReserve);
                        rangeStatusProduct.capacity = RangeStatus.OK;
                    }

                    // Range status Outlet air temperature
                    rangeStatusProduct.airOutletTemperature = GetRangeStatus(product.coilOutput.AirTemperatureOutlet, selectionLoopData.AirOutletTemperatureLimit);

                    // Range status Air velocity
                    rangeStatusProduct.airVelocity = GetRangeStatus(product.coilOutput.AirVelocity, selectionLoopData.AirvelocityLimit);

                    // Range status Air pressure drop
                    if (!selectionLoopData.FilterOnDryAirSidePressureDrop)
                    {
                        // FilterOnDryAirSidePressureDrop chooses between the dry and the normal
                        // air pressure drop. Both are graded against the same limit.
                        rangeStatusProduct.airPressureDrop = GetRangeStatus(product.coilOutput.AirPressureDrop, selectionLoopData.AirPressureDropLimit);
                    }
                    else
                    {
                        rangeStatusProduct.airPressureDrop = GetRangeStatus(product.coilOutput.AirPressureDropDry, selectionLoopData.AirPressureDropLimit);
                    }

                    // Range status Fluid velocity
                    rangeStatusProduct.fluidVelocity = GetRangeStatus(product.coilOutput.FldVelocityTubeLiquid, selectionLoopData.FluidVelocityLimit);

                    // Range status Fluid manifold velocity
                    if (selectionLoopData.FilterOnSpecialManifoldVelocity)
                    {
                        // With the special filter, a single velocity is graded against the
                        // configured manifold limit. Chilled beams use the outlet velocity and all
                        // other coil types use the inlet velocity.
                        if (product.coilInput.CoilType == Selleno.LordeRio.CoilType.ChilledBeam)
                            rangeStatusProduct.fluidManifoldVelocity = GetRangeStatus(product.coilOutput.FldVelocityManifoldOutlet, selectionLoopData.FluidManifoldVelocityLimit);
                        else
                            rangeStatusProduct.fluidManifoldVelocity = GetRangeStatus(product.coilOutput.FldVelocityManifoldInlet, selectionLoopData.FluidManifoldVelocityLimit);
                    }
                    else
                    {
                        // Without the special filter, each end is graded against its own range,
                        // from 0 to the product's maximum velocity for that end. The shared
                        // FluidManifoldVelocityLimit is overwritten, so afterwards it holds this
                        // product's outlet range. Chilled beams skip the inlet check and count it
                        // as OK.
                        RangeStatus inlet = RangeStatus.Unknown;
                        RangeStatus outlet = RangeStatus.Unknown;
                        if (product.coilInput.CoilType == Selleno.LordeRio.CoilType.ChilledBeam)
                            inlet = RangeStatus.OK;
                        else
                        {
                            // Inlet is always calculatable wheter single or double pipe connections and we need an inlet value to test "manifold Max diameter limit"
                            selectionLoopData.FluidManifoldVelocityLimit = new Range(0, product.coilOutput.ManifoldMaxVelocityInlet);
                            inlet = GetRangeStatus(product.coilOutput.FldVelocityManifoldInlet, selectionLoopData.FluidManifoldVelocityLimit);
                        }

                        selectionLoopData.FluidManifoldVelocityLimit = new Range(0, product.coilOutput.ManifoldMaxVelocityOutlet);
                        outlet = GetRangeStatus(product.coilOutput.FldVelocityManifoldOutlet, selectionLoopData.FluidManifoldVelocityLimit);

                        // Both ends must pass. If either fails, the failing end's status is
                        // reported, the inlet's first.
                        if (inlet == RangeStatus.OK && outlet == RangeStatus.OK)
                            rangeStatusProduct.fluidManifoldVelocity = RangeStatus.OK;
                        else if (inlet != RangeStatus.OK)
                            rangeStatusProduct.fluidManifoldVelocity = inlet;
                        else
                            rangeStatusProduct.fluidManifoldVelocity = outlet;
                    }

                    // Range status Fluid pressure drop
                    if (product.coilInput.CoilType == Selleno.LordeRio.CoilType.AL || product.coilInput.CoilType == Selleno.LordeRio.CoilType.StainlessSteel || product.coilInput.CoilType == Selleno.LordeRio.CoilType.HollowProfile)
                        rangeStatusProduct.fluidPressureDrop = GetRangeStatus(product.coilOutput.FldPressureDrop, selectionLoopData.FluidPressureDropLimit);
                    else
                    {
                        // For the remaining coil types, distributor pressure drop is subtracted
                        // before grading. For example, 30 total minus 5 distributor gives 25
                        // against FluidPressureDropLimit. When FilterOnFluidPressureDrop_K is set,
                        // the Kelvin-based value is graded against its own limit instead.
                        if (!selectionLoopData.FilterOnFluidPressureDrop_K)
                        {
                            rangeStatusProduct.fluidPressureDrop = GetRangeStatus(product.coilOutput.FldPressureDrop - product.coilOutput.DistributorPressureDrop, selectionLoopData.FluidPressureDropLimit);
                        }
                        else
                        {
                            rangeStatusProduct.fluidPressureDrop = GetRangeStatus(product.coilOutput.FldPressureDropKelvin, selectionLoopData.FluidPressureDrop_K_Limit);
                        }
                    }

                    // Range status fluid Reynold number
                    rangeStatusProduct.fluidReynoldsNumber = GetRangeStatus(product.coilOutput.FldReynoldNumberInlet, selectionLoopData.ReynoldsNumberLimit);

                    // NOTE! Tr SHOULD TO BE DETERMINED LAST. 

                    product.coilOutput.CustomerTR = 0;
                    // TR is graded against the global TRLimit unless FilterOnTRMaxPerProduct is
                    // set, in which case the product's own TR bounds are used. CustomerTR is 0 on
                    // entry, becomes 1 when TR is capped down to the maximum, and becomes 2 when
                    // TR is raised to a minimum.
                    if (!selectionLoopData.FilterOnTRMaxPerProduct)
                    {
                        rangeStatusProduct.trlimit = GetRangeStatus(product.coilOutput.TR, selectionLoopData.TRLimit);
                        if (rangeStatusProduct.trlimit == RangeStatus.TooHigh)
                        {
                            // A too-high TR can still pass if the row count fits. The maximum row
                            // count is floor((TRLimit.MaximumValue - 15) / XT). For example, a
                            // maximum of 100 with XT 25 gives 85/25 = 3.4, floored to 3. Rows 0 to
                            // 3 make the status OK and cap TR at the maximum. Any larger row count
                            // leaves it TooHigh.
                            double maxRows = 0.0;
                            maxRows = (selectionLoopData.TRLimit.MaximumValue - 15) / product.coilOutput.XT;
                            maxRows = Math.Floor(maxRows);
                            selectionLoopData.RowCountLimit = new Range(0, maxRows);
                            rangeStatusProduct.trlimit = GetRangeStatus(product.coilInput.RowCount, selectionLoopData.RowCountLimit);
                            if (rangeStatusProduct.trlimit == RangeStatus.OK)
                            {
                                product.coilOutput.TR = selectionLoopData.TRLimit.MaximumValue;
                                product.coilOutput.CustomerTR = 1;
                                product.coilInput.CustomerTR = 1;
                            }
                        }
                        else if (rangeStatusProduct.trlimit == RangeStatus.TooLow)
                        {
                            // A too-low TR is replaced by the first entry in the coil's TR list
                            // that lies strictly between the limits. For example, a list of 20,
                            // 35, 50 with limits 30 to 100 picks 35. If no entry fits, TR falls
                            // back to the minimum, so this branch always ends OK.
                            CoilNEW coil = new CoilNEW();
                            double[] TRList = coil.GetTRList(product.coilInput, product.coilOutput);
                            bool Succeed = false;
                            for (int i = 0; i < TRList.Length; i++)
                            {
                                if (TRList[i] > selectionLoopData.TRLimit.MinimumValue && TRList[i] < selectionLoopData.TRLimit.MaximumValue)
                                {
                                    product.coilOutput.TR = TRList[i];
                                    product.coilOutput.TRMinSelected = TRList[i];
                                    product.coilOutput.CustomerTR = 2;
                                    product.coilInput.CustomerTR = 2;
                                    Succeed = true;
                                    rangeStatusProduct.trlimit = RangeStatus.OK;
                                    break;
                                }
                            }
                            if (!Succeed)
                            {
                                product.coilOutput.TR = selectionLoopData.TRLimit.MinimumValue;
                                product.coilOutput.TRMinSelected = selectionLoopData.TRLimit.MinimumValue;
                                rangeStatusProduct.trlimit = RangeStatus.OK;
                                product.coilOutput.CustomerTR = 2;
                                product.coilInput.CustomerTR = 2;
                            }
                        }
                    }
                    else
                    {
                        // A per-product maximum of 0 is read as no upper bound. It is stored as
                        // positive infinity on coilInput itself before the range is built.
                        if (product.coilInput.TRMaxForSelection == 0)
                            product.coilInput.TRMaxForSelection = double.PositiveInfinity;

                        // TRLimit on the loop data is replaced by this product's bounds, so the
                        // last product graded decides what that range holds afterwards.
                        selectionLoopData.TRLimit = new Range(product.coilInput.TRMinForSelection, product.coilInput.TRMaxForSelection);
                        rangeStatusProduct.trlimit = GetRangeStatus(product.coilOutput.TR, selectionLoopData.TRLimit);
                        if (rangeStatusProduct.trlimit == RangeStatus.TooHigh)
                        {
                            // The row-count cap here comes from MaxNRForSelection rather than a
                            // formula. When it passes, TR is set from
                            // coilOutput.TRMaxForSelection.
                            selectionLoopData.RowCountLimit = new Range(0, product.coilOutput.MaxNRForSelection);
                            rangeStatusProduct.trlimit = GetRangeStatus(product.coilInput.RowCount, selectionLoopData.RowCountLimit);
                            if (rangeStatusProduct.trlimit == RangeStatus.OK)
                            {
                                product.coilOutput.TR = product.coilOutput.TRMaxForSelection;
                                product.coilOutput.CustomerTR = 1;
                                product.coilInput.CustomerTR = 1;
                            }
                        }
                        else if (rangeStatusProduct.trlimit == RangeStatus.TooLow)
                        {
                            // Only a lower bound is checked here, so the first list entry above
                            // TRMinForSelection is taken whatever its size. Failing that, the
                            // minimum itself is used, and the status always ends OK.
                            CoilNEW coil = new CoilNEW();
                            double[] TRList = coil.GetTRList(product.coilInput, product.coilOutput);
                            bool Succeed = false;
                            for (int i = 0; i < TRList.Length; i++)
                            {
                                if (TRList[i] > product.coilInput.TRMinForSelection)
                                {
                                    product.coilOutput.TR = TRList[i];
                                    product.coilOutput.TRMinSelected = TRList[i];
                                    product.coilOutput.CustomerTR = 2;
                                    product.coilInput.CustomerTR = 2;
                                    Succeed = true;
                                    rangeStatusProduct.trlimit = RangeStatus.OK;
                                    break;
                                }
                            }
                            if (!Succeed)
                            {
                                product.coilOutput.TR = product.coilInput.TRMinForSelection;
                                product.coilOutput.TRMinSelected = product.coilInput.TRMinForSelection;
                                rangeStatusProduct.trlimit = RangeStatus.OK;
                                product.coilOutput.CustomerTR = 2;
                                product.coilInput.CustomerTR = 2;
                            }
                        }
                    }
                    // Outlet relative humidity is graded last against RelHumLimit. It does not
                    // affect any of the TR adjustments above.
                    rangeStatusProduct.OutletRelHum = GetRangeStatus(product.coilOutput.AirHumidityOutlet, selectionLoopData.RelHumLimit);

                    return rangeStatusProduct;
                }
                /// <summary>
                /// Both bounds are inclusive: a value equal to the minimum or maximum is OK.
                /// Because every comparison with NaN is false, a NaN value also grades as OK.
                /// </summary>
                private static RangeStatus GetRangeStatus(double value, Range range)
                {
                    if (value < range.MinimumValue) return RangeStatus.TooLow;
                    else if (value > range.MaximumValue) return RangeStatus.TooHigh;
                    else return RangeStatus.OK;
                }
                /// <summary>
                /// The summary is created on first use through the ref parameter. TotalCalculations
                /// counts every call, while an Unknown status adds to no bucket, so OK + TooHigh +
                /// TooLow for a criterion can be less than the total.
                /// </summary>
                public static void UpdateRangeStatusSummary(ref RangeStatusSummary rangeStatusSummary, RangeStatusProduct rangeStatusProduct)
                {
                    if (rangeStatusSummary == null) rangeStatusSummary = new RangeStatusSummary();
                    rangeStatusSummary.TotalCalculations++;
                    RangeStatusManager.IncrementRangeStatusCount(rangeStatusSummary.Capacity, rangeStatusProduct.capacity);
                    RangeStatusManager.IncrementRangeStatusCount(rangeStatusSummary.AirOutletTemperature, rangeStatusProduct.airOutletTemperature);
                    RangeStatusManager.IncrementRangeStatusCount(rangeStatusSummary.AirPressureDrop, rangeStatusProduct.airPressureDrop);
                    RangeStatusManager.IncrementRangeStatusCount(rangeStatusSummary.Airvelocity, rangeStatusProduct.airVelocity);
                    RangeStatusManager.IncrementRangeStatusCount(rangeStatusSummary.FluidPressureDrop, rangeStatusProduct.fluidPressureDrop);
                    RangeStatusManager.IncrementRangeStatusCount(rangeStatusSummary.FluidVelocity, rangeStatusProduct.fluidVelocity);
                    RangeStatusManager.IncrementRangeStatusCount(rangeStatusSummary.FluidManifoldVelocity, rangeStatusProduct.fluidManifoldVelocity);
                    RangeStatusManager.IncrementRangeStatusCount(rangeStatusSummary.ReynoldsNumber, rangeStatusProduct.fluidReynoldsNumber);
                    RangeStatusManager.IncrementRangeStatusCount(rangeStatusSummary.TRLimit, rangeStatusProduct.trlimit);
                    RangeStatusManager.IncrementRangeStatusCount(rangeStatusSummary.SurfaceReserve, rangeStatusProduct.SurfaceReserve);
                    RangeStatusManager.IncrementRangeStatusCount(rangeStatusSummary.OutletRelHum, rangeStatusProduct.OutletRelHum);
                }
                /// <summary>
                /// Unknown falls through all three tests and leaves the totals unchanged.
                /// </summary>
                private static void IncrementRangeStatusCount(RangeStatusCount totals, RangeStatus rangeStatus)
                {
                    if (rangeStatus == RangeStatus.OK) totals.OK++;
                    else if (rangeStatus == RangeStatus.TooHigh) totals.TooHigh++;
                    else if (rangeStatus == RangeStatus.TooLow) totals.TooLow++;
                }
            }
            /// <summary>
            /// Orders larger values first. Values that are neither greater nor smaller, NaN
            /// included, compare as equal.
            /// </summary>
            private class SortDescendingDouble : IComparer<double>
            {
                int IComparer<double>.Compare(double a, double b)
                {
                    if (a > b)
                        return -1;
                    else if (a < b)
                        return 1;
                    else
                        return 0;
                }
            }
            /// <summary>
            /// Orders smaller values first. NaN compares equal to everything.
            /// </summary>
            private class SortAscendingDouble : IComparer<double>
            {
                int IComparer<double>.Compare(double a, double b)
                {
                    if (a < b)
                        return -1;
                    else if (a > b)
                        return 1;
                    else
                        return 0;
                }
            }
            /// <summary>
            /// Orders larger integers first.
            /// </summary>
            private class SortDescendingInt : IComparer<int>
            {
                int IComparer<int>.Compare(int a, int b)
                {
                    if (a > b)
                        return -1;
                    else if (a < b)
                        return 1;
                    else
                        return 0;
                }
            }
            /// <summary>
            /// Orders smaller integers first.
            /// </summary>
            private class SortAscendingInt : IComparer<int>
            {
                int IComparer<int>.Compare(int a, int b)
                {
                    if (a < b)
                        return -1;
                    else if (a > b)
                        return 1;
                    else
                        return 0;
                }
            }

            /// <summary>
            /// Unknown is the first member, so it is the default value for any RangeStatus field
            /// that is never assigned.
            /// </summary>
            public enum RangeStatus
            {
                Unknown,
                OK,
                TooLow,
                TooHigh
            }
        }
    }
}
