/*
 * Holds the data records a coil calculation passes around, together with the moist-air formulas it
 * uses. The nested defs types (coil geometry and results, grooved-tube geometry, part-load
 * results, fan values and several enums) are property bags over private fields with no validation.
 * Their Copy methods clone a record so a caller can change the copy without touching the source.
 * AirCalculations is a stateless set of psychrometric functions that build on one another: the
 * saturation pressure from Pws feeds partial pressure, humidity ratio, enthalpy, dew point and the
 * wet-bulb search. SingleCoilData groups one air, fluid and coil record, while RefPropCacheAir and
 * PointInformation add further fields.
 */
using System;
using System.Runtime.InteropServices;
using C = Calterex.LordeRio;
using License;
using System.Linq;

namespace Calterex.LordeRio
{
    public partial class Coil : Coil_Interface
    {
        internal partial class defs
        {
            public partial class Coil
            {
                /// <summary>
                /// Starts null and no property accessor touches it. Copy replaces the shallow
                /// reference with distributor.Copy(), so a cloned coil does not share this object
                /// with its source.
                /// </summary>
                public Calterex.LordeRio.Coil.Sporlan.Result distributor = null;
                /// <summary>
                /// Private backing fields for the double properties below. Each is read and written
                /// by exactly one property, with no validation or conversion. The letters do not
                /// follow the order of the properties: tubeResistanceZeller uses pu and
                /// externalAreaTotal uses ps, for example. Check the accessor before changing a
                /// field. All of them start at 0.
                /// </summary>
                private double oh, oi, oj, ok, ol, om, oo, op, oq, os, ot, ou, ov, ow, oy, oz, pa, pc, pd, pe, pf, pg, ph, pk, pl, pm, pn, po, pp, ps, pt, pu, pv, pw, px, pz, qa, qb;
                /// <summary>
                /// Integer backing fields: ox for tubeMaterialID, py for NrOfIntervals and qc for
                /// SurfaceReserveErrorType, each 0 until set.
                /// </summary>
                private int ox, py, qc;
                /// <summary>
                /// Backs tubeIsGrooved; false until set.
                /// </summary>
                private bool pb;
                /// <summary>
                /// Enum backing fields default to their zero member, so an unset coil reports
                /// CoilType.Unknown and FinPattern.flat.
                /// </summary>
                private Calterex.LordeRio.Coil.defs.CoilType pj;
                private defs.FinPattern pq;
                /// <summary>
                /// Backs TRandETableType; the MemberwiseClone in Copy carries it over as it stands.
                /// </summary>
                private C.Coil.TRandETableType pr;


                public double surfaceRatio
                {
                    get { return this.oh; }
                    set { this.oh = value; }
                }

                //***6.4.2009 jav alapján kiegészítve: tartalék teljesítményen
                public double surfaceReserve
                {
                    get { return this.oi; }
                    set { this.oi = value; }
                }
                //***6.4.2009

                public double InputSurfaceReserve//29.08.2013
                {
                    // Kept in oj, apart from surfaceReserve in oi. Neither accessor reads the
                    // other, so assigning one leaves the other unchanged.
                    get { return this.oj; }
                    set { this.oj = value; }
                }

                public double TH
                {
                    get { return this.ok; }
                    set { this.ok = value; }
                }

                public double TR
                {
                    get { return this.ol; }
                    set { this.ol = value; }
                }

                public double tubeBendCoefficient
                {
                    get { return this.om; }
                    set { this.om = value; }
                }


                /// <summary>
                /// Typed double, so a fractional count is stored as given; nothing rounds it.
                /// </summary>
                public double tubeCount
                {
                    get { return this.oo; }
                    set { this.oo = value; }
                }


                public double tubeDiameterExternal
                {
                    get { return this.op; }
                    set { this.op = value; }
                }

                //22.08.2013: kérdés nélkül new
                public double tubeDiameterHydraulicAirSide
                {
                    get { return this.oq; }
                    set { this.oq = value; }
                }

                public double tubeDiameterInternal
                {
                    get { return this.os; }
                    set { this.os = value; }
                }


                public double tubeFluidVelocityLiquid
                {
                    get { return this.ot; }
                    set { this.ot = value; }
                }

                public double tubeFluidVelocityVapor
                {
                    get { return this.ou; }
                    set { this.ou = value; }
                }

                public double tubeK
                {
                    get { return this.ov; }
                    set { this.ov = value; }
                }

                public double tubeLengthTotal
                {
                    get { return this.ow; }
                    set { this.ow = value; }
                }


                public int tubeMaterialID
                {
                    get { return this.ox; }
                    set { this.ox = value; }
                }

                public double volumeFluid
                {
                    get { return this.oy; }
                    set { this.oy = value; }
                }

                //24.05.2013, hurok_01-be áthoz.
                public double externalAreaTotal
                {
                    get { return this.ps; }
                    set { this.ps = value; }
                }

                public double areaRatio
                {
                    get { return this.pt; }
                    set { this.pt = value; }
                }
                //24.05.2013

                //25.04.2013, hurok_01-be áthoz.
                public double tubeCoatingK
                {
                    get { return this.oz; }
                    set { this.oz = value; }
                }

