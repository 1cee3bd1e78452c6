using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using Calterex.LordeRio;
using Xunit;

namespace Scientific.Tests.Calterex
{
    /// <summary>
    /// Reaches the coil engine behind its licence: the constructor's field initialisers run, its
    /// VerifyLicense refuses (the licence runtime's stand-in never licenses), and the database
    /// load that the constructor runs after the check is run here. The jobs then run the private
    /// steps that Compute, ComputeShunt and ComputeAirPressureDrop run after their checks.
    /// </summary>
    internal static class CoilEngine
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static Coil Create()
        {
            Coil coil = (Coil)FormatterServices.GetUninitializedObject(typeof(Coil));
            TargetInvocationException refused = Assert.Throws<TargetInvocationException>(() => typeof(Coil).GetConstructor(Type.EmptyTypes).Invoke(coil, null));
            Assert.Equal(1012, Reflect.ErrorNumber(refused.InnerException));
            Reflect.Call(coil, "LoadInternalDatabase");
            return coil;
        }

        /// <summary>Compute's steps after VerifyLicense and VerifyPassword, for the customer id that VerifyPassword returns.</summary>
        public static CoilOutput Compute(CoilInput input, int customerId = 1)
        {
            CoilOutput output = new CoilOutput();
            Reflect.Call(Create(), "ComputeChecked", input, output, customerId);
            return output;
        }

        /// <summary>ComputeShunt: its input validation, then the steps after VerifyPassword.</summary>
        public static CoilOutput ComputeShunt(int mode, CoilInput input)
        {
            Coil coil = Create();
            CoilOutput output = new CoilOutput();
            Reflect.Call(coil, "ValidateInputs", input, false);
            Reflect.Call(coil, "ComputeShuntChecked", mode, input, output, Activator.CreateInstance(typeof(Coil).GetNestedType("SingleCoilData", Any)));
            return output;
        }

        public static string MessageName(Exception ex)
        {
            return ex.GetType().GetProperty("Message", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).GetValue(ex).ToString();
        }

        public static List<string> MessageValues(Exception ex)
        {
            return (List<string>)ex.GetType().GetProperty("MessageValues").GetValue(ex);
        }

