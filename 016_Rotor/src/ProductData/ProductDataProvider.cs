/*
 * Turns one product ini file plus per-case input into the data objects that later calculations
 * use. GetProductDataStatic collects all tables of the file, from the file cache and from the raw
 * content, into a ProductDataStatic. One of three builders turns input into a
 * ProductDataCaseInput, taking it from an IniInput, a "/"-separated command line or a
 * RotorUserInput. GetProductDataCase then resolves that input against the static tables into
 * indices and resolved option values. GetProductDataRotor separately converts one type row into
 * numeric rotor constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rotor.Definitions;
using System.Diagnostics;
using Rotor.Basics;
using Rotor.ProductData.Ini;
using System.Globalization;

namespace Rotor.ProductData
{
    public class ProductDataProvider
    {
        /// <summary>
        /// get all necessary product data from the Ini-File
        /// </summary>
        /// <param name="iniFileName"> Name and Path to the IniFile</param>
        /// <returns>ProductDataStatic </returns>
        /// <remarks>v5.01.04</remarks>
        public static ProductDataStatic GetProductDataStatic(string iniFileName)
        {
            // The first Get for a file name creates and stores the cache element; each later Get
            // returns the stored element and updates its LastAccess time.
            var iniNumberConstants = IniDataCacheStatic.Get(iniFileName).NumberConstants;
            var iniTypes = IniDataCacheStatic.Get(iniFileName).Types;
            var iniFactories = IniDataCacheStatic.Get(iniFileName).Factories;
            var iniInstalled = IniDataCacheStatic.Get(iniFileName).Insts;
            var iniDrives = IniDataCacheStatic.Get(iniFileName).Drives;
            var iniForms = IniDataCacheStatic.Get(iniFileName).Forms;
            var iniSizes = IniDataCacheStatic.Get(iniFileName).Sizes;
            var iniCasingDimensions = IniDataCacheStatic.Get(iniFileName).CasingDimensions;
            var iniPurges = IniDataCacheStatic.Get(iniFileName).Purges;
            var iniUnsegmentedRotorPrices = IniDataCacheStatic.Get(iniFileName).RotorPricesUnsegmented;
            var iniSegmentedRotorPrices = IniDataCacheStatic.Get(iniFileName).RotorPricesSegmented;
            var iniUnsegmentedRotorWeights = IniDataCacheStatic.Get(iniFileName).RotorWeightsUnsegmented;
            var iniSegmentedRotorWeights = IniDataCacheStatic.Get(iniFileName).RotorWeightsSegmented;

            var iniFileContent = IniDataCacheStatic.Get(iniFileName).IniFileContent;
            // These three sections are read from the raw file content. Each call receives that
            // section's TableRowInformation, which holds the section name, the name of the
            // following section and the row regex.
            var baseConfig = IniDataCacheElementStatic.ReadIniData<IniBase, IniConfig>(iniFileContent, IniBase.TableRowInformation);
			var clientConfig = IniDataCacheElementStatic.ReadIniData<IniClient, IniConfig>(iniFileContent, IniClient.TableRowInformation);
            var mainConfig = IniDataCacheElementStatic.ReadIniData<IniMain, IniConfig>(iniFileContent, IniMain.TableRowInformation);

            // The argument order must match the ProductDataStatic constructor; several arguments
            // share a type, so a swap would still compile.
            return new ProductDataStatic(iniNumberConstants, iniTypes, iniFactories, iniInstalled, iniDrives, iniForms, iniSizes, iniCasingDimensions, iniPurges,
                iniUnsegmentedRotorPrices, iniSegmentedRotorPrices, iniUnsegmentedRotorWeights, iniSegmentedRotorWeights, baseConfig, clientConfig, mainConfig);
        }

        /// <summary>
        /// get rotor-Specific Production Data (In the order of the definition in the Ini-File)
        /// </summary>
        /// <param name="iniTypes">Types Data from Ini-File</param>
        /// <param name="TY">Type Number in the Input-File</param>
        /// <returns>ProductDataRotor</returns>
        /// <remarks>v5.01.04</remarks>
        public static ProductDataRotor GetProductDataRotor(IReadOnlyList<IniType> iniTypes, string TY, string sealingType)
        {
            // ReadIniType returns the index of the matching type together with a TY value that
            // replaces the argument; the initial 0 is always overwritten.
            int itY = 0;
            (itY, TY) = IniDataStatic.ReadIniType(iniTypes, TY);
            var iniType = iniTypes[itY];
            // read rotor related constants from Ini
            double LH = Convert.ToDouble(iniType.BladeHeight, CultureInfo.InvariantCulture);
            double LB = Convert.ToDouble(iniType.BladeWidth, CultureInfo.InvariantCulture);
            double RL = Convert.ToDouble(iniType.RotorDepth, CultureInfo.InvariantCulture);
            double MS = Convert.ToDouble(iniType.FoilThickness, CultureInfo.InvariantCulture);
            double MD = Convert.ToDouble(iniType.MaterialDensity, CultureInfo.InvariantCulture);
            double MK = Convert.ToDouble(iniType.SpecificHeat, CultureInfo.InvariantCulture);
            double ST = Convert.ToDouble(iniType.SorbentClassification, CultureInfo.InvariantCulture);
            double SA = Convert.ToDouble(iniType.ActivePlating, CultureInfo.InvariantCulture);
            double TYPKOR = Convert.ToDouble(iniType.CorrectionFactorRotorPrice, CultureInfo.InvariantCulture);
            double PKOR = Convert.ToDouble(iniType.CorrectionFactorPressureDrop, CultureInfo.InvariantCulture);
            double CKOR = Convert.ToDouble(iniType.CorrectionFactorCondensation, CultureInfo.InvariantCulture);
            double TKOR = Convert.ToDouble(iniType.CorrectionFactorRWZ, CultureInfo.InvariantCulture);
            double FKOR = Convert.ToDouble(iniType.CorrectionFactorRFZ, CultureInfo.InvariantCulture);
            double NKOR = Convert.ToDouble(iniType.CorrectionFactorMaxRotationHumidity, CultureInfo.InvariantCulture);
            // Only the exact string "D1" selects the D1 column; any other sealing type, null
            // included, uses the D2 value.
            double OACF = sealingType == "D1"
                ? Convert.ToDouble(iniType.OACF_D1, CultureInfo.InvariantCulture)
                : Convert.ToDouble(iniType.OACF_D2, CultureInfo.InvariantCulture); // overflow air correction factor
            double EATR = sealingType == "D1"
                ? Convert.ToDouble(iniType.EATR_D1, CultureInfo.InvariantCulture)
                : Convert.ToDouble(iniType.EATR_D2, CultureInfo.InvariantCulture); // Correctionfactor Rotational speed for De-Icing
            double DFAV = Convert.ToDouble(iniType.CorrectionFactorFaceAirVelocityDisable, CultureInfo.InvariantCulture);
            // The assert only runs in debug builds; in release any value other than exactly 1.0
            // makes UF false.
            Debug.Assert(DFAV == 0.0 || DFAV == 1.0);
            bool UF = (DFAV == 1.0);
            // Only a value that converts to 1 enables the custom temperature efficiency; 0 or any
            // other integer disables it.
            bool CSECLocal = Convert.ToInt16(iniType.CustomSummerTemperatureEfficiency) == 1;
            // Positional order maps TYPKOR to tyPx, UF to dFAV and CSECLocal to cSEC.
            return new ProductDataRotor(LH, LB, RL, MS, MD, MK, ST, SA, TYPKOR, PKOR, CKOR, TKOR, FKOR, NKOR, OACF, EATR, UF, CSECLocal);
        }

        /// <summary>
        /// get Production data according to user input
        /// </summary>
        /// <param name="iniInput">Reference to User input Class</param>
        /// <param name="TY">Rotor Type</param>
        /// <returns>ProductDataCaseInput</returns>
        public static ProductDataCaseInput GetProductDataCaseInput(IniInput iniInput, double V2, string TY)
        {
            // setup product data
            string FOLocal = iniInput.FO ?? "*";
            // Each missing option defaults to "*" instead of null.
            string MOLocal = iniInput.MO ?? "*";
            string POLocal = iniInput.PO ?? "*";
            string RSLocal = iniInput.RS ?? "*";
            string casingWidth = iniInput.CasingWidth ?? "*";
            string casingHeight = iniInput.CasingHeight ?? "*";
            // TryParse leaves ExpertMode false when the text is null or not a boolean word; the
            // discard drops the success flag.
            _ = Boolean.TryParse(iniInput.ExpertMode, out var ExpertMode);
            // Computed before the "*" default, so it records whether a purge value was given; an
            // empty string gives PyIsValid false while PULocal stays empty.
            bool PyIsValid = !String.IsNullOrEmpty(iniInput.PU);
            string PULocal = iniInput.PU ?? "*";
            // Sealing type defaults to "D1", which also selects the D1 factors in
            // GetProductDataRotor.
            string sealingType = iniInput.SealingType ?? "D1";

            // The third argument is always an empty string in all three builders.
            return new ProductDataCaseInput(V2, TY,  "", FOLocal, MOLocal,
                                            POLocal, RSLocal, casingWidth, casingHeight, ExpertMode, PULocal, sealingType, PyIsValid);
        }

        public static ProductDataCaseInput GetProductDataCaseInputFromCommandLine(string commandLine, double V2, string TY)
        {
            // setup product data
            string FOLocal = RotorUtils.GetStringFromContent("FO=", commandLine, "/");
            // Each option is read as "KEY=value" with "/" as the separator; no "*" defaults are
            // applied here, unlike the IniInput builder.
            string MOLocal = RotorUtils.GetStringFromContent("MO=", commandLine, "/");
            string POLocal = RotorUtils.GetStringFromContent("PO=", commandLine, "/");
            string RSLocal = RotorUtils.GetStringFromContent("RS=", commandLine, "/");
            bool ExpertMode = RotorUtils.GetBoolFromContent("ExpertMode=", commandLine, "/", false);
            string PULocal = RotorUtils.GetStringFromContent("PU=", commandLine, "/");
            // Only the out flag is used; it sets PyIsValid, and the returned string is dropped.
            RotorUtils.GetStringFromContentN("PU=", commandLine, "/", out bool PyIsValid);
            string sealingType = RotorUtils.GetStringFromContent("SealingType=", commandLine, "/");

            // Casing width and height are not read from the command line and are passed as null.
            return new ProductDataCaseInput(V2, TY, "", FOLocal, MOLocal,
                                            POLocal, RSLocal, null, null, ExpertMode, PULocal, sealingType, PyIsValid);
        }

        /// <summary>
        /// PyIsValid is always true for user input, and the purge angle is formatted with the
        /// invariant culture, so 22.5 becomes "22.5".
        /// </summary>
        public static ProductDataCaseInput GetProductDataCaseInputFromUserInput(RotorUserInput userInput, double V2, string TY)
        {
            // setup product data
            return new ProductDataCaseInput(V2, TY, "", userInput.ConstructionType, userInput.DriveType,
                                            userInput.AssemblyPosition, userInput.RotorCasingSize, userInput.CasingWidth, userInput.CasingHeight, userInput.ExpertMode, 
                                            userInput.PurgeSectorAngle.ToString(CultureInfo.InvariantCulture.NumberFormat), userInput.SealingType, true);
        }

        /// <summary>
        /// Read Production Data from the Ini-File according to case input
        /// </summary>
        /// <param name="productDataStatic">static production Ini-Data</param>
        /// <param name="productDataCaseInput">input into Product data</param>
        /// <returns>Production Data used for Product price estimation</returns>
        public static ProductDataCase GetProductDataCase(ProductDataStatic productDataStatic, ProductDataCaseInput productDataCaseInput)
        {
            // Single throws if [BASE] has no "Bvel" row or has it more than once; the same holds
            // for "Bdpv".
            double bVel = double.Parse(productDataStatic.ConfigBase.Single(c => c.Name == "Bvel").Value, CultureInfo.InvariantCulture);
            double bDPV = double.Parse(productDataStatic.ConfigBase.Single(c => c.Name == "Bdpv").Value, CultureInfo.InvariantCulture);

            // Read Input
            var (itY, TY) = IniDataStatic.ReadIniType(productDataStatic.Types, productDataCaseInput.TY);
            (double V2, bool expertMode, string casingWidth, string casingHeight, string RS, string sealingType, string FO) =
                (productDataCaseInput.V2, productDataCaseInput.ExpertMode, productDataCaseInput.CasingWidth, productDataCaseInput.CasingHeight, productDataCaseInput.RS, productDataCaseInput.SealingType, productDataCaseInput.FO);

            // Read Ini-Data
            (int itRS, int itQ, string RSLocal, double PUIn, string casingWidthLocal, string casingHeightLocal, string sealingTypeLocal, double mProductEncapsulation) = IniDataStatic.InitializeIniSizes(productDataStatic.Sizes, productDataStatic.CasingDimensions, V2, bVel, bDPV,
                expertMode, casingWidth, casingHeight, RS, sealingType, FO);

            (int itFO, string FOLocal, double mPP, double mOR, double mC) = IniDataStatic.InitializeIniForms(productDataStatic.Forms, FO, PUIn);

            (int itMO, string MOLocal) = IniDataStatic.InitializeIniDrive(productDataStatic.Types, productDataStatic.Drives, itY, productDataCaseInput.MO, PUIn);

            (int itPO, string POLocal, double mWB) = IniDataStatic.InitializeIniInst(productDataStatic.Insts, productDataCaseInput.PO);

            (int itPU, string PULocal, double mBK) = IniDataStatic.InitializePurge(productDataStatic.Purges, productDataCaseInput.PU);

            // Taken from the raw case input rather than from sealingTypeLocal, with "D1" when none
            // was given.
            string RSLocalPP = productDataCaseInput.SealingType ?? "D1";
            
            // Positional order must match the ProductDataCase constructor; most arguments are
            // ints, strings or doubles, so a swap would still compile.
            return new ProductDataCase(
                itY, itMO, itRS, itQ, itFO,
                itPO, itPU, TY, MOLocal, RSLocal,
                PUIn, mProductEncapsulation, POLocal, PULocal, casingWidthLocal, casingHeightLocal, sealingTypeLocal,
                FOLocal, RSLocalPP, mPP, mOR, mC,
                mWB, mBK, productDataCaseInput.PyIsValid);
        }
    }
}
