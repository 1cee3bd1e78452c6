using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Scientific.Tests.TorvotorBlackbox
{
    // Inside the namespace, so that Rotor is this part's class and not 016's namespace.
    using Torvotor.Blackbox;

    public class TorvotorTests
    {
        // Sample price file shipped with 007, copied next to Torvotor.Blackbox.dll.
        static readonly string Prices = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TorvotorPrices.txt");

        static string Data(string name)
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "tests", "data")))
                dir = dir.Parent;
            return Path.Combine(dir.FullName, "tests", "data", "007_TorvotorBlackbox", name);
        }

        static Rotor Make(string type, double wellHeight, double volume, double tOut, double rhOut, double tExh, double rhExh, out int code)
        {
            var r = new Rotor();
            r.setRotorData(type, 10, 1000, wellHeight, 200);
            code = r.setFlowData(volume, tOut, rhOut, volume, tExh, rhExh, 1013.25, 1.2);
            return r;
        }

        static double Balance(Rotor r)
        {
            // Enthalpy gained by the supply minus that given by the exhaust, kW, with the free
            // water leaving at the cooled side's temperature.
            double tDrain = r.TemperatureOutdoor > r.TemperatureExhaust ? r.TemperatureSupply : r.TemperatureWaste;
            return r.AirmassSupply * (r.EnthalpySupply - r.EnthalpyOutdoor) - r.AirMassExhaust * (r.EnthalpyExhaust - r.EnthalpyWaste)
                   + r.FreeWater / 3600 * 4.19 * tDrain;
        }

        [Theory]
        [InlineData(-10, 90, 22, 30)]   // winter: exhaust condenses, water goes to the supply
        [InlineData(32, 60, 24, 50)]    // summer: the supply is cooled
        public void Performance_OfAnST1Rotor_BalancesEnergyWithinTheInletTemperatures(double tOut, double rhOut, double tExh, double rhExh)
        {
            var r = Make("ST1", 2.0, 2500, tOut, rhOut, tExh, rhExh, out int code);

            Assert.Equal(0, code);
            Assert.InRange(r.EfficiencyTemperatureSupply, 70, 85);
            Assert.InRange(r.TemperatureSupply, Math.Min(tOut, tExh), Math.Max(tOut, tExh));
            Assert.InRange(r.TemperatureWaste, Math.Min(tOut, tExh), Math.Max(tOut, tExh));
            Assert.Equal(0, Balance(r), 3);
            Assert.InRange(r.PressuredropSupply, 60, 150);
            Assert.Equal(r.RecoveryEnthalpy, r.AirmassSupply * (r.EnthalpySupply - r.EnthalpyOutdoor), 6);
            if (tOut < tExh)
            {
                Assert.True(r.HumidityAbsoluteSupply > r.HumidityAbsoluteOutdoor);
                Assert.Equal(100, r.HumidityRelativeWaste, 1);
            }
        }

        [Fact]
        public void Condensate_BeyondWhatTheSupplyCanTakeUp_IsFreeWater()
        {
            // The supply takes up water only to saturation at its wet bulb (Fxf); the rest drains.
            var r = Make("ST1", 2.0, 2500, -20, 90, 22, 60, out _);

            Assert.InRange(r.FreeWater, 1, 30);
            Assert.True(r.HumidityRelativeSupply < 100);
            Assert.Equal(0, Balance(r), 3);
        }

        [Theory]
        [InlineData(400, -1)]    // face velocity below 0.8 m/s
        [InlineData(2500, 0)]
        [InlineData(7200, 3)]    // pressure drop over 250 Pa
        [InlineData(9000, 2)]    // pressure drop over 300 Pa
        public void Calculate_ReturnsTheCodeOfVelocityAndPressureDrop(double volume, int expected)
        {
            Make("ST1", 2.0, volume, -10, 90, 22, 30, out int code);
            Assert.Equal(expected, code);
        }

        [Fact]
        public void Leakage_IsCalculatedOnlyWhenUserDefined()
        {
            var off = Make("ST1", 2.0, 2500, -10, 90, 22, 30, out _);
            var on = new Rotor();
            on.setRotorDataLeak("ST1", 10, 1000, 2.0, 200, Rotor.ePurgeAngle.paNone, 200, "");
            on.setFlowData(2500, -10, 90, 2500, 22, 30, 1013.25, 1.2);

            Assert.Equal(1, off.OutdoorAirCorrectionFactor);
            Assert.Equal(0, off.ExhaustAirTransferRatio);
            Assert.True(on.OutdoorAirCorrectionFactor > 1);
            Assert.True(on.ExhaustAirTransferRatio > 0);
            Assert.Equal(off.TemperatureSupply, on.TemperatureSupply, 9);
            var flow = typeof(Rotor).GetProperty("AirFlowOutdoorCorrectedOACF", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal(0d, (double)flow.GetValue(off));
            Assert.Equal(2500 * on.OutdoorAirCorrectionFactor, (double)flow.GetValue(on), 6);
        }

        [Fact]
        public void WellHeightM_BlendsOneThirdNAndTwoThirdsL()
        {
            var n = Make("SC1", 2.0, 2500, -10, 90, 22, 30, out _);
            var l = Make("SC1", 1.7, 2500, -10, 90, 22, 30, out _);
            var m = Make("SC1", 1.8, 2500, -10, 90, 22, 30, out _);

            Assert.True(l.EfficiencyTemperatureSupply > n.EfficiencyTemperatureSupply);
            Assert.Equal((n.EfficiencyTemperatureSupply + 2 * l.EfficiencyTemperatureSupply) / 3, m.EfficiencyTemperatureSupply, 9);
            Assert.Equal((n.PressuredropSupply + 2 * l.PressuredropSupply) / 3, m.PressuredropSupply, 9);
        }

        [Fact]
        public void UnknownRotorType_RaisesItsError()
        {
            var r = new Rotor();
            var e = Assert.ThrowsAny<Exception>(() => r.setRotorData("XX1", 10, 1000, 2.0, 200));
            Assert.Contains("not defined", e.Message);
        }

        [Fact]
        public void WeightAndSmallestCasing_OfA1000mmRotor()
        {
            var r = Make("ST1", 2.0, 2500, -10, 90, 22, 30, out _);
            var drive = new Driveunit { Diameter = 1000, RotorType = "ST1", Drivetype = Driveunit.Drives.driveConstT };
            drive.SetMotorVoltage(Driveunit.Voltage.v3x400);
            drive.SetMotorFreq(Driveunit.Freq.f50);
            int h = 0, w = 0, l = 0;
            var casing = new Casing();
            casing.SmallestPossibleCasing(1000, "CS", Rotor.RotorDepth.d200, drive, ref h, ref w, ref l);

            Assert.InRange(r.getWeight(), 30, 45);
            Assert.Equal(new[] { 1100, 1100, 290 }, new[] { h, w, l });
            Assert.Equal(3.4, drive.getWeight());
        }

        [Fact]
        public void ClosedSidePanels_WeighHeightTimesLengthTimesDepth()
        {
            var c = new Casing { CasingType = "CS", Height = 1100, Length = 1100, Depth = 290, ConnectionPlates = Casing.eDuctconnections.dcNone };
            double open = c.getWeight();
            c.ClosedSidePanels = true;
            Assert.Equal(1.1 * 1.1 * 0.29 * 12 * 4, c.getWeight() - open, 9);
        }

        [Fact]
        public void Prices_FromTheSamplePriceFile()
        {
            var r = Make("ST1", 2.0, 2500, -10, 90, 22, 30, out _);
            var drive = new Driveunit { Diameter = 1000, RotorType = "ST1", Drivetype = Driveunit.Drives.driveConstT };
            drive.SetMotorVoltage(Driveunit.Voltage.v3x400);
            drive.SetMotorFreq(Driveunit.Freq.f50);
            var casing = new Casing { CasingType = "CS", Height = 1100, Length = 1100, Depth = 290, Diameter = 1000 };
            var acc = new Accessory { RotorDiameter = 1000, InspectionWindow = true, ExtraBrushSealing = true, Insulation = Casing.Insulation.i50 };

            Assert.Equal(12500, r.getPrice(Prices));
            Assert.Equal(3900 + 650 * 1.1 * 1.1, casing.getPrice(Prices), 6);
            Assert.Equal(1450, drive.getPrice(Prices));
            Assert.Equal(850, drive.getBNPPrice(Prices));
            // IW by band 450; SX and Insul50 linear between 500 and 2000 mm: 500 and 1000.
            Assert.Equal(450 + 500 + 1000, acc.getPrice(Prices), 6);
        }

        [Fact]
        public void MissingPrice_Gives999999()
        {
            var sc1 = Make("SC1", 2.0, 2500, -10, 90, 22, 30, out _);
            var st1 = Make("ST1", 2.0, 2500, -10, 90, 22, 30, out _);
            var acc = new Accessory { RotorDiameter = 1000, InspectionWindow = true, Light = true };

            Assert.Equal(999999, sc1.getPrice(Prices));
            Assert.Equal(999999, acc.getPrice(Prices));
            Assert.Equal(999999, st1.getPrice(Data("no such file.txt")));
        }

        [Theory]
        [InlineData("prices_encoded1.txt")]   // modDecode.Decode: the charset, four characters to three bytes
        [InlineData("prices_encoded2.txt")]   // modDecode.Decode2: a length in six characters first
        public void EncodedPriceFile_IsDecoded(string file)
        {
            var r = Make("ST1", 2.0, 2500, -10, 90, 22, 30, out _);
            Assert.Equal(11111, r.getPrice(Data(file)));
        }

        [Fact]
        public void AccessoryKey_MixedCaseConstantsMeetTheirOwnCase()
        {
            var ctor = typeof(Accessory).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(string) }, null);
            var a = (Accessory)ctor.Invoke(new object[] { "iw,Handles,Insul50,DuctC50" });

            Assert.True(a.InspectionWindow);
            Assert.True(a.Handles_);
            Assert.Equal(Casing.Insulation.i50, a.Insulation);
            Assert.Equal(Casing.eDuctconnections.dc50, a.Ductconnections);
        }
    }
}
