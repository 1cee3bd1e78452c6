/*
 * Declares the winter counterpart of IEECSummerCalculationData. It has the same per-side flow,
 * pressure, fan power, velocity and temperature-efficiency inputs, plus a reheater flag, and fewer
 * results.
 */
using System;
using System.Runtime.InteropServices;

namespace Vallavio.EnergyClasses.Interfaces
{
    /// <summary>
    /// Its Guid differs from the summer interface's, so the two stay distinct types under COM
    /// interop.
    /// </summary>
    [Guid("43F3D968-0882-414A-8D1B-0FD6ADD6E4FC")]
    public interface IEECWinterCalculationData
    {
        /// <summary>
        /// InputElectricReHeater is the only boolean input and exists only in the winter set.
        /// </summary>
        bool InputElectricReHeater { get; set; }      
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
        double InputHRSPressureDropSUP { get; set; }
        double InputHRSPressureDropETA { get; set; }
        double InputAirMixingRatio { get; set; }
        double InputWinterAirTemperature { get; set; }
        EECVUType InputVUType { get; set; }

        EECclass ResultEECClass { get; set; }
        double ResultDeltaPxSUP { get; set; }
        double ResultDeltaPySUP { get; set; }
        double ResultDeltaPzSUP { get; set; }
        double ResultDeltaPxETA { get; set; }
        double ResultDeltaPyETA { get; set; }
        double ResultDeltaPzETA { get; set; }
        double ResultPsupRef { get; set; }
        double ResultPetaRef { get; set; }
        /// <summary>
        /// ResultFpe appears only here, while the summer set instead reports ResultFpeDB,
        /// ResultFpedwp and ResultFspBypass.
        /// </summary>
        double ResultFpe { get; set; }
        double ResultFsPref { get; set; }
        EECerror ResultError { get; set; }
    }
}
