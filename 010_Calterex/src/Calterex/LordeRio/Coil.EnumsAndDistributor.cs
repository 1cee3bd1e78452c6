/*
 * Declares, inside the partial Coil class, the coil option enums, plain data holders for
 * step-by-step outputs and internal estimation state, and a nested distributor selector.
 * GetDistributorProperties first checks the refrigerant through ConvertRefpropFluid. It then walks
 * the static nozzle and tube size tables with SizeValue and fills loadings and pressure drops on a
 * Result. Finally it composes the reply text and hands that same Result to
 * GetProductNameNozzleNumberAndTubeDiameter, which parses the text back into product code, tube
 * diameter and orifice number. An unsupported refrigerant, or reply text with too few dashes, is
 * reported through Error and ErrorDescription on the Result rather than by throwing.
 */
using System;


namespace Calterex.LordeRio
{
	///<summary>
	///The inteface for the COM assembly. Conatins all COM exported methods
	///</summary>
	public partial class Coil : LordeRio.Coil_Interface
	{
		/// <summary>
		/// Values start at 1, so default(TubeType) is 0 and matches no member; the same holds for
		/// every enum in this file except FlowType.
		/// </summary>
		public enum TubeType
		{
			Smooth = 1,
			Grooved = 2
		}
		public enum GeometrySize
		{
			M25x12 = 1,
			M25x19 = 2,
			M25x22 = 3,
			M25x25 = 4,
			M35x35 = 5,
			M40x35 = 6,
			M50x50 = 7,
			F25x22 = 8,
			F32x28 = 9,
			F38x33 = 10,
			F38x66 = 11,
			M50x25 = 12,
			M50x43 = 13,
			V38x11 = 14,
			V21x18 = 15,
			V19x16 = 16
		}
		public enum TubeDiameter
		{
			/// <summary>
			/// The leading underscore is needed because a C# identifier cannot start with a digit.
			/// </summary>
			_5x16inch = 1,
			_3x8inch = 2,
			_1x2inch = 3,
			_5x8inch = 4,
			_12mm = 5,
			_15mm = 6,
			_20mm = 7,
			_5mm = 8,
			_6mm = 9,
			_6x35mm = 10,
			_6x5mm = 11,
			_7mm = 12,
			_8mm = 13,
			_10mm = 14
		}
		public enum FinType
		{
			Corrugated = 1,
			Flat = 2,
			Louvred = 3,
			TES = 4
		}
		/// <summary>
		/// Values are explicit and not in declaration order: 10 has no member, and K65 = 11 is
		/// listed after 13. Conversions from stored numbers must therefore use these values, not
		/// positions.
		/// </summary>
		public enum Material
		{
			Aluminium = 1,
			Copper = 2,
			Epoxy_Coated_Al = 3,
			Hydrophilic_Coated_Al = 4,
			Steel = 5,
			Stainless_Steel_304 = 6,
			Galvanized_Steel = 7,
			Stainless_Steel_316 = 8,
			Aluzinc = 9,
			AlMg3_5754 = 12,
			AlMg2_5 = 13,
			K65 = 11
		}
		/// <summary>
		/// Unknown = 0 is the enum's default value, so a FlowType field that was never assigned
		/// reads as Unknown.
		/// </summary>
		public enum FlowType
		{
			Unknown = 0,
			Laminar = 1,
			Transition = 2,
			Turbulant = 3
		}
		#region StepByStepOutputs

