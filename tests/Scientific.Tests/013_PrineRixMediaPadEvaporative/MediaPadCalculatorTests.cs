using System;
using System.IO;
using System.Linq;
using PrineRix.MediaPadEvaporative;
using Xunit;

namespace Scientific.Tests.MediaPad
{
    /// <summary>
    /// The media-pad engine's rules on the sample data (password prinerix-sample; units 570 to 2975 mm wide,
    /// 615/1015/2015 mm high; Afo = (W-170)(H-215)/1e6 m2).
    /// </summary>
    public class MediaPadCalculatorTests
    {
        /// <summary>
        /// Every call builds a fresh Calculator on the database copied beside the tests, so no
        /// state carries between calls.
        /// </summary>
        static DataOut Calculate(DataIn dataIn, int mustBeVdi = 0)
        {
            // This is set before the calculation; 0 leaves the VDI rules off.
            dataIn.SetMusBeVdi(mustBeVdi);
            var calc = new Calculator("prinerix-sample", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "prinerixdb.fsd"));
            return calc.CalculateHef2(dataIn);
        }

        static DataIn In(double availableWidth = 800, double availableHeight = 1100, double airFlow = 5000, string model = "HEF2E")
        {
            return new DataIn
            {
                Model = model, PadThickness = 100, AvailableWidth = availableWidth, AvailableHeight = availableHeight,
                AirFlow = airFlow, DryBulbTemperature = 32, RelativeHumidity = 35,
                InletWaterConnectionSideCode = "1", OutletWaterConnectionSideCode = "L"
            };
        }

        [Fact]
        public void LookUps_ListTheSampleData_AndATooSmallSpaceGivesMinusOne()
        {
            var calc = new Calculator("prinerix-sample", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "prinerixdb.fsd"));
            string Fitting(bool allSizes) => string.Join(", ", calc.GetFeasibleHef2Geometries("HEF2E", 100, 800, 1100, false, allSizes)
                .Select(g => g.ExternalWidth + "x" + g.ExternalHeight));

