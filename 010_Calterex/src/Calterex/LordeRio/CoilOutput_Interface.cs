/*
 * Declares the COM-visible result contract of a coil calculation. It holds air- and fluid-side
 * state at inlet and outlet, capacities, geometry, distributor and manifold values, error and
 * warning fields, and a part-load result set. Every property has a getter and a setter, so an
 * implementing object can be filled by a calculation and then read by its caller. DispIds cover 1
 * to 104 with no gaps and no repeats, but several are declared out of numeric order.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Calterex.LordeRio
{
    /// <summary>
    /// This Guid differs from the input interface's, so the two are separate COM types even where
    /// property names match. DispIds are also per interface: AirAltitude is 10 on the input side
    /// but 1 here.
    /// </summary>
    [Guid("8F1CCEDA-F63D-4EBB-8DEA-DAD5ECB5C7AE")]
    [ComVisible(true)]
    public interface CoilOutput_Interface
    {
        #region Properties
        
        [DispId(1)]
        double AirAltitude { get; set; }

        [DispId(2)]
        double AirAtmosphericPressure { get; set; }
        
        [DispId(3)]
        double AirDensityInlet  { get; set; }
        
        [DispId(4)]
        double AirDensityOutlet  { get; set; }

        [DispId(5)]
        double AirEnthalpyInlet  { get; set; }
        
        [DispId(6)]
        double AirEnthalpyOutlet  { get; set; }
        
        [DispId(7)]
        double AirHumidityInlet  { get; set; }
        
        [DispId(8)]
        double AirHumidityOutlet  { get; set; }

        [DispId(9)]
        double AirMassFlowInlet  { get; set; }

        [DispId(10)]
        double AirMoistureContentInlet  { get; set; }
        
        [DispId(11)]
        double AirMoistureContentOutlet  { get; set; }
        
        [DispId(12)]
        double AirPrandtlNumberInlet  { get; set; }
        
        [DispId(13)]
        double AirPressureDrop  { get; set; }
        
        [DispId(14)]
        double AirPressureDropDry  { get; set; }

        /// <summary>
        /// AirReynoldNumberInlet is declared among the inlet air values but numbered 96, after the
        /// part-load block's 95. Because it sits here in the declaration, every later member's
        /// vtable slot depends on it staying in place.
        /// </summary>
        [DispId(96)]
        double AirReynoldNumberInlet { get; set; }

        [DispId(15)]
        double AirSpecificHeatInlet  { get; set; }

        [DispId(16)]
        double AirTemperatureOutlet  { get; set; }

        [DispId(17)]
        double AirTemperatureWetbulbInlet  { get; set; }
        
        [DispId(18)]
        double AirTemperatureWetbulbOutlet  { get; set; }
        
        [DispId(19)]
        double AirThermalConductivityInlet  { get; set; }
        
        [DispId(20)]
        double AirVelocity  { get; set; }
        
        [DispId(21)]
        double AirViscosityInlet  { get; set; }

        [DispId(22)]
        double AirVolumetricFlowInlet  { get; set; }

        [DispId(23)]
        double AirVolumetricFlowOutlet  { get; set; }

        /// <summary>
        /// AirVelocityOutlet follows the same pattern: it is declared with the air values but
        /// numbered 102. Moving it would shift vtable slots even though its DispId stays the same.
        /// </summary>
        [DispId(102)]
        double AirVelocityOutlet  { get; set; }

        [DispId(24)]
        double FldDensityInlet  { get; set; }

        [DispId(25)]
        double FldEnthalpyInlet  { get; set; }

        [DispId(26)]
        double FldEnthalpyOutlet  { get; set; }

        /// <summary>
        /// Freezing temperature of the glycol/water mixture. For pure water is 0°C.
        /// </summary>
        [DispId(27)]
        double FldFreezingTemperature  { get; set; }
        
        [DispId(28)]
        double FldMassFlow  { get; set; }
        
        [DispId(29)]
        double FldPrandtlNumberInlet  { get; set; }
        
        [DispId(30)]
        double FldPressureDrop  { get; set; }

        [DispId(31)]
        double FldPressureDropManifold  { get; set; }

        [DispId(32)]
        double FldReynoldNumberInlet  { get; set; }
        
        [DispId(33)]
        double FldSpecificHeatInlet  { get; set; }
        
        [DispId(34)]
        double FldTemperatureInlet  { get; set; }
        
        [DispId(35)]
        double FldTemperatureOutlet  { get; set; }
        
        [DispId(36)]
        double FldThermalConductivityInlet  { get; set; }
        
        [DispId(37)]
        double FldVelocityTubeLiquid  { get; set; }
        
        [DispId(38)]
        double FldVelocityTubeVapor  { get; set; }
        
        [DispId(39)]
        double FldVelocityManifoldInlet  { get; set; }
        
        [DispId(40)]
        double FldVelocityManifoldOutlet  { get; set; }
        
        [DispId(41)]
        double FldViscosityInlet  { get; set; }
        
        [DispId(42)]
        double FldVolumetricFlowInlet  { get; set; }
        
        [DispId(43)]
        double CircuitCount  { get; set; }
        
        [DispId(44)]
        double Capacity  { get; set; }
        
        [DispId(45)]
        double CapacityLatent  { get; set; }
        
        [DispId(46)]
        double CapacityRatio  { get; set; }
        
        [DispId(47)]
        double CapacitySensible  { get; set; }
        
        [DispId(48)]
        double Depth  { get; set; }
        
        [DispId(49)]
        double DistributorInletDiameter  { get; set; }
        
        [DispId(50)]
        double DistributorNozzleNumber  { get; set; }
        
        [DispId(51)]
        double DistributorPressureDrop  { get; set; }

        [DispId(52)]
        double DistributorTubeDiameter  { get; set; }
        
        [DispId(53)]
        double E  { get; set; }
        
        /// <summary>
        /// VallavioCertified is an int, so the interface does not restrict it to two values.
        /// </summary>
        [DispId(54)]
        int VallavioCertified  { get; set; }
        
        [DispId(55)]
        double ExchangeSurface  { get; set; }
        
        [DispId(56)]
        double ExchangeSurfaceRatio  { get; set; }
        
        [DispId(57)]
        double ExchangeSurfaceWithoutReserve  { get; set; }
        
        [DispId(58)]
        double FinThermalConductivity  { get; set; }
        
        [DispId(59)]
        double FinThickness  { get; set; }
        
        /// <summary>
        /// GeometryCode, GeometryDiameter and GeometryName are all strings. GeometryDiameter is
        /// therefore text, while the tube diameters further down are doubles.
        /// </summary>
        [DispId(60)]
        string GeometryCode  { get; set; }
        
        [DispId(61)]
        string GeometryDiameter  { get; set; }
        
        [DispId(62)]
        string GeometryName  { get; set; }
        
        [DispId(63)]
        double HeatTransferCoefficientOverall  { get; set; }
        
        [DispId(64)]
        double Height  { get; set; }
        
        [DispId(65)]
        double HR  { get; set; }
        
        [DispId(66)]
        double LDmax  { get; set; }
        
        [DispId(67)]
        double LH  { get; set; }
        
        [DispId(68)]
        double LR  { get; set; }

        [DispId(69)]
        double LogMeanTemperatureDifference  { get; set; }

        [DispId(70)]
        double ManifoldDiameterInlet  { get; set; }

        [DispId(71)]
        double ManifoldDiameterOutlet  { get; set; }
        
        [DispId(72)]
        double PassCount  { get; set; }
        
        [DispId(73)]
        double TH  { get; set; }
        
        [DispId(74)]
        double TR  { get; set; }
        
        [DispId(75)]
        double TubeThickness  { get; set; }
        
        [DispId(76)]
        double TubeInnerDiameter  { get; set; }
        
        [DispId(77)]
        double TubeInnerVolume  { get; set; }
        
        [DispId(78)]
        double TubeOuterDiameter  { get; set; }
        
        [DispId(79)]
        double TubeThermalConductivity  { get; set; }
        
        [DispId(80)]
        double Weight  { get; set; }

        [DispId(81)]
        double XL  { get; set; }

        [DispId(82)]
        double XT  { get; set; }

        /// <summary>
        /// The error fields use DispIds 83–84, while the warning fields use 103–104. WarningNumber
        /// is a string, unlike the int ErrorNumber, so callers must read the two differently.
        /// </summary>
        [DispId(83)]
        string ErrorDescription { get; set; }
        
        [DispId(84)]
        int ErrorNumber { get; set; }

        [DispId(103)]
        string WarningDescription { get; set; }

        [DispId(104)]
        string WarningNumber { get; set; }

        /// <summary>
        /// The Partload properties take DispIds 85–101, except 96, and form a second result set
        /// alongside the full-load values. PartLoadAirMoistureContentOutlet is cased differently
        /// from its neighbours, and C# callers must use that spelling exactly.
        /// </summary>
        [DispId(85)]
        double PartloadAirHumidityOutlet  { get; set; }

        [DispId(86)]
        double PartLoadAirMoistureContentOutlet  { get; set; }

        [DispId(87)]
        double PartloadCapacity  { get; set; }

        [DispId(88)]
        double PartloadCapacityLatent  { get; set; }

        [DispId(89)]
        double PartloadCapacitySensible  { get; set; }

        [DispId(90)]
        double PartloadCapacitySpare  { get; set; }

        [DispId(91)]
        double PartloadFldPressureDrop  { get; set; }

        [DispId(92)]
        double PartloadRowCountTheoretical  { get; set; }

        [DispId(93)]
        double PartloadSurfaceSpare  { get; set; }

        [DispId(94)]
        double PartloadFldTemperatureOutlet { get; set; }

        [DispId(95)]
        double PartloadFldVolumetricFlowInlet { get; set; }

        [DispId(97)]
        double PartloadFldVelocityTubeLiquid { get; set; }

        [DispId(98)]
        double PartloadFldMassFlow { get; set; }

        [DispId(99)]
        double PartloadSurfaceTheoretical { get; set; }

        [DispId(100)]
        double PartloadLogMeanTemperatureDifference { get; set; }

        /// <summary>
        /// The highest DispId in use here is 104 (WarningNumber), so the next new member would take
        /// 105.
        /// </summary>
        [DispId(101)]
        double PartloadHeatTransferCoefficientOverall { get; set; }

        #endregion
    }
}
