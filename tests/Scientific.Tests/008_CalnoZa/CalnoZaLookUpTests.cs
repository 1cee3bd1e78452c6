using System;
using System.IO;
using System.Security.Cryptography;
using CalnoZa;
using Xunit;

namespace Scientific.Tests.CalnoZaPart
{
    /// <summary>CalnoZa's look-ups on the sample data (password calnoza-sample), as a host calls them.</summary>
    public class CalnoZaLookUpTests
    {
        [Fact]
        public void LookUps_ListTheSampleData_AndAWrongPasswordIsRefused()
        {
            string dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "calnozadb.fsd");
            var calculator = new HumCalculator("calnoza-sample", dataFile);

            Assert.Equal(new[] { "GLASPAD 790", "HU-CELL" }, calculator.GetSupportedPanelTypes());
            Assert.Equal(new[] { "75", "100", "125", "150", "200" }, calculator.GetSupportedPanelThickness("HU-CELL"));
            Assert.Equal(new[] { "5", "10", "14", "20" }, calculator.GetSupportedUnitSizes());
            Assert.Equal("900x700x500", calculator.GetHumWxHxL("10"));
            Assert.Equal(new[] { 700, 900, 1100, 1300 }, calculator.GetSupportedWidths());
            Assert.Equal(new[] { 800 }, calculator.GetSupportedHeights(1100));
            Assert.Equal(20.92, HumCalculator.GetWetBulbTemp(32.5, 35, 0), 2);
            Assert.Throws<CryptographicException>(() => new HumCalculator("wrong", dataFile));
        }
    }
}
