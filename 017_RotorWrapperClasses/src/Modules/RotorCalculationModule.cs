/*
 * Implements the COM calculation entry point. Calculate copies the flat inputs from the data
 * object into the typed RotorUserInput, RotorDefinition and two AirVolumeFlowState objects. It
 * passes those objects to three Rotor calls: performance, energy performance and rotor info. It
 * then copies each result field back onto the same data object. It keeps no state between calls,
 * so one instance can serve repeated calculations. All write-backs come after all three calls, so
 * an exception in any call leaves the earlier results on data unchanged.
 */
using System;
using System.Runtime.InteropServices;
using Rotor.Definitions;

namespace Rotor.WrapperClasses.Modules
{
    /// <summary>
    /// As with the data class, COM reaches this class only through IRotorWrapperCalculationModule.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("abf5a71e-42d8-444b-bc8b-70dab4485519")]
    [ComVisible(true)]

    public class RotorCalculationModule : Interfaces.IRotorWrapperCalculationModule
    {
        /// <summary>
        /// Reads data before any result is assigned, and assigns to no input property. As a result,
        /// calling Calculate twice with unchanged inputs feeds the same values to the calculation.
        /// </summary>
        public void Calculate(Interfaces.IRotorWrapperCalculationData data)
        {
            //criando objeto User Input

            string constructionType = data.constructionType;
            string driveType = data.driveType;
            string assemblyPosition = data.assemblyPosition;
            string rotorCasingSize = data.rotorCasingSize;
            double purgeSectorAngle = data.purgeSectorAngle;
            string casingWidth = data.casingWidth;
            string casingHeight = data.casingHeight;
            bool expertMode = data.expertMode;
            string sealingType = data.sealingType;

            // The constructor arguments are positional, and their order differs from the order of
            // the properties on data: casingWidth, casingHeight and expertMode come before
            // purgeSectorAngle. Matching strings placed in the wrong slot would still compile, so
            // check the constructor signature before reordering.
            RotorUserInput input = new RotorUserInput(
                constructionType,
                driveType,
                assemblyPosition,
                rotorCasingSize,
                casingWidth,
                casingHeight,
                expertMode,
                purgeSectorAngle,
                sealingType);

            //criando objeto Definition

            double referenceAirDensity = data.referenceAirDensity;
            string rotorType = data.rotorType;
            double referenceAirPressure = data.referenceAirPressure;
            double rotationPerMinute = data.rotationPerMinute;
            double purgeSectorExhaustAirPressure = data.purgeSectorExhaustAirPressure;
            double purgeSectorSupplyAirPressure = data.purgeSectorSupplyAirPressure;
            double TM = data.TM;
            double XM = data.XM;


            // All eight definition values go through unchanged, including TM and XM. The strings
            // are not checked here, so a null rotorType reaches RotorDefinition as null.
            RotorDefinition definition = new RotorDefinition(
                referenceAirDensity,
                rotorType,
                referenceAirPressure,
                rotationPerMinute,
                purgeSectorExhaustAirPressure,
                purgeSectorSupplyAirPressure,
                TM,
                XM);

            //criando estados dos ares

            double outdoorAirVolumeFlow = data.outdoorAirVolumeFlow;
            double outdoorAirTemperature = data.outdoorAirTemperature;
            double outdoorAirRelativeHumidity = data.outdoorAirRelativeHumidity;

            // The outdoor and extract air states are built the same way, from volume flow,
            // temperature and relative humidity, in that order.
            AirVolumeFlowState outdoorAir = new AirVolumeFlowState(
                outdoorAirVolumeFlow,
                outdoorAirTemperature,
                outdoorAirRelativeHumidity);

            double extractAirVolumeFlow = data.extractAirVolumeFlow;
            double extractAirTemperature = data.extractAirTemperature;
            double extractAirRelativeHumidity = data.extractAirRelativeHumidity;


            AirVolumeFlowState extractAir = new AirVolumeFlowState(
                extractAirVolumeFlow,
                extractAirTemperature,
                extractAirRelativeHumidity);

            // Only the performance calculation gets both air states. Its result supplies the case
            // and purge outputs below.
            RotorPerformanceResult performanceResult = Rotor.CalculateRotorPerformance(definition, input, outdoorAir, extractAir);
            // The energy calculation uses only the outdoor volume flow, taken from the constructed
            // state rather than the local variable.
            RotorEnergyPerformanceResult energyPerformanceResult = Rotor.CalculateRotorEnergyPerformance(
                    definition,
                    input,
                    outdoorAir.VolumeFlow);

            // The rotor info call gets the raw outdoorAirVolumeFlow input value, not
            // outdoorAir.VolumeFlow. Its result provides only the rotor type name.
            RotorInfoResult infoResult = Rotor.GetRotorInfo(definition, input, outdoorAirVolumeFlow);

            // The write-back starts here. Each line maps one nested result field to one flat
            // property. For example, performanceResult.CasePerformance.SupplyAir.Temperature
            // becomes data.SupplyAirTemperature.
            data.RecoverySensible = performanceResult.CasePerformance.RecoverySensible;
            data.RecoveryHumidity = performanceResult.CasePerformance.RecoveryHumidity;
            data.RecoveryTotal = performanceResult.CasePerformance.RecoveryTotal;
            data.RotationalSpeedThermalMax = performanceResult.CasePerformance.RotationalSpeedThermalMax;
            data.RotationalSpeedExchangeMax = performanceResult.CasePerformance.RotationalSpeedExchangeMax;
            data.SupplyAirVolumeFlow = performanceResult.CasePerformance.SupplyAir.VolumeFlow;
            data.SupplyAirMassFlow = performanceResult.CasePerformance.SupplyAir.MassFlow;
            data.SupplyAirVelocity = performanceResult.CasePerformance.SupplyAir.Velocity;
            data.SupplyAirTemperature = performanceResult.CasePerformance.SupplyAir.Temperature;
            data.SupplyAirAbsoluteHumidity = performanceResult.CasePerformance.SupplyAir.AbsoluteHumidity;
            // RelativeHumidity on SupplyAir is assigned to a string property, unlike
            // OutdoorAir.RelativeHumidity further down, which goes to a double.
            data.SupplyAirRelativeHumidity = performanceResult.CasePerformance.SupplyAir.RelativeHumidity;
            data.SupplyAirCondensate = performanceResult.CasePerformance.SupplyAir.Condensate;
            data.SupplyAirTemperatureEfficiency = performanceResult.CasePerformance.SupplyAir.TemperatureEfficiency;
            data.SupplyAirHumidityEfficiency = performanceResult.CasePerformance.SupplyAir.HumidityEfficiency;
            data.SupplyAirPressureDrop = performanceResult.CasePerformance.SupplyAir.PressureDrop;
            data.SupplyAirPressureDropActual = performanceResult.CasePerformance.SupplyAir.PressureDropActual;
            data.ExhaustAirVolumeFlow = performanceResult.CasePerformance.ExhaustAir.VolumeFlow;
            data.ExhaustAirMassFlow = performanceResult.CasePerformance.ExhaustAir.MassFlow;
            data.ExhaustAirVelocity = performanceResult.CasePerformance.ExhaustAir.Velocity;
            data.ExhaustAirTemperature = performanceResult.CasePerformance.ExhaustAir.Temperature;
            data.ExhaustAirAbsoluteHumidity = performanceResult.CasePerformance.ExhaustAir.AbsoluteHumidity;
            data.ExhaustAirRelativeHumidity = performanceResult.CasePerformance.ExhaustAir.RelativeHumidity;
            data.ExhaustAirCondensate = performanceResult.CasePerformance.ExhaustAir.Condensate;
            data.ExhaustAirTemperatureEfficiency = performanceResult.CasePerformance.ExhaustAir.TemperatureEfficiency;
            data.ExhaustAirHumidityEfficiency = performanceResult.CasePerformance.ExhaustAir.HumidityEfficiency;
            data.ExhaustAirPressureDrop = performanceResult.CasePerformance.ExhaustAir.PressureDrop;
            data.ExhaustAirPressureDropActual = performanceResult.CasePerformance.ExhaustAir.PressureDropActual;
            // These assign to the Pascal-case result properties. The lower-camel-case inputs with
            // the same spelling keep the values the caller set.
            data.OutdoorAirVolumeFlow = performanceResult.CasePerformance.OutdoorAir.VolumeFlow;
            data.OutdoorAirActualVolumeFlow = performanceResult.CasePerformance.OutdoorAir.ActualVolumeFlow;
            data.OutdoorAirTemperature = performanceResult.CasePerformance.OutdoorAir.Temperature;
            data.OutdoorAirAbsoluteHumidity = performanceResult.CasePerformance.OutdoorAir.AbsoluteHumidity;
            data.OutdoorAirRelativeHumidity = performanceResult.CasePerformance.OutdoorAir.RelativeHumidity;
            data.ExtractAirVolumeFlow = performanceResult.CasePerformance.ExtractAir.VolumeFlow;
            data.ExtractAirActualVolumeFlow = performanceResult.CasePerformance.ExtractAir.ActualVolumeFlow;
            data.ExtractAirTemperature = performanceResult.CasePerformance.ExtractAir.Temperature;
            data.ExtractAirAbsoluteHumidity = performanceResult.CasePerformance.ExtractAir.AbsoluteHumidity;
            data.ExtractAirRelativeHumidity = performanceResult.CasePerformance.ExtractAir.RelativeHumidity;
            // Purge outputs come from performanceResult.Purge. PurgeSectorAngle receives the
            // computed angle, and the purgeSectorAngle input is left as it was.
            data.PurgeSectorAngle = performanceResult.Purge.PurgeSectorAngle;
            data.Seal = performanceResult.Purge.Seal;
            data.SealingLeakageFlow = performanceResult.Purge.SealingLeakageFlow;
            data.PurgeAirFlow = performanceResult.Purge.PurgeAirFlow;
            data.PurgeSectorTotalFlow = performanceResult.Purge.PurgeSectorTotalFlow;
            data.PartOfSupplyAirFlow = performanceResult.Purge.PartOfSupplyAirFlow;
            data.ExtractAirPressure = performanceResult.Purge.ExtractAirPressure;
            data.ExhaustAirPressure = performanceResult.Purge.ExhaustAirPressure;
            data.OutdoorAirPressure = performanceResult.Purge.OutdoorAirPressure;
            data.SupplyAirPressure = performanceResult.Purge.SupplyAirPressure;
            data.CarryOverAirFlow = performanceResult.Purge.CarryOverAirFlow;
            data.PurgeSectorInUse = performanceResult.Purge.PurgeSectorInUse;
            data.OptimalPurgeSectorAngle = performanceResult.Purge.OptimalPurgeSectorAngle;
            data.ExhaustAirTransfer = performanceResult.Purge.ExhaustAirTransfer;
            data.OutdoorAirCorrectionFactor = performanceResult.Purge.OutdoorAirCorrectionFactor;
            // The last four assignments come from the energy and info results, which do not depend
            // on performanceResult.
            data.COP_CoefficientOfPerformance = energyPerformanceResult.COP_CoefficientOfPerformance;
            data.EOP_EnergyEfficiency = energyPerformanceResult.EOP_EnergyEfficiency;
            data.EfficiencyClass = energyPerformanceResult.EfficiencyClass;
            // rotorTypeCode is filled from RotorTypeName, so the property name and the source
            // field name differ.
            data.rotorTypeCode = infoResult.RotorTypeName;

            return;
        }
    }
}
