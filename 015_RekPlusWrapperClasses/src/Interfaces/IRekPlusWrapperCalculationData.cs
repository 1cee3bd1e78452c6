/*
 * Declares the COM-visible contract for one calculation's inputs and outputs as read/write
 * properties. RekPlusWrapperCalculationData implements it, and RekPlusCalculationModule.Calculate
 * reads the inputs from it, runs the model, and writes results and messages back into the same
 * object.
 */
using System.Runtime.InteropServices;

namespace RekPlus.WrapperClasses.Interfaces
{
    /// <summary>
    /// COM clients locate the interface by this Guid, so changing it detaches clients built against
    /// the current value.
    /// </summary>
    [Guid("7B75F27D-A72F-4D6F-9DD5-5CFB766751E3")]
    public interface IRekPlusWrapperCalculationData
    {
        bool combi { get; set; }

        bool si { get; set; }
        double airPressure { get; set; }
        double altitude { get; set; }
        int type { get; set; }

        double packageWidth { get; set; }

        /// <summary>
        /// Both bypass settings are declared int, but Calculate passes them through Convert.ToByte,
        /// so values outside 0 to 255 throw an OverflowException before any calculation starts.
        /// </summary>
        int bypassBlindedSite { get; set; }
        int bypassMountingEdgeSize { get; set; }

        double temperature_supplyIn { get; set; }
        double temperature_exhaustIn { get; set; }

        bool uiAirVolume_supply { get; set; }
        bool uiAbsHumidity_supply { get; set; }

        bool uiAirVolume_exhaust { get; set; }
        bool uiAbsHumidity_exhaust { get; set; }

        /// <summary>
        /// Calculate copies these inputs to the model and, when status comes back 1 or 2,
        /// overwrites them with the model's values.
        /// </summary>
        double stdAirVolume_supplyIn { get; set; }
        double airVolume_supplyIn { get; set; }
        double stdAirVolume_exhaustIn { get; set; }
        double airVolume_exhaustIn { get; set; }

        double relHumidity_supplyIn { get; set; }
        double absHumidity_supplyIn { get; set; }
        double relHumidity_exhaustIn { get; set; }
        double absHumidity_exhaustIn { get; set; }

        double faceAirVelocity_supplyIn { get; set; }
        double faceAirVelocity_exhaustIn { get; set; }

        /// <summary>
        /// Filled by Calculate from the model's enthalpy_supplyIn and enthalpy_exhaustIn; the
        /// underscore before In exists only on this side.
        /// </summary>
        double enthalpy_supply_In { get; set; }
        double enthalpy_exhaust_In { get; set; }

        ushort status { get; set; }
        int packageHeight { get; set; }
        int packageLength { get; set; }
        int packageD { get; set; }
        double packageF { get; set; }

        string bypassCode { get; set; }

        double faceAirVelocity_supplyOut { get; set; }
        double faceAirVelocity_exhaustOut { get; set; }

        double pressureDrop_supplyOut { get; set; }
        double pressureDrop_exhaustOut { get; set; }

        double exchangeEfficiencyWet_supply { get; set; }
        double exchangeEfficiencyWet_exhaust { get; set; }

        double exchangeEfficiencyDry_supply { get; set; }
        double exchangeEfficiencyDry_exhaust { get; set; }

        double exchangeEfficiencyWet_supply_net { get; set; }
        double exchangeEfficiencyWet_exhaust_net { get; set; }

        double latentEfficiency_supply { get; set; }
        double latentEfficiency_exhaust { get; set; }

        double temperature_supplyOut { get; set; }
        double temperature_exhaustOut { get; set; }

        double temperatureCond_exhaustIn { get; set; }
        double temperatureCond_supplyIn { get; set; }
        double absHumidity_supplyOut { get; set; }
        double relHumidity_supplyOut { get; set; }
        double absHumidity_exhaustOut { get; set; }
        double relHumidity_exhaustOut { get; set; }

        double enthalpy_supplyOut { get; set; }
        double enthalpy_exhaustOut { get; set; }

        /// <summary>
        /// Taken from the model's heatRecoveryWet_supply and heatRecoveryWet_exhaust, which lack
        /// the Out suffix.
        /// </summary>
        double heatRecoveryWet_supplyOut { get; set; }
        double heatRecoveryWet_exhaustOut { get; set; }

        double condensation_supplyOut { get; set; }
        double condensation_exhaustOut { get; set; }
        double condensation_exhaustOut_gkg { get; set; }
        double condensation_supplyOut_gkg { get; set; }

        double airVolume_supplyOut { get; set; }
        double airVolume_exhaustOut { get; set; }
        double airVolume_supplyIn_kgh { get; set; }
        double airVolume_exhaustIn_kgh { get; set; }

        bool unit_supported { get; set; }
        /// <summary>
        /// Calculate clears non-blank values, then appends each model message followed by ". ",
        /// warnings only on status 2 and errors only on status 4.
        /// </summary>
        string warnings { get; set; }
        string errors { get; set; }
    }
}
