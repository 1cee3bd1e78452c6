/*
 * Holds the plain data records that a coil calculation reads and writes: air state at a point,
 * general fluid state at a point, refrigerant state, and the air and fluid sides that each carry
 * an inlet and an outlet record. Each record keeps its values in private fields behind get/set
 * properties that do no checks, so any double, including negative, NaN or infinite values, is
 * stored as given. Kelvin properties have no storage of their own and convert to and from the
 * stored Celsius value through ConvertUnits on every access. Each record type has a Copy method
 * built on MemberwiseClone, and the container types Air and Fluid also clone their nested records,
 * so a copy can be changed without touching its source.
 */
using Calterex.LordeRio;
using System;
using System.Runtime.InteropServices;
using SR = System.Resources;

namespace Calterex.LordeRio
{
    public partial class Coil : Coil_Interface
    {
        internal partial class defs
        {
            /// <summary>
            /// Holds the state of air at one point of the coil; Air creates one of these for i and
            /// one for o. Marked Serializable so the runtime serializer can write out its private
            /// fields, all of which are doubles.
            /// </summary>
            [Serializable]
            public class AirInOutlet
            {
                /// <summary>
                /// Specific heat at constant pressure
                /// </summary>
                private double _Cp;

                /// <summary>
                /// Like every property in this class, it reads and writes its backing field
                /// directly with no range check, so units and validity rest with the caller.
                /// </summary>
                public double Cp
                {
                    get { return _Cp; }
                    set { _Cp = value; }
                }

                /// <summary>
                /// Reynolds Number
                /// </summary>
                private double _Re;

                public double Re
                {
                    get { return _Re; }
                    set { _Re = value; }
                }

                /// <summary>
                /// Enthalpy
                /// </summary>		
                private double _H;

                public double H
                {
                    get { return _H; }
                    set { _H = value; }
                }

                /// <summary>
                /// Heat conductivity kondition
                /// </summary>
                private double _k;

                public double k
                {
                    get { return _k; }
                    set { _k = value; }
                }

                /// <summary>
                /// Relative humidity as Percentage
                /// </summary>
                private double _phi;

                public double phi
                {
                    get { return _phi; }
                    set { _phi = value; }
                }

                /// <summary>
                /// Vapour Pressure
                /// </summary>
                private double _Pw;

                public double Pw
                {
                    get { return _Pw; }
                    set { _Pw = value; }
                }

                /// <summary>
                /// Saturated Vapour Pressure
                /// </summary>
                private double _Pws;

                public double Pws
                {
                    get { return _Pws; }
                    set { _Pws = value; }
                }

                /// <summary>
                /// Prandtl Number
                /// </summary>
                private double _Pr;

                public double Pr
                {
                    get { return _Pr; }
                    set { _Pr = value; }
                }

                /// <summary>
                /// Density of air
                /// </summary>
                private double _rho;

                public double rho
                {
                    get { return _rho; }
                    set { _rho = value; }
                }

                /// <summary>
                /// Density of mixture
                /// </summary>
                private double _rhoMixture;

                public double rhoMixture
                {
                    get { return _rhoMixture; }
                    set { _rhoMixture = value; }
                }

                /// <summary>
                /// Temperature in Centigrade
                /// </summary>	
                private double _T;

                public double T
                {
                    get { return _T; }
                    set { _T = value; }
                }

                /// <summary>
                /// Temperature in Kelvin
                /// </summary>
                public double T_K
                {
                    // Has no field of its own: each read converts the current Celsius value in T,
                    // so T_K always follows later changes to T.
                    get { return ConvertUnits.CelsiusToKelvin(T); }
                    // Writing Kelvin stores only the converted Celsius value into T, which stays
                    // the single stored temperature; a later read of T_K converts it back again.
                    set { T = ConvertUnits.KelvinToCelsius(value); }
                }

                /// <summary>
                /// Dew Point Temperature ('C)
                /// </summary>
                private double _Tdew;

                public double Tdew
                {
                    get { return _Tdew; }
                    set { _Tdew = value; }
                }