                public double tubeCoatingThickness
                {
                    get { return this.pa; }
                    set { this.pa = value; }
                }

                /// <summary>
                /// Public field, null until assigned. Copy clones it when present. No code here
                /// ties its presence to tubeIsGrooved.
                /// </summary>
                public GroovedTubes tubeGrooved = null;

                /// <summary>
                /// Only stores a flag; setting it neither creates nor clears tubeGrooved.
                /// </summary>
                public bool tubeIsGrooved
                {
                    get { return pb; }
                    set { pb = value; }
                }

                public double tubeMassFlux
                {
                    get { return this.pc; }
                    set { this.pc = value; }
                }

                public double tubePressureDrop
                {
                    get { return this.pd; }
                    set { this.pd = value; }
                }

                /// <summary>
                /// Has its own field pe and is not derived from tubePressureDrop. This differs from
                /// the _K temperature properties of PartLoad, which convert a single stored value.
                /// </summary>
                public double tubePressureDrop_K
                {
                    get { return this.pe; }
                    set { this.pe = value; }
                }

                public double tubeResistance
                {
                    get { return this.pf; }
                    set { this.pf = value; }
                }

                /// <summary>
                /// Stored in pu, separate from tubeResistance in pf; the two hold independent
                /// values.
                /// </summary>
                public double tubeResistanceZeller
                {
                    get { return this.pu; }
                    set { this.pu = value; }
                }

                public double tubeSurfaceExternal
                {
                    get { return this.pg; }
                    set { this.pg = value; }
                }

                public double tubeThickness
                {
                    get { return this.ph; }
                    set { this.ph = value; }
                }



                //25.04.2013
                public double finCoatingThickness
                {
                    get { return this.pv; }
                    set { this.pv = value; }
                }

                public double finCoatingK
                {
                    get { return this.pw; }
                    set { this.pw = value; }
                }


                public Calterex.LordeRio.Coil.defs.CoilType type
                {
                    get { return this.pj; }
                    set { this.pj = value; }
                }

                public double weight
                {
                    get { return this.pk; }
                    set { this.pk = value; }
                }

                public double XL
                {
                    get { return this.pl; }
                    set { this.pl = value; }
                }

                public double XT
                {
                    get { return this.pm; }
                    set { this.pm = value; }
                }

                public double corrugationBenefitFactor
                {
                    get { return this.pn; }
                    set { this.pn = value; }
                }

                public double finWaveHeight
                {
                    get { return this.po; }
                    set { this.po = value; }
                }

                public double finWaveProjectedLength
                {
                    get { return this.pp; }
                    set { this.pp = value; }
                }

                /// <summary>
                /// Returns FinPattern.flat when never set, because pq starts at the enum's zero
                /// value.
                /// </summary>
                public defs.FinPattern finPattern
                {
                    get
                    {
                        return this.pq;
                    }
                    set { this.pq = value; }
                }

                /// <summary>
                /// Returns a copy whose value fields match this coil and whose GroovedTubes and
                /// distributor objects are new, so edits to the copy do not reach the source
                /// through those references.
                /// </summary>
                internal Coil Copy()
                {
                    // MemberwiseClone copies every field, including the two references. Right
                    // after this line both coils still point at the same tubeGrooved and
                    // distributor objects.
                    Coil r = (Coil)this.MemberwiseClone();
                    // Replaces the shared reference with a clone; a null reference stays null in
                    // the copy. GroovedTubes.Copy is itself a memberwise clone, which is complete
                    // because that class holds only doubles.
                    if (this.tubeGrooved != null) r.tubeGrooved = this.tubeGrooved.Copy();
                    // Same step for distributor; how deep this clone goes depends on
                    // Sporlan.Result.Copy.
                    if (distributor != null) r.distributor = distributor.Copy();
                    return r;
                }

                //25.05.2013
                public C.Coil.TRandETableType TRandETableType
                {
                    get { return this.pr; }
                    set { this.pr = value; }
                }

                public double mCondensate
                {
                  get { return px; }
                  set { px = value; }
                }

                /// <summary>
                /// Stored as given with no check, so zero or negative counts are accepted here.
                /// </summary>
                public int NrOfIntervals
                {
                  get { return py; }
                  set {py =  value; }
                }
                //new 09.06.2013
                public double TSurfaceIn
                {
                  get { return pz; }
                  set { pz = value; }
                }
                //new 09.06.2013
                public double TSurfaceOut
                {
                  get { return qa; }
                  set { qa = value; }
                }
                //new 31.10.2013
                /// <summary>
                /// W/m2
                /// </summary>
                public double Qflux
                {
                  get { return qb; }
                  set { qb = value; }
                }

                /// <summary>
                /// Plain integer code, 0 until set; no enum constrains its values in this
                /// declaration.
                /// </summary>
                public int SurfaceReserveErrorType
                {
                  get { return qc; }
                  set { qc = value; }
                }
            }

            /// <summary>
            /// Information about the grooved tubes
            /// </summary>

