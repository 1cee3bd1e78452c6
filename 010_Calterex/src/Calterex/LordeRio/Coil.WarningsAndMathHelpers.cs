/*
 * Builds the list of design warnings for a coil result, and holds the math helpers and refrigerant
 * property loading used by the Coil class. GetWarningMessages runs a fixed series of checks on
 * tube, manifold and air velocity, pass count, fin thickness and distance, fan range, distributor
 * circuits, tube diameter and surface reserve. Each warning that fires goes through
 * AccumulateWarningMessages into two pipe-separated strings that stay in step. EvaporatorRefprop
 * fills a fluid's property blocks from RefpropObject and keeps the last result in
 * RefPropCacheEvaporator, so a repeat call with the same fluid and temperatures skips the property
 * lookups.
 */
using System;
using System.Windows.Forms;

namespace Calterex.LordeRio
{
    public partial class Coil : Coil_Interface
    {
		#region Warnings
		/// <summary>
		/// Both ref strings are cleared first and then grow in the order the checks run, so warning
		/// numbers appear in check order, not sorted. A LanguageID of 0 is replaced by the default
		/// language before any message is fetched.
		/// </summary>
		private void GetWarningMessages(int LanguageID, defs.Air air, defs.Fluid fluid, defs.Coil coil, defs.Fan fan, ref string WarningNumbers, ref string WarningDescription)
		{		
			LanguageID = LanguageID == 0 ? Language.GetDefaultLanguageID() : LanguageID;
			WarningNumbers = "";
			WarningDescription = "";

			#region Liquid velocity wsrning

			// Tube velocity checks apply only to Heater and Cooler coils; other coil types get no
			// warning 1 or 2.
			if(coil.type == defs.CoilType.Heater || coil.type == defs.CoilType.Cooler)
			{
				//Mensagem de velocidade baixa
				if(coil.tubeFluidVelocityLiquid < 0.3)
				{
					AccumulateWarningMessages(1, Language.GetMessage(Language.Message.WarningTubeLowerVelocity, LanguageID), ref WarningNumbers, ref WarningDescription);
				}
			}

			// The upper limit depends on the fluid: fluid ID 0 is allowed up to 2.0, any other ID
			// up to 1.8, both strict comparisons.
			if(coil.type == defs.CoilType.Heater || coil.type == defs.CoilType.Cooler)
			{
				//Mensagem de velocidade elevada
				if((fluid.ID != 0 && (coil.tubeFluidVelocityLiquid > 1.8)) || (fluid.ID == 0 && (coil.tubeFluidVelocityLiquid > 2.0)))
				{
					AccumulateWarningMessages(2, Language.GetMessage(Language.Message.WarningTubeVelocity, LanguageID), ref WarningNumbers, ref WarningDescription);
				}
			}
			#endregion

			#region Manifold velocity wsrning

			double diameter, velocity;
			if(coil.type == defs.CoilType.Heater || coil.type == defs.CoilType.Cooler)
			{
				// The smaller of the two manifold diameters is checked, together with the speed on
				// that same side. When both diameters are equal, the inlet diameter and inlet
				// speed are used.
				diameter = coil.manifoldOutletDiameter < coil.manifoldInletDiameter ? coil.manifoldOutletDiameter : coil.manifoldInletDiameter;
				velocity = coil.manifoldOutletDiameter < coil.manifoldInletDiameter ? coil.manifoldOutletFluidSpeed : coil.manifoldInletFluidSpeed;
				// Diameter is converted from metres to millimetres so it can be compared with the
				// bands of GetManifoldMaximumVelocity.
				diameter = diameter * 1000;
				
				// The coil type is passed as its integer value, and the limit comes from material,
				// fluid and the diameter in mm.
				if (velocity > GetManifoldMaximumVelocity((int)coil.type, coil.manifoldMaterialID, fluid.ID, diameter))
				{
					AccumulateWarningMessages(3, Language.GetMessage(Language.Message.WarningManifoldVelocity, LanguageID), ref WarningNumbers, ref WarningDescription);
				}
			}
			#endregion

			#region Air velocity warning
			// True when inlet and outlet w differ by less than 1e-7. This flag selects which air
			// velocity limits apply.
			bool isTwoCircuits = Math.Abs(air.i.w - air.o.w) < 1e-7;
			// The larger of inlet and outlet air velocity is the one tested.
			double velocityAir = air.i.v > air.o.v ? air.i.v : air.o.v;

			// When the flag is set, only velocities above 5.0 warn (warning 4). Otherwise warning
			// 5 covers the open band 2.5 to 3.15 and warning 6 covers 3.15 and above, so at most
			// one of them fires, and exactly 2.5 fires neither.
			if(isTwoCircuits)
			{
				if((velocityAir) > 5.0)
				{
					AccumulateWarningMessages(4, Language.GetMessage(Language.Message.WarningAirVelocity, LanguageID), ref WarningNumbers, ref WarningDescription);
				}
			}

			//Velocidade do ar média, usar separadores de gotas
			if(!isTwoCircuits)
			{
				if((velocityAir) > 2.5 && velocityAir < 3.15)
				{
					AccumulateWarningMessages(5, Language.GetMessage(Language.Message.WarningDropletEliminator, LanguageID), ref WarningNumbers, ref WarningDescription);
				}
			}

			//Velocidade do ar elevada, Arrastamento certo
			if(!isTwoCircuits)
			{
				if((velocityAir) >= 3.15)
				{
					AccumulateWarningMessages(6, Language.GetMessage(Language.Message.WarningAirVelocityCondensation, LanguageID), ref WarningNumbers, ref WarningDescription);
				}
			}			
			#endregion

			//Passes insufficent
			int dividedRow = Convert.ToInt32(Math.Ceiling((double)coil.rowCount/2.0));
			// manifoldPosition is 0 for an even pass count and 1 for an odd one, so the minimum is
			// raised to the parity the pass count has. Example: 5 rows gives ceil(5/2)=3; with
			// position 0 (parity 1) 3 is odd so it becomes 4, with position 1 it stays 3.
			int parity = coil.manifoldPosition == 0 ? 1 : 0;	//Tal como parametrizado no maxis, se for par (manifoldPosition=0), então é verificado se há um nº ímpar de passes
			// Incrementing once is enough because the parity test only ever needs one step to
			// flip.
			if((dividedRow % 2) == parity) dividedRow++;
			// Example: 8 rows with position 0 gives ceil(8/2)=4, which is even and stays 4, so 3
			// passes warns and 4 passes does not.
			if(coil.passCount < dividedRow)
			{
				AccumulateWarningMessages(7, Language.GetMessage(Language.Message.WarningRowPasses, LanguageID), ref WarningNumbers, ref WarningDescription); 
			}

			//Fin thickness
			if(coil.geometryID < 1000)
			{
				// Fin thickness and distance checks run only for geometry IDs below 1000. The fin
				// distance is passed in mm, rounded to 5 decimals so float noise from the
				// metre-to-mm conversion does not miss a table entry.
				double finThickness = this.GetFinThickness(coil.geometryID, coil.rowCount, (Material)coil.finMaterialID, Math.Round(coil.finDistance * 1000, 5));	//Ends up in mm
				// A table value of -1 skips the check. Otherwise the coil thickness in metres
				// warns only when it is thinner than the table value by more than 1e-9. Example:
				// table 0.12 mm against coil 0.00011 m gives -0.00001, which warns.
				if( finThickness != -1 && ((coil.finThickness -(finThickness/1000))) < -1.0e-9)	//If not interpolated; then, finThickness higher or equal than table
				{
					AccumulateWarningMessages(8, Language.GetMessage(Language.Message.WarningFinThickness, LanguageID), ref WarningNumbers, ref WarningDescription);
				}
			}

			//Fin distance
			if(coil.geometryID < 1000)
			{
				GeometrySize gSize;
				TubeDiameter tDiameter;
				FinType fType;
				TubeType tType;

				// The table holds each geometry's largest fin distance in mm, like maxFD in
				// GetFinDistanceValues. Combinations not listed below leave it at -1, which skips
				// the check.
				double maxFinDistance = -1;

				// The geometry ID is split into size, tube diameter, fin type and tube type, which
				// the table below is matched against.
				GetGeometryProperties(coil.geometryID, out gSize, out tDiameter, out fType, out tType);

				// Branches are tried in order and the first match wins. F38x33 with 5/8 inch or 15
				// mm tubes therefore takes 8 from the earlier branch, and the 12 branch is reached
				// for those tubes only with F38x66.
				if((gSize == GeometrySize.M25x19) && (tDiameter == TubeDiameter._3x8inch))
				{
					maxFinDistance = 4;
				}
				else if((gSize == GeometrySize.F25x22) && (tDiameter == TubeDiameter._3x8inch))
				{
					maxFinDistance = 5.5;
				}
				else if((gSize == GeometrySize.F25x22) && (tDiameter == TubeDiameter._5x16inch))
				{
					maxFinDistance = 4.2;
				}
				else if((gSize == GeometrySize.M25x22) && (tDiameter == TubeDiameter._3x8inch))
				{
					maxFinDistance = 4.5;
				}
				else if((gSize == GeometrySize.M25x12) && (tDiameter == TubeDiameter._3x8inch))
				{
					maxFinDistance = 2.7;
				}
				else if((gSize == GeometrySize.M25x25) && (tDiameter == TubeDiameter._3x8inch))
				{
					maxFinDistance = 4;
				}
				else if((gSize == GeometrySize.F32x28) && (tDiameter == TubeDiameter._3x8inch))
				{
					maxFinDistance = 8;
				}
				else if((gSize == GeometrySize.F32x28) && ((tDiameter == TubeDiameter._1x2inch) || (tDiameter == TubeDiameter._12mm)) && fType != FinType.TES)
				{
					maxFinDistance = 6;
				}
				else if((gSize == GeometrySize.F32x28) && ((tDiameter == TubeDiameter._1x2inch) || (tDiameter == TubeDiameter._12mm)) && fType == FinType.TES)
				{
					maxFinDistance = 6;
				}
				else if(((gSize == GeometrySize.F38x33)) && ((tDiameter == TubeDiameter._5x8inch) || (tDiameter == TubeDiameter._1x2inch) || (tDiameter == TubeDiameter._12mm) || (tDiameter == TubeDiameter._15mm)))
				{
					maxFinDistance = 8;
				}
				else if(((gSize == GeometrySize.F38x33) || (gSize == GeometrySize.F38x66)) && ((tDiameter == TubeDiameter._5x8inch) || (tDiameter == TubeDiameter._15mm)))
				{
					maxFinDistance = 12;
				}
				else if((gSize == GeometrySize.M40x35) && ((tDiameter == TubeDiameter._5x8inch) || (tDiameter == TubeDiameter._15mm)))
				{
					maxFinDistance = 8;
				}
				else if((gSize == GeometrySize.M40x35) && ((tDiameter == TubeDiameter._1x2inch) || (tDiameter == TubeDiameter._12mm)))
				{
					maxFinDistance = 12;
				}

				// Both sides are in metres: the table value is given in mm and divided by 1000.
				// Warns when the coil fin distance is larger than the table value.
				if(maxFinDistance != -1 && (maxFinDistance / 1000 - coil.finDistance) < -1.0e-9)
				{
					AccumulateWarningMessages(9, Language.GetMessage(Language.Message.WarningFinDistance, LanguageID), ref WarningNumbers, ref WarningDescription);
				}
			}
			
			//Fan properties to compare
			if(fan != null)
			{
				// The inlet air volume flow is shared evenly across fan.Count fans. Example: vf
				// 4000 with 2 fans gives 2000 per fan.
				double vaf = air.i.vf / fan.Count;
				// Warns when the per-fan flow is outside Vmin to Vmax, and also when it lies
				// within 1e-6 of either bound, so only values strictly inside the range pass.
				// Example: Vmin 1000, Vmax 3000, per-fan flow 2000 gives no warning.
				if(Math.Abs(fan.Vmin - vaf) < 1e-6 || Math.Abs(fan.Vmax - vaf) < 1e-6 || fan.Vmin > vaf || fan.Vmax < vaf)
				{
					AccumulateWarningMessages(10, Language.GetMessage(Language.Message.WarningFanRange, LanguageID), ref WarningNumbers, ref WarningDescription);
				}
			}
            //  Add warning that happens when distributor has more than 33 circuits
            if (coil.type == defs.CoilType.Evaporator &&
                coil.circuitCount > 33.0)
            {
                // Only Evaporator coils are checked, and 33 circuits exactly does not warn.
                AccumulateWarningMessages(11, Language.GetMessage(Language.Message.WarningDistributorCircuits, LanguageID), ref WarningNumbers, ref WarningDescription);
            }
            // Geometries with 1/2" and 5/8" are not produced anymore
            if (coil.geometryDiameter == "1/2")
                AccumulateWarningMessages(12, Language.GetMessage(Language.Message.WarningGeometryNotProduced_XX, LanguageID).
                        Replace("%1", "1/2\"").Replace("%2", "12 mm"), ref WarningNumbers, ref WarningDescription);
            // The match is an exact string compare on geometryDiameter. Both cases share warning
            // number 12 and differ only in the text placed into the %1 and %2 markers of the
            // message.
            if (coil.geometryDiameter == "5/8")
                AccumulateWarningMessages(12, Language.GetMessage(Language.Message.WarningGeometryNotProduced_XX, LanguageID).
                        Replace("%1", "5/8\"").Replace("%2", "15 mm"), ref WarningNumbers, ref WarningDescription);
            //  Warning when the absolute surface reserve is above 1 and at most 5
            if (Math.Abs(coil.surfaceReserve) > 1 &&
                Math.Abs(coil.surfaceReserve) <= 5 &&
                air.ModeLoad == 0)
            {
                // Fires when the absolute reserve is above 1 and at most 5, and only when
                // air.ModeLoad is 0. Example: -3 warns, 1 and 6 do not.
                AccumulateWarningMessages(1, Language.GetMessage(Language.Message.WarningSurfaceReserveOutsideOf5Percent, LanguageID), ref WarningNumbers, ref WarningDescription);
            }
        }