                /// <summary>
                /// Dew Point Temperature (K)
                /// </summary>
                public double Tdew_K
                {
                    // Same pattern as T_K: the dew point is stored once, in Celsius, in _Tdew, and
                    // this property converts on every read and write, so Tdew and Tdew_K cannot
                    // drift apart.
                    get { return ConvertUnits.CelsiusToKelvin(Tdew); }
                    set { Tdew = ConvertUnits.KelvinToCelsius(value); }
                }

                /// <summary>
                /// Wet Bulb Temperature in Centigrade
                /// </summary>	
                private double _Twb;

                public double Twb
                {
                    get { return _Twb; }
                    set { _Twb = value; }
                }

                /// <summary>
                /// Wet Bulb Temperature in Kelvin
                /// </summary>
                public double Twb_K
                {
                    // Wet-bulb counterpart of T_K; setting Twb_K overwrites Twb, the only stored
                    // copy of the wet-bulb temperature.
                    get { return ConvertUnits.CelsiusToKelvin(Twb); }
                    set { Twb = ConvertUnits.KelvinToCelsius(value); }
                }

                /// <summary>
                /// Viscocity Estimation
                /// </summary>
                private double _mu;

                public double mu
                {
                    get { return _mu; }
                    set { _mu = value; }
                }

                /// <summary>
                /// Air Velocity
                /// </summary>
                private double _v;

                public double v
                {
                    get { return _v; }
                    set { _v = value; }
                }

                /// <summary>
                /// Humidity ratio
                /// </summary>
                private double _w;

                public double w
                {
                    get { return _w; }
                    set { _w = value; }
                }

                /// <summary>
                /// Velocity through freeflow area of coil
                /// </summary>
                private double _vf;

                public double vf
                {
                    get { return _vf; }
                    set { _vf = value; }
                }

                /// <summary>
                /// Returns a member-by-member clone; since every field here is a double, the clone
                /// shares nothing with the source, so setting the copy's T leaves this instance's T
                /// unchanged. Air.Copy calls this for its i and o records.
                /// </summary>
                internal AirInOutlet Copy()
                {
                    // The cast is needed because MemberwiseClone returns object; the clone has the
                    // same runtime type as this instance.
                    return (defs.AirInOutlet)this.MemberwiseClone();
                }
            };

            /// <summary>
            /// Refrigerant Analysis
            /// </summary>
            [Serializable]
            public class FluidRefrigerant
            {
                /// <summary>
                /// Condensation Pressure for Refrigerant
                /// </summary>
                private double _Pcondensation;

                /// <summary>
                /// Refrigerant state for the fluid side: Fluid keeps one in its r field, which
                /// starts null, so this record exists only once something assigns it. Its
                /// properties are plain storage with no checks.
                /// </summary>
                public double Pcondensation
                {
                    get { return _Pcondensation; }
                    set { _Pcondensation = value; }
                }

                /// <summary>
                /// Evaporation Pressure for Refrigerant
                /// </summary>
                private double _Pevaporation;

                public double Pevaporation
                {
                    get { return _Pevaporation; }
                    set { _Pevaporation = value; }
                }

                /// <summary>
                /// Refigirant Chemical Name
                /// </summary>
                private RefpropInterpolation.Fluid _RefigirantName;

                /// <summary>
                /// Identifies the refrigerant with a RefpropInterpolation.Fluid value; the setter
                /// stores whatever it is given, and Copy handles this field only through
                /// MemberwiseClone, with no extra step.
                /// </summary>
                public RefpropInterpolation.Fluid RefigirantName
                {
                    get { return _RefigirantName; }
                    set { _RefigirantName = value; }
                }

                /// <summary>
                /// Condensation Temperature in 'C
                /// </summary>
                private double _Tcondensation;

                public double Tcondensation
                {
                    get { return _Tcondensation; }
                    set { _Tcondensation = value; }
                }

                /// <summary>
                /// Condensation Temperature in Kelvin
                /// </summary>
                public double Tcondensation_K
                {
                    // Kelvin view of Tcondensation with no field behind it; setting it rewrites
                    // the Celsius value, which is the only one stored.
                    get { return ConvertUnits.CelsiusToKelvin(Tcondensation); }
                    set { Tcondensation = ConvertUnits.KelvinToCelsius(value); }
                }