            #region GroovedTubes
            [Serializable]
            public class GroovedTubes
            {
                /// <summary>
                /// All thirteen fields are doubles, so the memberwise clone in Copy is a complete,
                /// independent copy.
                /// </summary>
                private double flowAreaField;
                private double actualPerimeterField;
                private double helixField;
                private double helixSecantField;
                private double helixCosField;
                private double apexSinField;
                private double apexCosField;
                private double grooveDistanceField;
                private double grooveHeightField;
                private double grooveCountField;
                private double TipDiameterField;
                private double tubeThicknessField;
                private double tubeDiameterHydraulicFluidSideField;


                /// <summary>
                /// Szélesség*magasság
                /// </summary>
                public double flowArea
                {
                    get
                    {
                        return this.flowAreaField;
                    }
                    set
                    {
                        this.flowAreaField = value;
                    }
                }

                /// <summary>
                /// xinternal
                /// </summary>
                public double actualPerimeter
                {
                    get
                    {
                        return this.actualPerimeterField;
                    }
                    set
                    {
                        this.actualPerimeterField = value;
                    }
                }

                public double helix
                {
                    get
                    {
                        return this.helixField;
                    }
                    set
                    {
                        this.helixField = value;
                    }
                }

                /// <summary>
                /// Stored independently of helix. Nothing here recomputes helixSecant or helixCos
                /// when helix changes, so each holds whatever was last assigned to it.
                /// </summary>
                public double helixSecant
                {
                    get
                    {
                        return this.helixSecantField;
                    }
                    set
                    {
                        this.helixSecantField = value;
                    }
                }

                public double helixCos
                {
                    get
                    {
                        return this.helixCosField;
                    }
                    set
                    {
                        this.helixCosField = value;
                    }
                }

                /// <summary>
                /// apexSin and apexCos are likewise separately stored values, not derived from each
                /// other.
                /// </summary>
                public double apexSin
                {
                    get
                    {
                        return this.apexSinField;
                    }
                    set
                    {
                        this.apexSinField = value;
                    }
                }

                public double apexCos
                {
                    get
                    {
                        return this.apexCosField;
                    }
                    set
                    {
                        this.apexCosField = value;
                    }
                }

                /// <summary>
                /// x
                /// </summary>
                public double grooveDistance
                {
                    get
                    {
                        return this.grooveDistanceField;
                    }
                    set
                    {
                        this.grooveDistanceField = value;
                    }
                }

                /// <summary>
                /// h
                /// </summary>
                public double grooveHeight
                {
                    get
                    {
                        return this.grooveHeightField;
                    }
                    set
                    {
                        this.grooveHeightField = value;
                    }
                }

                /// <summary>
                /// n
                /// </summary>
                public double grooveCount
                {
                    // Typed double even though it counts grooves; no rounding is applied.
                    get
                    {
                        return this.grooveCountField;
                    }
                    set
                    {
                        this.grooveCountField = value;
                    }
                }

                /// <summary>
                /// dcsucs
                /// </summary>
                public double TipDiameter
                {
                    get
                    {
                        return this.TipDiameterField;
                    }
                    set
                    {
                        this.TipDiameterField = value;
                    }
                }

                /// <summary>
                /// Separate from defs.Coil.tubeThickness; no code here copies one into the other.
                /// </summary>
                public double tubeThickness
                {
                    get
                    {
                        return this.tubeThicknessField;
                    }
                    set
                    {
                        this.tubeThicknessField = value;
                    }
                }

                public double tubeDiameterHydraulicFluidSide
                {
                    get
                    {
                        return this.tubeDiameterHydraulicFluidSideField;
                    }
                    set
                    {
                        this.tubeDiameterHydraulicFluidSideField = value;
                    }
                }

                /// <summary>
                /// A shallow clone that is still a full copy, since no field refers to another
                /// object.
                /// </summary>
                internal GroovedTubes Copy()
                {
                    return (GroovedTubes)this.MemberwiseClone();
                }
            }
            #endregion

            public enum CalculationMode
            {
                /// <summary>
                /// Values are explicit and run from 0 to 6. Unknown is 0, so it is what an
                /// unassigned CalculationMode field holds.
                /// </summary>
                Unknown = 0x0000,
                MassFlow = 0x0001,
                VolumetricFlow = 0x0002,
                Velocity = 0x0003,
                In_OutTemperature = 0x0004,
                MassFlow_OutTemperature = 0x0005,
                VolumetricFlow_OutTemperature = 0x0006,
            }

            /// <summary>
            /// Information about the partload results
            /// </summary>
            #region PartLoad
            [Serializable]
            public class PartLoad
            {
                /// <summary>
                /// Eighteen double fields, so the memberwise clone in Copy gives an independent
                /// result record.
                /// </summary>
                private double air_o_phiField;
                private double air_o_TField;
                private double air_o_wField;
                private double fluid_dPField;
                private double fluid_dP_KField;
                private double fluid_mfField;
                private double fluid_vField;
                private double fluid_o_TField;
                private double QField;
                private double fluid_vfField;
                private double QsField;
                private double QspareField;
                private double QlField;
                private double rowCountTheoreticalField;
                private double surfaceSpareField;
                private double surfaceTheoreticalField;
                private double air_LMTDField;
                private double GlobalExchangeCoefficientField;