		/// <summary>
		/// Keeps two parallel lists, numbers and texts, joined by "|". The separator is added to
		/// both only when the numbers string already holds something, so the first entry has no
		/// leading bar. Example: warnings 1 then 3 give "1|3". Both strings must start empty
		/// together, which GetWarningMessages ensures.
		/// </summary>
		private void AccumulateWarningMessages(int WarningNumber, string WarningDescription, ref string WarningNumbersString, ref string WarningDescriptionString)
		{		
			if(WarningNumbersString != "")
			{
				WarningNumbersString += "|";
				WarningDescriptionString += "|";
			}
			WarningNumbersString += WarningNumber;
			WarningDescriptionString += WarningDescription;
		}
        #endregion
        #region MathHelpers
        double pi
		{
			get
			{
				return Math.PI;
			}
		}

		double GravityConstant
		{
			get
			{
				return 9.80665;	// m/s² (gravitational acceleration) (Source: http://en.wikipedia.org/wiki/Standard_gravity)
			}
		}

		double ln(double d)
		{
			return Math.Log(d);
		}

		double exp(double d)
		{
			return Math.Exp(d);
		}

		/// <summary>
		/// Integer power by repeated squaring; a negative exponent inverts x first. Example: x=2,
		/// y=5: y odd so ret=2, y=2 and x=4; y even so y=1 and x=16; y odd so ret=32. y=0 returns
		/// 1.
		/// </summary>
		double Power(double x, int y)
		{
			if (y < 0)
			{
				x = 1 / x;
				y *= -1;
			}
			double ret = 1;
			while (y > 0)
			{
				if (y % 2 == 1)
					ret *= x;
				y >>= 1;
				x *= x;
			}
			return ret;
		}