		public partial class StepByStepFluid
		{
			/// <summary>
			/// These backing fields map in order to mu, H, P, SurfaceTension, vf, Re and Nu; each
			/// property is a plain get/set with no range checks.
			/// </summary>
			private double wi, wj, wk, wl, wm, wn, wo;
			public double mu {
				get { return wi; }
				set { wi = value; }
			}
			public double H {
				get { return wj; }
				set { wj = value; }
			}
			public double P {
				get { return wk; }
				set { wk = value; }
			}
			public double SurfaceTension {
				get { return wl; }
				set { wl = value; }
			}
			public double vf {
				get { return wm; }
				set { wm = value; }
			}
			public double Re {
				get { return wn; }
				set { wn = value; }
			}
			public double Nu {
				get { return wo; }
				set { wo = value; }
			}
			/// <summary>
			/// MemberwiseClone makes a shallow copy; the double fields declared here are copied by
			/// value, so changing the copy leaves the original unchanged.
			/// </summary>
			internal StepByStepFluid Copy()
			{
				return (StepByStepFluid)this.MemberwiseClone();
			}
		}
		///<summary>
		///Output of step by step calculation procedure for Colers
		///</summary>
		public class StepByStepCoolerOutput
		{
			/// <summary>
			/// The arrays and totals are public fields with no sizing rule in this class, so
			/// whoever builds the output fills them directly.
			/// </summary>
			public PointInformation[] point;
			public IntervalInformation[] interval;
			public LordeRio.Coil.TotalInformation totalInfo;
		}

		///<summary>
		///Output of step by step calculation procedure for Heaters
		///</summary>
		public class StepByStepHeaterOutput
		{
			public PointInformation[] point;
			public IntervalInformation[] interval;
			public LordeRio.Coil.TotalInformation totalInfo;
		}

		///<summary>
		///Output of step by step calculation procedure for Condensers
		///</summary>
		public class StepByStepCondenserOutput
		{
			public PointInformation[] point;
			public IntervalInformation[] interval;
			/// <summary>
			/// Differs from the cooler and heater outputs only in carrying a
			/// TotalInformationCondenser in totalInfoCond instead of a TotalInformation.
			/// </summary>
			public LordeRio.Coil.TotalInformationCondenser totalInfoCond;
		}
		#endregion

		#region UsefullStructures
		/// <summary>
		/// Plain public fields with no constructor, so every value is 0 until assigned.
		/// </summary>
		private class EstimationInformationWithFlow
		{
			public double TfluidOutlet;
			public double TfluidInlet;
			public double massFlow;
			public double Tmax;
			public double Tmin;
			public double mf;
		}

		/// <summary>
		/// Each property only passes through to its s_ field, so the class behaves like a set of
		/// public doubles that all start at 0; the empty constructor adds nothing to that.
		/// </summary>
		private class EstimationInformation
		{
			private double s_T;
			private double s_surfaceReserve;
			private double s_Tmax;
			private double s_Tmin;
			private double s_kge;
			private double s_TemperatureLoss;
			private double s_massFlow;
			private double s_hfluid;
			private double s_epsilon;
			private double s_eps_atMinPozitiveSR;
			private double s_eps_atMaxNegaticeSR;
			private double s_MinPozitiveSR;
			private double s_MaxNegaticeSR;

			public EstimationInformation()
			{
			}
			public double T {
				get { return s_T; }
				set { s_T = value; }
			}
			public double surfaceReserve {
				get { return s_surfaceReserve; }
				set { s_surfaceReserve = value; }
			}
			public double Tmax {
				get { return s_Tmax; }
				set { s_Tmax = value; }
			}
			public double Tmin {
				get { return s_Tmin; }
				set { s_Tmin = value; }
			}
			public double kge {
				get { return s_kge; }
				set { s_kge = value; }
			}
			public double TemperatureLoss {
				get { return s_TemperatureLoss; }
				set { s_TemperatureLoss = value; }
			}
			public double massFlow {
				get { return s_massFlow; }
				set { s_massFlow = value; }
			}
			public double hfluid {
				get { return s_hfluid; }
				set { s_hfluid = value; }
			}
			public double epsilon {
				get { return s_epsilon; }
				set { s_epsilon = value; }
			}
			public double eps_atMinPozitiveSR {
				get { return s_eps_atMinPozitiveSR; }
				set { s_eps_atMinPozitiveSR = value; }
			}
			public double eps_atMaxNegaticeSR {
				get { return s_eps_atMaxNegaticeSR; }
				set { s_eps_atMaxNegaticeSR = value; }
			}
			public double MinPozitiveSR {
				get { return s_MinPozitiveSR; }
				set { s_MinPozitiveSR = value; }
			}
			public double MaxNegaticeSR {
				get { return s_MaxNegaticeSR; }
				set { s_MaxNegaticeSR = value; }
			}
		}