                /// <summary>
                /// Evaporation Temperature in 'C
                /// </summary>
                private double _Tevaporation;

                public double Tevaporation
                {
                    get { return _Tevaporation; }
                    set { _Tevaporation = value; }
                }

                /// <summary>
                /// Evaporation Temperature in Kelvin
                /// </summary>
                public double Tevaporation_K
                {
                    // Works the same way for evaporation: reads and writes both go through
                    // _Tevaporation in Celsius.
                    get { return ConvertUnits.CelsiusToKelvin(Tevaporation); }
                    set { Tevaporation = ConvertUnits.KelvinToCelsius(value); }
                }

                /// <summary>
                /// Evaporation to Condensation temperature difference
                /// </summary>
                private double _Tsubcooling;

                /// <summary>
                /// The value is whatever the caller assigns; nothing in this record derives it from
                /// Tcondensation or Tevaporation, so changing those leaves it as it was.
                /// </summary>
                public double Tsubcooling
                {
                    get { return _Tsubcooling; }
                    set { _Tsubcooling = value; }
                }

                /// <summary>
                /// Superheating to Evaporation temperature difference
                /// </summary>
                private double _Tsuperheating;

                public double Tsuperheating
                {
                    get { return _Tsuperheating; }
                    set { _Tsuperheating = value; }
                }

                /// <summary>
                /// Ratio of tube length belonging to Subcooling
                /// </summary>
                private double _tubeSubCoolingRatio;

                /// <summary>
                /// The three tube ratios are stored independently; nothing here checks their range
                /// or that they add up to any total, and setting one does not adjust the others.
                /// </summary>
                public double tubeSubCoolingRatio
                {
                    get { return _tubeSubCoolingRatio; }
                    set { _tubeSubCoolingRatio = value; }
                }

                /// <summary>
                /// Ratio of tube length belonging to Superheating
                /// </summary>
                private double _tubeSuperHeatingRatio;

                public double tubeSuperHeatingRatio
                {
                    get { return _tubeSuperHeatingRatio; }
                    set { _tubeSuperHeatingRatio = value; }
                }

                /// <summary>
                /// Ratio of tube length belonging to two phase
                /// </summary>
                private double _tubeTwoPhaseRatio;

                public double tubeTwoPhaseRatio
                {
                    get { return _tubeTwoPhaseRatio; }
                    set { _tubeTwoPhaseRatio = value; }
                }

                /// <summary>
                /// Quality
                /// </summary>
                private double _X;

                /// <summary>
                /// Stored as given, with no bounds check.
                /// </summary>
                public double X
                {
                    get { return _X; }
                    set { _X = value; }
                }

                /// <summary>
                /// Critical temperature
                /// </summary>
                private double _Tcritical;

                public double Tcritical
                {
                    get { return _Tcritical; }
                    set { _Tcritical = value; }
                }
                
                /// <summary>
                /// Critical temperature in Kelvins
                /// </summary>
                public double Tcritical_K
                {
                    // Computed from Tcritical on each read; assigning it stores the converted
                    // value in Tcritical.
                    get { return ConvertUnits.CelsiusToKelvin(Tcritical); }
                    set { Tcritical = ConvertUnits.KelvinToCelsius(value); }
                }

                /// <summary>
                /// Critical pressure
                /// </summary>
                private double _Pcritical;

                public double Pcritical
                {
                    get { return _Pcritical; }
                    set { _Pcritical = value; }
                }

                /// <summary>
                /// in SI-units kg/m3
                /// </summary>
                private double _rhoCritical;

                public double rhoCritical
                {
                    get { return _rhoCritical; }
                    set { _rhoCritical = value; }
                }

                /// <summary>
                /// Fluid.Copy calls this only when its r field is not null, so the copied fluid
                /// gets its own refrigerant record.
                /// </summary>
                internal FluidRefrigerant Copy()
                {
                    return (defs.FluidRefrigerant)this.MemberwiseClone();
                }
            };
            
