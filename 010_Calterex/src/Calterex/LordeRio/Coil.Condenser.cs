using System;

namespace Calterex.LordeRio
{
	public partial class Coil : Coil_Interface
	{
		#region Private

		private void CondenserRefprop(Coil.defs.Fluid fluid)
		{
			if (fluid.r == null)
				fluid.r = new Coil.defs.FluidRefrigerant();

			if (fluid.b == null)
				fluid.b = new Coil.defs.FluidInOutlet();

			if (fluid.d == null)
				fluid.d = new Coil.defs.FluidInOutlet();

			//Check to see if cache results alread exists, if so extract the cache, if not calc new results and update cache
			bool usecache = (
				fluid.ID == RefPropCacheCondenser.ID &&
					fluid.r.Tevaporation == RefPropCacheCondenser.r.Tevaporation &&
						fluid.r.Tcondensation == RefPropCacheCondenser.r.Tcondensation &&
							fluid.r.Tsubcooling == RefPropCacheCondenser.r.Tsubcooling &&
								fluid.r.Tsuperheating == RefPropCacheCondenser.r.Tsuperheating);

			// The cache key is the fluid ID and the four temperatures only; any other input that
			// changes the properties must be added here or stale values are reused.
			if (!usecache)
			{
				//Refprop stuff
				RefpropInterpolation.Result result = RefpropObject.TemperaturePhase(fluid.ID, fluid.r.Tcondensation_K, 1);
				fluid.b.rho = result.rho;
				fluid.b.Cp = result.Cp;
				fluid.b.k = result.k;
				fluid.b.mu = result.mu;
				fluid.b.Pr = result.Pr;
				fluid.b.H = result.H;
				fluid.b.P = result.P;
				fluid.b.SurfaceTension = result.SurfaceTension;

				// Phase flag 1 is read into the b state and flag 2 into the d state; b is treated
				// as liquid and d as vapor throughout this file.
				result = RefpropObject.TemperaturePhase(fluid.ID, fluid.r.Tcondensation_K, 2);
				fluid.d.rho = result.rho;
				fluid.d.Cp = result.Cp;
				fluid.d.k = result.k;
				fluid.d.mu = result.mu;
				fluid.d.Pr = result.Pr;
				fluid.d.H = result.H;
				fluid.d.P = result.P;
				fluid.d.SurfaceTension = result.SurfaceTension;

				//Condensation pressure
				fluid.r.Pcondensation = ((fluid.d.P + fluid.b.P) / 2d);

				//Inlet vapor parameters
				if (fluid.r.Tsuperheating == 0)
				{
					fluid.i.rho = fluid.d.rho;
					fluid.i.Cp = fluid.d.Cp;
					fluid.i.k = fluid.d.k;
					fluid.i.mu = fluid.d.mu;
					fluid.i.Pr = fluid.d.Pr;
					fluid.i.H = fluid.d.H;
					fluid.i.P = fluid.d.P;
				}
				else
				{
					// With superheat the inlet is looked up at Tcondensation_K plus Tsuperheating
					// and the d pressure, and the inlet pressure is left as it was.
					result = RefpropObject.TemperaturePressure(fluid.ID, fluid.r.Tcondensation_K + fluid.r.Tsuperheating, fluid.d.P);
					fluid.i.rho = result.rho;
					fluid.i.Cp = result.Cp;
					fluid.i.k = result.k;
					fluid.i.mu = result.mu;
					fluid.i.Pr = result.Pr;
					fluid.i.H = result.H;
				}

				//Outlet 
				if (fluid.r.Tsubcooling == 0)
				{
					fluid.o.rho = fluid.b.rho;
					fluid.o.Cp = fluid.b.Cp;
					fluid.o.k = fluid.b.k;
					fluid.o.mu = fluid.b.mu;
					fluid.o.Pr = fluid.b.Pr;
					fluid.o.H = fluid.b.H;
					fluid.o.SurfaceTension = fluid.b.SurfaceTension;
				}
				else
				{
					try
					{
						// With subcooling the outlet is looked up at the b pressure; any failure
						// of this lookup is reported as an outlet still in two-phase, error 42.
						result = RefpropObject.TemperaturePressure(fluid.ID, fluid.r.Tcondensation_K - fluid.r.Tsubcooling, fluid.b.P);
						fluid.o.rho = result.rho;
						fluid.o.Cp = result.Cp;
						fluid.o.k = result.k;
						fluid.o.mu = result.mu;
						fluid.o.Pr = result.Pr;
						fluid.o.H = result.H;
						fluid.o.SurfaceTension = result.SurfaceTension;
					}
					catch
					{
						throw new CalterexException(Language.Message.CondenserOutletInTwoPhase, 42);
					}
				}

				//Fluid vapor fraction
				fluid.r.X = (fluid.i.H - fluid.b.H) / (fluid.d.H - fluid.b.H);

				//craete cache						
				if (RefPropCacheCondenser.r == null)
					RefPropCacheCondenser.r = new Coil.defs.FluidRefrigerant();

				if (RefPropCacheCondenser.b == null)
					RefPropCacheCondenser.b = new Coil.defs.FluidInOutlet();

				if (RefPropCacheCondenser.d == null)
					RefPropCacheCondenser.d = new Coil.defs.FluidInOutlet();

				// The cache is written only after every lookup has succeeded, so a thrown outlet
				// error leaves the previous cache entry untouched.
				RefPropCacheCondenser.ID = fluid.ID;

				RefPropCacheCondenser.r.Tevaporation = fluid.r.Tevaporation;
				RefPropCacheCondenser.r.Tcondensation = fluid.r.Tcondensation;
				RefPropCacheCondenser.r.Tsubcooling = fluid.r.Tsubcooling;
				RefPropCacheCondenser.r.Tsuperheating = fluid.r.Tsuperheating;

				RefPropCacheCondenser.b.rho = fluid.b.rho;
				RefPropCacheCondenser.b.Cp = fluid.b.Cp;
				RefPropCacheCondenser.b.k = fluid.b.k;
				RefPropCacheCondenser.b.mu = fluid.b.mu;
				RefPropCacheCondenser.b.Pr = fluid.b.Pr;
				RefPropCacheCondenser.b.H = fluid.b.H;
				RefPropCacheCondenser.b.P = fluid.b.P;
				RefPropCacheCondenser.b.SurfaceTension = fluid.b.SurfaceTension;

				RefPropCacheCondenser.d.rho = fluid.d.rho;
				RefPropCacheCondenser.d.Cp = fluid.d.Cp;
				RefPropCacheCondenser.d.k = fluid.d.k;
				RefPropCacheCondenser.d.mu = fluid.d.mu;
				RefPropCacheCondenser.d.Pr = fluid.d.Pr;
				RefPropCacheCondenser.d.H = fluid.d.H;
				RefPropCacheCondenser.d.P = fluid.d.P;
				RefPropCacheCondenser.d.SurfaceTension = fluid.d.SurfaceTension;

				RefPropCacheCondenser.i.rho = fluid.i.rho;
				RefPropCacheCondenser.i.Cp = fluid.i.Cp;
				RefPropCacheCondenser.i.k = fluid.i.k;
				RefPropCacheCondenser.i.mu = fluid.i.mu;
				RefPropCacheCondenser.i.Pr = fluid.i.Pr;
				RefPropCacheCondenser.i.H = fluid.i.H;

				RefPropCacheCondenser.o.rho = fluid.o.rho;
				RefPropCacheCondenser.o.Cp = fluid.o.Cp;
				RefPropCacheCondenser.o.k = fluid.o.k;
				RefPropCacheCondenser.o.mu = fluid.o.mu;
				RefPropCacheCondenser.o.Pr = fluid.o.Pr;
				RefPropCacheCondenser.o.H = fluid.o.H;

				RefPropCacheCondenser.r.Pevaporation = fluid.r.Pevaporation;
				RefPropCacheCondenser.r.Pcondensation = fluid.r.Pcondensation;

				RefPropCacheCondenser.r.X = fluid.r.X;
			}
			else
			{
				// Surface tension of the i and o states is not stored in the cache, so on a hit
				// those fields keep whatever the fluid object already held.
				fluid.b.rho = RefPropCacheCondenser.b.rho;
				fluid.b.Cp = RefPropCacheCondenser.b.Cp;
				fluid.b.k = RefPropCacheCondenser.b.k;
				fluid.b.mu = RefPropCacheCondenser.b.mu;
				fluid.b.Pr = RefPropCacheCondenser.b.Pr;
				fluid.b.H = RefPropCacheCondenser.b.H;
				fluid.b.P = RefPropCacheCondenser.b.P;
				fluid.b.SurfaceTension = RefPropCacheCondenser.b.SurfaceTension;

				fluid.d.rho = RefPropCacheCondenser.d.rho;
				fluid.d.Cp = RefPropCacheCondenser.d.Cp;
				fluid.d.k = RefPropCacheCondenser.d.k;
				fluid.d.mu = RefPropCacheCondenser.d.mu;
				fluid.d.Pr = RefPropCacheCondenser.d.Pr;
				fluid.d.H = RefPropCacheCondenser.d.H;
				fluid.d.P = RefPropCacheCondenser.d.P;
				fluid.d.SurfaceTension = RefPropCacheCondenser.d.SurfaceTension;

				fluid.i.rho = RefPropCacheCondenser.i.rho;
				fluid.i.Cp = RefPropCacheCondenser.i.Cp;
				fluid.i.k = RefPropCacheCondenser.i.k;
				fluid.i.mu = RefPropCacheCondenser.i.mu;
				fluid.i.Pr = RefPropCacheCondenser.i.Pr;
				fluid.i.H = RefPropCacheCondenser.i.H;

				fluid.o.rho = RefPropCacheCondenser.o.rho;
				fluid.o.Cp = RefPropCacheCondenser.o.Cp;
				fluid.o.k = RefPropCacheCondenser.o.k;
				fluid.o.mu = RefPropCacheCondenser.o.mu;
				fluid.o.Pr = RefPropCacheCondenser.o.Pr;
				fluid.o.H = RefPropCacheCondenser.o.H;

				fluid.r.Pevaporation = RefPropCacheCondenser.r.Pevaporation;
				fluid.r.Pcondensation = RefPropCacheCondenser.r.Pcondensation;
				fluid.r.X = RefPropCacheCondenser.r.X;
			}
		}

