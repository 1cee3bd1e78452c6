using System;
using System.Reflection;
using System.Runtime.Serialization;
using Calterex.LordeRio;
using Xunit;
using Xunit.Abstractions;

namespace Scientific.Tests.Calterex
{
    /// <summary>
    /// Reaches the coil engine behind its licence: the constructor's field initialisers run, its
    /// VerifyLicense refuses (the licence runtime's stand-in never licenses), and the database
    /// load that the constructor runs after the check is run here.
    /// </summary>
    internal static class CoilEngine
    {
        public static Coil Create()
        {
            Coil coil = (Coil)FormatterServices.GetUninitializedObject(typeof(Coil));
            TargetInvocationException refused = Assert.Throws<TargetInvocationException>(() => typeof(Coil).GetConstructor(Type.EmptyTypes).Invoke(coil, null));
            Assert.Equal(1012, ErrorNumber(refused.InnerException));
            Call(coil, "LoadInternalDatabase");
            return coil;
        }

        public static object Call(object target, string name, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
            }
            catch (TargetInvocationException ex)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        /// <summary>Compute's steps after VerifyLicense and VerifyPassword, for the customer id they give.</summary>
        public static CoilOutput Compute(CoilInput input, int customerId = 1)
        {
            CoilOutput output = new CoilOutput();
            Call(Create(), "ComputeChecked", input, output, customerId);
            return output;
        }

        public static int ErrorNumber(Exception ex)
        {
            return (int)ex.GetType().GetProperty("ErrorNumber").GetValue(ex);
        }

        public static string MessageName(Exception ex)
        {
            return ex.GetType().GetProperty("Message", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).GetValue(ex).ToString();
        }
    }

    public class CoilJobTests
    {
        readonly ITestOutputHelper log;
        public CoilJobTests(ITestOutputHelper log) { this.log = log; }

        internal static CoilInput Heater()
        {
            return new CoilInput
            {
                CoilType = 1, GeometryID = 6, Length = 1200, TubeCount = 16, RowCount = 2, CircuitCount = 8,
                FinDistance = 2.5, FinThickness = 0.12, FinMaterialID = 1, TubeMaterialID = 2, TubeThickness = 0.35,
                ManifoldMaterialID = 5, ModeManifold = 0, ManifoldSetCount = 1,
                ModeAirFlow = 0, AirVolumetricFlowInlet = 3000, AirTemperatureInlet = -5, AirHumidityInlet = 80,
                ModeAtmosphericPressure = 0, AirAtmosphericPressure = 101325,
                FldID = 0, FldTemperatureInlet = 60, ModeFluidFlow = 2, FldTemperatureOutlet = 40, LanguageID = 1
            };
        }

        internal static CoilInput Cooler()
        {
            CoilInput i = Heater();
            i.CoilType = 2; i.RowCount = 4; i.AirTemperatureInlet = 28; i.AirHumidityInlet = 50;
            i.FldTemperatureInlet = 7; i.FldTemperatureOutlet = 12;
            return i;
        }

        internal static CoilInput Evaporator()
        {
            CoilInput i = Heater();
            i.CoilType = 3; i.GeometryID = 52; i.TubeCount = 12; i.RowCount = 4; i.CircuitCount = 6; i.FinDistance = 3; i.FinThickness = 0.15;
            i.TubeMaterialID = 1; i.TubeThickness = 0.4; i.ManifoldMaterialID = 0;
            i.AirTemperatureInlet = 25; i.AirHumidityInlet = 50;
            i.FldID = 7; i.FldTemperatureEvaporation = 2; i.FldTemperatureSuperHeating = 5; i.FldTemperatureCondensation = 35; i.FldTemperatureSubCooling = 2;
            return i;
        }

        internal static CoilInput Condenser()
        {
            CoilInput i = Evaporator();
            i.CoilType = 4; i.FldTemperatureCondensation = 40; i.FldTemperatureSuperHeating = 20; i.FldTemperatureSubCooling = 3;
            return i;
        }

        [Theory]
        [InlineData("heater", 1)]
        [InlineData("heater", 1040)]
        [InlineData("cooler", 1)]
        [InlineData("cooler", 1040)]
        [InlineData("evaporator", 1)]
        [InlineData("evaporator", 1040)]
        [InlineData("condenser", 1)]
        [InlineData("condenser", 1040)]
        public void Explore(string job, int id)
        {
            CoilInput input = job == "heater" ? Heater() : job == "cooler" ? Cooler() : job == "evaporator" ? Evaporator() : Condenser();
            CoilOutput o;
            try { o = CoilEngine.Compute(input, id); }
            catch (Exception ex) when (ex.GetType().Name == "CalterexException")
            {
                log.WriteLine("ERR " + CoilEngine.ErrorNumber(ex) + " " + CoilEngine.MessageName(ex) + " " + string.Join(";", (System.Collections.Generic.List<string>)ex.GetType().GetProperty("MessageValues").GetValue(ex) ?? new System.Collections.Generic.List<string>()));
                throw;
            }
            foreach (PropertyInfo p in typeof(CoilOutput).GetProperties())
            {
                object v = p.GetValue(o);
                if (v is double && (double)v != 0 || v is int && (int)v != 0 || v is string && (string)v != "")
                    log.WriteLine(p.Name + " = " + v);
            }
        }
    }
}
