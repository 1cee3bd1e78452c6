using System;
using System.Threading.Tasks;
using Vallavio.EnergyClasses.Data;
using Vallavio.EnergyClasses.Interfaces;
using Vallavio.EnergyClasses.Modules;
using Xunit;

namespace Scientific.Tests.Vallavio
{
    /// <summary>
    /// Each test builds fresh input from Winter or Summer. The modules write results into the
    /// object they are given and also overwrite some of its inputs, as the one-sided tests show by
    /// reading zeroed inputs back. A data object is therefore never shared between two
    /// calculations.
    /// </summary>
    public class EnergyClassTests
    {
        // A supply-and-exhaust unit with heat recovery, as a host would fill it.
        static EECWinterCalculationData Winter()
        {
            return new EECWinterCalculationData
            {
                InputVUType = EECVUType.UVU, InputWinterAirTemperature = -10,
                InputAirVolumeFlowSUP = 5000, InputAirVolumeFlowETA = 5000,
                InputTotalStaticPressureSUP = 700, InputTotalStaticPressureETA = 650,
                InputInternalStaticPressureSUP = 450, InputInternalStaticPressureETA = 400,
                InputFanPowerInputSUP = 1.6, InputFanPowerInputETA = 1.5,
                InputAirVelocitySUP = 2.2, InputAirVelocityETA = 2.2,
                InputHRSTemperatureEfficiencySUP = 78, InputHRSTemperatureEfficiencyETA = 78,
                InputHRSPressureDropSUP = 160, InputHRSPressureDropETA = 160,
            };
        }

        /// <summary>
        /// The same unit as Winter, plus the outside summer air, the humidity efficiencies and the
        /// pressure drops with the bypass open, so both modules rate one unit.
        /// </summary>
        static EECSummerCalculationData Summer()
        {
            return new EECSummerCalculationData
            {
                InputVUType = EECVUType.UVU, InputWinterAirTemperature = -10,
                InputAirDryBulbTemperature = 32, InputAirHumidityValue = 40,
                InputHumidityValueType = EECHumidityInput.relative_humidity,
                InputAirVolumeFlowSUP = 5000, InputAirVolumeFlowETA = 5000,
                InputTotalStaticPressureSUP = 700, InputTotalStaticPressureETA = 650,
                InputInternalStaticPressureSUP = 450, InputInternalStaticPressureETA = 400,
                InputFanPowerInputSUP = 1.6, InputFanPowerInputETA = 1.5,
                InputAirVelocitySUP = 2.2, InputAirVelocityETA = 2.2,
                InputHRSTemperatureEfficiencySUP = 78, InputHRSTemperatureEfficiencyETA = 78,
                InputHRSHumidityEfficiencySUP = 70, InputHRSHumidityEfficiencyETA = 70,
                InputHRSPressureDropSUP = 160, InputHRSPressureDropETA = 160,
                InputHRSPressureDropBypassOnSUP = 40, InputHRSPressureDropBypassOnETA = 40,
            };
        }

        /// <summary>
        /// Calculate fills in the object it is given. Returning that object lets a test read a
        /// result in the same expression.
        /// </summary>
        static EECWinterCalculationData CalcWinter(EECWinterCalculationData d)
        {
            new EECWinterCalculationModule().Calculate(d);
            return d;
        }

        static EECSummerCalculationData CalcSummer(EECSummerCalculationData d)
        {
            new EECSummerCalculationModule().Calculate(d);
            return d;
        }

        [Fact]
        public void WinterModuleGivesTheClass()
        {
            var d = CalcWinter(Winter());
            Assert.Equal(EECerror.none, d.ResultError);
            Assert.Equal(EECclass.A, d.ResultEECClass);
            // Without a precision argument, xUnit compares doubles exactly. The exact asserts
            // therefore expect results that already carry only the digits shown.
            Assert.Equal(15.65, d.ResultFpe, 10);
            Assert.Equal(0.93, d.ResultFsPref);
            Assert.Equal(104.3, d.ResultDeltaPxSUP);
            Assert.Equal(-70, d.ResultDeltaPySUP);
            Assert.Equal(1.7136, d.ResultPsupRef);
        }

