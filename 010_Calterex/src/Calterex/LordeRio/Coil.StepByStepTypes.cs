using System.Windows.Forms;
using System.Data.SqlClient;

namespace Calterex.LordeRio
{
	public partial class Coil : Coil_Interface
	{
        public partial class PointInformation
        {
            public double tgx { get; set; } //return gas temperature (C)
            public double trx { get; set; } //refrigerant temperature  (C)
            public double Mkond { get; set; } //frac = mass condensed / mass incoming
            public double dtx { get; set; } //local temperature difference
            public double tr { get; set; } //refrigerant dew point temperature
            public double trx_humidityS { get; set; } //humidity ratio of air at the wall surface (h=uA), tkond (kg water/kg dry air)
            public double twx_abs { get; set; } //humidity ratio of gas stream (kg water/kg dry air)
            public double xv { get; set; } //local temperature difference
            public double tax { get; set; } //wet bulb temperature
            public double mcondensation { get; set; } // acumulated humidity condensed
            public double rhodry { get; set; } //of outdoor air, enthalpy of moist air (J/kgK)
            public double Hdry { get; set; } //of humid air, enthalpy of dry air flow (J/kgK)
            public double Cp { get; set; } //J/(kg*K)
            public double Pr { get; set; } //Natural Number
            public double we { get; set; } //of humid air, enthalpy of ????? (J/kgK)
            //(Wet bulb temperature including latent heat of vaporization)                  
            public double kge { get; set; } //of humid air, kJ/(mï¿½Kh)
            //heat transfer parameter between outdoor air and kondenswasser--para=hV DP
            //gekond => kge => kgeCond 
            public double hfg { get; set; } //latent heat of vaporization for the refrigerant?
            public double enthalpyOfFreezing { get; set; } //enthalphyOfFreezing
            public double CpMix { get; set; } //J/(kg*K)
            public double kMix { get; set; } //Thermal Conductivity of the mix
            public double muMix { get; set; } //viscosity of the mix
            public double rhoMix { get; set; } //density of the mix
            public double PrMix { get; set; } //Natural Number
            public double AO55 { get; set; }
            public double TfluidCorrected { get; set; } // fluid temperature with deltaTemperature model
            public double Twinner { get; set; } // temperature of the internal side of the finned tube
            public double vaporQuality { get; set; } // vapor quality
            public StepByStepAir air = new StepByStepAir();
            public StepByStepAir airWaterVapor = new StepByStepAir();
            public StepByStepFluid fluid = new StepByStepFluid();

            /// <summary>
            /// Returns a copy whose air, airWaterVapor and fluid are separate objects, so changing
            /// a copied point's states leaves the source point unchanged. The scalar properties are
            /// carried over by the memberwise clone.
            /// </summary>
            public PointInformation Copy()
            {
                // This instance is replaced straight away by the clone on the next line. Only the
                // clone is returned.
                PointInformation point = new PointInformation();
                point = (PointInformation)this.MemberwiseClone();
                // MemberwiseClone copies only the references to the nested state objects. Without
                // these three calls the copy and the source would share one air, one airWaterVapor
                // and one fluid object.
                point.air = this.air.Copy();
                point.airWaterVapor = this.airWaterVapor.Copy();
                // The Copy method of StepByStepFluid is not in this part of the class. Whether it
                // copies deeply cannot be told from the code here.
                point.fluid = this.fluid.Copy();
                return point;
            }
        }

        /// <summary>
        /// Holds the results for one interval between two neighbouring points: the heat split,
        /// condensate and frost, transfer coefficients and the fluid-side and air-side pressure
        /// drops.
        /// </summary>
        public class IntervalInformation
        {
            public double qlatent { get; set; } //latent heat
            public double qsensible { get; set; } //sensible heat
            public double qtotal { get; set; } //total heat
            public double dh { get; set; } //ponderation of partial heats
            public double U { get; set; } //total heat transfer coefficient
            public double mcondensation { get; set; } //condensed humidity on the surface
            public double mFrost { get; set; } //condensed humidity on the surface
            public double dtmx { get; set; } //local average temperature profile
            public double area { get; set; } //transference area of a given interval
            public double alfaAir { get; set; } //local convection heat transfer coeffcient air
            public double alfaFluid { get; set; } //local convection heat transfer coefficient Fluid
            public double kge { get; set; } //heat transfer parameter between outdoor air and kondenswasser--para=hV DP
            public bool condensation { get; set; } // Are there condensation Phenonmena
            public bool frost { get; set; } // Are there frost Phenonmena
            public double dPTube { get; set; } //refrigerant pressure drop
            public double dPBend { get; set; } //refrigerant pressure drop due to bends
            public double hAir { get; set; }
            public double hFluid { get; set; }
            public double dPAirTube { get; set; }
            public double dPAirFin { get; set; }
            public double dPair { get; set; }
            public double hFluidRefToArea { get; set; }
            public double hAirTotal { get; set; }
            public double Cp { get; set; }
            public double qFrost { get; set; }
            public double dPAirDry { get; set; }
            public double hAir1 { get; set; }
            public double hAir2 { get; set; }
            public double Utubeair { get; set; }
            public StepByStepAir air { get; set; }
            public double p { get; set; }
            public double q { get; set; }
            public double r { get; set; }
            public double s { get; set; }
            public double dtm { get; set; }
            public double dPTubeZeller { get; set; } //refrigerant pressure drop according to Zeller


