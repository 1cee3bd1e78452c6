/*
 * Defines the two COM contracts that link a client to the rotor calculation.
 * IRotorWrapperCalculationData is a property bag, grouped into user inputs, case results, purge
 * results, energy results and rotor info. IRotorWrapperCalculationModule takes one such object and
 * fills in its result groups. A caller sets the inputs, calls Calculate and then reads the outputs
 * from the same object.
 */
using System;
using System.Runtime.InteropServices;

namespace Rotor.WrapperClasses.Interfaces
{
    /// <summary>
    /// The fixed GUID is the interface identity that COM clients bind to. Keep it unchanged while
    /// the member list stays compatible.
    /// </summary>
    [Guid("d1f82b5a-c491-42c5-8fb6-e1a0f0eda641")]

    public interface IRotorWrapperCalculationData
    {
        //User Input data

        #region

        double referenceAirDensity { get; set; }
        /// <summary>
        /// COM slot order follows member order, so new members belong at the end rather than
        /// between existing ones.
        /// </summary>
        string rotorType { get; set; }
        double referenceAirPressure { get; set; }
        double rotationPerMinute { get; set; }
        double purgeSectorExhaustAirPressure { get; set; }
        double purgeSectorSupplyAirPressure { get; set; }
        double TM { get; set; }
        double XM { get; set; }
        string constructionType { get; set; }
        string driveType { get; set; }
        string assemblyPosition { get; set; }
        string rotorCasingSize { get; set; }
        double purgeSectorAngle { get; set; }
        string casingWidth { get; set; }
        string casingHeight { get; set; }
        bool expertMode { get; set; }
        string sealingType { get; set; }
        double outdoorAirVolumeFlow { get; set; }
        double outdoorAirTemperature { get; set; }
        double outdoorAirRelativeHumidity { get; set; }
        double extractAirVolumeFlow { get; set; }
        double extractAirTemperature { get; set; }
        double extractAirRelativeHumidity { get; set; }
        #endregion

        //RotorCaseResults data
        #region
        double RecoverySensible { get; set; }
        /// <summary>
        /// Case results. Calculate copies these from RotorPerformanceResult.CasePerformance and its
        /// SupplyAir, ExhaustAir, OutdoorAir and ExtractAir sub-results.
        /// </summary>
        double RecoveryHumidity { get; set; }
        double RecoveryTotal { get; set; }
        double RotationalSpeedThermalMax { get; set; }
        double RotationalSpeedExchangeMax { get; set; }
        double RecoveryTotalSummer { get; set; }
        double SupplyAirVolumeFlow { get; set; }
        double SupplyAirMassFlow { get; set; }
        double SupplyAirVelocity { get; set; }
        double SupplyAirTemperature { get; set; }
        double SupplyAirAbsoluteHumidity { get; set; }
        string SupplyAirRelativeHumidity { get; set; }
        double SupplyAirCondensate { get; set; }
        double SupplyAirTemperatureEfficiency { get; set; }
        double SupplyAirHumidityEfficiency { get; set; }
        double SupplyAirPressureDrop { get; set; }
        double SupplyAirPressureDropActual { get; set; }
        double ExhaustAirVolumeFlow { get; set; }
        double ExhaustAirMassFlow { get; set; }
        double ExhaustAirVelocity { get; set; }
        double ExhaustAirTemperature { get; set; }
        double ExhaustAirAbsoluteHumidity { get; set; }
        string ExhaustAirRelativeHumidity { get; set; }
        double ExhaustAirCondensate { get; set; }
        double ExhaustAirTemperatureEfficiency { get; set; }
        double ExhaustAirHumidityEfficiency { get; set; }
        double ExhaustAirPressureDrop { get; set; }
        double ExhaustAirPressureDropActual { get; set; }
        double OutdoorAirVolumeFlow { get; set; }
        double OutdoorAirActualVolumeFlow { get; set; }
        double OutdoorAirTemperature { get; set; }
        double OutdoorAirAbsoluteHumidity { get; set; }
        double OutdoorAirRelativeHumidity { get; set; }
        double ExtractAirVolumeFlow { get; set; }
        double ExtractAirActualVolumeFlow { get; set; }
        double ExtractAirTemperature { get; set; }
        double ExtractAirAbsoluteHumidity { get; set; }
        double ExtractAirRelativeHumidity { get; set; }
        #endregion

        //RotorPurgeResults data

        #region  
        double PurgeSectorAngle { get; set; }
        /// <summary>
        /// Purge results, copied from RotorPerformanceResult.Purge. PurgeSectorAngle above is the
        /// computed angle, separate from the purgeSectorAngle input.
        /// </summary>
        double Seal { get; set; }
        double SealingLeakageFlow { get; set; }
        double PurgeAirFlow { get; set; }
        double PurgeSectorTotalFlow { get; set; }
        double PartOfSupplyAirFlow { get; set; }
        double ExtractAirPressure { get; set; }
        double ExhaustAirPressure { get; set; }
        double OutdoorAirPressure { get; set; }
        double SupplyAirPressure { get; set; }
        double CarryOverAirFlow { get; set; }
        double PurgeSectorInUse { get; set; }
        double OptimalPurgeSectorAngle { get; set; }
        double ExhaustAirTransfer { get; set; }
        double OutdoorAirCorrectionFactor { get; set; }

        #endregion

        //RotorEnergyPerformanceResult data
        #region  
        double COP_CoefficientOfPerformance { get; set; }
        /// <summary>
        /// Energy results, copied from RotorEnergyPerformanceResult. EfficiencyClass is text, while
        /// the other two are numbers.
        /// </summary>
        double EOP_EnergyEfficiency { get; set; }
        string EfficiencyClass { get; set; }
        #endregion

        //RotorInfo data
        string rotorTypeCode { get; set; }

    }

    /// <summary>
    /// The module contract has its own GUID, so a client can obtain it independently of the data
    /// object.
    /// </summary>
    [Guid("ec898137-aa74-41f2-a19f-2e7876c90aef")]

    public interface IRotorWrapperCalculationModule
    {
        /// <summary>
        /// Reads the input properties of data and writes the result properties back into the same
        /// object, so the caller sees the results through the reference it passed in.
        /// </summary>
        void Calculate(IRotorWrapperCalculationData data);
    }
}
