using System;
using System.Runtime.InteropServices;
using Vallavio.EnergyClasses.Interfaces;

namespace Vallavio.EnergyClasses.Data
{
    /// <summary>
    /// COM-visible bag for one winter calculation: the host sets the Input properties, hands the
    /// object to EECWinterCalculationModule.Calculate and reads the Result properties. Clients
    /// reach it only through IEECWinterCalculationData.
    /// </summary>
    [Guid("2D0CEE9D-AC37-4B30-83B3-14671C4D3206")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class EECWinterCalculationData : IEECWinterCalculationData
    {
        /// <summary>
        /// The summer bag has no counterpart to this flag, so code that copies fields between the
        /// two bags has to leave it out.
        /// </summary>
        public bool InputElectricReHeater { get; set; }
        // m3/h
        public double InputAirVolumeFlowSUP { get; set; }
        public double InputAirVolumeFlowETA { get; set; }
        // Pa
        public double InputTotalStaticPressureSUP { get; set; }
        public double InputTotalStaticPressureETA { get; set; }
        public double InputInternalStaticPressureSUP { get; set; }
        public double InputInternalStaticPressureETA { get; set; }
        // kW
        public double InputFanPowerInputSUP { get; set; }
        public double InputFanPowerInputETA { get; set; }
        // m/s
        public double InputAirVelocitySUP { get; set; }
        public double InputAirVelocityETA { get; set; }
        // percent
        public double InputHRSTemperatureEfficiencySUP { get; set; }
        public double InputHRSTemperatureEfficiencyETA { get; set; }
        // Pa
        public double InputHRSPressureDropSUP { get; set; }
        public double InputHRSPressureDropETA { get; set; }
        // percent
        public double InputAirMixingRatio { get; set; }
        // degrees C
        public double InputWinterAirTemperature { get; set; }
        public EECVUType InputVUType { get; set; }

        /// <summary>
        /// The winter results have no HRS or bypass split of the Py value and report a single
        /// ResultFpe, so the two bags share only part of their Result properties. Each result holds
        /// its type's default until assigned.
        /// </summary>
        public EECclass ResultEECClass { get; set; }
        public double ResultDeltaPxSUP { get; set; }
        public double ResultDeltaPySUP { get; set; }
        public double ResultDeltaPzSUP { get; set; }
        public double ResultDeltaPxETA { get; set; }
        public double ResultDeltaPyETA { get; set; }
        public double ResultDeltaPzETA { get; set; }
        public double ResultPsupRef { get; set; }
        public double ResultPetaRef { get; set; }
        public double ResultFpe { get; set; }
        public double ResultFsPref { get; set; }
        public EECerror ResultError { get; set; }
    }
}