		public class StepByStepRefrigerant
		{
			private double s_dPTube;
			private double s_Cp;
			private double s_k;
			private double s_Pr;
			private double s_rho;
			private double s_T;
			private double s_mu;
			private double s_H;
			private double s_P;
			private double s_SurfaceTension;
			private double s_vf;
			private double s_Re;
			private double s_Nu;
			public double dPTube {
				get { return s_dPTube; }
				set { s_dPTube = value; }
			}
			public double Cp {
				get { return s_Cp; }
				set { s_Cp = value; }
			}
			public double k {
				get { return s_k; }
				set { s_k = value; }
			}
			public double Pr {
				get { return s_Pr; }
				set { s_Pr = value; }
			}
			public double rho {
				get { return s_rho; }
				set { s_rho = value; }
			}
		    public double T
		    {
		        get { return s_T; }
		        set { s_T = value; }
		    }

		    /// <summary>
		    /// T_K has no storage of its own: reading converts T with ConvertUnits.CelsiusToKelvin,
		    /// and writing converts the value back and stores it in T.
		    /// </summary>
		    public double T_K
		    {
		        get { return ConvertUnits.CelsiusToKelvin(T); }
		        set { T = ConvertUnits.KelvinToCelsius(value); }
		    }

		    public double mu {
				get { return s_mu; }
				set { s_mu = value; }
			}
			public double H {
				get { return s_H; }
				set { s_H = value; }
			}
			public double P {
				get { return s_P; }
				set { s_P = value; }
			}
			public double SurfaceTension {
				get { return s_SurfaceTension; }
				set { s_SurfaceTension = value; }
			}
			public double vf {
				get { return s_vf; }
				set { s_vf = value; }
			}
			public double Re {
				get { return s_Re; }
				set { s_Re = value; }
			}
			public double Nu {
				get { return s_Nu; }
				set { s_Nu = value; }
			}
			/// <summary>
			/// All thirteen fields are doubles, so this shallow copy is fully independent of the
			/// original.
			/// </summary>
			internal StepByStepRefrigerant Copy()
			{
				return (StepByStepRefrigerant)this.MemberwiseClone();
			}
		}

		/// <summary>
		/// Bundles point and interval arrays and totals with the air, fluid and coil objects and a
		/// minimum surface reserve; the properties are plain get/set.
		/// </summary>
		private class PreviousDataHeaterCooler
		{
			public PointInformation[] point;
			public IntervalInformation[] interval;
			public TotalInformation totalInfo;
			private double s_minSurfaceReserve;
			private defs.Air s_air;
			private defs.Fluid s_fluid;
			private defs.Coil s_coil;
			public double minSurfaceReserve {
				get { return s_minSurfaceReserve; }
				set { s_minSurfaceReserve = value; }
			}
			public defs.Air air {
				get { return s_air; }
				set { s_air = value; }
			}
			public defs.Fluid fluid {
				get { return s_fluid; }
				set { s_fluid = value; }
			}
			public defs.Coil coil {
				get { return s_coil; }
				set { s_coil = value; }
			}

		}

		private class PreviousDataCondenser
		{
			/// <summary>
			/// Point and interval arrays come in three pairs, one per suffix SH, 2P and SC, instead
			/// of the single pair in the heater and cooler holder.
			/// </summary>
			public PointInformation[] pointSH;
			public PointInformation[] point2P;
			public PointInformation[] pointSC;
			public IntervalInformation[] intervalSH;
			public IntervalInformation[] interval2P;
			public IntervalInformation[] intervalSC;
			public TotalInformationCondenser totalInfo;
			private double s_minSurfaceReserve;
			private defs.Air s_air;
			private defs.Fluid s_fluid;
			private defs.Coil s_coil;
			public double minSurfaceReserve {
				get { return s_minSurfaceReserve; }
				set { s_minSurfaceReserve = value; }
			}
			public defs.Air air {
				get { return s_air; }
				set { s_air = value; }
			}
			public defs.Fluid fluid {
				get { return s_fluid; }
				set { s_fluid = value; }
			}
			public defs.Coil coil {
				get { return s_coil; }
				set { s_coil = value; }
			}

		}

