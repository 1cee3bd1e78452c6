/*
 * Runs a coil selection as a fixed pipeline and supports it with license loading, version and
 * expiry queries, and a Windows Forms input control. Select initializes selection data from the
 * input and validates it. It then builds an initial product, expands it with the custom string
 * input, and applies two map logic phases. Next it runs the selection loop, filters and sorts the
 * result, and maps it back to output strings. Progress is reported through the static Progress
 * event on a fixed 0 to 10000 scale. The static abort flag and the
 * ConfigurationFile.ConfigFileData slots, read here for indices 0 to 20, are state shared by every
 * caller in the process. SelectionInputControl turns the values of its child panels into the same
 * custom string input that Select reads, and rebuilds those panels whenever that string or the
 * attached configuration file changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Selleno.LordeRio;
using Calterex.Price;

namespace Calterex.Selection
{
    public static partial class Selection
    {
        /// <summary>
        /// Fixed scale for progress reports: the current product, row and fin pitch position is
        /// mapped onto 0 to 10000, however many calculations actually run.
        /// </summary>
        private const int TotalCalculationCount = 10000;

        #region Events

        /// <summary>
        /// Raised by TriggerProgressInformation after the ProgressInfo has been updated. It is
        /// checked for null first, so a report with no subscribers is a no-op.
        /// </summary>
        public static event ProgressEvent Progress;

        #endregion

        #region properties

        /// <summary>
        /// Static, so it is shared by all callers: Abort sets it and Select clears it at its start.
        /// </summary>
        static bool AbortSelectCoils = false;

        #endregion

        #region constructors

        /// <summary>
        /// Runs once, before any static member of Selection is first used, and registers the coil
        /// and price input/output types with HyperTypeDescriptionProvider.
        /// </summary>
        static Selection()
        {
            // load type descriptions
            // ----------------------
            HyperTypeDescriptionProvider.Add(typeof(Selleno.LordeRio.CoilInputNEW));
            HyperTypeDescriptionProvider.Add(typeof(Selleno.LordeRio.CoilOutputNEW));
            HyperTypeDescriptionProvider.Add(typeof(Calterex.Price.PriceInput));
            HyperTypeDescriptionProvider.Add(typeof(Calterex.Price.PriceOutput));
        }

        #endregion
        
        #region event methods

        /// <summary>
        /// Status-only overload that passes null products and zero indices. It is meant for
        /// ProgressStatus.Stopped, because any other status reaches products.Count with a null
        /// list.
        /// </summary>
        private static void TriggerProgressInformation(ProgressInfo progressInfo,
            ProgressStatus status)
        {
            TriggerProgressInformation(progressInfo, status, null, 0, 0, 0);
        }
        /// <summary>
        /// Sets the status and scale, computes the current position, then raises Progress with the
        /// same ProgressInfo instance.
        /// </summary>
        private static void TriggerProgressInformation(ProgressInfo progressInfo,
            ProgressStatus status, List<ProductData> products,
            int productIndex, int rowIndex, int finPitchIndex)
        {
            progressInfo.Status = status;
            progressInfo.TotalCalculationCount 
                = TotalCalculationCount;

            // Stopped jumps straight to the full count so listeners see a completed bar whatever
            // position was reached.
            if (status == ProgressStatus.Stopped)
            {
                progressInfo.CurrentCalculationIndex = progressInfo.TotalCalculationCount;
            }
            else
            {
                // Each level splits the width of its parent: the scale is divided by the product
                // count, that by the row count of the current product, and that by its fin pitch
                // count. An empty list at any level gives an infinite or NaN width.
                double productStepWidth = (double)progressInfo.TotalCalculationCount / (double)products.Count;
                double rowCountStepWidth = (double)productStepWidth / (double)products[productIndex].loopVariableData.rowCount.Count;
                double finPitchStepWidth = (double)rowCountStepWidth / (double)products[productIndex].loopVariableData.finPitch.Count;
                // Example: with 4 products, 5 row counts and 2 fin pitches, the widths are 2500,
                // 500 and 250. Product 2, row 3, fin pitch 1 gives 5000 + 1500 + 250 = 6750, and
                // the cast to int truncates any fraction.
                progressInfo.CurrentCalculationIndex
                    = (int)(productStepWidth * productIndex
                        + rowIndex * rowCountStepWidth
                        + finPitchStepWidth * finPitchIndex);
            }
            // Invoked synchronously on the calling thread, so a slow subscriber delays the
            // calculation that reported progress.
            if (Progress != null) Progress(progressInfo);
        }

        #endregion
        
        #region public methods

        /// <summary>
        /// function to select a LW coil based on the input values
        /// the selection is done from all coil models and multiple coil sizes
        /// </summary>
        public static void Select(SelectionInput selectionInput,
            SelectionOutput selectionOutput)
        {
            // Declared outside the try so the catch block can hand over whatever selection data
            // was built before the failure. It is still null if Initialize itself threw.
            SelectionData selectionData = null;
            // Each step reads fields that earlier steps wrote into selectionData, so the order of
            // the steps below cannot be changed freely.
            try
            {
                // An Abort stops the selection running when it is called, not every later one.
                AbortSelectCoils = false;

                // Initialization runs before validation, so a validation failure still gives the
                // exception handler the initialized data.
                selectionData = SelectionDataInitializer.Initialize(selectionInput);

                // validate input
                // --------------
                SelectionInputValidator.Validate(selectionInput);

                // get initial parameters
                // ----------------------
                selectionData.initialProduct =
                    InputToProductDataConverter.Convert(
                        selectionInput,
                        selectionData.configFileData.variableCollection);

                // convert selection loop data
                // ---------------------------
                selectionData.selectionLoopData =
                    InputToSelectionLoopDataConverter.Convert(
                        selectionInput,
                        selectionData.initialProduct);

                // generate products from stringInput
                // ----------------------------------
                selectionData.stringInputData =
                    StringInputReader.Read(
                        selectionInput.CustomStringInput,
                        selectionData.configFileData.variableCollection,
                        true, true);

                // Expansion starts from the result of Copy() rather than initialProduct itself,
                // which keeps initialProduct as it was converted.
                selectionData.allProducts =
                    StringInputToProductDataExpander.Expand(
                        selectionData.initialProduct.Copy(),
                        selectionData.stringInputData,
                        selectionData.configFileData.variableCollection, true);

                // parse map logic script
                // ----------------------
                selectionData.allProducts =
                    MapLogicParser.Parse(
                        selectionData.configFileData.mapLogicPhase1String,
                        selectionData.allProducts);

                // Phase 2 runs on the products that phase 1 returned. Each parse replaces
                // allProducts, so the phases take effect in this order.
                selectionData.allProducts =
                    MapLogicParser.Parse(
                        selectionData.configFileData.mapLogicPhase2Main,
                        selectionData.allProducts);

                // loop
                // ----
                selectionData.productsAfterSelection =
                    SelectionLoop.Select(selectionData);

                // filter and sort
                // ---------------
                selectionData.productsFinal =
                    ProductDataFilterAndSorter.FilterAndSort(
                        selectionData.productsAfterSelection,
                        selectionData.selectionLoopData);

                // map back to output strings
                // --------------------------
                StringOutputMapper.Map(
                    selectionData.productsFinal,
                    selectionData.configFileData.variableCollection);

                // copy output
                // -----------
                selectionOutput =
                    SelectionOutputGenerator.Generate(selectionOutput, selectionData);
            }
            catch (Exception ex)
            {
                // Any exception from the pipeline goes to ExceptionHandler.Handle, together with
                // the input, the output and the partial selection data.
                ExceptionHandler.Handle(ex, selectionInput, selectionOutput, selectionData);
            }
        }

        #endregion

        #region helper methods

        /// <summary>
        /// Joins the elements with ", ", so {1, 2, 3} gives "1, 2, 3" and an empty array gives an
        /// empty string. Every element must be non-null because ToString is called on each.
        /// </summary>
        private static string ConvertArrayToString<DataType>(DataType[] array)
        {
            string returnString = "";
            for (int i = 0; i < array.Length; i++)
            {
                if (i != 0) returnString += ", ";
                returnString += array[i].ToString();
            }
            return returnString;
        }

        #endregion

        #region StringInput mapping

        /// <summary>
        /// Custom stringInput expansion based on a stringInputDefinition variable where the product has values defined for this variable that fit its stringInput criteria;
        /// e.g. the product has a mock fin spacing of 3.5; the mock fin spacing has a stringInputDefinition range between 3.2 and 3.6; the stringInput consists of 4.3,3.5,4.0
        /// then the product will be expanded into 2 products with the stringInput 3.5 and 4.0; the value 4.3 will be removed
        /// </summary>
        private static List<ProductData> ApplyStringInputMapping(ProductData product, Variable variable, string[] inputValues, bool ExpandUnconditionally)
        {
            // gather a list of valid input strings
            // ------------------------------------
            string[] validStringValues = null;
            // Collects string values across every valuesWithLogic entry that is accepted. After
            // each accepted entry, validStringValues is refreshed as a snapshot of everything
            // gathered so far.
            List<string> possibleStringValues = new List<string>();
            for (int j = 0; j < variable.stringInputDefinition.valuesWithLogic.Length; j++)
            {
                // An entry is accepted when expansion is unconditional, when the entry has no
                // logic, or when LogicExpressionValidator accepts its logic for this product.
                if (ExpandUnconditionally || variable.stringInputDefinition.valuesWithLogic[j].logic == null
                    || LogicExpressionValidator.Validate(variable.stringInputDefinition.valuesWithLogic[j].logic, product))
                {
                    for (int k = 0; k < variable.stringInputDefinition.valuesWithLogic[j].stringValues.Length; k++)
                    {
                        possibleStringValues.Add(variable.stringInputDefinition.valuesWithLogic[j].stringValues[k]);
                    }
                    validStringValues = possibleStringValues.ToArray();
                }
            }

            // remove values that are not possible for this product
            // ----------------------------------------------------
            if (validStringValues == null)
                return null;
            else
            {
                // Stays null when no input value matches, so the caller gets null both when no
                // entry was accepted and when nothing matched. Example: valid values {"A", "B"}
                // and inputs {"C", "B", "A"} give the product with "B" and a copy with "A".
                List<ProductData> expandedProducts = null;
                for (int i = 0; i < inputValues.Length; i++)
                {
                    for (int j = 0; j < validStringValues.Length; j++)
                    {
                        if (inputValues[i] == validStringValues[j])
                        {
                            // The first match reuses and changes the product passed in; only later
                            // matches work on copies.
                            if (expandedProducts == null)
                            {
                                expandedProducts = new List<ProductData>();
                                // The string input slot for this variable is created on demand
                                // before its value is written.
                                if (product.stringInputData[variable.index] == null)
                                    product.stringInputData[variable.index] = new ProductData.StringInputOutputData();
                                product.stringInputData[variable.index].stringValue = inputValues[i];
                                expandedProducts.Add(product);
                            }
                            else
                            {
                                ProductData newProduct = product.Copy();
                                if (newProduct.stringInputData[variable.index] == null)
                                    newProduct.stringInputData[variable.index] = new ProductData.StringInputOutputData();
                                newProduct.stringInputData[variable.index].stringValue = inputValues[i];
                                expandedProducts.Add(newProduct);
                            }
                            // Stops scanning the valid values once one matches, so a value listed
                            // twice still yields one product. Repeated input values each yield
                            // their own product.
                            break;
                        }
                    }
                }
                return expandedProducts;
            }
        }

        /// <summary>
        /// Custom stringInput expansion based on a stringInputDefinition variable where the product has values defined for this variable that fit its stringInput criteria;
        /// e.g. the product has a mock fin spacing of 3.5; the mock fin spacing has a stringInputDefinition range between 3.2 and 3.6; the stringInput consists of 4.3,3.5,4.0
        /// then the product will be expanded into 2 products with the stringInput 3.5 and 4.0; the value 4.3 will be removed
        /// </summary>
        private static List<ProductData> ApplyStringInputMapping(ProductData product, Variable variable, double[] inputValues, bool ExpandUnconditionally)
        {
            // gather a list of valid input values
            // -----------------------------------
            double[] validDoubleValues = null;
            // One flag per input index, set when the input falls inside any range of the accepted
            // entry.
            bool[] validDoubleValuesInRange = null;
            // Unlike the string overload, only the first accepted entry is used, because the loop
            // breaks after it.
            for (int j = 0; j < variable.stringInputDefinition.valuesWithLogic.Length; j++)
            {
                // Acceptance follows the same three conditions as in the string overload.
                if (ExpandUnconditionally || variable.stringInputDefinition.valuesWithLogic[j].logic == null
                    || LogicExpressionValidator.Validate(variable.stringInputDefinition.valuesWithLogic[j].logic, product))
                {
                    // An entry without ranges leaves the range flags null, so only exact matches
                    // count.
                    if (variable.stringInputDefinition.valuesWithLogic[j].doubleRanges != null)
                    {
                        if (validDoubleValuesInRange == null)
                            validDoubleValuesInRange = new bool[inputValues.Length];

                        for (int inputIndex = 0; inputIndex < inputValues.Length; inputIndex++)
                        {
                            for (int rangeIndex = 0; rangeIndex < variable.stringInputDefinition.valuesWithLogic[j].doubleRanges.Length; rangeIndex++)
                            {
                                // Both bounds are inclusive: with a range of 3.2 to 3.6, inputs
                                // 3.2, 3.5 and 3.6 are all flagged.
                                if (inputValues[inputIndex] >= variable.stringInputDefinition.valuesWithLogic[j].doubleRanges[rangeIndex].min
                                    && inputValues[inputIndex] <= variable.stringInputDefinition.valuesWithLogic[j].doubleRanges[rangeIndex].max)
                                {
                                    validDoubleValuesInRange[inputIndex] = true;
                                    break;
                                }
                            }
                        }
                    }

                    // The entry's exact values are taken even when it also has ranges, so a value
                    // can qualify either way.
                    validDoubleValues = variable.stringInputDefinition.valuesWithLogic[j].doubleValues;
                    break;
                }
            }

            // remove values that are not possible for this product
            // ----------------------------------------------------
            if (validDoubleValues == null && validDoubleValuesInRange == null)
                return null;
            else
            {
                // As in the string overload, this is null when nothing matched, the passed product
                // takes the first valid value, and copies take the rest.
                List<ProductData> expandedProducts = null;

                for (int i = 0; i < inputValues.Length; i++)
                {
                    bool valid = false;
                    // A range hit settles validity; only inputs outside every range are checked
                    // against the exact values.
                    if (validDoubleValuesInRange != null && validDoubleValuesInRange[i])
                    {
                        valid = true;
                    }
                    else if (validDoubleValues != null)
                    {
                        for (int j = 0; j < validDoubleValues.Length; j++)
                        {
                            // Exact double equality. Example: ranges 3.2 to 3.6, exact values
                            // {4.0} and inputs {4.3, 3.5, 4.0} give two products: 3.5 by range and
                            // 4.0 by exact match, while 4.3 is dropped.
                            if (inputValues[i] == validDoubleValues[j])
                            {
                                valid = true;
                                break;
                            }
                        }
                    }

                    if (valid)
                    {
                        if (expandedProducts == null)
                        {
                            expandedProducts = new List<ProductData>();
                            if (product.stringInputData[variable.index] == null)
                                product.stringInputData[variable.index] = new ProductData.StringInputOutputData();
                            // Only doubleValue of the slot is written; its other fields are kept
                            // as found.
                            product.stringInputData[variable.index].doubleValue = inputValues[i];
                            expandedProducts.Add(product);
                        }
                        else
                        {
                            ProductData newProduct = product.Copy();
                            if (newProduct.stringInputData[variable.index] == null)
                                newProduct.stringInputData[variable.index] = new ProductData.StringInputOutputData();
                            newProduct.stringInputData[variable.index].doubleValue = inputValues[i];
                            expandedProducts.Add(newProduct);
                        }
                    }
                }
                return expandedProducts;
            }
        }

        /// <summary>
        /// Custom stringInput expansion based on a stringInputDefinition variable where the product has values defined for this variable that fit its stringInput criteria;
        /// e.g. the product has a mock fin spacing of 3.5; the mock fin spacing has a stringInputDefinition range between 3.2 and 3.6; the stringInput consists of 4.3,3.5,4.0
        /// then the product will be expanded into 2 products with the stringInput 3.5 and 4.0; the value 4.3 will be removed
        /// </summary>
        private static List<ProductData> ApplyStringInputMapping(ProductData product, Variable variable, int[] inputValues, bool ExpandUnconditionally)
        {
            // gather a list of valid input values
            // -----------------------------------
            int[] validIntValues = null;
            // Same scheme as the double overload, applied to integer ranges and values.
            bool[] validIntValuesInRange = null;
            // Only the first accepted entry is used, because the loop breaks after it.
            for (int j = 0; j < variable.stringInputDefinition.valuesWithLogic.Length; j++)
            {
                if (ExpandUnconditionally || variable.stringInputDefinition.valuesWithLogic[j].logic == null
                    || LogicExpressionValidator.Validate(variable.stringInputDefinition.valuesWithLogic[j].logic, product))
                {
                    // An entry without integer ranges leaves the range flags null, so only exact
                    // matches count.
                    if (variable.stringInputDefinition.valuesWithLogic[j].intRanges != null)
                    {
                        if (validIntValuesInRange == null)
                            validIntValuesInRange = new bool[inputValues.Length];

                        for (int inputIndex = 0; inputIndex < inputValues.Length; inputIndex++)
                        {
                            for (int rangeIndex = 0; rangeIndex < variable.stringInputDefinition.valuesWithLogic[j].intRanges.Length; rangeIndex++)
                            {
                                // Inclusive bounds: a range of 2 to 4 flags inputs 2, 3 and 4 but
                                // not 5.
                                if (inputValues[inputIndex] >= variable.stringInputDefinition.valuesWithLogic[j].intRanges[rangeIndex].min
                                    && inputValues[inputIndex] <= variable.stringInputDefinition.valuesWithLogic[j].intRanges[rangeIndex].max)
                                {
                                    validIntValuesInRange[inputIndex] = true;
                                    break;
                                }
                            }
                        }
                    }

                    // The exact integer values are used alongside the ranges for inputs that no
                    // range covers.
                    validIntValues = variable.stringInputDefinition.valuesWithLogic[j].intValues;
                    break;
                }
            }

            // remove values that are not possible for this product
            // ----------------------------------------------------
            if (validIntValues == null && validIntValuesInRange == null)
                return null;
            else
            {
                // Null when no input value qualifies; otherwise the passed product takes the first
                // valid value and copies take the rest.
                List<ProductData> expandedProducts = null;

                for (int i = 0; i < inputValues.Length; i++)
                {
                    bool valid = false;
                    // A range hit is enough; otherwise the input must equal one of the exact
                    // values.
                    if (validIntValuesInRange != null && validIntValuesInRange[i])
                    {
                        valid = true;
                    }
                    else if (validIntValues != null)
                    {
                        for (int j = 0; j < validIntValues.Length; j++)
                        {
                            if (inputValues[i] == validIntValues[j])
                            {
                                valid = true;
                                break;
                            }
                        }
                    }

                    if (valid)
                    {
                        if (expandedProducts == null)
                        {
                            expandedProducts = new List<ProductData>();
                            if (product.stringInputData[variable.index] == null)
                                product.stringInputData[variable.index] = new ProductData.StringInputOutputData();
                            // Only intValue of the slot is written.
                            product.stringInputData[variable.index].intValue = inputValues[i];
                            expandedProducts.Add(product);
                        }
                        else
                        {
                            ProductData newProduct = product.Copy();
                            if (newProduct.stringInputData[variable.index] == null)
                                newProduct.stringInputData[variable.index] = new ProductData.StringInputOutputData();
                            newProduct.stringInputData[variable.index].intValue = inputValues[i];
                            expandedProducts.Add(newProduct);
                        }
                    }
                }
                return expandedProducts;
            }
        }

        #endregion

        #region license files

        #region pre configured selctions

        /// <summary>
        /// Loads the selection configuration into slot index and then the price license, both with
        /// the same password. If the first load throws, the price license is not loaded.
        /// </summary>
        public static void LoadLicenseFiles(string Password, int index)
        {
            // The ConfigurationFile instance is only used for this call and is not kept.
            new ConfigurationFile().LoadConfigFile(Password, index);
            Calterex.Price.Price.LoadLicensefile(Password);
        }

        /// <summary>
        /// Same two loads, but with separate passwords and explicit file paths for the selection
        /// and price files.
        /// </summary>
        public static void LoadLicenseFiles(string SelectionPassword, string PricePassword, string SelectionLicenseFilePath, string PriceLicenseFilePath, int index)
        {
            new ConfigurationFile().LoadConfigFile(SelectionPassword, SelectionLicenseFilePath, index);
            Calterex.Price.Price.LoadLicensefile(PricePassword, PriceLicenseFilePath);
        }

        /// <summary>
        /// Forwards to Price.LoadLicensefile with the password only.
        /// </summary>
        public static void LoadPriceLicenseFile(string Password)
        {
            Calterex.Price.Price.LoadLicensefile(Password);
        }

        /// <summary>
        /// Forwards to Price.LoadLicensefile with an explicit file path.
        /// </summary>
        public static void LoadPriceLicenseFile(string Password, string Path)
        {
            Calterex.Price.Price.LoadLicensefile(Password, Path);
        }

        /// <summary>
        /// Forwards to Price.LoadLicensefile, reading the license from a stream.
        /// </summary>
        public static void LoadPriceLicenseFile(string Password, Stream Stream)
        {
            Calterex.Price.Price.LoadLicensefile(Password, Stream);
        }

        /// <summary>
        /// Loads only the selection configuration into slot index.
        /// </summary>
        public static void LoadSelectionLicenseFile(string Password, int index)
        {
            new ConfigurationFile().LoadConfigFile(Password, index);
        }

        /// <summary>
        /// Loads only the selection configuration, from an explicit path, into slot index.
        /// </summary>
        public static void LoadSelectionLicenseFile(string Password, string Path, int index)
        {
            new ConfigurationFile().LoadConfigFile(Password, Path, index);
        }

        /// <summary>
        /// Loads only the selection configuration, from a stream, into slot index.
        /// </summary>
        public static void LoadSelectionLicenseFile(string Password, Stream Stream, int index)
        {
            new ConfigurationFile().LoadConfigFile(Password, Stream, index);
        }

        #endregion

        #region get version number

        public static Version GetVersion()
        {
            // Version of the assembly that contains Selection.
            return Assembly.GetAssembly(typeof(Selection)).GetName().Version;
        }

        public static Version GetVersionLordeRioDLL()
        {
            // Version of the assembly that contains CoilNEW.
            return Assembly.GetAssembly(typeof(CoilNEW)).GetName().Version;
        }

        public static Version GetVersionPriceDLL()
        {
            // Version of the assembly that contains Price.
            return Assembly.GetAssembly(typeof(Calterex.Price.Price)).GetName().Version;
        }

        public static int GetLoadedSelectionLicenseVersion(int index)
        {
            // Accepts indices 0 to 20 inclusive, the same window that LicenseSelectionLoaded uses.
            if (index >= 0 && index <= 20)
            {
                if (Selection.ConfigurationFile.ConfigFileData[index] != null
                    && Selection.ConfigurationFile.ConfigFileData[index].generalInformation != null)
                {
                    // The version stored in the slot's general information is cast to int.
                    return (int)Selection.ConfigurationFile.ConfigFileData[index].generalInformation.ConfigFileVersion;
                }
            }
            // -1 covers three cases: an index out of range, an empty slot, or a slot without
            // general information.
            return -1;
        }

        public static int GetLoadedPriceLicenseVersion()
        {
            // Forwards to the price assembly unchanged.
            return Calterex.Price.Price.GetLoadedConfigurationVersion();
        }

        #endregion

        #region get license file expiry date

        /// <summary>
        /// Gets the expiry date of the loaded Price and Selection license files
        /// </summary>
        public static DateTime GetExpireDate()
        {
            // Requires the price license: without it, this throws CalterexException with code 1010
            // before the coil date is read.
            if (!Calterex.Price.Price.LicenseFileLoaded)
                throw new CalterexException(Language.Message.PriceDLLLicenseNotLoaded, 1010);

            // A fresh CoilNEW is created only to read its expiry date. The earlier of the two
            // dates is returned, and when both are equal the price date is returned, which is the
            // same value.
            CoilNEW newCoil = new CoilNEW();
            if (newCoil.GetExpireDate() < Calterex.Price.Price.GetExpireDate())
                return newCoil.GetExpireDate();
            else
                return Calterex.Price.Price.GetExpireDate();
        }

        #endregion

        #endregion

        #region License loaded state management

        /// <summary>
        /// returns true if selection and price license files are loaded
        /// </summary>
        public static bool LicensesLoaded(int index)
        {
            // True only when slot index holds a selection configuration and the price license is
            // loaded.
            if (LicenseSelectionLoaded(index) && LicensePriceLoaded())
                return true;
            else
                return false;
        }

        /// <summary>
        /// returns true if price license file is loaded
        /// </summary>
        public static bool LicensePriceLoaded()
        {
            // Reads the loaded flag that the price assembly keeps.
            return Calterex.Price.Price.LicenseFileLoaded;
        }

        /// <summary>
        /// returns true if selection license file is loaded
        /// </summary>
        public static bool LicenseSelectionLoaded(int index)
        {
            // An index outside 0 to 20 returns false instead of throwing.
            if (index >= 0 && index <= 20)
            {
                // Only checks that the slot is non-null; it does not check the file's version or
                // expiry.
                return Selection.ConfigurationFile.ConfigFileData[index] != null;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Returns 2 when the inlet air is warmer than the fluid and 1 when it is colder. On an
        /// undecidable case it returns 0, or throws when ThrowException is true.
        /// </summary>
        private static int DetectCoilType(SelectionInput selectionInput, bool ThrowException)
        {
            double TA1 = selectionInput.AirTemperatureInlet;
            double TA2 = selectionInput.AirTemperatureOutlet;
            double TW1 = selectionInput.FldTemperatureInlet;
            double TW2 = selectionInput.FldTemperatureOutlet;
            // Only fluid IDs up to 5, plus 59 and 61, reach the temperature comparison; every
            // other ID goes to the final else.
            if (selectionInput.FldID <= 5 || selectionInput.FldID == 59
                || selectionInput.FldID == 61 // 59 + 61 WTR + GLY on request
                )
            {
                // With ModeFluidFlow 2, the inlet air must be on the same side of both fluid
                // temperatures. Example: TA1 = 25, TW1 = 7 and TW2 = 12 gives 2, while TA1 = 10
                // lies between them and gives 0 or throws.
                if (selectionInput.ModeFluidFlow == 2)
                {
                    if ((TA1 > TW1) && (TA1 > TW2)) return 2;
                    else if ((TA1 < TW1) && (TA1 < TW2)) return 1;
                    else
                    {
                        if (ThrowException) throw new Exception("");
                        else return 0;
                    }
                }
                else
                {
                    // In any other flow mode only the fluid inlet temperature is compared, so
                    // equal temperatures are the only undecidable case.
                    if (TA1 > TW1) return 2;
                    else if (TA1 < TW1) return 1;
                    else
                    {
                        if (ThrowException) throw new Exception("");
                        else return 0;
                    }
                }
            }
            else
            {
                // Unsupported fluid IDs throw CalterexException with code 1000 when exceptions are
                // requested.
                if (ThrowException)
                    throw new CalterexException(Language.Message.UnexpectedAutomaticCoilTypeNotPossible, 1000);
                else return 0;
            }
        }

        /// <summary>
        /// Stops Select when called
        /// </summary>
        public static void Abort()
        {
            // Sets the shared flag and returns at once, without waiting for a running selection.
            AbortSelectCoils = true;
        }

        // ------------------
        // standard interface
        // ------------------
        #region std

        public partial class SelectionInputControl : UserControl
        {
            #region static variables

            /// <summary>
            /// Used by the DefaultValue attribute of FontLabel, which the designer compares against
            /// to decide whether that font needs to be serialized.
            /// </summary>
            private const String defaultLabelFont = "Microsoft Sans Serif; 8,25pt";

            #endregion

            #region events

            /// <summary>
            /// this event triggers when any sub-control value is changed
            /// </summary>
            [Description("Fires when any sub-control value is changed")]
            [Category("Action")]
            public event ControlValueChanged ValueChanged;

            #endregion

            #region methods

            /// <summary>
            /// Shared handler for child control changes. It returns early while RebuildingControls
            /// is set, so repopulating the panels does not raise ValueChanged in a cascade.
            /// </summary>
            private void ValueChangedTriggerEvent(object sender, EventArgs e)
            {
                if (RebuildingControls) return;

                // Refresh rebuilds the panels from the current values before ValueChanged fires,
                // so listeners read the rebuilt state.
                Refresh();
                if (ValueChanged != null)
                    ValueChanged();
            }

            /// <summary>
            /// Deletes all sub-controls; no message is displayed and all value are set to default
            /// </summary>
            public void Clear()
            {
                // Populating from an empty string drops every selection and returns the children
                // to their defaults.
                ControlPopulator.Populate("", flwMain, configFileData, ListBoxMaximumHeight, Language);
            }

            /// <summary>
            /// Rebuilds the children from the string that they currently produce, so values survive
            /// the rebuild. It then updates the preview box and the information label.
            /// </summary>
            public override void Refresh()
            {
                ControlPopulator.Populate(GetCustomStringInput(), flwMain, configFileData, ListBoxMaximumHeight, Language);
                RefreshTxtStringInput();
                RefreshConfigFileInformation();
            }

            /// <summary>
            /// Refreshes the txtStringInput_preview values
            /// </summary>
            private void RefreshTxtStringInput()
            {
                string stringInputString = GetCustomStringInput();
                txtStringInput.Text = stringInputString;
                // An empty string is measured as "ABC" so the preview box keeps one line of
                // height.
                Size textSize = System.Windows.Forms.TextRenderer.MeasureText(stringInputString == "" ? "ABC" : stringInputString, txtStringInput.Font);
                // Height is the number of wrapped lines times the line height, plus 6. Example:
                // text 450 px wide in a 200 px box gives ceil(450 / 195) = 3 lines, or 45 px at a
                // 13 px line height. The width is set only after this, so the old width is used.
                txtStringInput.Height = System.Convert.ToInt32(Math.Ceiling(System.Convert.ToDouble(textSize.Width) / System.Convert.ToDouble(txtStringInput.Width - 5))) * textSize.Height + 6;
                txtStringInput.Width = ControlAndLabelWidth;
            }

            #endregion

            #region properties

            /// <summary>
            /// Indicates if only one product is selected based on the give CustomStringInput
            /// </summary>
            [EditorBrowsable(EditorBrowsableState.Never)]
            [Description("Indicates if only one product is selected based on the give CustomStringInput")]
            public bool SingleProductSelected
            {
                get
                {
                    // Counts the panels that hold exactly one value. Non-panel children of
                    // flwMain, such as the preview box and the information label, are skipped.
                    int controlsUsed = 0;
                    // ckeck if any value is multiple selected
                    for (int i = 0; i < flwMain.Controls.Count; i++)
                    {
                        if ((!(flwMain.Controls[i] is System.Windows.Forms.Panel)))
                        {
                            continue;
                        }
                        // Each input panel keeps its input control as its first child.
                        System.Windows.Forms.Control subControl = flwMain.Controls[i].Controls[0];
                        if (subControl is ListBox)
                        {
                            if (((ListBox)subControl).SelectedItems.Count != 1) return false;
                            controlsUsed++;
                        }
                        else if (DevExpressEnabled && DevExpressManager.CheckIfCheckedComboBoxEdit(subControl))
                        {
                            if (!GetIfOnlyOneItemSelectedFromDevExpress(subControl)) return false;
                            controlsUsed++;
                        }
                        else if (subControl is TextBox)
                        {
                            // An empty text box fails. A single trailing ";" is dropped before
                            // splitting, so "3.5;" passes and "3.5;4" fails. Commas are not
                            // counted as separators here.
                            string inputString = ((TextBox)subControl).Text;
                            if (inputString.Length == 0) return false;
                            if (inputString.LastIndexOf(";") == inputString.Length - 1) inputString = inputString.Substring(0, inputString.Length - 1);
                            if (inputString.Split(';').Length != 1) return false;
                            controlsUsed++;
                        }
                        else if (subControl is System.Windows.Forms.ComboBox)
                        {
                            if (((System.Windows.Forms.ComboBox)subControl).SelectedIndex == -1) return false;
                            controlsUsed++;
                        }
                        else
                        {
                            // Any other control type makes the whole result false.
                            return false;
                        }
                    }
                    // False when no input panel exists at all.
                    return controlsUsed > 0;
                }
            }

            /// <summary>
            /// returns true if only one item of a DevExpress.XtraEditors.CheckedComboBoxEdit is selected
            /// </summary>
            private bool GetIfOnlyOneItemSelectedFromDevExpress(System.Windows.Forms.Control control)
            {
                // Returns false when the DevExpress library is not available, whatever the control
                // holds.
                if (DevExpressManager.DevExpressAvailable)
                {
                    DevExpress.XtraEditors.CheckedComboBoxEdit checkedComboBoxEdit = control as DevExpress.XtraEditors.CheckedComboBoxEdit;
                    return checkedComboBoxEdit.Properties.Items.GetCheckedValues().Count == 1;
                }
                return false;
            }

            private FlowLayoutPanel flwMain = null;
            private TextBox txtStringInput = null;
            private Label lblInformation = null;

            /// <summary>
            /// Configuration of the slot chosen in LoadConfigurationFile; it is null when that slot
            /// was empty.
            /// </summary>
            private ConfigFileData configFileData = null;
            private LanguageType _Language = LanguageType.English;
            /// <summary>
            /// Guard that ValueChangedTriggerEvent checks so that changes made during a rebuild are
            /// ignored.
            /// </summary>
            private bool RebuildingControls = false;
            private int m, n;
            private LabelAlignmentType o;

            /// <summary>
            /// Contains the CustomStringInput as defined in the SelectionInput class.
            /// It provides the product selection details used by the Selection.Select() method
            /// </summary>
            [Category("CalterexProperties")]
            [Description("Contains the CustomStringInput as defined in the SelectionInput class. It provides the product selection details used by the Selection.Select() method")]
            public string CustomStringInput
            {
                get
                {
                    // Built fresh from the child controls on every read; the value is not stored.
                    return GetCustomStringInput();
                }
                set
                {
                    // Repopulates the children from the given string using the attached
                    // configuration and the current list box height.
                    ControlPopulator.Populate(value, flwMain, configFileData, ListBoxMaximumHeight, Language);
                }
            }
            
            /// <summary>
            /// the maximum height of the list boxes
            /// </summary>
            [Category("CalterexProperties")]
            [DefaultValue(100)]
            [Description("Maximum height of the ListBoxes (when used) in pixels")]
            public int ListBoxMaximumHeight { get; set; }

            /// <summary>
            /// font of sub-controls
            /// </summary>
            [Category("CalterexProperties")]
            [Description("Font of the child input controls")]
            public Font FontControl { get; set; }

            /// <summary>
            /// visibility of the text box showing the CustomStringInput value
            /// </summary>
            [Category("CalterexProperties")]
            [DefaultValue(true)]
            [Description("Visibility of the text box showing the CustomStringInput value")]
            public bool StringInputPreviewVisible { get { return txtStringInput.Visible; } set { txtStringInput.Visible = value; } }

            /// <summary>
            /// visibility of the label showing the configuration file details
            /// </summary>
            [Category("CalterexProperties")]
            [DefaultValue(false)]
            [Description("Visibility of the label showing the configuration file details")]
            public bool ConfigurationFileInfoVisible { get { return lblInformation.Visible; } set { lblInformation.Visible = value; } }

            /// <summary>
            /// font of sub-control labels
            /// </summary>
            [Category("CalterexProperties")]
            [Description("Font of the child labels")]
            [DefaultValue(typeof(Font), defaultLabelFont)]
            public Font FontLabel { get; set; }

            /// <summary>
            /// enables the usage of DevExpress controls
            /// </summary>
            [Category("CalterexProperties")]
            [DefaultValue(true)]
            [Description("Enables the usage of DevExpress controls. Can only be used if the required DevExpress DLLs are available")]
            public bool DevExpressEnabled { get; set; }

            /// <summary>
            /// Backing field with a default of 200 px; the setter raises any value below
            /// ControlMinimumWidth up to that minimum.
            /// </summary>
            private int _ControlAndLabelWidth = 200;

            /// <summary>
            /// The maximum width of an input set, consisting of a label and a control, in pixels
            /// </summary>
            [Category("CalterexProperties")]
            [DefaultValue(200)]
            [Description("Maximum width of an input set, consisting of a label and a control, in pixels")]
            public int ControlAndLabelWidth
            {
                get
                {
                    return _ControlAndLabelWidth;
                }
                set
                {
                    // Example: with a minimum of 120, setting 90 stores 120 and setting 250 stores
                    // 250.
                    if (value < ControlMinimumWidth)
                        _ControlAndLabelWidth = ControlMinimumWidth;
                    else
                        _ControlAndLabelWidth = value;
                }
            }

            /// <summary>
            /// builds the CustomStringInput from the values of the sub-controls
            /// </summary>
            private string GetCustomStringInput()
            {
                // Emits "name=values;" for each input panel, named after its input control.
                // Example: a list box named X with 3.5 and 4 selected adds "X=3.5,4;". Panels
                // without values are left out.
                string stringInputString = "";
                for (int i = 0; i < flwMain.Controls.Count; i++)
                {
                    if ((!(flwMain.Controls[i] is System.Windows.Forms.Panel)))
                    {
                        continue;
                    }
                    System.Windows.Forms.Control subControl = flwMain.Controls[i].Controls[0];
                    string subControlString = "";
                    if (subControl is ListBox)
                    {
                        subControlString = GetCustomStringInputFromListBox((ListBox)subControl);
                    }
                    else if (DevExpressEnabled && DevExpressManager.CheckIfCheckedComboBoxEdit(subControl))
                    {
                        subControlString = GetCustomStringInputFromDevExpress(subControl);
                    }
                    else if (subControl is TextBox)
                    {
                        subControlString = GetCustomStringInputFromTextBox((TextBox)subControl);
                    }
                    else if (subControl is System.Windows.Forms.ComboBox)
                    {
                        subControlString = GetCustomStringInputFromComboBox((System.Windows.Forms.ComboBox)subControl);
                    }

                    if (subControlString != "")
                        stringInputString += subControl.Name + "=" + subControlString + ";";
                }
                return stringInputString;
            }

            /// <summary>
            /// returns the selected items of a ListBox as a comma separated string
            /// </summary>
            private string GetCustomStringInputFromListBox(ListBox listBox)
            {
                // Joins the selected items with commas and no spaces, in selection order.
                string returnString = "";
                for (int i = 0; i < listBox.SelectedItems.Count; i++)
                {
                    returnString +=
                        (returnString != "" ? "," : "")
                        + GetValueFromListItem(listBox.SelectedItems[i]);
                }
                return returnString;
            }

            private string GetCustomStringInputFromTextBox(TextBox textBox)
            {
                // Commas become decimal points and semicolons become list commas. Example:
                // "3,5;4,0;" becomes "3.5,4.0," and then "3.5,4.0" once the trailing comma is
                // removed.
                string returnString =
                    textBox.Text.Replace(",", ".").Replace(";", ",");

                // remove the last delemiter, if there is one
                if (returnString.Length > 0 && returnString[returnString.Length - 1] == ',')
                {
                    returnString = returnString.Substring(0, returnString.Length - 1);
                }

                return returnString;
            }

            private string GetCustomStringInputFromComboBox(ComboBox comboBox)
            {
                // With nothing selected the result is an empty string, so GetCustomStringInput
                // skips this panel.
                if (comboBox.SelectedItem != null)
                    return GetValueFromListItem(comboBox.SelectedItem);
                else
                    return "";
            }

            /// <summary>
            /// returns the checked items of a DevExpress.XtraEditors.CheckedComboBoxEdit as a comma separated string
            /// </summary>
            private string GetCustomStringInputFromDevExpress(System.Windows.Forms.Control control)
            {
                // When the library is unavailable this returns an empty string, so the panel is
                // left out of the string input.
                if (DevExpressManager.DevExpressAvailable)
                {
                    DevExpress.XtraEditors.CheckedComboBoxEdit checkedComboBoxEdit = control as DevExpress.XtraEditors.CheckedComboBoxEdit;
                    // No checked items gives an empty string, so GetCustomStringInput skips this
                    // panel.
                    if (checkedComboBoxEdit.Properties.Items.GetCheckedValues().Count == 0) return "";
                    string returnString = "";
                    System.Collections.Generic.List<object> itemList = checkedComboBoxEdit.Properties.Items.GetCheckedValues();
                    for (int i = 0; i < itemList.Count; i++)
                    {
                        returnString +=
                            (returnString != "" ? "," : "") + GetValueFromListItem(itemList[i]);
                    }
                    return returnString;
                }
                return "";
            }

            /// <summary>
            /// Matches the exact item type, not subclasses. Doubles are formatted with the
            /// invariant culture, so the decimal separator is always a point; any other item type
            /// gives an empty string.
            /// </summary>
            private string GetValueFromListItem(Object listItem)
            {
                if (listItem.GetType() == typeof(StringInputDefinition.ValueWithLogic.Value<int>))
                {
                    return ((StringInputDefinition.ValueWithLogic.Value<int>)listItem).value.ToString();
                }
                else if (listItem.GetType() == typeof(StringInputDefinition.ValueWithLogic.Value<double>))
                {
                    return ((StringInputDefinition.ValueWithLogic.Value<double>)listItem).value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (listItem.GetType() == typeof(StringInputDefinition.ValueWithLogic.Value<string>))
                {
                    return ((StringInputDefinition.ValueWithLogic.Value<string>)listItem).value;
                }
                return "";
            }

            /// <summary>
            /// loads a different configuration file
            /// </summary>
            public void LoadConfigurationFile(int configurationFileIndex)
            {
                // Moves the reload subscription from the old configuration to the new one, then
                // updates the information label and rebuilds the panels.
                try
                {
                    // unsubscribe from old configFileData
                    // -----------------------------------
                    try
                    {
                        // Failures while unsubscribing are ignored so that loading the new
                        // configuration can go on.
                        if (configFileData != null)
                            configFileData.ConfigurationFileLoaded -= new System.EventHandler(ResetDueToConfigFileReLoad);
                    }
                    catch { }

                    // load new configFileData
                    // -----------------------
                    configFileData = Selection.ConfigurationFile.ConfigFileData[configurationFileIndex];
                    // An empty slot leaves the control without a configuration, with its index set
                    // to -1.
                    if (configFileData != null)
                    {
                        configFileData.ConfigurationFileLoaded += new System.EventHandler(ResetDueToConfigFileReLoad);
                        ConfigurationFileIndex = configurationFileIndex;
                    }
                    else
                    {
                        ConfigurationFileIndex = -1;
                    }
                    RefreshConfigFileInformation();
                    RebuildControls();
                }
                catch (Exception)
                {
                    // On any failure, such as an index outside the slot array, no configuration
                    // stays attached and the original exception is rethrown.
                    configFileData = null;
                    ConfigurationFileIndex = -1;
                    throw;
                }
            }

            /// <summary>
            /// Runs when the attached configuration file is loaded again, so the panels match the
            /// new content.
            /// </summary>
            private void ResetDueToConfigFileReLoad(object sender, System.EventArgs e)
            {
                RebuildControls();
            }

            #region Initialize Constructor
            /// <summary>
            /// Creates flwMain to fill the control and adds the preview box and the information
            /// label as its first two children. Neither is a Panel, so the string input and
            /// single-product checks skip them.
            /// </summary>
            private void InitializeComponent()
            {
                Controls.Clear();

                AutoScroll = true;

                flwMain = new FlowLayoutPanel() { };
                this.Controls.Add(flwMain);
                flwMain.Name = "flwMain";
                flwMain.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
                flwMain.Dock = System.Windows.Forms.DockStyle.Fill;
                flwMain.WrapContents = true;
                flwMain.AutoScroll = true;
                flwMain.Margin = new System.Windows.Forms.Padding(0);
                flwMain.Padding = new System.Windows.Forms.Padding(0);

                txtStringInput = new TextBox() { WordWrap = true, Multiline = true, ReadOnly = true };
                txtStringInput.Name = "txtStringInput";
                txtStringInput.Visible = false;
                txtStringInput.Width = flwMain.Width - 3;
                txtStringInput.Margin = new System.Windows.Forms.Padding(0);
                txtStringInput.Padding = new System.Windows.Forms.Padding(0);
                flwMain.Controls.Add(txtStringInput);

                lblInformation = new Label();
                lblInformation.Name = "lblInformation";
                lblInformation.Visible = false;
                lblInformation.AutoSize = true;
                lblInformation.Margin = new System.Windows.Forms.Padding(0);
                lblInformation.Padding = new System.Windows.Forms.Padding(0);
                flwMain.Controls.Add(lblInformation);

                RefreshConfigFileInformation();
            }

            private System.ComponentModel.IContainer components = null;

            /// <summary>
            /// InitializeComponent must run first because the visibility properties set below write
            /// to txtStringInput and lblInformation.
            /// </summary>
            public SelectionInputControl()
            {
                InitializeComponent();
                // -1 marks that no configuration file is attached yet.
                ConfigurationFileIndex = -1;

                ConfigurationFileInfoVisible = false;
                ControlAndLabelWidth = 200;
                ControlMinimumWidth = 120;
                DevExpressEnabled = true;
                FontControl = this.Font;
                FontLabel = this.Font;
                LabelAlignment = LabelAlignmentType.SideBySide;
                ListBoxMaximumHeight = 100;
                StringInputPreviewVisible = true;
            }
            #endregion

            #endregion
        }

        #endregion
    }
}
