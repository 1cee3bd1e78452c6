using System;
using System.Runtime.InteropServices;
using Vallavio.EnergyClasses.Interfaces;

namespace Vallavio.EnergyClasses.Data
{
    /// <summary>
    /// COM-visible bag for one summer calculation: the host sets the Input properties, hands the
    /// object to EECSummerCalculationModule.Calculate and reads the Result properties. Clients
    /// reach it only through IEECSummerCalculationData.
    /// </summary>
    [Guid("9EBC1968-9B26-43F9-BC5C-3F0B8C758C30")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class EECSummerCalculationData : IEECSummerCalculationData
    {
        // m3/h
        public double InputAirVolumeFlowSUP { get; set; }
        /// <summary>
        /// Each SUP input has an ETA twin that is set on its own. The unit comment above a SUP
        /// property applies to the ETA property that follows it.
        /// </summary>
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
        public double InputHRSHumidityEfficiencySUP { get; set; }
        public double InputHRSHumidityEfficiencyETA { get; set; }
        // Pa, through the heat recovery and with its bypass open
        public double InputHRSPressureDropSUP { get; set; }
        public double InputHRSPressureDropETA { get; set; }
        public double InputHRSPressureDropBypassOnSUP { get; set; }
        public double InputHRSPressureDropBypassOnETA { get; set; }
        // percent
        public double InputAirMixingRatio { get; set; }
        // degrees C, summer outdoor air
        public double InputAirDryBulbTemperature { get; set; }
        // its unit follows InputHumidityValueType
        public double InputAirHumidityValue { get; set; }
        // degrees C
        public double InputWinterAirTemperature { get; set; }
        /// <summary>
        /// Selects how InputAirHumidityValue is read. The value on its own has no fixed unit, so
        /// change the two together.
        /// </summary>
        public EECHumidityInput InputHumidityValueType { get; set; }
        public EECVUType InputVUType { get; set; }

        /// <summary>
        /// Result properties are plain auto-properties. Each holds its type's default, 0 or the
        /// enum's zero value, until something assigns it, so reading one early gives that default
        /// rather than failing.
        /// </summary>
        public EECclass ResultEECClass { get; set; }
        public double ResultDeltaPxSUP { get; set; }
        /// <summary>
        /// Unlike the winter bag, the summer results split the Py value into an HRS part and a
        /// bypass part, for SUP and ETA alike.
        /// </summary>
        public double ResultDeltaPyHRSSUP { get; set; }
        public double ResultDeltaPyHRSBypassSUP { get; set; }
        public double ResultDeltaPySUP { get; set; }
        public double ResultDeltaPzSUP { get; set; }
        public double ResultDeltaPxETA { get; set; }
        public double ResultDeltaPyHRSETA { get; set; }
        public double ResultDeltaPyHRSBypassETA { get; set; }
        public double ResultDeltaPyETA { get; set; }
        public double ResultDeltaPzETA { get; set; }
        public double ResultPsupRef { get; set; }
        public double ResultPetaRef { get; set; }
        public double ResultFsPref { get; set; }
        public double ResultFTH { get; set; }
        public double ResultFpeDB { get; set; }
        public double ResultFpedwp { get; set; }
        public double ResultFspBypass { get; set; }
        /// <summary>
        /// Nothing in this class resets ResultError or the other results, so a reused object keeps
        /// the previous values until they are assigned again.
        /// </summary>
        public EECerror ResultError { get; set; }
    }
}