        [Fact]
        public void SummerModuleGivesTheClass()
        {
            var d = CalcSummer(Summer());
            Assert.Equal(EECerror.none, d.ResultError);
            Assert.Equal(EECclass.A, d.ResultEECClass);
            Assert.Equal(4.74, d.ResultFpeDB, 10);
            Assert.Equal(2.47, d.ResultFpedwp, 2);
            Assert.Equal(0.657, d.ResultFTH, 3);
            Assert.Equal(0, d.ResultFspBypass);
            // (78 - (0.657 * 78 + 0.343 * 70)) * (4.74 + 2.47)
            Assert.Equal(19.8, d.ResultDeltaPzSUP);
            Assert.Equal(-70, d.ResultDeltaPyHRSSUP);
            Assert.Equal(-190, d.ResultDeltaPyHRSBypassSUP);
            Assert.Equal(-70, d.ResultDeltaPySUP);
        }

        [Fact]
        public void SupplyOnlyUnitZeroesTheExhaustSide()
        {
            var d = Winter();
            d.InputVUType = EECVUType.UVU_SUP;
            CalcWinter(d);
            // A supply-only unit has its exhaust inputs and its supply heat-recovery inputs zeroed
            // in the input object itself, not just ignored.
            Assert.Equal(0, d.InputAirVolumeFlowETA);
            Assert.Equal(0, d.InputFanPowerInputETA);
            Assert.Equal(0, d.InputHRSPressureDropSUP);
            Assert.Equal(0, d.InputHRSTemperatureEfficiencySUP);
            Assert.Equal(0, d.ResultPetaRef);
            // No heat recovery: Py is the whole reference credit, Pz the whole class efficiency.
            Assert.Equal(-170, d.ResultDeltaPySUP);
            Assert.Equal(EECclass.E, d.ResultEECClass);
        }

        [Fact]
        public void ExhaustOnlyUnitZeroesTheSupplySide()
        {
            var d = Winter();
            d.InputVUType = EECVUType.UVU_ETA;
            d.InputElectricReHeater = true;
            d.InputAirMixingRatio = 40;
            CalcWinter(d);
            Assert.Equal(0, d.InputAirVolumeFlowSUP);
            Assert.Equal(0, d.InputFanPowerInputSUP);
            // The reheater and the mixing ratio are cleared too, so they add nothing to an
            // exhaust-only unit.
            Assert.False(d.InputElectricReHeater);
            Assert.Equal(0, d.InputAirMixingRatio);
            Assert.Equal(0, d.ResultPsupRef);
            Assert.Equal(0, d.ResultFpe);
            Assert.Equal(EECclass.B_arrow_up, d.ResultEECClass);
        }

        [Theory]
        [InlineData(EECVUType.UVU, 9.0, EECclass.A_plus)]
        [InlineData(EECVUType.UVU, 9.5, EECclass.C_arrow)]
        [InlineData(EECVUType.UVU_ETA, 12.0, EECclass.B_arrow_up)]
        public void IsaPlusAboveNineDegreesWinterTemperature(EECVUType type, double winterTemperature, EECclass expected)
        {
            var d = Winter();
            d.InputVUType = type;
            d.InputWinterAirTemperature = winterTemperature;
            CalcWinter(d);
            Assert.Equal(expected, d.ResultEECClass);
            // ISA+ drops the heat recovery of a UVU and leaves Py and Pz at 0.
            if (type == EECVUType.UVU)
            {
                // Only 9.5 crosses the bound, while 9.0 keeps heat recovery, so ISA+ starts
                // strictly above 9 degrees.
                var isaPlus = expected == EECclass.C_arrow;
                Assert.Equal(isaPlus, d.InputHRSPressureDropETA == 0);
                Assert.Equal(isaPlus, d.ResultDeltaPyETA == 0 && d.ResultDeltaPzETA == 0);
            }
        }