                public double air_o_phi
                {
                    get
                    {
                        return this.air_o_phiField;
                    }
                    set
                    {
                        this.air_o_phiField = value;
                    }
                }

                public double air_o_T
                {
                    get
                    {
                        return this.air_o_TField;
                    }
                    set
                    {
                        this.air_o_TField = value;
                    }
                }
                /// <summary>
                /// Has no field of its own. Reading converts the stored Celsius air_o_T through
                /// ConvertUnits, and writing converts back and stores into air_o_T, so both views
                /// always agree.
                /// </summary>
                public double air_o_T_K
                {
                    get
                    {
                        return ConvertUnits.CelsiusToKelvin(air_o_T);

                    }
                    set
                    {
                        air_o_T = ConvertUnits.KelvinToCelsius(value);
                    }

                }
                public double air_o_w
                {
                    get
                    {
                        return this.air_o_wField;
                    }
                    set
                    {
                        this.air_o_wField = value;
                    }
                }

                public double fluid_dP
                {
                    get
                    {
                        return this.fluid_dPField;
                    }
                    set
                    {
                        this.fluid_dPField = value;
                    }
                }

                /// <summary>
                /// Unlike air_o_T_K and fluid_o_T_K, this _K property has its own field and
                /// converts nothing.
                /// </summary>
                public double fluid_dP_K
                {
                    get
                    {
                        return this.fluid_dP_KField;
                    }
                    set
                    {
                        this.fluid_dP_KField = value;
                    }
                }

                public double fluid_mf
                {
                    get
                    {
                        return this.fluid_mfField;
                    }
                    set
                    {
                        this.fluid_mfField = value;
                    }
                }

                public double fluid_v
                {
                    get
                    {
                        return this.fluid_vField;
                    }
                    set
                    {
                        this.fluid_vField = value;
                    }
                }

                public double fluid_o_T
                {
                    get
                    {
                        return this.fluid_o_TField;
                    }
                    set
                    {
                        this.fluid_o_TField = value;
                    }
                }

                /// <summary>
                /// Same pattern as air_o_T_K: a view over fluid_o_T, which is the only stored
                /// outlet fluid temperature.
                /// </summary>
                public double fluid_o_T_K
                {
                    get
                    {

                        return ConvertUnits.CelsiusToKelvin(fluid_o_T);
                    }
                    set
                    {
                        fluid_o_T = ConvertUnits.KelvinToCelsius(value);
                    }

                }

                public double Q
                {
                    get
                    {
                        return this.QField;
                    }
                    set
                    {
                        this.QField = value;
                    }
                }

                public double fluid_vf
                {
                    get
                    {
                        return this.fluid_vfField;
                    }
                    set
                    {
                        this.fluid_vfField = value;
                    }
                }

                /// <summary>
                /// Cooler only (cooler tartalék)
                /// </summary>
                public double Qs
                {
                    get
                    {
                        return this.QsField;
                    }
                    set
                    {
                        this.QsField = value;
                    }
                }

                /// <summary>
                /// Cooler only (Cooler + cond tartalék)
                /// </summary>
                public double Qspare
                {
                    get
                    {
                        return this.QspareField;
                    }
                    set
                    {
                        this.QspareField = value;
                    }
                }

                /// <summary>
                /// Cooler only (lassú)
                /// </summary>
                public double Ql
                {
                    get
                    {
                        return this.QlField;
                    }
                    set
                    {
                        this.QlField = value;
                    }
                }

                public double rowCountTheoretical
                {
                    get
                    {
                        return this.rowCountTheoreticalField;
                    }
                    set
                    {
                        this.rowCountTheoreticalField = value;
                    }
                }

                public double surfaceSpare
                {
                    get
                    {
                        return this.surfaceSpareField;
                    }
                    set
                    {
                        this.surfaceSpareField = value;
                    }
                }

                public double surfaceTheoretical
                {
                    get
                    {
                        return this.surfaceTheoreticalField;
                    }
                    set
                    {
                        this.surfaceTheoreticalField = value;
                    }
                }

                /// <summary>
                /// Memberwise clone; it is complete because every field is a double.
                /// </summary>
                internal PartLoad Copy()
                {
                    return (PartLoad)this.MemberwiseClone();
                }


                public double air_LMTD
                {
                    get
                    {
                        return this.air_LMTDField;
                    }
                    set
                    {
                        this.air_LMTDField = value;
                    }
                }

                public double GlobalExchangeCoefficient
                {
                    get
                    {
                        return this.GlobalExchangeCoefficientField;
                    }
                    set
                    {
                        this.GlobalExchangeCoefficientField = value;
                    }
                }


            }
            #endregion

            /// <summary>
            /// Twelve double fields, so Copy below yields an independent copy. Marked Serializable
            /// like GroovedTubes and PartLoad.
            /// </summary>
            [Serializable]
            public class Fan
            {
                private double aField;
                private double bField;
                private double cField;
                private double CountField;
                private double dField;
                private double dPField;
                private double dPcoilField;
                private double mfField;
                private double vfField;
                private double VmaxField;
                private double VminField;
                private double LossRatioField;