		private class PreviousDataEvaporator
		{
			/// <summary>
			/// Holds two pairs of point and interval arrays, suffixes SH and 2P, next to the
			/// evaporator totals.
			/// </summary>
			public PointInformation[] pointSH;
			public PointInformation[] point2P;
			public IntervalInformation[] intervalSH;
			public IntervalInformation[] interval2P;
			public TotalInformationEvaporator totalInfo;
			private double s_minSurfaceReserve;
			private defs.Air s_air;
			private defs.Fluid s_fluid;
			private defs.Coil s_coil;
			public double minSurfaceReserve {
				get { return s_minSurfaceReserve; }
				set { s_minSurfaceReserve = value; }
			}
			public defs.Air air {
				get { return s_air; }
				set { s_air = value; }
			}
			public defs.Fluid fluid {
				get { return s_fluid; }
				set { s_fluid = value; }
			}
			public defs.Coil coil {
				get { return s_coil; }
				set { s_coil = value; }
			}
		}

		/// <summary>
		/// Flags and bounds as public fields: the bools start false and the doubles 0 until set.
		/// </summary>
		private class TemperatureControl
		{
			public bool AirOutTempNearTheoMax;
			public bool AirOutTempNearTheoMin;
			public bool PositiveSR;
			public bool NegativeSR;
			public bool CheckForTheoMaxMin;
			public bool FldOutletTempOutsideLimits;
			public bool EpsilonNearTheoMax;
			public double MaxT_Theoretical;
			public double MinT_Theoretical;
			public double eps_max;
			public double eps_min;
		}
		#endregion

		#region Sporlan
		internal class Sporlan
		{
			/// <summary>
			/// Incremented once per GetDistributorProperties call, including calls that end in the
			/// unsupported-refrigerant error.
			/// </summary>
			private int Count = 0;