        [Theory]
        [InlineData(EECVUType.UVU, true, EECerror.wrong_input)]
        [InlineData(EECVUType.UVU, false, EECerror.wrong_input)]
        [InlineData(EECVUType.UVU_SUP, true, EECerror.none)]
        [InlineData(EECVUType.UVU_ETA, false, EECerror.none)]
        public void ZeroFlowIsWrongInputOnAUsedSide(EECVUType type, bool exhaust, EECerror expected)
        {
            var w = Winter();
            var s = Summer();
            w.InputVUType = s.InputVUType = type;
            if (exhaust) w.InputAirVolumeFlowETA = s.InputAirVolumeFlowETA = 0;
            else w.InputAirVolumeFlowSUP = s.InputAirVolumeFlowSUP = 0;
            Assert.Equal(expected, CalcWinter(w).ResultError);
            Assert.Equal(expected, CalcSummer(s).ResultError);
        }

        [Theory]
        [InlineData(1.4, EECclass.A_plus)]
        [InlineData(1.8, EECclass.B)]
        [InlineData(2.2, EECclass.C)]
        [InlineData(2.6, EECclass.D)]
        [InlineData(3.0, EECclass.E)]
        public void ClassFallsAsFanPowerRises(double fanPower, EECclass expected)
        {
            var d = Winter();
            // Both sides get the same fan power. From the base of 1.6 and 1.5, which gives A, each
            // rise of 0.4 drops the class by at least one step: 1.4 gives A+, 1.8 B and 3.0 E.
            d.InputFanPowerInputSUP = d.InputFanPowerInputETA = fanPower;
            Assert.Equal(expected, CalcWinter(d).ResultEECClass);
        }

        [Theory]
        // (73 - 70) * 15.65 at class B; the reheater adds 5 points and the unit falls to C.
        [InlineData(false, 0, EECclass.B, 46.9)]
        [InlineData(true, 0, EECclass.C, 46.9)]
        // A mixing ratio of 40 keeps 0.6 of Pz; 95 is capped at 85 and keeps 0.15 (class A: 8 points).
        [InlineData(false, 40, EECclass.B, 28.2)]
        [InlineData(false, 95, EECclass.A, 18.8)]
        public void ReheaterAndMixingRatioTerms(bool reheater, double mixingRatio, EECclass expected, double deltaPz)
        {
            var d = Winter();
            // An efficiency of 70 instead of 78 puts the unit at class B, so the reheater and
            // mixing terms can be seen moving it.
            d.InputHRSTemperatureEfficiencySUP = d.InputHRSTemperatureEfficiencyETA = 70;
            d.InputElectricReHeater = reheater;
            d.InputAirMixingRatio = mixingRatio;
            CalcWinter(d);
            Assert.Equal(expected, d.ResultEECClass);
            Assert.Equal(deltaPz, d.ResultDeltaPzSUP);
        }

        [Fact]
        public void ZeroAvailablePressureStillGivesAClass()
        {
            // ISA+ leaves only Px, which reaches the whole 1 Pa at 100 m/s: nothing is left for the
            // fan, so the reference power is clamped (it was 0 on both sides and no class came out).
            var d = Winter();
            d.InputWinterAirTemperature = 10;
            d.InputTotalStaticPressureSUP = d.InputTotalStaticPressureETA = 1;
            d.InputInternalStaticPressureSUP = d.InputInternalStaticPressureETA = 1;
            d.InputAirVelocitySUP = d.InputAirVelocityETA = 100;
            CalcWinter(d);
            Assert.Equal(1, d.ResultDeltaPxSUP);
            Assert.True(d.ResultPsupRef > 0);
            Assert.Equal(EECclass.E_arrow, d.ResultEECClass);
        }

