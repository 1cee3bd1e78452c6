/*
 * Sizes an evaporative humidifier panel from an encrypted data file of tables. HumCalculator
 * decrypts and loads that file in either constructor, then answers catalog queries for panel
 * types, thicknesses, sizes, widths, heights and dimensions, and runs Calculate on a HumDataIn.
 * Calculate validates the input and records a failing rule as an error code and description in
 * HumDataOut. Otherwise it finds the humidifier row, derives the face velocity, evaluates
 * efficiency and pressure-drop polynomials from the POLY table, and uses MoistAir for the inlet
 * and outlet air states. Every table name passes through GetTableName, which prefixes it with the
 * password, and every query stores its rows in the shared _dt field.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace CalnoZa
{
    /// <summary>
    /// Holds one decrypted DataSet for the life of the instance. All catalog queries and
    /// calculations read from it, and only the constructors read the data file.
    /// </summary>
    public class HumCalculator
    {
        /// <summary>
        /// Scratch table for the most recent Select or SelectDistinct result. Every lookup method
        /// overwrites it, so rows taken from it are only meaningful until the next lookup on the
        /// same instance.
        /// </summary>
        private System.Data.DataTable _dt;
        /// <summary>
        /// Serves both as the key for decrypting the data file and as the prefix of every table
        /// name, so it must match the one the file and its tables were built with.
        /// </summary>
        private readonly string _pwd;
        /// <summary>
        /// Filled by ReadDataSet in the constructors; every query indexes its Tables, so it must be
        /// loaded before any other call.
        /// </summary>
        private DataSet _ds;

        /// <summary>
        /// Creates an instance of the HumCalc object.
        /// </summary>
        /// <param name="password">
        /// The password to gain access to the database
        /// </param>
        /// <param name="dataFilePath">
        /// The database file path
        /// </param>
        public HumCalculator(string password, string dataFilePath)
        {
            // The password is stored before ReadDataSet because the decryption reads _pwd.
            _pwd = password;
            ReadDataSet(dataFilePath);
        }

        /// <summary>
        /// Creates an instance of the HumCalc object.
        /// </summary>
        /// <param name="password">
        /// The password to gain access to the database
        /// </param>
        /// <remarks>
        /// The location of the database file is expected to
        /// be calnozadb.fsd in the current directory.
        /// Use other overloads if you need to specify a 
        /// different location for the database.
        /// </remarks>
        public HumCalculator(string password)
        {
            // The relative file name is resolved against the process's current directory.
            _pwd = password;
            ReadDataSet("calnozadb.fsd");
        }

        /// <summary>
        /// Gets the wet bulb temperature given a dry bulb temperature 
        /// and a relative humidity.
        /// </summary>
        /// <param name="dryBulbTemp">
        /// dry bulb temperature in the range of -25 to 50 centigrade
        /// </param>
        /// <param name="relativeHumidity">
        /// relative humidity in the range of 5 to 100 percent
        /// </param>
        /// <param name="altitude">
        /// altitude between -300 and 6100 meters.
        /// </param>
        /// <returns>
        /// Wet bulb temperature
        /// </returns>
        public static double GetWetBulbTemp(double dryBulbTemp, double relativeHumidity, double altitude)
        {
            // Needs no instance or data file: the wet bulb comes only from the MoistAir state
            // built from the three inputs.
            MoistAir ma = MoistAir.CreateByRelativeHumidity(dryBulbTemp, relativeHumidity, altitude);
            return ma.WetBulbTemp;
        }

        /// <summary>
        /// Gets the supported panel types.
        /// </summary>
        /// <returns>
        /// List of panel types.
        /// </returns>
        public List<string> GetSupportedPanelTypes()
        {
            List<string> types = GetPanelTypes();
            return types;
        }

        /// <summary>
        /// Gets all the supported panel thicknesses for a panel types.
        /// </summary>
        /// <param name="panelType">
        /// The panel type
        /// </param>
        /// <returns>
        /// List of panel thicknesses.
        /// </returns>
        public List<string> GetSupportedPanelThickness(string panelType)
        {
            return GetPanelThickness(panelType);
        }
        
        /// <summary>
        /// Gets the supported unit sizes.
        /// </summary>
        /// <returns>
        /// List of sizes.
        /// </returns>
        public List<string> GetSupportedUnitSizes()
        {
            return GetSizes();
        }
        
        /// <summary>
        /// Gets a list of supported widths.
        /// </summary>
        /// <returns>
        /// List of widths in millimeters
        /// </returns>
        public List<int> GetSupportedWidths()
        {
            return GetSupportedPanelsWidths();
        }

        /// <summary>
        /// Gets a list of supported heights.
        /// </summary>
        /// <param name="selectedWidth">
        /// The width to use to get the heights
        /// </param>
        /// <returns>
        /// List of heights.
        /// </returns>
        public List<int> GetSupportedHeights(int selectedWidth)
        {
            return GetSupportedPanelHeights(selectedWidth);
        }

        /// <summary>
        /// Internal only; ValidatedDataIn uses it to check HumDataIn.NumberOfStages.
        /// </summary>
        internal List<int> GetSupportedNumberOfControlStages(string unitSize)
        {
            return GetNumberOfStagesControl(unitSize);
        }

        /// <summary>
        /// Gets the width, height and length for an humidifier given its size.
        /// </summary>
        /// <param name="unitSize">
        /// The humidifier size.
        /// </param>
        /// <returns>
        /// Width, height and length in a formatted string (e.g: 800x800x1000)
        /// </returns>
        public string GetHumWxHxL(string unitSize)
        {
            return GetWxHxLForThisUnitSize(unitSize);
        }

        /// <summary>
        /// Executes the humidifier calculation.
        /// </summary>
        /// <param name="dataIn">
        /// An Object instance with all the input data needed for the calculation
        /// </param>
        /// <returns>
        /// An instance of a HumDataOut object with all the output data results
        /// from the calculation.
        /// </returns>
        /// 
        public HumDataOut Calculate(HumDataIn dataIn)
        {
            return GetCalculation(dataIn);
        }

        private void ReadDataSet(string filePath)
        {
            // Reads the whole file into memory, decrypts it with the password and deserializes the
            // clear bytes as an XML DataSet. A missing file makes File.ReadAllBytes throw, and the
            // constructor does not complete.
            byte[] cipheredData = File.ReadAllBytes(filePath);
            byte[] clearData = Utils.Decrypt(cipheredData, _pwd);
            _ds = (DataSet)Utils.XmlDeserializeObjectFromBytes(typeof(DataSet), clearData);
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside the quoted literal of a DataTable
        /// filter expression, e.g. a'b becomes a''b. A null stays null, and string.Format then
        /// writes it as an empty literal.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private List<string> GetPanelTypes()
        {
            List<string> panelTypes = new List<string>();
            // Lists the distinct PanelType values of the HUMIDIFIERS table. ValidatedDataIn also
            // calls this to check the caller's panel type.
            _dt = Utils.SelectDistinct(_ds.Tables[GetTableName("HUMIDIFIERS")], "PanelType");
            
            foreach (DataRow row in _dt.Rows)
            {
                panelTypes.Add(row["PanelType"].ToString());
            }
            
            return panelTypes;
        }

        private List<string> GetSizes()
        {
            List<string> sizes = new List<string>();
            _dt = Utils.SelectDistinct(_ds.Tables[GetTableName("HUMIDIFIERS")], "Size");
            
            foreach (DataRow row in _dt.Rows)
            {
                sizes.Add(row["Size"].ToString());
            }
            
            return sizes;
        }

        private List<string> GetPanelThickness(string panelType)
        {
            List<string> panelThicknesses = new List<string>();
            // Narrows the rows to the given panel type first, then takes distinct thicknesses from
            // that subset. Only thicknesses that exist for this type are listed, and an unknown
            // type yields an empty list.
            _dt = Utils.Select(_ds.Tables[GetTableName("HUMIDIFIERS")],
                               string.Format("PanelType='{0}'", EscapeFilterValue(panelType)));
            
            _dt = Utils.SelectDistinct(_dt, "Thickness");
            
            foreach (DataRow row in _dt.Rows)
            {
                panelThicknesses.Add(row["Thickness"].ToString());
            }
            
            return panelThicknesses;
        }

        private List<int> GetSupportedPanelsWidths()
        {
            List<int> panelWidths = new List<int>();
            _dt = Utils.SelectDistinct(_ds.Tables[GetTableName("HUMIDIFIERS")], "Width_mm");
            
            foreach (DataRow row in _dt.Rows)
            {
                panelWidths.Add(Convert.ToInt32(row["Width_mm"]));
            }

            return panelWidths;
        }

        private List<int> GetSupportedPanelHeights(int selectedWidth)
        {
            List<int> panelHeights = new List<int>();
            // The width is written without quotes, so the filter compares Width_mm as a number,
            // and an int needs no escaping.
            _dt = Utils.Select(_ds.Tables[GetTableName("HUMIDIFIERS")],
                               string.Format("Width_mm={0}", selectedWidth));

            _dt = Utils.SelectDistinct(_dt, "Height_mm");
            
            foreach (DataRow row in _dt.Rows)
            {
                panelHeights.Add(Convert.ToInt32(row["Height_mm"]));
            }

            return panelHeights;
        }

        private List<int> GetNumberOfStagesControl(string unitSize)
        {
            List<int> items = new List<int>();
            // The list holds only the value 1, whatever unitSize is. ValidatedDataIn therefore
            // accepts NumberOfStages = 1 and rejects any other count with error 109.
            items.Add(1);
            
            return items;
        }

        private string GetWxHxLForThisUnitSize(string unitSize)
        {
            // Takes the first row with a matching Size. With no match, Rows[0] throws instead of
            // returning a string.
            _dt = Utils.Select(_ds.Tables[GetTableName("HUMIDIFIERS")], string.Format("Size='{0}'", EscapeFilterValue(unitSize)));
            DataRow dr = _dt.Rows[0];
            double width = Convert.ToDouble(dr["Width_mm"]);
            double height = Convert.ToDouble(dr["Height_mm"]);
            double length = Convert.ToDouble(dr["Length_mm"]);

            // Each dimension is formatted with "0", which rounds it to a whole number: 800, 800.4
            // and 1000 give "800x800x1000".
            string results = string.Format("{0}x{1}x{2}", width.ToString("0"), height.ToString("0"), length.ToString("0"));

            return results;
        }

        private string GetTableName(string originalTableName)
        {
            // Every table in the DataSet is looked up under the password prefix: with password
            // "abc", "HUMIDIFIERS" becomes "abc_HUMIDIFIERS".
            return string.Format("{0}_{1}", _pwd, originalTableName);
        }
        
        private HumDataOut GetCalculation(HumDataIn dataIn)
        {
            // Builds the result in stages: validation, humidifier row lookup, face velocity check,
            // then polynomials and air states. Each stage that can fail writes an error into
            // dataOut and returns it at once. Callers must check HasErrors before reading results,
            // because later fields keep their defaults on failure.
            HumDataOut dataOut = new HumDataOut();
            
            // Validate settings
            ValidatedDataIn(dataIn, dataOut);
            // The humidifier size validation 
            // depends on ValidateDataIn
            // to run first to ensure the humidifier data has 
            // been set correctly
            ValidateSize(dataIn, dataOut);
            
            // ValidateSize runs even after ValidatedDataIn has failed and can replace that earlier
            // error with 106, so this check sees only the last recorded error.
            if (dataOut.HasErrors())
            {
                return dataOut;
            }

            // Copied before the row lookup, so it is set even when a later step fails.
            dataOut.NumberOfStages = dataIn.NumberOfStages;

            // A size, type and thickness can each be valid alone yet have no shared row; that case
            // reuses error 106.
            DataRow drHumidifier = GetHumidifierDataRow(dataIn);
            if (drHumidifier == null)
            {
                SaveError(106, dataOut);
                return dataOut;
            }

            // Effective surface in m2
            double effectiveSurface = Math.Round(Convert.ToDouble(drHumidifier["Afo"]), 3);
            // Face velocity in meters per second
            double faceVelocity = Math.Round(((dataIn.AirFlow / 3600) / effectiveSurface), 2);

            // Face velocity treats AirFlow as a per-hour volume: AirFlow 7200 with Afo 0.5 gives
            // (7200 / 3600) / 0.5 = 4.0 m/s, which passes. An AirFlow of 0 gives 0 and error 107.
            ValidateAirVelocity(faceVelocity, dataOut);

            if (dataOut.HasErrors())
            {
                return dataOut;
            }

            // Calculate results
            double efficiency = GetEfficiency(dataIn, faceVelocity);
            // Efficiency and both pressure drops are evaluated at the rounded face velocity. The
            // eliminator drop is computed and reported even when no eliminator ends up included.
            double panelPressureDrop = GetPanelPressureDrop(dataIn, faceVelocity);
            double dropletEliminatorPressureDrop = GetDropSeparatorPressureDrop(faceVelocity);

            dataOut.Altitude = dataIn.Altitude;
            dataOut.DropletEliminatorPressureDrop = dropletEliminatorPressureDrop;
            dataOut.PanelPressureDrop = panelPressureDrop;
            // The requirement is judged from panel type and velocity alone, whatever the input
            // asked for.
            dataOut.IsDropletEliminatorRequired = IsDropSeparatorRequired(dataIn, faceVelocity);
            dataOut.IncludeDropletSeparator = dataIn.IncludeDropletEliminator;
            
            // Override if droplet separator not included in the dataIn but
            // is required.
            if (! dataIn.IncludeDropletEliminator)
            {
                // An eliminator the input asked for is always kept. One it did not ask for is
                // still included when required, e.g. Hu-Cell at 3.6 m/s.
                dataOut.IncludeDropletSeparator = dataOut.IsDropletEliminatorRequired;
            }

            // The total is the panel drop, plus the eliminator drop only when it is included: 40
            // for the panel and 12 for the eliminator give 52.
            if (dataOut.IncludeDropletSeparator)
            {
                dataOut.TotalPressureDrop = panelPressureDrop + 
                    dropletEliminatorPressureDrop;
            }
            else
            {
                dataOut.TotalPressureDrop = panelPressureDrop;
            }

            dataOut.AirFlow = dataIn.AirFlow;
            dataOut.Efficiency = efficiency;
            dataOut.EffectiveSurface = effectiveSurface;
            dataOut.FaceVelocity = faceVelocity;

            dataOut.InDryBulbTemp = dataIn.DryBulbTemperature;
            
            // The inlet air state is built from whichever humidity input was set last on dataIn.
            // The other of the two inlet fields is then read back from this state, so both are
            // filled.
            var ma = dataIn.UseWetBulbTemperature() ?
                                            MoistAir.CreateByWetBulbTemp(dataIn.DryBulbTemperature, dataIn.WetBulbTemperature, dataIn.Altitude) :
                                            MoistAir.CreateByRelativeHumidity(dataIn.DryBulbTemperature, dataIn.RelativeHumidity, dataIn.Altitude);

            // Keeps the caller's value for the input that was given and takes only the missing one
            // from MoistAir.
            dataOut.InWetBulbTemp = dataIn.UseWetBulbTemperature() ? dataIn.WetBulbTemperature : ma.WetBulbTemp;
            dataOut.InRelativeHumidity = dataIn.UseWetBulbTemperature() ? ma.RelativeHumidity : dataIn.RelativeHumidity;
            // Absolute humidity from MoistAir is multiplied by 1000. The outlet value is scaled
            // the same way, so EvaporatedWater is in this scaled unit.
            dataOut.InAbsoluteHumidity = ma.AbsoluteHumidity * 1000;
            
            dataOut.OutWetBulbTemp = dataOut.InWetBulbTemp; // As per business rules
            // Efficiency is the share of the wet-bulb depression removed: dry bulb 35, wet bulb 22
            // and 85 percent give 35 - 0.85 * 13 = 23.95.
            dataOut.OutDryBulbTemp = dataOut.InDryBulbTemp - ((efficiency / 100) * (dataOut.InDryBulbTemp - dataOut.InWetBulbTemp));

            // The outlet state pairs the new dry bulb with the unchanged wet bulb at the same
            // altitude, which yields the outlet humidities.
            ma = MoistAir.CreateByWetBulbTemp(dataOut.OutDryBulbTemp, dataOut.OutWetBulbTemp, dataIn.Altitude);

            dataOut.OutAbsoluteHumidity = ma.AbsoluteHumidity * 1000;
            dataOut.OutRelativeHumidity = ma.RelativeHumidity;

            dataOut.EvaporatedWater = dataOut.OutAbsoluteHumidity - dataOut.InAbsoluteHumidity;

            // Convert.ToInt16 throws OverflowException for a Pump_W value outside the Int16 range.
            dataOut.PumpPower = Convert.ToInt16(drHumidifier["Pump_W"]);
            
            // Equals efficiency times the wet-bulb depression, 11.05 in the example above.
            dataOut.MaxCoolingTempDecrease = dataOut.InDryBulbTemp - dataOut.OutDryBulbTemp;

            return dataOut;
        }

        private DataRow GetHumidifierDataRow(HumDataIn dataIn)
        {
            // Values are uppercased before filtering, unlike in ValidatedDataIn, which compares
            // the caller's text as given.
            string size = dataIn.UnitSize.ToUpper();
            string panelType = dataIn.PanelType.ToUpper();
            string panelThickness = dataIn.PanelThickness.ToUpper();

            string sqlFilter = string.Format("Size='{0}' AND PanelType='{1}' AND Thickness='{2}'",
                                             EscapeFilterValue(size), EscapeFilterValue(panelType), EscapeFilterValue(panelThickness));

            _dt = Utils.Select(_ds.Tables[GetTableName("HUMIDIFIERS")], sqlFilter);

            // Returns null when no row matches; when several rows match, only the first is used.
            return _dt.Rows.Count == 0 ? null : _dt.Rows[0];
        }

        /// <summary>
        /// Looks up the description for the numeric code in the ERRORS table and stores code and
        /// text together. A code with no row makes Rows[0] throw, and a second call overwrites any
        /// earlier error.
        /// </summary>
        private void SaveError(int errorCode, HumDataOut dataOut)
        {
           
            string sqlFilter = string.Format("Code={0}", errorCode);
            _dt = Utils.Select(_ds.Tables[GetTableName("ERRORS")], sqlFilter);

            dataOut.ErrorDescription = _dt.Rows[0]["Description"].ToString();
            dataOut.ErrorCode = errorCode;
        }

        /// <summary>
        /// Accepts only the two listed panel types, compared in upper case. The POLY row is keyed
        /// by the upper-cased type and the thickness as given, e.g. "Efi-HU-CELL-100", and
        /// evaluated at the face velocity. A missing row makes Rows[0] throw.
        /// </summary>
        private double GetEfficiency(HumDataIn dataIn,double mps)
        {
            string panelType = dataIn.PanelType.ToUpper();
             
            switch (panelType.ToUpper())
            {
                case "GLASPAD 790":
                case "HU-CELL":
                    // Both use identical formulas
                    string id = string.Format("Efi-{0}-{1}",
                        dataIn.PanelType.ToUpper(),
                        dataIn.PanelThickness);

                    _dt = Utils.Select(_ds.Tables[GetTableName("POLY")], 
                        string.Format("Id='{0}'", id));

                    DataRow dr = _dt.Rows[0];

                    Polynomial p = Utils.GetPoly(dr);
                    double val = p.Evaluate(mps);

                    // Clamps the result to 0–100 percent, so an evaluation such as 104.2 is
                    // reported as 100 and cannot put the outlet dry bulb below the wet bulb.
                    if (val > 100)
                    {
                        val = 100;
                    }

                    if (val < 0)
                    {
                        val = 0;
                    }

                    return val;

                default:
                    throw new NotSupportedException(string.Format("{0} panel type not supported",
                                        panelType));
            }
            
        }

        /// <summary>
        /// Uses the same keying as GetEfficiency with a "Dp-" prefix, e.g. "Dp-GLASPAD 790-200".
        /// The value is not clamped, only rounded to a whole number.
        /// </summary>
        private double GetPanelPressureDrop(HumDataIn dataIn, double mps)
        {
            string panelType = dataIn.PanelType.ToUpper();
             
            switch (panelType.ToUpper())
            {
                case "GLASPAD 790":
                case "HU-CELL":
                    // Both use identical formulas
                    string id = string.Format("Dp-{0}-{1}",
                        dataIn.PanelType.ToUpper(),
                        dataIn.PanelThickness);

                    _dt = Utils.Select(_ds.Tables[GetTableName("POLY")],
                        string.Format("Id='{0}'", id));

                    DataRow dr = _dt.Rows[0];

                    Polynomial p = Utils.GetPoly(dr);
                    double val = p.Evaluate(mps);

                    // Round to integer values.
                    return Math.Round(val,0);

                default:
                    throw new NotSupportedException(string.Format("{0} panel type not supported",
                                        panelType));
            }
        }

        private static double GetGlasPad790Efficiency(string panelThickness, double mps)
        {
            switch (panelThickness)
            {
                case "100":
                    return (1.0786 * mps * mps) - (10.821 * mps) + 88.4;
                case "200":
                    return (0.0429 * mps * mps) - (3.8371 * mps) + 99.4;
                case "300":
                    return (0.15 * mps * mps) - (2.21 * mps) + 100.84;
                default:
                    throw new NotSupportedException(string.Format("{0} Thickness not supported for GlasPad 790.",
                        panelThickness));
            }
        }

        private static double GetGlasPad790PressureDrop(string panelThickness, double mps)
        {
            switch (panelThickness)
            {
                case "100":
                    return (11.357 * mps * mps) - (17.443 * mps) + 21.6;
                case "200":
                    return (16.571 * mps * mps) + (3.7714 * mps) + 5;
                case "300":
                    return (26.786 * mps * mps) - (3.2143 * mps) + 16;
                default:
                    throw new NotSupportedException(string.Format("{0} Thickness not supported for GlasPad 790.",
                        panelThickness));
            }
        }

        private static double GetHuCellEfficiency(string panelThickness, double mps)
        {
            switch (panelThickness)
            {
                case "75":
                    return (0.2349 * mps * mps) - (5.1363 * mps) + 84.291;
                case "100":
                    return (-0.0663 * mps * mps * mps * mps) + (0.8202 * mps * mps * mps) - (3.253 * mps * mps) + (1.2576 * mps) + 88.389;
                case "125":
                    return (-0.0017 * mps * mps * mps * mps) + (0.0194 * mps * mps * mps) - (0.0756 * mps * mps) - (2.48 * mps) + 92.461;
                case "150":
                    return (-0.0323 * mps * mps * mps * mps) + (0.409 * mps * mps * mps) - (1.636 * mps * mps) + (0.1298 * mps) + 94.521;
                case "200":
                    return (-0.0227 * mps * mps * mps * mps) + (0.29 * mps * mps * mps) - (1.2758 * mps * mps) + (0.978 * mps) + 98.413;
                default:
                    throw new NotSupportedException(string.Format("{0} Thickness not supported for Hu-Cell.",
                        panelThickness));
            }
        }

        private static double GetHuCellPressureDrop(string panelThickness, double mps)
        {
            switch (panelThickness)
            {
                case "75":
                    return (3.0313 * mps * mps) + (0.7592 * mps) - 0.7423;
                case "100":
                    return (3.725 * mps * mps) + (1.611 * mps) - 1.3841;
                case "125":
                    return (4.6355 * mps * mps) + (1.3254 * mps) + 2.8121;
                case "150":
                    return (3.6492 * mps * mps) + (11.04 * mps) - 2.6156;
                case "200":
                    return (5.7806 * mps * mps) + (11.613 * mps) - 4.1381;
                default:
                    throw new NotSupportedException(string.Format("{0} Thickness not supported for Hu-Cell.",
                        panelThickness));
            }
        }

        /// <summary>
        /// One fixed POLY row serves every panel type and thickness. Math.Round without digits
        /// rounds halves to even, so 12.5 becomes 12, as with the panel drop.
        /// </summary>
        private double GetDropSeparatorPressureDrop(double mps)
        {
            _dt = Utils.Select(_ds.Tables[GetTableName("POLY")],
                string.Format("Id='{0}'", "Dp-Eliminator-50-Std"));

            DataRow dr = _dt.Rows[0];

            Polynomial p = Utils.GetPoly(dr);
            double val = p.Evaluate(mps);

            // Round to integer.
            return Math.Round(val);
        }

        /// <summary>
        /// The thresholds are inclusive: exactly 3.0 m/s requires an eliminator for GlasPad 790,
        /// and 3.5 m/s for Hu-Cell. Other types throw.
        /// </summary>
        private static bool IsDropSeparatorRequired(HumDataIn dataIn, double mps)
        {
            switch (dataIn.PanelType.ToUpper())
            {
                case "GLASPAD 790":
                    return mps >= 3;
                case "HU-CELL":
                    return mps >= 3.5;
                default:
                    throw new NotSupportedException (string.Format("{0} panel type not supported", 
                                        dataIn.PanelType));
            }
        }

        /// <summary>
        /// Checks the rules in a fixed order and stops at the first failure. It records 100 for
        /// panel type, 101 for thickness, 102 for a dry bulb outside -25 to 60, 103 for wet bulb,
        /// 104 for relative humidity, 105 for airflow and 109 for stage count.
        /// </summary>
        private void ValidatedDataIn(HumDataIn dataIn, HumDataOut dataOut)
        {
            // Validate panel type
            List<String> panelTypes = GetPanelTypes();
            // List.Contains is an exact, case-sensitive match, so the panel type must equal the
            // stored text, including its case.
            if (! panelTypes.Contains(dataIn.PanelType))
            {
                SaveError(100, dataOut);
                return;
            }

            // Validate panel thickness
            List<String> panelThicknesses = GetPanelThickness(dataIn.PanelType);
            // The thickness is checked only among those of the panel type just validated.
            if (!panelThicknesses.Contains(dataIn.PanelThickness))
            {
                SaveError(101, dataOut);
                return;
            }

            // Validate dry bulb temperature
            if (dataIn.DryBulbTemperature < -25 || dataIn.DryBulbTemperature > 60)
            {
                SaveError(102, dataOut);
                return;
            }

            // Validate wet bulb temperature / relative humidity temperature
            if (dataIn.UseWetBulbTemperature())
            {
                // The valid wet-bulb range for this dry bulb and altitude runs from the wet bulb
                // at 0 percent humidity to the one at 100 percent. Anything outside it is error
                // 103.
                var ma = MoistAir.CreateByRelativeHumidity(dataIn.DryBulbTemperature, 0, dataIn.Altitude);
                double minWetBulbTemp = ma.WetBulbTemp;

                ma = MoistAir.CreateByRelativeHumidity(dataIn.DryBulbTemperature, 100, dataIn.Altitude);
                double maxWetBulbTemp = ma.WetBulbTemp;

                // Validate Wet Bulb Temperature
                if (dataIn.WetBulbTemperature < minWetBulbTemp ||
                    dataIn.WetBulbTemperature > maxWetBulbTemp)
                {
                    SaveError(103, dataOut);
                    return;
                }
            }
            else
            {
                // Validate Relative Humidity
                if (dataIn.RelativeHumidity < 0 ||
                    dataIn.RelativeHumidity > 100)
                {
                    // Reached only when relative humidity was set last on dataIn; the 0 and 100
                    // bounds are themselves accepted.
                    SaveError(104, dataOut);
                    return;
                }
            }

            // Validate Airflow
            if (dataIn.AirFlow < 0)
            {
                // Negative airflow fails here. Zero passes and is later caught as a velocity below
                // 1 m/s, error 107.
                SaveError(105, dataOut);
                return;
            }

            List<int> stages = GetSupportedNumberOfControlStages(dataIn.UnitSize);
            if (!stages.Contains(dataIn.NumberOfStages))
            {
                SaveError(109, dataOut);
                return;
            }
        }

        /// <summary>
        /// Checks UnitSize against the distinct sizes with a case-sensitive match. It does not look
        /// at any error already recorded.
        /// </summary>
        private void ValidateSize(HumDataIn dataIn, HumDataOut dataOut)
        {
            List<String> sizes = GetSizes();
            if (!sizes.Contains(dataIn.UnitSize))
            {
                SaveError(106, dataOut);
            }
        }

        private void ValidateSize(int humWidth, int humHeight, HumDataOut dataOut)
        {
        }

        /// <summary>
        /// Accepts 1 to 5 m/s inclusive: 0.99 gives error 107 and 5.01 gives 108.
        /// </summary>
        private void ValidateAirVelocity(double mps, HumDataOut dataOut)
        {
            if (mps < 1)
            {
                SaveError(107, dataOut);
                return;
            }

            if (mps > 5)
            {
                SaveError(108, dataOut);
                return;
            }
        }
    }

    /// <summary>
    /// Result container with internal setters, so only this assembly fills it; an ErrorCode of 0
    /// means the calculation succeeded.
    /// </summary>
    public class HumDataOut
    {
        public int ErrorCode { get; internal set; }
        public string ErrorDescription { get; internal set; }

        public double AirFlow { get; internal set; }
        public double Altitude { get; internal set; }
        public double EffectiveSurface { get; internal set; }
        public double FaceVelocity { get; internal set; }
        public double PanelPressureDrop { get; internal set; }
        public double DropletEliminatorPressureDrop { get; internal set; }
        public double TotalPressureDrop { get; internal set; }
        public double EvaporatedWater { get; internal set; }
        public double Efficiency { get; internal set; }
        public double MaxCoolingTempDecrease { get; internal set; }

        public double InDryBulbTemp { get; internal set; }
        public double OutDryBulbTemp { get; internal set; }
        public double InWetBulbTemp { get; internal set; }
        public double OutWetBulbTemp { get; internal set; }
        public double InRelativeHumidity { get; internal set; }
        public double OutRelativeHumidity { get; internal set; }
        public double InAbsoluteHumidity { get; internal set; }
        public double OutAbsoluteHumidity { get; internal set; }
        
        internal double PriceList { get; set; }

        public bool IsDropletEliminatorRequired { get; internal set; }
        public bool IncludeDropletSeparator { get; internal set; }
        internal int NumberOfStages { get; set; }
        public int PumpPower { get; internal set; }

        /// <summary>
        /// ErrorCode defaults to 0, so a fresh instance reports no errors.
        /// </summary>
        public bool HasErrors()
        {
            return (ErrorCode != 0);
        }
    }

    /// <summary>
    /// Input record whose humidity mode follows the last setter used. Assigning WetBulbTemperature
    /// selects wet-bulb input, and assigning RelativeHumidity selects relative humidity.
    /// </summary>
    public class HumDataIn
    {
        private double _relativeHumidity;
        /// <summary>
        /// False by default, so an instance with neither setter used is read as relative humidity
        /// 0.
        /// </summary>
        private bool _useWetBulbTemperature;
        private double _wetBulbTemperature;

        public double Altitude { get; set; }
        public string PanelType { get; set; }
        public string PanelThickness { get; set; }
        public double DryBulbTemperature { get; set; }
        public double WetBulbTemperature
        {
            get { 
                return _wetBulbTemperature; 
            }

            set 
            {
                // Even assigning the current value switches the mode to wet bulb; the stored
                // relative humidity is kept but no longer used.
                SetWetBulbTemperature(value);
            }
        }

        public double RelativeHumidity
        {
            get 
            { 
                return _relativeHumidity;
            }

            set
            {
                SetRelativeHumidity(value);
            }
        }

        public double AirFlow { get; set; }
        public string UnitSize { get; set; }
        public bool IncludeDropletEliminator { get; set; }

        internal int NumberOfStages { get; set; }
        internal bool IncludeSolenoidFillingValve { get; set; }
        internal bool IncludeZoneDrainingValve { get; set; }

        /// <summary>
        /// Defaults NumberOfStages to 1, the only count the calculator's stage check accepts.
        /// </summary>
        public HumDataIn()
        {
            NumberOfStages = 1;
        }

        public bool UseWetBulbTemperature()
        {
            return _useWetBulbTemperature;
        }

        private void SetWetBulbTemperature(double wetBulbTemperature)
        {
            _wetBulbTemperature = wetBulbTemperature;
            _useWetBulbTemperature = true;
        }

        private void SetRelativeHumidity(double relativeHumidity)
        {
            _relativeHumidity = relativeHumidity;
            _useWetBulbTemperature = false;
        }
    }
}