			/// <summary>
			/// Reads result.SporlanMessage as
			/// D&lt;inlet&gt;-&lt;circuits&gt;-&lt;tube&gt;-&lt;nozzle&gt; and writes ProductCode,
			/// TubeDiameter and NozzleOrificeMumber back onto the same Result instead of returning
			/// a value.
			/// </summary>
			private void GetProductNameNozzleNumberAndTubeDiameter(Result result)
			{
				string message = result.SporlanMessage;
				// An optional "Error: " prefix is removed so the dash search starts on the
				// selection itself.
				if (message.IndexOf("Error: ") != -1)
					message = message.Replace("Error: ", "");

				int lastDash = -1;
				int previousDash = -1;
				// previousDash is updated only on the first two passes, so it ends on the second
				// dash while lastDash ends on the third. For "D1-8-3/8-10" the dashes sit at 2, 4
				// and 8, giving previousDash 4 and lastDash 8.
				for (int i = 0; i < 3; i++)
				{
					if (i <= 1)
						previousDash = message.IndexOf("-", lastDash + 1);
					lastDash = message.IndexOf("-", lastDash + 1);
					if (lastDash == -1)
						break;
				}

				// Fewer than three dashes means the text holds no selection, so the cleaned text
				// becomes the error description and nothing else is parsed.
				if (lastDash == -1)
				{
					result.ErrorDescription = message;
					result.Error = true;
					return;
				}

				// Anything after the first space that follows the third dash is cut off, leaving
				// only the selection code.
				int space = message.IndexOf(" ", lastDash);
				if (space != -1)
					message = message.Substring(0, space);
				// The code is kept as ProductCode only when it lacks "<no selection>", but the
				// tube and nozzle are parsed either way.
				if (message.IndexOf("<no selection>") == -1)
					result.ProductCode = message;

				// In the example the tube text is "3/8", giving 0.375 inch; any size missing from
				// the cases leaves 0.
				string tubeText = message.Substring(previousDash + 1, lastDash - previousDash - 1);
				double tubeDiameter = 0.0;
				switch (tubeText)
				{
					case "3/16":
						tubeDiameter = 0.1875;
						break;
					case "5/16":
						tubeDiameter = 0.3125;
						break;
					case "1/4":
						tubeDiameter = 0.25;
						break;
					case "3/8":
						tubeDiameter = 0.375;
						break;
				}

				// The nozzle is everything after the third dash, so a mixed number such as "1-1/2"
				// keeps its inner dash and matches its own case, while whole numbers such as "10"
				// go to the default branch.
				string nozzleText = message.Substring(lastDash + 1);
				double nozzle = 0.0;
				switch (nozzleText)
				{
					case "1/9":
						nozzle = 1.0 / 9.0;
						break;
					case "1/6":
						nozzle = 1.0 / 6.0;
						break;
					case "1/4":
						nozzle = 0.25;
						break;
					case "1/3":
						nozzle = 1.0 / 3.0;
						break;
					case "1/2":
						nozzle = 0.5;
						break;
					case "3/4":
						nozzle = 0.75;
						break;
					case "1-1/2":
						nozzle = 1.5;
						break;
					case "2-1/2":
						nozzle = 2.5;
						break;
					default:
						try
						{
							// This parse uses the current culture, unlike SizeValue; for whole
							// numbers like "10" the culture makes no difference.
							nozzle = Convert.ToDouble(nozzleText);
						}
						catch
						{
							// an unknown orifice number stays 0
						}
						break;
				}

				result.TubeDiameter = tubeDiameter;
				result.NozzleOrificeMumber = nozzle;
			}

			// Standard nozzle orifice numbers and distributor tube sizes, smallest first, as the
			// reply text names them.
			private static readonly string[] NozzleSizes = { "1/9", "1/6", "1/4", "1/3", "1/2", "3/4", "1", "1-1/2", "2", "2-1/2", "3", "4", "5", "6", "8", "10", "12", "15", "17", "20", "25", "30", "35", "40" };
			/// <summary>
			/// Feeder ratings from 0.5 * (d / 0.25)^2 tons: 3/16 gives 0.28125, 1/4 gives 0.5, 5/16
			/// gives 0.78125 and 3/8 gives 1.125.
			/// </summary>
			private static readonly string[] TubeSizes = { "3/16", "1/4", "5/16", "3/8" };