            /// <summary>
            /// General Fluid In and Outlet Properties 
            /// </summary>
            [Serializable]
            public class FluidInOutlet
            {
                /// <summary>
                /// Specific heat at constant pressure
                /// </summary>
                private double _Cp;

                /// <summary>
                /// General fluid properties at one point; Fluid creates one of these for each of i
                /// and o and can hold two more in b and d. Like the other records, it stores
                /// doubles without checks.
                /// </summary>
                public double Cp
                {
                    get { return _Cp; }
                    set { _Cp = value; }
                }

                /// <summary>
                /// Heat conductivity kondition
                /// </summary>
                private double _k;

                public double k
                {
                    get { return _k; }
                    set { _k = value; }
                }

                /// <summary>
                /// Prandtl Number
                /// </summary>
                private double _Pr;

                public double Pr
                {
                    get { return _Pr; }
                    set { _Pr = value; }
                }

                /// <summary>
                /// Density of fluid
                /// </summary>
                private double _rho;

                public double rho
                {
                    get { return _rho; }
                    set { _rho = value; }
                }

                /// <summary>
                /// Temperature in 'C
                /// </summary>	
                private double _T;

                public double T
                {
                    get { return _T; }
                    set { _T = value; }
                }

                /// <summary>
                /// Temperature in Kelvin
                /// </summary>
                public double T_K
                {
                    // Computed from T on each read and written back into T on each write, so the
                    // Celsius field is the single source for both.
                    get { return ConvertUnits.CelsiusToKelvin(T); }
                    set { T = ConvertUnits.KelvinToCelsius(value); }
                }

                /// <summary>
                /// Viscocity Estimation
                /// </summary>
                private double _mu;

                public double mu
                {
                    get { return _mu; }
                    set { _mu = value; }
                }

                /// <summary>
                /// Enthalpy
                /// </summary>		
                private double _H;

                public double H
                {
                    get { return _H; }
                    set { _H = value; }
                }

                /// <summary>
                /// Pressure
                /// </summary>		
                private double _P;

                /// <summary>
                /// Stored as given; no relation to T or H is kept here.
                /// </summary>
                public double P
                {
                    get { return _P; }
                    set { _P = value; }
                }

                /// <summary>
                /// Surface tension
                /// </summary>
                private double _SurfaceTension;

                public double SurfaceTension
                {
                    get { return _SurfaceTension; }
                    set { _SurfaceTension = value; }
                }

                /// <summary>
                /// Memberwise clone; with only double fields this gives a fully independent record,
                /// which Fluid.Copy relies on for i, o, b and d.
                /// </summary>
                internal FluidInOutlet Copy()
                {
                    return (defs.FluidInOutlet)this.MemberwiseClone();
                }
            };

            public partial class Air
            {
                /// <summary>
                /// Air-side inlet record, created together with the Air object; because the field
                /// is public, a caller can replace it or set it to null, and Copy checks for that.
                /// </summary>
                public AirInOutlet i = new AirInOutlet();
                /// <summary>
                /// Outlet record, created the same way; Copy clones whichever object is present
                /// here.
                /// </summary>
                public AirInOutlet o = new AirInOutlet();
                /// <summary>
                /// Backing storage for the correction, inline and reference properties below; each
                /// of these eleven fields backs exactly one property, which reads and writes it
                /// with no check.
                /// </summary>
                private double hv, hw, hx, hy, hz, ia, ie, ig, ih, ii, ij;
                /// <summary>
                /// ib backs the CalculationMode property; as an enum field it starts at the enum's
                /// zero value until something assigns it.
                /// </summary>
                private CalculationMode ib;
                /// <summary>
                /// ic backs ModeAirReferenceMassFlow and starts at 0; it is a plain int, so no
                /// value is rejected.
                /// </summary>
                private int ic;

