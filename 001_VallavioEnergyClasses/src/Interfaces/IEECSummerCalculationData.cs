/*
 * Declares a read-write property bag for one summer calculation. Input-prefixed values mostly come
 * in SUP and ETA pairs, alongside shared air values and two enum selectors. Result-prefixed values
 * hold a class, per-side pressure terms, several factors and an error.
 * IEECSummerCalculationModule.Calculate takes this object and returns nothing, so its results can
 * only travel back through these setters.
 */
using System;
using System.Runtime.InteropServices;

namespace Vallavio.EnergyClasses.Interfaces
{
    /// <summary>
    /// The fixed Guid gives the interface a stable identity for COM interop, so changing it breaks
    /// callers already bound to the old value.
    /// </summary>
    [Guid("CB88DD7A-00E5-483E-92CF-8A681350E378")]
    public interface IEECSummerCalculationData
    {
        double InputAirVolumeFlowSUP { get; set; }
        double InputAirVolumeFlowETA { get; set; }
        double InputTotalStaticPressureSUP { get; set; }
        double InputTotalStaticPressureETA { get; set; }
        double InputInternalStaticPressureSUP { get; set; }
        double InputInternalStaticPressureETA { get; set; }
        double InputFanPowerInputSUP { get; set; }
        double InputFanPowerInputETA { get; set; }
        double InputAirVelocitySUP { get; set; }
        double InputAirVelocityETA { get; set; }
        double InputHRSTemperatureEfficiencySUP { get; set; }
        double InputHRSTemperatureEfficiencyETA { get; set; }
        /// <summary>
        /// Humidity efficiency and the bypass-on pressure drops have no counterpart in
        /// IEECWinterCalculationData.
        /// </summary>
        double InputHRSHumidityEfficiencySUP { get; set; }
        double InputHRSHumidityEfficiencyETA { get; set; }
        double InputHRSPressureDropSUP { get; set; }
        double InputHRSPressureDropETA { get; set; }
        double InputHRSPressureDropBypassOnSUP { get; set; }
        double InputHRSPressureDropBypassOnETA { get; set; }
        double InputAirMixingRatio { get; set; }
        double InputAirDryBulbTemperature { get; set; }
        double InputAirHumidityValue { get; set; }
        double InputWinterAirTemperature { get; set; }
        EECHumidityInput InputHumidityValueType { get; set; }
        EECVUType InputVUType { get; set; }

        /// <summary>
        /// Every property has a setter, so nothing here stops a caller from overwriting results or
        /// a module from changing inputs.
        /// </summary>
        EECclass ResultEECClass { get; set; }
        double ResultDeltaPxSUP { get; set; }
        double ResultDeltaPyHRSSUP { get; set; }
        double ResultDeltaPyHRSBypassSUP { get; set; }
        double ResultDeltaPySUP { get; set; }
        double ResultDeltaPzSUP { get; set; }
        double ResultDeltaPxETA { get; set; }
        double ResultDeltaPyHRSETA { get; set; }
        double ResultDeltaPyHRSBypassETA { get; set; }
        double ResultDeltaPyETA { get; set; }
        double ResultDeltaPzETA { get; set; }
        double ResultPsupRef { get; set; }
        double ResultPetaRef { get; set; }
        double ResultFsPref { get; set; }
        double ResultFTH { get; set; }
        double ResultFpeDB { get; set; }
        double ResultFpedwp { get; set; }
        double ResultFspBypass { get; set; }
        EECerror ResultError { get; set; }
    }
}
