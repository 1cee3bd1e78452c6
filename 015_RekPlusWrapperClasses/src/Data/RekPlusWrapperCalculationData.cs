using RekPlus.WrapperClasses.Interfaces;
using System;
using System.Runtime.InteropServices;


namespace RekPlus.WrapperClasses.Data
{
    /// <summary>
    /// COM-visible bag that carries both the inputs and the results of one calculation. Clients
    /// reach it only through IRekPlusWrapperCalculationData, since ClassInterfaceType.None
    /// generates no class interface. Output fields keep whatever values they held before when the
    /// calculation does not report status 1 or 2.
    /// </summary>
    [Guid("530B5331-1C4F-46D4-ABD7-1A616F782DCB")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class RekPlusWrapperCalculationData : IRekPlusWrapperCalculationData
    {
        // Type: bool
        // true - Combi
        // false - other options
        public bool combi { get; set; }
        // Type: bool
        // true - SI system
        // false - US system
        public bool si { get; set; }
        // Type: double
        // values:
        // SI: [900.0 - 1100.0] hPa
        // US: [0.0 - 314.0] inWG
        public double airPressure { get; set; }
        // Type: double
        // values:
        // SI: [0.0 - 1524.0] m
        // US: [0.0 - 5000.0] ft
        public double altitude { get; set; }
        // Type: int
        // range [1, 2]
        public int type { get; set; }
        // Type: double
        // SI: [99.3 - 145.9] cm ... [100 - 146.0] cm
        // US: [39.1 - 57.4] in ... [39.2 - 57.5] in
        public double packageWidth { get; set; }
        // Type: byte
        // 0 - left
        // 1 - right
        // not tested for single rotor
        public int bypassBlindedSite { get; set; }
        // Type: byte
        // 0 - bottom
        // 1 - top
        public int bypassMountingEdgeSize { get; set; }
        // Type: double
        // values:
        // SI: [-20.0 - 40.0] C
        // US: [-4.0 - 104.0] F
        public double temperature_supplyIn { get; set; }
        // Type: double
        // values:
        // SI: [-20.0 - 40.0] C
        // US: [-4.0 - 104.0] F
        public double temperature_exhaustIn { get; set; }
        // Type: bool
        public bool uiAirVolume_supply { get; set; }
        // Type: bool
        public bool uiAbsHumidity_supply { get; set; }
        // Type: bool
        public bool uiAirVolume_exhaust { get; set; }
        // Type: bool
        public bool uiAbsHumidity_exhaust { get; set; }
        // Type: double
        // values:
        // SI: [170.0 - 10000.0] m3/h
        // US: [100.0 - 5893.0] ft3/min
        public double stdAirVolume_supplyIn { get; set; }
        // Type: double
        // values:
        // SI: [170.0 - 10000.0] m3/h
        // US: [100.0 - 5893.0] ft3/min
        public double airVolume_supplyIn { get; set; }
        // Type: double
        // values:
        // SI: [170.0 - 10000.0] m3/h
        // US: [100.0 - 5893.0] ft3/min
        public double stdAirVolume_exhaustIn { get; set; }
        // Type: double
        // values:
        // SI: [170.0 - 10000.0] m3/h
        // US: [100.0 - 5893.0] ft3/min
        public double airVolume_exhaustIn { get; set; }
        // Type: double
        // values:
        // both SI and US: [0.0 - 100.0] %rh
        public double relHumidity_supplyIn { get; set; }
        // Type: double
        // values:
        // SI: [1.0000 - 50.0000] g/kg
        // US: [0.000007 - 0.003501] lbs/lbs
        public double absHumidity_supplyIn { get; set; }
        // Type: double
        // values:
        // both SI and US: [0.0 - 100.0] %rh
        public double relHumidity_exhaustIn { get; set; }
        // Type: double
        // values:
        // SI: [1.0000 - 50.0000] g/kg
        // US: [0.000007 - 0.003501] lbs/lbs
        public double absHumidity_exhaustIn { get; set; }
        // Type: double
        public double faceAirVelocity_supplyIn { get; set; }
        // Type: double
        public double faceAirVelocity_exhaustIn { get; set; }
        // Type: double
        public double enthalpy_supply_In { get; set; }
        // Type: double
        public double enthalpy_exhaust_In { get; set; }
        // Type: ushort
        // 1	calculation not possible
        // 2	calculation could be impossible, if parameters are taken into account
        // 3	calculation possible, without observation of parameters
        // 4	error, parameters not in range
        public ushort status { get; set; }
        // Type: int
        public int packageHeight { get; set; }
        // Type: int
        public int packageLength { get; set; }
        // Type: int
        public int packageD { get; set; }
        // Type: double
        // values:
        // SI: [ 45, 60] ° - F: 45, ST 30 & 45
        // US: [ 45, 60] ° - F: 45, ST 30 & 45
        public double packageF { get; set; }
        // Type: string
        // bypass size
        public string bypassCode { get; set; }
        // output
        // Type: double
        // values:
        // SI: m/s up to 4.35
        // US: [510.0 - 990.0] ft/min up to 856.099
        public double faceAirVelocity_supplyOut { get; set; }
        // Type: double
        public double faceAirVelocity_exhaustOut { get; set; }
        // Type: double
        // SI: [0.0 - 400.0] Pa
        // US: [0.0 - 1.5767] inWG
        public double pressureDrop_supplyOut { get; set; }
        // Type: double
        public double pressureDrop_exhaustOut { get; set; }
        // Type: double
        // values:
        // SI: [0.0 - 0.85]
        // US: [0.0 - 0.85]
        public double exchangeEfficiencyWet_supply { get; set; }
        // Type: double
        public double exchangeEfficiencyWet_exhaust { get; set; }
        // Type: double
        public double exchangeEfficiencyDry_supply { get; set; }
        // Type: double
        public double exchangeEfficiencyDry_exhaust { get; set; }
        // Type: double
        public double exchangeEfficiencyWet_supply_net { get; set; }
        // Type: double
        public double exchangeEfficiencyWet_exhaust_net { get; set; }
        // Type: double
        public double latentEfficiency_supply { get; set; }
        // Type: double
        public double latentEfficiency_exhaust { get; set; }
        // Type: double
        // values:
        // SI: [-5.0 - 55.0] C
        // US: [23.0 - 131.0] F
        public double temperature_supplyOut { get; set; }
        // Type: double
        public double temperature_exhaustOut { get; set; }
        // Type: double
        // SI: [0 - 55] C
        // US: [32 - 131] F
        public double temperatureCond_exhaustIn { get; set; }
        // Type: double
        public double temperatureCond_supplyIn { get; set; }
        // Type: double
        public double absHumidity_supplyOut { get; set; }
        // Type: double
        public double relHumidity_supplyOut { get; set; }
        // Type: double
        public double absHumidity_exhaustOut { get; set; }
        // Type: double
        public double relHumidity_exhaustOut { get; set; }
        // Type: double
        public double enthalpy_supplyOut { get; set; }
        // Type: double
        public double enthalpy_exhaustOut { get; set; }
        // Type: double
        public double heatRecoveryWet_supplyOut { get; set; }
        // Type: double
        public double heatRecoveryWet_exhaustOut { get; set; }
        // Type: double
        // SI: (0 .. 12.5) kg/h
        // US: (0 .. 27.569) lbs/h
        public double condensation_supplyOut { get; set; }
        // Type: double
        // SI: (0 .. 334.8) kg/h
        // US: (0 .. 737.941) lbs/h
        public double condensation_exhaustOut { get; set; }
        // Type: double
        public double condensation_exhaustOut_gkg { get; set; }
        // Type: double
        public double condensation_supplyOut_gkg { get; set; }
        // Type: double
        public double airVolume_supplyOut { get; set; }
        // Type: double
        public double airVolume_exhaustOut { get; set; }
        // Type: double
        public double airVolume_supplyIn_kgh { get; set; }
        // Type: double
        public double airVolume_exhaustIn_kgh { get; set; }
        // Type: bool
        // true - module works,
        // false - module is down
        public bool unit_supported { get; set; }
        // Type: string
        public string warnings { get; set; }
        // Type: string
        public string errors { get; set; }
    }
}