		private void CondenserWithoutFlow(Coil.defs.Air air, Coil.defs.Fluid fluid, Coil.defs.Coil coil)
		{
			double Tsubcooling = fluid.r.Tcondensation - fluid.r.Tsubcooling;
			double Tsuperheating = fluid.r.Tcondensation + fluid.r.Tsuperheating;

			double hdp = AirCalculations.H(air.i.Tdew_K, air.i.w);
			double hcri = AirCalculations.H(fluid.r.Tcondensation, 100, air.Patmosphere);
			double ResistanceAir = AirResistance(Coil.defs.Condensation.NoCondensation, air, coil);

			//Calculo uma vez para calcular a área de superaquecimento
			double XTubeSuperheating = (fluid.i.H - fluid.d.H) / fluid.r.Tsuperheating;
			// XAir is the largest heat the air can take if heated all the way to the condensing
			// temperature.
			double XAir = air.mf * air.i.Cp * (fluid.r.Tcondensation - air.i.T);

			//SubResfriamento
			if (fluid.o.H > fluid.b.H)
			{
				throw new CalterexException(Language.Message.SubcoolingTempTooLow, 51);
			}

			// Like XTubeSuperheating, this becomes infinite or NaN when Tsubcooling is zero.
			double XTubeSub = (fluid.b.H - fluid.o.H) / fluid.r.Tsubcooling;
			//TwoPhaseAreaRatio
			double TwoPhaseAreaRatio = 0.75;
			//Try a first Approach
			double Tasc = air.i.T + TwoPhaseAreaRatio * (fluid.r.Tcondensation - air.i.T);
			//Try a first aproach for the "T" in the middle of two phase area
			double T2P = Tasc + TwoPhaseAreaRatio * (fluid.r.Tcondensation - Tasc);
			//Resultado
			double Gg = 0;
			double Q = 0;
			double W = 0;
			double XTube = 0;
			double Qsh = 0;
			//taxa de calor para cada zona, fração da área de troca térmica
			double TwoPhaseHeatRateRatio = 0;
			double SuperHeatingHeatRateRatio = 0;
			double SubCoolingHeatRateRatio = 0;

			bool ForceStratifiedFlow = false;

			//Testa a convergência.
			int maxCount = 100;
			for (int i = 0; i < maxCount; i++)
			{
				Qsh = TwoPhaseAreaRatio * XAir;
				// Refrigerant mass flow guess as if all the heat Qsh were latent heat between the
				// d and b states.
				XTube = Qsh / (fluid.d.H - fluid.b.H);
				//TwoPhase area
				double RR2P = RefrigerantResistanceTwoPhase(XTube, Tasc, T2P, ResistanceAir, air, fluid, coil, out Gg, ref ForceStratifiedFlow);
				double UA = CalculateUA(ResistanceAir, RR2P, coil.tubeResistance);
				double NUT2P = UA / (air.mf * air.i.Cp);
				//TwoPhaseHeatRateRatio = 1 - exp(-NUT2P).
				double TwoPhaseHeatRateRatio2 = 1 - System.Math.Exp(-NUT2P);
				//Convergence
				double auxT = System.Math.Abs(TwoPhaseHeatRateRatio2 - TwoPhaseAreaRatio) / TwoPhaseAreaRatio * 100;
				TwoPhaseAreaRatio = TwoPhaseHeatRateRatio2;
				//Save the Heat rate of TwoPhaseRatio Loop
				if (auxT < 0.05)
				{
					Qsh = TwoPhaseAreaRatio * XAir;
					break;
				}
				else
				{
					if (i >= maxCount - 1)
						throw new CalterexException(Language.Message.CondensersOutRange, 1016);
				}
			}
			// The mass flow seed for the zone loop uses the full inlet to outlet enthalpy drop,
			// not only the latent part.
			XTube = Qsh / (fluid.i.H - fluid.o.H);
			//Save the Quality
			double XTube_old = XTube;
			// Reset so the zone loop picks its own flow regime instead of keeping a stratified
			// choice made during the seed loop.
			ForceStratifiedFlow = false;

			//Superheating Area and Subcooling areas
			//Try to find again the solution for SuperHeating Ratio.
			//New Approach for SuperHeatingHeating Area
			maxCount = 500;
			for (int i = 0; i < maxCount; i++)
			{
				// C Minimum ratio loop for the SUPERHEATING area
				//'---Calculate minimum of cMin
				double auxMf, auxMu;
				CalculateCMinimum(air.mf, air.i.Cp, XTube, XTubeSub, out auxMf, out auxMu);
				double auxQ = auxMf * (fluid.r.Tcondensation - air.i.T);
				// Subcooling effectiveness is the liquid heat XTube·(b.H − o.H) over the largest
				// possible heat with the smaller capacity rate.
				double auxEPS = (XTube * (fluid.b.H - fluid.o.H)) / auxQ;
				//determine refrigerant internal resistance
				double RRS = RefrigerantResistanceSinglePhase(2, XTube, fluid, coil);
				//determine UA
				double UAS = CalculateUA(ResistanceAir, RRS, coil.tubeResistance);
				double aux1 = UAS / coil.surfaceAreaTotal;
				//Save the Heat rate of TwoPhaseRatio Loop
				double NUTS = CalculateNTU(auxEPS, auxMu);
				//Calculo da area da troca térmica do líquido (SubResfriado)
				double SubCoolingArea = NUTS * auxMf / aux1;
				double SubCoolingHeatRate = auxEPS * auxQ;
				// The air leaving the subcooled zone is the inlet air for the two-phase zone.
				Tasc = air.i.T + SubCoolingHeatRate / (air.mf * air.i.Cp);
				SubCoolingHeatRateRatio = SubCoolingArea / coil.surfaceAreaTotal;


				//'--------------------------Vapor Superaquecido---------------------
				auxQ = air.mf * air.i.Cp * (fluid.r.Tcondensation - Tasc);
				double EPS = XTube * (fluid.d.H - fluid.b.H) / auxQ;
				// Inverse of eps = 1 − exp(−NTU); EPS must stay below 1 or the logarithm is
				// undefined.
				double NTU = -System.Math.Log(1 - EPS);
				double RR2PV = RefrigerantResistanceTwoPhase(XTube, Tasc, T2P, ResistanceAir, air, fluid, coil, out Gg, ref ForceStratifiedFlow);
				double auxUA = CalculateUA(ResistanceAir, RR2PV, coil.tubeResistance);
				double aux2 = auxUA / coil.surfaceAreaTotal;

				//calc area
				double TwoPhaseArea = (NTU * (air.mf * air.i.Cp)) / aux2;
				TwoPhaseHeatRateRatio = TwoPhaseArea / coil.surfaceAreaTotal;

				double TwoPhaseHeatRate = EPS * auxQ;
				T2P = Tasc + (TwoPhaseHeatRate / (air.mf * air.i.Cp));

				//Area restante aparentemente para o SuperHeating
				aux1 = coil.surfaceAreaTotal - (TwoPhaseArea + SubCoolingArea);
				SuperHeatingHeatRateRatio = aux1 / coil.surfaceAreaTotal;

				//'-------------------------------------------------------------------------------
				//'Diferença do proximo estado com o estado atual, seria bom aqui uma tolerancia
				//'para a convergencia.
				//'Necessário atualizar o MF corrigido pelo trocador termico
				double mdot_iterato = 0;
				double cmin_iterato = 0;
				CalculateCMinimum(air.mf, air.i.Cp, XTube, XTubeSuperheating, out mdot_iterato, out cmin_iterato);
				double QAr = mdot_iterato * (Tsuperheating - T2P);
				double EPS1 = XTube * (fluid.i.H - fluid.d.H) / QAr;
				double RRS1 = RefrigerantResistanceSinglePhase(1, XTube, fluid, coil);
				//determine UA
				double AreaRefrigerante = aux1;
				double RefResis = CalculateUA(ResistanceAir, RRS1, coil.tubeResistance);
				double aux2AtLeast = RefResis / coil.surfaceAreaTotal;
				// Here NTU is computed from the leftover area and the effectiveness follows from
				// it, the reverse of the two zones above.
				double nutAtLeast = AreaRefrigerante * aux2AtLeast / mdot_iterato;
				EPS1 = CalculateEPS(nutAtLeast, cmin_iterato);
				Qsh = EPS1 * QAr;
				double T3P = T2P + Qsh / (air.mf * air.i.Cp);

				//Q = difference of enthalpy at air
				Q = Qsh + TwoPhaseHeatRate + SubCoolingHeatRate;
				// W is the outlet air temperature, assuming all heat is sensible since no moisture
				// is removed.
				W = air.i.T + Q / (air.mf * air.i.Cp);
				XTube = Q / (fluid.i.H - fluid.o.H);

				//Calc the tolerance
				double auxTol = System.Math.Abs(XTube_old - XTube) / XTube * 100;

				if (auxTol <= 0.001)
				{
					break;
				}

				//Save the last X to compare tolerance
				XTube_old = XTube;

				if (i >= maxCount - 1)
					throw new CalterexException(Language.Message.CondensersOutRange, 1016);
			}

			//Save results
			coil.Q = Q;
			coil.Qs = coil.Q;
			coil.Ql = 0;
			coil.Condensation = Coil.defs.Condensation.NoCondensation;
			fluid.r.tubeTwoPhaseRatio = TwoPhaseHeatRateRatio;
			fluid.r.tubeSuperHeatingRatio = SuperHeatingHeatRateRatio;
			fluid.r.tubeSubCoolingRatio = SubCoolingHeatRateRatio;

			fluid.o.T = Tsubcooling;

			fluid.mf = XTube;
			fluid.vf = fluid.mf / fluid.d.rho;
			// The outlet enthalpy is recomputed from the converged heat and flow, overwriting the
			// property lookup value.
			fluid.o.H = fluid.i.H - coil.Q / fluid.mf;

			air.o.T = W;

			air.o.w = air.i.w;
			air.o.phi = AirCalculations.phi1(air.o.T_K, air.o.w, air.Patmosphere);
			air.o.Twb_K = AirCalculations.Twb(air.o.T_K, air.o.phi, air.Patmosphere);
			air.dP = AirdP(air, coil);
			air.o.H = air.i.H + Q / air.mf;

			// Log-mean temperature difference against a constant condensing temperature; it is
			// undefined if the outlet air reaches Tcondensation.
			air.LMTD = ((fluid.r.Tcondensation - air.i.T) - (fluid.r.Tcondensation - air.o.T)) / System.Math.Log((fluid.r.Tcondensation - air.i.T) / (fluid.r.Tcondensation - air.o.T));
			coil.globalExchangeCoefficient = coil.Q / (coil.surfaceExchange * air.LMTD);
			coil.Test1 = air.o.Cp;
		}