		double Power(double x, double y)
		{
			return Math.Pow(x, y);
		}

		/// <summary>
		/// Compares the air and fluid capacity rates (mass flow times Cp). On a tie the else branch
		/// runs, so air becomes CpMin and the ratio is 1. Example: air 2×1000=2000, fluid
		/// 1×4000=4000 gives CpMin 2000 and ratio 0.5.
		/// </summary>
		void CalculateCMinimum(double MassFlowAir, double CpAir, double MassFlowFluid, double CpFluid, out double CpMin, out double CpRatio)
		{
			double CpMax;
			if (MassFlowAir * CpAir > MassFlowFluid * CpFluid)
			{
				CpMax = MassFlowAir * CpAir;
				CpMin = MassFlowFluid * CpFluid;
			}
			else
			{
				CpMax = MassFlowFluid * CpFluid;
				CpMin = MassFlowAir * CpAir;
			}

			CpRatio = CpMin / CpMax;
		}

		/// <summary>
		/// Counterflow effectiveness from NTU and capacity ratio. Within 1e-7 of cr=1 the general
		/// formula would divide 0 by 0, so the limit NTU/(NTU+1) is used. Example: NTU 1 and cr 0.5
		/// give 0.3935/0.6967, about 0.565.
		/// </summary>
		double CalculateEPS(double NTU, double cr)
		{
			if (Math.Abs(cr - 1.0) < 1.0e-7)
            {
                return NTU / (NTU + 1.0);
			}
			else
			{
				return (1.0 - Math.Exp(-NTU * (1.0 - cr))) / (1.0 - cr * Math.Exp(-NTU * (1.0 - cr)));
			}
		}