        [Fact]
        public void TinyFlowWithNoAvailablePressureStillEnds()
        {
            // At 100 m3/h the clamped 0.1 Pa gives a negative first efficiency, whose log is NaN.
            var d = Winter();
            d.InputWinterAirTemperature = 10;
            d.InputTotalStaticPressureSUP = d.InputTotalStaticPressureETA = 1;
            d.InputInternalStaticPressureSUP = d.InputInternalStaticPressureETA = 1;
            d.InputAirVelocitySUP = d.InputAirVelocityETA = 100;
            d.InputAirVolumeFlowSUP = d.InputAirVolumeFlowETA = 100;
            // The calculation runs on another task with a time limit, so a loop that never ends
            // fails this test instead of hanging the whole run.
            Assert.True(Task.Run(() => CalcWinter(d)).Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal(EECclass.E_arrow, d.ResultEECClass);
        }

        [Fact]
        public void BrentFindsABracketedRootOnly()
        {
            // The ends may come in either order.
            Assert.Equal(Math.Sqrt(2), EECWinterCalculationModule.FindRootBrent(x => x * x - 2, 2, 0, 1e-12, 1e-12), 9);
            // Brent's method needs the function to change sign between the ends. x * x + 1 is
            // positive everywhere, so the call throws.
            var e = Assert.Throws<Exception>(() => EECWinterCalculationModule.FindRootBrent(x => x * x + 1, -1, 2, 1e-12, 1e-12));
            Assert.Equal("The root is not bracketed", e.Message);
        }

        [Theory]
        // The same summer air, 32 C with a 20 C dew point, given four ways.
        [InlineData(EECHumidityInput.dew_point_temperature, 20.0)]
        [InlineData(EECHumidityInput.relative_humidity, 49.15)]
        [InlineData(EECHumidityInput.absolute_humidity, 14.70)]
        [InlineData(EECHumidityInput.wet_bulb_temperature, 23.49)]
        public void SummerHumidityKindsGiveTheSameDewPointFactor(EECHumidityInput kind, double value)
        {
            var d = Summer();
            d.InputHumidityValueType = kind;
            d.InputAirHumidityValue = value;
            CalcSummer(d);
            // A band rather than one value is checked, since each of the four inputs is given only
            // to two decimals.
            Assert.InRange(d.ResultFpedwp, 7.93, 7.97);
            Assert.Equal(EECclass.B, d.ResultEECClass);
        }

        [Fact]
        public void SummerAirWithoutLoadUsesTheBypass()
        {
            // 24 C and 50 percent is below the indoor reference in both dry bulb and dew point.
            var d = Summer();
            d.InputAirDryBulbTemperature = 24;
            d.InputAirHumidityValue = 50;
            CalcSummer(d);
            Assert.Equal(1, d.ResultFspBypass);
            Assert.Equal(0, d.ResultFpeDB + d.ResultFpedwp);
            // With the bypass fully open, the plain pressure term is the bypass one: the 40 Pa
            // bypass drop less 250.
            Assert.Equal(d.ResultDeltaPyHRSBypassSUP, d.ResultDeltaPySUP);
            Assert.Equal(40 - 250, d.ResultDeltaPySUP);
            Assert.Equal(0, d.ResultDeltaPzSUP);
            Assert.Equal(EECclass.A_plus, d.ResultEECClass);
        }

        [Theory]
        [InlineData(EECHumidityInput.relative_humidity, 0)]
        [InlineData(EECHumidityInput.relative_humidity, 101)]
        [InlineData(EECHumidityInput.dew_point_temperature, 33)]
        public void SummerHumidityOutsideDryAndSaturatedIsWrongInput(EECHumidityInput kind, double value)
        {
            var d = Summer();
            d.InputHumidityValueType = kind;
            d.InputAirHumidityValue = value;
            Assert.Equal(EECerror.wrong_input, CalcSummer(d).ResultError);
        }
    }
}