            /// <summary>
            /// Unlike PointInformation, air may be null here. The nested air state is copied only
            /// when it is set, so a copy of an interval with no air state keeps air as null.
            /// </summary>
            public IntervalInformation Copy()
            {
                IntervalInformation interval = new IntervalInformation();
                interval = (IntervalInformation)this.MemberwiseClone();
                if (this.air != null)
                {
                    // This object is overwritten by the Copy result on the next line.
                    interval.air = new StepByStepAir();
                    interval.air = this.air.Copy();
                }

                return interval;
            }
        }

        /// <summary>
        /// Holds summed or zone-level values. The pairs named X and XArea (hAir and hAirArea, U and
        /// UArea, and so on) are kept side by side, so both the plain and the area-related value
        /// can be read from each zone.
        /// </summary>
        public class TotalInformation
        {
            public double q { get; set; } //total heat
            public double qlatent { get; set; } //latent heat
            public double qsensible { get; set; } //sensible heat
            public double condensingFlow { get; set; } //condensate flow rate
            public double hAir { get; set; }
            public double hAirArea { get; set; }
            public double hFluid { get; set; }
            public double hFluidArea { get; set; }
            public double LMTD { get; set; }
            public double LMTDArea { get; set; }
            public double U { get; set; } //total heat transfer coefficient
            public double UArea { get; set; } //total heat transfer coefficient  
            public double requiredSurface { get; set; }
            public double kgeTotal { get; set; }
            public double kgeTotalArea { get; set; }
            public double dPAirTubeArea { get; set; }
            public double dPAirFinArea { get; set; }
            public double dPAirArea { get; set; }
            public double dPTubeArea { get; set; }
            public double dPAirDryArea { get; set; }
            public double dPAirDry { get; set; }
            public double qFrost { get; set; }
            public double mFrost { get; set; }
            public double dPFluid { get; set; }
            public double ksimax { get; set; }
            public double dtm { get; set; }

            /// <summary>
            /// This is a shallow clone, which is enough for the base type because all its members
            /// are doubles. The derived TotalInformationEvaporator and TotalInformationCondenser
            /// inherit this method. Their clones therefore share the TP, SH and SC objects with the
            /// source.
            /// </summary>
            public TotalInformation Copy()
            {
                return (TotalInformation)this.MemberwiseClone();
            }
        }

        /// <summary>
        /// The arrays are filled by the step-by-step evaporator calculation. They are null until
        /// assigned, and this class does not tie the point count to the interval count.
        /// </summary>
        public class StepByStepEvapOutput
        {
            public PointInformation[] point;
            public IntervalInformation[] interval;
            public TotalInformationEvaporator totalInfoEvap;
        }

        public class StepByStepCondOutput
        {
            public PointInformation[] point;
            public IntervalInformation[] interval;
            public TotalInformationCondenser totalInfoCond;
        }

        /// <summary>
        /// Totals for the evaporator as a whole (the inherited members), plus separate totals for
        /// the two-phase (TP) zone and the superheated (SH) zone.
        /// </summary>
        public class TotalInformationEvaporator : TotalInformation
        {
            public TotalInformation TP = new TotalInformation();
            public TotalInformation SH = new TotalInformation();
        }

        /// <summary>
        /// Totals for the condenser as a whole, plus separate totals for the two-phase (TP),
        /// superheated (SH) and subcooled (SC) zones.
        /// </summary>
        public class TotalInformationCondenser : TotalInformation
        {
            public TotalInformation TP = new TotalInformation();
            public TotalInformation SH = new TotalInformation();
            public TotalInformation SC = new TotalInformation();
        }

        /// <summary>
        /// Air state at a point or over an interval. T is held in degrees Celsius, and T_K is a
        /// Kelvin view of that same field.
        /// </summary>
        public class StepByStepAir
        {
            public double dP { get; set; }
            public double Cp { get; set; }
            public double Re { get; set; }
            public double H { get; set; }
            public double k { get; set; }
            public double phi { get; set; }
            public double Pw { get; set; }
            public double Pr { get; set; }
            public double rho { get; set; }
            public double T { get; set; }
            /// <summary>
            /// T_K has no storage of its own. Reading it converts T, and writing it sets T. For
            /// example, setting 293.15 gives T = 20.
            /// </summary>
            public double T_K
            {
                get { return ConvertUnits.CelsiusToKelvin(this.T); }
                set { this.T = ConvertUnits.KelvinToCelsius(value); }
            }
            public double mu { get; set; }
            public double w { get; set; }
            public double v { get; set; }
            public double vf { get; set; }
            public double Nu { get; set; }
            public double CpVapor { get; set; }
            public double velocity { get; set; }

            /// <summary>
            /// Every member is a double, so the memberwise clone gives a fully independent copy.
            /// </summary>
            internal StepByStepAir Copy()
            {
                return (StepByStepAir)this.MemberwiseClone();
            }
        }

        public partial class StepByStepFluid
        {
            public double dPTube { get; set; }
            public double Cp { get; set; }
            public double k { get; set; }
            public double Pr { get; set; }
            public double rho { get; set; }
            public double T { get; set; }
            /// <summary>
            /// T_K works the same way as in StepByStepAir: it reads and writes the Celsius value in
            /// T, so only T needs to be kept up to date.
            /// </summary>
            public double T_K
            {
                get { return ConvertUnits.CelsiusToKelvin(this.T); }
                set { this.T = ConvertUnits.KelvinToCelsius(value); }
            }
        }
	}
}