			/// <summary>
			/// Selects an evaporator distributor for the coil: the nozzle for the whole duty and the
			/// feeder tube for one circuit's duty, and their pressure drops (Pa). A nozzle number is
			/// its capacity in tons (3.517 kW) at a 33.4 K lift from liquid to evaporating
			/// temperature; through an orifice the flow grows with the root of the pressure
			/// difference, so the rating is scaled with the root of the actual lift. A feeder tube
			/// carries 0.5 ton per 1/4" bore area. The smallest size at or under 100 % loading is
			/// taken (the largest when none is), and each part's drop grows with its loading
			/// squared: 150 kPa for the nozzle, 35 kPa per metre of coil height for the tubes. The
			/// selection is written as the reply text "D&lt;inlet&gt;-&lt;circuits&gt;-&lt;tube&gt;-&lt;nozzle&gt;" and
			/// read back by GetProductNameNozzleNumberAndTubeDiameter.
			/// </summary>
			internal Result GetDistributorProperties(RefpropInterpolation.Fluid fluid, defs.Coil coil, double evaporationTemperature_K,
				double liquidTemperature_K, double circuitCount, double capacity, double height, string inletSize)
			{
				Count++;
				Result result = new Result();
				// An empty code from ConvertRefpropFluid marks a refrigerant the selector does not
				// handle; the Result then carries only the error, and its other fields keep their
				// defaults.
				if (ConvertRefpropFluid(fluid) == "")
				{
					result.Error = true;
					result.ErrorDescription = "The refrigerant " + fluid + " is not supported by the distributor selection";
					return result;
				}
				// The circuit count is truncated and held to at least 1: 7.9 becomes 7, and 0 or a
				// negative count becomes 1, which keeps the per-circuit division finite.
				int circuits = Math.Max(1, (int)Math.Floor(circuitCount));
				double lift = liquidTemperature_K - evaporationTemperature_K;
				// Example: 35170 W at a 33.4 K lift is 10 tons, but at an 8.35 K lift the root is
				// 0.5 and the nozzle must be rated 20 tons. A lift under 1 K is clamped to 1 so
				// the root never reaches zero or a negative value.
				double nozzleTons = capacity / 3517.0 / Math.Sqrt(Math.Max(lift, 1.0) / 33.4);
				double circuitTons = capacity / 3517.0 / circuits;

				// The search stops at the first size not below the demand, or at the last index.
				// With 10 tons it stops at "10" because 10 > 10 is false, giving a loading of
				// exactly 1.
				int nozzle = 0;
				while (nozzle < NozzleSizes.Length - 1 && nozzleTons > SizeValue(NozzleSizes[nozzle])) nozzle++;
				// Same search for the feeder tube: 10 tons over 8 circuits is 1.25 tons each,
				// above even 3/8 (1.125), so the last size is kept and TubeLoading is about 1.11.
				int tube = 0;
				while (tube < TubeSizes.Length - 1 && circuitTons > 0.5 * Math.Pow(SizeValue(TubeSizes[tube]) / 0.25, 2)) tube++;

				result.NozzleLoading = nozzleTons / SizeValue(NozzleSizes[nozzle]);
				result.TubeLoading = circuitTons / (0.5 * Math.Pow(SizeValue(TubeSizes[tube]) / 0.25, 2));
				// With loading 1 the nozzle drop is 150000 Pa; the 1.11 tube loading on a 2 m coil
				// gives 35000 * 2 * 1.235, about 86400 Pa.
				result.dPNozzle = 150000.0 * Math.Pow(result.NozzleLoading, 2);
				result.dPTube = 35000.0 * height * Math.Pow(result.TubeLoading, 2);
				result.dP = result.dPNozzle + result.dPTube;
				// inletSize must be whole numbers and fractions joined by dashes, as SizeValue
				// reads it; the same string goes verbatim at the start of the reply text.
				result.InletDiameter = SizeValue(inletSize);
				// With inlet "1" the example yields "D1-8-3/8-10".
				result.SporlanMessage = "D" + inletSize + "-" + circuits + "-" + TubeSizes[tube] + "-" + NozzleSizes[nozzle];
				// Parsing the text just built sets ProductCode to that text, TubeDiameter to 0.375
				// and NozzleOrificeMumber to 10.
				GetProductNameNozzleNumberAndTubeDiameter(result);
				return result;
			}

			// Reads a size in inches written as "5", "3/8" or "1-1/2".
			private static double SizeValue(string size)
			{
				double value = 0;
				// Dash-separated parts are added: "1-1/2" gives 1 + 0.5 = 1.5 and "3/8" gives
				// 0.375. InvariantCulture keeps the parse independent of the machine's decimal
				// separator.
				foreach (string part in size.Split('-'))
				{
					string[] fraction = part.Split('/');
					value += fraction.Length == 2
						? Convert.ToDouble(fraction[0], System.Globalization.CultureInfo.InvariantCulture) / Convert.ToDouble(fraction[1], System.Globalization.CultureInfo.InvariantCulture)
						: Convert.ToDouble(part, System.Globalization.CultureInfo.InvariantCulture);
				}
				return value;
			}

