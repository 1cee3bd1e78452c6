using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Reflection;
using Calterex.Selection;

namespace Scientific.Tests.CoilSelection
{
    /// <summary>
    /// Reaches Selection's private steps by reflection, and builds a configuration in memory the
    /// way ConfigurationFile.LoadConfigFile fills ConfigFileData after its password check (no
    /// licence file is made).
    /// </summary>
    internal static class Sel
    {
        private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

        /// <summary>A nested type of Selection, e.g. "SelectionLoop+RangeStatusManager".</summary>
        public static Type T(string path)
        {
            Type type = typeof(Selection);
            foreach (string name in path.Split('+')) type = type.GetNestedType(name, All);
            return type;
        }

        public static object New(string path) => Activator.CreateInstance(T(path), true);

        public static object Path(object target, string path)
        {
            foreach (string member in path.Split('.')) target = Reflect.Get(target, member);
            return target;
        }

        /// <summary>
        /// Configuration: string inputs Model (A, B; single select), Material (1 for A; 1 or 3
        /// for B) and RowCount (2, 3, 4); map logic: TubeMaterialID from Material (phase 1),
        /// geometry 6 with length 1200 or 1500 mm for A, geometry 52 with 2000 mm for B, rows
        /// from the RowCount input, fin pitches 2.5 and 3 mm, fin material 1 and 16 tubes
        /// (phase 2); string output ProductCode: model and capacity in kW.
        /// </summary>
        public static object LoadConfiguration(int index)
        {
            DataTable general = Table("tblGeneral", "tblGeneralDescription", "tblGeneralValue");
            general.Rows.Add("CompanyName", "Test company");
            general.Rows.Add("ConfigFileVersion", "7");

            DataTable variables = Table("tblVariables", "Group", "Name", "Index");
            foreach (string v in new[] { "CI RowCount 0", "CI FinDistance 1", "CI GeometryID 2", "CI TubeMaterialID 3", "CI FinMaterialID 4",
                "MI Length 0", "MI TubeCount 1", "PI FrameMaterialID 0", "PO Price 0", "CO Capacity 0", "SI Model 0", "SI Material 1", "SI RowCount 2", "SO ProductCode 0" })
                variables.Rows.Add(v.Split(' '));

            DataTable inputs = Table("tblInputDefinition", "VariablePriority", "VariableType", "SingleSelect", "Comment", "Logic", "LogicPriority", "ValidationRange", "Variable");
            inputs.Rows.Add(1, 1, true, "enǂCoil model§nlǂSpoelmodel", "", 1, "A§enǂModel A¦B§enǂModel B", "Model");
            inputs.Rows.Add(2, 2, false, "enǂTube material", "0=A", 1, "1", "Material");
            inputs.Rows.Add(2, 2, false, "enǂTube material", "0=B", 2, "1¦3", "Material");
            inputs.Rows.Add(3, 3, false, "enǂRows", "", 1, "2¦3¦4", "RowCount");

            DataTable mapping = Table("tblInputMapping", "PriorityID", "MappingLevelID", "Logic", "MappingExpression", "ParentLogicID");
            mapping.Rows.Add(1, 1, "", "CI.003§SI.001", 0);
            mapping.Rows.Add(2, 2, "SI.000=A", "CI.002§6¦MI.000§1200;1500", 0);
            mapping.Rows.Add(3, 2, "SI.000=B", "CI.002§52¦MI.000§2000", 0);
            mapping.Rows.Add(4, 2, "", "CI.000§SI.002¦CI.001§2.5;3¦CI.004§1¦MI.001§16", 0);

            DataTable outputs = Table("tblCustomOutput", "Comment", "VariablePriority", "VariableTypeID", "Decimals", "IsVisible", "Logic", "LogicPriority", "Value", "ValueElements", "VariableName");
            outputs.Rows.Add("enǂProduct code", 1, 1, 0, 1, "", 1, "§01-§02kW", "SI.000§00¦CO.000*0.001§10", "ProductCode");

            object file = New("ConfigurationFile");
            object data = New("ConfigFileData");
            Reflect.Set(data, "generalInformation", Reflect.Call(file, "LoadConfigFileInfo", general));
            object collection = Reflect.Call(file, "LoadVariable", variables);
            Reflect.Set(data, "variableCollection", collection);
            Reflect.Call(file, "LoadInputDefinitions", inputs, collection);
            Reflect.Call(file, "LoadMapLogics", mapping, data);
            Reflect.Call(file, "LoadOutputDefinitions", outputs, collection);
            ((IList)Reflect.Get(T("ConfigurationFile"), "ConfigFileData"))[index] = data;
            return data;
        }

        public static void Unload(int index) => ((IList)Reflect.Get(T("ConfigurationFile"), "ConfigFileData"))[index] = null;

        private static DataTable Table(string name, params string[] columns)
        {
            DataTable table = new DataTable(name);
            foreach (string column in columns) table.Columns.Add(column);
            return table;
        }

        /// <summary>A heater input (water 80/60 °C, air -5 °C, 5000 m³/h) that passes validation.</summary>
        public static SelectionInput HeaterInput(int configurationIndex) => new SelectionInput
        {
            ConfigurationFileIndex = configurationIndex, ErrorThrowException = 1, LanguageID = 1,
            CoilTypeID = 1, ModeFluidFlow = 2, ModeAtmosphericPressure = 0, AirAtmosphericPressure = 101325,
            ModeAirFlow = 0, AirVolumetricFlowInlet = 5000, AirTemperatureInlet = -5, ModeAirMoistureInlet = 0, AirHumidityInlet = 80,
            FldID = 0, FldTemperatureInlet = 80, FldTemperatureOutlet = 60,
            CustomStringInput = "Model=A,B;Material=1,3;RowCount=2,3"
        };
    }
}
