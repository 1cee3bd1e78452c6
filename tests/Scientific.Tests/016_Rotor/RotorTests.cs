/*
 * These tests drive the rotor library against the sample data file. They cover full performance,
 * the energy rating and its class thresholds, price and weight, and the product-data look-ups:
 * size choice, section reading and the encrypted variant. They also cover the purge sector and the
 * pressure-drop formula. Many expected numbers are traced from the sample file, so editing that
 * file changes them. The constructor points the library at the file before each test, and tests
 * needing raw data load it through ProductDataProvider.GetProductDataStatic.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Rotor.Basics;
using Rotor.Definitions;
using Rotor.Internal;
using Rotor.ProductData;
using Rotor.ProductData.Ini;
using Xunit;
using RotorCalc = Rotor.Rotor;

namespace Scientific.Tests.RotorPart
{
    /// <summary>
    /// xUnit creates a fresh instance for every test, so the constructor's file setting applies
    /// before each one.
    /// </summary>
    public class RotorTests
    {
        /// <summary>
        /// The sample data file, which the build copies next to Rotor.dll and so next to the tests.
        /// </summary>
        internal static readonly string DataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "aes rev 1.ini");

        /// <summary>
        /// The hang test builds the same definition with only the last two arguments lowered, to
        /// 0.005 and 0.0005.
        /// </summary>
        private static RotorDefinition Definition(string rotorType = "ALU12") =>
            new RotorDefinition(1.2, rotorType, 1013.25, 10, -350, -120, 1, 1);

        /// <summary>
        /// With size "*" the size follows the flow, as the automatic-size test shows; a number
        /// fixes it and a "W*" request derives it from a velocity.
        /// </summary>
        private static RotorUserInput UserInput(string form = "WGV", string size = "*", double purgeAngle = 0) =>
            new RotorUserInput(form, "RHX_M1", "HOR", size, "*", "*", false, purgeAngle, "D1");

        public RotorTests()
        {
            // As a host does: the default look-up refuses the sample file (its date has passed).
            RotorCalc.SetProductDataFile(DataFile);
        }

        [Fact]
        public void CalculateRotorPerformance_HeatsOutdoorAirTowardsExtractAir()
        {
            // Both streams carry 5000; only the second and third values differ between them.
            var result = RotorCalc.CalculateRotorPerformance(Definition(), UserInput(),
                new AirVolumeFlowState(5000, -5, 80), new AirVolumeFlowState(5000, 22, 40));

            var supply = result.CasePerformance.SupplyAir;
            Assert.Empty(result.CasePerformance.Warnings);
            Assert.InRange(supply.TemperatureEfficiency, 0.7, 0.87);
            // The supply temperature is -5 plus the efficiency times the 27 K gap to 22; an
            // efficiency of 0.8 gives 16.6.
            Assert.Equal(-5 + supply.TemperatureEfficiency * 27, supply.Temperature, 6);
            Assert.InRange(supply.PressureDrop, 20, 250);
            Assert.True(result.CasePerformance.RecoveryTotal > result.CasePerformance.RecoverySensible);
            // With purge angle 0 the angle is chosen from the product angles, which gives 3 here,
            // matching the purge test below.
            Assert.Equal(3, result.Purge.PurgeSectorAngle);
        }

        // Run: with the outdoor ratio limited below 0.01 (TM) and extract air above 85 %, a tenth of
        // it never reached 0.001, so the outlet-state pass repeated for ever.
        [Fact]
        public void CalculateRotorPerformance_TinyRatioLimitsAndHumidExtractAir_Ends()
        {
            var definition = new RotorDefinition(1.2, "ALU12", 1013.25, 10, -350, -120, 0.005, 0.0005);
            // Running on a task lets a looping calculation surface as a failed Wait instead of
            // blocking the runner; the task itself is not stopped.
            var run = Task.Run(() => RotorCalc.CalculateRotorPerformance(definition, UserInput(),
                new AirVolumeFlowState(5000, -5, 80), new AirVolumeFlowState(5000, 22, 90)));

            Assert.True(run.Wait(TimeSpan.FromSeconds(30)), "the calculation ends");
            // With the lowered limits almost nothing is recovered, so the efficiency stays between
            // 0 and 0.01.
            Assert.InRange(run.Result.CasePerformance.SupplyAir.TemperatureEfficiency, 0, 0.01);
        }

        [Fact]
        public void CalculateRotorEnergyPerformance_RatesTheRotor()
        {
            var result = RotorCalc.CalculateRotorEnergyPerformance(Definition(), UserInput(), 5000);

            Assert.InRange(result.COP_CoefficientOfPerformance, 20, 200);
            Assert.InRange(result.EOP_EnergyEfficiency, 74, 87);
            // The EOP range starts at 74, the lowest value that still rates H1.
            Assert.Equal("H1", result.EfficiencyClass);
        }

        /// <summary>
        /// The lower bound of each class is inclusive: 74 is H1 but 73.9 is H2, and 60 is H4 but
        /// 59.9 is H5.
        /// </summary>
        [Theory]
        [InlineData(74, "H1")]
        [InlineData(73.9, "H2")]
        [InlineData(65, "H3")]
        [InlineData(60, "H4")]
        [InlineData(59.9, "H5")]
        public void EnergyEfficiencyClass_Thresholds(double eop, string expected)
        {
            Assert.Equal(expected, RotorPerformanceInternal.GetRotorEnergyEfficiencyClass(eop));
        }

        [Fact]
        public void GetRotorInfo_PricesWeighsAndNamesTheRotor()
        {
            // Size "1200" fixes the rotor size and skips the choice by flow.
            var info = RotorCalc.GetRotorInfo(Definition(), UserInput(size: "1200"), 5000);

            Assert.False(info.Price.HasError);
            Assert.False(info.DimensionAndWeight.HasError);
            // rotor 1480 * 1.00 + casing 0.25 m * (1.3 * 3 + 1.3 * 2) m * 85 + drive 450
            Assert.Equal(1480 + 0.25 * 6.5 * 85 + 450, info.Price.Price, 6);
            // casing 0.25 m * (1.3 * 3 + 1.3 * 2) m * 20 (F_WGV_*) * 1.05 (screws) + drive RHX_M1 2.5 + 4.0 + belt
            // 1.2 m * pi * 0.35 + rotor 60.5 (ALU12, 1200, unsegmented) = 102.44 kg
            Assert.Equal(0.25 * 6.5 * 20 * 1.05 + 2.5 + 4.0 + 1.2 * Math.PI * 0.35 + 60.5, info.DimensionAndWeight.TotalWeight, 6);
            // The traced weight of 102.44 kg appears rounded to 102 in the string.
            Assert.Equal("1300x1300x250mm|102kg", info.DimensionAndWeight.DimensionAndWeightString);
            Assert.Equal("RX ALU12-1300/1300-1200-WGV-RHX_M1", info.RotorTypeName);
            // The type code comes out identical to the name in the info.
            Assert.Equal(info.RotorTypeName, RotorCalc.GetRotorTypeCode(Definition(), UserInput(size: "1200")));
        }

        [Fact]
        public void DefaultLookUp_RefusesTheExpiredSampleFile()
        {
            // The runner may load Rotor.dll from a shadow copy; the data file belongs beside it.
            string besideRotor = Path.Combine(RotorUtils.GetExecutingAssemblyDiretoryPath(), "aes rev 1.ini");
            // File.Copy without overwrite throws when the target exists, so copying only when it
            // is absent keeps repeated runs working.
            if (!File.Exists(besideRotor))
            {
                File.Copy(DataFile, besideRotor);
            }

            // Assert.Throws requires the exact type, so the look-up must throw a plain Exception,
            // not a subclass.
            var ex = Assert.Throws<Exception>(() => RotorUtils.GetIniFileName());
            Assert.Equal("validity expiered(02/28/2020)", ex.Message);
        }

        [Fact]
        public void SectionReader_FileWithoutTheFollowingSection_GivesAnEmptySection()
        {
            string file = Path.Combine(Path.GetTempPath(), "rotor-missing-section.ini");
            // Renaming the [CLIENT] header removes that section while leaving every other section
            // intact.
            File.WriteAllText(file, File.ReadAllText(DataFile).Replace("[CLIENT]", "[OTHER]"));

            var element = new IniDataCacheElement(file);

            // Reading a section that is absent yields an empty result instead of an error.
            Assert.Empty(IniDataCacheElementStatic.ReadIniData<IniBase, IniConfig>(element.IniFileContent, IniBase.TableRowInformation));
            // The other tables still parse, so the lost section does not disturb its neighbours.
            Assert.Equal(new[] { "ALU12", "ALU18", "SOR12" }, element.Types.Select(t => t.DetailName));
            Assert.Equal(10, element.Sizes.Count);
            // The first purge row has no angle and reads as null.
            Assert.Equal(new double?[] { null, 2, 3, 4 }, element.Purges.Select(p => p.Angle));
        }

        [Fact]
        public void EncryptedIdeFile_IsReadLikeTheIniFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "rotor-sample.ide");
            using (var aes = Aes.Create())
            {
                aes.Key = new byte[32];
                // The IV is random, so every run writes different ciphertext.
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(File.ReadAllText(DataFile));
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                // The IV is written first, followed by the ciphertext, all as Base64 text, which
                // is the layout the .ide reader is expected to split.
                File.WriteAllText(file, Convert.ToBase64String(aes.IV.Concat(cipher).ToArray()));
            }

            // After decryption, the content must match the plain .ini read character for
            // character.
            Assert.Equal(new IniDataCacheElement(DataFile).IniFileContent, new IniDataCacheElement(file).IniFileContent);
        }

        [Theory]
        [InlineData(5000, "1200", 1200)]
        // beyond the largest size the largest is taken
        [InlineData(60000, "3000", 3000)]
        public void AutomaticSize_ChoosesTheSizeFromTheFlow(double volumeFlow, string size, double diameter)
        {
            var data = ProductDataProvider.GetProductDataStatic(DataFile);
            var caseInput = ProductDataProvider.GetProductDataCaseInputFromUserInput(UserInput(), volumeFlow, "ALU12");

            var caseData = ProductDataProvider.GetProductDataCase(data, caseInput);

            // RS holds the size as text and RD the diameter as a number.
            Assert.Equal(size, caseData.RS);
            Assert.Equal(diameter, caseData.RD);
        }

        [Theory]
        // "W*" names the face velocity in m/s in place of Bvel (3.0)
        [InlineData("W*3.0", "1200")]
        [InlineData("W*2.5", "1400")]
        public void VelocitySize_ChoosesTheSizeFromTheGivenVelocity(string request, string size)
        {
            var data = ProductDataProvider.GetProductDataStatic(DataFile);
            var caseInput = ProductDataProvider.GetProductDataCaseInputFromUserInput(UserInput(size: request), 5000, "ALU12");

            // A lower face velocity needs more face area for the same 5000 flow, so 2.5 m/s picks
            // the larger 1400.
            Assert.Equal(size, ProductDataProvider.GetProductDataCase(data, caseInput).RS);
        }

        [Fact]
        public void RotorWeight_SegmentedAndUnsegmentedTables()
        {
            var data = ProductDataProvider.GetProductDataStatic(DataFile);

            double unsegmented = RotorWeight.GetRotorWeight(data.Types, 1400, "WGV", 0, data.RotorWeightsUnsegmented, data.RotorWeightsSegmented);
            // Form "SGV" reads from the segmented table, while "WGV" reads from the unsegmented
            // one.
            double segmented = RotorWeight.GetRotorWeight(data.Types, 1400, "SGV", 0, data.RotorWeightsUnsegmented, data.RotorWeightsSegmented);

            Assert.Equal(82.3, unsegmented);
            // the segmented header orders its columns differently: SOR12 ALU12 ALU18
            Assert.Equal(94.7, segmented);
            // An unknown rotor type yields 0, not an exception.
            Assert.Equal(0, data.RotorWeightsSegmented[0].GetForRotorType("NONE1"));
            // A size with no row in the tables also gives a weight of 0.
            Assert.Equal(0, RotorWeight.GetRotorWeight(data.Types, 1300, "WGV", 0, data.RotorWeightsUnsegmented, data.RotorWeightsSegmented));
        }

        [Theory]
        [InlineData(4, 4, 1)]
        [InlineData(0, 3, 1)]
        public void Purge_GivenAngleOrTheSmallestProductAngleAboveTheOptimum(double angle, double expectedAngle, int inUse)
        {
            // BOpt = 0.2*10*360/(60*5.0) = 2.4 degrees. With angle 0 the smallest product angle
            // above that is 3; a given angle of 4 is used as it stands.
            var purge = RotorPurgeInternal.CalculatePurge(100, 100, 2.5, 5000, 1200, 10, -300, -100, angle, 1.44, new double?[] { null, 2, 3, 4 });

            Assert.Equal(expectedAngle, purge.Beta);
            Assert.Equal(inUse, purge.Pdsk);
            // 200 Pa over the purge sector against 100 Pa over the rotor: twice the face velocity
            Assert.Equal(0.2 * 10 * 360 / (60 * 5.0), purge.BOpt, 9);
            // With angle 3 the purge volume is 5*3/360*pi*1.44/4*3600, about 169.6.
            Assert.Equal(5.0 * expectedAngle / 360 * Math.PI * 1.44 / 4 * 3600, purge.PuVP, 6);
            Assert.Empty(purge.Warnings);
        }

        [Fact]
        public void Purge_WithoutPressures_UsesStandardValues_AndWithoutPurgeDifference_NoSector()
        {
            // Zero pressures fall back to -100 and -300, and the two warnings come in that order.
            var standard = RotorPurgeInternal.CalculatePurge(100, 100, 2.5, 5000, 1200, 10, 0, 0, 0, 1.44, new double?[] { 2, 3 });
            Assert.Equal(new[] { PurgeWarnings.P21_Standard_Used, PurgeWarnings.P12_Standard_Used }, standard.Warnings);
            Assert.Equal(-100, standard.Pp21);
            Assert.Equal(-300, standard.Pp12);

            // With the pressures swapped relative to the first purge test, no sector is used and
            // the purge flow is 0, while EATR stays positive.
            var none = RotorPurgeInternal.CalculatePurge(100, 100, 2.5, 5000, 1200, 10, -100, -300, 0, 1.44, new double?[] { 2, 3 });
            Assert.Equal(0, none.Pdsk);
            Assert.Equal(0, none.PuVP);
            Assert.True(none.EATR > 0);
        }

        [Fact]
        public void PressureDrop_RisesWithVelocity_AndMatchesTheFixedDensityForm()
        {
            // Every argument except velocity is held fixed, so the only thing the comparisons vary
            // is speed.
            double Drop(double v) => RotorPressureDrop.CalculatePressureDrop(1, 200, 1.2, 1.2, v, 1.92, 0.093, 15.7);

            Assert.True(Drop(1.5) < Drop(2.5));
            Assert.True(Drop(2.5) < Drop(3.5));
            // The first term is a laminar part linear in velocity and the second a dynamic part,
            // with 0.6 = 1.2/2 and 6.25 = 2.5². Together they give about 81.8 + 5.1 = 86.9 Pa.
            Assert.Equal(32 * 0.2 * 1.2 * 15.7 * 2.5 / (1.92 * 1.92) + (1 + 4 * 0.093) * 0.6 * 6.25, Drop(2.5), 9);
            // Density at 20 °C is checked to three decimals only.
            Assert.Equal(1.2041, RotorPressureDrop.GetAirDensityByTemperature(20), 3);
        }

        [Theory]
        [InlineData(1.105, 0.012)]
        [InlineData(1.125, 0.008)]
        [InlineData(0.9, 0.05)]
        public void EfficiencyReduction_BandsAreSubtracted(double faceVelocity, double reduction)
        {
            var reductions = RotorPerformanceInternal.GetEfficiencyReduction(ProductDataProvider.GetProductDataStatic(DataFile));
            // GetEfficiency is private, so reflection reaches it, and renaming it breaks this test
            // at run time rather than at compile time.
            var getEfficiency = typeof(RotorPerformanceInternal).GetMethod("GetEfficiency", BindingFlags.NonPublic | BindingFlags.Static);

            // Each band's reduction is subtracted from 0.8; at 1.105 m/s that gives 0.788.
            Assert.Equal(0.8 - reduction, (double)getEfficiency.Invoke(null, new object[] { reductions, faceVelocity, 0.8 }), 9);
        }
    }
}
