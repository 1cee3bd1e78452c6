/*
 * Looks up the properties of water mixtures (rho, Viscosity, Cp, K and Pr) for a fluid ID, a
 * mixture percentage and a temperature given in Kelvin. On first use, LoadAllMixtures reads an
 * embedded XML resource into a static array that all instances share. For each fluid the array
 * holds its grid bounds and, for table fluids, a grid of points sorted by percentage and then by
 * temperature. The two public getters convert the temperature to Celsius and then either evaluate
 * a built-in formula or find the surrounding grid cell. On the grid path they check the ratio, the
 * temperature, the freezing point and point validity, then interpolate linearly or bilinearly.
 * Per-instance fields cache the values that depend only on the ratio between calls.
 */
using System;
using System.Data;
using System.Reflection;

namespace Calterex.LordeRio
{
    /// <summary>
    /// Used for calculations of water mixtures
    /// </summary>
    public class FluidMixtures
    {
        #region Preivous defintions
        /// <summary>
        /// Per-instance cache of the last mixture ratio's derived values. It is keyed on the fluid
        /// ID and the ratio, so a repeated pair skips the freezing-point calculation, the ratio
        /// range check and the percentage factor.
        /// </summary>
        private int PreviousID = -1;
        /// <summary>
        /// Starts at -1 and is set to NaN whenever the fluid ID changes. NaN compares unequal to
        /// every double, so the next call recomputes the ratio-dependent values.
        /// </summary>
        private double PreviousMixtureRatio = -1;
        /// <summary>
        /// Stored in Celsius and rounded to six places, the same form the getters compare the
        /// converted temperature against.
        /// </summary>
        private double PreviousFreezingTemperature = -1;
        /// <summary>
        /// Weight of the higher-percentage grid row, 0 at the lower row. It depends only on the
        /// percentage of the row the ratio falls in, so it stays usable across different
        /// temperatures.
        /// </summary>
        private double PreviousFactorPerc = -1;
        /// <summary>
        /// True when the ratio lies on a stored percentage row within 1e-6. This lets the getters
        /// skip interpolation across percentage.
        /// </summary>
        private bool PreviousSameWithDatabasePercentage = false;
        #endregion

        #region Embedded database reference
        /// <summary>
        /// Manifest resource name built from the assembly's simple name, so the XML must be
        /// embedded under a name with that prefix.
        /// </summary>
        static string EmbeddedDatabaseLocation = Assembly.GetAssembly(typeof(FluidMixtures)).GetName().Name + ".Fluids.xml";
        #endregion

        #region Private static variables
        /// <summary>
        /// Shared by every instance and indexed directly by fluid ID. Slots for IDs absent from the
        /// settings table stay null.
        /// </summary>
        static FluidInformation[] fluidInfo = null;
        #endregion

        #region Public properties

        /// <summary>
        /// Selects the single value the single-variable getter returns. Pr is never read from the
        /// tables and is derived from Cp, Vs and K.
        /// </summary>
        public enum Variable
        {
            rho = 0,
            Vs,
            Cp,
            K,
            Pr
        }

        /// <summary>
        /// Serves both as a stored grid point and as a returned result. Temperature is in Celsius
        /// and Percentage in percent. Pr is filled in only by the getters, never by the loader.
        /// </summary>
        public class MixtureDataPoint
        {
            private double pr;
            public double Pr
            {
                get { return pr; }
                set { pr = value; }
            }
            private double percentage;
            public double Percentage
            {
                get { return percentage; }
                set { percentage = value; }
            }
            private double temperature;
            public double Temperature
            {
                get { return temperature; }
                set { temperature = value; }
            }

            private double density;
            public double rho
            {
                get { return density; }
                set { density = value; }
            }
            private double vs;
            public double Viscosity
            {
                get { return vs; }
                set { vs = value; }
            }
            private double k;
            public double K
            {
                get { return k; }
                set { k = value; }
            }
            private double cp;
            public double Cp
            {
                get { return cp; }
                set { cp = value; }
            }
            /// <summary>
            /// Read from the table's IsValid column. Every grid point a getter uses must be valid
            /// or it throws. Points created by interpolation keep the default of false.
            /// </summary>
            private bool isValid;
            public bool IsValid
            {
                get { return isValid; }
                set { isValid = value; }
            }
        }

