using System;
using System.Globalization;
using System.IO;
using Rotor.WrapperClasses.Data;
using Rotor.WrapperClasses.Modules;

namespace Examples
{
    /// <summary>
    /// The host's part for the Rotor wrapper module: names the product data file, fills a
    /// calculation data object, runs Calculate and prints the outputs.
    /// Usage: Examples.exe rotor [data file] [outdoor volume flow m³/h]
    /// </summary>
    public static class RotorExample
    {
        public static void Run(string[] args)
        {
            // The host names its data file; the default look-up refuses the sample file, whose
            // validity date has passed.
            string dataFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "aes rev 1.ini");
            double volumeFlow = args.Length > 1 ? double.Parse(args[1], CultureInfo.InvariantCulture) : 5000;
            Rotor.Rotor.SetProductDataFile(dataFile);

            var data = new RotorWrapperCalculationData
            {
                referenceAirDensity = 1.2,
                rotorType = "ALU12",
                referenceAirPressure = 1013.25,
                rotationPerMinute = 10,
                purgeSectorExhaustAirPressure = -350,
                purgeSectorSupplyAirPressure = -120,
                TM = 1,
                XM = 1,
                constructionType = "WGV",
                driveType = "RHX_M1",
                assemblyPosition = "HOR",
                rotorCasingSize = "1200",
                purgeSectorAngle = 0,
                casingWidth = "*",
                casingHeight = "*",
                expertMode = false,
                sealingType = "D1",
                outdoorAirVolumeFlow = volumeFlow,
                outdoorAirTemperature = -5,
                outdoorAirRelativeHumidity = 80,
                extractAirVolumeFlow = volumeFlow,
                extractAirTemperature = 22,
                extractAirRelativeHumidity = 40
            };

            new RotorCalculationModule().Calculate(data);

            Console.WriteLine("Rotor wrapper module, data file " + Path.GetFileName(dataFile));
            foreach (var property in typeof(RotorWrapperCalculationData).GetProperties())
            {
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0,-34} {1}", property.Name, property.GetValue(data)));
            }
        }
    }
}
