/*
 * Loads an encrypted, password-protected configuration (license) file into one of a fixed set of
 * slots, and defines the helper types that the selection code works with. LoadConfigFile finds the
 * file, copies the stream into memory and decrypts it into a DataSet. It then checks the password
 * against the general-info table before building variables, input definitions, mapping logic trees
 * and output definitions. Variables are loaded first because every later table resolves names
 * against them. Alongside the loader are input validators that throw numbered errors, a caching
 * type-description provider, and plain data holders for a selection run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Reflection;
using System.Data;
using System.Windows.Forms;

namespace Calterex.Selection
{
    public static partial class Selection
    {
        /// <summary>
        /// Throws CalterexException carrying the caller's error number whenever a value is out of
        /// range or not among the allowed values.
        /// </summary>
        private static partial class SelectionInputValidator
        {
            /// <summary>
            /// Checks run in order: whole-number check, then lower bound, then upper bound, and the
            /// first failing check decides the message. For example, value 0.5 with isDecimal false
            /// and minValue 1 reports the decimal error, not the bound. Both bounds are inclusive,
            /// so a value equal to minValue or maxValue passes. Each message gets the localized
            /// parameter name plus the values and units that fill its placeholders.
            /// </summary>
            private static void ValidateParameter(double value, Language.Message message, int LanguageID, string varUnit, bool isDecimal, double minValue, double maxValue, int ErrorNumber)
            {
                // value % 1 is the fractional part: 3.0 gives 0 and passes, while 2.5 gives 0.5
                // and throws when decimals are not allowed.
                if (!isDecimal && value % 1 != 0)
                    throw new CalterexException(Language.Message.InputDecimalError_XXX, new List<string>() { Language.GetMessage(message, LanguageID), value.ToString(), varUnit }, ErrorNumber);

                if (value < minValue)
                   throw new CalterexException(Language.Message.InputShouldBeHigherThan_XXXXX, new List<string>() { Language.GetMessage(message, LanguageID), minValue.ToString(), varUnit, value.ToString(), varUnit }, ErrorNumber);

                if (value > maxValue)
                    throw new CalterexException(Language.Message.InputShouldBeLowerThan_XXXXX, new List<string>() { Language.GetMessage(message, LanguageID), maxValue.ToString(), varUnit, value.ToString(), varUnit }, ErrorNumber);
            }

            /// <summary>
            /// Accepts the value only if it exactly equals one entry of possibleValues under plain
            /// double equality, so 0.1 + 0.2 will not match a listed 0.3. An empty array rejects
            /// every value.
            /// </summary>
            private static void ValidateParameter(double value, Language.Message message, int LanguageID, string varUnit, double[] possibleValues, int ErrorNumber)
            {
                bool valueFound = false;
                for(int i=0; i< possibleValues.Length; i++)
                {
                    if(possibleValues[i]==value)
                    {
                        valueFound=true;
                        break;
                    }
                }

                if (!valueFound)
                {
                    throw new CalterexException(Language.Message.InputInvalidValue_XXX, new List<string>() { Language.GetMessage(message, LanguageID), value.ToString(), varUnit }, ErrorNumber);
                }
            }

            /// <summary>
            /// Integer counterpart of the list check above, with the same rules: exact int
            /// equality, and an empty array rejects everything.
            /// </summary>
            private static void ValidateParameter(int value, Language.Message message, int LanguageID, string varUnit, int[] possibleValues, int ErrorNumber)
            {
                bool valueFound = false;
                for (int i = 0; i < possibleValues.Length; i++)
                {
                    if (possibleValues[i] == value)
                    {
                        valueFound = true;
                        break;
                    }
                }

                if (!valueFound)
                {
                    throw new CalterexException(Language.Message.InputInvalidValue_XXX, new List<string>() { Language.GetMessage(message, LanguageID), value.ToString(), varUnit }, ErrorNumber);
                }
            }
        }

        #region HyperDescriptor
        /// <summary>
        /// Type-description provider that caches one descriptor per type in a static dictionary
        /// shared by all its instances. Each type's descriptor is built once and then reused for
        /// every object of that type until it is cleared.
        /// </summary>
        private sealed class HyperTypeDescriptionProvider : System.ComponentModel.TypeDescriptionProvider
        {
            /// <summary>
            /// Keyed by type only, so the instance passed to GetTypeDescriptor plays no part in the
            /// lookup. Every access takes a lock on this dictionary.
            /// </summary>
            private static readonly Dictionary<Type, System.ComponentModel.ICustomTypeDescriptor> descriptors = new Dictionary<Type, System.ComponentModel.ICustomTypeDescriptor>();
            /// <summary>
            /// Registers a new provider for type that wraps whatever provider the type had before,
            /// so requests that fail to build still fall through to the previous provider.
            /// </summary>
            public static void Add(Type type)
            {
                System.ComponentModel.TypeDescriptionProvider parent = System.ComponentModel.TypeDescriptor.GetProvider(type);
                System.ComponentModel.TypeDescriptor.AddProvider(new HyperTypeDescriptionProvider(parent), type);
            }
            /// <summary>
            /// The default parent is the provider for object; the Type overload uses the provider
            /// currently registered for the given type.
            /// </summary>
            public HyperTypeDescriptionProvider() : this(typeof(object)) { }
            public HyperTypeDescriptionProvider(Type type) : this(System.ComponentModel.TypeDescriptor.GetProvider(type)) { }
            public HyperTypeDescriptionProvider(System.ComponentModel.TypeDescriptionProvider parent) : base(parent) { }
            /// <summary>
            /// Drops the cached descriptor for one type so the next lookup rebuilds it; removing a
            /// type that is not cached does nothing.
            /// </summary>
            public static void Clear(Type type)
            {
                lock (descriptors)
                {
                    descriptors.Remove(type);
                }
            }
            /// <summary>
            /// Drops every cached descriptor, so each type is rebuilt on its next lookup.
            /// </summary>
            public static void Clear()
            {
                lock (descriptors)
                {
                    descriptors.Clear();
                }
            }
            /// <summary>
            /// Returns the cached descriptor, or builds and caches one while holding the lock, so
            /// concurrent callers asking for a new type build it only once. If building throws, the
            /// base provider's descriptor is returned without being cached, and a later call tries
            /// to build again.
            /// </summary>
            public sealed override System.ComponentModel.ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
            {
                System.ComponentModel.ICustomTypeDescriptor descriptor; lock (descriptors)
                {
                    if (!descriptors.TryGetValue(objectType, out descriptor))
                    {
                        try
                        {
                            descriptor = BuildDescriptor(objectType);
                        }
                        catch
                        {
                            // Only this fallback path passes the actual instance on to the base
                            // provider; the cached path ignores it.
                            return base.GetTypeDescriptor(objectType, instance);
                        }
                    }
                }
                return descriptor;
            }

            /// <summary>
            /// Builds the cache entry in two steps: the parent's plain descriptor goes into the
            /// dictionary first, then it is replaced by its wrapped form. The caller already holds
            /// the reentrant lock, so a nested lookup for the same type on this thread during
            /// wrapping would find the plain descriptor instead of starting another build. If
            /// wrapping throws, the entry is removed and the exception rethrown so the caller's
            /// fallback runs.
            /// </summary>
            [System.Security.Permissions.ReflectionPermission(System.Security.Permissions.SecurityAction.Assert, Flags = System.Security.Permissions.ReflectionPermissionFlag.AllFlags)]
            private System.ComponentModel.ICustomTypeDescriptor BuildDescriptor(Type objectType)
            {
                System.ComponentModel.ICustomTypeDescriptor descriptor;
                descriptor = base.GetTypeDescriptor(objectType, null);
                // This Add cannot collide, because the caller only gets here after TryGetValue
                // missed while the lock was held.
                descriptors.Add(objectType, descriptor);
                try
                {
                    descriptor = new HyperTypeDescriptor(descriptor);
                    descriptors[objectType] = descriptor;
                    return descriptor;
                }
                catch
                {
                    descriptors.Remove(objectType);
                    throw;
                }
            }
        }
        #endregion

        #region ConfigData Structs

        /// <summary>
        /// Holds the key/value pairs of the general-info table, filled by LoadConfigFileInfo. A key
        /// absent from the table leaves its property at the default: 0, null or DateTime.MinValue.
        /// </summary>
        private class ConfigFileInfo
        {
            int m_companyID; public int CompanyID { get {return m_companyID; } set{m_companyID = value;} }
            string m_companyName; public string CompanyName { get {return m_companyName; } set{m_companyName = value;} }
            int m_configFileVersion; public int ConfigFileVersion { get {return m_configFileVersion; } set{m_configFileVersion = value;} }
            DateTime m_configFileDateCreated; public DateTime ConfigFileDateCreated { get {return m_configFileDateCreated; } set{m_configFileDateCreated = value;} }
            Version m_SelectionDLLVersion; public Version SelectionDLLVersion { get {return m_SelectionDLLVersion; } set{m_SelectionDLLVersion = value;} }
            Version m_PriceDLLVersion; public Version PriceDLLVersion { get {return m_PriceDLLVersion; } set{m_PriceDLLVersion = value;} }
            Version m_LordeRioDLLVersion; public Version LordeRioDLLVersion { get {return m_LordeRioDLLVersion; } set{m_LordeRioDLLVersion = value;} }
            /// <summary>
            /// Compared as an exact string with Hash.GetHash of the supplied password, using
            /// SHA-256, during loading.
            /// </summary>
            string m_passwordHash; public string PasswordHash { get {return m_passwordHash; } set{m_passwordHash = value;} }
            public ConfigFileInfo()
            {
            }
        }

        /// <summary>
        /// Mutable state for one selection run: filter switches, limit ranges taken from the input,
        /// counters of coil and price computations with their collected errors, and run settings.
        /// </summary>
        private class SelectionLoopData
        {
            public bool FilterOnLuminarFlow;
            public bool FilterOnDryAirSidePressureDrop;
            public bool FilterOnSpecialManifoldVelocity;
            public bool FilterOnTRMaxPerProduct;
            public bool FilterOnFluidPressureDrop_K;

            //limits from input
            public SelectionLoop.Range CapacityLimit;
            public SelectionLoop.Range AirOutletTemperatureLimit;
            public SelectionLoop.Range FluidPressureDropLimit;
            public SelectionLoop.Range FluidVelocityLimit;
            public SelectionLoop.Range FluidManifoldVelocityLimit;
            public SelectionLoop.Range AirPressureDropLimit;
            public SelectionLoop.Range AirvelocityLimit;
            public SelectionLoop.Range ReynoldsNumberLimit;
            public SelectionLoop.Range TRLimit;
            public SelectionLoop.Range RowCountLimit;
            public SelectionLoop.Range SurfaceReserve;
            public SelectionLoop.Range FluidPressureDrop_K_Limit;
            public SelectionLoop.Range RelHumLimit;
            public SelectionLoop.RangeStatusSummary rangeStatusSummary;

            //performance record keeping
            public int CoilComputeCount;
            public int PriceComputeCount;
            /// <summary>
            /// Both error lists start empty rather than null, so entries can be added without a
            /// null check.
            /// </summary>
            public List<String> MostCoilErrors = new List<String>();
            public List<String> MostPriceErrors = new List<String>();

            //variables
            public int LanguageID;
            public Selection.SortingType sorting;
            public int resultCountMaximum;
            public int NumberOfProductsFound;
            public int SelectCoilWithDecimalPassMode;
            public bool ForceCoilType { get; set; }
            public int CoilType { get; set; }

            /// <summary>
            /// Starts as NaN instead of 0. NaN compares unequal to everything, itself included, so
            /// any test for an unset height needs double.IsNaN.
            /// </summary>
            public double CoilHeight = double.NaN;

            public SelectionLoopData() { }
        }

        /// <summary>
        /// Groups the loaded configuration, the run state, the string inputs and the product lists
        /// used by one selection.
        /// </summary>
        private class SelectionData
        {
            public ConfigFileData configFileData;
            public SelectionLoopData selectionLoopData;
            public ProductData initialProduct;
            public StringInputData[] stringInputData;
            public List<ProductData> allProducts;
            public List<ProductData> productsAfterSelection;
            public List<ProductData> productsFinal;
        }
        #endregion

        #region configurationfile
        private partial class ConfigurationFile
        {
            /// <summary>
            /// Highest slot index: LoadConfigFile accepts indices 0 through 20 inclusive, which is
            /// 21 values.
            /// </summary>
            public const int MaxNrOfConfigurationFiles = 20;

            /// <summary>
            /// Loads the fixed-name license file from the folder of the assembly that holds
            /// Selection. Assembly.Location is empty for an assembly loaded from bytes; in that
            /// case the executable's folder is used, and if both are empty the method throws.
            /// </summary>
            public void LoadConfigFile(string password, int index)
            {
                string dataFolder = "";
                if (Assembly.GetAssembly(typeof(Selection)).Location.Trim() != "") dataFolder = Path.GetDirectoryName(Assembly.GetAssembly(typeof(Selection)).Location);
                else if (Application.ExecutablePath.Trim() != "") dataFolder = Path.GetDirectoryName(Application.ExecutablePath);
                else throw new Exception("SelectionDLL location could not be found!");

                // The folder and file name are joined with a literal backslash, so this path
                // follows Windows separators.
                LoadConfigFile(password, dataFolder + @"\Calterex.Selection.lic", index);
            }

            /// <summary>
            /// Fails early with a localized message plus the path when the file is missing.
            /// Otherwise it opens the file read-only and hands the stream to the stream overload;
            /// the using block closes the file even if loading throws.
            /// </summary>
            public void LoadConfigFile(string password, string path, int index)
            {
                if (!File.Exists(path))
                {
                    throw new Exception(Language.GetMessage(Language.Message.UnexpectedLicenseNotInPath) + Environment.NewLine + path);                
                }
                else
                {
                    using (FileStream freader = new FileStream(path, FileMode.Open, FileAccess.Read))
                    {
                        if (freader == null) throw new Exception(Language.GetMessage(Language.Message.UnexpectedLErrorReadingLicense) + Environment.NewLine + path);
                        LoadConfigFile(password, freader, index);
                    }
                }
            }

            /// <summary>
            /// Loads and parses one configuration into slot index. The steps run in a fixed order:
            /// bounds check, decryption into a DataSet, general info, password check, version
            /// reads, optional log write, then variables ahead of the input, mapping and output
            /// tables that look them up. The slot is written only at the very end, so a failure at
            /// any step leaves that slot's previous content untouched.
            /// </summary>
            public void LoadConfigFile(string password, Stream stream, int index)
            {
                System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                sw.Start();

                if (index < 0 || index > MaxNrOfConfigurationFiles)
                {
                    throw new Exception("Configuration file index out of bounds, accepted range is 0-" + MaxNrOfConfigurationFiles);
                }

                // The whole load runs under one lock on a literal string, so loads through this
                // code never interleave, even for different slots.
                lock ("ConfigurationFileLoading")
                {
                    ConfigFileData configFileData = new ConfigFileData();
                    DataSet dataSet = new DataSet();

                    try
                    {
                        // The whole input is copied into memory first. Reading stream.Length needs
                        // a seekable stream, and the read starts at the stream's current position.
                        using (System.IO.MemoryStream memStream = new System.IO.MemoryStream())
                        {
                            // Disposing the reader also closes the passed-in stream, so the caller
                            // cannot reuse that stream after this call.
                            using (BinaryReader bReader = new BinaryReader(stream, System.Text.Encoding.UTF8))
                            {
                                // SetLength sizes the memory stream so GetBuffer returns an array
                                // at least stream.Length long. The position stays at 0, so
                                // decryption reads from the start.
                                memStream.SetLength(stream.Length);
                                bReader.Read(memStream.GetBuffer(), 0, (int)stream.Length);
                                memStream.Flush();

                                dataSet = ConfigurationFile.Decrypt.LoadDatasetFromStream(memStream);
                                bReader.Close();
                            }
                        }
                    }
                    catch
                    {
                        // Any failure while reading or decrypting surfaces as one generic load
                        // error, and the original exception is not kept.
                        throw new Exception(Language.GetMessage(Language.Message.ErrorLoadingConfig));
                    }

                    // Parsed before the password check, because the stored password hash lives in
                    // this table.
                    ConfigFileInfo generalInformation = LoadConfigFileInfo(dataSet.Tables["tblGeneral"]);

                    // Trial counting and the delay run under their own lock, so concurrent wrong
                    // attempts are counted one at a time.
                    lock ("CalterexPricePasswordTrialLock")
                    {
                        // The delay grows with the count of failed trials and is measured in 100
                        // ns ticks, so 10,000,000 ticks is one second. Integer division keeps it
                        // at 0 up to 5 trials: 32/5 = 6, then 6/10 = 0. Six trials give 64/6 = 10,
                        // then 1 second. Eight give 256/8 = 32, then 3 seconds. Ten give 1024/10 =
                        // 102, then 10 seconds.
                        if (PassWordTrials>1)
                        {
                            /*makes a slow increasing pause between password trials*/
                            long sleepTime = ((long)Math.Pow(2, PassWordTrials) / PassWordTrials / 10) * 10000000;
                            System.Threading.Thread.Sleep(new TimeSpan((sleepTime)));
                        }

                        // A mismatch increments the counter before throwing, so the next attempt
                        // waits longer; a match resets the counter to 0.
                        if (generalInformation.PasswordHash != Hash.GetHash(password, Hash.HashType.SHA256))
                        {
                            PassWordTrials++;
                            throw new Exception(Language.GetMessage(Language.Message.PasswordIncorrect));
                        }
                        else
                        {
                            PassWordTrials = 0;
                        }
                    }

                    // These version strings are read but not compared in this method; loading the
                    // LordeRio and Price assemblies by name throws if either cannot be found.
                    string SelectionDLLassemblyVersion = Assembly.GetAssembly(typeof(Selection)).GetName().Version.ToString();
                    // A general-info table lacking this key leaves the property null, and this
                    // ToString call then throws; the same holds for the other two version keys
                    // below.
                    string SelectionDLLconfigFileVersion = generalInformation.SelectionDLLVersion.ToString();

                    string LordeRioDLLassemblyVersion = Assembly.Load("Calterex.LordeRio").GetName().Version.ToString();
                    string LordeRioDLLconfigFileVersion = generalInformation.LordeRioDLLVersion.ToString();

                    string PriceDLLassemblyVersion = Assembly.Load("Calterex.Price").GetName().Version.ToString();
                    string PriceDLLconfigFileVersion = generalInformation.PriceDLLVersion.ToString();

                    //for DLL version checking
                    string logFilePath = @"C:\CalterexDataRequest\SelectionDLLConfiguration.txt";
                    // The log is written only if the file already exists. It is overwritten
                    // (append is false) with two pipe-separated lines: the license file name with
                    // the config file version, then the DLL name with the version stored in the
                    // file.
                    if (File.Exists(logFilePath))
                    {
                        using (StreamWriter sw1 = new StreamWriter(logFilePath, false, Encoding.UTF8))
                        {
                            sw1.WriteLine("Calterex.Selection.lic" + "|" + generalInformation.ConfigFileVersion.ToString());
                            sw1.WriteLine("Selection.DLL" + "|" + generalInformation.SelectionDLLVersion.ToString());
                            sw1.Close();
                        }
                    }

                    configFileData.generalInformation = generalInformation;
                    // Variables must be loaded first, because the input, mapping and output
                    // loaders all resolve names against this collection.
                    configFileData.variableCollection = LoadVariable(dataSet.Tables["tblVariables"]);
                    LoadInputDefinitions(dataSet.Tables["tblInputDefinition"], configFileData.variableCollection);
                    // Takes the whole configFileData because it reads the variable collection from
                    // it and writes the five phase arrays onto it.
                    LoadMapLogics(dataSet.Tables["tblInputMapping"], configFileData);
                    LoadOutputDefinitions(dataSet.Tables["tblCustomOutput"], configFileData.variableCollection);

                    sw.Stop();

                    // Reloading the same index replaces the configuration held there before.
                    ConfigFileData[index] = configFileData;
                }
            }

            /// <summary>
            /// Reads each row as a key in tblGeneralDescription and a value in tblGeneralValue. Any
            /// unknown key throws, so the table may hold only the eight keys handled here. A
            /// repeated key overwrites the earlier value, and a missing key keeps its default.
            /// </summary>
            private ConfigFileInfo LoadConfigFileInfo(DataTable tblGeneral)
            {
                ConfigFileInfo generalInformation = new ConfigFileInfo();

                for (int i = 0; i < tblGeneral.Rows.Count; i++)
                {
                    switch (tblGeneral.Rows[i]["tblGeneralDescription"].ToString())
                    {
                        case "CompanyID":
                            generalInformation.CompanyID = Convert.ToInt32(tblGeneral.Rows[i]["tblGeneralValue"].ToString());
                            break;

                        case "CompanyName":
                            generalInformation.CompanyName = tblGeneral.Rows[i]["tblGeneralValue"].ToString();
                            break;

                        case "ConfigFileVersion":
                            generalInformation.ConfigFileVersion = Convert.ToInt32(tblGeneral.Rows[i]["tblGeneralValue"].ToString());
                            break;

                        case "ConfigFileDateCreated":
                            // The value must be three dot-separated integers in year, month, day
                            // order; fewer than three parts, or an impossible day, makes this
                            // throw.
                            string[] values = tblGeneral.Rows[i]["tblGeneralValue"].ToString().Split('.');
                            generalInformation.ConfigFileDateCreated = new DateTime(Convert.ToInt32(values[0]), Convert.ToInt32(values[1]), Convert.ToInt32(values[2]));
                            break;

                        case "SelectionDLLVersion":
                            generalInformation.SelectionDLLVersion = new Version(tblGeneral.Rows[i]["tblGeneralValue"].ToString());
                            break;

                        case "LordeRioDLLVersion":
                            generalInformation.LordeRioDLLVersion = new Version(tblGeneral.Rows[i]["tblGeneralValue"].ToString());
                            break;

                        case "PriceDLLVersion":
                            generalInformation.PriceDLLVersion = new Version(tblGeneral.Rows[i]["tblGeneralValue"].ToString());
                            break;

                        case "PasswordHash":
                            generalInformation.PasswordHash = tblGeneral.Rows[i]["tblGeneralValue"].ToString();
                            break;

                        default:
                            throw new Exception(Language.GetMessage(Language.Message.UnexpectedErrorLoadingGeneralInfo));
                    }
                }
                return generalInformation;
            }

            /// <summary>
            /// Builds one output definition from each run of consecutive rows that share a
            /// VariablePriority, so such rows must sit next to each other. For example, priorities
            /// 5, 5, 7: rows 0 and 1 become two logic/value pairs of one definition, and row 2
            /// starts the next. Comment, decimals and visibility come from the group's first row,
            /// the variable name from its last. Any error is rethrown as a localized prefix
            /// followed by the inner message.
            /// </summary>
            private void LoadOutputDefinitions(DataTable tblOutputDefinition, VariableCollection variableCollection)
            {
                try
                {
                    for (int i = 0; i < tblOutputDefinition.Rows.Count; i++)
                    {
                        StringOutputDefinition stringOutputDefinition = new StringOutputDefinition();

                        stringOutputDefinition.comment = tblOutputDefinition.Rows[i]["Comment"].ToString();
                        int priority = Convert.ToInt32(tblOutputDefinition.Rows[i]["VariablePriority"]);
                        VariableType variableTypeEnumerated = (VariableType)Convert.ToInt32(tblOutputDefinition.Rows[i]["VariableTypeID"]);
                        // The decimal count is read only for Double outputs; other types keep the
                        // default.
                        if (variableTypeEnumerated == VariableType.Double) stringOutputDefinition.decimalCount = Convert.ToInt32(tblOutputDefinition.Rows[i]["Decimals"]);
                        // IsVisible is stored as a number, and any non-zero value means visible.
                        stringOutputDefinition.visible = Convert.ToBoolean(Convert.ToInt32(tblOutputDefinition.Rows[i]["IsVisible"]));
                        List<StringOutputDefinition.LogicWithValues> logicWithValues = new List<StringOutputDefinition.LogicWithValues>();

                        StringOutputDefinition.LogicWithValues logicWithValueElement;
                        // Each pass turns the current row into one logic/value pair. It advances i
                        // only while the next row has the same priority, so i ends on the group's
                        // last row and the outer loop's i++ moves past it.
                        while (true)
                        {
                            logicWithValueElement = new StringOutputDefinition.LogicWithValues();
                            logicWithValueElement.logic = LogicExpressionConverter.Convert(tblOutputDefinition.Rows[i]["Logic"].ToString(), variableCollection, false);
                            // Flattens the logic tree into the list of variables its leaves refer
                            // to.
                            logicWithValueElement.logicVariables = ParseExpressionValues(logicWithValueElement.logic);
                            logicWithValueElement.priority = Convert.ToInt32(tblOutputDefinition.Rows[i]["LogicPriority"]);
                            logicWithValueElement.valueSchema = tblOutputDefinition.Rows[i]["Value"].ToString();
                            // Double outputs take a single value expression from the Value column;
                            // other types parse the ValueElements column into formatted parts.
                            if (variableTypeEnumerated == VariableType.Double)
                                logicWithValueElement.valueElements = ParseOutputValueElementForDouble(logicWithValueElement.valueSchema, variableCollection);
                            else
                                logicWithValueElement.valueElements = ParseOutputValueElements(tblOutputDefinition.Rows[i]["ValueElements"].ToString(), variableCollection);

                            logicWithValues.Add(logicWithValueElement);
                            if (i+1 < tblOutputDefinition.Rows.Count && Convert.ToInt32(tblOutputDefinition.Rows[i + 1]["VariablePriority"]) == priority)
                            {
                                i++;
                            }
                            else
                            {
                                break;
                            }
                        }
                    
                        stringOutputDefinition.logicWithValues = logicWithValues.ToArray();


                        // Read after the grouping loop, so the name comes from the group's last
                        // row.
                        string variableName = tblOutputDefinition.Rows[i]["VariableName"].ToString();
                        // Attaches the definition, and its type, to the first string-output
                        // variable with this name. If no variable matches, the definition is
                        // dropped without an error.
                        for (int k = 0; k < variableCollection.SO.Length; k++)
                        {
                            if (variableCollection.SO[k].name == variableName)
                            {
                                variableCollection.SO[k].stringOutputDefinition = stringOutputDefinition;
                                variableCollection.SO[k].typeEnumerated = variableTypeEnumerated;
                                variableCollection.SO[k].type = VariableManager.ConvertVariableTypeToType(variableTypeEnumerated);
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception(Language.GetMessage(Language.Message.UnexpectedErrLoadingConfigOnTblOutput) + ex.Message);
                }
            }

            /// <summary>
            /// Wraps the whole value schema as one element, leaving orderNumber, rounding, decimals
            /// and formatter at their defaults. Any conversion failure becomes a generic parse
            /// error.
            /// </summary>
            private List<StringOutputDefinition.LogicWithValues.ValueElement> ParseOutputValueElementForDouble(string valueExpression, VariableCollection variableCollection)
            {
                try
                {
                    List<StringOutputDefinition.LogicWithValues.ValueElement> valueElements = new List<StringOutputDefinition.LogicWithValues.ValueElement>();
                    StringOutputDefinition.LogicWithValues.ValueElement valueElement = new StringOutputDefinition.LogicWithValues.ValueElement();
                    valueElement.valueExpression = ValueExpressionConverter.Convert(valueExpression, variableCollection);
                    valueElements.Add(valueElement);
                    return valueElements;
                    
                }
                catch (Exception)
                {
                    throw new Exception(Language.GetMessage(Language.Message.UnexpectedErrLoadingConfigUnableToParseOutput));
                }
            }

            /// <summary>
            /// Elements are split on '¦', and each element is split on '§' into an expression and a
            /// code. The code's first character is the rounding type, its second the decimal count
            /// (single digits only), and the rest the string formatter. For example, code "12F"
            /// gives rounding type 1, 2 decimals and formatter "F". Any failure, such as a missing
            /// '§', becomes one generic parse error.
            /// </summary>
            private List<StringOutputDefinition.LogicWithValues.ValueElement> ParseOutputValueElements(string valueElementsExpression, VariableCollection variableCollection)
            {
                try
                {
                    List<StringOutputDefinition.LogicWithValues.ValueElement> valueElements = new List<StringOutputDefinition.LogicWithValues.ValueElement>();
                    // All spaces are removed first, including any inside expressions or
                    // formatters. A blank column yields an empty list, not an error.
                    valueElementsExpression = valueElementsExpression.Replace(" ", String.Empty);
                    if (valueElementsExpression == "") return valueElements;
                    string[] elements = valueElementsExpression.Split('¦');
                    for (int i = 0; i < elements.Length; i++)
                    {
                        StringOutputDefinition.LogicWithValues.ValueElement valueElement = new StringOutputDefinition.LogicWithValues.ValueElement();
                        string[] elementsParts = elements[i].Split('§');
                        valueElement.valueExpression = ValueExpressionConverter.Convert(elementsParts[0], variableCollection);
                        // Order numbers are 1-based and follow the element order in the column.
                        valueElement.orderNumber = i + 1;
                        valueElement.rounding = (RoundingType)Convert.ToInt32(elementsParts[1][0].ToString());
                        valueElement.decimals = Convert.ToInt32(elementsParts[1][1].ToString());
                        valueElement.stringFormatter = elementsParts[1].Substring(2);

                        valueElements.Add(valueElement);
                    }
                    return valueElements;
                }
                catch (Exception)
                {
                    throw new Exception(Language.GetMessage(Language.Message.UnexpectedErrLoadingConfigUnableToParseOutput));
                }
            }

            /// <summary>
            /// Recursively lists the variables at a logic tree's leaves, depth-first and in child
            /// order: a node holding a variable is a leaf, otherwise its children are walked. A
            /// variable used twice appears twice. A null tree returns null, not an empty list.
            /// </summary>
            private List<Variable> ParseExpressionValues( LogicExpressionData logicData)
            {  
                 if (logicData == null) return null;
                 List<Variable> variables = new List<Variable>();
                 
                 if (logicData.variable != null)
                 {
                     variables.Add(logicData.variable);
                 }
                 else
                 {
                     for (int i = 0; i < logicData.subLogicData.Count; i++)
                     {
                         variables.AddRange(ParseExpressionValues(logicData.subLogicData[i]));
                     }
                 }

                 return variables;
            }

            /// <summary>
            /// Loads the seven variable groups from one table. Loop variables are then marked only
            /// in the coil-input, mutual-input and string-input groups; the other groups keep their
            /// default loop type.
            /// </summary>
            private VariableCollection LoadVariable(DataTable tblVariables)
            {
                VariableCollection variableCollection = new VariableCollection();
                variableCollection.CI = LoadVariableGroup(tblVariables, VariableCategory.CoilInput);
                variableCollection.CO = LoadVariableGroup(tblVariables, VariableCategory.CoilOutput);
                variableCollection.MI = LoadVariableGroup(tblVariables, VariableCategory.MutualInput);
                variableCollection.PI = LoadVariableGroup(tblVariables, VariableCategory.PriceInput);
                variableCollection.PO = LoadVariableGroup(tblVariables, VariableCategory.PriceOutput);
                variableCollection.SI = LoadVariableGroup(tblVariables, VariableCategory.StringInput);
                variableCollection.SO = LoadVariableGroup(tblVariables, VariableCategory.StringOutput);
                SetLoopVariablesInVariableGroup(variableCollection.CI);
                SetLoopVariablesInVariableGroup(variableCollection.MI);
                SetLoopVariablesInVariableGroup(variableCollection.SI);
                return variableCollection;
            }

            /// <summary>
            /// Selects the rows whose Group equals the category text, sorted by Index, and requires
            /// the indices to run 0, 1, 2… with no gaps or repeats. For example, indices 0, 1, 3
            /// throw at the third row because 2 != 3. Each variable is named category.name and also
            /// gets an indexed name with a zero-padded three-digit index, such as category.007 for
            /// index 7. An empty group yields an empty array.
            /// </summary>
            private Variable[] LoadVariableGroup(DataTable tblVariables, VariableCategory variableCategory)
            {
                string category = VariableManager.GetCategory(variableCategory);
                List<Variable> variableElements = new List<Variable>();
                DataRow[] variableRows = tblVariables.Select("Group='" + category + "'", "Index ASC");
                for (int i = 0; i < variableRows.Length; i++)
                {
                    string name = variableRows[i]["Name"].ToString();
                    int index = Convert.ToInt32(variableRows[i]["Index"]);
                    if (i != index) throw new Exception("Error in indexing of configuration file");
                    Variable variable = VariableManager.CreateVariable(category + "." + name);
                    variable.index = i;
                    variable.nameIndexed = category + "." + index.ToString("000"); 
                    variableElements.Add(variable);
                }
                return variableElements.ToArray();
            }

            /// <summary>
            /// Marks variables whose names match the loop parameters. FinDistance counts as fin
            /// pitch except in the string-input group, and names that match nothing are left
            /// unchanged.
            /// </summary>
            private void SetLoopVariablesInVariableGroup(Variable[] variables)
            {
                for (int i = 0; i < variables.Length; i++)
                {
                    if (variables[i].name == "RowCount") variables[i].loopVariableType = LoopVariableType.RowCount;
                    else if (variables[i].name == "FinPitch") variables[i].loopVariableType = LoopVariableType.FinPitch;
                    else if (variables[i].name == "FinDistance" && variables[i].category != VariableCategory.StringInput) variables[i].loopVariableType = LoopVariableType.FinPitch;
                    else if (variables[i].name == "CircuitCount") variables[i].loopVariableType = LoopVariableType.CircuitCount;
                    else if (variables[i].name == "PassCount") variables[i].loopVariableType = LoopVariableType.PassCount;

                }
            }

            /// <summary>
            /// Turns each mapping row into a MapLogic node. Top-level rows (ParentLogicID 0) go
            /// into one of five phase lists by mapping level. Other rows attach beneath an ancestor
            /// found from the previous row, so a child's parent must be the row just before it or
            /// one of that row's ancestors. Empty phases are stored as null. Only the custom
            /// exception is wrapped with the localized prefix; other exceptions pass through
            /// unchanged.
            /// </summary>
            private void LoadMapLogics(DataTable tblMapLogic, ConfigFileData configFileData)
            {
                
                List<MapLogic> mapLogicPhase1String = new List<MapLogic>();
                List<MapLogic> mapLogicPhase2Main = new List<MapLogic>();
                List<MapLogic> mapLogicPhase3RowCount = new List<MapLogic>();
                List<MapLogic> mapLogicPhase4FinPitch = new List<MapLogic>();
                List<MapLogic> mapLogicPhase5CircuitOrPassCount = new List<MapLogic>();
                try
                {
                    MapLogic previousMapLogic = null;
                    int stop = tblMapLogic.Rows.Count;
                    for (int i = 0; i < stop; i++)
                    {
                        MapLogic mapLogic = new MapLogic();
                        mapLogic.priorityID = Convert.ToInt32(tblMapLogic.Rows[i]["PriorityID"]);
                        mapLogic.level = (MappingLevel)Convert.ToInt32(tblMapLogic.Rows[i]["MappingLevelID"]);
                        mapLogic.logic = LogicExpressionConverter.Convert(tblMapLogic.Rows[i]["Logic"].ToString(), configFileData.variableCollection, false);
                        mapLogic.variableAndValueExpression = GetMapFactors(tblMapLogic.Rows[i]["MappingExpression"].ToString(), configFileData.variableCollection);

                        int parentID = Convert.ToInt32(tblMapLogic.Rows[i]["ParentLogicID"]);
                        if (parentID == 0)
                        {
                            switch (mapLogic.level)
                            {
                                case MappingLevel.StringInputMapping:
                                    mapLogicPhase1String.Add(mapLogic);
                                    break;
                                case MappingLevel.MainMapping:
                                    mapLogicPhase2Main.Add(mapLogic);
                                    break;
                                case MappingLevel.RowCount:
                                    mapLogicPhase3RowCount.Add(mapLogic);
                                    break;
                                case MappingLevel.FinDistance:
                                    mapLogicPhase4FinPitch.Add(mapLogic);
                                    break;
                                case MappingLevel.CircuitCount:
                                    mapLogicPhase5CircuitOrPassCount.Add(mapLogic);
                                    break;
                                default:
                                    // An unknown level stops the whole load with error number
                                    // 1000, which the catch below wraps.
                                    throw new CalterexException(Selection.Language.Message.UnexpectedErrLoadingConfigMapLevelNotKnown,1000);
                            }
                        }
                        else
                        {
                            // Example: rows A (id 1, parent 0), B (2, parent 1), C (3, parent 2),
                            // D (4, parent 1). For D the search visits C, then B, then A, and D is
                            // attached under A after B.
                            AddDependentLogicToMapLogic(mapLogic, parentID, previousMapLogic);
                        }
                        // Remembered for every row, top-level ones included, so the next row's
                        // parent search starts here.
                        previousMapLogic = mapLogic;
                    }

                    // null marks a phase that has no top-level logic.
                    if (mapLogicPhase1String.Count > 0)
                        configFileData.mapLogicPhase1String = mapLogicPhase1String.ToArray();
                    else configFileData.mapLogicPhase1String = null;

                    if(mapLogicPhase2Main.Count>0)
                        configFileData.mapLogicPhase2Main = mapLogicPhase2Main.ToArray();
                    else configFileData.mapLogicPhase2Main = null;

                    if (mapLogicPhase3RowCount.Count > 0)
                        configFileData.mapLogicPhase3RowCount = mapLogicPhase3RowCount.ToArray();
                    else configFileData.mapLogicPhase3RowCount = null;

                    if (mapLogicPhase4FinPitch.Count > 0)
                        configFileData.mapLogicPhase4FinPitch = mapLogicPhase4FinPitch.ToArray();
                    else configFileData.mapLogicPhase4FinPitch = null;

                    if (mapLogicPhase5CircuitOrPassCount.Count > 0)
                        configFileData.mapLogicPhase5CircuitOrPassCount = mapLogicPhase5CircuitOrPassCount.ToArray();
                    else configFileData.mapLogicPhase5CircuitOrPassCount = null;
                }
                catch (CalterexException ex)
                {
                    mapLogicPhase1String = null;
                    mapLogicPhase2Main = null;
                    mapLogicPhase3RowCount = null;
                    mapLogicPhase4FinPitch = null;
                    mapLogicPhase5CircuitOrPassCount = null;
                    throw new Exception(Language.GetMessage(Selection.Language.Message.UnexpectedErrLoadingConfigOnTblMap) + ex.Message);
                }
            }

            /// <summary>
            /// Walks from previousMapLogic up through parent links until it finds the node whose
            /// priorityID equals parentID; reaching a node with no parent throws. The new node gets
            /// that parent link and is appended to the parent's dependents, which keeps them in row
            /// order.
            /// </summary>
            private void AddDependentLogicToMapLogic(MapLogic mapLogicToAdd, int parentID, MapLogic previousMapLogic)
            {
                MapLogic searchInLogic = previousMapLogic;
                while (searchInLogic.priorityID != parentID)
                {
                    searchInLogic = searchInLogic.parent;
                    if (searchInLogic == null) throw new Exception("ParentLogic ID was not fount in Logic list, there might be an ordering problem");
                }
                mapLogicToAdd.parent = searchInLogic;

                if (searchInLogic.dependentLogic == null)
                {
                    searchInLogic.dependentLogic = new MapLogic[] { mapLogicToAdd };
                }
                else
                {
                    // Copies into an array one element longer, so existing children keep their
                    // positions and the new one goes last.
                    int length = searchInLogic.dependentLogic.Length;
                    MapLogic[] dependentLogic = new MapLogic[length + 1];
                    for (int i = 0; i < length; i++)
                    {
                        dependentLogic[i] = searchInLogic.dependentLogic[i];
                    }
                    dependentLogic[length] = mapLogicToAdd;
                    searchInLogic.dependentLogic = dependentLogic;
                }
            }
        }
        #endregion
    }
}
