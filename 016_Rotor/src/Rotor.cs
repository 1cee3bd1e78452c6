/*
 * Computes the performance, energy use, price, weight and validity of one rotor from the product
 * data ini file. The path of that file is cached in a static field shared by all calls. Each
 * public entry point follows the same chain: it resolves the file, loads static product data
 * through ProductDataProvider, builds case input from the user choices, selects the matching case
 * and rotor data, then derives internal ini data and efficiency reduction for the internal
 * calculators. CalculateRotorPerformance adds a purge calculation and range warnings on the raw
 * inputs. GetRotorInfo combines type code, price, weight and energy performance with warnings
 * drawn from the product data. If SetProductDataFile is never called, the path comes from
 * RotorUtils.GetIniFileName on first use.
 */
using Rotor.Basics;
using Rotor.Definitions;
using Rotor.Internal;
using Rotor.ProductData;
using Rotor.ProductData.Ini;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Rotor
{
    /// <summary>
    /// Class <see cref="Rotor"/> implements the calculation of one rotor in the C#
    /// version. The following algorithms are called:
    ///  * algorithm 0:       get input data from ini file
    ///  * GPM-algorithm 1:   calculation of volume, pressure, temperature
    ///  * GPM-algorithm 2:   calculation of efficiencies and sensible and latent recovery
    ///  * GPM-algorithm 3/4: calculation of purge device efficiency
    /// </summary>
    public class Rotor
    {
        #region Cache

        /// <summary>
        /// Product data ini path shared by every call; stays null until SetProductDataFile stores
        /// one or GetProductDataFile resolves a default.
        /// </summary>
        private static string IniFileName = null;
        /// <summary>
        /// Lock object held while IniFileName is written.
        /// </summary>
        private static object cacheLock = new object();

        #endregion

        #region CalculateRotorPerformance

        /// <summary>
        /// The path is stored under the lock, then passed to GetProductDataStatic so that the
        /// provider loads data for the new file before any calculation asks for it.
        /// </summary>
        public static void SetProductDataFile(string iniFileName)
        {
            lock (cacheLock)
            {
                IniFileName = iniFileName;
            }

            // refresh the cache
            ProductDataProvider.GetProductDataStatic(IniFileName);
        }

        /// <summary>
        /// Returns the cached path when one is set; otherwise it resolves the default name via
        /// RotorUtils inside the lock and stores it, so later calls skip that lookup.
        /// </summary>
        public static string GetProductDataFile()
        {
            string iniFileName;
            if (IniFileName != null)
            {
                iniFileName = IniFileName;
            }
            else
            {
                lock (cacheLock)
                {
                    iniFileName = RotorUtils.GetIniFileName();
                    IniFileName = iniFileName;
                }
            }
            return iniFileName;
        }

        /// <summary>
        /// Main entry, called by a client. Everything needed is configured within this class.
        /// </summary>
        /// <param name="rotorInput">The rotor input.</param>
        /// <param name="userInput">User choices.</param>
        /// <param name="outdoorAir">The outdoor air conditions.</param>
        /// <param name="extractAir">The extract air conditions.</param>
        /// <returns>A results structure</returns>
        public static RotorPerformanceResult CalculateRotorPerformance(RotorDefinition rotorInput, RotorUserInput userInput, AirVolumeFlowState outdoorAir, AirVolumeFlowState extractAir)
        {
            // Each lookup below depends on the one before it (file, static data, case input, case,
            // rotor data, internal ini data), so their order must be kept; case selection here
            // uses the outdoor air volume flow.
            string productDataFile = GetProductDataFile();
            ProductDataProvider.GetProductDataStatic(productDataFile);
            ProductDataStatic productData = ProductDataProvider.GetProductDataStatic(productDataFile);
            ProductDataCaseInput caseInput = ProductDataProvider.GetProductDataCaseInputFromUserInput(userInput, outdoorAir.VolumeFlow, rotorInput.RotorType);
            ProductDataCase caseData = ProductDataProvider.GetProductDataCase(productData, caseInput);
            ProductDataRotor rotorData = ProductDataProvider.GetProductDataRotor(productData.Types, rotorInput.RotorType, caseData.SealingType);
            IniDataInternal iniData = RotorPerformanceInternal.GetIniDataInternal(productData, rotorData, caseData);
            EfficiencyReduction efficiencyReduction = RotorPerformanceInternal.GetEfficiencyReduction(productData);

            // Reference air density and pressure, rotation speed, TM and XM are packed into the
            // internal input; the resulting supply, exhaust and outdoor air states feed the purge
            // calculation below.
            RotorCasePerformanceInternalResult rotorResult = RotorPerformanceInternal.CalculateRotor(new RotorInputInternal(rotorInput.ReferenceAirDensity, rotorInput.ReferenceAirPressure, rotorInput.RotationPerMinute, rotorInput.TM, rotorInput.XM), iniData, efficiencyReduction, outdoorAir, extractAir);


            // calc purge

            double PuVLnn = 1.2 * caseData.RD / 1000;
            // Purge inputs come from the rotor result (pressure drops, supply velocity, outdoor
            // volume flow), the case diameter RD, the rotation speed, both purge sector pressures,
            // the user's purge angle, PuVLnn (1.2 * RD / 1000, so RD 1500 gives 1.8) and the purge
            // angles from product data.
            RotorPurgeInternalResult purgeResult = RotorPurgeInternal.CalculatePurge(
                rotorResult.ExhaustAir.PressureDrop,
                rotorResult.SupplyAir.PressureDrop,
                rotorResult.SupplyAir.Velocity,
                rotorResult.OutdoorAir.VolumeFlow,
                caseData.RD,
                rotorInput.RotationPerMinute,
                rotorInput.PurgeSectorExhaustAirPressure,
                rotorInput.PurgeSectorSupplyAirPressure,
                userInput.PurgeSectorAngle,
                PuVLnn,
                // sort by angle ascending
                productData.Purges.OrderBy(c => c.Angle).Select(c => c.Angle).ToArray());

            // Input warnings are computed only from the raw inputs, after both calculations; they
            // do not stop or change either result.
            List<RotorInputWarning> warningsInput = GetRotorInputWarnings(rotorInput, userInput, outdoorAir, extractAir);

            // Internal rotor and purge results are copied field by field into the public result
            // types returned to the client.
            RotorCasePerformanceResult rotorCaseResult = new RotorCasePerformanceResult(rotorResult.Warnings, rotorResult.SupplyAir, rotorResult.ExhaustAir, rotorResult.OutdoorAir, rotorResult.ExtractAir, rotorResult.RecoverySensible, rotorResult.RecoveryHumidity, rotorResult.RecoveryTotal, rotorResult.RotationalSpeedThermalMax, rotorResult.RotationalSpeedExchangeMax);
            RotorPurgeResult rotorPurgeResult = new RotorPurgeResult(purgeResult.Warnings, purgeResult.Beta, purgeResult.Seal, purgeResult.PuVL, purgeResult.PuVP, purgeResult.PuVS, purgeResult.PuVA, purgeResult.Pp11, purgeResult.Pp12, purgeResult.Pp21, purgeResult.Pp22, purgeResult.PuVM, purgeResult.Pdsk, purgeResult.BOpt, purgeResult.EATR, purgeResult.OACF);

            return new RotorPerformanceResult(warningsInput, rotorCaseResult, rotorPurgeResult);
        }

        /// <summary>
        /// Uses the same lookup chain as CalculateRotorPerformance but needs only the outdoor
        /// volume flow; there is no purge step and no input warnings.
        /// </summary>
        public static RotorEnergyPerformanceResult CalculateRotorEnergyPerformance(RotorDefinition rotorInput, RotorUserInput userInput, double outdoorAirVolumeFlow)
        {
            string productDataFile = GetProductDataFile();
            ProductDataStatic productData = ProductDataProvider.GetProductDataStatic(productDataFile);
            ProductDataCaseInput caseInput = ProductDataProvider.GetProductDataCaseInputFromUserInput(userInput, outdoorAirVolumeFlow, rotorInput.RotorType);
            ProductDataCase caseData = ProductDataProvider.GetProductDataCase(productData, caseInput);
            ProductDataRotor rotorData = ProductDataProvider.GetProductDataRotor(productData.Types, rotorInput.RotorType, caseData.SealingType);
            IniDataInternal iniData = RotorPerformanceInternal.GetIniDataInternal(productData, rotorData, caseData);
            EfficiencyReduction efficiencyReduction = RotorPerformanceInternal.GetEfficiencyReduction(productData);

            RotorInputInternal rotorInputInternal = new RotorInputInternal(rotorInput.ReferenceAirDensity, rotorInput.ReferenceAirPressure, rotorInput.RotationPerMinute, rotorInput.TM, rotorInput.XM);
            // Item2 of the drive code lookup for the case's FindDrive index is divided by 1000
            // before use; for example 120 becomes 0.12.
            double antriebDurchmesser = IniDataStatic.GetAntriebCode(productData.Drives, caseData.FindDrive, true).Item2;
            antriebDurchmesser = antriebDurchmesser / 1000;

            return RotorPerformanceInternal.CalculateRotorEnergyPerformance(rotorInputInternal, iniData, antriebDurchmesser, efficiencyReduction, outdoorAirVolumeFlow);
        }

        #endregion

        /// <summary>
        /// Builds the case with volume flow 0 for type code, price and weight, while the energy
        /// part further down uses the supplied outdoorAirVolumeFlow.
        /// </summary>
        public static RotorInfoResult GetRotorInfo(RotorDefinition rotorInput, RotorUserInput userInput, double outdoorAirVolumeFlow)
        {
            string productDataFile = GetProductDataFile();
            ProductDataStatic productData = ProductDataProvider.GetProductDataStatic(productDataFile);
            ProductDataCaseInput caseInput = ProductDataProvider.GetProductDataCaseInputFromUserInput(userInput, 0, rotorInput.RotorType);
            ProductDataCase caseData = ProductDataProvider.GetProductDataCase(productData, caseInput);

            // Single throws unless ConfigClient has exactly one entry named "Cpro"; the type code
            // depends on the type index, that value, RS, form, MO and casing size.
            var rotorTypeCode = IniDataStatic.GetRotorTypeCode(productData.Types, caseData.FindType, productData.ConfigClient.Single(c => c.Name == "Cpro").Value, caseData.RS, caseData.Form, caseData.MO, caseData.CasingHeight, caseData.CasingWidth, true);
            var rotorTypeForm = caseData.Form;
            var dataRotorType = caseData.MO;
            var dataSealingGap = caseData.PO;
            var dataSealingType = caseData.SealingType;



            // The out flag rotorValid travels with the price into RotorPriceResult, whose error
            // state is checked later by GetRotorInfoWarnings.
            double rotorPrice = RotorPrice.GetPrice(productData.NumberConstants, productData.Types, productData.Drives, productData.CasingDimensions, productData.RotorPricesUnsegmented, productData.RotorPricesSegmented, caseData.CasingWidth, caseData.CasingHeight, caseData.RS, caseData.FindCD, caseData.FindDrive, caseData.FindType, caseData.Form, out var rotorValid);

            RotorPriceResult price = new RotorPriceResult(rotorValid, rotorPrice);

            // The casing dimension is looked up once and reused for the total weight and for the
            // dimension text.
            var casingDimension = RotorWeight.GetCasingDimension(productData.CasingDimensions, caseData.CasingWidth, caseData.CasingHeight, caseData.RS, caseData.FindCD);
            

            double rotorTotalWeight = RotorWeight.GetRotorTotalWeight(casingDimension, productData.NumberConstants, productData.Types, productData.Drives, productData.RotorWeightsUnsegmented, productData.RotorWeightsSegmented, caseData.Form, caseData.FindType, caseData.RS, caseData.FindForm, caseData.FindDrive, out bool weightValid);
            string dimensionAndWeight = RotorWeight.GetDimensionsAndWeight(casingDimension, rotorTotalWeight, true);
            RotorDimensionAndWeightResult dimensionAndWeightResult = new RotorDimensionAndWeightResult(weightValid, rotorTotalWeight, casingDimension, dimensionAndWeight);

            // The energy calculation repeats the chain used by CalculateRotorEnergyPerformance,
            // including dividing the drive value by 1000.
            ProductDataRotor rotorData = ProductDataProvider.GetProductDataRotor(productData.Types, rotorInput.RotorType, caseData.SealingType);
            IniDataInternal iniData = RotorPerformanceInternal.GetIniDataInternal(productData, rotorData, caseData);
            EfficiencyReduction efficiencyReduction = RotorPerformanceInternal.GetEfficiencyReduction(productData);
            RotorInputInternal rotorInputInternal = new RotorInputInternal(rotorInput.ReferenceAirDensity, rotorInput.ReferenceAirPressure, rotorInput.RotationPerMinute, rotorInput.TM, rotorInput.XM);
            double antriebDurchmesser = (double)IniDataStatic.GetAntriebCode(productData.Drives, caseData.FindDrive, true).Item2;
            antriebDurchmesser = antriebDurchmesser / 1000;

            RotorEnergyPerformanceResult rotorEnergyPerformanceResult = RotorPerformanceInternal.CalculateRotorEnergyPerformance(rotorInputInternal, iniData, antriebDurchmesser, efficiencyReduction, outdoorAirVolumeFlow);
            string rotorDataDrive = "";

            // Info warnings are derived from the product data, the case and the price and weight
            // results.
            return new RotorInfoResult(GetRotorInfoWarnings(productData, caseData, price, dimensionAndWeightResult), rotorTypeCode, rotorTypeForm, dataRotorType, dataSealingGap, dataSealingType, price, dimensionAndWeightResult, rotorEnergyPerformanceResult, rotorDataDrive);
        }

        /// <summary>
        /// Resolves only the case data for volume flow 0 and returns the type code, with the same
        /// "Cpro" requirement as GetRotorInfo.
        /// </summary>
        public static string GetRotorTypeCode(RotorDefinition rotorInput, RotorUserInput userInput)
        {
            string productDataFile = GetProductDataFile();
            ProductDataStatic productData = ProductDataProvider.GetProductDataStatic(productDataFile);
            ProductDataCaseInput caseInput = ProductDataProvider.GetProductDataCaseInputFromUserInput(userInput, 0, rotorInput.RotorType);
            ProductDataCase caseData = ProductDataProvider.GetProductDataCase(productData, caseInput);

            string rotorTypeCode = IniDataStatic.GetRotorTypeCode(productData.Types, caseData.FindType, productData.ConfigClient.Single(c => c.Name == "Cpro").Value, caseData.RS, caseData.Form, caseData.MO, caseData.CasingHeight, caseData.CasingWidth, true);
            return rotorTypeCode;
        }

        /// <summary>
        /// Each failed range check appends one warning, and no check stops the others. Accepted
        /// ranges: pressure 500 to 1500, density above 0 up to 2, speed above 0 up to 99, TM and XM
        /// above 0 up to 1. Outdoor and extract temperatures add the same warning, so duplicates
        /// can occur: outdoor -45 and extract 50 yield WarningInletConditionAirTemperature twice.
        /// </summary>
        private static List<RotorInputWarning> GetRotorInputWarnings(RotorDefinition rotorInput, RotorUserInput userInput, AirVolumeFlowState outdoorAir, AirVolumeFlowState extractAir)
        {
            List<RotorInputWarning> warnings = new List<RotorInputWarning>();

            if (rotorInput.ReferenceAirPressure < 500 || rotorInput.ReferenceAirPressure > 1500)
            {
                warnings.Add(RotorInputWarning.WarningAirPressure);
            }
            if (rotorInput.ReferenceAirDensity <= 0 || rotorInput.ReferenceAirDensity > 2)
            {
                warnings.Add(RotorInputWarning.WarningAirDensity);
            }
            if (rotorInput.RotationPerMinute <= 0 || rotorInput.RotationPerMinute > 99)
            {
                warnings.Add(RotorInputWarning.WarningRotationSpeed);
            }
            // Outdoor volume flow below 1 is flagged; zero and negative flows are included.
            if (outdoorAir.VolumeFlow < 1)
            {
                warnings.Add(RotorInputWarning.WarningInletConditionAirMassFlow);
            }
            if (outdoorAir.Temperature < -40)
            {
                warnings.Add(RotorInputWarning.WarningInletConditionAirTemperature);
            }
            if (outdoorAir.Temperature > 47)
            {
                warnings.Add(RotorInputWarning.WarningInletConditionAirTemperature);
            }
            if (extractAir.Temperature < -40)
            {
                warnings.Add(RotorInputWarning.WarningInletConditionAirTemperature);
            }
            if (extractAir.Temperature > 47)
            {
                warnings.Add(RotorInputWarning.WarningInletConditionAirTemperature);
            }
            // Relative humidity must lie above 0 and up to 100; exactly 0 is flagged.
            if (outdoorAir.RelativeHumidity <= 0 || outdoorAir.RelativeHumidity > 100)
            {
                warnings.Add(RotorInputWarning.WarningInletConditionAirRelativeHumidity);
            }
            if (extractAir.RelativeHumidity <= 0 || extractAir.RelativeHumidity > 100)
            {
                warnings.Add(RotorInputWarning.WarningInletConditionAirRelativeHumidity);
            }
            // Extract flow below 10% of outdoor flow is flagged; with outdoor 1000, an extract
            // flow of 99 warns and 100 does not.
            if (extractAir.VolumeFlow < 0.1 * outdoorAir.VolumeFlow)
            {
                warnings.Add(RotorInputWarning.WarningOutletConditionAirMassFlow);
            }
            if (rotorInput.TM <= 0 || rotorInput.TM > 1)
            {
                warnings.Add(RotorInputWarning.WarningTM);
            }
            if (rotorInput.XM <= 0 || rotorInput.XM > 1)
            {
                warnings.Add(RotorInputWarning.WarningXM);
            }
            // The absolute difference makes the sign irrelevant; 800 against 0 warns, while
            // exactly 750 does not.
            if (Math.Abs(rotorInput.PurgeSectorSupplyAirPressure - rotorInput.PurgeSectorExhaustAirPressure) > 750)
            {
                warnings.Add(RotorInputWarning.WarningPressureDifferenceAbove750);
            }
            // "DRHX" does not start with "RHX", so these two checks are separate and at most one
            // of them fires for a given drive type.
            if (IniType.IsSorbothermType(userInput.ConstructionType) && userInput.DriveType.StartsWith("RHX"))
            {
                warnings.Add(RotorInputWarning.WarningSorbothermAndRhx);
            }
            if (IniType.IsSorbothermType(userInput.ConstructionType) && userInput.DriveType.StartsWith("DRHX"))
            {
                warnings.Add(RotorInputWarning.WarningSorbothermAndDrhx);
            }
            return warnings;
        }

        /// <summary>
        /// Gets the rotor specific warnings.
        /// </summary>
        /// <param name="productDataStatic">The product data static.</param>
        /// <param name="caseData">The case data.</param>
        /// <param name="price">The price result.</param>
        /// <param name="dimensionAndWeightResult">The dimension and weight result.</param>
        /// <returns></returns>
        private static List<RotorInfoWarning> GetRotorInfoWarnings(ProductDataStatic productDataStatic, ProductDataCase caseData, RotorPriceResult price, RotorDimensionAndWeightResult dimensionAndWeightResult)
        {
            // Warnings appear in check order; a weight error adds two, so together with a price
            // error WarningRotorPriceAndWeightNotFound appears twice.
            List<RotorInfoWarning> warnings = new List<RotorInfoWarning>();

            // rotor price could not be calculated
            if (price.HasError)
            {
                warnings.Add(RotorInfoWarning.WarningRotorPriceAndWeightNotFound);
            }

            if (dimensionAndWeightResult.HasError)
            {
                warnings.Add(RotorInfoWarning.WarningRotorTypeWeightCalculation);
                warnings.Add(RotorInfoWarning.WarningRotorPriceAndWeightNotFound);
            }

            // A negative FindCD means no casing dimension index was found for the case.
            if (caseData.FindCD < 0)
            {
                warnings.Add(RotorInfoWarning.WarningCasingAndWeightCalculation);
            }

            if (caseData.FindForm < 0)
            {
                warnings.Add(RotorInfoWarning.WarningFormNotFound);
            }

            //  Wenn kein Gehäusemaß gefunden wurde
            if (caseData.FindCD < 0
                || ((caseData.SealingType == "D2") && (caseData.Form != "WGV")))
            {
                // Casing dimensions are filtered by the case's sealing type; if none match, only
                // WarningNoCasingDimensionsFound is added, otherwise the warning depends on
                // whether the sealing type is D2.
                var cds = productDataStatic.CasingDimensions.Where(c => c.SealingType == caseData.SealingType); // D1 or D2
                if (cds.Any())
                {
                    int minrdminCap = cds.Min(c => c.MinRotorDiameter);
                    int maxrdmaxCap = cds.Max(c => c.MaxRotorDiameter);

                    int minrdmin = cds.Min(c => c.MinRotorDiameter + c.MinCasing);
                    int maxrdmax = cds.Max(c => c.MaxRotorDiameter + c.MaxCasing);

                    string gehtiefe = String.Join(", ", cds.Select(c => c.CasingDepth.ToString()).Distinct().ToArray());

                    if (caseData.SealingType == "D2")
                    {
                        warnings.Add(RotorInfoWarning.WarningNoCasingDimensionCompatibleWithRotorD2);
                    }
                    else
                    {
                        warnings.Add(RotorInfoWarning.WarningNoCasingDimensionCompatibleWithRotor);
                    }
                }
                else
                {
                    warnings.Add(RotorInfoWarning.WarningNoCasingDimensionsFound);
                }
            }

            // check gehaeuseTiefe, gehaeuseBreite, gehaeuseHoehe, wenn Gehäusemaß gefunden wurde
            if (caseData.FindCD >= 0)
            {
                // Limits come from the found casing row: lower = RD + MinCasing, upper = RD +
                // MaxCasing, and both width and height must lie inside them; with RD 1000,
                // MinCasing 50 and MaxCasing 200, the allowed range is 1050 to 1200.
                double DD = caseData.RD;
                int breite = Convert.ToInt32(caseData.CasingWidth);
                double minBreite = DD + productDataStatic.CasingDimensions[caseData.FindCD].MinCasing;
                int hoehe = Convert.ToInt32(caseData.CasingHeight);
                double maxHoehe = DD + productDataStatic.CasingDimensions[caseData.FindCD].MaxCasing;
                int tiefe = productDataStatic.CasingDimensions[caseData.FindCD].CasingDepth;

                // && binds tighter than ||, so depth is compared only when it is not "*"; a
                // non-numeric depth other than "*" makes Convert.ToInt32 throw.
                if (caseData.CasingDepth != "*" && Convert.ToInt32(caseData.CasingDepth) != tiefe
                    || breite < minBreite || breite > maxHoehe
                    || hoehe < minBreite || hoehe > maxHoehe
                    )
                {
                    warnings.Add(RotorInfoWarning.WarningCasingDimensions);
                }
            }

            // check rd fine tolerance
            if (caseData.FindType >= 0)
            {
                // Type diameter limits are stored as strings and parsed with int.Parse, which
                // throws on non-integer text; RD outside the inclusive range is flagged.
                IniType type = productDataStatic.Types[caseData.FindType];
                int minRotorDiameter = int.Parse(type.MinRotorDiameter);
                int maxRotorDiameter = int.Parse(type.MaxRotorDiameter);
                if (caseData.RD < minRotorDiameter || caseData.RD > maxRotorDiameter)
                {
                    warnings.Add(RotorInfoWarning.WarningRotorTypeInvalidForDiameter);
                }
            }
            // copFAN is parsed with the invariant culture, so a decimal point is expected; values
            // below 0.1 or above 1 add the warning.
            if (double.Parse(productDataStatic.ConfigBase.Single(c => c.Name == "copFAN").Value, CultureInfo.InvariantCulture) is var copFan && (copFan < 0.1 || copFan > 1))
            {
                warnings.Add(RotorInfoWarning.WarningCopFanNotInIni);
            }
            double? copT02 = double.Parse(productDataStatic.ConfigBase.Single(c => c.Name == "copT02").Value, CultureInfo.InvariantCulture);
            if (!copT02.HasValue)
            {
                warnings.Add(RotorInfoWarning.WarningCopT02NotInIni);
            }
            double? copT01 = double.Parse(productDataStatic.ConfigBase.Single(c => c.Name == "copT01").Value, CultureInfo.InvariantCulture);
            if (!copT01.HasValue)
            {
                warnings.Add(RotorInfoWarning.WarningCopT01NotInIni);
            }

            return warnings;
        }
    }
}
