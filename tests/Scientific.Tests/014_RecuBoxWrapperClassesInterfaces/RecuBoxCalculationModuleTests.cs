using System;
using System.IO;
using RecuBox.WrapperClasses.Data;
using RecuBox.WrapperClasses.Modules;
using Xunit;

namespace Scientific.Tests.RecuBoxWrapper
{
    public class RecuBoxCalculationModuleTests
    {
        /// <summary>
        /// HexType 1 gives the plate exchanger and 2 the rotary one; the other inputs are shared.
        /// </summary>
        static RecuBoxWrapperCalculationData Winter(int hexType)
        {
            return new RecuBoxWrapperCalculationData
            {
                HexType = hexType, AtmosphericPressure = 101325, NumberOfParallelUnits = 1,
                SupplyAirFlow = 3000, SupplyTemperature = -5, SupplyRelativeHumidity = 80,
                ExtractAirFlow = 3000, ExtractTemperature = 22, ExtractRelativeHumidity = 40,
                HeatExchangerHeight = 800, HeatExchangerWidth = 800, FinSpacing = 3,
                Diameter = 1200, RotaryMaterial = 1, PressureDifference = 400
            };
        }

        [Fact]
        public void Calculate_PlateExchanger_CopiesRowOfTheEngine()
        {
            var data = Winter(1);
            // This is a sentinel in a rotary-only member, to show that the plate path leaves it
            // untouched.
            data.TotalHRScapacity = -7;

            new RecuBoxCalculationModule().Calculate(data);

            // An ErrorCode of 1 means the engine succeeded and its results were copied.
            Assert.Equal(1, data.ErrorCode);
            Assert.InRange(data.SupplyOutletAirTemperature, 5f, 22f);
            Assert.InRange(data.ExhaustOutletAirTemperature, -5f, 15f);
            Assert.InRange(data.Effectiveness, 0.5f, 1f);
            Assert.True(data.CondensationOnExhaustSide > 0);
            Assert.True(data.EATR > 0); // PressureDifference reached the plate slot 51
            Assert.StartsWith("RBP-", data.CommercialCode);
            Assert.Equal(-7, data.TotalHRScapacity); // rotary member left alone
        }

        [Fact]
        public void Calculate_RotaryExchanger_UsesRotaryLayoutAndMembers()
        {
            var data = Winter(2);
            data.SecondSupplyAirFlow = 3000; data.SecondSupplyTemperature = 32; data.SecondSupplyRelativeHumidity = 40;
            data.SecondExtractAirFlow = 3000; data.SecondExtractTemperature = 26; data.SecondExtractRelativeHumidity = 50;
            // These are sentinels in plate-only members, which the rotary path must not overwrite.
            data.Effectiveness = -7; data.CondensationOnSupplySide = -7;

            new RecuBoxCalculationModule().Calculate(data);

            Assert.Equal(1, data.ErrorCode);
            Assert.True(data.TotalHRScapacity > data.SensibleCapacity); // hygroscopic rotor adds latent heat
            Assert.InRange(data.HumidityEffectiveness, 0.1f, 1f);
            Assert.True(data.OACF > 1); // PressureDifference reached the rotary slot 49
            Assert.StartsWith("RBR-1200", data.CommercialCode);
            Assert.InRange(data.SecondThermalErpEfficiency, 0.5f, 0.99f); // a fraction, not truncated
            Assert.Equal(-7, data.Effectiveness);
            Assert.Equal(-7, data.CondensationOnSupplySide);
        }

        [Fact]
        public void Calculate_EngineErrorCopiesNoResults()
        {
            var data = Winter(1);
            // A zero supply flow makes the engine fail; the sentinel shows that no result is
            // written then.
            data.SupplyAirFlow = 0;
            data.SupplyOutletAirTemperature = -99;

            new RecuBoxCalculationModule().Calculate(data);

            Assert.Equal(-1, data.ErrorCode);
            Assert.Equal(-99, data.SupplyOutletAirTemperature);
        }
    }
}