                /// <summary>
                /// Testcondition based correction
                /// </summary>
                public double resistanceCorrectionB
                {
                    // The setter stores the value as given; no check or derived update happens
                    // when either resistance correction changes.
                    get { return hv; }
                    set { hv = value; }
                }
                /// <summary>
                /// Reference condition based correction
                /// </summary>
                public double resistanceCorrectionC
                {
                    get { return hw; }
                    set { hw = value; }
                }
                /// <summary>
                /// The four inline values map one-to-one onto hx, hy, hz and ia; they are
                /// independent of each other and of the i and o records.
                /// </summary>
                public double inlineA
                {
                    get { return hx; }
                    set { hx = value; }
                }
                public double inlineB
                {
                    get { return hy; }
                    set { hy = value; }
                }
                public double inlineC
                {
                    get { return hz; }
                    set { hz = value; }
                }
                public double inlineD
                {
                    get { return ia; }
                    set { ia = value; }
                }

                /// <summary>
                /// 0=Absolute Humdity, 1 = Rh at 20 C, 2: Twb at 20 C + Pa
                /// </summary>
                public CalculationMode CalculationMode
                {
                    // Getter and setter pass the enum value straight through, with no conversion
                    // or validation.
                    get { return ib; }
                    set { ib = value; }
                }

                /// <summary>
                /// Builds an Air copy whose inlet and outlet records are separate objects, so
                /// changing copy.i.T afterwards leaves this object's i.T as it was.
                /// </summary>
                internal Air Copy()
                {
                    // MemberwiseClone copies every field, including all the doubles and both mode
                    // values, but at this point Copy.i and Copy.o still point at this object's
                    // records.
                    Air Copy = (defs.Air)this.MemberwiseClone();
                    // These two lines replace the shared references with clones; the null checks
                    // let a record that was set to null stay null in the copy instead of throwing.
                    if (this.i != null) Copy.i = this.i.Copy();
                    if (this.o != null) Copy.o = this.o.Copy();
                    return Copy;
                }

                /// <summary>
                /// Stored as an int rather than an enum, so any integer is accepted; the value
                /// starts at 0.
                /// </summary>
                public int ModeAirReferenceMassFlow
                {
                    get { return ic; }
                    set { ic = value; }
                }

                /// <summary>
                /// The reference properties hold reference-state values side by side; each is
                /// stored on its own, so setting referenceTemperature does not update
                /// referenceDensity or any other.
                /// </summary>
                public double referenceTemperature
                {
                    get { return ie; }
                    set { ie = value; }
                }

                public double referenceHumidity
                {
                    get { return ig; }
                    set { ig = value; }
                }

                public double referenceDensity
                {
                    get { return ih; }
                    set { ih = value; }
                }

                public double referenceMoistureContent
                {
                    get { return ii; }
                    set { ii = value; }
                }

                /// <summary>
                /// Stored like the others; it is not computed here from density, moisture content
                /// or any other reference value.
                /// </summary>
                public double referenceMassFlow
                {
                    get { return ij; }
                    set { ij = value; }
                }
            };
            //-------------------------------------------------------------------------
            [Serializable]
            public class Fluid
            {
                /// <summary>
                /// Fluid-side inlet and outlet records are created with each Fluid, while r, b and
                /// d below start null and have to be assigned before use.
                /// </summary>
                public FluidInOutlet i = new FluidInOutlet();
                public FluidInOutlet o = new FluidInOutlet();
                /// <summary>
                /// Refrigerant data starts null, so code that reads r must assign it first or check
                /// for null; Copy clones it only when it is present.
                /// </summary>
                public FluidRefrigerant r = null;
                /// <summary>
                /// b and d are further FluidInOutlet records that also start null; Copy clones each
                /// one only when it is present.
                /// </summary>
                public FluidInOutlet b = null;
                public FluidInOutlet d = null;


                /// <summary>
                /// Fluid Database-ID
                /// </summary>
                private int _ID;

                /// <summary>
                /// ID and the two flags below are stored as given; nothing here ties IsRefrigirant
                /// to whether r has been assigned.
                /// </summary>
                public int ID
                {
                    get { return _ID; }
                    set { _ID = value; }
                }

                /// <summary>
                /// is a mixture or not
                /// </summary>
                private bool _IsMixture;

                public bool IsMixture
                {
                    get { return _IsMixture; }
                    set { _IsMixture = value; }
                }

