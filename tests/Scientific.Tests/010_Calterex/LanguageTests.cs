using System;
using System.Reflection;
using System.Runtime.Serialization;
using Calterex.LordeRio;
using Xunit;

namespace Scientific.Tests.Calterex
{
    public class LordeRioLanguageTests
    {
        // GetWarningMessages takes the text of WarningGeometryNotProduced_XX from Coil.Language
        // (the embedded Calterex.LordeRio.Language.0N.xx.Language resources) in the given language
        // and fills %1 and %2 itself. The engine is made without its constructor, i.e. behind the
        // constructor's licence check; a 1/2" geometry above id 1000 with nothing else to warn
        // about leaves this one warning.
        [Theory]
        [InlineData(1, "Geometries with 1/2\" tubes are no longer produced; use 12 mm tubes.")]
        [InlineData(2, "1/2\" borulu geometriler artık üretilmiyor; 12 mm boru kullanın.")]
        [InlineData(3, "Geometrieën met 1/2\" buizen worden niet meer gemaakt; gebruik 12 mm buizen.")]
        [InlineData(4, "Geometrien mit 1/2\" Rohren werden nicht mehr gefertigt; 12 mm Rohre verwenden.")]
        public void WarningComesInTheLanguageOfItsId(int languageId, string expected)
        {
            object engine = FormatterServices.GetUninitializedObject(typeof(Coil));
            Type defs = typeof(Coil).GetNestedType("defs", BindingFlags.NonPublic);
            object coil = Activator.CreateInstance(defs.GetNestedType("Coil"), true);
            Set(coil, "type", Enum.Parse(defs.GetNestedType("CoilType"), "Evaporator"));
            Set(coil, "geometryID", 1101);
            Set(coil, "geometryDiameter", "1/2");
            Set(coil, "rowCount", 2.0);
            Set(coil, "passCount", 2.0);
            object[] args =
            {
                languageId, Activator.CreateInstance(defs.GetNestedType("Air"), true),
                Activator.CreateInstance(defs.GetNestedType("Fluid"), true), coil, null, "", ""
            };

            typeof(Coil).GetMethod("GetWarningMessages", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(engine, args);

            Assert.Equal("12", args[5]);
            Assert.Equal(expected, args[6]);
        }

        private static void Set(object target, string name, object value)
        {
            target.GetType().GetProperty(name).SetValue(target, value);
        }
    }
}
