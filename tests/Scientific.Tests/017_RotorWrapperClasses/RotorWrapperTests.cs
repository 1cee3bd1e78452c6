using Rotor.WrapperClasses.Data;
using Rotor.WrapperClasses.Modules;
using Scientific.Tests.RotorPart;
using Xunit;

namespace Scientific.Tests.RotorWrapper
{
    public class RotorWrapperTests
    {
        [Fact]
        public void Calculate_FillsTheOutputsFromTheRotorCalculation()
        {
            // The product data file is set on the type rather than on an instance, so it has to be
            // in place before the module runs and it stays set for later tests.
            Rotor.Rotor.SetProductDataFile(RotorTests.DataFile);
            var data = new RotorWrapperCalculationData
            {
                referenceAirDensity = 1.2, rotorType = "ALU12", referenceAirPressure = 1013.25, rotationPerMinute = 10,
                purgeSectorExhaustAirPressure = -350, purgeSectorSupplyAirPressure = -120, TM = 1, XM = 1,
                constructionType = "WGV", driveType = "RHX_M1", assemblyPosition = "HOR", rotorCasingSize = "1200",
                casingWidth = "*", casingHeight = "*", sealingType = "D1",
                outdoorAirVolumeFlow = 5000, outdoorAirTemperature = -5, outdoorAirRelativeHumidity = 80,
                extractAirVolumeFlow = 5000, extractAirTemperature = 22, extractAirRelativeHumidity = 40
            };

            new RotorCalculationModule().Calculate(data);

            Assert.InRange(data.SupplyAirTemperature, 10, 20);
            // Moisture only moves between the two streams, so each outgoing absolute humidity must
            // fall between the outdoor and extract values.
            Assert.InRange(data.SupplyAirAbsoluteHumidity, data.OutdoorAirAbsoluteHumidity, data.ExtractAirAbsoluteHumidity);
            Assert.InRange(data.ExhaustAirAbsoluteHumidity, data.OutdoorAirAbsoluteHumidity, data.ExtractAirAbsoluteHumidity);
            Assert.Equal(3, data.PurgeSectorAngle);
            Assert.Equal("H1", data.EfficiencyClass);
            // The code's size part is expected to be 1300/1300 even though the casing width and
            // height are given as "*".
            Assert.Equal("RX ALU12-1300/1300-1200-WGV-RHX_M1", data.rotorTypeCode);
        }
    }
}