		private double RefrigerantResistanceSinglePhase(int SuperHeatingOrSubCooling, double FluidMassFlow, Coil.defs.Fluid fluid, Coil.defs.Coil coil)
		{
			//'
			//'Superheating area resistance
			//'Lockhart-Martinell correlation   eq(9.75) patankar number 34

			//Calculate properties
			double K = 0;
			double Pr = 0;
			double mu = 0;

			// Selector 1 averages the d and i states for the superheated vapor; 2 averages b and o
			// for the subcooled liquid; any other value leaves K, Pr and mu at zero.
			if (SuperHeatingOrSubCooling == 1)
			{
				K = (fluid.d.k + fluid.i.k) / 2;
				Pr = (fluid.d.Pr + fluid.i.Pr) / 2;
				mu = (fluid.d.mu + fluid.i.mu) / 2;
			}
			else if (SuperHeatingOrSubCooling == 2)
			{
				K = (fluid.b.k + fluid.o.k) / 2;
				Pr = (fluid.b.Pr + fluid.o.Pr) / 2;
				mu = (fluid.b.mu + fluid.o.mu) / 2;
			}

			// Mass flux per circuit: total flow divided by circuitCount tube cross sections.
			double Gg = FluidMassFlow / (coil.circuitCount * pi * Power(coil.tubeDiameterInternal, 2) / 4);
			double ReD = Gg * coil.tubeDiameterInternal / mu;
			// Dittus–Boelter form with coefficient 0.02 on the tube diameter.
			double h = 0.02 * Power(ReD, 0.8) * Power(Pr, 0.33) * K / coil.tubeDiameterInternal;
			double RR = 1 / (h * pi * coil.tubeDiameterInternal * coil.tubeLengthTotal);

			if (coil.type == Coil.defs.CoilType.Condenser && coil.tubeIsGrooved)
			{
				// Enhancement factor applied only to grooved condenser tubes; the 1/7 power of a
				// 7th power keeps it close to the groove term when that term is large.
				double Fsi = Power(1 + Power(2.64 * Power(ReD, 0.036) * Power(coil.tubeGrooved.grooveHeight / coil.tubeDiameterInternal, 0.212) * Power(coil.tubeGrooved.grooveDistance / coil.tubeDiameterInternal, -0.21) * Power(coil.tubeGrooved.helix / 90, 0.29) * Power(Pr, -0.024), 7), 1.0 / 7);
				h = h * Fsi;
				RR = 1 / (h * pi * coil.tubeDiameterInternal * coil.tubeLengthTotal);
			}

			return RR;
		}