            Assert.Equal(new[] { "HEF2E", "HEF2E-DW" }, calc.GetSupportedHumidifierModels());
            Assert.Equal(new[] { "Cellulose" }, calc.GetSupportedPadMediaTypes("HEF2E"));
            Assert.Equal(new[] { "HuCell" }, calc.GetSupportedPadMedia("HEF2E"));
            Assert.Equal(new[] { 100, 200 }, calc.GetSupportedPadThickness("HEF2E"));
            Assert.Equal("770x1015", Fitting(false));                       // the largest unit only
            Assert.Equal("570x615, 570x1015, 770x615, 770x1015", Fitting(true));
            Assert.Equal(770, calc.GetMaxSupportedPadWidth("HEF2E", "HuCell", 100, 800));
            Assert.Equal(615, calc.GetMaxSupportedPadHeight("HEF2E", "HuCell", 100, 800, 770));
            Assert.Equal(-1, calc.GetMaxSupportedPadWidth("HEF2E", "HuCell", 100, 500)); // narrower than 570
            Assert.Equal(20.49, Calculator.GetWetBulbTemp(32, 35, 0), 2);
        }

        [Theory]
        [InlineData(800, 1100, 0, 0, 770, 1015)]        // largest width, then largest height that fits
        [InlineData(1200, 1100, 0, 0, 1175, 1015)]
        [InlineData(800, 1100, 1175, 615, 1175, 615)]   // a given external size is taken as it is
        public void Geometry_from_available_size_or_given_external_size(double aw, double ah, double ew, double eh, double width, double height)
        {
            var dataIn = In(aw, ah);
            dataIn.ExternalWidth = ew;
            dataIn.ExternalHeight = eh;
            var o = Calculate(dataIn);
            Assert.Equal(0, o.ErrorCode);
            Assert.Equal(width, o.ExternalWidth);
            Assert.Equal(height, o.ExternalHeight);
            // For 770x1015: 5000/3600 = 1.389 m3/s over (600 * 800)/1e6 = 0.48 m2 gives 2.89 m/s.
            Assert.Equal(Math.Round(5000 / 3600.0 / ((width - 170) * (height - 215) / 1e6), 2), o.FaceVelocity);
        }

        [Theory]
        [InlineData("HEF2E", 600, 1100, 5000, "Ac017", 305)]    // staged control on a unit narrower than 670
        [InlineData("HEF2E", 500, 1100, 5000, null, 201)]       // no unit width fits
        [InlineData("HEF2E", 800, 500, 5000, null, 202)]        // the width fits, no height does
        [InlineData("HEF2E", 800, 1100, 10000, null, 108)]      // 5.79 m/s
        [InlineData("HEF2E-DW", 800, 1100, 5000, "Ac005", 303)] // no pump on direct water
        public void Validation_errors(string model, double aw, double ah, double airFlow, string accessory, int code)
        {
            var dataIn = In(aw, ah, airFlow, model);
            // The accessory is switched on by property name, with a boxed int 1, so the property
            // must be an int.
            if (accessory != null) typeof(DataIn).GetProperty(accessory).SetValue(dataIn, 1);
            var o = Calculate(dataIn);
            Assert.Equal(code, o.ErrorCode);
            Assert.False(string.IsNullOrEmpty(o.ErrorDescription));
        }

        [Fact]
        public void Wet_bulb_input_is_kept_and_checked_against_the_dry_bulb()
        {
            var dataIn = In();
            dataIn.UseWetBulbTemperature = true;
            dataIn.WetBulbTemperature = 20.49;
            var o = Calculate(dataIn);
            Assert.Equal(20.49, o.InWetBulbTemp);
            // The relative humidity is derived back from the wet bulb, so a small tolerance is
            // allowed.
            Assert.InRange(o.InRelativeHumidity, 34.8, 35.2);   // 32 C and 35 % give 20.49 C wet bulb

            dataIn.WetBulbTemperature = 33;                     // above the dry bulb
            // A wet bulb above the dry bulb is rejected with code 103.
            Assert.Equal(103, Calculate(dataIn).ErrorCode);
        }

        [Fact]
        public void Wet_bulb_below_zero_takes_the_ice_formula()
        {
            var dataIn = In();
            dataIn.DryBulbTemperature = 6;
            dataIn.UseWetBulbTemperature = true;
            dataIn.WetBulbTemperature = -1;
            var o = Calculate(dataIn);
            Assert.Equal(0, o.ErrorCode);
            Assert.InRange(o.InRelativeHumidity, 16.5, 17.5);   // 6 C dry, -1 C wet (over ice): 17 %, over water 11 %
        }

        [Theory]
        [InlineData(5300, 0, 0, false, false)]   // 3.07 m/s: HuCell needs the eliminator from 3.5 m/s
        [InlineData(6100, 0, 0, true, true)]     // 3.53 m/s
        [InlineData(5300, 24, 0, true, true)]    // VDI: from 3.0 m/s
        [InlineData(4000, 0, 1, false, true)]    // always with eliminator
        public void Droplet_eliminator(double airFlow, int vdi, int always, bool required, bool included)
        {
            var dataIn = In(airFlow: airFlow);
            dataIn.UseAlwaysDropletEliminator = always;
            var o = Calculate(dataIn, vdi);
            Assert.Equal(0, o.ErrorCode);
            Assert.Equal(required, o.IsDropletEliminatorRequired);
            Assert.Equal(included, o.IncludeDropletEliminator);
            // The eliminator adds 150 mm to the unit length.
            Assert.Equal(included ? 450 : 300, o.ExternalLength);
            Assert.Equal(included, o.DropletEliminatorPressureDrop > 0);
            // The total drop must be exactly the panel drop plus the eliminator drop, which is 0
            // without an eliminator.
            Assert.Equal(o.PanelPressureDrop + o.DropletEliminatorPressureDrop, o.TotalPressureDrop);
        }

        [Theory]
        [InlineData("Ac006", 2000, 10000, 570)]   // pump by cassettes: 1975 wide has 3, AC006.3
        [InlineData("Ac018", 800, 5000, 178.4)]   // 120 + 5 % of the unit price 1168
        [InlineData("Ac021", 800, 5000, 490)]     // 230, and it adds the AC005 pump (260)
        public void Accessory_prices(string accessory, double aw, double airFlow, double optionsPrice)
        {
            var dataIn = In(aw, 1100, airFlow);
            typeof(DataIn).GetProperty(accessory).SetValue(dataIn, 1);
            var o = Calculate(dataIn);
            Assert.Equal(0, o.ErrorCode);
            // Six decimals allow for rounding in the percentage surcharge.
            Assert.Equal(optionsPrice, o.Hef2OptionsPriceList, 6);
            Assert.Equal(o.Hef2PriceList + optionsPrice, o.TotalPriceList, 6);
        }

        [Fact]
        public void Direct_water_model_consumes_its_irrigation_without_bleed_off()
        {
            var o = Calculate(In(model: "HEF2E-DW"));
            Assert.Equal(0, o.ErrorCode);
            Assert.Equal("HEF2E-DW-0770-1015-300-0-100-1-L", o.ProductCode);
            Assert.Equal((1168 - 150) * 0.9, o.Hef2PriceList, 6);   // DW list price and multiplier
            Assert.Equal(0, o.BleedOffWaterInLitresPerMin);
            Assert.Equal(o.TotalIrrigation, o.TotalWaterConsumption);
            // On direct water the irrigation is three times the evaporated water, and all of it
            // counts as consumption.
            Assert.Equal(3 * o.EvaporatedWaterInLitresPerMin, o.TotalIrrigation, 2);
            Assert.Equal("-", o.WaterInletConnectionSize);
        }
    }
}
