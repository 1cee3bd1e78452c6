/*
 * Holds every input and every result of one rotor calculation in a single COM-visible object, so a
 * COM client can fill it, pass it to the calculation module and read the results back from the
 * same instance. The lower-camel-case properties are the inputs that
 * RotorCalculationModule.Calculate reads. The Pascal-case properties, plus rotorTypeCode, are the
 * outputs it writes. All members are plain auto-properties with no checks, so validating inputs is
 * left to the calculation types they are forwarded to.
 */
using System;
using System.Runtime.InteropServices;

namespace Rotor.WrapperClasses.Data
{
    /// <summary>
    /// ClassInterfaceType.None means COM generates no class interface, so COM clients reach these
    /// properties only through IRotorWrapperCalculationData; a property added here but not to that
    /// interface is invisible to them.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("78207d05-7dae-4cee-8228-382e0d699edf")]
    [ComVisible(true)]

    public class RotorWrapperCalculationData : Interfaces.IRotorWrapperCalculationData
    {
        /// <summary>
        /// The input block starts here. Unset numeric inputs stay 0 and are forwarded to the
        /// calculation as 0.
        /// </summary>
        public double referenceAirDensity { get; set; }
        public string rotorType { get; set; }
        public double referenceAirPressure { get; set; }
        public double rotationPerMinute { get; set; }
        public double purgeSectorExhaustAirPressure { get; set; }
        public double purgeSectorSupplyAirPressure { get; set; }
        public double TM { get; set; }
        public double XM { get; set; }
        /// <summary>
        /// Unset string inputs stay null and are passed on as null to the RotorUserInput
        /// constructor.
        /// </summary>
        public string constructionType { get; set; }
        public string driveType { get; set; }
        public string assemblyPosition { get; set; }
        public string rotorCasingSize { get; set; }
        public double purgeSectorAngle { get; set; }
        public string casingWidth { get; set; }
        public string casingHeight { get; set; }
        /// <summary>
        /// expertMode defaults to false when the client never sets it.
        /// </summary>
        public bool expertMode { get; set; }
        public string sealingType { get; set; }
        /// <summary>
        /// Several inputs differ from result properties only by case, for example
        /// outdoorAirVolumeFlow here and OutdoorAirVolumeFlow below. C# treats them as separate
        /// properties, so keep the exact casing when reading or assigning them.
        /// </summary>
        public double outdoorAirVolumeFlow { get; set; }
        public double outdoorAirTemperature { get; set; }
        public double outdoorAirRelativeHumidity { get; set; }
        public double extractAirVolumeFlow { get; set; }
        public double extractAirTemperature { get; set; }
        public double extractAirRelativeHumidity { get; set; }
        /// <summary>
        /// The result block starts here. Each call to Calculate overwrites these properties and
        /// leaves the inputs above untouched.
        /// </summary>
        public double RecoverySensible { get; set; }
        public double RecoveryHumidity { get; set; }
        public double RecoveryTotal { get; set; }
        public double RotationalSpeedThermalMax { get; set; }
        public double RotationalSpeedExchangeMax { get; set; }
        public double RecoveryTotalSummer { get; set; }
        public double SupplyAirVolumeFlow { get; set; }
        public double SupplyAirMassFlow { get; set; }
        public double SupplyAirVelocity { get; set; }
        public double SupplyAirTemperature { get; set; }
        public double SupplyAirAbsoluteHumidity { get; set; }
        /// <summary>
        /// Supply and exhaust relative humidity are strings, while outdoor and extract relative
        /// humidity are doubles. Each type matches the result property that Calculate copies into
        /// it.
        /// </summary>
        public string SupplyAirRelativeHumidity { get; set; }
        public double SupplyAirCondensate { get; set; }
        public double SupplyAirTemperatureEfficiency { get; set; }
        public double SupplyAirHumidityEfficiency { get; set; }
        public double SupplyAirPressureDrop { get; set; }
        public double SupplyAirPressureDropActual { get; set; }
        public double ExhaustAirVolumeFlow { get; set; }
        public double ExhaustAirMassFlow { get; set; }
        public double ExhaustAirVelocity { get; set; }
        public double ExhaustAirTemperature { get; set; }
        public double ExhaustAirAbsoluteHumidity { get; set; }
        public string ExhaustAirRelativeHumidity { get; set; }
        public double ExhaustAirCondensate { get; set; }
        public double ExhaustAirTemperatureEfficiency { get; set; }
        public double ExhaustAirHumidityEfficiency { get; set; }
        public double ExhaustAirPressureDrop { get; set; }
        public double ExhaustAirPressureDropActual { get; set; }
        public double OutdoorAirVolumeFlow { get; set; }
        public double OutdoorAirActualVolumeFlow { get; set; }
        public double OutdoorAirTemperature { get; set; }
        public double OutdoorAirAbsoluteHumidity { get; set; }
        public double OutdoorAirRelativeHumidity { get; set; }
        public double ExtractAirVolumeFlow { get; set; }
        public double ExtractAirActualVolumeFlow { get; set; }
        public double ExtractAirTemperature { get; set; }
        public double ExtractAirAbsoluteHumidity { get; set; }
        public double ExtractAirRelativeHumidity { get; set; }
        /// <summary>
        /// Result counterpart of the purgeSectorAngle input. Calculate sets it from
        /// performanceResult.Purge, so it can differ from the value the caller supplied.
        /// </summary>
        public double PurgeSectorAngle { get; set; }
        public double Seal { get; set; }
        public double SealingLeakageFlow { get; set; }
        public double PurgeAirFlow { get; set; }
        public double PurgeSectorTotalFlow { get; set; }
        public double PartOfSupplyAirFlow { get; set; }
        public double ExtractAirPressure { get; set; }
        public double ExhaustAirPressure { get; set; }
        public double OutdoorAirPressure { get; set; }
        public double SupplyAirPressure { get; set; }
        public double CarryOverAirFlow { get; set; }
        public double PurgeSectorInUse { get; set; }
        public double OptimalPurgeSectorAngle { get; set; }
        public double ExhaustAirTransfer { get; set; }
        public double OutdoorAirCorrectionFactor { get; set; }
        public double COP_CoefficientOfPerformance { get; set; }
        public double EOP_EnergyEfficiency { get; set; }
        public string EfficiencyClass { get; set; }
        /// <summary>
        /// Despite its lower-camel-case name, this is an output. Calculate fills it from
        /// RotorInfoResult.RotorTypeName.
        /// </summary>
        public string rotorTypeCode { get; set; }
    }
}