		/// <summary>
		/// Inverse of CalculateEPS, with the same cr=1 limit eps/(1-eps). Example: eps 0.565 and cr
		/// 0.5 give ln(0.4352/0.7176)=-0.5, times 1/(0.5-1)=-2, so NTU 1.0, matching the
		/// CalculateEPS example.
		/// </summary>
		double CalculateNTU(double eps, double cr)
		{
			if (Math.Abs(cr - 1.0) < 1.0e-7)
            {
                return eps / (1.0 - eps);
			}
			else
			{
				return 1.0 / (cr - 1.0) * Math.Log((eps - 1) / (eps * cr - 1));
			}
		}
        #endregion
        #region Heat exchanger calculations
		#region Overall heat transfer simplify formula

		/// <summary>
		/// Conductance is the reciprocal of the three resistances in series. Example: 0.002, 0.001
		/// and 0.001 give 1/0.004=250.
		/// </summary>
		double CalculateUA(double Ra, double Rf, double Rt)
		{
			return 1 / (Ra + Rf + Rt);
		}
		#endregion
        #endregion

        #region Refprop methods
        void EvaporatorRefprop(defs.Fluid fluid)
		{
			// Missing r, b and d blocks are created so the property writes below always have a
			// target.
			if(fluid.r == null) fluid.r = new defs.FluidRefrigerant();
			if(fluid.b == null) fluid.b = new defs.FluidInOutlet();
			if(fluid.d == null) fluid.d = new defs.FluidInOutlet();
			
			// The cache key compares the fluid ID and the four temperature inputs exactly; a
			// change in any of them recomputes every property.
			bool useCache = (fluid.ID == RefPropCacheEvaporator.ID) &&(fluid.r.Tevaporation == RefPropCacheEvaporator.r.Tevaporation) && 
				(fluid.r.Tcondensation == RefPropCacheEvaporator.r.Tcondensation) && (fluid.r.Tsubcooling == RefPropCacheEvaporator.r.Tsubcooling) && 
				(fluid.r.Tsuperheating == RefPropCacheEvaporator.r.Tsuperheating);
			if(!useCache)
			{
				RefpropInterpolation.Result rSaturationLiquid, rSaturationVapour, rLiquid, rSuperheating;
				rSaturationLiquid = RefpropObject.TemperaturePhase(fluid.ID, fluid.r.Tevaporation_K, 1);
				// Phase argument 1 at the evaporation temperature fills block b, and phase 2 fills
				// block d. b.P must be set here because the superheat branch and Pevaporation both
				// read it.
				fluid.b.rho = rSaturationLiquid.rho; fluid.b.Cp = rSaturationLiquid.Cp; fluid.b.k = rSaturationLiquid.k; fluid.b.mu = rSaturationLiquid.mu; fluid.b.Pr = rSaturationLiquid.Pr; fluid.b.H = rSaturationLiquid.H; fluid.b.P = rSaturationLiquid.P; fluid.b.SurfaceTension = rSaturationLiquid.SurfaceTension;
				rSaturationVapour = RefpropObject.TemperaturePhase(fluid.ID, fluid.r.Tevaporation_K, 2);
				fluid.d.rho = rSaturationVapour.rho; fluid.d.Cp = rSaturationVapour.Cp; fluid.d.k = rSaturationVapour.k; fluid.d.mu = rSaturationVapour.mu; fluid.d.Pr = rSaturationVapour.Pr; fluid.d.H = rSaturationVapour.H; fluid.d.P = rSaturationVapour.P; fluid.d.SurfaceTension = rSaturationVapour.SurfaceTension;

				// Inlet enthalpy comes from phase 1 at the condensation temperature minus the
				// subcooling.
				double Tliq = fluid.r.Tcondensation_K - fluid.r.Tsubcooling;
				rLiquid = RefpropObject.TemperaturePhase(fluid.ID, Tliq, 1);
				fluid.i.H = rLiquid.H;

				// With zero superheat, the outlet block copies block d. Otherwise the phase-2
				// temperature at pressure b.P plus the superheat gives the outlet state at that
				// same pressure.
				if(fluid.r.Tsuperheating == 0)
				{// saturation reached
					fluid.o.rho = fluid.d.rho; fluid.o.Cp = fluid.d.Cp; fluid.o.k = fluid.d.k; fluid.o.mu = fluid.d.mu; fluid.o.Pr = fluid.d.Pr; fluid.o.H = fluid.d.H;
				}
				else
				{
					double TsaturationVapour = RefpropObject.PressurePhase(fluid.ID, fluid.b.P, 2).T;  
					double Tsup = TsaturationVapour + fluid.r.Tsuperheating;
					rSuperheating = RefpropObject.TemperaturePressure(fluid.ID, Tsup, fluid.b.P);
					fluid.o.rho = rSuperheating.rho; fluid.o.Cp = rSuperheating.Cp; fluid.o.k = rSuperheating.k; fluid.o.mu = rSuperheating.mu; fluid.o.Pr = rSuperheating.Pr; fluid.o.H = rSuperheating.H;
				}

				// Pevaporation is the mean of the b and d pressures, and Pcondensation is the mean
				// of the phase-1 and phase-2 pressures at the condensation temperature.
				fluid.r.Pevaporation = (fluid.d.P + fluid.b.P) / 2.0;
				double PsaturationLiquid = RefpropObject.TemperaturePhase(fluid.ID, fluid.r.Tcondensation_K, 1).P;
				fluid.r.Pcondensation = (PsaturationLiquid + RefpropObject.TemperaturePhase(fluid.ID, fluid.r.Tcondensation_K, 2).P) / 2.0;

				fluid.r.X = 0.65;

				// The cache is filled only after all values are computed. On a hit, the else
				// branch copies back the same set of fields, so a field added to one list must
				// also be added to the other.
				if(RefPropCacheEvaporator.r == null) RefPropCacheEvaporator.r = new defs.FluidRefrigerant();
				if(RefPropCacheEvaporator.b == null) RefPropCacheEvaporator.b = new defs.FluidInOutlet();
				if(RefPropCacheEvaporator.d == null) RefPropCacheEvaporator.d = new defs.FluidInOutlet();

				RefPropCacheEvaporator.ID = fluid.ID;
				RefPropCacheEvaporator.r.Tevaporation			= fluid.r.Tevaporation;
				RefPropCacheEvaporator.r.Tcondensation			= fluid.r.Tcondensation;
				RefPropCacheEvaporator.r.Tsubcooling			= fluid.r.Tsubcooling;
				RefPropCacheEvaporator.r.Tsuperheating			= fluid.r.Tsuperheating;
				RefPropCacheEvaporator.b.rho					= fluid.b.rho;
				RefPropCacheEvaporator.b.Cp						= fluid.b.Cp;
				RefPropCacheEvaporator.b.k						= fluid.b.k;
				RefPropCacheEvaporator.b.mu						= fluid.b.mu;
				RefPropCacheEvaporator.b.Pr						= fluid.b.Pr;
				RefPropCacheEvaporator.b.H						= fluid.b.H;
				RefPropCacheEvaporator.b.P						= fluid.b.P;
				RefPropCacheEvaporator.b.SurfaceTension			= fluid.b.SurfaceTension;
				RefPropCacheEvaporator.d.rho					= fluid.d.rho;
				RefPropCacheEvaporator.d.Cp						= fluid.d.Cp;
				RefPropCacheEvaporator.d.k						= fluid.d.k;
				RefPropCacheEvaporator.d.mu						= fluid.d.mu;
				RefPropCacheEvaporator.d.Pr						= fluid.d.Pr;
				RefPropCacheEvaporator.d.H						= fluid.d.H;
				RefPropCacheEvaporator.d.P						= fluid.d.P;
				RefPropCacheEvaporator.d.SurfaceTension			= fluid.d.SurfaceTension;
				RefPropCacheEvaporator.r.Pevaporation			= fluid.r.Pevaporation;
				RefPropCacheEvaporator.r.Pcondensation			= fluid.r.Pcondensation;
				RefPropCacheEvaporator.r.X						= fluid.r.X;
				RefPropCacheEvaporator.i.H						= fluid.i.H;
				RefPropCacheEvaporator.o.rho					= fluid.o.rho;
				RefPropCacheEvaporator.o.Cp						= fluid.o.Cp;
				RefPropCacheEvaporator.o.k						= fluid.o.k;
				RefPropCacheEvaporator.o.mu						= fluid.o.mu;
				RefPropCacheEvaporator.o.Pr						= fluid.o.Pr;
				RefPropCacheEvaporator.o.H						= fluid.o.H;
			}
			else
			{
				fluid.b.rho					= RefPropCacheEvaporator.b.rho;
				fluid.b.Cp					= RefPropCacheEvaporator.b.Cp;
				fluid.b.k					= RefPropCacheEvaporator.b.k;
				fluid.b.mu					= RefPropCacheEvaporator.b.mu;
				fluid.b.Pr					= RefPropCacheEvaporator.b.Pr;
				fluid.b.H					= RefPropCacheEvaporator.b.H;
				fluid.b.P					= RefPropCacheEvaporator.b.P;
				fluid.b.SurfaceTension		= RefPropCacheEvaporator.b.SurfaceTension;
				fluid.d.rho					= RefPropCacheEvaporator.d.rho;
				fluid.d.Cp					= RefPropCacheEvaporator.d.Cp;
				fluid.d.k					= RefPropCacheEvaporator.d.k;
				fluid.d.mu					= RefPropCacheEvaporator.d.mu;
				fluid.d.Pr					= RefPropCacheEvaporator.d.Pr;
				fluid.d.H					= RefPropCacheEvaporator.d.H;
				fluid.d.P					= RefPropCacheEvaporator.d.P;
				fluid.d.SurfaceTension		= RefPropCacheEvaporator.d.SurfaceTension;
				fluid.r.Pevaporation		= RefPropCacheEvaporator.r.Pevaporation;
				fluid.r.Pcondensation		= RefPropCacheEvaporator.r.Pcondensation;
				fluid.r.X					= RefPropCacheEvaporator.r.X;
				fluid.i.H					= RefPropCacheEvaporator.i.H;
				fluid.o.rho					= RefPropCacheEvaporator.o.rho;
				fluid.o.Cp					= RefPropCacheEvaporator.o.Cp;
				fluid.o.k					= RefPropCacheEvaporator.o.k;
				fluid.o.mu					= RefPropCacheEvaporator.o.mu;
				fluid.o.Pr					= RefPropCacheEvaporator.o.Pr;
				fluid.o.H					= RefPropCacheEvaporator.o.H;
			}
		}
        #endregion

    }
}
