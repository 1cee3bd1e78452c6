/*
 * Declares the COM-visible input contract for a coil calculation as read/write properties. It
 * covers air-side conditions, working-fluid conditions, coil geometry and materials, manifold and
 * fan data, and error-handling switches. Members use only double, int and string, so each one
 * marshals directly to COM clients. Every member carries an explicit DispId, and those numbers do
 * not follow declaration order.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Calterex.LordeRio
{
    /// <summary>
    /// The fixed Guid gives this interface a stable COM identity. Under the default dual interface
    /// type, early-bound clients depend on declaration order and late-bound clients depend on the
    /// DispId values. Reordering members or renumbering a DispId therefore breaks callers that are
    /// already compiled.
    /// </summary>
    [Guid("C3BEFD61-5F5D-4158-BDA3-FE2DC0D69FF6")]
    [ComVisible(true)]
    public interface CoilInput_Interface
    {
        #region Properties

        /// <summary>
        /// DispIds are not contiguous with position further down. The next free number must be
        /// found by scanning the whole interface: the highest in use is 61 (Password), so the next
        /// free one is 62.
        /// </summary>
        [DispId(1)]
        double AirReferenceTemperature { get; set; }

        [DispId(2)]
        double AirHumidityInlet { get; set; }

        [DispId(3)]
        double AirHumidityOutlet { get; set; }

        [DispId(4)]
        double AirMassFlowInlet { get; set; }
        
        [DispId(5)]
        double AirTemperatureInlet { get; set; }

        [DispId(6)]
        double AirTemperatureOutlet { get; set; }

        [DispId(7)]
        double AirTemperatureWetbulbInlet { get; set; }
        
        [DispId(8)]
        double AirVelocity { get; set; }

        [DispId(9)]
        double AirVolumetricFlowInlet { get; set; }

        [DispId(10)]
        double AirAltitude { get; set; }

        [DispId(11)]
        double AirDensityInlet { get; set; }
        
        [DispId(12)]
        double AirAtmosphericPressure { get; set; }

        /// <summary>
        /// The Mode properties are plain ints. This interface limits them only to the Int32 range,
        /// and which values are accepted is decided by whatever code consumes the input.
        /// </summary>
        [DispId(13)]
        int ModeAirFlow { get; set; }

        [DispId(14)]
        int ModeAirMoistureInlet { get; set; }

        [DispId(15)]
        int ModeAirReferenceMassFlow { get; set; }

        [DispId(16)]
        int ModeAtmosphericPressure { get; set; }

        [DispId(17)]
        int ModeCalculateAirPressureDropDry { get; set; }

        [DispId(18)]
        int ModeLoad { get; set; }

        [DispId(19)]
        int FldID { get; set; }
        
        [DispId(20)]
        double FldMassFlow { get; set; }

        [DispId(21)]
        double FldMixtureRatio { get; set; }
        
        [DispId(22)]
        double FldTemperatureInlet { get; set; }
        
        [DispId(23)]
        double FldTemperatureOutlet { get; set; }
        
        [DispId(24)]
        double FldTemperatureEvaporation { get; set; }
        
        [DispId(25)]
        double FldTemperatureCondensation { get; set; }
        
        [DispId(26)]
        double FldTemperatureSuperHeating { get; set; }
        
        [DispId(27)]
        double FldTemperatureSubCooling { get; set; }
        
        [DispId(28)]
        double FldVolumetricFlowInlet { get; set; }

        [DispId(29)]
        int ModeFluidFlow { get; set; }
        
        /// <summary>
        /// CircuitCount, PassCount, RowCount, TubeCount and FanCount are typed double, so the
        /// contract itself does not reject fractional values. The material and geometry IDs, by
        /// contrast, are ints.
        /// </summary>
        [DispId(30)]
        double CircuitCount { get; set; }
        
        [DispId(31)]
        int CoilType { get; set; }
        
        [DispId(32)]
        double FinDistance { get; set; }

        [DispId(33)]
        int FinMaterialID { get; set; }
        
        [DispId(34)]
        double FinThickness { get; set; }
        
        [DispId(35)]
        int GeometryID { get; set; }
        
        [DispId(36)]
        double Length { get; set; }

        /// <summary>
        /// Number of manifold connection pipes per coil
        /// </summary>
        [DispId(60)]
        int ManifoldConnectionPipeCount { get; set; }

        /// <summary>
        /// ManifoldConnectionPipeCount, just above, uses DispId 60 although it sits between 36 and
        /// 37. Its position fixes its vtable slot for early-bound clients, while its DispId fixes
        /// late-bound lookup.
        /// </summary>
        [DispId(37)]
        int ManifoldMaterialID { get; set; }
        
        [DispId(38)]
        double ManifoldInletDiameter { get; set; }
        
        [DispId(39)]
        double ManifoldOutletDiameter { get; set; }
        
        [DispId(40)]
        int ManifoldSetCount { get; set; }
        
        [DispId(41)]
        double PassCount { get; set; }
        
        [DispId(42)]
        double RowCount { get; set; }
        
        [DispId(43)]
        double SurfaceReserve { get; set; }
        
        [DispId(44)]
        double TubeCount { get; set; }
        
        [DispId(45)]
        int TubeMaterialID { get; set; }
        
        [DispId(46)]
        double TubeThickness { get; set; }
        
        [DispId(47)]
        int ModeManifold { get; set; }
        
        [DispId(48)]
        int ModePassOrCircuit { get; set; }
        
        [DispId(49)]
        double FanA { get; set; }

        [DispId(50)]
        double FanB { get; set; }

        [DispId(51)]
        double FanC { get; set; }

        [DispId(52)]
        double FanCount { get; set; }

        [DispId(53)]
        double FanD { get; set; }

        [DispId(54)]
        double FanVolumetricFlowMax { get; set; }

        [DispId(55)]
        double FanVolumetricFlowMin { get; set; }

        /// <summary>
        /// % of the design airflow
        /// </summary>
        [DispId(59)]
        double FanLossRatio { get; set; }

        /// <summary>
        /// The error-handling switches are ints rather than bool, so COM callers pass them as
        /// 32-bit integers. Their effect is set by the implementing code, not by this interface.
        /// </summary>
        [DispId(56)]
        int ErrorShowDialog { get; set; }

        [DispId(57)]
        int ErrorThrowException { get; set; }

        [DispId(58)]
        double PartloadAirTemperatureOutlet { get; set; }

        /// <summary>
        /// Password has the highest input DispId, 61, and is the only string member of this
        /// interface.
        /// </summary>
        [DispId(61)]
        string Password { get; set; }

        #endregion
    }
}