                public double a
                {
                    get
                    {
                        return this.aField;
                    }
                    set
                    {
                        this.aField = value;
                    }
                }

                public double b
                {
                    get
                    {
                        return this.bField;
                    }
                    set
                    {
                        this.bField = value;
                    }
                }

                public double c
                {
                    get
                    {
                        return this.cField;
                    }
                    set
                    {
                        this.cField = value;
                    }
                }

                /// <summary>
                /// Typed double, so fractional counts pass through unchanged.
                /// </summary>
                public double Count
                {
                    get
                    {
                        return this.CountField;
                    }
                    set
                    {
                        this.CountField = value;
                    }
                }

                public double d
                {
                    get
                    {
                        return this.dField;
                    }
                    set
                    {
                        this.dField = value;
                    }
                }

                public double dP
                {
                    get
                    {
                        return this.dPField;
                    }
                    set
                    {
                        this.dPField = value;
                    }
                }

                public double dPcoil
                {
                    get
                    {
                        return this.dPcoilField;
                    }
                    set
                    {
                        this.dPcoilField = value;
                    }
                }

                public double mf
                {
                    get
                    {
                        return this.mfField;
                    }
                    set
                    {
                        this.mfField = value;
                    }
                }

                public double vf
                {
                    get
                    {
                        return this.vfField;
                    }
                    set
                    {
                        this.vfField = value;
                    }
                }

                /// <summary>
                /// Vmax and Vmin are set separately; nothing here checks that Vmin does not exceed
                /// Vmax.
                /// </summary>
                public double Vmax
                {
                    get
                    {
                        return this.VmaxField;
                    }
                    set
                    {
                        this.VmaxField = value;
                    }
                }

                public double Vmin
                {
                    get
                    {
                        return this.VminField;
                    }
                    set
                    {
                        this.VminField = value;
                    }
                }

                public double LossRatio
                {
                    get
                    {
                        return this.LossRatioField;
                    }
                    set
                    {
                        this.LossRatioField = value;
                    }
                }

                /// <summary>
                /// Memberwise clone, complete because all fields are doubles.
                /// </summary>
                internal Fan Copy()
                {
                    return (Fan)this.MemberwiseClone();
                }
            }

            public enum CoilType
            {
                /// <summary>
                /// Explicit codes 0 to 5. Unknown is 0, the value defs.Coil.type reports before it
                /// is set.
                /// </summary>
                Unknown = 0x0000,
                Heater = 0x0001,
                Cooler = 0x0002,
                Evaporator = 0x0003,
                Condenser = 0x0004,
                SteamCoil = 0x0005
            }

            public enum Condensation
            {
                /// <summary>
                /// Unknow, spelled this way, is 0 and is therefore the default value.
                /// </summary>
                Unknow = 0x0000,
                NoCondensation = 0x0001,
                Partial = 0x0002,
                Full = 0x0003
            }

            ////22.08.2013: új fin fajta flat=0 (ez az alapértelmezett)
            public enum FinPattern
            {
                /// <summary>
                /// Explicit numbers 0 to 2, so the values can be stored and compared as integers.
                /// </summary>
                flat = 0,
                corrugated = 1,
                louvered = 2,
            }

            ////22.08.2013 kérdés nélkül
            public enum TubePattern
            {
                /// <summary>
                /// No explicit values, so staggered is 0 and inline is 1; staggered is therefore
                /// the default.
                /// </summary>
                staggered,
                inline,
            }
        }



        /// <summary>
        /// Extends defs.AirInOutlet with one settable double P, stored in PField.
        /// </summary>
        class RefPropCacheAir : defs.AirInOutlet
        {
            double PField;
            public double P
            {
                get { return PField; }
                set { PField = value; }
            }
        }

        /// <summary>
        /// Stateless helpers: every method works only on its arguments and on other methods of this
        /// class. Temperatures are in kelvin and pressures in pascals. Humidity ratios are kg water
        /// per kg dry air, and relative humidity is a percentage from 0 to 100.
        /// </summary>
        internal static class AirCalculations
        {
            /// <summary>
            /// 
            /// </summary>
            /// <param name="P">Barometric pressure in Pa</param>
            /// <returns>Air altitude in meters</returns>
            public static double altitude(double P)
            {
                // Inverse of P(altitude): the exponent 0.190262371810727 is 1/5.2559, so
                // altitude(P(z)) returns z. For example, P = 101325 gives (1 - 1) / 2.25577e-5 = 0
                // m. Pressures below 101325 give positive heights and pressures above it give
                // negative ones.
                return ((1 - (Math.Pow(P / 101325, 0.190262371810727)))) / (2.25577 * Math.Pow(10, -5));
            }