                /// <summary>
                /// Refrigirant (true) or Coolant (false
                /// </summary>
                private bool _IsRefrigirant;

                public bool IsRefrigirant
                {
                    get { return _IsRefrigirant; }
                    set { _IsRefrigirant = value; }
                }

                /// <summary>
                /// Velocity through freeflow area of coil
                /// </summary>
                private double _vf;

                public double vf
                {
                    get { return _vf; }
                    set { _vf = value; }
                }

                /// <summary>
                /// Flowrate by volume
                /// </summary>
                private double _mf;

                /// <summary>
                /// vf and mf are stored separately, and neither is derived from the other here.
                /// </summary>
                public double mf
                {
                    get { return _mf; }
                    set { _mf = value; }
                }

                /// <summary>
                /// Total tube pressure loss ('m)
                /// </summary>
                private double _dP;

                public double dP
                {
                    get { return _dP; }
                    set { _dP = value; }
                }

                /// <summary>
                /// Tube pressure loss in Kelvin
                /// </summary>
                private double _dP_K;

                public double dP_K
                {
                    get { return _dP_K; }
                    set { _dP_K = value; }
                }

                /// <summary>
                /// This value is between 0 and 1 and represents mixing ratio
                /// </summary>
                private double _mixtureRatio;

                /// <summary>
                /// Stored with no clamping, so a value outside the range in the summary is kept as
                /// it is.
                /// </summary>
                public double mixtureRatio
                {
                    get { return _mixtureRatio; }
                    set { _mixtureRatio = value; }
                }

                /// <summary>
                /// Reynolds Number
                /// </summary>
                private double _Re;

                public double Re
                {
                    get { return _Re; }
                    set { _Re = value; }
                }

                /// <summary>
                /// Freezing point in 'C
                /// </summary>
                private double _Tfreezing;

                public double Tfreezing
                {
                    get { return _Tfreezing; }
                    set { _Tfreezing = value; }
                }

                /// <summary>
                /// Freezing in Kelvin
                /// </summary>
                public double Tfreezing_K
                {
                    // Kelvin view of Tfreezing, computed from the stored Celsius value; assigning
                    // it overwrites Tfreezing.
                    get { return ConvertUnits.CelsiusToKelvin(Tfreezing); }
                    set { Tfreezing = ConvertUnits.KelvinToCelsius(value); }
                }

                /// <summary>
                /// 0 = Mass Flow, 1 = Velocity
                /// </summary>
                private CalculationMode _CalculationMode;

                /// <summary>
                /// Enum mode field with no initializer, so it starts at the enum's zero value.
                /// </summary>
                public CalculationMode CalculationMode
                {
                    get { return _CalculationMode; }
                    set { _CalculationMode = value; }
                }

                /// <summary>
                /// Molar mass in kg/kmol
                /// </summary>
                private double _MassMolar;

                public double MassMolar
                {
                    get { return _MassMolar; }
                    set { _MassMolar = value; }
                }

                /// <summary>
                /// Public deep copy: each nested record that exists is cloned, and null ones stay
                /// null, so the result can be changed without altering this fluid.
                /// </summary>
                public defs.Fluid Copy()
                {
                    // After MemberwiseClone the scalar fields are independent, but all five record
                    // fields still point at this object's records, which the lines below replace.
                    defs.Fluid Copy = (defs.Fluid)this.MemberwiseClone();
                    // i and o are created non-null by their field initializers, but they are
                    // public, so they are checked the same way as the optional records.
                    if (this.i != null) Copy.i = this.i.Copy();
                    if (this.o != null) Copy.o = this.o.Copy();
                    if (this.b != null) Copy.b = this.b.Copy();
                    if (this.d != null) Copy.d = this.d.Copy();
                    // r is cloned with FluidRefrigerant.Copy, which gives the copy its own
                    // refrigerant record; for example, setting Copy.r.Tevaporation afterwards
                    // leaves this.r.Tevaporation unchanged.
                    if (this.r != null) Copy.r = this.r.Copy();
                    return Copy;
                }
            };
        };
    };
};
