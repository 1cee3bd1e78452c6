using System;
using RekPlus.WrapperClasses.Data;
using RekPlus.WrapperClasses.Modules;

namespace Examples
{
    /// <summary>
    /// RekPlus wrapper module: a winter point through a plain and a combi plate recuperator (SI units).
    /// </summary>
    public static class RekPlusExample
    {
        public static void Run(string[] args)
        {
            var module = new RekPlusCalculationModule();
            // One run without and one with combi, each on a new data object, so both start from
            // identical inputs.
            foreach (bool combi in new[] { false, true })
            {
                // airPressure is in hPa: 1013.25 is standard sea-level pressure, matching si =
                // true.
                var data = new RekPlusWrapperCalculationData
                {
                    combi = combi, si = true, type = 1, airPressure = 1013.25, packageWidth = 120,
                    bypassBlindedSite = 1, bypassMountingEdgeSize = 0,
                    uiAirVolume_supply = false, stdAirVolume_supplyIn = 4000, temperature_supplyIn = -10, relHumidity_supplyIn = 80,
                    uiAirVolume_exhaust = false, stdAirVolume_exhaustIn = 4000, temperature_exhaustIn = 22, relHumidity_exhaustIn = 45
                };
                // Results, status, warnings and errors are all read back from the same data object
                // after Calculate.
                module.Calculate(data);
                Console.WriteLine("{0}: status {1}, package {2} x {3} mm, bypass {4}", combi ? "combi" : "plain",
                    data.status, data.packageHeight, data.packageLength, data.bypassCode);
                Console.WriteLine("  supply out {0:F1} C {1:F0} %rh, exhaust out {2:F1} C {3:F0} %rh",
                    data.temperature_supplyOut, data.relHumidity_supplyOut, data.temperature_exhaustOut, data.relHumidity_exhaustOut);
                Console.WriteLine("  efficiency dry/wet {0:F3}/{1:F3}, heat recovery {2:F1} kW, condensate {3:F1} kg/h, pressure drop {4:F0} Pa",
                    data.exchangeEfficiencyDry_supply, data.exchangeEfficiencyWet_supply, data.heatRecoveryWet_supplyOut,
                    data.condensation_exhaustOut, data.pressureDrop_supplyOut);
                // An empty or null text means there is nothing to report, so the line is printed
                // only when it has content.
                if (!string.IsNullOrEmpty(data.warnings)) Console.WriteLine("  warnings: " + data.warnings);
                if (!string.IsNullOrEmpty(data.errors)) Console.WriteLine("  errors: " + data.errors);
            }
        }
    }
}