            /// <summary>
            /// Calculate air enthalpy
            /// </summary>
            /// <returns>in [J/kg a]</returns>
            /// <param name="T">Temperature in absolute scale [K]</param>
            /// <param name="w">absolute humidity in [kg/kg d.a.]</param>
            public static double H(double T, double w)
            {
                // Converts T to °C and takes 1.006 kJ/kg·K for the dry air plus w times (2501 +
                // 1.86·t) for the vapor. Multiplying by 1000 gives J/kg. For example, T = 293.15 K
                // and w = 0.01 give 20.12 + 0.01·2538.2 = 45.502 kJ/kg, returned as 45502 J/kg.
                return (1.006 * ((T) - 273.15) + w * (2501 + 1.86 * ((T) - 273.15))) * 1000;
            }

            public static double H(double T, double phi, double P)
            {
                // Chains Pws(T), Pw(…, phi) and w(…, P) to get the humidity ratio, then calls the
                // two-argument H. phi is in percent, so 50 means half saturated.
                return H(T, w(Pw(Pws(T), phi), P));
            }

            /// <summary>
            /// Get pressure for a certain altitude
            /// </summary>
            /// <param name="altitude">In [m]</param>
            /// <returns>The pressure in [Pa]</returns>
            public static double P(double altitude)
            {
                // Uses 101325 Pa at sea level. For example, 1000 m gives 101325·0.9774423^5.2559,
                // about 89874 Pa. Above 1/2.25577e-5 m, about 44331 m, the base goes negative and
                // Math.Pow returns NaN.
                return 101325 * (Math.Pow(1 - 0.0000225577 * altitude, 5.2559));
            }

            /// <summary>
            /// Get relative humidity from absolute humidity
            /// </summary>
            /// <param name="T">Temperature in absolute scale (K)</param>
            /// <param name="w">absolute humidityin [kg/kg d.a.]</param>
            /// <param name="P">Barometric pressure in  [Pa]</param>
            /// <returns>Relative humidity in %</returns>
            public static double phi1(double T, double w, double P)
            {
                // Starts at -1, but the next lines always overwrite it.
                double ret = -1;
                // Solves w = 0.62198·Pw/(P − Pw) for Pw; this local hides the method Pw for the
                // rest of phi1. For example, w = 0.012524 and P = 101325 give 1268.99/0.634504,
                // about 2000 Pa. That is the inverse of w(2000, 101325).
                double Pw = w * P / (w + 0.62198);

                ret = Pw / (Pws(T)) * 100;

                // Clamps the result to 0..100, so supersaturated input reports 100 rather than a
                // larger number.
                if (ret > 100) ret = 100;
                else if (ret < 0) ret = 0;

                return ret;
            }

            /// <summary>
            /// Get relative humidity from wet bulb temperature
            /// </summary>
            /// <param name="T">Temperature in absolute scale [K]</param>
            /// <param name="Twb">Wet bulb temperature in absolute scale [K]</param>
            /// <param name="P">Barometric pressure in  [Pa]</param>
            /// <returns>Relative humidity in %</returns>
            public static double phi2(double T, double Twb, double P)
            {
                // Equal dry-bulb and wet-bulb temperatures mean saturation, so the method returns
                // 100 at once. A wet bulb above the dry bulb throws with code 0040, which C# reads
                // as decimal 40 because it has no octal literals.
                if (T == Twb) return 100;
                else if (T < Twb) throw new CalterexException(Language.Message.AirWetbulbHigherThanDrybulb, 0040);
                else
                {
                    double x = Pws(Twb);
                    // Saturation humidity ratio at the wet-bulb temperature; the same formula as
                    // w(Pws(Twb), P).
                    double wb = 0.62198 * x / ((P) - x);
                    // Energy balance between dry-bulb T and wet-bulb Twb, both taken in °C, which
                    // yields the actual humidity ratio from wb. At T equal to Twb it would reduce
                    // to about wb, but that case has already returned above.
                    double w = ((2501 - 2.325 * (Twb - 273.15)) * wb - 1.006 * (T - Twb)) / (2501 + 1.86 * (T - 273.15) - 4.186 * (Twb - 273.15));
                    double y = Pws(T);
                    // Saturation humidity ratio at the dry-bulb temperature.
                    double wy = (0.62198 * y / ((P) - y));
                    // w/wy is the degree of saturation, and this line turns it into relative
                    // humidity using the vapor fraction y/P. For example, if w equals wy the ratio
                    // is 1 and the result is 1/(1 − 0)·100 = 100.
                    return w / wy / (1 - (1 - w / wy) * (y / (P))) * 100;

                }
            }

