using System;
using System.IO;
using CalnoZa;

namespace Examples
{
    /// <summary>CalnoZa's look-ups on the sample data (password calnoza-sample).</summary>
    public static class CalnozaExample
    {
        public static void Run(string[] args)
        {
            // The data file is looked up beside the running program, not in the working directory.
            string dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "calnozadb.fsd");
            // The first argument is the password for the data file.
            var calculator = new HumCalculator("calnoza-sample", dataFile);
            foreach (string panelType in calculator.GetSupportedPanelTypes())
                Console.WriteLine("panel type {0}: thicknesses {1}", panelType, string.Join(", ", calculator.GetSupportedPanelThickness(panelType)));
            foreach (string size in calculator.GetSupportedUnitSizes())
                Console.WriteLine("unit size {0}: {1} mm", size, calculator.GetHumWxHxL(size));
            foreach (int width in calculator.GetSupportedWidths())
                Console.WriteLine("width {0} mm: heights {1}", width, string.Join(", ", calculator.GetSupportedHeights(width)));
            // This is a static call, so it does not use the data file. The last argument is the
            // altitude in metres.
            Console.WriteLine("wet bulb at 32.5 C, 35 %, 0 m: {0:0.00} C", HumCalculator.GetWetBulbTemp(32.5, 35, 0));
        }
    }
}