		private double RefrigerantResistanceTwoPhase(double FluidMassFlow, double Tasc, double Tatp, double AirResistance, Coil.defs.Air air, Coil.defs.Fluid fluid, Coil.defs.Coil coil, out double Gg, ref bool ForceStratifiedFlow)
		{
			double RR = 0;

			//TwoPhase as 10 row condenser article - ASHRAE June 1998
			double x = 0.5;
			Gg = FluidMassFlow / (coil.circuitCount * pi * Power(coil.tubeDiameterInternal, 2) / 4);
			double ReLO = Gg * (1 - x) * coil.tubeDiameterInternal / fluid.b.mu;
			double ReGO = Gg * x * coil.tubeDiameterInternal / fluid.d.mu;
			//Bond number (L. S. Lee, A. Luke, and H. Müller-Steinhagen. Condensation heat transfer and pressure drop
			//of R134a and R407c in plain and enhanced tubes. Proceedings of the Eurotherm Seminar 70 “Single and 
			//Two Phase Energy Transfer”, Eds J. J. Letierri and Y. Michalski, Eindhoven, pages 2-7, October 2001b)
			//Two-phase effective Reynolds number
			double ReTP = ReGO * (fluid.d.mu / fluid.b.mu) * Power(fluid.b.rho / fluid.d.rho, 0.5) + ReLO;

			//Calculation of the heat transfer coeficient for a two-phase flow of the refrigerant inside the tubes
			//Calculate ReGO
			//Original
			double ReGO_reference = Gg * coil.tubeDiameterInternal / fluid.d.mu;
			//Eq. 1 A FLOW PATTERN TRANSITION MODEL FOR CONDENSATION
			double Xref = Power((1 - x) / x, 0.9) * Power(fluid.d.rho / fluid.b.rho, 0.5) * Power(fluid.b.mu / fluid.d.mu, 0.1);

			double Bo = GravityConstant * fluid.b.rho * (fluid.b.rho - fluid.d.rho) * (Power(coil.tubeDiameterInternal, 3) / Power(fluid.b.mu, 2));

			//Tuduit (II) 'Calculate wall heat flux
			//'The air has fixed mass flow -> Constant
			//'The air has to be divided in two to simulate de MLDT, I am supposing that at
			//'half way the temperature is equal to (Tsc + (Tsh-Tsc)/2) :-) =^)

			//Temperature increase in explicit equation
			double auxCA = System.Math.Exp(-(1 / (AirResistance * air.mf * air.i.Cp)));
			// Mean air temperature over the zone from an exponential profile between Tasc and
			// Tatp; auxCA is below 1 so the denominator stays positive.
			double Tm = (Tatp - (Tasc) * auxCA) / (1 - auxCA);

			//Two phase area (end of the area)
			double HTF32 = fluid.b.Cp * (fluid.r.Tcondensation - Tm) / (fluid.d.H - fluid.b.H);
			// HTF32 is kept positive by flipping the sign, and an exact zero is replaced with 0.1
			// because it is divided into Bo below.
			if (HTF32 < 0)
				HTF32 = fluid.b.Cp * (Tm - fluid.r.Tcondensation) / (fluid.d.H - fluid.b.H);
			else if (HTF32 == 0)
				HTF32 = 0.1;

			double Cg = x / (x + (1 - x) * Power((fluid.d.rho / fluid.b.rho), 0.66));
			// Theta is the fraction of the perimeter wetted by the stratified liquid, from the
			// acos of the void fraction term, between 0 and 1.
			double theta = System.Math.Acos(2 * Cg - 1) / pi;

			//Weber
			double We = Power(Gg / fluid.b.rho, 2) / (GravityConstant * coil.tubeDiameterInternal);
			double coefficient, exponent;

			if (ReLO < 1250)
			{
				coefficient = 0.025;
				exponent = 1.59;
			}
			else
			{
				coefficient = 1.26;
				exponent = 1.04;
			}

			double HTF2 = coefficient * Power(ReLO, exponent) * Power(1 + 1.09 * Power(Xref, 0.039) / Xref, 1.5) * Power(1 / Bo, 0.5);

			double NusseltT = 0;
			// Once stratified flow is chosen, the ref flag keeps it for later calls in the same
			// loop, even if HTF2 rises above 20.
			if (HTF2 < 20 || ForceStratifiedFlow)
			{
				ForceStratifiedFlow = true;
				//Stratified flow - Horizontal Smooth Tubes
				//From Souza
				//Stratified Flow this is what is differend in other ashrae simulators
				double Fr1, Fr2;
				if (We > 0 && We < 0.7)
				{
					Fr1 = 4.172 + 5.48 * We - 1.564 * Power(We, 2);
					Fr2 = 1.773 - 0.169 * We;
				}
				else
				{
					Fr1 = 7.242;
					Fr2 = 1.655;
				}

				double NusseltG = 0.0195 * Power(ReLO, 0.8) * Power(fluid.b.Pr, 0.4) * Power(1.376 + Fr1 / Power(Xref, Fr2), 0.5);
				NusseltT = (0.2 * Power(ReGO_reference, 0.25) / (1 + 1.11 * Power(Xref, 0.58)) * Power(Bo * fluid.b.Pr / HTF32, 0.25) + theta * NusseltG) * fluid.b.k / coil.tubeDiameterInternal;
			}
			else
			{
				//Annular flow
				NusseltT = 0.023 * Power(ReLO, 0.8) * Power(fluid.b.Pr, 0.4) * (1 + 2.22 / Power(Xref, 0.89)) * fluid.b.k / coil.tubeDiameterInternal;
			}

			// NusseltT already carries k/D, so it acts as the heat transfer coefficient here.
			RR = 1 / (NusseltT * pi * coil.tubeDiameterInternal * coil.tubeLengthTotal);


			//Modified Webb for grooved tubes. (J. S. Jang, M. C. Jeong, and J. T. Yoon. Condensation heat transfer of R134a 
			//in a horizontal micro-fin tube 	Proceedings of the fifteeenth international heat transfer conference, 
			//Jun Won Hwang, Dong Ryul Lee, and Myung-Whan Kim, August 2001).

			if (coil.type == Coil.defs.CoilType.Condenser && coil.tubeIsGrooved)
			{
				double ReG = 4 * FluidMassFlow * (1 - x + x * Power(fluid.b.rho / fluid.d.rho, 0.5)) / (Math.PI * coil.tubeGrooved.TipDiameter * fluid.b.mu);
				double Lf = (2 * coil.tubeGrooved.grooveHeight * coil.tubeGrooved.grooveCount * (1 - coil.tubeGrooved.apexSin) / (Math.PI * coil.tubeGrooved.TipDiameter * coil.tubeGrooved.apexCos) + 1) / coil.tubeGrooved.helixCos;
				double We_2 = Power(Gg / fluid.d.rho, 2) / (GravityConstant * coil.tubeGrooved.TipDiameter);
				double Bo_2 = GravityConstant * fluid.b.rho * coil.tubeGrooved.grooveHeight * Math.PI * coil.tubeGrooved.TipDiameter / (8 * fluid.b.SurfaceTension * coil.tubeGrooved.grooveCount);

				//Annular Flow
				double NusseltG = 0.05 * Power(ReG, 0.8) * Power(fluid.b.Pr, 1.0 / 3) * Power(Lf, 2) * Power(Bo_2 * We_2, -0.26) * fluid.b.k / coil.tubeGrooved.TipDiameter;

				// The grooved result replaces the smooth-tube value, but the area still uses the
				// internal diameter rather than the tip diameter.
				RR = 1 / (NusseltG * pi * coil.tubeDiameterInternal * coil.tubeLengthTotal);
			}

			return RR;
		}