            /// <summary>
            /// Get saturation vapor pressure
            /// </summary>
            /// <param name="T">Temperature in absolute scale [K]</param>
            /// <returns>Saturation pressure [Pa]</returns>
            public static double Pws(double T)
            {
                // Coefficients for ln(Pws) = E0/T + E1 + E2·T + E3·T² + E4·T³ + E5·T⁴ + E6·ln T,
                // with T in kelvin. The V set is used at and above 273.15 K and the N set below
                // it.
                double E0V = -5800.2206;
                double E1V = 1.3914993;
                double E2V = -.048640239;
                double E3V = .000041764768;
                double E4V = -.000000014452093;
                // Zero, so the T⁴ term vanishes at and above the threshold.
                double E5V = 0;
                double E6V = 6.5459673;

                double E0N = -5674.5;
                double E1N = 6.3925247;
                double E2N = -.0096778;
                double E3N = .00000062215;
                double E4N = .0000000020747;
                double E5N = -.0000000000009484;
                double E6N = 4.1635019;

                double E0;
                double E1;
                double E2;
                double E3;
                double E4;
                double E5;
                double E6;

                // Strictly below 273.15 K takes the N set, and exactly 273.15 K takes the V set.
                // Tdew tests T > 273.15 instead, so at exactly 273.15 K it picks its lower-range
                // set.
                if (T < 273.15)
                {
                    E0 = E0N;
                    E1 = E1N;
                    E2 = E2N;
                    E3 = E3N;
                    E4 = E4N;
                    E5 = E5N;
                    E6 = E6N;
                }
                else
                {
                    E0 = E0V;
                    E1 = E1V;
                    E2 = E2V;
                    E3 = E3V;
                    E4 = E4V;
                    E5 = E5V;
                    E6 = E6V;
                }

                // Evaluates the exponent term by term and returns Pa. T must be positive for
                // Math.Log; at T = 0 neither the division nor the logarithm gives a finite value.
                return Math.Exp(E0 / (T) + E1 + E2 * (T) + E3 * (T) * T + E4 * (T) * T * (T) + E5 * T * (T) * T * (T) + E6 * Math.Log((T)));
            }

            /// <summary>
            /// Get vapor partial pressure from relative humidity
            /// </summary>
            /// <param name="Pws">Saturation pressure in [Pa]</param>
            /// <param name="phi">Relative humidity in %</param>
            /// <returns>Vapor partial pressure in [Pa]</returns>
            public static double Pw(double Pws, double phi)
            {
                // Scales the saturation pressure by phi/100. For example, Pws = 2000 Pa and phi =
                // 50 give 1000 Pa. There is no clamp, so phi above 100 gives a pressure above
                // saturation.
                return Pws * (phi / 100);
            }

            /// <summary>
            /// Get dewpoint from relative humidity
            /// </summary>
            /// <param name="T">Temperature in absolute scale [K]</param>
            /// <param name="phi">Relative humidity in %</param>
            /// <returns>Dewpoint in [K]</returns>
            public static double Tdew(double T, double phi)
            {
                // Correlation in x = ln(Pw in kPa): a1 + a2·x + a3·x² + a4·x³ + a5·(Pw in
                // kPa)^0.1984, in °C before the final + 273.15. The second set has a4 and a5 at
                // zero, leaving a quadratic.
                double A1 = 6.54;
                double A2 = 14.526;
                double A3 = 0.7389;
                double A4 = 0.09486;
                double A5 = 0.4569;

                double A1N = 6.09;
                double A2N = 12.608;
                double A3N = 0.4984;
                double A4N = 0;
                double A5N = 0;

                // Qualified with AirCalculations because the local being declared is also named Pw
                // and would hide the method inside its own initializer.
                double Pw = AirCalculations.Pw(AirCalculations.Pws(T), phi);
                // Pw/1000 converts Pa to kPa. With phi = 0, Pw is 0 and Math.Log returns negative
                // infinity, so the returned dew point is not a finite number.
                double x = Math.Log((Pw / 1000));
                double a1;
                double a2;
                double a3;
                double a4;
                double a5;

                // The coefficient set is chosen by the dry-bulb T passed in, not by the dew point
                // being computed. T equal to 273.15 K takes the second set.
                if (T > 273.15)
                {
                    a1 = A1;
                    a2 = A2;
                    a3 = A3;
                    a4 = A4;
                    a5 = A5;
                }
                else
                {
                    a1 = A1N;
                    a2 = A2N;
                    a3 = A3N;
                    a4 = A4N;
                    a5 = A5N;
                }

                // The + 273.15 returns kelvin, matching the other methods.
                return a1 + a2 * x + a3 * x * x + a4 * x * x * x + a5 * Math.Pow((Pw / 1000), 0.1984) + 273.15;
            }

