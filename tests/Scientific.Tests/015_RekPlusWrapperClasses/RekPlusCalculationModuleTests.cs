using System;
using RekPlus.WrapperClasses.Data;
using RekPlus.WrapperClasses.Modules;
using Xunit;

namespace Scientific.Tests.RekPlusWrapper
{
    public class RekPlusCalculationModuleTests
    {
        /// <summary>
        /// Both air streams use the same flow so that the supply and exhaust sides balance.
        /// </summary>
        static RekPlusWrapperCalculationData Winter(bool combi = false)
        {
            return new RekPlusWrapperCalculationData
            {
                combi = combi, si = true, type = 1, airPressure = 1013.25, packageWidth = 120,
                bypassBlindedSite = 1, bypassMountingEdgeSize = 1,
                stdAirVolume_supplyIn = 4000, temperature_supplyIn = -10, relHumidity_supplyIn = 80,
                stdAirVolume_exhaustIn = 4000, temperature_exhaustIn = 22, relHumidity_exhaustIn = 45
            };
        }

        [Fact]
        public void Calculate_PlainRecuperator_CopiesResults()
        {
            var data = Winter();

            new RekPlusCalculationModule().Calculate(data);

            Assert.Equal(1, data.status);
            Assert.InRange(data.temperature_supplyOut, 5, 22);
            Assert.InRange(data.temperature_exhaustOut, -10, 10);
            Assert.InRange(data.exchangeEfficiencyWet_supply, data.exchangeEfficiencyDry_supply, 1);
            Assert.True(data.condensation_exhaustOut > 0);
            Assert.True(data.airVolume_supplyIn > 0); // the model's actual flow replaces the unset input
            Assert.Matches("^BP[0-9]+RT$", data.bypassCode); // both bypass bytes reached the engine
            Assert.Equal("", data.warnings ?? "");
        }

        [Fact]
        public void Calculate_Combi_UsesTheCombiCalculator()
        {
            var plain = Winter(false);
            var combi = Winter(true);

            new RekPlusCalculationModule().Calculate(plain);
            new RekPlusCalculationModule().Calculate(combi);

            // The combi package is two packages in series, so it is twice as long and more
            // efficient.
            Assert.Equal(2 * plain.packageLength, combi.packageLength);
            Assert.True(combi.exchangeEfficiencyDry_supply > plain.exchangeEfficiencyDry_supply);
        }

        [Fact]
        public void Calculate_AbsHumidityFlags_TakeTheAbsoluteHumidityPassedIn()
        {
            var plain = Winter();
            var flagged = Winter();
            flagged.uiAbsHumidity_supply = true; flagged.uiAbsHumidity_exhaust = true;

            new RekPlusCalculationModule().Calculate(plain);
            // The absolute humidities are taken from the plain run, so the flagged run should
            // reach the same outlet state.
            flagged.absHumidity_supplyIn = plain.absHumidity_supplyIn; flagged.absHumidity_exhaustIn = plain.absHumidity_exhaustIn;
            flagged.relHumidity_supplyIn = 10; flagged.relHumidity_exhaustIn = 10; // not read with the flags set
            new RekPlusCalculationModule().Calculate(flagged);

            Assert.Equal(1, flagged.status);
            // The module writes the relative humidity back from the absolute one, so the 10 %
            // inputs return to 80 and 45.
            Assert.Equal(80, flagged.relHumidity_supplyIn, 6);
            Assert.Equal(45, flagged.relHumidity_exhaustIn, 6);
            Assert.Equal(plain.temperature_supplyOut, flagged.temperature_supplyOut, 6);
        }

        [Theory]
        [InlineData(100, 9800, 1, 2, "face velocity")]  // results with warnings
        [InlineData(120, 4000, 3, 4, "type")]           // error: no results
        public void Calculate_WarningsAndErrorsFollowStatus(double width, double flow, int type, int status, string text)
        {
            var data = Winter();
            data.packageWidth = width; data.type = type;
            data.stdAirVolume_supplyIn = flow; data.stdAirVolume_exhaustIn = flow;
            // The "old" sentinels show that the module replaces both texts and clears the one not
            // in use.
            data.warnings = "old"; data.errors = "old";
            data.temperature_supplyOut = -99;

            new RekPlusCalculationModule().Calculate(data);

            Assert.Equal(status, data.status);
            // Status 2 fills the warnings and status 4 fills the errors.
            string filled = status == 2 ? data.warnings : data.errors, empty = status == 2 ? data.errors : data.warnings;
            Assert.Contains(text, filled);
            Assert.EndsWith(". ", filled);
            Assert.Equal("", empty);
            // Results are copied on status 2 and left alone on status 4.
            Assert.Equal(status == 2, data.temperature_supplyOut != -99);
        }

        [Fact]
        public void Calculate_BypassInputOutsideByte_Throws()
        {
            var data = Winter();
            // A value of 256 does not fit a byte, and the conversion is checked, so it throws
            // instead of wrapping.
            data.bypassBlindedSite = 256;

            Assert.Throws<OverflowException>(() => new RekPlusCalculationModule().Calculate(data));
        }
    }
}