			/// <summary>
			/// Maps each supported refrigerant to its short number code, with R507A giving "507"
			/// without the letter; any other fluid returns "", which GetDistributorProperties
			/// treats as unsupported.
			/// </summary>
			private string ConvertRefpropFluid(RefpropInterpolation.Fluid fluid)
			{
				switch (fluid)
				{
					case RefpropInterpolation.Fluid.Ammonia:
						return "717";
					case RefpropInterpolation.Fluid.R124:
						return "124";
					case RefpropInterpolation.Fluid.R125:
						return "125";
					case RefpropInterpolation.Fluid.R134A:
						return "134a";
					case RefpropInterpolation.Fluid.R22:
						return "22";
					case RefpropInterpolation.Fluid.R23:
						return "23";
					case RefpropInterpolation.Fluid.R401A:
						return "401A";
					case RefpropInterpolation.Fluid.R402A:
						return "402A";
					case RefpropInterpolation.Fluid.R404A:
						return "404A";
					case RefpropInterpolation.Fluid.R407A:
						return "407A";
					case RefpropInterpolation.Fluid.R407C:
						return "407C";
					case RefpropInterpolation.Fluid.R408A:
						return "408A";
					case RefpropInterpolation.Fluid.R409A:
						return "409A";
					case RefpropInterpolation.Fluid.R410A:
						return "410A";
					case RefpropInterpolation.Fluid.R502:
						return "502";
					case RefpropInterpolation.Fluid.R507A:
						return "507";
					default:
						return "";
				}
			}

			/// <summary>
			/// Class for storing Sporlan calculation results
			/// </summary>
			public class Result
			{
				/// <summary>
				/// As filled by GetDistributorProperties, the pressure drops are in Pa and the
				/// diameters in inches.
				/// </summary>
				private double slc_dP;
				private double slc_dPNozzle;
				private double slc_dPTube;
				private double slc_InletDiameter;
				private double slc_NozzleOrificeMumber;
				private double slc_NozzleLoading;
				private double slc_TubeLoading;
				private string slc_SporlanMessage;
				private string slc_ProductCode;
				private double slc_TubeDiameter;
				private string slc_ErrorDescription;
				private bool slc_Error;

				public double dP {
					get { return slc_dP; }
					set { slc_dP = value; }
				}
				public double dPNozzle {
					get { return slc_dPNozzle; }
					set { slc_dPNozzle = value; }
				}
				public double dPTube {
					get { return slc_dPTube; }
					set { slc_dPTube = value; }
				}
				public double InletDiameter {
					get { return slc_InletDiameter; }
					set { slc_InletDiameter = value; }
				}
				public double NozzleOrificeMumber {
					get { return slc_NozzleOrificeMumber; }
					set { slc_NozzleOrificeMumber = value; }
				}
				public double NozzleLoading {
					get { return slc_NozzleLoading; }
					set { slc_NozzleLoading = value; }
				}
				public double TubeLoading {
					get { return slc_TubeLoading; }
					set { slc_TubeLoading = value; }
				}
				public string SporlanMessage {
					get { return slc_SporlanMessage; }
					set { slc_SporlanMessage = value; }
				}
				public string ProductCode {
					get { return slc_ProductCode; }
					set { slc_ProductCode = value; }
				}
				public double TubeDiameter {
					get { return slc_TubeDiameter; }
					set { slc_TubeDiameter = value; }
				}
				public string ErrorDescription {
					get { return slc_ErrorDescription; }
					set { slc_ErrorDescription = value; }
				}
				public bool Error {
					get { return slc_Error; }
					set { slc_Error = value; }
				}
				/// <summary>
				/// MemberwiseClone copies the doubles and the bool by value and shares the string
				/// references; because strings are immutable, the copy can be edited without
				/// touching the original.
				/// </summary>
				internal Result Copy()
				{
					return (Result)this.MemberwiseClone();
				}
			}
		}
		#endregion

		/// <summary>
		/// The member names match the GeometrySize members F25x22, F32x28 and M40x35, but the
		/// values differ (1 to 3 here against 8, 9 and 6), so a numeric cast between the two enums
		/// does not carry the meaning across.
		/// </summary>
		internal enum TRandETableType
		{
			TableF2522 = 1,
			TableF3228 = 2,
			TableM4035 = 3
		}
	}
}