		private double dPTubeCondenser(double mw, double TwoPhaseAreaRatio, double SuperHeatingAreaRatio, double SubCoolingAreaRatio, Coil.defs.Fluid fluid, Coil.defs.Coil coil)
		{
			double dP;

			// Bend radius taken as half of XT; the bend length is pi·L.
			double L = coil.XT / 2;
			// Quality fixed at 0.6 for both the friction multiplier and the return bend terms.
			double x = 0.6;
			//mass flux G
			double G = mw / (coil.circuitCount * pi * Power(coil.tubeDiameterInternal, 2) / 4);

			//Pressure drop in superheating and liquid subcooling sections, with following correlations:
			//      superheating 1-phase flow vapor, Rabas et al. (1994):
			//      subcooling 1-phase liquid, Afroz and Sharma (1995):
			//          if always used Xcorr = 0.2
			//          otherwise Xcorr = (tofin-tocorr)/(to-tocorr)

			//Pressure drop and 2-phase flow in the modified tube
			//Ross and Honeywel corrections

			if (coil.type == Coil.defs.CoilType.Condenser && coil.tubeIsGrooved == true)
			{
				double FtripP = 0.18 * (coil.tubeGrooved.grooveHeight / coil.tubeGrooved.TipDiameter) * Power(0.1 + coil.tubeGrooved.helixCos, -1);
				double Rels = G * coil.tubeGrooved.tubeDiameterHydraulicFluidSide / fluid.b.mu;
				double Regs = G * coil.tubeGrooved.tubeDiameterHydraulicFluidSide / fluid.d.mu;
				double fs, fg, f0s, f0g;
				// Laminar branch chosen from the liquid Reynolds number only; vapor uses the same
				// branch even if its own Reynolds number differs.
				if (Rels < 2000.0)
				{
					fs = 16 / Rels;
					fg = 16 / Regs;
				}
				else
				{
					f0s = 0.079 * Power(Rels, -0.25);
					// Rough-tube friction from the groove parameter; the larger of this and the
					// smooth Blasius value is kept.
					fs = 0.25 * Power(1.74 - 2 * System.Math.Log10(2 * FtripP), -2);
					fs = System.Math.Max(f0s, fs);
					f0g = 0.079 * Power(Regs, -0.25);
					fg = 0.25 * Power(1.74 - 2 * System.Math.Log10(2 * FtripP), -2);
					fg = System.Math.Max(f0g, fg);
				}
				//Contribution of Superheating section
				double PfS = 4 * fg * (coil.length * coil.passCount * SuperHeatingAreaRatio / coil.tubeGrooved.tubeDiameterHydraulicFluidSide) * Power(G, 2) * (1 / (2 * fluid.i.rho));
				//Contribution of Subcooling section
				double PfL = 4 * fs * (coil.length * coil.passCount * SubCoolingAreaRatio / coil.tubeGrooved.tubeDiameterHydraulicFluidSide) * Power(G, 2) * (1 / (2 * fluid.o.rho));

				double PfTP;

				//'---Equation 1
				//'The Research of Critical Heat Flux of HTF07 Inside the Horizontal Grooved Tube

				double ReV = G * coil.tubeGrooved.tubeDiameterHydraulicFluidSide / fluid.b.mu;
				double m1 = -(coil.tubeGrooved.grooveHeight / (0.003 * coil.tubeDiameterInternal));
				double m2 = -(1 / (4.16 + 532 * coil.tubeGrooved.grooveHeight / coil.tubeDiameterInternal));
				double fa = (0.002275 + 0.00933 * System.Math.Exp(m1)) * Power(ReV, m2) * Power((fluid.d.H - fluid.b.H) / (coil.length * GravityConstant), 0.211);

				//'Contribution of 2-Phase Flow Section
				PfTP = (fa * coil.length * coil.passCount * TwoPhaseAreaRatio * ((fluid.d.rho + fluid.b.rho) / (fluid.b.rho * fluid.d.rho)) / coil.tubeGrooved.tubeDiameterHydraulicFluidSide + (fluid.d.rho - fluid.b.rho) / (fluid.d.rho * fluid.b.rho)) * Power(G, 2);

				//'---------------Return bend
				double Fn = 4 * fs * (Math.PI * L / coil.tubeGrooved.tubeDiameterHydraulicFluidSide) * Power(G, 2) / (2 * fluid.b.rho);
				double Fp = 4 * fg * (Math.PI * L / coil.tubeGrooved.tubeDiameterHydraulicFluidSide) * Power(G, 2) / (2 * fluid.d.rho);
				double FF = (Fn + 2 * x * (Fp - Fn)) * Power(1 - x, 1.0 / 3) + Fp * Power(x, 3);
				double MrB = 6.5e-3 * Power(G * x * coil.tubeGrooved.tubeDiameterHydraulicFluidSide / fluid.d.mu, 0.54) * Power(1 / x - 1, 0.21) * Power(fluid.b.rho / fluid.d.rho, 0.34) * Power(2 * L / coil.tubeGrooved.tubeDiameterHydraulicFluidSide, -0.67);
				// Bend terms scale with passCount − 1 because n passes are joined by n − 1 bends;
				// a single pass gives no bend loss.
				double PfTPb = FF * MrB * (coil.passCount - 1) * TwoPhaseAreaRatio;

				//Contribution of Superheating section
				double PfSB = (coil.passCount - 1) * SuperHeatingAreaRatio * (4 * fg * coil.tubeBendCoefficient) * Power(G, 2) * (1 / (2 * fluid.i.rho));
				//Contribution of Subcooling section
				double PfLB = (coil.passCount - 1) * SubCoolingAreaRatio * (4 * fs * coil.tubeBendCoefficient) * Power(G, 2) * (1 / (2 * fluid.o.rho));
				dP = PfTP + PfS + PfL + PfTPb + PfLB + PfSB;
			}
			else
			{
				double Rels = G * coil.tubeDiameterInternal / fluid.b.mu;
				double Regs = G * coil.tubeDiameterInternal / fluid.d.mu;
				double fs, fg;
				if (Rels < 2100)
				{
					fs = 16 / Rels;
					fg = 16 / Regs;
				}
				else
				{
					fs = Power(1.58 * System.Math.Log(Rels) - 3.28, -2);
					fg = Power(1.58 * System.Math.Log(Regs) - 3.28, -2);
				}

				//Two-phase friction multiplier
				double fE = 0;
				//Following Souza approach all the time
				double rhoHomogeneous;
				double Frostatts;
				double Wes;
				double FE;

				rhoHomogeneous = Power(x / fluid.d.rho + (1 - x) / fluid.b.rho, -1);

				Frostatts = Power(G, 2) * coil.tubeDiameterInternal / (fluid.b.SurfaceTension * rhoHomogeneous);

				Wes = Power(fluid.b.rho / fluid.d.rho, 0.91) * Power(fluid.d.mu / fluid.b.mu, 0.19) * Power(1 - fluid.d.mu / fluid.b.mu, 0.7);

				FE = Power(1 - x, 2) + Power(x, 2) * fluid.b.rho * fg / (fluid.d.rho * fs);

				fE = FE + 3.24 * Power(x, 0.78) * Power(1 - x, 0.224) * Wes / (Power(Power(G, 2) / (GravityConstant * coil.tubeDiameterInternal * Power(rhoHomogeneous, 2)), 0.045) * Power(Frostatts, 0.035));

				//Contribution of Superheating section
				double PfS = 4 * fg * (coil.length * coil.passCount * SuperHeatingAreaRatio / coil.tubeDiameterInternal) * Power(G, 2) * (1 / (2 * fluid.i.rho));
				//Contribution of 2-Phase Flow Section
				double PfTPa = 4 * fs * (coil.length * coil.passCount * TwoPhaseAreaRatio / coil.tubeDiameterInternal) * Power(G, 2) * (1 / (2 * fluid.b.rho));
				// Acceleration term from the change in specific volume between the d and b states.
				double W2 = Power(G, 2) * 2 * (1 / fluid.d.rho - 1 / fluid.b.rho);
				double PfTP = (PfTPa * fE + W2);
				//Contribution of Subcooling section
				double PfL = 4 * fs * (coil.length * coil.passCount * SubCoolingAreaRatio / coil.tubeDiameterInternal) * Power(G, 2) * (1 / (2 * fluid.o.rho));

				//'---------------Return bend
				double Fn = 4 * fs * (Math.PI * L / coil.tubeDiameterInternal) * Power(G, 2) / (2 * fluid.b.rho);
				double Fp = 4 * fg * (Math.PI * L / coil.tubeDiameterInternal) * Power(G, 2) / (2 * fluid.d.rho);
				double FF = (Fn + 2 * x * (Fp - Fn)) * Power(1 - x, 1.0 / 3) + Fp * Power(x, 3);
				double MrB = 6.5e-3 * Power(G * x * coil.tubeDiameterInternal / fluid.d.mu, 0.54) * Power(1.0 / x - 1, 0.21) * Power(fluid.b.rho / fluid.d.rho, 0.34) * Power(2 * L / coil.tubeDiameterInternal, -0.67);
				double PfTPb = FF * MrB * (coil.passCount - 1) * TwoPhaseAreaRatio;

				//Contribution of Superheating section
				double PfSB = (coil.passCount - 1) * SuperHeatingAreaRatio * (4 * fg * coil.tubeBendCoefficient) * Power(G, 2) * (1 / (2 * fluid.i.rho));
				//Contribution of Subcooling section
				double PfLB = (coil.passCount - 1) * SubCoolingAreaRatio * (4 * fs * coil.tubeBendCoefficient) * Power(G, 2) * (1 / (2 * fluid.o.rho));

				dP = PfTP + PfL + PfTPb + PfLB + PfS + PfSB;
			}

			return dP;
		}


		#endregion Private
	}
}
