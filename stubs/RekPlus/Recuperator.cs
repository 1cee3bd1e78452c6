// Stand-in for the RekPlus engine's Recuperator: the plate recuperator model that RekPlus.WrapperClasses fills
// with inputs, hands to a calculator and reads back. The RekPlus engine is another vendor's program, not in
// this repository and not served by any registry. Values are in the caller's unit system (si: SI, else US);
// the calculators work in SI. status as the wrapper reads it: 1 results, 2 results with warnings, 4 inputs
// out of range (errors, no results).
using System;
using System.Collections.Generic;

namespace RekPlus
{
    public class Recuperator : IDisposable
    {
        public bool si { get; set; }
        public int type { get; set; }
        public double altitude { get; set; }
        public double airPressure { get; set; }
        public double packageWidth { get; set; }
        public byte bypassBlindedSite { get; set; }
        public byte bypassMountingEdgeSize { get; set; }

        public bool uiAirVolume_supply { get; set; }
        public bool uiAbsHumidity_supply { get; set; }
        public double airVolume_supplyIn { get; set; }
        public double stdAirVolume_supplyIn { get; set; }
        public double temperature_supplyIn { get; set; }
        public double relHumidity_supplyIn { get; set; }
        public double absHumidity_supplyIn { get; set; }
        public double faceAirVelocity_supplyIn { get; set; }
        public double enthalpy_supplyIn { get; set; }

        public bool uiAirVolume_exhaust { get; set; }
        public bool uiAbsHumidity_exhaust { get; set; }
        public double airVolume_exhaustIn { get; set; }
        public double stdAirVolume_exhaustIn { get; set; }
        public double temperature_exhaustIn { get; set; }
        public double relHumidity_exhaustIn { get; set; }
        public double absHumidity_exhaustIn { get; set; }
        public double faceAirVelocity_exhaustIn { get; set; }
        public double enthalpy_exhaustIn { get; set; }

        public ushort status { get; set; }
        public int packageHeight { get; set; }
        public int packageLength { get; set; }
        public int packageD { get; set; }
        public double packageF { get; set; }
        public string bypassCode { get; set; }

        public double faceAirVelocity_supplyOut { get; set; }
        public double faceAirVelocity_exhaustOut { get; set; }
        public double pressureDrop_supplyOut { get; set; }
        public double pressureDrop_exhaustOut { get; set; }
        public double exchangeEfficiencyWet_supply { get; set; }
        public double exchangeEfficiencyWet_exhaust { get; set; }
        public double exchangeEfficiencyDry_supply { get; set; }
        public double exchangeEfficiencyDry_exhaust { get; set; }
        public double exchangeEfficiencyWet_supply_net { get; set; }
        public double exchangeEfficiencyWet_exhaust_net { get; set; }
        public double latentEfficiency_supply { get; set; }
        public double latentEfficiency_exhaust { get; set; }
        public double temperature_supplyOut { get; set; }
        public double temperature_exhaustOut { get; set; }
        public double temperatureCond_exhaustIn { get; set; }
        public double temperatureCond_supplyIn { get; set; }
        public double absHumidity_supplyOut { get; set; }
        public double relHumidity_supplyOut { get; set; }
        public double absHumidity_exhaustOut { get; set; }
        public double relHumidity_exhaustOut { get; set; }
        public double enthalpy_supplyOut { get; set; }
        public double enthalpy_exhaustOut { get; set; }
        public double heatRecoveryWet_supply { get; set; }
        public double heatRecoveryWet_exhaust { get; set; }
        public double condensation_supplyOut { get; set; }
        public double condensation_exhaustOut { get; set; }
        public double condensation_exhaustOut_gkg { get; set; }
        public double condensation_supplyOut_gkg { get; set; }
        public double airVolume_supplyOut { get; set; }
        public double airVolume_exhaustOut { get; set; }
        public double airVolume_supplyIn_kgh { get; set; }
        public double airVolume_exhaustIn_kgh { get; set; }

        public List<Message> warnings { get; } = new List<Message>();
        public List<Message> errors { get; } = new List<Message>();

        // Set by the calculators for the bypass sizing: supply flow in m3/h at inlet state, package height in m.
        internal double supplyFlowSI, packageHeightSI;

        /// <summary>
        /// Sizes the supply bypass beside the package for the whole supply flow at 6 m/s, in 10 mm steps, and
        /// names it with the blinded side (L/R) and the mounting edge (B/T).
        /// </summary>
        public void solve_bypassWidth()
        {
            int width = (int)Math.Ceiling(supplyFlowSI / 3600 / (packageHeightSI * 6.0) * 100) * 10;
            bypassCode = string.Format("BP{0}{1}{2}", width, bypassBlindedSite == 0 ? "L" : "R",
                bypassMountingEdgeSize == 0 ? "B" : "T");
        }

        public void Dispose()
        {
            warnings.Clear();
            errors.Clear();
        }
    }
}
