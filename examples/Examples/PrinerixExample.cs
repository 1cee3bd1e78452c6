using System;
using System.IO;
using System.Linq;
using PrineRix.MediaPadEvaporative;

namespace Examples
{
    /// <summary>PrineRix media-pad engine's look-ups on the sample data (password prinerix-sample).</summary>
    public static class PrinerixExample
    {
        public static void Run(string[] args)
        {
            // The data file is looked up next to the executable rather than in the working
            // directory, so starting the program from another folder still finds it.
            string dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "prinerixdb.fsd");
            var calculator = new Calculator("prinerix-sample", dataFile);
            foreach (string model in calculator.GetSupportedHumidifierModels())
            {
                Console.WriteLine("model {0}: media types {1}; media {2}; thicknesses {3}", model,
                    string.Join(", ", calculator.GetSupportedPadMediaTypes(model)),
                    string.Join(", ", calculator.GetSupportedPadMedia(model)),
                    string.Join(", ", calculator.GetSupportedPadThickness(model)));
                var geometries = calculator.GetFeasibleHef2Geometries(model, 100, 1200, 1100, false, true);
                Console.WriteLine("  units of 100 mm that fit 1200 x 1100 mm: {0}", string.Join(", ",
                    geometries.Select(g => string.Format("{0} x {1}", g.ExternalWidth, g.ExternalHeight))));
                // The width found here is passed into the height look-up, so the printed height
                // belongs to that same pad width.
                int width = calculator.GetMaxSupportedPadWidth(model, "HuCell", 100, 1200);
                Console.WriteLine("  largest HuCell 100 mm pad in 1200 x 1100 mm: {0} x {1}",
                    width, calculator.GetMaxSupportedPadHeight(model, "HuCell", 100, 1100, width));
            }
            // GetWetBulbTemp is static, so it does not use the calculator built above.
            Console.WriteLine("wet bulb at 32 C, 35 %, 0 m: {0:0.00} C", Calculator.GetWetBulbTemp(32, 35, 0));
        }
    }
}
