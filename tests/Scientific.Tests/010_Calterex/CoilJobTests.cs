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

        [Fact]
        public void Explore()
        {
            CoilOutput o = CoilEngine.Compute(Heater());
            foreach (PropertyInfo p in typeof(CoilOutput).GetProperties())
                log.WriteLine(p.Name + " = " + p.GetValue(o));
        }
    }
}
