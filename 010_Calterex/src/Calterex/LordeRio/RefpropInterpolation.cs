/*
 * Looks up fluid properties by linear interpolation in tables read from XML resources embedded in
 * the assembly. The first lookup for a fluid ID calls LoadRefrigerant, which reads a general
 * information table and the fluid's own data set. From these it builds four saturation tables
 * (bubble and dew point, each keyed by pressure and by temperature), a pressure-temperature grid
 * and critical-point limits, and keeps them in a static array that every instance shares.
 * Saturation lookups blend two neighbouring rows. Pressure-temperature lookups blend four grid
 * corners; when the corners differ in phase, they classify the state against the bubble and dew
 * points at that pressure and move grid values toward the saturated ones. Each lookup has an
 * overload that returns a Result and one that returns a single Variable, and conditions out of
 * range, in holes or in two phases end in an Exception.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Globalization;

namespace Calterex.LordeRio
{
    /// <summary>
    /// All table data lives in the static refrigerants array, so every instance sees the same
    /// loaded fluids. The instance methods keep no state of their own and differ only in which
    /// entry point is called.
    /// </summary>
    internal class RefpropInterpolation
    {
        /// <summary>
        /// A container for all information about a refrigerant
        /// </summary>
        private class Refrigerant
        {
            /// <summary>
            /// The name of the refrigerant (e.g. AIR, R134A, ...)
            /// </summary>
            public RefpropInterpolation.Fluid name;
            /// <summary>
            /// The list that contains all temperature and pressure data, the list in first instance has a number of pressure
            /// steps, and contains a number of temperature steps. The first step starts with the lowest temperature and pressure
            /// the last step consist of the highest pressure and temperature values.
            /// The pressure step size and number of pressure steps can be found in tp.rangeInfoPressure and the temperature step info
            /// is in tp.rangeInfoTemperature
            /// </summary>
            public TemperaturePressureData tp = new TemperaturePressureData();
            /// <summary>
            /// The list of information about the dewpoints of a refrigerant, for a certain number of pressures the associated temperature, density
            /// viscosity, specific heat, thermal conductivity and enthalpy are given
            /// </summary>
            public BubblePointOrDewPointData dewPointP = new BubblePointOrDewPointData();
            /// <summary>
            /// The list of information about the dewpoints of a refrigerant, for a certain number of temperatures the associated pressure, density
            /// viscosity, specific heat, thermal conductivity and enthalpy are given
            /// </summary>
            public BubblePointOrDewPointData dewPointT = new BubblePointOrDewPointData();
            /// <summary>
            /// The list of information about the bubblepoints of a refrigerant, for a certain number of pressures the associated temperature, density
            /// viscosity, specific heat, thermal conductivity and enthalpy are given
            /// </summary>
            public BubblePointOrDewPointData bubblePointP = new BubblePointOrDewPointData();
            /// <summary>
            /// The list of information about the bubblepoints of a refrigerant, for a certain number of temperatures the associated pressure, density
            /// viscosity, specific heat, thermal conductivity and enthalpy are given
            /// </summary>
            public BubblePointOrDewPointData bubblePointT = new BubblePointOrDewPointData();
            /// <summary>
            /// LoadRefrigerant always replaces this null with the object from GetCriticalPointData,
            /// so the critical-point checks in the mixed-phase paths read it without a null test.
            /// </summary>
            public CriticalPointData criticalPoint = null;
        }
        /// <summary>
        /// An enumaration of all refrigerants for which fluid properties can be determined
        /// </summary>
        public enum Fluid
        {
            /// <summary>
            /// Each value is both the slot index in the refrigerants array and, through ToString,
            /// the name searched in the general table and the name of the fluid's XML resource.
            /// Renaming a member therefore changes which data is loaded. The values are not
            /// contiguous, and Water is 0.
            /// </summary>
            Air = 1, Water = 0, 
            CO2 = 6, Ammonia = 7 , Propane= 8 , Propylene = 9,
            R124 = 16, R125 = 17, R134A = 19, R22 = 20, R227EA = 21, R23 = 22, R245fa = 60, R401A = 23, R402A = 25, R404A = 28, R407A = 29, R407C = 30 , R408A = 31, R409A = 32, R410A = 34, R417A = 41,
            R422A = 44, R422D = 47, R502 = 53, R507A = 56, R508B = 58, Butane = 64, R407F = 65, R32 = 66, R454A = 1074, R454C = 1075
        }

        /// <summary>
        /// An enumaration of types of fluid properties
        /// </summary>
        private enum PhaseType
        {
            /// <summary>
            /// BubblePoint is 1 and DewPoint is 2. The pressure-temperature lookups cast these to
            /// int and pass them as the phase argument of PressureTemperaturePhase, where 1 selects
            /// the bubble-point tables and any other number selects the dew-point tables.
            /// </summary>
            Unknown = 0, BubblePoint, DewPoint
        }
        /// <summary>
        /// An enumaration of types of input types to the calculations
        /// </summary>
        private enum InputType
        {
            /// <summary>
            /// Decides which key column a saturation table is sorted and checked on, and which
            /// columns of the general table give its range.
            /// </summary>
            Unknown, Temperature, Pressure
        }

        /// <summary>
        /// Values are read as integers from the f column of each grid row and cast to this enum, so
        /// the numbering must match the stored codes. unknown (0) marks grid points with no phase
        /// classification.
        /// </summary>
        public enum Phase
        {
            unknown = 0,
            BubblePoint,
            DewPoint,
            TwoPhase,
            Liquid,
            Vapor,
            Gas
        }

        /// <summary>
        /// An enumaration of the fluid properties that can be requested
        /// </summary>
        public enum Variable
        {
            /// <summary>
            /// The single-value overloads switch on this. The saturation lookups accept every
            /// member, while the pressure-temperature lookups accept only rho, mu, Cp, k and H.
            /// </summary>
            T = 0,
            P,
            rho,
            mu,
            Cp,
            k,
            H,
            SurfaceTension
        }

        /// <summary>
        /// The fluid properties at a certain pressure or temperature
        /// </summary>
        public class Result
        {
            /// <summary>
            /// Which fields get filled depends on the method. Saturation lookups set the opposite
            /// key (P for a temperature input, T for a pressure input) and leave the input key at
            /// 0. Pressure-temperature lookups leave both T and P at 0 and set phase.
            /// </summary>
            public double T;
            public double P;
            public double rho;
            public double mu;
            public double Cp;
            public double k;
            public double H;
            public double SurfaceTension;
            /// <summary>
            /// Always Cp * mu / k. It is computed from the interpolated values, or copied from the
            /// stored point when a saturation lookup lands exactly on a table entry.
            /// </summary>
            public double Pr;
            /// <summary>
            /// Only pressure-temperature lookups assign this; saturation results keep the default
            /// unknown.
            /// </summary>
            public Phase phase;
        }

        /// <summary>
        /// Holder for the constants returned by GetFluidInfo. Each constructor argument lands in
        /// the backing field read by the property of the same name, and all four stay writable
        /// after construction.
        /// </summary>
        public class MolarMassAndCriticalPoint
        {
            private double cp, cpt, cpd, mm;
            /// <summary>
            /// Argument order is temperature, pressure, density, molar mass, and every case in
            /// GetFluidInfo follows it.
            /// </summary>
            public MolarMassAndCriticalPoint(double CriticalPointTemperature, double CriticalPointPressure, double CriticalPointDensity, double MolarMass)
            {
                cpd = CriticalPointDensity;
                cp = CriticalPointPressure;
                cpt = CriticalPointTemperature;
                mm = MolarMass;
            }
            public double CriticalPointTemperature { get { return cpt; } set { cpt = value; } }
            public double CriticalPointPressure { get { return cp; } set { cp = value; } }
            public double CriticalPointDensity { get { return cpd; } set { cpd = value; } }
            public double MolarMass { get { return mm; } set { mm = value; } }
        }




        /// <summary>
        /// Strings with information about the fluid properties
        /// </summary>
        private const string TableInformationXMLFileName = "TableInfo.xml";
        /// <summary>
        /// Indices of pressure and temperature
        /// </summary>
        private const int LiquidPhasePressureTableID = 0;
        /// <summary>
        /// These indices give the order of the four saturation tables inside each fluid's data set:
        /// bubble point by pressure, dew point by pressure, bubble point by temperature, dew point
        /// by temperature. GetDataPointsBubblePointDewPoint reads the tables in the same order.
        /// </summary>
        private const int VaporPhasePressureTableID = 1;
        private const int LiquidPhaseTemperatureTableID = 2;
        private const int VaporPhaseTemperatureTableID = 3;
        private const int FirstTemperaturePressureTableID = 4;

        /// <summary>
        /// The directory of the refrigerant tables and general refrigerant information
        /// </summary>
        private static string DataFolderLocation = Assembly.GetAssembly(typeof(RefpropInterpolation)).GetName().Name + ".RefpropTables.";
        /// <summary>
        /// Array with data from all refrigerants, not all slots will contain data because not all
        /// refrigerants are/will be required in the calculations
        /// </summary>
        private static Refrigerant[] refrigerants = null;

        /// <summary>
        /// Constructor, the arrays will be initialized if required
        /// </summary>
        static RefpropInterpolation()
        {
            // The array is sized once, from the enum alone and before any fluid is loaded.
            // LoadRefrigerant fills the slots later, on demand.
            if (refrigerants == null)
            {
                int maxSO = -1;
                Fluid[] fluids = (Fluid[])Enum.GetValues(typeof(Fluid));
                // Finds the largest enum value so every Fluid member can serve directly as an
                // index. The largest is R454C = 1075, so the array gets 1076 slots, and most of
                // them stay null.
                foreach (int i in fluids)
                    if (maxSO < i)
                        maxSO = i;
                refrigerants = new Refrigerant[maxSO + 1];
            }

        }

        /// <summary>
        /// Loads a specific fluid and its properties
        /// </summary>
        /// <param name="fluidID">Fluid identifier</param>
        private void LoadRefrigerant(int fluidID)
        {
            // Serializes loading so that two threads asking for the same unloaded fluid do not
            // both parse the resources. Callers test the slot for null before calling, and the
            // test is repeated here under the lock.
            lock ("LoadRefrigerant")
            {
                if (refrigerants[fluidID] != null) return;
                // An int that is not a defined Fluid value turns into its digits here, finds no
                // matching row and ends in the exception below. An ID beyond the array bounds
                // fails earlier, at the callers' array access.
                string fluidName = ((Fluid)fluidID).ToString();
                DataTable dtGeneralFluidData = GetFluidGeneralDataTable();
                // Exactly one row must carry this name; both zero rows and duplicate rows throw.
                DataRow[] drFluidInformation = dtGeneralFluidData.Select("FldName='" + fluidName + "'");
                if (drFluidInformation.Length != 1)
                    throw new Exception("The required fluid data could not be found");
                // Read only after the name has been checked against the general table, from the
                // resource named after the enum member.
                DataSet dsFluidData = GetFluidDataSet(fluidName);
                Refrigerant rf = new Refrigerant();
                rf.name = (Fluid)fluidID;
                // The four saturation tables share the data set and the information row, and each
                // call reads a different table and different range columns. Any inconsistency
                // throws and abandons the whole load.
                rf.bubblePointP = GetDataPointsBubblePointDewPoint(PhaseType.BubblePoint, InputType.Pressure, dsFluidData, drFluidInformation[0]);
                rf.bubblePointT = GetDataPointsBubblePointDewPoint(PhaseType.BubblePoint, InputType.Temperature, dsFluidData, drFluidInformation[0]);
                rf.dewPointP = GetDataPointsBubblePointDewPoint(PhaseType.DewPoint, InputType.Pressure, dsFluidData, drFluidInformation[0]);
                rf.dewPointT = GetDataPointsBubblePointDewPoint(PhaseType.DewPoint, InputType.Temperature, dsFluidData, drFluidInformation[0]);
                // Builds the sparse pressure-temperature grid used by both TemperaturePressure
                // overloads.
                rf.tp = GetDataPointsTemperaturePressure(dsFluidData, drFluidInformation[0]);
                rf.criticalPoint = GetCriticalPointData(drFluidInformation[0]);
                // Stored only after every part is built, so an exception in any step leaves the
                // slot null and the next call tries the full load again.
                refrigerants[fluidID] = rf;
            }
        }

        /// <summary>
        /// This function gets the GetFluidGeneralDataTable
        /// </summary>
        /// <returns></returns>
        private DataTable GetFluidGeneralDataTable()
        {
            // The shared information table is parsed again on every fluid load rather than kept.
            DataSet ds = new DataSet();
            try
            {
                // The resource name is the assembly name, then RefpropTables, then the file name.
                // If the resource is absent, the stream is null and the StreamReader constructor
                // throws, which the catch below turns into the general error.
                using (Stream xmlResourceInformation = Assembly.GetAssembly(typeof(RefpropInterpolation)).GetManifestResourceStream(DataFolderLocation + TableInformationXMLFileName))
                using (StreamReader xmlSRTableInformation = new StreamReader(xmlResourceInformation))
                using (StringReader xmlStrReader = new StringReader(xmlSRTableInformation.ReadToEnd()))
                {
                    // ReadXml infers the tables from the XML. The first table is taken as the
                    // per-fluid information table that holds the range and critical-point columns.
                    ds.ReadXml(xmlStrReader);
                    xmlStrReader.Close();
                    xmlSRTableInformation.Close();
                    xmlResourceInformation.Close();
                }
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                // Every failure during reading or parsing, including a missing resource, surfaces
                // as this one message.
                throw new Exception("The fluid information general database could not be loaded");
            }
        }

        /// <summary>
        /// This function gets the DataSet of a Fluid
        /// </summary>
        /// <param name="fluidName"></param>
        /// <returns></returns>
        private DataSet GetFluidDataSet(string fluidName)
        {
            DataSet ds = new DataSet();
            try
            {
                // Same resource layout as the information table, with the fluid name as the file
                // name. The whole data set is returned because the saturation tables are taken by
                // position and the grid tables by name.
                using (Stream xmlResourceInformation = Assembly.GetAssembly(typeof(RefpropInterpolation)).GetManifestResourceStream(DataFolderLocation + fluidName + ".xml"))
                using (StreamReader xmlSRTableInformation = new StreamReader(xmlResourceInformation))
                using (StringReader xmlStrReader = new StringReader(xmlSRTableInformation.ReadToEnd()))
                {
                    ds.ReadXml(xmlStrReader);
                    xmlStrReader.Close();
                    xmlSRTableInformation.Close();
                    xmlResourceInformation.Close();
                }
                return ds;
            }
            catch (Exception ex)
            {
                // The message names the fluid so the resource that failed can be identified.
                throw new Exception("The fluid database for " + fluidName + " could not be loaded");
            }
        }

        /// <summary>
        /// This class contains data about temperature and pressure
        /// </summary>
        private class TemperaturePressureData
        {
            /// <summary>
            /// The grid is indexed data[pressure step][temperature step]. These two ranges turn a
            /// requested pressure and temperature into those indices.
            /// </summary>
            public RangeInformation rangeInfoPressure = new RangeInformation();
            public RangeInformation rangeInfoTemperature = new RangeInformation();
            /// <summary>
            /// Each inner array always has the full temperature step count, but slots with no
            /// stored row remain null, so the grid can have holes.
            /// </summary>
            public PointTemperaturePressureData[][] data = null;
        }

        /// <summary>
        /// This function gets the information about temperature and pressure
        /// </summary>
        /// <param name="dsFluidData"></param>
        /// <param name="drFluidInformation"></param>
        /// <returns></returns>
        private TemperaturePressureData GetDataPointsTemperaturePressure(DataSet dsFluidData, DataRow drFluidInformation)
        {
            TemperaturePressureData data = new TemperaturePressureData();

            /* Get P-T range from database */
            data.rangeInfoPressure.min = Math.Round(Convert.ToDouble(drFluidInformation["TP_Pmin"]), 5);
            data.rangeInfoPressure.max = Math.Round(Convert.ToDouble(drFluidInformation["TP_Pmax"]), 5);
            data.rangeInfoPressure.stepSize = Math.Round(Convert.ToDouble(drFluidInformation["TP_Pst"]), 5);
            // The count includes both end points: for min 0, max 100 and step 2.5 it is 40 + 1 =
            // 41. A zero step makes the quotient infinite or NaN, and Convert.ToInt32 then throws.
            data.rangeInfoPressure.stepCount = Convert.ToInt32(Math.Round((data.rangeInfoPressure.max - data.rangeInfoPressure.min) / data.rangeInfoPressure.stepSize) + 1);
            // Fires only when max lies far enough below min to make the rounded count negative.
            if (data.rangeInfoPressure.stepCount < 0)
                throw new Exception("The number of steps calculated the given fluid cannot be smaller than 0");

            data.rangeInfoTemperature.min = Math.Round(Convert.ToDouble(drFluidInformation["TP_Tmin"]), 5);
            data.rangeInfoTemperature.max = Math.Round(Convert.ToDouble(drFluidInformation["TP_Tmax"]), 5);
            data.rangeInfoTemperature.stepSize = Math.Round(Convert.ToDouble(drFluidInformation["TP_Tst"]), 5);
            data.rangeInfoTemperature.stepCount = Convert.ToInt32(Math.Round((data.rangeInfoTemperature.max - data.rangeInfoTemperature.min) / data.rangeInfoTemperature.stepSize) + 1);
            if (data.rangeInfoTemperature.stepCount < 0)
                throw new Exception("The number of steps calculated the given fluid cannot be smaller than 0");
            /* Next retrieve the data */
            data.data = new PointTemperaturePressureData[data.rangeInfoPressure.stepCount][];
            for (int i = 0; i < data.rangeInfoPressure.stepCount; i++)
            {
                // Each pressure level has its own table, named P followed by the pressure divided
                // by 1000 and rounded. With min 200000 and step 100000, step i = 2 gives 400000 /
                // 1000 = 400 and the table P400.
                DataTable dt = dsFluidData.Tables["P" + Math.Round((data.rangeInfoPressure.min + data.rangeInfoPressure.stepSize * i) / 1000)];
                // Each row is placed from its own temperature, so the sort only fixes the order in
                // which rows are checked.
                DataRow[] drs = dt.Select("", "T ASC");
                // A level may have fewer rows than temperature steps, which leaves null gaps, but
                // never more.
                if (drs.Length > data.rangeInfoTemperature.stepCount)
                    throw new Exception("Data inconsistant for the given refrigerant in the database");
                data.data[i] = new PointTemperaturePressureData[data.rangeInfoTemperature.stepCount];
                for (int j = 0; j < drs.Length; j++)
                {
                    PointTemperaturePressureData ttp = GetDataPointTemperaturePressureFromDataRow(drs[j]);
                    // The pressure comes from the grid position, not from the row, because
                    // GetDataPointTemperaturePressureFromDataRow does not set P.
                    ttp.P = Math.Round(data.rangeInfoPressure.min + data.rangeInfoPressure.stepSize * i, 10);
                    // Gives the slot of the row's temperature: with Tmin -40 and step 5, T = -25
                    // gives 3. A fractional part above 1e-6 means the temperature is off the grid,
                    // and the load fails.
                    double relTemp = (ttp.T - data.rangeInfoTemperature.min) / data.rangeInfoTemperature.stepSize;
                    if ((relTemp % 1) > 0.000001)
                        throw new Exception("Data inconsistant for the given refrigerant in the database");
                    int k = Convert.ToInt32(Math.Round(relTemp));
                    try
                    {
                        // A temperature below Tmin or above Tmax gives an index outside the row
                        // array, and that exception is reported as inconsistent data.
                        data.data[i][k] = ttp;
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Data inconsistant for the given refrigerant in the database");
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// This class contains all fluid properties at a certain temperature and pressure
        /// </summary>
        private class PointTemperaturePressureData
        {
            public double T;
            public double P;
            public double rho;
            public double mu;
            public double k;
            public double Cp;
            public double H;
            /// <summary>
            /// Read from the f column. The pressure-temperature lookups compare these codes among
            /// the four cells around a query to choose between plain and mixed-phase interpolation.
            /// </summary>
            public Phase phase;
        }

        /// <summary>
        /// This function gets the information from a certain data row about the temperature and pressure
        /// with a certain enthalpy
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private PointTemperaturePressureData GetDataPointTemperaturePressureFromDataRow(DataRow dr)
        {
            PointTemperaturePressureData po = new PointTemperaturePressureData();

            // Values are parsed with the invariant culture and rounded to 12 decimals. mu, Cp and
            // H are rescaled from the stored numbers by 1/1000000, 1000 and 1000.
            po.T = Math.Round(Convert.ToDouble(dr["T"], CultureInfo.InvariantCulture), 12);
            po.rho = Math.Round(Convert.ToDouble(dr["r"], CultureInfo.InvariantCulture), 12);
            po.mu = Math.Round(Convert.ToDouble(dr["u"], CultureInfo.InvariantCulture) / 1000000, 12);
            po.Cp = Math.Round(Convert.ToDouble(dr["C"], CultureInfo.InvariantCulture) * 1000, 12);
            po.k = Math.Round(Convert.ToDouble(dr["k"], CultureInfo.InvariantCulture), 12);
            po.H = Math.Round(Convert.ToDouble(dr["H"], CultureInfo.InvariantCulture) * 1000, 12);
            // The f column holds the integer phase code, cast straight to Phase; 0 is unknown.
            po.phase = (Phase)Convert.ToInt32(dr["f"]);

            return po;
        }

        /// <summary>
        /// This class contains information about either the bubblepoints or dewpoints 
        /// </summary>
        private class BubblePointOrDewPointData
        {
            /// <summary>
            /// GetDataPointsBubblePointDewPoint sets this from its arguments, so it is Unknown only
            /// on an object that was never filled.
            /// </summary>
            public PhaseType dataType = PhaseType.Unknown;
            public InputType dataInputType;
            public RangeInformation rangeInfo = new RangeInformation();
            /// <summary>
            /// Null when the source table has no rows. Otherwise it holds exactly
            /// rangeInfo.stepCount points in ascending key order, with entry i at min + i *
            /// stepSize.
            /// </summary>
            public PointBubblePointDewPointData[] data = null;
        }

        /// <summary>
        /// This function gets information about either the bubblepoints or dewpoints
        /// </summary>
        /// <param name="phaseType"></param>
        /// <param name="dataType"></param>
        /// <param name="dsData"></param>
        /// <param name="drFluidInformation"></param>
        /// <returns></returns>
        private BubblePointOrDewPointData GetDataPointsBubblePointDewPoint(PhaseType phaseType, InputType inputType, DataSet dsData, DataRow drFluidInformation)
        {
            BubblePointOrDewPointData bpd = new BubblePointOrDewPointData();
            bpd.dataType = phaseType;
            bpd.dataInputType = inputType;
            // Pressure-keyed tables take their range from the P_ columns of the information row
            // and temperature-keyed ones from the T_ columns. Bubble and dew tables with the same
            // key therefore share one range.
            if (bpd.dataInputType == InputType.Pressure)
            {
                bpd.rangeInfo.min = Math.Round(Convert.ToDouble(drFluidInformation["P_Pmin"]), 5);
                bpd.rangeInfo.max = Math.Round(Convert.ToDouble(drFluidInformation["P_Pmax"]), 5);
                bpd.rangeInfo.stepSize = Math.Round(Convert.ToDouble(drFluidInformation["P_Pst"]), 5);
            }
            else
            {
                bpd.rangeInfo.min = Math.Round(Convert.ToDouble(drFluidInformation["T_Tmin"]), 5);
                bpd.rangeInfo.max = Math.Round(Convert.ToDouble(drFluidInformation["T_Tmax"]), 5);
                bpd.rangeInfo.stepSize = Math.Round(Convert.ToDouble(drFluidInformation["T_Tst"]), 5);
            }
            // Same count rule as the grid: (max - min) / step, rounded, plus one for the end
            // point.
            bpd.rangeInfo.stepCount = Convert.ToInt32(Math.Round((bpd.rangeInfo.max - bpd.rangeInfo.min) / bpd.rangeInfo.stepSize) + 1);
            if (bpd.rangeInfo.stepCount < 0)
                throw new Exception("The number of steps calculated the given fluid cannot be smaller than 0");
            // The table's position in the data set fixes its meaning: 0 is bubble by pressure, 1
            // dew by pressure, 2 bubble by temperature and 3 dew by temperature.
            DataTable dt = null;
            if (phaseType == PhaseType.BubblePoint && inputType == InputType.Pressure)
                dt = dsData.Tables[0];
            if (phaseType == PhaseType.BubblePoint && inputType == InputType.Temperature)
                dt = dsData.Tables[2];
            if (phaseType == PhaseType.DewPoint && inputType == InputType.Pressure)
                dt = dsData.Tables[1];
            if (phaseType == PhaseType.DewPoint && inputType == InputType.Temperature)
                dt = dsData.Tables[3];
            // Rows are sorted on the key column so that entry i can be checked against min + i *
            // step.
            string DataTypeName = inputType == InputType.Pressure ? "P" : "T";
            DataRow[] drs = dt.Select("", DataTypeName + " ASC");
            // An empty table is accepted and leaves data null for that phase and key, even though
            // stepCount was computed.
            if (drs.Length == 0) return bpd;
            // Unlike the grid, a saturation table may have no gaps: the row count must equal the
            // step count exactly.
            if (drs.Length != bpd.rangeInfo.stepCount)
                throw new Exception("Data inconsistant for the given refrigerant in the database");
            bpd.data = new PointBubblePointDewPointData[bpd.rangeInfo.stepCount];
            for (int i = 0; i < bpd.rangeInfo.stepCount; i++)
            {
                PointBubblePointDewPointData ttp = GetDataPointBubblePointDewPointFromDataRow(drs[i], inputType);
                if (inputType == InputType.Pressure)
                {
                    // The pressure read from the row has already been multiplied by 1000, so
                    // P_Pmin and P_Pst must be in those scaled units. For min 50000 and step
                    // 10000, row i = 3 must hold 80000 within 1e-6.
                    double pcheck = bpd.rangeInfo.min + i * bpd.rangeInfo.stepSize;
                    if (Math.Abs(pcheck - ttp.P) > 0.000001)
                        throw new Exception("Data inconsistant for the given refrigerant in the database");
                }
                else
                {
                    // Temperature rows are compared unscaled against min + i * step, within the
                    // same 1e-6 tolerance.
                    double tcheck = bpd.rangeInfo.min + i * bpd.rangeInfo.stepSize;
                    if (Math.Abs(tcheck - ttp.T) > 0.000001)
                        throw new Exception("Data inconsistant for the given refrigerant in the database");
                }
                bpd.data[i] = ttp;
            }

            return bpd;
        }

        /// <summary>
        /// This function gets the fluid properties at a bubble or dewpoint from a certain data row
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="dataInputType"></param>
        /// <returns></returns>
        private PointBubblePointDewPointData GetDataPointBubblePointDewPointFromDataRow(DataRow dr, InputType dataInputType)
        {
            PointBubblePointDewPointData po = new PointBubblePointDewPointData();

            // Only pressure-keyed tables have their P column multiplied by 1000; temperature-keyed
            // tables keep P as stored. Rounding differs by column: 8 decimals for P, 10 for rho
            // and 12 elsewhere.
            po.P = Math.Round(Convert.ToDouble(dr["P"], CultureInfo.InvariantCulture) * (dataInputType == InputType.Pressure ? 1000 : 1), 8);
            po.T = Math.Round(Convert.ToDouble(dr["T"], CultureInfo.InvariantCulture), 12);
            po.rho = Math.Round(Convert.ToDouble(dr["r"], CultureInfo.InvariantCulture), 10);
            po.mu = Math.Round(Convert.ToDouble(dr["u"], CultureInfo.InvariantCulture) / 1000000, 12);
            po.Cp = Math.Round(Convert.ToDouble(dr["C"], CultureInfo.InvariantCulture) * 1000, 12);
            po.k = Math.Round(Convert.ToDouble(dr["k"], CultureInfo.InvariantCulture), 12);
            po.H = Math.Round(Convert.ToDouble(dr["H"], CultureInfo.InvariantCulture) * 1000, 12);
            // Surface tension comes from the st column divided by 1000. Saturation points carry
            // it, but grid points do not, which is why only saturation lookups can return
            // SurfaceTension.
            po.ST = Math.Round(Convert.ToDouble(dr["st"], CultureInfo.InvariantCulture) / 1000, 12);
            // Pr is computed in advance so an exact table hit can return it as is. A zero k gives
            // an infinite or NaN value through double division.
            po.Pr = po.Cp * po.mu / po.k;

            return po;
        }

        /// <summary>
        /// This class contains information about a range with a certain number of steps, a minimum, a maximum and a step size
        /// </summary>
        private class RangeInformation
        {
            /// <summary>
            /// max and min are rounded to 5 decimals when read. stepCount is derived from them and
            /// stepSize rather than read from the data.
            /// </summary>
            public double max;
            public double min;
            public double stepSize;
            public int stepCount;
        }

        /// <summary>
        /// This class contains all fluid properties at a certain bubble or dewpoint
        /// </summary>
        private class PointBubblePointDewPointData
        {
            public double P;
            public double T;
            public double rho;
            public double mu;
            public double k;
            public double Cp;
            public double Pr;
            public double H;
            public double ST; //surface tension
        }

        /// <summary>
        /// Returns fixed constants per fluid instead of reading the loaded tables, so it works
        /// whether or not LoadRefrigerant has run. Air and any value without a case get -1 in all
        /// four fields, which callers have to treat as no data.
        /// </summary>
        public static MolarMassAndCriticalPoint GetFluidInfo(Fluid fluid)
        {
            MolarMassAndCriticalPoint info = null;
            switch (fluid)
            {
                case RefpropInterpolation.Fluid.Water: info = new MolarMassAndCriticalPoint(373.95, 2.2064E7, 322, 18.015); break;
                case RefpropInterpolation.Fluid.Air: info = new MolarMassAndCriticalPoint(-1, -1, -1, -1); break;

                case RefpropInterpolation.Fluid.CO2: info = new MolarMassAndCriticalPoint(30.978, 7.3773E6, 467.6, 44.01); break;
                case RefpropInterpolation.Fluid.Ammonia: info = new MolarMassAndCriticalPoint(132.25, 1.1333E7, 225, 17.03); break;
                case RefpropInterpolation.Fluid.Propane: info = new MolarMassAndCriticalPoint(96.74, 4.2512E6, 220.48, 44.096); break;
                case RefpropInterpolation.Fluid.Propylene: info = new MolarMassAndCriticalPoint(91.061, 4.555E6, 229.63, 42.08); break;

                case RefpropInterpolation.Fluid.R124: info = new MolarMassAndCriticalPoint(122.28, 3.6243E6, 560, 136.48); break;
                case RefpropInterpolation.Fluid.R125: info = new MolarMassAndCriticalPoint(66.023, 3.6177E6, 573.58, 120.02); break;
                case RefpropInterpolation.Fluid.R32: info = new MolarMassAndCriticalPoint(78.105, 5.782E6, 424, 52.024); break;
                case RefpropInterpolation.Fluid.R134A: info = new MolarMassAndCriticalPoint(101.06, 4.0593E6, 511.9, 102.03); break;
                case RefpropInterpolation.Fluid.R22: info = new MolarMassAndCriticalPoint(96.145, 4.99E6, 523.84, 86.468); break;
                case RefpropInterpolation.Fluid.R227EA: info = new MolarMassAndCriticalPoint(101.75, 2.925E6, 594.25, 170.03); break;
                case RefpropInterpolation.Fluid.R23: info = new MolarMassAndCriticalPoint(26.143, 4.832E6, 526.5, 70.014); break;
                case RefpropInterpolation.Fluid.R401A: info = new MolarMassAndCriticalPoint(107.34, 4.608E6, 497.38, 94.438); break;
                case RefpropInterpolation.Fluid.R402A: info = new MolarMassAndCriticalPoint(75.817, 4.2194E6, 547.05, 101.55); break;
                case RefpropInterpolation.Fluid.R404A: info = new MolarMassAndCriticalPoint(72.046, 3.7289E6, 486.54, 97.604); break;
                case RefpropInterpolation.Fluid.R407A: info = new MolarMassAndCriticalPoint(82.257, 4.5152E6, 498.86, 90.111); break;
                case RefpropInterpolation.Fluid.R407C: info = new MolarMassAndCriticalPoint(86.029, 4.6293E6, 484.2, 86.204); break;
                case RefpropInterpolation.Fluid.R408A: info = new MolarMassAndCriticalPoint(83.14, 4.2945E6, 485.09, 87.015); break;
                case RefpropInterpolation.Fluid.R409A: info = new MolarMassAndCriticalPoint(109.26, 4.6986E6, 508.92, 97.433); break;
                case RefpropInterpolation.Fluid.R410A: info = new MolarMassAndCriticalPoint(71.35, 4.9019E6, 459.53, 72.585); break;
                case RefpropInterpolation.Fluid.R417A: info = new MolarMassAndCriticalPoint(87.138, 4.0359E6, 520.6, 106.75); break;
                case RefpropInterpolation.Fluid.R422A: info = new MolarMassAndCriticalPoint(71.727, 3.7462E6, 538.71, 113.6); break;
                case RefpropInterpolation.Fluid.R422D: info = new MolarMassAndCriticalPoint(79.578, 3.9052E6, 529.14, 109.94); break;
                case RefpropInterpolation.Fluid.R502: info = new MolarMassAndCriticalPoint(81.507, 4.0168E6, 568.7, 111.63); break;
                case RefpropInterpolation.Fluid.R507A: info = new MolarMassAndCriticalPoint(70.617, 3.705E6, 490.77, 98.859); break;
                case RefpropInterpolation.Fluid.R508B: info = new MolarMassAndCriticalPoint(11.205, 3.7716E6, 568.45, 95.394); break;
                case RefpropInterpolation.Fluid.R245fa: info = new MolarMassAndCriticalPoint(154.01, 3.651E6, 516.08, 134.05); break;
                case RefpropInterpolation.Fluid.Butane: info = new MolarMassAndCriticalPoint(151.98, 3.796E6, 228, 58.122); break;
                case RefpropInterpolation.Fluid.R407F: info = new MolarMassAndCriticalPoint(82.656, 4.7548E6, 477.34, 82.058); break;
                case RefpropInterpolation.Fluid.R454A: info = new MolarMassAndCriticalPoint(85.7, 4.736E6, 145.14, 80); break;
                case RefpropInterpolation.Fluid.R454C: info = new MolarMassAndCriticalPoint(88.5, 4.224E6, 145.14, 80); break;
                
                default: info = new MolarMassAndCriticalPoint(-1, -1, -1, -1); break;
                
            }
            return info;
        }

        /// <summary>
        /// This class contains data about the presence of a critical point and the DeadArea 
        /// </summary>
        private class CriticalPointData
        {
            /// <summary>
            /// The -1 defaults stay when the information row has no critical point, which keeps the
            /// dead-area test false for any pressure above -1.
            /// </summary>
            public double Temperature = -1, Pressure = -1;
            public double DeadAreaPressureStart = -1, DeadAreaPressureEnd = -1;
            public double DeadAreaEnthalpyStart = -1, DeadAreaEnthalpyEnd = -1;
            public bool UseDataAboveCriticalPoint;
        }
        /// <summary>
        /// This class contains information about potential critical points
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private CriticalPointData GetCriticalPointData(DataRow dr)
        {
            CriticalPointData cpd = new CriticalPointData();
            // The critical-point columns are read only when both Cr and CrT are non-null. In that
            // case CrPs, CrPe, CrHs and CrHe must hold numbers as well, because converting a
            // DBNull value throws.
            if (dr["Cr"] != DBNull.Value && dr["CrT"] != DBNull.Value)
            {
                cpd.UseDataAboveCriticalPoint = true;
                cpd.Pressure = Convert.ToDouble(dr["Cr"]);
                cpd.Temperature = Convert.ToDouble(dr["CrT"]);
                cpd.DeadAreaPressureStart = Convert.ToDouble(dr["CrPs"]);
                cpd.DeadAreaPressureEnd = Convert.ToDouble(dr["CrPe"]);
                cpd.DeadAreaEnthalpyStart = Convert.ToDouble(dr["CrHs"]);
                cpd.DeadAreaEnthalpyEnd = Convert.ToDouble(dr["CrHe"]);
            }
            else
            {
                // The numeric fields keep -1, so the dead-area ranges run from -1 to -1 and can
                // never contain a value.
                cpd.UseDataAboveCriticalPoint = false;
            }
            return cpd;
        }

        /// <summary>
        /// This function makes a linear interpolation between two points
        /// </summary>
        /// <param name="factor"></param>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private double InterpolateTwoPoints(double factor, double a, double b)
        {
            // Linear blend: factor 0 returns a, factor 1 returns b, and factors outside 0 to 1
            // extrapolate. For a = 10, b = 20 and factor 0.25 the result is 12.5.
            return a + (b - a) * factor;
        }

        /// <summary>
        /// This function makes a linear interpolation between four points
        /// </summary>
        /// <param name="factorFirst"></param>
        /// <param name="factorSecond"></param>
        /// <param name="FirstLow_SecondLow"></param>
        /// <param name="FirstLow_SecondHigh"></param>
        /// <param name="FirstHigh_SecondLow"></param>
        /// <param name="FirstHigh_SecondHigh"></param>
        /// <returns></returns>
        private double InterpolateFourPoints(double factorFirst, double factorSecond, double FirstLow_SecondLow, double FirstLow_SecondHigh, double FirstHigh_SecondLow, double FirstHigh_SecondHigh)
        {
            // Every caller passes the temperature factor first and the pressure factor second,
            // with corners ordered low-P/low-T, low-P/high-T, high-P/low-T, high-P/high-T. So this
            // line blends the two high-pressure corners across temperature, and the next line does
            // the same for the two low-pressure corners.
            double high = factorFirst * (FirstHigh_SecondHigh - FirstHigh_SecondLow) + FirstHigh_SecondLow;
            double low = factorFirst * (FirstLow_SecondHigh - FirstLow_SecondLow) + FirstLow_SecondLow;
            // This then blends the two results across pressure. Corners 0, 10, 20, 30 with both
            // factors 0.5 give high 25, low 5 and a result of 15.
            return factorSecond * (high - low) + low;
        }

        /// <summary>
        /// This function calculates the fluid properties at a temperature and phase
        /// </summary>
        /// <param name="fluidID"></param>
        /// <param name="Temperature"></param>
        /// <param name="phase"></param>
        /// <returns></returns>
        public Result TemperaturePhase(int fluidID, double Temperature, int phase)
        {
            // Setting 1 tells PressureTemperaturePhase that the input is a temperature. Phase 1
            // selects bubble-point data and any other value dew-point data.
            return PressureTemperaturePhase(fluidID, Temperature, 1, phase);
        }

        /// <summary>
        /// This function calculates the fluid properties at a pressure and phase
        /// </summary>
        /// <param name="fluidID"></param>
        /// <param name="Pressure"></param>
        /// <param name="phase"></param>
        /// <returns></returns>
        public Result PressurePhase(int fluidID, double Pressure, int phase)
        {
            // Setting 2 marks the input as a pressure. The pressure-temperature lookups take this
            // same path to find saturation temperatures.
            return PressureTemperaturePhase(fluidID, Pressure, 2, phase);
        }

        /// <summary>
        /// This function calculates the fluid properties at a pressure or temperature and as a function of a phase
        /// </summary>
        /// <param name="fluidID"></param>
        /// <param name="TemperatureOrPressure"></param>
        /// <param name="TemperatureOrPressureSetting"></param>
        /// <param name="phase"></param>
        /// <returns></returns>
        private Result PressureTemperaturePhase(int fluidID, double TemperatureOrPressure, int TemperatureOrPressureSetting, int phase)
        {
            // Loads the fluid on first use. A fluid ID outside the array range throws here before
            // any loading.
            if (refrigerants[fluidID] == null)
                LoadRefrigerant(fluidID);
            BubblePointOrDewPointData bpd;
            // Setting 1 picks the temperature-keyed tables, and any other setting falls through to
            // the pressure-keyed ones.
            if (TemperatureOrPressureSetting == 1)
            {
                if (phase == 1)
                    bpd = refrigerants[fluidID].bubblePointT; //get pressure as a function of temperature
                else
                    bpd = refrigerants[fluidID].dewPointT; //get pressure as a function of temperature
            }
            else
            {
                if (phase == 1)
                    bpd = refrigerants[fluidID].bubblePointP; //get temperature as a function of pressure
                else
                    bpd = refrigerants[fluidID].dewPointP; //get temperature as a function of pressure
            }
            // Position of the input on the table's grid. For min 100000, step 10000 and input
            // 125000 it is 2.5, giving lower index 2 and upper index 3. Inputs below min throw.
            double IndexMin = (TemperatureOrPressure - (bpd.rangeInfo.min)) / bpd.rangeInfo.stepSize;
            if (IndexMin < 0)
                throw new Exception("The fluid properties cannot be calculated for the given condition");
            // The cast truncates, which here equals flooring because IndexMin is not negative.
            int BelowDataIndex = (int)IndexMin;
            // if the condition is already in the data, no interpollation is needed
            int TopDataIndex = BelowDataIndex + ((TemperatureOrPressure == bpd.rangeInfo.max) ? 0 : 1);
            if (TopDataIndex > bpd.rangeInfo.stepCount - 1)
                throw new Exception("The fluid properties cannot be calculated for the given condition");
            PointBubblePointDewPointData pLow = bpd.data[BelowDataIndex];
            Result result = new Result();
            // The fraction is measured from the stored key of the lower entry instead of being
            // taken from IndexMin; the load checks keep the two within 1e-6. In the example above,
            // with pLow at 120000, the factor is 0.5.
            double factor = (TemperatureOrPressure - ((TemperatureOrPressureSetting == 1) ? pLow.T : pLow.P)) / bpd.rangeInfo.stepSize;
            // Only an exact hit skips interpolation. The stored point is then copied as is,
            // including its precomputed Pr and surface tension.
            if (factor != 0)
            {
                PointBubblePointDewPointData pHigh = bpd.data[TopDataIndex];
                if (TemperatureOrPressureSetting == 2)
                    result.T = InterpolateTwoPoints(factor, pLow.T, pHigh.T);
                else if (TemperatureOrPressureSetting == 1)
                    result.P = InterpolateTwoPoints(factor, pLow.P, pHigh.P);
                result.rho = InterpolateTwoPoints(factor, pLow.rho, pHigh.rho);
                result.mu = InterpolateTwoPoints(factor, pLow.mu, pHigh.mu);
                result.Cp = InterpolateTwoPoints(factor, pLow.Cp, pHigh.Cp);
                result.k = InterpolateTwoPoints(factor, pLow.k, pHigh.k);
                result.H = InterpolateTwoPoints(factor, pLow.H, pHigh.H);
                // Pr is recomputed from the interpolated Cp, mu and k rather than interpolated
                // itself.
                result.Pr = result.Cp * result.mu / result.k;
                result.SurfaceTension = InterpolateTwoPoints(factor, pLow.ST, pHigh.ST);
            }
            else
            {
                //No interpolation needed
                if (TemperatureOrPressureSetting == 2)
                    result.T = pLow.T;
                else if (TemperatureOrPressureSetting == 1)
                    result.P = pLow.P;
                result.rho = pLow.rho;
                result.mu = pLow.mu;
                result.Cp = pLow.Cp;
                result.k = pLow.k;
                result.H = pLow.H;
                result.SurfaceTension = pLow.ST;
                result.Pr = pLow.Pr;
            }
            // The input key and phase are left at their defaults in the returned Result.
            return result;
        }

        /// <summary>
        /// This function calculates the fluid properties at a given temperature and phase from a fluid with a certain id
        /// </summary>
        /// <param name="fluidID"></param>
        /// <param name="Temperature"></param>
        /// <param name="phase"></param>
        /// <param name="variable"></param>
        /// <returns></returns>
        public double TemperaturePhase(int fluidID, double Temperature, int phase, Variable variable)
        {
            // Same table choice as the Result overload, but only the requested property is
            // returned.
            return PressureTemperaturePhase(fluidID, Temperature, 1, phase, variable);
        }

        /// <summary>
        /// This function calculates the fluid properties at a given pressure and phase from a fluid with a certain id
        /// </summary>
        /// <param name="fluidID"></param>
        /// <param name="Pressure"></param>
        /// <param name="phase"></param>
        /// <param name="variable"></param>
        /// <returns></returns>
        public double PressurePhase(int fluidID, double Pressure, int phase, Variable variable)
        {
            return PressureTemperaturePhase(fluidID, Pressure, 2, phase, variable);
        }

        /// <summary>
        /// This function calculates the fluid properties at a given pressure or temperature a ccording to a phase from a fluid with a certain id
        /// </summary>
        /// <param name="fluidID"></param>
        /// <param name="TemperatureOrPressure"></param>
        /// <param name="TemperatureOrPressureSetting"></param>
        /// <param name="phase"></param>
        /// <param name="variable"></param>
        /// <returns></returns>
        private double PressureTemperaturePhase(int fluidID, double TemperatureOrPressure, int TemperatureOrPressureSetting, int phase, Variable variable)
        {
            if (refrigerants[fluidID] == null)
                LoadRefrigerant(fluidID);
            BubblePointOrDewPointData bpd;
            if (TemperatureOrPressureSetting == 1)
            {
                if (phase == 1)
                    bpd = refrigerants[fluidID].bubblePointT; //get pressure as a function of temperature
                else
                    bpd = refrigerants[fluidID].dewPointT; //get pressure as a function of temperature
            }
            else
            {
                if (phase == 1)
                    bpd = refrigerants[fluidID].bubblePointP; //get temperature as a function of pressure
                else
                    bpd = refrigerants[fluidID].dewPointP; //get temperature as a function of pressure
            }
            // Same index rules as the Result overload: below min or above max throws, and exactly
            // max returns the last entry.
            double IndexMin = (TemperatureOrPressure - (bpd.rangeInfo.min)) / bpd.rangeInfo.stepSize;
            if (IndexMin < 0)
                throw new Exception("The fluid properties cannot be calculated for the given condition");
            int BelowDataIndex = (int)IndexMin;
            int TopDataIndex = BelowDataIndex + ((TemperatureOrPressure == bpd.rangeInfo.max) ? 0 : 1);
            if (TopDataIndex > bpd.rangeInfo.stepCount - 1)
                throw new Exception("The fluid properties cannot be calculated for the given condition");
            PointBubblePointDewPointData pLow = bpd.data[BelowDataIndex];
            double factor = (TemperatureOrPressure - ((TemperatureOrPressureSetting == 1) ? pLow.T : pLow.P)) / bpd.rangeInfo.stepSize;
            if (factor != 0)
            {
                PointBubblePointDewPointData pHigh = bpd.data[TopDataIndex];
                // Asking for the input key itself returns the interpolated key column, which
                // reproduces the input up to rounding.
                switch (variable)
                {
                    case Variable.T:
                        return InterpolateTwoPoints(factor, pLow.T, pHigh.T);
                    case Variable.P:
                        return InterpolateTwoPoints(factor, pLow.P, pHigh.P);
                    case Variable.rho:
                        return InterpolateTwoPoints(factor, pLow.rho, pHigh.rho);
                    case Variable.mu:
                        return InterpolateTwoPoints(factor, pLow.mu, pHigh.mu);
                    case Variable.Cp:
                        return InterpolateTwoPoints(factor, pLow.Cp, pHigh.Cp);
                    case Variable.k:
                        return InterpolateTwoPoints(factor, pLow.k, pHigh.k);
                    case Variable.H:
                        return InterpolateTwoPoints(factor, pLow.H, pHigh.H);
                    case Variable.SurfaceTension:
                        return InterpolateTwoPoints(factor, pLow.ST, pHigh.ST);
                }
            }
            else
            {
                switch (variable)
                {
                    case Variable.T:
                        return pLow.T;
                    case Variable.P:
                        return pLow.P;
                    case Variable.rho:
                        return pLow.rho;
                    case Variable.mu:
                        return pLow.mu;
                    case Variable.Cp:
                        return pLow.Cp;
                    case Variable.k:
                        return pLow.k;
                    case Variable.H:
                        return pLow.H;
                    case Variable.SurfaceTension:
                        return pLow.ST;
                }
            }
            // Reached only when variable is an integer outside the defined Variable members; every
            // named member returns in one of the two switches.
            return -1;
        }

        /// <summary>
        /// This function calculates the fluid properties at a given pressure and temperature from a fluid with a certain id
        /// </summary>
        /// <param name="fluidID"></param>
        /// <param name="Temperature"></param>
        /// <param name="Pressure"></param>
        /// <returns></returns>
        public Result TemperaturePressure(int fluidID, double Temperature, double Pressure)
        {
            // Grid lookup. The pressure index selects the row array and the temperature index the
            // slot, and the four surrounding points are either interpolated directly or handed on
            // for phase handling.
            if (refrigerants[fluidID] == null)
                LoadRefrigerant(fluidID);
            TemperaturePressureData tp = refrigerants[fluidID].tp;
            // Same index rule as the saturation lookups, applied to the pressure axis. Below min
            // throws, and exactly max keeps both pressure corners on the last level.
            double IndexMinP = (Pressure - (tp.rangeInfoPressure.min)) / tp.rangeInfoPressure.stepSize;
            if (IndexMinP < 0)
                throw new Exception("The fluid properties cannot be calculated for the given condition");
            int BelowDataIndexP = (int)IndexMinP;
            int TopDataIndexP = BelowDataIndexP + ((Pressure == tp.rangeInfoPressure.max) ? 0 : 1);
            if (TopDataIndexP > tp.rangeInfoPressure.stepCount - 1)
                throw new Exception("The fluid properties cannot be calculated for the given condition");

            // Temperature axis: for Tmin -40, step 5 and T = -27, IndexMinT is 2.6, so the corners
            // lie at slots 2 and 3.
            double IndexMinT = (Temperature - (tp.rangeInfoTemperature.min)) / tp.rangeInfoTemperature.stepSize;
            if (IndexMinT < 0)
                throw new Exception("The fluid properties cannot be calculated for the given condition");
            int BelowDataIndexT = (int)IndexMinT;
            int TopDataIndexT = BelowDataIndexT + ((Temperature == tp.rangeInfoTemperature.max) ? 0 : 1);
            if (TopDataIndexT > tp.rangeInfoTemperature.stepCount - 1)
                throw new Exception("The fluid properties cannot be calculated for the given condition");

            // Corner names give pressure first, then temperature. Any of them may be a null hole
            // in the grid.
            PointTemperaturePressureData LowPLowT = tp.data[BelowDataIndexP][BelowDataIndexT];
            PointTemperaturePressureData LowPHighT = tp.data[BelowDataIndexP][TopDataIndexT];
            PointTemperaturePressureData HighPLowT = tp.data[TopDataIndexP][BelowDataIndexT];
            PointTemperaturePressureData HighPHighT = tp.data[TopDataIndexP][TopDataIndexT];
            
            // We need to determine how many of the data points are not within the two phase region, when data is present to calculate everything
            // while at least two points need to be above this region, if only one side of the calculation needs to be adapted, interpolate between both
            // if not put the refrigerant into two phase
            if (LowPLowT == null || HighPLowT == null || LowPHighT == null || HighPHighT == null)
                throw new Exception("The fluid properties cannot be calculated for the given condition");
            // One or two unclassified corners are tolerated and handled by the mixed-phase path;
            // three or four throw.
            if (
                LowPLowT.phase == Phase.unknown || LowPHighT.phase == Phase.unknown || HighPLowT.phase == Phase.unknown || HighPHighT.phase == Phase.unknown)
            {
                int UnknownPhases = 0;
                if (LowPLowT.phase == Phase.unknown) UnknownPhases++;
                if (HighPLowT.phase == Phase.unknown) UnknownPhases++;
                if (LowPHighT.phase == Phase.unknown) UnknownPhases++;
                if (HighPHighT.phase == Phase.unknown) UnknownPhases++;
                if (UnknownPhases > 2) throw new Exception("The fluid properties cannot be calculated for the given condition");
            }
            // The pressure fraction comes from the stored level of the lower corner. It stays
            // valid after the mixed-phase path moves along temperature, because that path never
            // changes the pressure indices.
            double factorP = (Pressure - LowPLowT.P) / tp.rangeInfoPressure.stepSize;
            // True only when all four corners share one phase, so plain bilinear interpolation
            // stays inside a single region.
            bool UseCommonNodes = (LowPLowT.phase == LowPHighT.phase && HighPLowT.phase == HighPHighT.phase) && (LowPLowT.phase == HighPLowT.phase);
            if (UseCommonNodes)
            {
                // A cell that is two-phase at all four corners cannot be interpolated and throws.
                if (LowPLowT.phase == Phase.TwoPhase)
                    throw new Exception("Two phase region not implemented");
                // Fraction along temperature from the lower corner: with LowPLowT.T = -30, step 5
                // and T = -27 it is 0.6.
                double factorTemperature = (Temperature - LowPLowT.T) / tp.rangeInfoTemperature.stepSize;
                Result result = new Result();
                result.rho = InterpolateFourPoints(factorTemperature, factorP, LowPLowT.rho, LowPHighT.rho, HighPLowT.rho, HighPHighT.rho);
                result.mu = InterpolateFourPoints(factorTemperature, factorP, LowPLowT.mu, LowPHighT.mu, HighPLowT.mu, HighPHighT.mu);
                result.Cp = InterpolateFourPoints(factorTemperature, factorP, LowPLowT.Cp, LowPHighT.Cp, HighPLowT.Cp, HighPHighT.Cp);
                result.k = InterpolateFourPoints(factorTemperature, factorP, LowPLowT.k, LowPHighT.k, HighPLowT.k, HighPHighT.k);
                result.H = InterpolateFourPoints(factorTemperature, factorP, LowPLowT.H, LowPHighT.H, HighPLowT.H, HighPHighT.H);
                result.Pr = result.Cp * result.mu / result.k;
                // The shared corner phase becomes the phase of the result.
                result.phase = LowPLowT.phase;
                return result;
            }
            else
            {
                // Any mix of phases, including unknown corners, goes to the path that classifies
                // the state against the saturation curve.
                return TemperaturePressureDetermineUnCommonPoints(fluidID, Temperature, Pressure, tp, factorP, BelowDataIndexT, TopDataIndexT, BelowDataIndexP, TopDataIndexP, LowPLowT, LowPHighT, HighPLowT, HighPHighT);
            }
        }

        /// <summary>
        /// This function determines the fluid properties at a given pressure and temperature if some data points are not modelled using the standard polynomial approach
        /// </summary>
        /// <param name="fluidID"></param>
        /// <param name="Temperature"></param>
        /// <param name="Pressure"></param>
        /// <param name="data"></param>
        /// <param name="FactorP"></param>
        /// <param name="LowIDTemperature"></param>
        /// <param name="HighIDTemperature"></param>
        /// <param name="LowIDPressure"></param>
        /// <param name="HighIDPressure"></param>
        /// <param name="LowPLowT"></param>
        /// <param name="LowPHighT"></param>
        /// <param name="HighPLowT"></param>
        /// <param name="HighPHighT"></param>
        /// <returns></returns>
        private Result TemperaturePressureDetermineUnCommonPoints(int fluidID, double Temperature, double Pressure, TemperaturePressureData data, double FactorP, int LowIDTemperature, int HighIDTemperature, int LowIDPressure, int HighIDPressure,
            PointTemperaturePressureData LowPLowT, PointTemperaturePressureData LowPHighT, PointTemperaturePressureData HighPLowT, PointTemperaturePressureData HighPHighT)
        {
            // Decides the phase first, then picks grid points that all lie in that phase and
            // blends them with the saturated values at the same pressure. T and P in the returned
            // Result stay 0.
            Result result = new Result();
            Result VaporPhaseTemp = null;
            Result LiquidPhaseTemp = null;
            // A single Gas corner makes the whole cell Gas without any saturation lookup. The Gas
            // case then uses four-corner interpolation further down.
            if (LowPLowT.phase == Phase.Gas || HighPLowT.phase == Phase.Gas ||
                LowPHighT.phase == Phase.Gas || HighPHighT.phase == Phase.Gas)
            {
                result.phase = Phase.Gas;
            }
            else
            {
                // Gives the bubble-point temperature at this pressure. A pressure outside the
                // range of the pressure-keyed saturation table throws from that lookup.
                LiquidPhaseTemp = PressureTemperaturePhase(fluidID, Pressure, 2, (int)PhaseType.BubblePoint);
                // At or below the bubble temperature the state is Liquid; the dew-point lookup is
                // made only above it.
                if (Temperature <= LiquidPhaseTemp.T)
                    result.phase = Phase.Liquid;
                else
                {
                    // At or above the dew temperature the state is Vapor; between the bubble and
                    // dew temperatures it is two-phase.
                    VaporPhaseTemp = PressureTemperaturePhase(fluidID, Pressure, 2, (int)PhaseType.DewPoint);
                    if (Temperature >= VaporPhaseTemp.T)
                        result.phase = Phase.Vapor;
                    else
                        result.phase = Phase.TwoPhase;
                }
            }
            if (result.phase == Phase.Liquid)
            {
                // Steps the low-temperature column down until both pressure levels are Liquid
                // there, so only liquid points feed the result. Stepping past slot 0 or reaching a
                // hole throws. The high-temperature corners are not used in this branch.
                while (HighPLowT.phase != Phase.Liquid || LowPLowT.phase != Phase.Liquid)
                {
                    LowIDTemperature -= 1;
                    if (LowIDTemperature < 0)
                        throw new Exception("The fluid properties for " + ((Fluid)fluidID).ToString() + " cannot be calculated for the given condition");
                    LowPLowT = data.data[LowIDPressure][LowIDTemperature];
                    HighPLowT = data.data[HighIDPressure][LowIDTemperature];
                    if (LowPLowT == null || HighPLowT == null)
                        throw new Exception("The fluid properties cannot be calculated for the given condition");
                }
                // Blends the two liquid points across pressure at that column's temperature.
                result.rho = InterpolateTwoPoints(FactorP, LowPLowT.rho, HighPLowT.rho);
                result.mu = InterpolateTwoPoints(FactorP, LowPLowT.mu, HighPLowT.mu);
                result.Cp = InterpolateTwoPoints(FactorP, LowPLowT.Cp, HighPLowT.Cp);
                result.k = InterpolateTwoPoints(FactorP, LowPLowT.k, HighPLowT.k);
                result.H = InterpolateTwoPoints(FactorP, LowPLowT.H, HighPLowT.H);
                // Fraction of the way from the liquid column to the bubble point: with column T
                // 20, bubble T 30 and T 25 it is 0.5. When the column sits exactly at the bubble
                // temperature, the fraction stays 0 and no division by zero occurs.
                double deltaT = 0;
                if (LowPLowT.T != LiquidPhaseTemp.T)
                    deltaT = (Temperature - LowPLowT.T) / (LiquidPhaseTemp.T - LowPLowT.T);
                // Moves the grid value toward the saturated-liquid value by that fraction, so a
                // query at the bubble temperature returns the saturated values.
                result.rho = InterpolateTwoPoints(deltaT, result.rho, LiquidPhaseTemp.rho);
                result.mu = InterpolateTwoPoints(deltaT, result.mu, LiquidPhaseTemp.mu);
                result.Cp = InterpolateTwoPoints(deltaT, result.Cp, LiquidPhaseTemp.Cp);
                result.k = InterpolateTwoPoints(deltaT, result.k, LiquidPhaseTemp.k);
                result.H = InterpolateTwoPoints(deltaT, result.H, LiquidPhaseTemp.H);
            }
            else if (result.phase == Phase.Vapor)
            {
                // Mirror of the liquid case: steps the high-temperature column up until both
                // pressure levels are Vapor, and throws past the last slot or at a hole.
                while (HighPHighT.phase != Phase.Vapor || LowPHighT.phase != Phase.Vapor)
                {
                    HighIDTemperature += 1;
                    if (HighIDTemperature > data.rangeInfoTemperature.stepCount - 1)
                        throw new Exception("The fluid properties for " + ((Fluid)fluidID).ToString() + " cannot be calculated for the given condition");
                    LowPHighT = data.data[LowIDPressure][HighIDTemperature];
                    HighPHighT = data.data[HighIDPressure][HighIDTemperature];
                    if (LowPHighT == null || HighPHighT == null)
                        throw new Exception("The fluid properties cannot be calculated for the given condition");
                }
                // Pressure blend at the vapor column; the low-temperature corners are not used in
                // this branch.
                result.rho = InterpolateTwoPoints(FactorP, LowPHighT.rho, HighPHighT.rho);
                result.mu = InterpolateTwoPoints(FactorP, LowPHighT.mu, HighPHighT.mu);
                result.Cp = InterpolateTwoPoints(FactorP, LowPHighT.Cp, HighPHighT.Cp);
                result.k = InterpolateTwoPoints(FactorP, LowPHighT.k, HighPHighT.k);
                result.H = InterpolateTwoPoints(FactorP, LowPHighT.H, HighPHighT.H);
                double deltaT = 0;
                // Fraction measured from the dew point toward the vapor column: with dew T 40,
                // column T 50 and T 45 it is 0.5. A query at the dew temperature gives 0 and
                // returns the saturated-vapor values.
                if (LowPHighT.T != VaporPhaseTemp.T)
                    deltaT = (Temperature - VaporPhaseTemp.T) / (LowPHighT.T - VaporPhaseTemp.T);
                result.rho = InterpolateTwoPoints(deltaT, VaporPhaseTemp.rho, result.rho);
                result.mu = InterpolateTwoPoints(deltaT, VaporPhaseTemp.mu, result.mu);
                result.Cp = InterpolateTwoPoints(deltaT, VaporPhaseTemp.Cp, result.Cp);
                result.k = InterpolateTwoPoints(deltaT, VaporPhaseTemp.k, result.k);
                result.H = InterpolateTwoPoints(deltaT, VaporPhaseTemp.H, result.H);
            }
            else
            {
                // Besides TwoPhase, which throws here, only Gas reaches this branch; two-phase
                // states are never interpolated.
                if (result.phase == Phase.TwoPhase)
                {
                    throw new Exception("The fluid properties cannot be determined because they are in the two phase region");
                }
                // A Gas cell with a two-phase corner is refused with the critical-point message,
                // which prints the stored critical pressure and temperature.
                if (LowPLowT.phase == Phase.TwoPhase || HighPLowT.phase == Phase.TwoPhase ||
                    LowPHighT.phase == Phase.TwoPhase || HighPHighT.phase == Phase.TwoPhase)
                {
                    throw new Exception("The required fluid conditions are too close to the critical point (pressure = " + refrigerants[fluidID].criticalPoint.Pressure + " Pa, temperature = " + refrigerants[fluidID].criticalPoint.Temperature + " °C)");
                }
                // With no two-phase corners, the Gas cell is interpolated across all four points
                // as in the common case.
                double factorTemperature = (Temperature - LowPLowT.T) / data.rangeInfoTemperature.stepSize;
                result.rho = InterpolateFourPoints(factorTemperature, FactorP, LowPLowT.rho, LowPHighT.rho, HighPLowT.rho, HighPHighT.rho);
                result.mu = InterpolateFourPoints(factorTemperature, FactorP, LowPLowT.mu, LowPHighT.mu, HighPLowT.mu, HighPHighT.mu);
                result.Cp = InterpolateFourPoints(factorTemperature, FactorP, LowPLowT.Cp, LowPHighT.Cp, HighPLowT.Cp, HighPHighT.Cp);
                result.k = InterpolateFourPoints(factorTemperature, FactorP, LowPLowT.k, LowPHighT.k, HighPLowT.k, HighPHighT.k);
                result.H = InterpolateFourPoints(factorTemperature, FactorP, LowPLowT.H, LowPHighT.H, HighPLowT.H, HighPHighT.H);
                // After interpolation, the state is rejected if the pressure and the interpolated
                // enthalpy both fall strictly inside the stored dead-area ranges. With the -1
                // defaults this never matches.
                if (Pressure < refrigerants[fluidID].criticalPoint.DeadAreaPressureEnd &&
                    Pressure > refrigerants[fluidID].criticalPoint.DeadAreaPressureStart &&
                    result.H > refrigerants[fluidID].criticalPoint.DeadAreaEnthalpyStart &&
                    result.H < refrigerants[fluidID].criticalPoint.DeadAreaEnthalpyEnd)
                    throw new Exception("The required fluid conditions are too close to the critical point (pressure = " + refrigerants[fluidID].criticalPoint.Pressure + " Pa, temperature = " + refrigerants[fluidID].criticalPoint.Temperature + " °C)");
            }
            // Pr is computed once here for whichever branch filled the properties.
            result.Pr = result.Cp * result.mu / result.k;
            return result;
        }

        /// <summary>
        /// This function determines a fluid property at a given pressure and temperature according to a phase from a fluid with a certain id
        /// </summary>
        /// <param name="fluidID"></param>
        /// <param name="Temperature"></param>
        /// <param name="Pressure"></param>
        /// <param name="variable"></param>
        /// <returns></returns>
        public double TemperaturePressure(int fluidID, double Temperature, double Pressure, Variable variable)
        {
            // Same grid selection and corner checks as the Result overload; only the final step
            // returns one property.
            if (refrigerants[fluidID] == null)
                LoadRefrigerant(fluidID);
            TemperaturePressureData tp = refrigerants[fluidID].tp;
            double IndexMinP = (Pressure - (tp.rangeInfoPressure.min)) / tp.rangeInfoPressure.stepSize;
            if (IndexMinP < 0)
                throw new Exception("The fluid properties cannot be calculated for the given condition");
            int BelowDataIndexP = (int)IndexMinP;
            int TopDataIndexP = BelowDataIndexP + ((Pressure == tp.rangeInfoPressure.max) ? 0 : 1);
            if (TopDataIndexP > tp.rangeInfoPressure.stepCount - 1)
                throw new Exception("The fluid properties cannot be calculated for the given condition");

            double IndexMinT = (Temperature - (tp.rangeInfoTemperature.min)) / tp.rangeInfoTemperature.stepSize;
            if (IndexMinT < 0)
                throw new Exception("The fluid properties cannot be calculated for the given condition");
            int BelowDataIndexT = (int)IndexMinT;
            int TopDataIndexT = BelowDataIndexT + ((Temperature == tp.rangeInfoTemperature.max) ? 0 : 1);
            if (TopDataIndexT > tp.rangeInfoTemperature.stepCount - 1)
                throw new Exception("The fluid properties cannot be calculated for the given condition");

            PointTemperaturePressureData LowPLowT = tp.data[BelowDataIndexP][BelowDataIndexT];
            PointTemperaturePressureData LowPHighT = tp.data[BelowDataIndexP][TopDataIndexT];
            PointTemperaturePressureData HighPLowT = tp.data[TopDataIndexP][BelowDataIndexT];
            PointTemperaturePressureData HighPHighT = tp.data[TopDataIndexP][TopDataIndexT];

            // We need to determine how many of the data points are not within the two phase region, when data is present to calculate everything
            // while at least two points need to be above this region, if only one side of the calculation needs to be adapted, interpolate between both
            // if not put the refrigerant into two phase
            if (LowPLowT == null || HighPLowT == null || LowPHighT == null || HighPHighT == null)
                throw new Exception("The fluid properties cannot be calculated for the given condition");
            if (
                LowPLowT.phase == Phase.unknown || LowPHighT.phase == Phase.unknown || HighPLowT.phase == Phase.unknown || HighPHighT.phase == Phase.unknown)
            {
                int UnknownPhases = 0;
                if (LowPLowT.phase == Phase.unknown) UnknownPhases++;
                if (HighPLowT.phase == Phase.unknown) UnknownPhases++;
                if (LowPHighT.phase == Phase.unknown) UnknownPhases++;
                if (HighPHighT.phase == Phase.unknown) UnknownPhases++;
                if (UnknownPhases > 2) throw new Exception("The fluid properties cannot be calculated for the given condition");
            }
            double factorP = (Pressure - LowPLowT.P) / tp.rangeInfoPressure.stepSize;
            bool UseCommonNodes = (LowPLowT.phase == LowPHighT.phase && HighPLowT.phase == HighPHighT.phase) && (LowPLowT.phase == HighPLowT.phase);
            if (UseCommonNodes)
            {
                double factorTemperature = (Temperature - LowPLowT.T) / tp.rangeInfoTemperature.stepSize;
                // Only rho, mu, Cp, k and H exist on the grid, so T, P and SurfaceTension throw
                // here.
                switch (variable)
                {
                    case Variable.rho: return InterpolateFourPoints(factorTemperature, factorP, LowPLowT.rho, LowPHighT.rho, HighPLowT.rho, HighPHighT.rho);
                    case Variable.mu: return InterpolateFourPoints(factorTemperature, factorP, LowPLowT.mu, LowPHighT.mu, HighPLowT.mu, HighPHighT.mu);
                    case Variable.Cp: return InterpolateFourPoints(factorTemperature, factorP, LowPLowT.Cp, LowPHighT.Cp, HighPLowT.Cp, HighPHighT.Cp);
                    case Variable.k: return InterpolateFourPoints(factorTemperature, factorP, LowPLowT.k, LowPHighT.k, HighPLowT.k, HighPHighT.k);
                    case Variable.H: return InterpolateFourPoints(factorTemperature, factorP, LowPLowT.H, LowPHighT.H, HighPLowT.H, HighPHighT.H);
                    default: throw new Exception("The requested variable cannot be used in the optimized Refprop calculation");
                }
            }
            else
            {
                // Mixed phases go to the single-value counterpart of the mixed-phase routine,
                // which repeats the classification.
                return TemperaturePressureDetermineUnCommonPoints(fluidID, Temperature, Pressure, variable, tp, factorP, BelowDataIndexT, TopDataIndexT, BelowDataIndexP, TopDataIndexP, LowPLowT, LowPHighT, HighPLowT, HighPHighT);
            }
        }

        /// <summary>
        /// This function determines a fluid property at a given pressure and temperature if some data points are not modelled using the standard polynomial approach
        /// </summary>
        /// <param name="fluidID"></param>
        /// <param name="Temperature"></param>
        /// <param name="Pressure"></param>
        /// <param name="variable"></param>
        /// <param name="data"></param>
        /// <param name="FactorP"></param>
        /// <param name="LowIDTemperature"></param>
        /// <param name="HighIDTemperature"></param>
        /// <param name="LowIDPressure"></param>
        /// <param name="HighIDPressure"></param>
        /// <param name="LowPLowT"></param>
        /// <param name="LowPHighT"></param>
        /// <param name="HighPLowT"></param>
        /// <param name="HighPHighT"></param>
        /// <returns></returns>
        private double TemperaturePressureDetermineUnCommonPoints(int fluidID, double Temperature, double Pressure, Variable variable,
            TemperaturePressureData data, double FactorP, int LowIDTemperature, int HighIDTemperature, int LowIDPressure, int HighIDPressure,
            PointTemperaturePressureData LowPLowT, PointTemperaturePressureData LowPHighT, PointTemperaturePressureData HighPLowT,
            PointTemperaturePressureData HighPHighT)
        {
            // Same phase decision and column walks as the Result version, except that each branch
            // returns the requested property directly instead of filling a Result.
            Result VaporPhaseTemp = null;
            Result LiquidPhaseTemp = null;
            Phase phase = Phase.unknown;
            if (LowPLowT.phase == Phase.Gas || HighPLowT.phase == Phase.Gas ||
                LowPHighT.phase == Phase.Gas || HighPHighT.phase == Phase.Gas)
            {
                phase = Phase.Gas;
            }
            else
            {
                LiquidPhaseTemp = PressureTemperaturePhase(fluidID, Pressure, 2, (int)PhaseType.BubblePoint);
                if (Temperature <= LiquidPhaseTemp.T)
                    phase = Phase.Liquid;
                else
                {
                    VaporPhaseTemp = PressureTemperaturePhase(fluidID, Pressure, 2, (int)PhaseType.DewPoint);
                    if (Temperature >= VaporPhaseTemp.T)
                        phase = Phase.Vapor;
                    else
                        phase = Phase.TwoPhase;
                }
            }
            // deltaT is reused. In the liquid and vapor branches it is the fraction toward the
            // saturation point; in the final branch it is the plain temperature fraction of the
            // cell.
            double deltaT;
            if (phase == Phase.Liquid)
            {
                while (HighPLowT.phase != Phase.Liquid || LowPLowT.phase != Phase.Liquid)
                {
                    LowIDTemperature -= 1;
                    if (LowIDTemperature < 0)
                        throw new Exception("The fluid properties for " + ((Fluid)fluidID).ToString() + " cannot be calculated for the given condition");
                    LowPLowT = data.data[LowIDPressure][LowIDTemperature];
                    HighPLowT = data.data[HighIDPressure][LowIDTemperature];
                    if (LowPLowT == null || HighPLowT == null)
                        throw new Exception("The fluid properties cannot be calculated for the given condition");
                }
                deltaT = 0;
                if (LowPLowT.T != LiquidPhaseTemp.T)
                    deltaT = (Temperature - LowPLowT.T) / (LiquidPhaseTemp.T - LowPLowT.T);
                switch (variable)
                {
                    // The inner call blends across pressure at the liquid column, and the outer
                    // call moves that value toward the bubble-point value.
                    case Variable.rho: return InterpolateTwoPoints(deltaT, InterpolateTwoPoints(FactorP, LowPLowT.rho, HighPLowT.rho), LiquidPhaseTemp.rho);
                    case Variable.mu: return InterpolateTwoPoints(deltaT, InterpolateTwoPoints(FactorP, LowPLowT.mu, HighPLowT.mu), LiquidPhaseTemp.mu);
                    case Variable.Cp: return InterpolateTwoPoints(deltaT, InterpolateTwoPoints(FactorP, LowPLowT.Cp, HighPLowT.Cp), LiquidPhaseTemp.Cp);
                    case Variable.k: return InterpolateTwoPoints(deltaT, InterpolateTwoPoints(FactorP, LowPLowT.k, HighPLowT.k), LiquidPhaseTemp.k);
                    case Variable.H: return InterpolateTwoPoints(deltaT, InterpolateTwoPoints(FactorP, LowPLowT.H, HighPLowT.H), LiquidPhaseTemp.H);
                    default: throw new Exception("The requested variable cannot be used in the optimized Refprop calculation");
                }
            }
            else if (phase == Phase.Vapor)
            {
                while (HighPHighT.phase != Phase.Vapor || LowPHighT.phase != Phase.Vapor)
                {
                    HighIDTemperature += 1;
                    if (HighIDTemperature > data.rangeInfoTemperature.stepCount - 1)
                        throw new Exception("The fluid properties for " + ((Fluid)fluidID).ToString() + " cannot be calculated for the given condition");
                    LowPHighT = data.data[LowIDPressure][HighIDTemperature];
                    HighPHighT = data.data[HighIDPressure][HighIDTemperature];
                    if (LowPHighT == null || HighPHighT == null)
                        throw new Exception("The fluid properties cannot be calculated for the given condition");
                }
                deltaT = 0;
                if (LowPHighT.T != VaporPhaseTemp.T)
                    deltaT = (Temperature - VaporPhaseTemp.T) / (LowPHighT.T - VaporPhaseTemp.T);
                switch (variable)
                {
                    // The nesting is reversed relative to the liquid case: the dew-point value is
                    // the starting end, and the pressure-blended vapor-column value is the far
                    // end.
                    case Variable.rho: return InterpolateTwoPoints(deltaT, VaporPhaseTemp.rho, InterpolateTwoPoints(FactorP, LowPHighT.rho, HighPHighT.rho));
                    case Variable.mu: return InterpolateTwoPoints(deltaT, VaporPhaseTemp.mu, InterpolateTwoPoints(FactorP, LowPHighT.mu, HighPHighT.mu));
                    case Variable.Cp: return InterpolateTwoPoints(deltaT, VaporPhaseTemp.Cp, InterpolateTwoPoints(FactorP, LowPHighT.Cp, HighPHighT.Cp));
                    case Variable.k: return InterpolateTwoPoints(deltaT, VaporPhaseTemp.k, InterpolateTwoPoints(FactorP, LowPHighT.k, HighPHighT.k));
                    case Variable.H: return InterpolateTwoPoints(deltaT, VaporPhaseTemp.H, InterpolateTwoPoints(FactorP, LowPHighT.H, HighPHighT.H));
                    default: throw new Exception("The requested variable cannot be used in the optimized Refprop calculation");
                }
            }
            else if (phase == Phase.TwoPhase)
            {
                // Two-phase states throw, so only Gas continues past this point.
                throw new Exception("The fluid properties cannot be determined because they are in the two phase region");
            }
            if (LowPLowT.phase == Phase.TwoPhase || HighPLowT.phase == Phase.TwoPhase ||
                LowPHighT.phase == Phase.TwoPhase || HighPHighT.phase == Phase.TwoPhase)
            {
                throw new Exception("The required fluid conditions are too close to the critical point (pressure = " + refrigerants[fluidID].criticalPoint.Pressure + " Pa, temperature = " + refrigerants[fluidID].criticalPoint.Temperature + " °C)");
            }
            // Reaching here means a Gas cell, whose temperature fraction is measured from the
            // lower corner as in the common case.
            deltaT = (Temperature - LowPLowT.T) / data.rangeInfoTemperature.stepSize;
            // Enthalpy is interpolated whatever variable is requested, because the dead-area test
            // needs it; a request for H returns it as is.
            double enthalpy = InterpolateFourPoints(deltaT, FactorP, LowPLowT.H, LowPHighT.H, HighPLowT.H, HighPHighT.H);
            if (Pressure < refrigerants[fluidID].criticalPoint.DeadAreaPressureEnd &&
                Pressure > refrigerants[fluidID].criticalPoint.DeadAreaPressureStart &&
                enthalpy > refrigerants[fluidID].criticalPoint.DeadAreaEnthalpyStart &&
                enthalpy < refrigerants[fluidID].criticalPoint.DeadAreaEnthalpyEnd)
                throw new Exception("The required fluid conditions are too close to the critical point (pressure = " + refrigerants[fluidID].criticalPoint.Pressure + " Pa, temperature = " + refrigerants[fluidID].criticalPoint.Temperature + " °C)");
            // SurfaceTension, T and P are not stored on the grid, so those requests throw.
            switch (variable)
            {
                case Variable.rho:
                    return InterpolateFourPoints(deltaT, FactorP, LowPLowT.rho, LowPHighT.rho, HighPLowT.rho, HighPHighT.rho);
                case Variable.mu:
                    return InterpolateFourPoints(deltaT, FactorP, LowPLowT.mu, LowPHighT.mu, HighPLowT.mu, HighPHighT.mu);
                case Variable.Cp:
                    return InterpolateFourPoints(deltaT, FactorP, LowPLowT.Cp, LowPHighT.Cp, HighPLowT.Cp, HighPHighT.Cp);
                case Variable.k:
                    return InterpolateFourPoints(deltaT, FactorP, LowPLowT.k, LowPHighT.k, HighPLowT.k, HighPHighT.k);
                case Variable.H:
                    return enthalpy;
                default: throw new Exception("The requested variable cannot be used in the optimized Refprop calculation");
            }
        }
    }
}