        /// <summary>
        /// A class encapsulating one fluid mixture setting and its data
        /// </summary>
        private class FluidInformation
        {
            /// <summary>
            /// Holds one row of tbl_FluidSettings: the percentage and temperature bounds, the grid
            /// steps and counts and, for table fluids, the grid itself.
            /// </summary>
            private string tableName;
            public string TableName
            {
                get { return tableName; }
                set { tableName = value; }
            }
            private double percentageMin;
            public double PercentageMin
            {
                get { return percentageMin; }
                set { percentageMin = value; }
            }
            private double percentageMax;
            public double PercentageMax
            {
                get { return percentageMax; }
                set { percentageMax = value; }
            }
            private double percentageStep;
            public double PercentageStep
            {
                get { return percentageStep; }
                set { percentageStep = value; }
            }
            private double temperatureMin;
            public double TemperatureMin
            {
                get { return temperatureMin; }
                set { temperatureMin = value; }
            }
            private double temperatureMax;
            public double TemperatureMax
            {
                get { return temperatureMax; }
                set { temperatureMax = value; }
            }
            private double temperatureStep;
            public double TemperatureStep
            {
                get { return temperatureStep; }
                set { temperatureStep = value; }
            }
            /// <summary>
            /// Grid points sorted by percentage, then temperature, so index = percentageIndex ×
            /// TemperatureNumberOfSteps + temperatureIndex. Null for fluids that use a formula.
            /// </summary>
            private MixtureDataPoint[] dataPoint;
            public MixtureDataPoint[] DataPoint
            {
                get { return dataPoint; }
                set { dataPoint = value; }
            }
            /// <summary>
            /// When true, the loader reads only the bounds: no grid is loaded and the step fields
            /// stay zero. The getters then call CalculateMixtureFromFormula.
            /// </summary>
            private bool usesFormulaInCode;
            public bool UsesFormulaInCode
            {
                get { return usesFormulaInCode; }
                set { usesFormulaInCode = value; }
            }
            /// <summary>
            /// Points per percentage row, (TemperatureMax − TemperatureMin) / TemperatureStep + 1.
            /// It is also the stride from one percentage row to the next in DataPoint.
            /// </summary>
            private int temperatureNumberOfSteps;
            public int TemperatureNumberOfSteps
            {
                get { return temperatureNumberOfSteps; }
                set { temperatureNumberOfSteps = value; }
            }
            /// <summary>
            /// Zero when PercentageStep is zero, which marks a fluid with a single percentage row.
            /// </summary>
            private int percentageNumberOfSteps;
            public int PercentageNumberOfSteps
            {
                get { return percentageNumberOfSteps; }
                set { percentageNumberOfSteps = value; }
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Calculates the freezing point of an antifreeze
        /// </summary>
        /// <param name="FluidID">The antifreeze ID</param>
        /// <param name="MixtureRatio">The mixture ratio of antifreeze in percent</param>
        /// <returns>The freezing temperature (negative = freezing)</returns>
        private double FreezingPoint(int FluidID, double MixtureRatio)
        {
            // Returns a freezing temperature in Celsius for the getters to compare against. A
            // ratio of zero or less gives 0 for every fluid. For fluid 1, a ratio of 30 gives
            // -0.0001·27000 − 0.0031·900 − 0.343·30 = -15.78. For fluid 2, a ratio of 30 gives
            // -5.4 + 2.52 − 10.608 = -13.488. Fluids 3 to 7 use a simple rule or a constant, and
            // any other ID gives -1.
            if (MixtureRatio <= 0) return 0;
            else if (FluidID == 1)
            {
                // Fluid 1 uses a cubic up to 58, a quadratic from 78, and a fixed -50 for ratios
                // strictly between.
                if (MixtureRatio <= 58) return -1 * Math.Pow(10, -4) * Math.Pow(MixtureRatio, 3.0) - 0.0031 * Math.Pow(MixtureRatio, 2.0) - 0.343 * MixtureRatio;
                else if (MixtureRatio >= 78) return 0.0056 * Math.Pow(MixtureRatio, 2.0) + 0.682 * MixtureRatio - 135.41;
                else return -50;
            }
            else if (FluidID == 2)
            {
                if (MixtureRatio > 0 && MixtureRatio <= 40) return -0.0002 * Math.Pow(MixtureRatio, 3.0) + 0.0028 * Math.Pow(MixtureRatio, 2.0) - 0.3536 * MixtureRatio;
                else if (MixtureRatio > 40 && MixtureRatio <= 60) return -0.0266 * Math.Pow(MixtureRatio, 2.0) + 1.1975 * MixtureRatio - 26.957;
                else return -51.1;
            }
            else if (FluidID == 3)
            {
                return MixtureRatio * -1;
            }
            else if (FluidID == 4)
            {
                // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
                // neighbour. So 18.6 matches case 19, but 18.5 becomes 18 and falls to the default
                // of -1.
                switch (Convert.ToInt32(MixtureRatio))
                {
                    case 19:
                        return -10;
                    case 24:
                        return -15;
                    case 29:
                        return -20;
                    case 34:
                        return -25;
                    case 37:
                        return -30;
                    case 40:
                        return -35;
                    case 43:
                        return -40;
                    case 45:
                        return -45;
                    case 47:
                        return -50;
                    case 50:
                        return -60;
                    default:
                        return -1;
                }
            }
            else if (FluidID == 5)
            {
                return -28;
            }
            else if (FluidID == 6)
            {
                return -55;
            }
            else if (FluidID == 7)
            {
                return -20;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Calculates the mixture properties from a formula
        /// </summary>
        /// <param name="ID">ID of the antifreeze</param>
        /// <param name="Temperature">The temperature to get the data at</param>
        /// <returns></returns>
        private MixtureDataPoint CalculateMixtureFromFormula(int ID, double Temperature)
        {
            // Only fluid 5 has a formula; for any other ID the returned point holds all zeros.
            // Temperature is in Celsius: at 20 this gives rho = -0.84 − 8.846 + 1042.9 = 1033.214,
            // Cp = 3600 and K = 0.4132. Viscosity decays exponentially with temperature and is
            // scaled by rho, and Pr is Cp·Viscosity/K.
            MixtureDataPoint d = new MixtureDataPoint();
            if (ID == 5)
            {
                d.rho = -0.0021 * Math.Pow(Temperature, 2.0) - 0.4423 * Temperature + 1042.9;
                d.Viscosity = 14.42 * Math.Pow(2.718, -0.068 * Temperature) / Math.Pow(10, 6) * d.rho;
                d.Cp = (0.004 * Temperature + 3.52) * 1000;
                d.K = 0.0007 * Temperature + 0.3992;
                d.Pr = d.Cp * (d.Viscosity / d.K);
            }
            return d;
        }

        /// <summary>
        /// Calculates the mixture properties from a formula
        /// </summary>
        /// <param name="ID">ID of the antifreeze</param>
        /// <param name="Temperature">The temperature to get the data at</param>
        /// <param name="variable">Select a specific variable to return</param>
        /// <returns></returns>
        private double CalculateMixtureFromFormula(int ID, double Temperature, Variable variable)
        {
            // Uses the same formulas as the overload above and computes all five values, returning
            // the selected one. An ID other than 5 returns -1.
            double val = -1;
            if (ID == 5)
            {
                double rho = -0.0021 * Math.Pow(Temperature, 2.0) - 0.4423 * Temperature + 1042.9;
                double VisK = 14.42 * Math.Pow(2.718, -0.068 * Temperature) / Math.Pow(10, 6) * rho;
                double Cp = (0.004 * Temperature + 3.52) * 1000;
                double K = 0.0007 * Temperature + 0.3992;
                double Pr = Cp * (VisK / K);

                switch (variable)
                {
                    case Variable.rho:
                        val = rho;
                        break;
                    case Variable.Vs:
                        val = VisK;
                        break;
                    case Variable.Cp:
                        val = Cp;
                        break;
                    case Variable.K:
                        val = K;
                        break;
                    case Variable.Pr:
                        val = Pr;
                        break;
                }
            }
            return val;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Loads all mixtures in the program
        /// </summary>
        public void LoadAllMixtures()
        {
            // Locks on a string literal, which the runtime interns, so every call in the process
            // takes the same lock. The null check inside the lock lets only the first caller build
            // the data; later calls return at once.
            lock ("LoadAllMixturesLock")
            {
                if (fluidInfo != null) return;
                DataSet ds = new DataSet();
                try
                {
                    // The whole resource is read into a string and parsed through a StringReader.
                    // Any failure here, including a missing resource, is replaced by one generic
                    // exception that does not carry the inner cause.
                    using (System.IO.Stream fileStream = Assembly.GetAssembly(this.GetType()).GetManifestResourceStream(EmbeddedDatabaseLocation))
                    {
                        using (System.IO.StreamReader streamReader = new System.IO.StreamReader(fileStream))
                        {
                            using (System.IO.StringReader stringReader = new System.IO.StringReader(streamReader.ReadToEnd()))
                            {
                                ds.ReadXml(stringReader);
                                stringReader.Close();
                            }
                            streamReader.Close();
                        }
                        fileStream.Close();
                    }
                }
                catch (Exception)
                {
                    throw new Exception("The fluid mixture database could not be loaded");
                }

                // The first pass over tbl_FluidSettings finds the highest FluidID so the array can
                // be indexed directly by ID. For example, a highest ID of 7 gives eight slots, and
                // unused IDs such as 0 stay null.
                int MaxRow = -1;
                for (int tableI = 0; tableI < ds.Tables.Count; tableI++)
                {
                    if (ds.Tables[tableI].TableName == "tbl_FluidSettings")
                    {

                        for (int i = 0; i < ds.Tables[tableI].Rows.Count; i++)
                        {
                            int tmp = Convert.ToInt32(ds.Tables[tableI].Rows[i]["FluidID"]);
                            if (tmp > MaxRow) MaxRow = tmp;
                        }

                    }
                }
                FluidInformation[] fi = new FluidInformation[MaxRow + 1];

                for (int tableI = 0; tableI < ds.Tables.Count; tableI++)
                {
                    if (ds.Tables[tableI].TableName == "tbl_FluidSettings")
                    {

                        for (int i = 0; i < ds.Tables[tableI].Rows.Count; i++)
                        {
                            // The ID is taken from the first column by position, while the first
                            // pass reads the FluidID column by name.
                            int ID = Convert.ToInt32(ds.Tables[tableI].Rows[i][0]);
                            fi[ID] = new FluidInformation();
                            fi[ID].UsesFormulaInCode = Convert.ToBoolean(ds.Tables[tableI].Rows[i]["UsesFormulaInCode"]);
                            fi[ID].TableName = Convert.ToString(ds.Tables[tableI].Rows[i]["TableName"]);
                            // Bounds are rounded to six places, matching the rounding of each
                            // point's Percentage and Temperature, so that values meant to be equal
                            // compare equal in the grid checks.
                            fi[ID].PercentageMax = Math.Round(Convert.ToDouble(ds.Tables[tableI].Rows[i]["PercEnd"]), 6);
                            fi[ID].PercentageMin = Math.Round(Convert.ToDouble(ds.Tables[tableI].Rows[i]["PercStart"]), 6);
                            fi[ID].TemperatureMax = Math.Round(Convert.ToDouble(ds.Tables[tableI].Rows[i]["TEnd"]), 6);
                            fi[ID].TemperatureMin = Math.Round(Convert.ToDouble(ds.Tables[tableI].Rows[i]["TStart"]), 6);
                            if (fi[ID].UsesFormulaInCode == false)
                            {
                                // Steps are rounded to whole numbers. With TStart -20, TEnd 100
                                // and TStep 5, this gives 120 / 5 + 1 = 25 temperature points per
                                // percentage row.
                                fi[ID].TemperatureStep = Math.Round(Convert.ToDouble(ds.Tables[tableI].Rows[i]["TStep"]));
                                fi[ID].TemperatureNumberOfSteps = Convert.ToInt32(Math.Round((fi[ID].TemperatureMax - fi[ID].TemperatureMin) / fi[ID].TemperatureStep + 1));

                                fi[ID].PercentageStep = Math.Round(Convert.ToDouble(ds.Tables[tableI].Rows[i]["PercStep"]));
                                // A PercStep of zero marks a fluid with one percentage row; the
                                // getters then index by temperature alone.
                                if (fi[ID].PercentageStep != 0) fi[ID].PercentageNumberOfSteps = Convert.ToInt32(Math.Round((fi[ID].PercentageMax - fi[ID].PercentageMin) / fi[ID].PercentageStep + 1));
                                else fi[ID].PercentageNumberOfSteps = 0;

                                // Must come after the step counts are set, because the loader
                                // checks each point's position against them.
                                fi[ID].DataPoint = LoadMixtureDataPoints(fi[ID], ds);
                            }
                        }
                    }
                }
                // Assigned only after every slot is built, so the null check at the top never sees
                // a partly filled array.
                fluidInfo = fi;
            }
        }

        /// <summary>
        /// Finds the table named in the settings row, sorts it by percentage and then temperature,
        /// and verifies that it forms a full grid with temperature varying fastest. Point i must
        /// sit at temperature TMin + TStep·(i mod N) and percentage PMin + PStep·(i div N), where N
        /// is TemperatureNumberOfSteps. With N = 25, point 27 must be at the third temperature of
        /// the second percentage row. Any mismatch throws, and if no table has the name the result
        /// is null.
        /// </summary>
        private MixtureDataPoint[] LoadMixtureDataPoints(FluidInformation fluidInformation, DataSet ds)
        {
            MixtureDataPoint[] val = null;
            for (int tableI = 0; tableI < ds.Tables.Count; tableI++)
            {
                if (ds.Tables[tableI].TableName == fluidInformation.TableName)
                {
                    DataRow[] sortedData = ds.Tables[tableI].Select("", "Percentage ASC, T ASC");
                    // Sized by the row count. A gap or duplicate point shifts every later index
                    // and fails the position check below.
                    val = new MixtureDataPoint[ds.Tables[tableI].Rows.Count];
                    for (int i = 0; i < sortedData.Length; i++)
                    {
                        val[i] = new MixtureDataPoint();
                        val[i].Percentage = Math.Round(Convert.ToDouble(sortedData[i]["Percentage"]), 6);
                        // Rounded to six places like the bounds, so the 1e-6 position check
                        // compares like with like.
                        val[i].Temperature = Math.Round(Convert.ToDouble(sortedData[i]["T"]), 6);
                        val[i].Cp = Convert.ToDouble(sortedData[i]["Cp"]);
                        val[i].rho = Convert.ToDouble(sortedData[i]["rho"]);
                        val[i].IsValid = Convert.ToBoolean(sortedData[i]["IsValid"]);
                        val[i].Viscosity = Convert.ToDouble(sortedData[i]["Vs"]);
                        val[i].K = Convert.ToDouble(sortedData[i]["K"]);

                        // With PercentageStep zero, the expected percentage is PercentageMin for
                        // every point.
                        double ExpectedTemp = fluidInformation.TemperatureMin + fluidInformation.TemperatureStep * (i % fluidInformation.TemperatureNumberOfSteps);
                        double ExpectedPerc = fluidInformation.PercentageMin + fluidInformation.PercentageStep * (i / fluidInformation.TemperatureNumberOfSteps);

                        bool testTemp = Math.Abs(val[i].Temperature - ExpectedTemp) < 0.000001;
                        bool testPerc = Math.Abs(val[i].Percentage - ExpectedPerc) < 0.000001;

                        if (!testTemp || !testPerc)
                        {
                            throw new Exception("The datapoint with T=" + val[i].Temperature.ToString() + "C and Mixture Ratio=" + val[i].Percentage.ToString() + "% is not set correctly in the database");
                        }
                    }
                }
            }
            return val;
        }

        /// <summary>
        /// Gets mixture data from the database
        /// </summary>
        /// <param name="ID">ID of the fluid mixture</param>
        /// <param name="MixtureRatio">The mixture ratio of the fluid mixture in percent</param>
        /// <param name="Temperature">The temperature at which to get the values in Kelvin</param>
        /// <param name="variable">The variable to return</param>
        public double GetMixtureDataSingleVariable(int ID,
                                                    double MixtureRatio,
                                                    double Temperature,
                                                    Variable variable)
        {
            // Callers pass Kelvin; from here on Temperature is in Celsius, the unit of the tables,
            // the formula and FreezingPoint. For the same reason, the Pr branch below adds 273.15
            // back each time it calls itself.
            Temperature -= 273.15;
            // Resets the cache when the fluid changes, because the cached factors belong to the
            // previous fluid's grid.
            if (PreviousID != ID) PreviousMixtureRatio = double.NaN;
            PreviousID = ID;
            
            // Loads lazily; because fluidInfo is static, the first call on any instance loads it
            // for all. An ID outside the array raises IndexOutOfRangeException before the null
            // check.
            if (fluidInfo == null) LoadAllMixtures();
            if (fluidInfo[ID] == null) throw new Exception("The given fluid ID is not a valid water mixture");
            if (fluidInfo[ID].UsesFormulaInCode)
            {
                // The formula path ignores MixtureRatio and performs no range or freezing checks.
                return CalculateMixtureFromFormula(ID, Temperature, variable);
            }
            else
            {
                // The tables hold no Pr: it is Cp·μ/k of the interpolated values, as in GetMixtureDataAllVariables.
                if (variable == Variable.Pr) return GetMixtureDataSingleVariable(ID, MixtureRatio, Temperature + 273.15, Variable.Cp) * (GetMixtureDataSingleVariable(ID, MixtureRatio, Temperature + 273.15, Variable.Vs) / GetMixtureDataSingleVariable(ID, MixtureRatio, Temperature + 273.15, Variable.K));
                // Index of the grid point at or below the request on both axes. It is the floor of
                // the percentage offset over PercentageStep times the row length, plus the floor
                // of the temperature offset over TemperatureStep. With PMin 10, PStep 10, TMin
                // -20, TStep 5 and 25 points per row, 25 at 12 gives 1·25 + floor(32/5) = 31, the
                // point at 20 and 10.
                int idx = -1;
                if (fluidInfo[ID].PercentageStep != 0) idx = Convert.ToInt32(Math.Floor((MixtureRatio - fluidInfo[ID].PercentageMin) / fluidInfo[ID].PercentageStep) *
                                                                                                                                fluidInfo[ID].TemperatureNumberOfSteps +
                                                                                                                                Math.Floor((Temperature - fluidInfo[ID].TemperatureMin) / fluidInfo[ID].TemperatureStep));
                else idx = Convert.ToInt32(Math.Floor((Temperature - fluidInfo[ID].TemperatureMin) / fluidInfo[ID].TemperatureStep));


                // d and dp1 are the lower and next temperature in the lower percentage row; e and
                // ep1 are the same temperatures one row up. In the example above these are 31, 32,
                // 56 and 57.
                int d = (int)idx;
                int dp1 = d + 1;

                // At the top ratio, e would lie past the table, and at the top temperature, dp1
                // would be the first point of the next row. The checks below therefore read them
                // only when the ratio or temperature is below its maximum.
                int e = (int)idx + fluidInfo[ID].TemperatureNumberOfSteps;
                int ep1 = e + 1;

                double freezingTemp;
                bool SameWithDatabasePercentage;
                double factorPerc = 0;

                // On a cache hit, the ratio already passed its range check on an earlier call, so
                // only the stored values are reused.
                if (PreviousMixtureRatio == MixtureRatio)
                {
                    freezingTemp = PreviousFreezingTemperature;
                    SameWithDatabasePercentage = PreviousSameWithDatabasePercentage;
                    factorPerc = PreviousFactorPerc;
                }

                else
                {
                    // Rounded to six places like the grid values.
                    freezingTemp = Math.Round(FreezingPoint(ID, MixtureRatio), 6);

                    bool ok1 = MixtureRatio >= fluidInfo[ID].PercentageMin;
                    if (!(MixtureRatio <= fluidInfo[ID].PercentageMax && ok1))
                    {
                        throw new Exception("The mixture ratio is outside the calculation range for the selected fluid mixture");
                    }

                    // Fraction of the way from row d's percentage to row e's; 25 between rows 20
                    // and 30 gives 0.5. At the maximum ratio, or with a single row, it is 0 and e
                    // is not read.
                    if (fluidInfo[ID].PercentageStep != 0 && MixtureRatio != fluidInfo[ID].PercentageMax) factorPerc = (MixtureRatio - fluidInfo[ID].DataPoint[d].Percentage) / (fluidInfo[ID].DataPoint[e].Percentage - fluidInfo[ID].DataPoint[d].Percentage);
                    else factorPerc = 0;
                    // Compares d's percentage, so with a single row this is true only when the
                    // ratio equals that row's percentage.
                    SameWithDatabasePercentage = Math.Abs(fluidInfo[ID].DataPoint[d].Percentage - MixtureRatio) < 0.000001;

                    PreviousMixtureRatio = MixtureRatio;
                    PreviousFreezingTemperature = freezingTemp;
                    PreviousFactorPerc = factorPerc;
                    PreviousSameWithDatabasePercentage = SameWithDatabasePercentage;
                }

                // Temperature bounds are inclusive and in Celsius.
                if (Temperature < fluidInfo[ID].TemperatureMin || Temperature > fluidInfo[ID].TemperatureMax) throw new Exception("The temperature is outside the calculation range for the selected fluid mixture");
                
                // Checked on every call, including cache hits, because the cached freezing point
                // depends only on the ratio while the temperature may change.
                if (Temperature < freezingTemp) throw new Exception("The temperature is below the freezing temperature for the selected fluid mixture");
                // Every neighbour inside the table must be valid. Points marked invalid (for example below
                // freezing) block interpolation even when the temperature is in range.
                if (fluidInfo[ID].PercentageStep != 0 && (!fluidInfo[ID].DataPoint[d].IsValid || (Temperature < fluidInfo[ID].TemperatureMax && !fluidInfo[ID].DataPoint[dp1].IsValid) || (MixtureRatio != fluidInfo[ID].PercentageMax && (!fluidInfo[ID].DataPoint[e].IsValid || (Temperature < fluidInfo[ID].TemperatureMax && !fluidInfo[ID].DataPoint[ep1].IsValid)))))
                {
                    throw new Exception("Fluid mixture data points cannot be found");
                }
                // Single-row fluids have no row above, so only d and dp1 are checked.
                if (fluidInfo[ID].PercentageStep == 0 && (!fluidInfo[ID].DataPoint[d].IsValid || (Temperature < fluidInfo[ID].TemperatureMax && !fluidInfo[ID].DataPoint[dp1].IsValid)))
                {
                    throw new Exception("Fluid mixture data points cannot be found");
                }

                // Start at -1 and are filled only for the neighbours the chosen case needs.
                double dataD = -1;
                double dataDP1 = -1;
                double dataE = -1;
                double dataEP1 = -1;
                // Fraction of the way from d's temperature to dp1's; 12 between 10 and 15 gives
                // 0.4. At the maximum temperature it is 0, so dp1 is not used.
                double factorTemp = Temperature < fluidInfo[ID].TemperatureMax ? (Temperature - fluidInfo[ID].DataPoint[d].Temperature) / (fluidInfo[ID].DataPoint[dp1].Temperature - fluidInfo[ID].DataPoint[d].Temperature) : 0;
                // True when the temperature lies on a stored grid temperature within 1e-6.
                bool SameWithDataBaseTemp = Math.Abs(fluidInfo[ID].DataPoint[d].Temperature - Temperature) < 0.000001;
                // dataD, the lower point on both axes, is needed by all four cases.
                switch (variable)
                {
                    case Variable.rho:
                        dataD = fluidInfo[ID].DataPoint[d].rho;
                        break;
                    case Variable.Vs:
                        dataD = fluidInfo[ID].DataPoint[d].Viscosity;
                        break;
                    case Variable.Cp:
                        dataD = fluidInfo[ID].DataPoint[d].Cp;
                        break;
                    case Variable.K:
                        dataD = fluidInfo[ID].DataPoint[d].K;
                        break;
                }

                // Four cases follow: bilinear interpolation when neither axis matches, linear
                // interpolation along one axis when the other matches, or the stored value when
                // both match. Pr is handled above.
                if (!SameWithDataBaseTemp && !SameWithDatabasePercentage)
                {
                    switch (variable)
                    {
                        case Variable.rho:
                            dataDP1 = fluidInfo[ID].DataPoint[dp1].rho;
                            dataE = fluidInfo[ID].DataPoint[e].rho;
                            dataEP1 = fluidInfo[ID].DataPoint[ep1].rho;
                            break;
                        case Variable.Vs:
                            dataDP1 = fluidInfo[ID].DataPoint[dp1].Viscosity;
                            dataE = fluidInfo[ID].DataPoint[e].Viscosity;
                            dataEP1 = fluidInfo[ID].DataPoint[ep1].Viscosity;
                            break;
                        case Variable.Cp:
                            dataDP1 = fluidInfo[ID].DataPoint[dp1].Cp;
                            dataE = fluidInfo[ID].DataPoint[e].Cp;
                            dataEP1 = fluidInfo[ID].DataPoint[ep1].Cp;
                            break;
                        case Variable.K:
                            dataDP1 = fluidInfo[ID].DataPoint[dp1].K;
                            dataE = fluidInfo[ID].DataPoint[e].K;
                            dataEP1 = fluidInfo[ID].DataPoint[ep1].K;
                            break;
                    }
                    
                    // The temperature factor goes first, so Interpolate4 blends within each
                    // percentage row by temperature and then across the rows by percentage.
                    return Interpolate4(factorTemp, factorPerc, dataD, dataDP1, dataE, dataEP1);
                }
                if (!SameWithDataBaseTemp)
                {
                    switch (variable)
                    {
                        case Variable.rho:
                            dataDP1 = fluidInfo[ID].DataPoint[dp1].rho;
                            break;
                        case Variable.Vs:
                            dataDP1 = fluidInfo[ID].DataPoint[dp1].Viscosity;
                            break;
                        case Variable.Cp:
                            dataDP1 = fluidInfo[ID].DataPoint[dp1].Cp;
                            break;
                        case Variable.K:
                            dataDP1 = fluidInfo[ID].DataPoint[dp1].K;
                            break;
                    }
                    // The percentage lies on a stored row, so only the temperature neighbour is
                    // read.
                    return Interpolate2(factorTemp, dataD, dataDP1);
                }
                if (!SameWithDatabasePercentage)
                {
                    switch (variable)
                    {
                        case Variable.rho:
                            dataE = fluidInfo[ID].DataPoint[e].rho;
                            break;
                        case Variable.Vs:
                            dataE = fluidInfo[ID].DataPoint[e].Viscosity;
                            break;
                        case Variable.Cp:
                            dataE = fluidInfo[ID].DataPoint[e].Cp;
                            break;
                        case Variable.K:
                            dataE = fluidInfo[ID].DataPoint[e].K;
                            break;
                    }
                    // The temperature lies on a grid temperature, so only the neighbour one row up
                    // is used.
                    return Interpolate2(factorPerc, dataD, dataE);
                }
                // Both axes match, so the stored value is returned unchanged.
                return dataD;
            }
        }

        /// <summary>
        /// Gets mixture data from the database
        /// </summary>
        /// <param name="ID">ID of the fluid mixture</param>
        /// <param name="MixtureRatio">The mixture ratio of the fluid mixture in percent</param>
        /// <param name="Temperature">The temperature at which to get the values in Kelvin</param>
        public MixtureDataPoint GetMixtureDataAllVariables(int ID,
                                                    double MixtureRatio,
                                                    double Temperature)
        {
            // Mirrors the single-variable getter: it converts Kelvin to Celsius and uses the same
            // cache, index layout, and range and freezing checks. It then interpolates every
            // property at once and sets Temperature, Percentage and Pr on the result.
            Temperature -= 273.15;
            if (PreviousID != ID) PreviousMixtureRatio = double.NaN;
            PreviousID = ID;

            if (fluidInfo == null) LoadAllMixtures();
            if (fluidInfo[ID] == null) throw new Exception("The given fluid ID is not a valid water mixture");
            if (fluidInfo[ID].UsesFormulaInCode)
            {
                // Formula fluids return at once, with no range or freezing checks and with
                // MixtureRatio ignored.
                return CalculateMixtureFromFormula(ID, Temperature);
            }
            else
            {
                bool ok1 = MixtureRatio >= fluidInfo[ID].PercentageMin;
                bool ok2 = MixtureRatio <= fluidInfo[ID].PercentageMax;
                bool ok3 = Temperature >= fluidInfo[ID].TemperatureMin;
                bool ok4 = Temperature <= fluidInfo[ID].TemperatureMax;
                int idx = -1;
                // A single-row fluid is recognised here by PercentageNumberOfSteps being zero,
                // which the loader sets exactly when PercentageStep is zero.
                if (fluidInfo[ID].PercentageNumberOfSteps == 0) idx = Convert.ToInt32(Math.Floor((Temperature - fluidInfo[ID].TemperatureMin) / fluidInfo[ID].TemperatureStep));
                else idx = Convert.ToInt32(Math.Floor((MixtureRatio - fluidInfo[ID].PercentageMin) / fluidInfo[ID].PercentageStep) *
                                                                                                                                fluidInfo[ID].TemperatureNumberOfSteps +
                                                                                                                                Math.Floor((Temperature - fluidInfo[ID].TemperatureMin) / fluidInfo[ID].TemperatureStep));


                int d = (int)idx;
                int dp1 = d + 1;

                int e = (int)idx + fluidInfo[ID].TemperatureNumberOfSteps;
                int ep1 = e + 1;

                double freezingTemp;
                bool SameWithDatabasePercentage;
                double factorPerc = 0;

                if (PreviousMixtureRatio == MixtureRatio)
                {
                    freezingTemp = PreviousFreezingTemperature;
                    SameWithDatabasePercentage = PreviousSameWithDatabasePercentage;
                    factorPerc = PreviousFactorPerc;
                }

                else
                {
                    freezingTemp = Math.Round(FreezingPoint(ID, MixtureRatio), 6);
                    
                    if (!(ok2 && ok1))
                    {
                        throw new Exception("The mixture ratio is outside the calculation range for the selected fluid mixture");
                    }

                    // At the maximum ratio factorPerc stays 0, so row e is not needed.
                    if (MixtureRatio != fluidInfo[ID].PercentageMax) factorPerc = (MixtureRatio - fluidInfo[ID].DataPoint[d].Percentage) / (fluidInfo[ID].DataPoint[e].Percentage - fluidInfo[ID].DataPoint[d].Percentage);

                    SameWithDatabasePercentage = Math.Abs(fluidInfo[ID].DataPoint[d].Percentage - MixtureRatio) < 0.000001;

                    PreviousMixtureRatio = MixtureRatio;
                    PreviousFreezingTemperature = freezingTemp;
                    PreviousFactorPerc = factorPerc;
                    PreviousSameWithDatabasePercentage = SameWithDatabasePercentage;
                }

                if (Temperature < fluidInfo[ID].TemperatureMin || Temperature > fluidInfo[ID].TemperatureMax) throw new Exception("The temperature is outside the calculation range for the selected fluid mixture");

                if (Temperature < freezingTemp) throw new Exception("The temperature is below the freezing temperature for the selected fluid mixture");
                
                bool SameWithDataBaseTemp = Math.Abs(fluidInfo[ID].DataPoint[d].Temperature - Temperature) < 0.000001;

                FluidMixtures.MixtureDataPoint ret = null;

                double factorTemp = 0; 


                // At the maximum temperature factorTemp stays 0 and dp1 is not read here.
                if (Temperature < fluidInfo[ID].TemperatureMax) factorTemp = (Temperature - fluidInfo[ID].DataPoint[d].Temperature) / (fluidInfo[ID].DataPoint[dp1].Temperature - fluidInfo[ID].DataPoint[d].Temperature);
                // Each branch checks the validity of only the points it uses before combining
                // them.
                if (!SameWithDataBaseTemp && !SameWithDatabasePercentage)
                {
                    if (!fluidInfo[ID].DataPoint[d].IsValid || !fluidInfo[ID].DataPoint[dp1].IsValid || !fluidInfo[ID].DataPoint[e].IsValid || !fluidInfo[ID].DataPoint[ep1].IsValid)
                    {
                        throw new Exception("Fluid mixture data points cannot be found");
                    }
                    // For rho with d = 1000, dp1 = 990, e = 1020, ep1 = 1010, factorTemp 0.4 and
                    // factorPerc 0.5, the two rows give 996 and 1016, and the result is 1006.
                    ret = Interpolate4(factorTemp, factorPerc, fluidInfo[ID].DataPoint[d], fluidInfo[ID].DataPoint[dp1], fluidInfo[ID].DataPoint[e], fluidInfo[ID].DataPoint[ep1]);
                }
                else if (!SameWithDataBaseTemp)
                {
                    // The percentage lies on a stored row, so only d and dp1 are checked and
                    // blended.
                    if (SameWithDatabasePercentage && (!fluidInfo[ID].DataPoint[d].IsValid || !fluidInfo[ID].DataPoint[dp1].IsValid))
                    {
                        throw new Exception("Fluid mixture data points cannot be found");
                    }

                    ret = Interpolate2(factorTemp, fluidInfo[ID].DataPoint[d], fluidInfo[ID].DataPoint[dp1]);
                }
                else if (!SameWithDatabasePercentage)
                {
                    // The temperature lies on a grid temperature, so d and the point one row up
                    // are checked and blended.
                    if (SameWithDataBaseTemp && (!fluidInfo[ID].DataPoint[d].IsValid || !fluidInfo[ID].DataPoint[e].IsValid))
                    {
                        throw new Exception("Fluid mixture data points cannot be found");
                    }

                    ret = Interpolate2(factorPerc, fluidInfo[ID].DataPoint[d], fluidInfo[ID].DataPoint[e]);
                }
                else
                {
                    if (!fluidInfo[ID].DataPoint[d].IsValid)
                    {
                        throw new Exception("Fluid mixture data points cannot be found");
                    }
                    ret = fluidInfo[ID].DataPoint[d];
                }
                // The result carries the requested coordinates rather than a grid point's, and Pr
                // comes from the blended Cp, Viscosity and K instead of being blended itself.
                ret.Temperature = Temperature;
                ret.Percentage = MixtureRatio;
                ret.Pr = ret.Cp * (ret.Viscosity / ret.K);
                return ret;
            }
        }
        #endregion

        #region Private interpolation methods
        /// <summary>
        /// Blends each stored property by factor, where 0 gives dataLow and 1 gives dataHigh.
        /// Temperature, Percentage and Pr are left for the caller, and IsValid stays false.
        /// </summary>
        private MixtureDataPoint Interpolate2(double factor, MixtureDataPoint dataLow, MixtureDataPoint dataHigh)
        {
            MixtureDataPoint ret = new MixtureDataPoint();
            ret.Cp = dataLow.Cp + (dataHigh.Cp - dataLow.Cp) * factor;
            ret.K = dataLow.K + (dataHigh.K - dataLow.K) * factor;
            ret.rho = dataLow.rho + (dataHigh.rho - dataLow.rho) * factor;
            ret.Viscosity = dataLow.Viscosity + (dataHigh.Viscosity - dataLow.Viscosity) * factor;
            return ret;
        }
        /// <summary>
        /// Applies the scalar bilinear blend to each of Cp, K, rho and Viscosity. The first factor
        /// works between each pair of points sharing a percentage, and the second works between the
        /// two pairs.
        /// </summary>
        private MixtureDataPoint Interpolate4(double factorT, double factorPerc,
            MixtureDataPoint PercLow_TLow, MixtureDataPoint PercLow_THigh,
            MixtureDataPoint PercHigh_TLow, MixtureDataPoint PercHigh_THigh)
        {
            MixtureDataPoint ret = new MixtureDataPoint();
            ret.Cp = Interpolate4(factorT, factorPerc, PercLow_TLow.Cp, PercLow_THigh.Cp, PercHigh_TLow.Cp, PercHigh_THigh.Cp);
            ret.K = Interpolate4(factorT, factorPerc, PercLow_TLow.K, PercLow_THigh.K, PercHigh_TLow.K, PercHigh_THigh.K);
            ret.rho = Interpolate4(factorT, factorPerc, PercLow_TLow.rho, PercLow_THigh.rho, PercHigh_TLow.rho, PercHigh_THigh.rho);
            ret.Viscosity = Interpolate4(factorT, factorPerc, PercLow_TLow.Viscosity, PercLow_THigh.Viscosity, PercHigh_TLow.Viscosity, PercHigh_THigh.Viscosity);
            return ret;
        }
        /// <summary>
        /// Linear blend: 1000 and 990 with factor 0.4 give 996. Factors outside 0 to 1 extrapolate.
        /// </summary>
        private double Interpolate2(double factor, double dataLow, double dataHigh)
        {
            return dataLow + (dataHigh - dataLow) * factor;
        }
        /// <summary>
        /// temp2 blends the first two values and temp1 the last two, both by factorFirst; the
        /// result then moves from temp2 toward temp1 by factorSecond. Because the blend is
        /// bilinear, swapping which axis is blended first gives the same value.
        /// </summary>
        private double Interpolate4(double factorFirst, double factorSecond,
            double FirstLow_SecondLow, double FirstLow_SecondHigh, double FirstHigh_SecondLow, double FirstHigh_SecondHigh)
        {
            double temp1 = factorFirst * (FirstHigh_SecondHigh - FirstHigh_SecondLow) + FirstHigh_SecondLow;
            double temp2 = factorFirst * (FirstLow_SecondHigh - FirstLow_SecondLow) + FirstLow_SecondLow;

            return factorSecond * (temp1 - temp2) + temp2;
        }
        #endregion

    }
}