        /// <summary>Coil.Language.GetMessage: the text of a message name in a language.</summary>
        public static string Text(string message, int languageId)
        {
            Type language = typeof(Coil).GetNestedType("Language", Any);
            return (string)Reflect.Call(language, "GetMessage", Enum.Parse(language.GetNestedType("Message"), message), languageId);
        }
    }

    [Collection("Calterex coil database")]
    public class CoilJobTests
    {
        // A 2-row water heater, 1200 mm x 16 tubes of geometry 6 (25 x 21.65 mm, 3/8"), aluminium
        // fins 2.5 mm, copper tubes; 3000 m³/h of air at -5 °C, water 60/40 °C.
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

        // The same coil with 4 rows as a chilled-water cooler: air 28 °C 50 %, water 7/12 °C.
        internal static CoilInput Cooler()
        {
            CoilInput i = Heater();
            i.CoilType = 2; i.RowCount = 4; i.AirTemperatureInlet = 28; i.AirHumidityInlet = 50;
            i.FldTemperatureInlet = 7; i.FldTemperatureOutlet = 12;
            return i;
        }

        // An ammonia coil of geometry 52 (40 x 34.64 mm, 1/2" inner-grooved aluminium tube), 4 rows
        // of 12 tubes, 6 circuits, fins 3 mm; air 25 °C 50 %.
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

        static double AirMassFlow(CoilOutput o) { return o.AirMassFlowInlet / 3600; }

        static void Near(double expected, double actual, double relative)
        {
            Assert.True(Math.Abs(expected - actual) <= relative * Math.Abs(expected), "expected " + expected + ", got " + actual);
        }

        // Air and water balances; the water's mass flow (mode 2) or outlet temperature (mode 0) is
        // computed. 1040 runs the step-by-step heater. Fluid 5 takes its properties from
        // FluidMixtures' own formula (Cp in kJ/(kg K) 0.004 T + 3.52) instead of the water table.
        [Theory]
        [InlineData(2, 1, 0)]
        [InlineData(0, 1, 0)]
        [InlineData(2, 1040, 0)]
        [InlineData(2, 1, 5)]
        public void Heater_BalancesAirAndWater(int fluidMode, int customerId, int fluidId)
        {
            CoilInput input = Heater();
            input.ModeFluidFlow = fluidMode; input.FldMassFlow = 1000; input.FldID = fluidId;
            CoilOutput o = CoilEngine.Compute(input, customerId);

            Assert.InRange(o.Capacity, 20000, 40000);
            Assert.InRange(o.AirTemperatureOutlet, 10, 30);
            Near(o.Capacity, AirMassFlow(o) * o.AirSpecificHeatInlet * (o.AirTemperatureOutlet - input.AirTemperatureInlet), 0.01);
            Near(o.Capacity, o.FldMassFlow / 3600 * o.FldSpecificHeatInlet * (60 - o.FldTemperatureOutlet), 0.01);
            if (fluidMode == 0) Assert.Equal(1000, o.FldMassFlow, 6); else Assert.Equal(40, o.FldTemperatureOutlet);
            if (fluidId == 5) Assert.Equal((0.004 * 60 + 3.52) * 1000, o.FldSpecificHeatInlet, 6);
            Assert.Equal(0, o.CapacityLatent);
            Assert.Equal("", o.WarningNumber);
            Assert.InRange(o.AirPressureDrop, 5, 100);
            Assert.InRange(o.FldPressureDropManifold, 1, o.FldPressureDrop);
        }

        // Moist air is dried: the air's enthalpy drop is the chilled water's gain, and the latent
        // part is the condensed water's heat of condensation.
        [Theory]
        [InlineData(1)]
        [InlineData(1040)]
        public void Cooler_CondensesAndBalances(int customerId)
        {
            CoilOutput o = CoilEngine.Compute(Cooler(), customerId);

            Near(o.Capacity, o.CapacitySensible + o.CapacityLatent, 1e-9);
            Near(o.Capacity, AirMassFlow(o) * (o.AirEnthalpyInlet - o.AirEnthalpyOutlet), 0.02);
            Near(o.Capacity, o.FldMassFlow / 3600 * o.FldSpecificHeatInlet * 5, 0.01);
            Assert.True(o.AirMoistureContentOutlet < o.AirMoistureContentInlet);
            Near(o.CapacityLatent, AirMassFlow(o) * (o.AirMoistureContentInlet - o.AirMoistureContentOutlet) * 2.45e6, 0.05);
            Assert.InRange(o.AirTemperatureOutlet, 7, 28);
            Assert.True(o.AirPressureDrop > 0 && o.FldPressureDrop > 0);
        }

        // Liquid ammonia from the condenser (35 °C less 2 K) evaporates at 2 °C and leaves 5 K
        // superheated: its enthalpy rise carries the air's enthalpy drop, through the distributor.
        // The 1/2" geometry draws warning 12 (no longer produced, 12 mm instead).
        [Theory]
        [InlineData(1)]
        [InlineData(1040)]
        public void Evaporator_BalancesRefrigerantAndAir(int customerId)
        {
            CoilOutput o = CoilEngine.Compute(Evaporator(), customerId);

            Assert.InRange(o.Capacity, 10000, 40000);
            Near(o.Capacity, AirMassFlow(o) * (o.AirEnthalpyInlet - o.AirEnthalpyOutlet), 0.02);
            if (customerId != 1040)
            {
                Near(o.Capacity, o.FldMassFlow / 3600 * (o.FldEnthalpyOutlet - o.FldEnthalpyInlet), 0.01);
                Assert.Equal(7, o.FldTemperatureOutlet, 6);
                Assert.True(o.DistributorNozzleNumber > 0 && o.DistributorPressureDrop > 0);
            }
            Assert.InRange(o.AirTemperatureOutlet, 2, 25);
            Assert.Equal("12", o.WarningNumber);
            Assert.True(o.AirMoistureContentOutlet < o.AirMoistureContentInlet);
            Assert.True(o.FldPressureDrop > 0 && o.AirPressureDrop > 0);
        }

        // The step-by-step evaporator divided into 10 or 20 steps instead of the default 15: the
        // refrigerant inlet stays the last point, and the result moves only with the division.
        [Theory]
        [InlineData(10)]
        [InlineData(20)]
        public void Evaporator_StepCount(int steps)
        {
            CoilInput input = Evaporator();
            input.StepCount = steps;
            CoilOutput o = CoilEngine.Compute(input, 1040);

            Near(CoilEngine.Compute(Evaporator(), 1040).Capacity, o.Capacity, 0.01);
            Near(o.Capacity, o.FldMassFlow / 3600 * (o.FldEnthalpyOutlet - o.FldEnthalpyInlet), 0.01);
        }

        // Ammonia enters 20 K superheated, condenses at 40 °C and leaves 3 K subcooled; the air
        // warms by what the refrigerant gives off.
        [Theory]
        [InlineData(1)]
        [InlineData(1040)]
        public void Condenser_BalancesRefrigerantAndAir(int customerId)
        {
            CoilOutput o = CoilEngine.Compute(Condenser(), customerId);

            Assert.InRange(o.Capacity, 5000, 30000);
            Near(o.Capacity, AirMassFlow(o) * o.AirSpecificHeatInlet * (o.AirTemperatureOutlet - 25), 0.02);
            if (customerId != 1040)
            {
                Near(o.Capacity, o.FldMassFlow / 3600 * (o.FldEnthalpyInlet - o.FldEnthalpyOutlet), 0.01);
                Assert.Equal(37, o.FldTemperatureOutlet, 6);
            }
            Assert.InRange(o.AirTemperatureOutlet, 25, 40);
            Assert.Equal("12", o.WarningNumber);
            Assert.True(o.FldPressureDrop > 0 && o.AirPressureDrop > 0);
        }

        // The shunt heater reaches a required air outlet temperature of 15 °C: mode 1 computes
        // the water flow at 60 °C inlet, mode 2 the water inlet temperature at 1000 kg/h.
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void Shunt_ReachesTheAirOutletTemperature(int mode)
        {
            CoilInput input = Heater();
            input.ModeFluidFlow = 0; input.FldMassFlow = 1000; input.AirTemperatureOutlet = 15;
            CoilOutput o = CoilEngine.ComputeShunt(mode, input);

            Assert.Equal(15, o.AirTemperatureOutlet, 6);
            Near(o.Capacity, AirMassFlow(o) * o.AirSpecificHeatInlet * 20, 0.01);
            Near(o.Capacity, o.FldMassFlow / 3600 * o.FldSpecificHeatInlet * (o.FldTemperatureInlet - o.FldTemperatureOutlet), 0.01);
            if (mode == 2)
            {
                Assert.Equal(1000, o.FldMassFlow, 6);
                Assert.InRange(o.FldTemperatureInlet, 40, 60);
            }
            else
            {
                Assert.Equal(60, o.FldTemperatureInlet);
                Assert.InRange(o.FldMassFlow, 100, 1000);
            }
            Assert.True(o.FldPressureDrop > 0);
        }

        // The air pressure drop alone, for the heater's air states, is the one the full heater
        // calculation gives.
        [Fact]
        public void AirPressureDrop_MatchesTheHeaterCalculation()
        {
            CoilOutput full = CoilEngine.Compute(Heater());
            CoilInput input = Heater();
            input.AirTemperatureOutlet = full.AirTemperatureOutlet; input.AirHumidityOutlet = full.AirHumidityOutlet;

            double dP = (double)Reflect.Call(CoilEngine.Create(), "ComputeAirPressureDropChecked", input);

            Assert.Equal(full.AirPressureDrop, dP, 6);
            input.AirVolumetricFlowInlet = 4500;
            Assert.True((double)Reflect.Call(CoilEngine.Create(), "ComputeAirPressureDropChecked", input) > 1.5 * dP);
        }
    }

    [Collection("Calterex coil database")]
    public class CoilRuleTests
    {
        // Each language's text of the checked quantity is the first value of the validation
        // message; the error number tells the quantity.
        [Theory]
        [InlineData(1, "AirAtmosphericPressure", 20000.0, "ValidationRange", 22, "ValidationAtmosphericPressure")]
        [InlineData(2, "TubeThickness", 0.41, "ValidationListOfValues", 14, "ValidationTubeThickness")]
        [InlineData(3, "RowCount", 2.5, "ValidationTypeInteger", 18, "ValidationNumberOfRows")]
        [InlineData(4, "FldTemperatureOutlet", 250.0, "ValidationRangeMax", 34, "ValidationFluidTemperatureAtOutletSide")]
        public void Validation_RefusesBadInput(int languageId, string name, double value, string message, int errorNumber, string quantity)
        {
            CoilInput input = CoilJobTests.Heater();
            input.LanguageID = languageId;
            PropertyInfo p = typeof(CoilInput).GetProperty(name);
            p.SetValue(input, Convert.ChangeType(value, p.PropertyType));

            Exception ex = Assert.ThrowsAny<Exception>(() => CoilEngine.Compute(input));

            Assert.Equal(message, CoilEngine.MessageName(ex));
            Assert.Equal(errorNumber, Reflect.ErrorNumber(ex));
            string text = CoilEngine.MessageValues(ex)[0];
            Assert.Equal(CoilEngine.Text(quantity, languageId), text);
            Assert.NotEqual(CoilEngine.Text(quantity, languageId == 1 ? 2 : 1), text);
        }

        // A heater needs the fluid warmer than the air, and the fluid must cool down in it.
        [Theory]
        [InlineData(70.0, 40.0, "AirInletHigherThanFluidInlet", 1001)]
        [InlineData(-5.0, 65.0, "FluidInletLowerThanOutlet", 1003)]
        public void Validation_RefusesImpossibleTemperatures(double airInlet, double fluidOutlet, string message, int errorNumber)
        {
            CoilInput input = CoilJobTests.Heater();
            input.AirTemperatureInlet = airInlet; input.FldTemperatureOutlet = fluidOutlet;
            Exception ex = Assert.ThrowsAny<Exception>(() => CoilEngine.Compute(input));
            Assert.Equal(message, CoilEngine.MessageName(ex));
            Assert.Equal(errorNumber, Reflect.ErrorNumber(ex));
        }

        [Fact]
        public void Geometry_LookUps()
        {
            Coil coil = CoilEngine.Create();
            Assert.Equal(0.025, coil.GetXT(6), 9);
            Assert.Equal(0.04, coil.GetXT(52), 9);
            Assert.Equal(0, coil.GetXT(77));
            Assert.Equal("F 25x22-3/8 C S", coil.GetGeometryName(6));
            Assert.Equal("M 40x35-1/2 F G", coil.GetGeometryName(52));
            Assert.ThrowsAny<Exception>(() => coil.GetGeometryName(5));
        }

        // An unknown geometry is refused with its own error number.
        [Fact]
        public void Geometry_UnknownIsRefused()
        {
            CoilInput input = CoilJobTests.Heater();
            input.GeometryID = 5;
            Exception ex = Assert.ThrowsAny<Exception>(() => CoilEngine.Compute(input));
            Assert.Equal("GeometryNotSupported", CoilEngine.MessageName(ex));
            Assert.Equal(11, Reflect.ErrorNumber(ex));
        }

        // Fin materials, fin distances, fin and tube thicknesses offered for a geometry; the
        // automatic choice is the thinnest offered.
        [Fact]
        public void FinTubeAndMaterialTables()
        {
            Coil coil = CoilEngine.Create();
            Assert.Equal(new double[] { 1, 2, 3, 4 }, coil.GetFinMaterialValues(6));
            double[] distances = coil.GetFinDistanceValues(6, 1, 2);
            Assert.Equal(1.2, distances[0]);
            Assert.Contains(2.5, distances);
            Assert.Equal(new[] { 0.1, 0.11, 0.12, 0.13, 0.14, 0.15, 0.16, 0.18, 0.2 }, coil.GetFinThicknessValues(6, 2, 1, 2.5));
            Assert.Equal(0.1, coil.GetFinThickness(6, 2, 1, 2.5));
            Assert.Equal(new[] { 0.3, 0.35, 0.4, 0.5, 0.635 }, coil.GetTubeThicknessValues(1, 6, 1200, 0, 2, false));
            Assert.Equal(0.3, coil.GetTubeThickness(1, 6, 1200, 0));
            // With both thicknesses left to the tables the heater takes those values.
            CoilInput input = CoilJobTests.Heater();
            input.FinThickness = 0; input.TubeThickness = 0;
            CoilOutput o = CoilEngine.Compute(input);
            Assert.Equal(0.1, o.FinThickness, 9);
            Assert.Equal(0.3, o.TubeThickness, 9);
            Assert.Equal(204, o.FinThermalConductivity);
            Assert.Equal(381, o.TubeThermalConductivity);
        }

        // Automatic manifolds: the smallest steel size whose water velocity stays within 1.5 m/s.
        [Theory]
        [InlineData(700.0, 21.3)]
        [InlineData(1500.0, 26.9)]
        [InlineData(2500.0, 33.2)]
        public void Manifold_SmallestSizeWithinTheVelocityLimit(double massFlow, double diameter)
        {
            CoilInput input = CoilJobTests.Heater();
            input.ModeFluidFlow = 0; input.FldMassFlow = massFlow;
            CoilOutput o = CoilEngine.Compute(input);
            Assert.Equal(diameter, o.ManifoldDiameterInlet, 6);
            Assert.Equal(diameter, o.ManifoldDiameterOutlet, 6);
            Assert.InRange(o.FldVelocityManifoldInlet, 0, 1.5);
        }

        // Part load: the heater delivers a lower outlet temperature with less water at the same
        // temperatures; a target above what the coil can reach gives -1.
        [Theory]
        [InlineData(12.0)]
        [InlineData(25.0)]
        public void PartLoad(double airOutlet)
        {
            CoilInput input = CoilJobTests.Heater();
            input.ModeLoad = 1; input.PartloadAirTemperatureOutlet = airOutlet;
            CoilOutput o = CoilEngine.Compute(input);
            if (airOutlet > o.AirTemperatureOutlet)
            {
                Assert.Equal(-1, o.PartloadCapacity);
                Assert.Equal(-1, o.PartloadFldMassFlow);
                return;
            }
            Near(o.PartloadCapacity, o.AirMassFlowInlet / 3600 * o.AirSpecificHeatInlet * (airOutlet + 5), 0.01);
            Near(o.PartloadCapacity, o.PartloadFldMassFlow / 3600 * o.FldSpecificHeatInlet * 20, 0.01);
            Assert.True(o.PartloadFldMassFlow < o.FldMassFlow);
            Near((o.Capacity - o.PartloadCapacity) / o.PartloadCapacity * 100, o.PartloadCapacitySpare, 1e-9);
            Assert.True(o.PartloadSurfaceSpare > 0 && o.PartloadFldPressureDrop > 0);
        }

        static void Near(double expected, double actual, double relative)
        {
            Assert.True(Math.Abs(expected - actual) <= relative * Math.Abs(expected), "expected " + expected + ", got " + actual);
        }

        // Air flow referred to the actual density: 3000 m³/h of moist air at 1.2 kg/m³ is
        // 3600 kg/h, of which the dry air is 3600 / (1 + w).
        [Fact]
        public void ReferenceMassFlow_ActualDensity()
        {
            CoilInput input = CoilJobTests.Heater();
            input.ModeAirReferenceMassFlow = 1; input.AirDensityInlet = 1.2;
            CoilOutput o = CoilEngine.Compute(input);
            Near(3600 / (1 + o.AirMoistureContentInlet), o.AirMassFlowInlet, 1e-9);
            Assert.InRange(o.Capacity, 20000, 40000);
        }

        // The geometry cache keeps what the database says: a heater of geometry 6 is certified
        // also when the engine ran an evaporator of that geometry before.
        [Fact]
        public void Certification_AfterAnotherCoilTypeOfTheSameGeometry()
        {
            Coil coil = CoilEngine.Create();
            CoilInput evaporator = CoilJobTests.Evaporator();
            evaporator.GeometryID = 6; evaporator.TubeMaterialID = 2; evaporator.TubeThickness = 0.35; evaporator.FinDistance = 2.5; evaporator.FinThickness = 0.12;
            CoilOutput first = new CoilOutput();
            Reflect.Call(coil, "ComputeChecked", evaporator, first, 1);
            Assert.Equal(0, first.VallavioCertified);
            CoilOutput heater = new CoilOutput();
            Reflect.Call(coil, "ComputeChecked", CoilJobTests.Heater(), heater, 1);
            Assert.Equal(1, heater.VallavioCertified);
        }

        // The step-by-step cooler that searches the water inlet temperature for a given flow and
        // outlet temperature: the water's enthalpy rise carries the capacity.
        [Fact]
        public void Cooler_WaterInletForGivenFlowAndOutlet()
        {
            CoilInput input = CoilJobTests.Cooler();
            input.ModeFluidFlow = 3; input.FldMassFlow = 2500;
            CoilOutput o = CoilEngine.Compute(input, 1040);
            Assert.Equal(12, o.FldTemperatureOutlet, 6);
            Assert.InRange(o.FldTemperatureInlet, 0, 12);
            Near(o.Capacity, o.FldMassFlow / 3600 * (o.FldEnthalpyOutlet - o.FldEnthalpyInlet), 0.01);
        }

        // LoadSpecialDataBase: a file replaces the internal database only when DatabaseDecrypt
        // reads it; its DES key, all zero bytes, is a known weak key that DES refuses, so every
        // file is refused and the internal database comes back, as it does for an empty location.
        [Fact]
        public void LoadSpecialDataBase()
        {
            Assert.Throws<CryptographicException>(() => new DESCryptoServiceProvider().Key = new byte[8]);
            Coil coil = CoilEngine.Create();
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, new UnicodeEncoding().GetBytes("<?xml version=\"1.0\" standalone=\"yes\"?><NewDataSet><tbl_Geometry><GeometryID>1001</GeometryID></tbl_Geometry></NewDataSet>"));
            try
            {
                Exception ex = Assert.ThrowsAny<Exception>(() => coil.LoadSpecialDataBase(path));
                Assert.Equal("The special database could not be loaded", ex.Message);
                Assert.Equal("F 25x22-3/8 C S", coil.GetGeometryName(6));
                coil.LoadSpecialDataBase("");
                Assert.Equal("M 40x35-1/2 F G", coil.GetGeometryName(52));
            }
            finally
            {
                File.Delete(path);
            }
        }

        // The password check stays in force behind the licence: ComputeShunt, which checks only
        // the password, refuses an engine without one with error 57, and ComputeAirPressureDrop
        // refuses with the licence error 1012.
        [Fact]
        public void PasswordAndLicenceRefuse()
        {
            Coil coil = CoilEngine.Create();
            CoilInput input = CoilJobTests.Heater();
            input.AirTemperatureOutlet = 15; input.ErrorThrowException = 1;
            CoilOutput output = new CoilOutput();
            coil.ComputeShunt(1, input, output);
            Assert.Equal(57, output.ErrorNumber);
            Assert.Equal(0, output.Capacity);

            Exception ex = Assert.ThrowsAny<Exception>(() => coil.ComputeAirPressureDrop(input));
            Assert.Equal(1012, Reflect.ErrorNumber(ex));
        }
    }

    [Collection("Calterex coil database")]
    public class FluidPropertyTests
    {
        // Water from the mixture tables (id 0, no antifreeze): a node at 20 °C, a linear blend at
        // 22.5 °C, and the table's end at 150 °C.
        [Fact]
        public void Water_FromTheMixtureTables()
        {
            FluidMixtures water = new FluidMixtures();
            FluidMixtures.MixtureDataPoint at20 = water.GetMixtureDataAllVariables(0, 0, 293.15);
            Assert.Equal(998.3, at20.rho, 1);
            Assert.Equal(4184, at20.Cp, 0);
            Assert.Equal(1.0e-3, at20.Viscosity, 4);
            Assert.Equal(0.598, at20.K, 3);
            Assert.Equal(at20.Cp * at20.Viscosity / at20.K, at20.Pr, 9);
            double at25 = water.GetMixtureDataAllVariables(0, 0, 298.15).rho;
            Assert.Equal((at20.rho + at25) / 2, water.GetMixtureDataAllVariables(0, 0, 295.65).rho, 6);
            Exception ex = Assert.ThrowsAny<Exception>(() => water.GetMixtureDataAllVariables(0, 0, 433.15));
            Assert.Equal("The temperature is outside the calculation range for the selected fluid mixture", ex.Message);
        }

        // One property at a time at the table's last temperature (150 °C), as the coil's mean
        // fluid look-ups ask: the stored point, the same as the full read gives.
        [Fact]
        public void Water_SinglePropertyAtTheTableEnd()
        {
            FluidMixtures water = new FluidMixtures();
            Assert.Equal(917.063, water.GetMixtureDataSingleVariable(0, 0, 423.15, FluidMixtures.Variable.rho), 3);
            Assert.Equal(water.GetMixtureDataAllVariables(0, 0, 423.15).Viscosity, water.GetMixtureDataSingleVariable(0, 0, 423.15, FluidMixtures.Variable.Vs), 12);
        }

        // Pr asked alone, between table points (22.5 °C): the same Cp·μ/k as the full read gives.
        [Fact]
        public void Water_SinglePrandtlNumber()
        {
            FluidMixtures water = new FluidMixtures();
            Assert.Equal(water.GetMixtureDataAllVariables(0, 0, 295.65).Pr, water.GetMixtureDataSingleVariable(0, 0, 295.65, FluidMixtures.Variable.Pr), 9);
        }

        static object Refprop(string method, params object[] args)
        {
            Type type = typeof(Coil).Assembly.GetType("Calterex.LordeRio.RefpropInterpolation");
            Type[] types = Array.ConvertAll(args, a => a.GetType());
            return type.GetMethod(method, types).Invoke(Activator.CreateInstance(type, true), args);
        }

        static double Get(object result, string field)
        {
            return Convert.ToDouble(result.GetType().GetField(field).GetValue(result));
        }

        // Ammonia's saturation curves (0 °C: 429.4 kPa, 1262 kJ/kg to evaporate), the vapour
        // next to the dew curve at 600 kPa, and dry air at 20 °C, 101.325 kPa.
        [Fact]
        public void RefrigerantAndAir_FromThePropertyTables()
        {
            object liquid = Refprop("TemperaturePhase", 7, 273.15, 1);
            object vapour = Refprop("TemperaturePhase", 7, 273.15, 2);
            Assert.InRange(Get(liquid, "P"), 429.0e3, 429.8e3);
            Assert.InRange(Get(vapour, "H") - Get(liquid, "H"), 1257e3, 1267e3);
            Assert.Equal(273.15, Get(Refprop("PressurePhase", 7, Get(liquid, "P"), 1), "T"), 0);

            object superheated = Refprop("TemperaturePressure", 7, 285.0, 600000.0);
            Assert.Equal("Vapor", superheated.GetType().GetField("phase").GetValue(superheated).ToString());
            Assert.InRange(Get(superheated, "rho"), 4.3, Get(Refprop("PressurePhase", 7, 600000.0, 2), "rho"));

            object air = Refprop("TemperaturePressure", 1, 293.15, 101325.0);
            Assert.Equal(1.204, Get(air, "rho"), 2);
            Assert.Equal(1006, Get(air, "Cp"), 0);
            Assert.Equal(0.71, Get(air, "Pr"), 2);
            Assert.ThrowsAny<Exception>(() => Refprop("TemperaturePressure", 1, 400.0, 101325.0));
        }
    }
}
