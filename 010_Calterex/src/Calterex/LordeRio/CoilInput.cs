using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Calterex.LordeRio
{
    /// <summary>
    /// Structure contains the input data for the coil calculation
    /// </summary>
    [Obfuscation(Exclude = true)]
    [Guid("3D304A09-9F3E-4604-9652-5EF6CB395E7C")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Serializable()]
    public class CoilInput : Calterex.LordeRio.CoilInput_Interface
    {
        #region Membervariablen

        #region Air

        /// <summary>
        /// Air reference temperature
        /// Unit: °C
        /// Input / Output
        /// </summary>
        private double airReferenceTemperature;

        /// <summary>
        /// Air reference humidity
        /// Unit: kg/kg
        /// Input / Output
        /// </summary>
        private double airReferenceHumidity;

        /// <summary>
        /// Air reference wetbulb temperature
        /// Unit: °C
        /// Input / Output
        /// </summary>
        private double airReferenceTemperatureWetBulb;

        /// <summary>
        /// Air inlet humidity
        /// Unit: kg/kg
        /// Input / Output
        /// </summary>
        private double airHumidityInlet;

        /// <summary>
        /// Air outlet humidity
        /// Unit: kg/kg
        /// Input / Output
        /// </summary>
        private double airHumidityOutlet;

        /// <summary>
        /// Air inlet massflow
        /// Unit: kg/s
        /// Input / Output
        /// </summary>
        private double airMassFlowInlet;

        /// <summary>
        /// Air temperature inlet
        /// Unit: °C
        /// Input / Output
        /// </summary>
        private double airTemperatureInlet;

        /// <summary>
        /// Air temperature outlet
        /// Unit: °C
        /// Input / Output
        /// </summary>
        private double airTemperatureOutlet;

        /// <summary>
        /// Lufteintrittsfeuchtkugeltemperatur
        /// Unit: °C
        /// Input / Output
        /// </summary>
        private double airTemperatureWetbulbInlet;

        /// <summary>
        /// Air velocity
        /// Unit: m/s
        /// Input
        /// </summary>
        private double airVelocity;

        /// <summary>
        /// Air inlet volumetricflow
        /// Unit: m³/h
        /// Input / Output
        /// </summary>
        private double airVolumetricFlowInlet;

        /// <summary>
        /// Air altitude
        /// Unit: m
        /// Input
        /// </summary>
        private double airAltitude;

        /// <summary>
        /// Luftdichte am Lufteinstritt
        /// Unit: kg/m³
        /// Input
        /// </summary>
        private double airDensityInlet;

        /// <summary>
        /// Air atmospheric pressure
        /// Unit: hPa
        /// Input
        /// </summary>
        private double airAtmosphericPressure;

        /// <summary>
        /// Verschmutzungsfaktor
        /// Unit: m²K/W
        /// Input
        /// </summary>
        private double airFoulingFactor;

        /// <summary>
        /// Mode of air flow
        /// Unit: -
        /// Input
        /// </summary>
        private int modeAirFlow = 0;

        /// <summary>
        /// Mode of air moisture / Air humidity
        /// Unit: -
        /// Input
        /// </summary>
        private int modeAirMoistureInlet = 0;

        /// <summary>
        /// Mode of air reference mass flow
        /// Unit: -
        /// Input
        /// </summary>
        private int modeAirReferenceMassFlow = 0;

        /// <summary>
        /// Mode of atmospheric pressure
        /// Unit: -
        /// Input
        /// </summary>
        private int modeAtmosphericPressure = 0;

        /// <summary>
        /// Mode of calculate air pressure drop dry
        /// Unit: -
        /// Input
        /// </summary>
        private int modeCalculateAirPressureDropDry = 0;

        /// <summary>
        /// Mode of Load
        /// Unit: -
        /// Input
        /// </summary>
        private int modeLoad = 0;

        #endregion

        #region Fluid

        /// <summary>
        /// Identificationnumber of fluidtype
        /// Unit: -
        /// Input
        /// </summary>
        private int fldID = 0;

        /// <summary>
        /// Fluid mass flow into the coil
        /// Unit: kg/s
        /// Input / Output
        /// </summary>
        private double fldMassFlow = 0;

        /// <summary>
        /// Volumetric fluid mixture ratio [%] -- in case of brine
        /// Unit: %
        /// Input
        /// </summary>
        private double fldMixtureRatio = 0;

        /// <summary>
        /// Fluid temperature into the coil
        /// Unit: °C
        /// Input / Output
        /// </summary>
        private double fldTemperatureInlet = 0;

        /// <summary>
        /// Fluid temperature out of the coil
        /// Unit: °C
        /// Input / Output
        /// </summary>
        private double fldTemperatureOutlet = 0;

        /// <summary>
        /// Evaporation temperature -- in case of refrigerant
        /// Unit: °C
        /// Input / Output
        /// </summary>
        private double fldTemperatureEvaporation = 0;

        /// <summary>
        /// Condensation temperature -- in case of refrigerant
        /// Unit: °C
        /// Input / Output
        /// </summary>
        private double fldTemperatureCondensation = 0;

        /// <summary>
        /// Super heating temperature difference -- in case of refrigerant
        /// Unit: K
        /// Input / Output
        /// </summary>
        private double fldTemperatureSuperHeating = 0;

        /// <summary>
        /// Subcooling temperature difference -- in case of refrigerant
        /// Unit: K
        /// Input / Output
        /// </summary>
        private double fldTemperatureSubCooling = 0;

        /// <summary>
        /// Volumetric fluid flow into the coil
        /// Unit: l/h
        /// Input / Output
        /// </summary>
        private double fldVolumetricFlowInlet;

        /// <summary>
        /// Steampressure
        /// Unit: hPa
        /// Input / Output
        /// </summary>
        private double fldSteamPressure;

        /// <summary>
        /// Fluidside foulingfactor
        /// Unit: m²K/W
        /// Input
        /// </summary>
        private double fldFoulingFactor;

        /// <summary>
        /// Mode of fluid flow
        /// Unit: -
        /// Input
        /// </summary>
        private int modeFluidFlow = 0;

        /// <summary>
        /// Mode of steam
        /// Unit: -
        /// Input
        /// </summary>
        private int modeSteam = 0;

        #endregion

        #region Geometry

        /// <summary>
        /// Geometry fields follow. Counts such as circuits, passes, rows and tubes are stored as
        /// double, not int, so fractional values pass through unchanged. Per the CircuitCount
        /// property docs, circuitCount holds a ratio of circuit count to tube count, not a plain
        /// count. Because the class is [Serializable], the runtime serializer stores these private
        /// fields by name, so renaming or retyping any field here breaks data serialized by an
        /// earlier build.
        /// </summary>
        private double circuitCount;
        /// <summary>
        /// There is no initializer, so the value starts at 0, the same as fields that are set to 0
        /// explicitly. Every ID and mode field starts at 0 unless a caller sets it.
        /// </summary>
        private int coilType;
        private double finDistance = 0D;
        private int finMaterialID;
        private double finThickness = 0D;
        private int geometryID = 0;
        private double length = 0D;
        private int manifoldMaterialID;
        private double manifoldInletDiameter = 0D;
        private double manifoldOutletDiameter = 0D;
        private int manifoldSetCount;
        private int manifoldConnectionPipeCount;
        private int manifoldPosition = 0;
        private double passCount = 0D;
        private double rowCount = 0D;
        /// <summary>
        /// Stored in percent, as the SurfaceReserve docs state. A value of 10 means ten percent,
        /// not 0.10.
        /// </summary>
        private double surfaceReserve = 0D;
        private double tubeCount = 0D;
        private int tubeMaterialID;
        private double tubeThickness = 0D;
        #endregion

        /// <summary>
        /// Count of stepcounts
        /// Unit: -
        /// Input
        /// </summary>
        private int stepCount = 0;

        /// <summary>
        /// RatioRatioVDIidenique
        /// </summary>
        private bool vdiRatioGiven = false;

        /// <summary>
        /// Coefficient C1
        /// 
        /// </summary>
        private double c1;

        /// <summary>
        /// Coefficient C2
        /// 
        /// </summary>
        private double c2;

        /// <summary>
        /// Mode of distribution 
        /// 
        /// </summary>
        private int modeDistributor = 0;

        /// <summary>
        /// Distributor nozzleorifice number
        /// 
        /// </summary>
        private string distributorNozzleOrificeNumber;

        /// <summary>
        /// Distributor tube outerdiameter
        /// 
        /// </summary>
        private string distributorTubeOuterDiameter;

        /// <summary>
        /// Mode of manifolddefinition
        /// 
        /// </summary>
        private int modeManifold = 0;

        /// <summary>
        /// Mode of pass / tube circuit
        /// 
        /// </summary>
        private int modePassOrCircuit = 0;

        /// <summary>
        /// Fan polynomial parameter A
        /// 
        /// </summary>
        private double fanA;

        /// <summary>
        /// Fan polynomial parameter B
        /// 
        /// </summary>
        private double fanB;

        /// <summary>
        /// Fan polynomial parameter C
        /// 
        /// </summary>
        private double fanC;

        /// <summary>
        /// Fanname
        /// 
        /// </summary>
        private string fanName;

        /// <summary>
        /// Fan count
        /// 
        /// </summary>
        private double fanCount = 0;

        /// <summary>
        /// Fan rowcount
        /// 
        /// </summary>
        private double fanRowCount = 0;

        /// <summary>
        /// Mode of fanplacement
        /// 
        /// </summary>
        private int fanPlacement = 0;

        /// <summary>
        /// Fanscount per fanrow
        /// 
        /// </summary>
        private double fanCountPerRow = 0;

        /// <summary>
        /// Fantotalratio 
        /// 
        /// </summary>
        private double trValue = 0;

        /// <summary>
        /// Mode of casingpaint
        /// 
        /// </summary>
        private int casingPaint = 0;

        /// <summary>
        /// Fan diameter
        /// 
        /// </summary>
        private double fanDiameter = 0;

        /// <summary>
        /// Fan parameter D value
        /// 
        /// </summary>
        private double fanD;

        /// <summary>
        /// Fan maximum volumetricflow
        /// 
        /// </summary>
        private double fanVolumetricFlowMax;

        /// <summary>
        /// Fan minumum volumetricflow
        /// 
        /// </summary>
        private double fanVolumetricFlowMin;

        /// <summary>
        /// Fanlossratio
        /// 
        /// </summary>
        private double fanLossRatio;

        /// <summary>
        /// Fan pressure drop
        /// 
        /// </summary>
        private double fanPressureDrop;

        /// <summary>
        /// Mode of errordialog
        /// 
        /// </summary>
        private int errorShowDialog = 0;

        /// <summary>
        /// Mode of errorthrowexception
        /// 
        /// </summary>
        private int errorThrowException = 0;

        /// <summary>
        /// Mode of language
        /// 
        /// </summary>
        private int languageID = 0;

        /// <summary>
        /// Supply air temperature
        /// 
        /// </summary>
        private double partloadAirTemperatureOutlet = 0D;

        /// <summary>
        /// Password for initialisation on rare switchable functions
        /// 
        /// </summary>
        private string password;

        #endregion

        /// <summary>
        /// Returns a shallow member-by-member copy made by calling the protected MemberwiseClone
        /// through reflection. Every field is either a value type or a string, and strings are
        /// immutable, so the copy can be changed through its setters without affecting this
        /// instance. If a field of a mutable reference type (an array or list, for example) is ever
        /// added, both instances would share it, and this method would need to copy that field
        /// explicitly.
        /// </summary>
        public CoilInput Copy()
        {
            // MemberwiseClone is protected on System.Object, so it is found with NonPublic |
            // Instance binding flags. Public or static flags alone would return null here, and the
            // Invoke call below would then throw a NullReferenceException.
            System.Reflection.MethodInfo memberwiseCloneMethod = typeof (CoilInput).GetMethod("MemberwiseClone",
                                                                                              BindingFlags.NonPublic |
                                                                                              BindingFlags.Instance);
            // Invoke returns object, so the cast is needed. The clone has the runtime type of this
            // instance, which means a subclass instance is copied as that subclass.
            return (CoilInput) memberwiseCloneMethod.Invoke(this, null);
        }


        #region Gettermethods

        #region Air

        /// <summary>
        /// Air reference temperature
        /// Unit: °C
        /// Input / Output
        /// </summary>
        public double AirReferenceTemperature
        {
            // All accessors in this class store and return the value as given. No range, sign or
            // unit check happens here, so zero, negative or NaN inputs reach the calculation
            // unchanged. Values marked Input / Output in the docs may be overwritten with results,
            // so callers that need the original inputs should call Copy first.
            get { return airReferenceTemperature; }
            set { airReferenceTemperature = value; }
        }

        /// <summary>
        /// Air reference humidity
        /// Unit: kg/kg
        /// Input / Output
        /// </summary>
        public double AirReferenceHumidity
        {
            get { return airReferenceHumidity; }
            set { airReferenceHumidity = value; }
        }

        /// <summary>
        /// Air reference wetbulb temperature
        /// Unit: °C
        /// Input / Output
        /// </summary>
        public double AirReferenceTemperatureWetBulb
        {
            get { return airReferenceTemperatureWetBulb; }
            set { airReferenceTemperatureWetBulb = value; }
        }

        /// <summary>
        /// Air inlet humidity
        /// Unit: kg/kg
        /// Input / Output
        /// </summary>
        public double AirHumidityInlet
        {
            get { return airHumidityInlet; }
            set { airHumidityInlet = value; }
        }

        /// <summary>
        /// Air outlet humidity
        /// Unit: kg/kg
        /// Input / Output
        /// </summary>
        public double AirHumidityOutlet
        {
            get { return airHumidityOutlet; }
            set { airHumidityOutlet = value; }
        }

        /// <summary>
        /// Air inlet massflow
        /// Unit: kg/s
        /// Input / Output
        /// </summary>
        public double AirMassFlowInlet
        {
            // Mass flow (kg/s) and the volumetric flow in AirVolumetricFlowInlet (m³/h) are kept
            // as separate fields. Setting one does not update the other, so they can disagree
            // unless the calculation reconciles them.
            get { return airMassFlowInlet; }
            set { airMassFlowInlet = value; }
        }

        /// <summary>
        /// Air temperature inlet
        /// Unit: °C
        /// Input / Output
        /// </summary>
        public double AirTemperatureInlet
        {
            get { return airTemperatureInlet; }
            set { airTemperatureInlet = value; }
        }

        /// <summary>
        /// Air temperature outlet
        /// Unit: °C
        /// Input / Output
        /// </summary>
        public double AirTemperatureOutlet
        {
            get { return airTemperatureOutlet; }
            set { airTemperatureOutlet = value; }
        }

        /// <summary>
        /// Lufteintrittsfeuchtkugeltemperatur
        /// Unit: °C
        /// Input / Output
        /// </summary>
        public double AirTemperatureWetbulbInlet
        {
            get { return airTemperatureWetbulbInlet; }
            set { airTemperatureWetbulbInlet = value; }
        }

        /// <summary>
        /// Air velocity
        /// Unit: m/s
        /// Input
        /// </summary>
        public double AirVelocity
        {
            get { return airVelocity; }
            set { airVelocity = value; }
        }

        /// <summary>
        /// Air inlet volumetricflow
        /// Unit: m³/h
        /// Input / Output
        /// </summary>
        public double AirVolumetricFlowInlet
        {
            // The unit is m³/h while air velocity is in m/s, so any conversion between the two
            // includes the factor 3600. For example, 3600 m³/h is 1 m³/s.
            get { return airVolumetricFlowInlet; }
            set { airVolumetricFlowInlet = value; }
        }

        /// <summary>
        /// Air altitude
        /// Unit: m
        /// Input
        /// </summary>
        public double AirAltitude
        {
            get { return airAltitude; }
            set { airAltitude = value; }
        }

        /// <summary>
        /// Luftdichte am Lufteinstritt
        /// Unit: kg/m³
        /// Input
        /// </summary>
        public double AirDensityInlet
        {
            get { return airDensityInlet; }
            set { airDensityInlet = value; }
        }

        /// <summary>
        /// Air atmospheric pressure
        /// Unit: hPa
        /// Input
        /// </summary>
        public double AirAtmosphericPressure
        {
            // The unit is hPa, so standard sea-level pressure is about 1013.25 here, not 101325
            // Pa. Steam pressure in FldSteamPressure uses the same hPa unit.
            get { return airAtmosphericPressure; }
            set { airAtmosphericPressure = value; }
        }

        /// <summary>
        /// Verschmutzungsfaktor
        /// Unit: m²K/W
        /// Input
        /// </summary>
        public double AirFoulingFactor
        {
            get { return airFoulingFactor; }
            set { airFoulingFactor = value; }
        }

        /// <summary>
        /// Mode of air flow
        /// Unit: -
        /// Input
        /// </summary>
        public int ModeAirFlow
        {
            get { return modeAirFlow; }
            set { modeAirFlow = value; }
        }

        /// <summary>
        /// Mode of air moisture / Air humidity
        /// Unit: -
        /// Input
        /// </summary>
        public int ModeAirMoistureInlet
        {
            get { return modeAirMoistureInlet; }
            set { modeAirMoistureInlet = value; }
        }

        /// <summary>
        /// Mode of air reference mass flow
        /// Unit: -
        /// Input
        /// </summary>
        public int ModeAirReferenceMassFlow
        {
            get { return modeAirReferenceMassFlow; }
            set { modeAirReferenceMassFlow = value; }
        }

        /// <summary>
        /// Mode of atmospheric pressure
        /// Unit: -
        /// Input
        /// </summary>
        public int ModeAtmosphericPressure
        {
            get { return modeAtmosphericPressure; }
            set { modeAtmosphericPressure = value; }
        }

        /// <summary>
        /// Mode of calculate air pressure drop dry
        /// Unit: -
        /// Input
        /// </summary>
        public int ModeCalculateAirPressureDropDry
        {
            get { return modeCalculateAirPressureDropDry; }
            set { modeCalculateAirPressureDropDry = value; }
        }

        /// <summary>
        /// Mode of Load
        /// Unit: -
        /// Input
        /// </summary>
        public int ModeLoad
        {
            get { return modeLoad; }
            set { modeLoad = value; }
        }
        #endregion

        #region Fluid

        /// <summary>
        /// Identificationnumber of fluidtype
        /// Unit: -
        /// Input
        /// </summary>
        public int FldID
        {
            // This is an identification number only. Which fluid it selects is decided outside
            // this class, so it is not checked against any list here.
            get { return fldID; }
            set { fldID = value; }
        }

        /// <summary>
        /// Fluid mass flow into the coil
        /// Unit: kg/s
        /// Input / Output
        /// </summary>
        public double FldMassFlow
        {
            get { return fldMassFlow; }
            set { fldMassFlow = value; }
        }

        /// <summary>
        /// Volumetric fluid mixture ratio [%] -- in case of brine
        /// Unit: %
        /// Input
        /// </summary>
        public double FldMixtureRatio
        {
            // Given in percent by volume. For example, 30 means a 30 % volumetric share, not 0.30.
            get { return fldMixtureRatio; }
            set { fldMixtureRatio = value; }
        }

        /// <summary>
        /// Fluid temperature into the coil
        /// Unit: °C
        /// Input / Output
        /// </summary>
        public double FldTemperatureInlet
        {
            get { return fldTemperatureInlet; }
            set { fldTemperatureInlet = value; }
        }

        /// <summary>
        /// Fluid temperature out of the coil
        /// Unit: °C
        /// Input / Output
        /// </summary>
        public double FldTemperatureOutlet
        {
            get { return fldTemperatureOutlet; }
            set { fldTemperatureOutlet = value; }
        }

        /// <summary>
        /// Evaporation temperature -- in case of refrigerant
        /// Unit: °C
        /// Input / Output
        /// </summary>
        public double FldTemperatureEvaporation
        {
            get { return fldTemperatureEvaporation; }
            set { fldTemperatureEvaporation = value; }
        }

        /// <summary>
        /// Condensation temperature -- in case of refrigerant
        /// Unit: °C
        /// Input / Output
        /// </summary>
        public double FldTemperatureCondensation
        {
            get { return fldTemperatureCondensation; }
            set { fldTemperatureCondensation = value; }
        }

        /// <summary>
        /// Super heating temperature difference -- in case of refrigerant
        /// Unit: K
        /// Input / Output
        /// </summary>
        public double FldTemperatureSuperHeating
        {
            get { return fldTemperatureSuperHeating; }
            set { fldTemperatureSuperHeating = value; }
        }

        /// <summary>
        /// Subcooling temperature difference -- in case of refrigerant
        /// Unit: K
        /// Input / Output
        /// </summary>
        public double FldTemperatureSubCooling
        {
            get { return fldTemperatureSubCooling; }
            set { fldTemperatureSubCooling = value; }
        }

        /// <summary>
        /// Volumetric fluid flow into the coil
        /// Unit: l/h
        /// Input / Output
        /// </summary>
        public double FldVolumetricFlowInlet
        {
            // The unit is l/h, unlike the kg/s used for FldMassFlow. Neither value is derived from
            // the other in this class.
            get { return fldVolumetricFlowInlet; }
            set { fldVolumetricFlowInlet = value; }
        }

        /// <summary>
        /// Steampressure
        /// Unit: hPa
        /// Input / Output
        /// </summary>
        public double FldSteamPressure
        {
            get { return fldSteamPressure; }
            set { fldSteamPressure = value; }
        }

        /// <summary>
        /// Fluidside foulingfactor
        /// Unit: m²K/W
        /// Input
        /// </summary>
        public double FldFoulingFactor
        {
            get { return fldFoulingFactor; }
            set { fldFoulingFactor = value; }
        }

        /// <summary>
        /// Mode of fluid flow
        /// Unit: -
        /// Input
        /// </summary>
        public int ModeFluidFlow
        {
            get { return modeFluidFlow; }
            set { modeFluidFlow = value; }
        }

        /// <summary>
        /// Mode of steam
        /// Unit: -
        /// Input
        /// </summary>
        public int ModeSteam
        {
            get { return modeSteam; }
            set { modeSteam = value; }
        }

        #endregion

        #region Geometry

        /// <summary>
        /// Ratio of circuitcount to tubecount -- only for evaporator refrigerants
        /// 
        /// </summary>
        public double CircuitCount
        {
            // Stores a ratio of circuit count to tube count, per the docs above, even though the
            // name reads as a count.
            get { return circuitCount; }
            set { circuitCount = value; }
        }

        /// <summary>
        /// Identificationnumber of Type of coil
        /// Unit: -
        /// Input
        /// </summary>
        public int CoilType
        {
            get { return coilType; }
            set { coilType = value; }
        }

        /// <summary>
        /// Distance of fincollars
        /// Unit: mm
        /// Input
        /// </summary>
        public double FinDistance
        {
            // Fin and tube dimensions are in mm, while Length below is in m. Mixing the two units
            // changes results by a factor of 1000.
            get { return finDistance; }
            set { finDistance = value; }
        }

        /// <summary>
        /// Identificationnumber of finmaterial
        /// Unit: -
        /// Input
        /// </summary>
        public int FinMaterialID
        {
            get { return finMaterialID; }
            set { finMaterialID = value; }
        }

        /// <summary>
        /// Thickness of the fins
        /// Unit: mm
        /// Input
        /// </summary>
        public double FinThickness
        {
            get { return finThickness; }
            set { finThickness = value; }
        }

        /// <summary>
        /// Identificationnumber of coil geometryvariant
        /// Unit: -
        /// Input
        /// </summary>
        public int GeometryID
        {
            get { return geometryID; }
            set { geometryID = value; }
        }

        /// <summary>
        /// Length of exchanger geometry
        /// Unit: m
        /// Input
        /// </summary>
        public double Length
        {
            get { return length; }
            set { length = value; }
        }

        /// <summary>
        /// Identificationnumber of manifoldmaterial
        /// Unit: -
        /// Input
        /// </summary>	
        public int ManifoldMaterialID
        {
            get { return manifoldMaterialID; }
            set { manifoldMaterialID = value; }
        }

        /// <summary>
        /// Inlet diameter of manifold
        /// Unit: mm
        /// Input
        /// </summary>
        public double ManifoldInletDiameter
        {
            get { return manifoldInletDiameter; }
            set { manifoldInletDiameter = value; }
        }

        /// <summary>
        /// Outlet diameter of manifold
        /// Unit: mm
        /// Input
        /// </summary>
        public double ManifoldOutletDiameter
        {
            get { return manifoldOutletDiameter; }
            set { manifoldOutletDiameter = value; }
        }

        /// <summary>
        /// Count of manifoldsets
        /// 
        /// </summary>
        public int ManifoldSetCount
        {
            // The doc block gives no unit or direction. Like other counts that are not marked
            // Input, this is still passed through without checks.
            get { return manifoldSetCount; }
            set { manifoldSetCount = value; }
        }

        /// <summary>
        /// Count of pipes for manifoldconnection
        /// 
        /// </summary>
        public int ManifoldConnectionPipeCount
        {
            get { return manifoldConnectionPipeCount; }
            set { manifoldConnectionPipeCount = value; }
        }

        /// <summary>
        /// Identificationnumber of manifoldposition
        /// Unit: -
        /// Input
        /// </summary>
        public int ManifoldPosition
        {
            get { return manifoldPosition; }
            set { manifoldPosition = value; }
        }

        /// <summary>
        /// Count of passes
        /// Unit: -
        /// Input
        /// </summary>
        public double PassCount
        {
            get { return passCount; }
            set { passCount = value; }
        }

        /// <summary>
        /// Count of tuberows
        /// Unit: -
        /// Input
        /// </summary>
        public double RowCount
        {
            get { return rowCount; }
            set { rowCount = value; }
        }

        /// <summary>
        /// Reserve surface
        /// Unit: %
        /// Input
        /// </summary>
        public double SurfaceReserve
        {
            get { return surfaceReserve; }
            set { surfaceReserve = value; }
        }

        /// <summary>
        /// Count of tubes
        /// Unit: -
        /// Input
        /// </summary>
        public double TubeCount
        {
            get { return tubeCount; }
            set { tubeCount = value; }
        }

        /// <summary>
        /// Identificationnumber of tubematerial
        /// Unit: -
        /// Input
        /// </summary>
        public int TubeMaterialID
        {
            get { return tubeMaterialID; }
            set { tubeMaterialID = value; }
        }

        /// <summary>
        /// Wallthickness of tube
        /// Unit: mm
        /// Input
        /// </summary>
        public double TubeThickness
        {
            get { return tubeThickness; }
            set { tubeThickness = value; }
        }

        #endregion

        /// <summary>
        /// Count of stepcounts
        /// Unit: -
        /// Input
        /// </summary>
        public int StepCount
        {
            get { return stepCount; }
            set { stepCount = value; }
        }

        /// <summary>
        /// RatioRatioVDIidenique
        /// </summary>
        public bool VDIRatioGiven
        {
            get { return vdiRatioGiven; }
            set { vdiRatioGiven = value; }
        }

        /// <summary>
        /// Coefficient C1
        /// 
        /// </summary>
        public double C1
        {
            // From here on the accessors use this-qualified fields. They behave the same as the
            // plain accessors above: the value is stored and returned without conversion.
            get
            {
                return this.c1;
            }
            set
            {
                this.c1 = value;
            }
        }

        /// <summary>
        /// Coefficient C2
        /// 
        /// </summary>
        public double C2
        {
            get
            {
                return this.c2;
            }
            set
            {
                this.c2 = value;
            }
        }

        /// <summary>
        /// Mode of distribution 
        /// 
        /// </summary>
        public int ModeDistributor
        {
            get
            {
                return this.modeDistributor;
            }
            set
            {
                this.modeDistributor = value;
            }
        }

        /// <summary>
        /// Distributor nozzleorifice number
        /// 
        /// </summary>
        public string DistributorNozzleOrificeNumber
        {
            // Kept as a string rather than a number, so it is never parsed here. A null value,
            // which is the default, is returned as null.
            get
            {
                return this.distributorNozzleOrificeNumber;
            }
            set
            {
                this.distributorNozzleOrificeNumber = value;
            }
        }

        /// <summary>
        /// Distributor tube outerdiameter
        /// 
        /// </summary>
        public string DistributorTubeOuterDiameter
        {
            // A string like the orifice number. A caller that needs a diameter value has to parse
            // it, and the default is null.
            get
            {
                return this.distributorTubeOuterDiameter;
            }
            set
            {
                this.distributorTubeOuterDiameter = value;
            }
        }

        /// <summary>
        /// Mode of manifolddefinition
        /// 
        /// </summary>
        public int ModeManifold
        {
            get
            {
                return this.modeManifold;
            }
            set
            {
                this.modeManifold = value;
            }
        }

        /// <summary>
        /// Mode of pass / tube circuit
        /// 
        /// </summary>
        public int ModePassOrCircuit
        {
            get
            {
                return modePassOrCircuit;
            }
            set
            {
                this.modePassOrCircuit = value;
            }
        }

        /// <summary>
        /// Fan polynomial parameter A
        /// 
        /// </summary>
        public double FanA
        {
            get
            {
                return this.fanA;
            }
            set
            {
                this.fanA = value;
            }
        }

        /// <summary>
        /// Fan polynomial parameter B
        /// 
        /// </summary>
        public double FanB
        {
            get
            {
                return this.fanB;
            }
            set
            {
                this.fanB = value;
            }
        }

        /// <summary>
        /// Fan polynomial parameter C
        /// 
        /// </summary>
        public double FanC
        {
            get
            {
                return this.fanC;
            }
            set
            {
                this.fanC = value;
            }
        }

        /// <summary>
        /// Fanname
        /// 
        /// </summary>
        public string FanName
        {
            get
            {
                return this.fanName;
            }
            set
            {
                this.fanName = value;
            }
        }

        /// <summary>
        /// Fan count
        /// 
        /// </summary>
        public double FanCount
        {
            // Fan counts are doubles, like the geometry counts. FanCount is stored independently
            // of FanRowCount and FanCountPerRow, and this class never checks that FanCount equals
            // the product of the two.
            get
            {
                return this.fanCount;
            }
            set
            {
                this.fanCount = value;
            }
        }

        /// <summary>
        /// Fan rowcount
        /// 
        /// </summary>
        public double FanRowCount
        {
            get
            {
                return this.fanRowCount;
            }
            set
            {
                this.fanRowCount = value;
            }
        }

        /// <summary>
        /// Mode of fanplacement
        /// 
        /// </summary>
        public int FanPlacement
        {
            get
            {
                return this.fanPlacement;
            }
            set
            {
                this.fanPlacement = value;
            }
        }

        /// <summary>
        /// Fanscount per fanrow
        /// 
        /// </summary>
        public double FanCountPerRow
        {
            get
            {
                return this.fanCountPerRow;
            }
            set
            {
                this.fanCountPerRow = value;
            }
        }

        /// <summary>
        /// Fantotalratio 
        /// 
        /// </summary>
        public double TRValue
        {
            get
            {
                return this.trValue;
            }
            set
            {
                this.trValue = value;
            }
        }

        /// <summary>
        /// Mode of casingpaint
        /// 
        /// </summary>
        public int CasingPaint
        {
            get
            {
                return this.casingPaint;
            }
            set
            {
                this.casingPaint = value;
            }
        }

        /// <summary>
        /// Fan diameter
        /// 
        /// </summary>
        public double FanDiameter
        {
            get
            {
                return fanDiameter;
            }
            set
            {
                fanDiameter = value;
            }
        }

        /// <summary>
        /// Fan parameter D value
        /// 
        /// </summary>
        public double FanD
        {
            get
            {
                return this.fanD;
            }
            set
            {
                this.fanD = value;
            }
        }

        /// <summary>
        /// Fan maximum volumetricflow
        /// 
        /// </summary>
        public double FanVolumetricFlowMax
        {
            // The minimum and maximum volumetric flows are not checked against each other here, so
            // a minimum above the maximum is accepted.
            get
            {
                return this.fanVolumetricFlowMax;
            }
            set
            {
                this.fanVolumetricFlowMax = value;
            }
        }

        /// <summary>
        /// Fan minumum volumetricflow
        /// 
        /// </summary>
        public double FanVolumetricFlowMin
        {
            get
            {
                return this.fanVolumetricFlowMin;
            }
            set
            {
                this.fanVolumetricFlowMin = value;
            }
        }

        /// <summary>
        /// Fanlossratio
        /// 
        /// </summary>
        public double FanLossRatio
        {
            get
            {
                return this.fanLossRatio;
            }
            set
            {
                this.fanLossRatio = value;
            }
        }

        /// <summary>
        /// Fan pressure drop
        /// 
        /// </summary>
        public double FanPressureDrop
        {
            get
            {
                return this.fanPressureDrop;
            }
            set
            {
                this.fanPressureDrop = value;
            }
        }

        /// <summary>
        /// Mode of errordialog
        /// 
        /// </summary>
        public int ErrorShowDialog
        {
            // Stored as an int mode rather than a bool. Its meaning is decided where it is read,
            // as for ErrorThrowException.
            get
            {
                return this.errorShowDialog;
            }
            set
            {
                this.errorShowDialog = value;
            }
        }

        /// <summary>
        /// Mode of errorthrowexception
        /// 
        /// </summary>
        public int ErrorThrowException
        {
            get
            {
                return this.errorThrowException;
            }
            set
            {
                this.errorThrowException = value;
            }
        }

        /// <summary>
        /// Mode of language
        /// 
        /// </summary>
        public int LanguageID
        {
            get
            {
                return this.languageID;
            }
            set
            {
                this.languageID = value;
            }
        }

        /// <summary>
        /// Supply air temperature
        /// 
        /// </summary>
        public double PartloadAirTemperatureOutlet
        {
            // Separate from AirTemperatureOutlet. Setting one does not change the other.
            get
            {
                return this.partloadAirTemperatureOutlet;
            }
            set
            {
                this.partloadAirTemperatureOutlet = value;
            }
        }

        /// <summary>
        /// Password for initialisation on rare switchable functions
        /// 
        /// </summary>
        public string Password
        {
            // Stored and returned as plain text. Because the class is [Serializable] and copied
            // member by member, this value is included in serialized data and in every Copy.
            get
            {
                return this.password;
            }
            set
            {
                this.password = value;
            }
        }

        #endregion
    }

}
