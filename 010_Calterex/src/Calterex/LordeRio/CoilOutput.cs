/*
 * Holds the results of one coil calculation as a flat set of read/write values that both .NET code
 * and COM clients can reach. Nothing is computed here: every property is a direct pass-through to
 * its backing field, with no validation, conversion or change notification, so a reader gets back
 * exactly what the calculation wrote. The values fall into groups: air side, fluid side, geometry,
 * distributor and manifold, error and warning, step-by-step details, numbered test slots and
 * part-load results. A new instance starts with every number at zero and every string, array and
 * reference-type member at null until a caller fills it in. Copy makes a shallow duplicate, so the
 * two arrays are shared with the original.
 */
namespace Calterex.LordeRio
{
    /// <summary>
    /// Coil object output contains results from calculation
    /// </summary>
    [global::System.Serializable]
    [global::System.Reflection.Obfuscation(Exclude = true)]
    [global::System.Runtime.InteropServices.Guid("313DF217-55E0-4D6C-B34C-9BF2004E872A")]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.ComVisible(true)]
    public class CoilOutput : CoilOutput_Interface
    {
        /// <summary>
        /// Air-side results at inlet and outlet. Every one is a double that defaults to zero, so a
        /// zero read back cannot be told apart from a value the calculation never wrote.
        /// </summary>
        private double _airAltitude;
        private double _airAtmosphericPressure;
        private double _airDensityInlet;
        private double _airDensityOutlet;
        private double _airEnthalpyInlet;
        private double _airEnthalpyOutlet;
        private double _airHumidityInlet;
        private double _airHumidityOutlet;
        private double _airMassFlowInlet;
        private double _airMoistureContentInlet;
        private double _airMoistureContentOutlet;
        private double _airPrandtlNumberInlet;
        private double _airPressureDrop;
        private double _airPressureDropDry;
        private double _airReynoldNumberInlet;
        private double _airSpecificHeatInlet;
        private double _airTemperatureOutlet;
        private double _airTemperatureWetbulbInlet;
        private double _airTemperatureWetbulbOutlet;
        private double _airThermalConductivityInlet;
        private double _airVelocity;
        private double _airVelocityOutlet;
        private double _airViscosityInlet;
        private double _airVolumetricFlowInlet;
        private double _airVolumetricFlowOutlet;
        /// <summary>
        /// Fluid-side results. Like the air group, these are plain doubles with no unit conversion
        /// or range check anywhere in this class, so their units are whatever the writer used.
        /// </summary>
        private double _fldDensityInlet;
        private double _fldEnthalpyInlet;
        private double _fldEnthalpyOutlet;
        private double _fldFreezingTemperature;
        private double _fldMassFlow;
        private double _fldPrandtlNumberInlet;
        private double _fldPressureDrop;
        private double _fldPressureDropKelvin;
        private double _fldPressureDropManifold;
        private double _fldReynoldNumberInlet;
        private double _fldSpecificHeatInlet;
        private double _fldTemperatureInlet;
        private double _fldTemperatureOutlet;
        private double _fldThermalConductivityInlet;
        private double _fldVelocityTubeLiquid;
        private double _fldVelocityTubeVapor;
        private double _fldVelocityManifoldInlet;
        private double _fldVelocityManifoldOutlet;
        private double _fldViscosityInlet;
        private double _fldVolumetricFlowInlet;
        /// <summary>
        /// _circuitCount is a double even though its name reads as a count, and so are _passCount
        /// and _distributorNozzleNumber below. Callers that need a whole number must round or
        /// truncate it themselves, because nothing here enforces integral values.
        /// </summary>
        private double _circuitCount;
        /// <summary>
        /// The capacity values are stored independently. Nothing here keeps _capacity equal to the
        /// sum of its latent and sensible parts, or keeps _capacityRatio consistent with them, so
        /// whoever writes them must keep them in step.
        /// </summary>
        private double _capacity;
        private double _capacityLatent;
        private double _capacityRatio;
        private double _capacitySensible;
        private double _condensatedFlow;
        private double _depth;
        private double _distributorInletDiameter;
        private double _distributorNozzleNumber;
        private double _distributorPressureDrop;
        private double _distributorNozzlePressureDrop;
        private double _distributorTubeDiameter;
        private double _e;
        /// <summary>
        /// VallavioCertified is an int and not a bool. Its range of values is not limited by this
        /// class.
        /// </summary>
        private int _vallavioCertified;
        /// <summary>
        /// _exchangeSurface and _exchangeSurfaceWithoutReserve are separate stored values. Neither
        /// is derived from the other here, and nothing keeps _exchangeSurfaceRatio consistent with
        /// them.
        /// </summary>
        private double _exchangeSurface;
        private double _exchangeSurfaceRatio;
        private double _exchangeSurfaceWithoutReserve;
        private double _finThermalConductivity;
        private double _finThickness;
        private double _frostCapacity;
        private double _frostMass;
        /// <summary>
        /// The geometry identifiers are strings, including _geometryDiameter, even though the tube
        /// diameters further down are doubles. All three are null by default, so readers must check
        /// for null before using string members on them.
        /// </summary>
        private string _geometryCode;
        private string _geometryDiameter;
        private string _geometryName;
        private double _heatTransferCoefficientOverall;
        private double _height;
        private double _hr;
        private double _ldMax;
        private double _lh;
        private double _lr;
        private double _logMeanTemperatureDifference;
        /// <summary>
        /// _manifoldSetCount is an int, unlike the double-typed inlet and outlet diameters next to
        /// it. Assigning a computed double to ManifoldSetCount needs an explicit cast, and that
        /// cast truncates: 2.9 becomes 2.
        /// </summary>
        private int _manifoldSetCount;
        private double _manifoldDiameterInlet;
        private double _manifoldDiameterOutlet;
        private double _passCount;
        private double _th;
        private double _tr;
        private double _tubeThickness;
        private double _tubeInnerDiameter;
        private double _tubeInnerVolume;
        private double _tubeOuterDiameter;
        private double _tubeThermalConductivity;
        private double _weight;
        private double _xl;
        private double _xt;
        private double _surfaceTemperatureInlet;
        private double _surfaceTemperatureOutlet;
        /// <summary>
        /// Error and warning details. _errorNumber is an int that defaults to 0, but _warningNumber
        /// is a string that defaults to null, so the two must be tested differently when checking
        /// whether anything was reported.
        /// </summary>
        private string _errorDescription;
        private int _errorNumber;
        private string _warningDescription;
        private string _warningNumber;
        /// <summary>
        /// One detail slot for each of the four step-by-step output types. This class does not tie
        /// any slot to the kind of coil that was calculated, and does not stop several slots from
        /// being set at once, so readers should test each one for null themselves.
        /// </summary>
        private Coil.StepByStepCoolerOutput _stepByStepCoolerDetails;
        private Coil.StepByStepEvapOutput _stepByStepEvapDetails;
        private Coil.StepByStepHeaterOutput _stepByStepHeaterDetails;
        private Coil.StepByStepCondenserOutput _stepByStepCondenserDetails;
        /// <summary>
        /// Fourteen numbered numeric slots, _test1 to _test14. No logic in this class reads them;
        /// they are stored and copied like every other double.
        /// </summary>
        private double _test1;
        private double _test2;
        private double _test3;
        private double _test4;
        private double _test5;
        private double _test6;
        private double _test7;
        private double _test8;
        private double _test9;
        private double _test10;
        private double _test11;
        private double _test12;
        private double _test13;
        private double _test14;
        /// <summary>
        /// Both collections are held by reference, with no length or bounds check and no defensive
        /// copy. _variableMatrix is a rectangular two-dimensional array, so every row has the same
        /// length.
        /// </summary>
        private double[] _variableArray;
        private double[,] _variableMatrix;
        /// <summary>
        /// Part-load results that mirror the names of several full-load fields. They are separate
        /// storage: writing _partloadCapacity, for example, leaves _capacity untouched, and the
        /// reverse is also true.
        /// </summary>
        private double _partloadAirHumidityOutlet;
        private double _partLoadAirMoistureContentOutlet;
        private double _partloadCapacity;
        private double _partloadCapacityLatent;
        private double _partloadCapacitySensible;
        private double _partloadCapacitySpare;
        private double _partloadFldPressureDrop;
        private double _partloadRowCountTheoretical;
        private double _partloadSurfaceSpare;
        private double _partloadFldTemperatureOutlet;
        private double _partloadFldVolumetricFlowInlet;
        private double _partloadFldVelocityTubeLiquid;
        private double _partloadFldMassFlow;
        private double _partloadSurfaceTheoretical;
        private double _partloadLogMeanTemperatureDifference;
        private double _partloadHeatTransferCoefficientOverall;

        /// <summary>
        /// Copy a CoilOutput object
        /// </summary>
        public CoilOutput Copy()
        {
            // MemberwiseClone copies every field by value. The numbers are duplicated, strings are
            // shared, which is harmless because strings are immutable, but both arrays, and any
            // step-by-step detail member that is a reference type, end up shared between the copy
            // and the original. For example, setting copy.variableArray[0] = 5 also changes the
            // original's element 0. Assigning a new array to the copy's property does not affect
            // the original.
            return (CoilOutput)this.MemberwiseClone();
        }

        /// <summary>
        /// Every property from here on reads or writes its backing field directly, with no side
        /// effects. Setting a value therefore never recalculates or invalidates any other value in
        /// the object.
        /// </summary>
        public double AirAltitude { get => _airAltitude; set => _airAltitude = value; }
        public double AirAtmosphericPressure { get => _airAtmosphericPressure; set => _airAtmosphericPressure = value; }
        public double AirDensityInlet { get => _airDensityInlet; set => _airDensityInlet = value; }
        public double AirDensityOutlet { get => _airDensityOutlet; set => _airDensityOutlet = value; }
        public double AirEnthalpyInlet { get => _airEnthalpyInlet; set => _airEnthalpyInlet = value; }
        public double AirEnthalpyOutlet { get => _airEnthalpyOutlet; set => _airEnthalpyOutlet = value; }
        public double AirHumidityInlet { get => _airHumidityInlet; set => _airHumidityInlet = value; }
        public double AirHumidityOutlet { get => _airHumidityOutlet; set => _airHumidityOutlet = value; }
        public double AirMassFlowInlet { get => _airMassFlowInlet; set => _airMassFlowInlet = value; }
        public double AirMoistureContentInlet { get => _airMoistureContentInlet; set => _airMoistureContentInlet = value; }
        public double AirMoistureContentOutlet { get => _airMoistureContentOutlet; set => _airMoistureContentOutlet = value; }
        public double AirPrandtlNumberInlet { get => _airPrandtlNumberInlet; set => _airPrandtlNumberInlet = value; }
        public double AirPressureDrop { get => _airPressureDrop; set => _airPressureDrop = value; }
        public double AirPressureDropDry { get => _airPressureDropDry; set => _airPressureDropDry = value; }
        public double AirReynoldNumberInlet { get => _airReynoldNumberInlet; set => _airReynoldNumberInlet = value; }
        public double AirSpecificHeatInlet { get => _airSpecificHeatInlet; set => _airSpecificHeatInlet = value; }
        public double AirTemperatureOutlet { get => _airTemperatureOutlet; set => _airTemperatureOutlet = value; }
        public double AirTemperatureWetbulbInlet { get => _airTemperatureWetbulbInlet; set => _airTemperatureWetbulbInlet = value; }
        public double AirTemperatureWetbulbOutlet { get => _airTemperatureWetbulbOutlet; set => _airTemperatureWetbulbOutlet = value; }
        public double AirThermalConductivityInlet { get => _airThermalConductivityInlet; set => _airThermalConductivityInlet = value; }
        public double AirVelocity { get => _airVelocity; set => _airVelocity = value; }
        public double AirVelocityOutlet { get => _airVelocityOutlet; set => _airVelocityOutlet = value; }
        public double AirViscosityInlet { get => _airViscosityInlet; set => _airViscosityInlet = value; }
        public double AirVolumetricFlowInlet { get => _airVolumetricFlowInlet; set => _airVolumetricFlowInlet = value; }
        public double AirVolumetricFlowOutlet { get => _airVolumetricFlowOutlet; set => _airVolumetricFlowOutlet = value; }
        public double FldDensityInlet { get => _fldDensityInlet; set => _fldDensityInlet = value; }
        public double FldEnthalpyInlet { get => _fldEnthalpyInlet; set => _fldEnthalpyInlet = value; }
        public double FldEnthalpyOutlet { get => _fldEnthalpyOutlet; set => _fldEnthalpyOutlet = value; }
        public double FldFreezingTemperature { get => _fldFreezingTemperature; set => _fldFreezingTemperature = value; }
        public double FldMassFlow { get => _fldMassFlow; set => _fldMassFlow = value; }
        public double FldPrandtlNumberInlet { get => _fldPrandtlNumberInlet; set => _fldPrandtlNumberInlet = value; }
        public double FldPressureDrop { get => _fldPressureDrop; set => _fldPressureDrop = value; }
        public double FldPressureDropKelvin { get => _fldPressureDropKelvin; set => _fldPressureDropKelvin = value; }
        public double FldPressureDropManifold { get => _fldPressureDropManifold; set => _fldPressureDropManifold = value; }
        public double FldReynoldNumberInlet { get => _fldReynoldNumberInlet; set => _fldReynoldNumberInlet = value; }
        public double FldSpecificHeatInlet { get => _fldSpecificHeatInlet; set => _fldSpecificHeatInlet = value; }
        public double FldTemperatureInlet { get => _fldTemperatureInlet; set => _fldTemperatureInlet = value; }
        public double FldTemperatureOutlet { get => _fldTemperatureOutlet; set => _fldTemperatureOutlet = value; }
        public double FldThermalConductivityInlet { get => _fldThermalConductivityInlet; set => _fldThermalConductivityInlet = value; }
        public double FldVelocityTubeLiquid { get => _fldVelocityTubeLiquid; set => _fldVelocityTubeLiquid = value; }
        public double FldVelocityTubeVapor { get => _fldVelocityTubeVapor; set => _fldVelocityTubeVapor = value; }
        public double FldVelocityManifoldInlet { get => _fldVelocityManifoldInlet; set => _fldVelocityManifoldInlet = value; }
        public double FldVelocityManifoldOutlet { get => _fldVelocityManifoldOutlet; set => _fldVelocityManifoldOutlet = value; }
        public double FldViscosityInlet { get => _fldViscosityInlet; set => _fldViscosityInlet = value; }
        public double FldVolumetricFlowInlet { get => _fldVolumetricFlowInlet; set => _fldVolumetricFlowInlet = value; }
        /// <summary>
        /// CircuitCount is a double, so a value such as 3.5 is accepted and returned unchanged.
        /// Code that uses it as a loop bound or array size must convert it explicitly.
        /// </summary>
        public double CircuitCount { get => _circuitCount; set => _circuitCount = value; }
        public double Capacity { get => _capacity; set => _capacity = value; }
        public double CapacityLatent { get => _capacityLatent; set => _capacityLatent = value; }
        public double CapacityRatio { get => _capacityRatio; set => _capacityRatio = value; }
        public double CapacitySensible { get => _capacitySensible; set => _capacitySensible = value; }
        public double CondensatedFlow { get => _condensatedFlow; set => _condensatedFlow = value; }
        public double Depth { get => _depth; set => _depth = value; }
        public double DistributorInletDiameter { get => _distributorInletDiameter; set => _distributorInletDiameter = value; }
        public double DistributorNozzleNumber { get => _distributorNozzleNumber; set => _distributorNozzleNumber = value; }
        public double DistributorPressureDrop { get => _distributorPressureDrop; set => _distributorPressureDrop = value; }
        public double DistributorNozzlePressureDrop { get => _distributorNozzlePressureDrop; set => _distributorNozzlePressureDrop = value; }
        public double DistributorTubeDiameter { get => _distributorTubeDiameter; set => _distributorTubeDiameter = value; }
        /// <summary>
        /// Stores and returns the double it is given, with no logic of its own.
        /// </summary>
        public double E { get => _e; set => _e = value; }
        /// <summary>
        /// The getter returns whatever int was last assigned, which is 0 if nothing was assigned,
        /// and the setter stores any int without checking it.
        /// </summary>
        public int VallavioCertified { get => _vallavioCertified; set => _vallavioCertified = value; }
        public double ExchangeSurface { get => _exchangeSurface; set => _exchangeSurface = value; }
        public double ExchangeSurfaceRatio { get => _exchangeSurfaceRatio; set => _exchangeSurfaceRatio = value; }
        public double ExchangeSurfaceWithoutReserve { get => _exchangeSurfaceWithoutReserve; set => _exchangeSurfaceWithoutReserve = value; }
        public double FinThermalConductivity { get => _finThermalConductivity; set => _finThermalConductivity = value; }
        public double FinThickness { get => _finThickness; set => _finThickness = value; }
        public double FrostCapacity { get => _frostCapacity; set => _frostCapacity = value; }
        public double FrostMass { get => _frostMass; set => _frostMass = value; }
        /// <summary>
        /// These three getters can return null when the calculation did not fill them, because the
        /// fields are never initialised in this class.
        /// </summary>
        public string GeometryCode { get => _geometryCode; set => _geometryCode = value; }
        public string GeometryDiameter { get => _geometryDiameter; set => _geometryDiameter = value; }
        public string GeometryName { get => _geometryName; set => _geometryName = value; }
        public double HeatTransferCoefficientOverall { get => _heatTransferCoefficientOverall; set => _heatTransferCoefficientOverall = value; }
        public double Height { get => _height; set => _height = value; }
        /// <summary>
        /// The two-letter properties from here on store and return their doubles unchanged; this
        /// class gives them no other behaviour.
        /// </summary>
        public double HR { get => _hr; set => _hr = value; }
        public double LDmax { get => _ldMax; set => _ldMax = value; }
        public double LH { get => _lh; set => _lh = value; }
        public double LR { get => _lr; set => _lr = value; }
        public double LogMeanTemperatureDifference { get => _logMeanTemperatureDifference; set => _logMeanTemperatureDifference = value; }
        /// <summary>
        /// Only integers can be stored here, so a fractional manifold count has to be converted
        /// before it is assigned.
        /// </summary>
        public int ManifoldSetCount { get => _manifoldSetCount; set => _manifoldSetCount = value; }
        public double ManifoldDiameterInlet { get => _manifoldDiameterInlet; set => _manifoldDiameterInlet = value; }
        public double ManifoldDiameterOutlet { get => _manifoldDiameterOutlet; set => _manifoldDiameterOutlet = value; }
        public double PassCount { get => _passCount; set => _passCount = value; }
        public double TH { get => _th; set => _th = value; }
        public double TR { get => _tr; set => _tr = value; }
        public double TubeThickness { get => _tubeThickness; set => _tubeThickness = value; }
        public double TubeInnerDiameter { get => _tubeInnerDiameter; set => _tubeInnerDiameter = value; }
        public double TubeInnerVolume { get => _tubeInnerVolume; set => _tubeInnerVolume = value; }
        public double TubeOuterDiameter { get => _tubeOuterDiameter; set => _tubeOuterDiameter = value; }
        public double TubeThermalConductivity { get => _tubeThermalConductivity; set => _tubeThermalConductivity = value; }
        public double Weight { get => _weight; set => _weight = value; }
        public double XL { get => _xl; set => _xl = value; }
        public double XT { get => _xt; set => _xt = value; }
        public double SurfaceTemperatureInlet { get => _surfaceTemperatureInlet; set => _surfaceTemperatureInlet = value; }
        public double SurfaceTemperatureOutlet { get => _surfaceTemperatureOutlet; set => _surfaceTemperatureOutlet = value; }
        /// <summary>
        /// ErrorDescription and WarningDescription are free text. Setting a description does not
        /// set its number, or the reverse, so the two can disagree if the writer updates only one
        /// of them.
        /// </summary>
        public string ErrorDescription { get => _errorDescription; set => _errorDescription = value; }
        public int ErrorNumber { get => _errorNumber; set => _errorNumber = value; }
        public string WarningDescription { get => _warningDescription; set => _warningDescription = value; }
        /// <summary>
        /// WarningNumber is a string, unlike the int ErrorNumber above. Comparing it against a
        /// numeric code needs parsing, and the default is null rather than zero.
        /// </summary>
        public string WarningNumber { get => _warningNumber; set => _warningNumber = value; }
        /// <summary>
        /// These getters hand out the stored detail objects themselves. When a detail type is a
        /// class, changes made through the returned reference are visible to every holder of this
        /// CoilOutput and to any Copy made from it.
        /// </summary>
        public Coil.StepByStepCoolerOutput StepByStepCoolerDetails { get => _stepByStepCoolerDetails; set => _stepByStepCoolerDetails = value; }
        public Coil.StepByStepEvapOutput StepByStepEvapDetails { get => _stepByStepEvapDetails; set => _stepByStepEvapDetails = value; }
        public Coil.StepByStepHeaterOutput StepByStepHeaterDetails { get => _stepByStepHeaterDetails; set => _stepByStepHeaterDetails = value; }
        public Coil.StepByStepCondenserOutput StepByStepCondenserDetails { get => _stepByStepCondenserDetails; set => _stepByStepCondenserDetails = value; }
        /// <summary>
        /// The numbered Test properties simply expose their fields. Each one starts at zero and
        /// holds whatever double it is given.
        /// </summary>
        public double Test1 { get => _test1; set => _test1 = value; }
        public double Test2 { get => _test2; set => _test2 = value; }
        public double Test3 { get => _test3; set => _test3 = value; }
        public double Test4 { get => _test4; set => _test4 = value; }
        public double Test5 { get => _test5; set => _test5 = value; }
        public double Test6 { get => _test6; set => _test6 = value; }
        public double Test7 { get => _test7; set => _test7 = value; }
        public double Test8 { get => _test8; set => _test8 = value; }
        public double Test9 { get => _test9; set => _test9 = value; }
        public double Test10 { get => _test10; set => _test10 = value; }
        public double Test11 { get => _test11; set => _test11 = value; }
        public double Test12 { get => _test12; set => _test12 = value; }
        public double Test13 { get => _test13; set => _test13 = value; }
        public double Test14 { get => _test14; set => _test14 = value; }
        /// <summary>
        /// The lowercase property name differs from the naming used everywhere else in this class.
        /// The getter returns the live array, so callers can change its elements in place without
        /// going through the setter.
        /// </summary>
        public double[] variableArray { get => _variableArray; set => _variableArray = value; }
        /// <summary>
        /// The getter returns the stored matrix reference, and the setter accepts null or a matrix
        /// of any size, so readers should check for null and use GetLength(0) and GetLength(1)
        /// before indexing.
        /// </summary>
        public double[,] variableMatrix { get => _variableMatrix; set => _variableMatrix = value; }
        /// <summary>
        /// The part-load properties from here on are plain pass-throughs, like the full-load ones,
        /// and are not filled in from the full-load values automatically.
        /// </summary>
        public double PartloadAirHumidityOutlet { get => _partloadAirHumidityOutlet; set => _partloadAirHumidityOutlet = value; }
        /// <summary>
        /// This property is spelled PartLoad with a capital L, while its neighbours use Partload.
        /// Callers that bind by name, including COM clients, must use this exact casing.
        /// </summary>
        public double PartLoadAirMoistureContentOutlet { get => _partLoadAirMoistureContentOutlet; set => _partLoadAirMoistureContentOutlet = value; }
        public double PartloadCapacity { get => _partloadCapacity; set => _partloadCapacity = value; }
        public double PartloadCapacityLatent { get => _partloadCapacityLatent; set => _partloadCapacityLatent = value; }
        public double PartloadCapacitySensible { get => _partloadCapacitySensible; set => _partloadCapacitySensible = value; }
        public double PartloadCapacitySpare { get => _partloadCapacitySpare; set => _partloadCapacitySpare = value; }
        public double PartloadFldPressureDrop { get => _partloadFldPressureDrop; set => _partloadFldPressureDrop = value; }
        public double PartloadRowCountTheoretical { get => _partloadRowCountTheoretical; set => _partloadRowCountTheoretical = value; }
        public double PartloadSurfaceSpare { get => _partloadSurfaceSpare; set => _partloadSurfaceSpare = value; }
        public double PartloadFldTemperatureOutlet { get => _partloadFldTemperatureOutlet; set => _partloadFldTemperatureOutlet = value; }
        public double PartloadFldVolumetricFlowInlet { get => _partloadFldVolumetricFlowInlet; set => _partloadFldVolumetricFlowInlet = value; }
        public double PartloadFldVelocityTubeLiquid { get => _partloadFldVelocityTubeLiquid; set => _partloadFldVelocityTubeLiquid = value; }
        public double PartloadFldMassFlow { get => _partloadFldMassFlow; set => _partloadFldMassFlow = value; }
        public double PartloadSurfaceTheoretical { get => _partloadSurfaceTheoretical; set => _partloadSurfaceTheoretical = value; }
        public double PartloadLogMeanTemperatureDifference { get => _partloadLogMeanTemperatureDifference; set => _partloadLogMeanTemperatureDifference = value; }
        /// <summary>
        /// Like PartloadLogMeanTemperatureDifference above it, this value is stored as given.
        /// Nothing recomputes it from the other part-load results.
        /// </summary>
        public double PartloadHeatTransferCoefficientOverall { get => _partloadHeatTransferCoefficientOverall; set => _partloadHeatTransferCoefficientOverall = value; }
    }
}