            /// <summary>
            /// Calculate air wetbulbtemperature
            /// </summary>
            /// <param name="T">Temperature in absolute scale [K]</param>
            /// <param name="phi">Relative humidity in %</param>
            /// <param name="P">Barometric pressure in [Pa]</param>
            /// <returns>Wetbulb temperature in absolute scale [K]</returns>
            public static double Twb(double T, double phi, double P)
            {
                // phi of exactly 0 or 100 is accepted. Anything outside that range throws with
                // code 0041, which is decimal 41.
                if (phi < 0 || phi > 100) throw new CalterexException(Language.Message.AirRelativeHumidityInvalid, 0041);
                // The search interval runs from a tenth of T up to T itself; the wet bulb is
                // expected to lie within it.
                double low = T / 10;
                double high = T;
                double mid = low;
                // Target humidity ratio of the air; the search looks for the mid whose
                // psychrometric humidity dw matches it.
                double wt = w(T, phi, P);
                double v_l = 0;
                double v_h = 0;
                // At most 50 passes. If the tolerance is not met by then, the last mid is returned
                // without any error.
                int iterations = 50;
                // Tolerance on the humidity-ratio difference in kg/kg, not on temperature.
                const double error = 0.000001;

                for (int i = 0; i < iterations; i++)
                {
                    // Saturation humidity ratio at the trial wet bulb mid; this calls the
                    // two-argument w with the pressure from Pws.
                    double dPw = w(Pws(mid), P);
                    // Same energy balance as in phi2, with mid as the wet bulb. It gives the
                    // humidity ratio that dry-bulb T would carry if mid were its wet bulb.
                    double dw = ((2501 - 2.325 * (mid - 273.15)) * dPw - 1.006 * (T - mid))
                                    / (2501 + 1.86 * (T - 273.15) - 4.186 * (mid - 273.15));

                    // First pass only: mid starts equal to low, so the value at low goes into v_l
                    // and the next pass evaluates high. For example, T = 300 K evaluates 30 K
                    // first, then 300 K.
                    if (mid == low)
                    {
                        mid = high;
                        v_l = dw;
                    }
                    else
                    {
                        // Keeps the bracket: a trial below the target becomes the new low and one
                        // above becomes the new high. An exact match stops the loop.
                        if (dw < wt)
                        {
                            low = mid;
                            v_l = dw;
                        }
                        else if (dw > wt)
                        {
                            high = mid;
                            v_h = dw;
                        }
                        else
                            break;
                        // Stops once the humidity ratio is within 1e-6 kg/kg; mid then holds the
                        // trial just evaluated.
                        if (Math.Abs(dw - wt) < error)
                            break;
                        // Fraction of the bracket to move: the target's offset from the current
                        // dw, divided by the spread between the values last stored for the high
                        // and low ends.
                        double k = (wt - dw) / (v_h - v_l);
                        // Moves mid by that fraction of the bracket width; k is negative when dw
                        // is above the target, so mid moves down. For example, T = 300 K gives low
                        // 30 and high 300, and a dw at 300 above wt gives a negative k and a mid
                        // below 300.
                        mid = mid + (high - low) * k;
                    }
                }
                // The wet bulb, in kelvin.
                return mid;
            }

            /// <summary>
            /// Get absolute humidity from vapor pressure
            /// </summary>
            /// <param name="Pw">Vapor partial pressure in [Pa]</param>
            /// <param name="P">Barometric pressure in [Pa]</param>
            /// <returns>Absolute humidity in [kg/kg]</returns>
            public static double w(double Pw, double P)
            {
                // 0.62198 is the ratio of the molar masses of water and dry air. For example, Pw =
                // 2000 Pa and P = 101325 Pa give 1243.96/99325, about 0.012524 kg/kg. Pw equal to
                // P divides by zero, and Pw above P gives a negative result.
                return 0.62198 * Pw / (P - Pw);
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="T">Temperature in absolute scale</param>
            /// <param name="phi">Relative humidity in %</param>
            /// <param name="P">Barometric pressure in [Pa]</param>
            /// <returns>Absolute humidity in [kg/kg]</returns>
            public static double w(double T, double phi, double P)
            {
                // Chains saturation pressure, partial pressure and humidity ratio, with T in
                // kelvin and phi in percent; the three-argument H takes the same path.
                return AirCalculations.w(AirCalculations.Pw(AirCalculations.Pws(T), phi), P);
            }
        }

        /// <summary>
        /// Bundles one air, one fluid and one coil record. Each field is created with its object,
        /// so none is null after construction unless reassigned.
        /// </summary>
        class SingleCoilData
        {
            public defs.Air air = new defs.Air();
            public defs.Fluid fluid = new defs.Fluid();
            public defs.Coil coil = new defs.Coil();
        }

        public partial class PointInformation
        {
            /// <summary>
            /// Private fields with no accessors here; only members of PointInformation, in any of
            /// its partial declarations, can read or set them.
            /// </summary>
            private double Tfst;
            private double Pfst;
            private double hfst;
            private double Tfst_avg;
            private double Pfst_avg;
            private double hfst_avg;
            private double Tsur_avg;
            private double hsur_avg;
            double Qfst;
            double Qsur;
            double qtotal;// a linerar interpolációval is megőrzött hőteljesítményre vonatkozó hőfluxus
            double qtotal_Q0;////a linerar interpolációval is megőrzött hőteljesítményre vonatkozó hőfluxus 0 hordozó és fal hőmérséklet esetén
            double ai;
            double ai_Q0;// a linerar interpolációval is megőrzött hőteljesítményre vonatkozó hőfluxus 0 hordozó és fal hőmérséklet esetén
            double ao;
            double r;
            double q;
            double qLin;
            double qUnits;

            //for validation
            double qs;//Hőátadási tényező fluido, kondenzátum nélkül
            double mcroot;//a Choen-Hanratty vegyes aramlási sebességi paraméter
            double GL;//csak fluidum
            double GV;//csak gázfázis
            double GpG;
            double GpLV;//a kondenzátum hatásával csökkentett gáztömegáramra vonatkozó mennyiség
            double Gg0;/// [kg/m2 s] a 0 ° C ra szárított levegő tömegárama
            double ll;
        }
    }
}
