/*
 * Solves an evaporator coil twice, once with a dry surface and once with a condensing (wet)
 * surface, each with and without a superheated refrigerant section. Each case is solved by nested
 * fixed-point loops on effectiveness and refrigerant mass flow. Every pass calls
 * EvaporatorResistance or EvaporatorResistanceSuperHeating, because the refrigerant-side
 * resistance depends on the current duty and flow. The dry result is kept when its duty exceeds
 * the wet one or a wet loop falls back to dry. The chosen result is written into the coil, air and
 * fluid objects, and outlet air state, LMTD and the global coefficient are then derived from
 * coil.Q.
 */
using System;
using Calterex;

namespace Calterex.LordeRio
{
	public partial class Coil : Coil_Interface
	{
		//Methof for Evaporator Coil analysis ===============

		private void EvaporatorNoFluidFlow(defs.Air air, defs.Fluid fluid, defs.Coil coil, bool FirstCall)
		{
			double Te = fluid.r.Tevaporation_K;
			double Hdew = AirCalculations.H(air.i.Tdew_K, air.i.w);
			double Hsaturated = AirCalculations.H(fluid.r.Tevaporation_K, 100, air.Patmosphere);

			// Slope of air enthalpy against temperature between the inlet state and its dew point,
			// used as an effective specific heat. For example, an enthalpy gap of 10050 over 10 K
			// gives 1005. Ca is the matching air capacity rate.
			double ma = (air.i.H - Hdew) / (double)(air.i.T - air.i.Tdew);
			double Ca = air.mf * ma;

			// Air-side resistances for a fully wetted and for a dry surface; every branch below
			// reuses them.
			double RairWet = AirDPEvaporator(defs.Condensation.Full, air, coil, fluid.r.Tevaporation_K);
			double RairDry = AirDPEvaporator(defs.Condensation.NoCondensation, air, coil, fluid.r.Tevaporation_K);

			// Holders for the dry result, with or without superheat, which is compared with the
			// wet result at the end.
			double q = 0;//heat transfer between fluid and air
			double s = 0;//massflow of fluid
			double r = 0;//Exit air temperature from evaporator
			double v = 0;//tube surface temperature
			double w = 0;//air humidity ratio
			double x = 0;//superheating part of the tube
			double y = 0;//two phase part of the tube

			double QWet = 0;
			double bypassWet = 0;
			double mfWet = 0;
			double HoWet = 0;
			double HsurfaceWet = 0;
			double superHeatRatioWet = 0;
			double twoPhaseRatioWet = 0;
			bool useDry = false;
			// Superheat exists when the requested outlet enthalpy is above fluid.d.H; that
			// difference times the mass flow is the superheat duty.
			bool HasSh = fluid.o.H > fluid.d.H;  //If there is superheat or not in the suction line of the evaporator

			//dry coil without superheating
			double Qdry = 0;
			double mfDry = 0;
			double Tout = 0;
			double eps = 0.1;
			// Largest possible dry duty, with the air cooled all the way to the evaporation
			// temperature. The surface temperature starts halfway between air inlet and
			// evaporation and is refined each pass.
			double Qmax = Ca * (air.i.T_K - Te);
			double Tsurface = (air.i.T_K + fluid.r.Tevaporation_K) / 2;
			int maxIter = 100;
			double Re;
			// Dry, fully two-phase tube: fixed-point iteration on effectiveness starting at 0.1.
			// Each pass turns eps into duty and refrigerant flow and gets the boiling resistance
			// for that load. The refrigerant is treated as infinite capacity, so eps = 1 -
			// exp(-NTU). Convergence means a relative change under 0.00005 percent; 99 passes
			// without it throw.
			for (int iter = 1; iter < maxIter; iter++)
			{
				Qdry = eps * Qmax;
				mfDry = Qdry / (fluid.o.H - fluid.i.H);
				double Rfluid = EvaporatorResistance(Qdry, mfDry, 1, Tsurface, fluid, coil, out Re);
				double UA = CalculateUA(RairDry, coil.tubeResistance, Rfluid);
				double NTU = UA / Ca;
				double epsNew = 1 - exp(-NTU);
				// Outlet air uses this pass's eps, not epsNew. The surface sits above Te by the
				// refrigerant share of total resistance times the driving difference, and this
				// feeds the next resistance call.
				Tout = air.i.T_K - eps * (air.i.T_K - Te);
				Tsurface = Te + Rfluid * UA * (Tout - Te);
				double err = Math.Abs((epsNew - eps) * 100 / eps);
				if (err < 0.00005) break;
				eps = epsNew;
				if (iter == maxIter - 1) throw new CalterexException(Language.Message.EvaporatorDryNoShOutRange, 1017);
			}
			q = Qdry;
			s = mfDry;
			r = Tout;
			v = Tsurface;
			w = air.i.w;
			// Dry defaults: no superheat area, and the whole tube is two-phase.
			x = 0;
			y = 1;

			//dry coil with superheating
			if (HasSh)
			{
				double M1New = 0;
				double Qsh = 0;
				double shRatio = 0;
				double tpRatio = 0;
				double Qtp = 0;
				double ToutSh = 0;
				double TsurfaceSh = 0;
				double M1 = s;
				int k1 = 200;
				int k2 = 100;

				// Outer loop on refrigerant mass flow M1, seeded by the dry no-superheat flow. Its
				// effectiveness against Cmin gives NTUsh, and NTUsh·Cmin/UAsh is the share of tube
				// area the superheat needs; the rest is two-phase. An effectiveness above 1
				// throws.
				for (int kc1 = 1; kc1 < k1; kc1++)
				{
					double Cmin, Cr;
					CalculateCMinimum(air.mf, ma, M1, fluid.d.Cp, out Cmin, out Cr);
					Qsh = M1 * (fluid.o.H - fluid.d.H);
					double epsSh = Qsh / (Cmin * (air.i.T_K - Te));
					if (epsSh > 1) throw new CalterexException(Language.Message.SuperHeatingTempTooHigh, 44);
					double NTUsh = CalculateNTU(epsSh, Cr);
					double RfluidSh = EvaporatorResistanceSuperHeating(M1, fluid, coil);
					double UAsh = CalculateUA(RairDry, coil.tubeResistance, RfluidSh);
					shRatio = NTUsh * Cmin / UAsh;
					tpRatio = 1 - shRatio;
					// Air reaching the two-phase part is already cooled by the superheat duty. For
					// example, a 300 K inlet, Qsh 500 W and Ca 1000 W/K give 299.5 K.
					double TairTp = air.i.T_K - Qsh / Ca;
					double epsTp = 0.5;
					TsurfaceSh = (air.i.T_K + fluid.r.Tevaporation_K) / 2;
					// The inner loop is the dry two-phase iteration limited to tpRatio of the
					// area, with M1 held fixed. The new M1 is then the total duty over the full
					// enthalpy rise. There are at most 199 outer and 100 inner passes before
					// throwing.
					for (int kc2 = 0; kc2 < k2; kc2++)
					{
						Qtp = epsTp * (air.mf * ma * (TairTp - Te));
						double Rtp = EvaporatorResistance(Qtp, M1, 1, TsurfaceSh, fluid, coil, out Re);
						double UAtp = CalculateUA(RairDry, coil.tubeResistance, Rtp);
						double NTUtp = UAtp * tpRatio / Ca;
						double epsTpNew = 1 - exp(-NTUtp);
						ToutSh = TairTp - epsTp * (TairTp - Te);
						TsurfaceSh = Te + Rtp * UAtp * (ToutSh - Te);
						double errTp = Math.Abs((epsTpNew - epsTp) * 100 / epsTp);
						if (errTp < 0.00005) break;
						epsTp = epsTpNew;
						if (kc2 == k2 - 1) throw new CalterexException(Language.Message.EvaporatorDryShOutRange, 1017);
					}
					M1New = (Qsh + Qtp) / (fluid.o.H - fluid.i.H);
					double errM = Math.Abs((M1New - M1) * 100 / M1);
					if (errM < 0.00005) break;
					M1 = M1New;
					if (kc1 == k1 - 1) throw new CalterexException(Language.Message.EvaporatorDryShOutRange, 1017);
				}
				q = Qtp + Qsh;
				s = M1New;
				r = ToutSh;
				v = TsurfaceSh;
				w = air.i.w;
				x = shRatio / (shRatio + tpRatio);
				y = tpRatio / (shRatio + tpRatio);
			}

			// Saturated enthalpies one kelvin above and below a temperature give a
			// central-difference slope of the saturation curve per kelvin. It is taken first at
			// Te, then at each new surface temperature inside the wet loops.
			double Hsupersat1 = AirCalculations.H(fluid.r.Tevaporation_K + 1, 100, air.Patmosphere);
			double Hsaturated1 = AirCalculations.H(fluid.r.Tevaporation_K - 1, 100, air.Patmosphere);
			// Wet duty needs inlet air enthalpy above the saturated enthalpy at the evaporation
			// temperature. Otherwise both wet branches are skipped and QWet stays 0.
			double QmaxWet = air.mf * (air.i.H - Hsaturated);
			bool isWet = QmaxWet > 0;
			bool isWetSh = fluid.o.H > fluid.d.H && QmaxWet > 0;

			//wet coil without superheating
			if (isWet)
			{
				double Qw = 0;
				double mfW = 0;
				double NTUair = 0;
				double Hout = 0;
				double Hsurface = 0;
				double epsWet = 0.5;
				int maxWet = 100;
				// Wet iteration on an enthalpy basis. Cs is air flow times the saturation slope,
				// and the air resistance is scaled by ma/slope so NTUwet adds air, refrigerant and
				// tube resistances in enthalpy units. The refrigerant resistance uses v, the
				// surface temperature from the dry solution.
				for (int j = 0; j < maxWet; j++)
				{
					Qw = epsWet * QmaxWet;
					mfW = Qw / (fluid.o.H - fluid.i.H);
					double slope = (Hsupersat1 - Hsaturated1) / 2;
					double Cs = air.mf * slope;
					double RfluidWet = EvaporatorResistance(Qw, mfW, 1, v, fluid, coil, out Re);
					NTUair = 1 / (RairWet * air.mf * ma);
					double NTUwet = 1 / (Cs * (RairWet * (ma / slope) + RfluidWet + coil.tubeResistance));
					double epsWetNew = 1 - exp(-NTUwet);
					Hout = air.i.H - epsWetNew * (air.i.H - Hsaturated);
					// Inverts Hout = Hsurface + (Hin - Hsurface)·exp(-NTUair) to get the surface
					// enthalpy. Its temperature then updates the saturation slope for the next
					// pass.
					Hsurface = air.i.H + (Hout - air.i.H) / (1 - exp(-NTUair));
					double Tsurf = CalculateTemperatureFromEnthalpy(Hsurface, 50, air.i.T_K, air.Patmosphere);
					Hsupersat1 = AirCalculations.H(Tsurf + 1, 100, air.Patmosphere);
					Hsaturated1 = AirCalculations.H(Tsurf - 1, 100, air.Patmosphere);
					double errWet = Math.Abs((epsWetNew - epsWet) * 100 / epsWet);
					if (errWet < 0.00005) break;
					epsWet = epsWetNew;
					// Without convergence, a dry-solution surface warmer than the inlet dew point
					// makes the coil count as dry; otherwise it throws.
					if (j == maxWet - 1)
					{
						if (v > air.i.Tdew_K)
						{
							useDry = true;
							break;
						}
						throw new CalterexException(Language.Message.EvaporatorWetNoShOutRange, 1017);
					}
				}
				QWet = Qw;
				mfWet = mfW;
				HoWet = Hout;
				HsurfaceWet = Hsurface;
				// Bypass factor, the share of air leaving at inlet conditions; it is used below to
				// mix the outlet temperature.
				bypassWet = exp(-NTUair);
				superHeatRatioWet = 0;
				twoPhaseRatioWet = 1;
			}

			//wet coil with superheating
			if (isWetSh && !useDry)
			{
				// Wet superheat: outer loop on M1 starting from the wet flow. This branch is
				// skipped when the wet loop already chose dry.
				double M1 = mfWet;
				double M1New = 0;
				double Qsh = 0;
				double shRatio = 0;
				double tpRatio = 0;
				double Qtp = 0;
				double Hout = 0;
				double Hsurface = 0;
				int k1 = 200;
				int k2 = 100;
				for (int kc1 = 0; kc1 < k1; kc1++)
				{
					Qsh = M1 * (fluid.o.H - fluid.d.H);
					double epsSh = Qsh / (air.mf * (air.i.H - Hsaturated));
					double Tsh = (fluid.o.H - fluid.d.H) / fluid.d.Cp + Te;
					double Hsh = AirCalculations.H(Tsh, 100, air.Patmosphere);
					double Cs;
					// Saturated capacity rate for the superheat section. When the superheated
					// vapour is above the dew point, it uses the chord from inlet air to
					// saturation at Te; otherwise it uses the saturation-curve chord between Tsh
					// and Te.
					if (Tsh > air.i.Tdew_K)
						Cs = (air.i.H - Hsaturated) / (air.i.T_K - Te) * air.mf;
					else
						Cs = (Hsh - Hsaturated) / (Tsh - Te) * air.mf;
					double Cfluid = M1 * fluid.d.Cp;
					double Cr = Cs / Cfluid;
					double NTUsh = CalculateNTU(epsSh, Cr);
					// A NaN NTU, or a superheat needing more NTU than the tube provides, means
					// there is no wet superheated solution, so the dry one is used.
					if (double.IsNaN(NTUsh))
					{
						useDry = true;
						break;
					}
					double NTUair = 1 / (RairWet * air.mf * air.i.Cp);
					double RfluidSh = EvaporatorResistanceSuperHeating(M1, fluid, coil);
					double NTUfluid = 1 / (RfluidSh * M1 * fluid.d.Cp);
					// Overall NTU of the superheat section, combining air-side and
					// refrigerant-side NTU weighted by Cr. shRatio is the fraction the superheat
					// consumes.
					double NTUtotal = NTUair / (1 + Cr * (NTUair / NTUfluid));
					shRatio = NTUsh / NTUtotal;
					if (NTUsh > NTUtotal)
					{
						useDry = true;
						break;
					}
					tpRatio = 1 - shRatio;
					// Air enthalpy entering the two-phase part after the superheat section removed
					// epsSh of the maximum wet duty.
					double HairTp = air.i.H - epsSh * (air.i.H - Hsaturated);
					double epsTp = 0.5;
					for (int kc2 = 0; kc2 < k2; kc2++)
					{
						Qtp = epsTp * air.mf * (HairTp - Hsaturated);
						double slope = (Hsupersat1 - Hsaturated1) / 2;
						double CsTp = air.mf * slope;
						double Rtp = EvaporatorResistance(Qtp, M1, 1, v, fluid, coil, out Re);
						double NTUtp = tpRatio / (CsTp * (RairWet * (ma / slope) + Rtp));
						double epsTpNew = 1 - exp(-NTUtp);
						Hout = HairTp - epsTp * (HairTp - Hsaturated);
						// Same inversion as the no-superheat wet case, with the air NTU reduced to
						// the two-phase area share.
						Hsurface = HairTp + (Hout - HairTp) / (1 - exp(-tpRatio / (RairWet * Ca)));
						double Tsurf = CalculateTemperatureFromEnthalpy(Hsurface, 10, air.i.T_K, air.Patmosphere);
						Hsupersat1 = AirCalculations.H(Tsurf + 1, 100, air.Patmosphere);
						Hsaturated1 = AirCalculations.H(Tsurf - 1, 100, air.Patmosphere);
						double errTp = Math.Abs((epsTpNew - epsTp) * 100 / epsTp);
						if (errTp < 0.00005) break;
						epsTp = epsTpNew;
						if (kc2 == k2 - 1) throw new CalterexException(Language.Message.EvaporatorWetShOutRange, 1017);
					}
					M1New = (Qsh + Qtp) / (fluid.o.H - fluid.i.H);
					double errM = Math.Abs((M1New - M1) * 100 / M1);
					if (errM < 0.00005) break;
					M1 = M1New;
					// Same fallback as the no-superheat wet loop: a dry-solution surface above the
					// dew point selects dry instead of throwing.
					if (kc1 == k1 - 1)
					{
						if (v > air.i.Tdew_K)
						{
							useDry = true;
							break;
						}
						throw new CalterexException(Language.Message.EvaporatorWetShOutRange, 1017);
					}
				}
				QWet = Qsh + Qtp;
				mfWet = M1New;
				HoWet = Hout;
				HsurfaceWet = Hsurface;
				superHeatRatioWet = shRatio / (shRatio + tpRatio);
				twoPhaseRatioWet = tpRatio / (shRatio + tpRatio);
				bypassWet = exp(-tpRatio / (RairWet * air.mf * air.i.Cp));
			}

			// The dry result is all sensible heat and leaves air humidity unchanged. r is in
			// kelvin, hence the 273.15 subtraction.
			if (q > QWet || useDry)
			{
				coil.Q = q;
				coil.Qs = q;
				coil.Ql = 0;
				fluid.mf = s;
				air.o.T = r - 273.15;
				air.o.w = w;
				coil.Condensation = defs.Condensation.NoCondensation;
				fluid.r.tubeSuperHeatingRatio = x;
				fluid.r.tubeTwoPhaseRatio = y;
			}
			else
			{
				double Hs = HsurfaceWet;
				double Ts = CalculateTemperatureFromEnthalpy(Hs, 50, air.i.T_K, air.Patmosphere);
				// Outlet air temperature mixes surface and inlet by the bypass factor. For
				// example, a 280 K surface, 300 K inlet and bps 0.2 give 284 K.
				air.o.T_K = Ts + bypassWet * (air.i.T_K - Ts);
				// Humidity ratio from outlet enthalpy, converted from J/kg to kJ/kg, using the
				// moist-air relation. For example, 40000 J/kg at 15 °C gives (40 - 15.09)/2528.9 ≈
				// 0.00985.
				air.o.w = (HoWet / 1000 - 1.006 * (air.o.T_K - 273.15)) / (2501 + 1.86 * (air.o.T_K - 273.15));
				coil.bps = bypassWet;
				double Hdry = AirCalculations.H(air.i.T_K, air.o.w);
				coil.Q = QWet;
				// Sensible part: enthalpy of air at inlet temperature and outlet humidity, minus
				// outlet enthalpy. The latent part is the rest of the total.
				coil.Qs = air.mf * (Hdry - HoWet);
				coil.Ql = coil.Q - coil.Qs;
				fluid.mf = mfWet;
				fluid.r.tubeSuperHeatingRatio = superHeatRatioWet;
				fluid.r.tubeTwoPhaseRatio = twoPhaseRatioWet;
				coil.Condensation = defs.Condensation.Full;
			}

			// Refrigerant outlet temperature and volume flow are set for either branch; vf uses
			// the fluid.b density.
			fluid.o.T = fluid.r.Tevaporation + fluid.r.Tsuperheating;
			fluid.vf = fluid.mf / fluid.b.rho;

			//sporlan distributor and fluid error message
			try
			{
				// The distributor helper is created on first use and kept in a field. Any
				// exception becomes a Result flagged with Error and the message, so the coil
				// solution still completes.
				if (sporlanObject == null) sporlanObject = new Sporlan();
				coil.distributor = sporlanObject.GetDistributorProperties(fluid.r.RefigirantName, coil, fluid.r.Tevaporation_K, fluid.r.Tcondensation_K - fluid.r.Tsubcooling, coil.circuitCount, coil.Q, coil.height, "7/8");
			}
			catch (Exception ex)
			{
				coil.distributor = new Sporlan.Result();
				coil.distributor.ErrorDescription = ex.Message;
				coil.distributor.Error = true;
			}

			// Outlet enthalpy comes from the energy balance on the chosen duty, then relative
			// humidity and wet-bulb from outlet temperature and humidity.
			air.o.H = air.i.H - coil.Q / air.mf;
			air.o.phi = AirCalculations.phi1(air.o.T_K, air.o.w, air.Patmosphere);
			air.o.Twb_K = AirCalculations.Twb(air.o.T_K, air.o.phi, air.Patmosphere);
			air.dP = AirdP(air, coil);
			// Log-mean temperature difference against the constant evaporation temperature, in
			// Celsius. For example, inlet 27, outlet 12 and evaporation 5 give (22 - 7)/ln(22/7) ≈
			// 13.1 K. The global coefficient is duty over exchange surface and this LMTD.
			air.LMTD = (air.i.T - fluid.r.Tevaporation - (air.o.T - fluid.r.Tevaporation)) / Math.Log((air.i.T - fluid.r.Tevaporation) / (air.o.T - fluid.r.Tevaporation));
			coil.globalExchangeCoefficient = coil.Q / (coil.surfaceExchange * air.LMTD);
		}

		/// <summary>
		/// Refrigerant pressure drop summing straight-tube and return-bend losses for the
		/// superheated and two-phase length shares. G is mass flux per circuit cross-section.
		/// Grooved evaporator tubes use roughness-based and groove-dependent friction; other tubes
		/// scale a liquid-only loss by a two-phase multiplier and add acceleration. Quality X is
		/// fluid.r.X, with fluid.b on the liquid side, fluid.d on the vapour side and fluid.o for
		/// superheated density.
		/// </summary>
		private double dPTubeEvap(double MassFlow, double TwoPhaseAreaRatio, double SuperHeatingAreaRatio, defs.Fluid fluid, defs.Coil coil)
		{
			double dP;
			double bendRadius = coil.XT / 2;
			double X = fluid.r.X;
			double G = MassFlow / (coil.circuitCount * pi * Power(coil.tubeDiameterInternal, 2) / 4);

			if (coil.type == defs.CoilType.Evaporator && coil.tubeIsGrooved)
			{
				double Dh = coil.tubeGrooved.tubeDiameterHydraulicFluidSide;
				double roughness = 0.18 * (coil.tubeGrooved.grooveHeight / coil.tubeGrooved.TipDiameter) * Power(0.1 + coil.tubeGrooved.helixCos, -1);
				double ReL = G * Dh / fluid.b.mu;
				double ReV = G * Dh / fluid.d.mu;
				double fL, fV;
				// The liquid Reynolds number picks the regime for both phases. Below 2000 they use
				// 16/Re; above it, each takes the larger of the smooth-tube and roughness values.
				if (ReL < 2000)
				{
					fL = 16 / ReL;
					fV = 16 / ReV;
				}
				else
				{
					double fLsmooth = 0.079 * Power(ReL, -0.25);
					fL = 0.25 * Power(1.74 - 2 * Math.Log10(2 * roughness), -2);
					fL = Math.Max(fLsmooth, fL);
					double fVsmooth = 0.079 * Power(ReV, -0.25);
					fV = 0.25 * Power(1.74 - 2 * Math.Log10(2 * roughness), -2);
					fV = Math.Max(fVsmooth, fV);
				}
				double dPsh = 4 * fV * (coil.length * coil.passCount * SuperHeatingAreaRatio / Dh) * Power(G, 2) * (1 / (2 * fluid.o.rho));
				// Latent enthalpy over tube length times gravity, raised to 0.211 inside the
				// two-phase friction factor.
				double boiling = (fluid.d.H - fluid.b.H) / (coil.length * GravityConstant);
				double ReLo = G * Dh / fluid.b.mu;
				double heightExponent = -(coil.tubeGrooved.grooveHeight / (0.003 * coil.tubeDiameterInternal));
				double reExponent = -(1 / (4.16 + 532 * coil.tubeGrooved.grooveHeight / coil.tubeDiameterInternal));
				double fTp = (0.002275 + 0.00933 * Math.Exp(heightExponent)) * Power(ReLo, reExponent) * Power(boiling, 0.211);
				// Two-phase drop: a friction term over the two-phase length plus a
				// density-difference term, both times G squared.
				double dPtp = (fTp * coil.length * coil.passCount * TwoPhaseAreaRatio * ((fluid.d.rho + fluid.b.rho) / (fluid.b.rho * fluid.d.rho)) / Dh + (fluid.d.rho - fluid.b.rho) / (fluid.d.rho * fluid.b.rho)) * Power(G, 2);
				double dPbendL = 4 * fL * (pi * bendRadius / Dh) * Power(G, 2) / (2 * fluid.b.rho);
				double dPbendV = 4 * fV * (pi * bendRadius / Dh) * Power(G, 2) / (2 * fluid.d.rho);
				// Bend loss blends liquid and vapour single-phase bend losses by quality, then is
				// scaled by bendFactor and by passCount - 1 bends on the two-phase share.
				double dPbendMix = (dPbendL + 2 * X * (dPbendV - dPbendL)) * Power(1 - X, 1.0 / 3) + dPbendV * Power(X, 3);
				double bendFactor = 6.5 * Power(10, -3) * Power(G * X * Dh / fluid.d.mu, 0.54) * Power(1 / X - 1, 0.21) * Power(fluid.b.rho / fluid.d.rho, 0.34) * Power(2 * bendRadius / Dh, -0.67);
				double dPbendsTp = dPbendMix * bendFactor * (coil.passCount - 1) * TwoPhaseAreaRatio;
				double dPbendsSh = (coil.passCount - 1) * SuperHeatingAreaRatio * (4 * fV * coil.tubeBendCoefficient) * Power(G, 2) * (1 / (2 * fluid.o.rho));
				dP = dPtp + dPsh + dPbendsTp + dPbendsSh;
			}
			else
			{
				double D = coil.tubeDiameterInternal;
				double ReL = G * D / fluid.b.mu;
				double ReV = G * D / fluid.d.mu;
				double fL, fV;
				if (ReL < 2100)
				{
					fL = 16 / ReL;
					fV = 16 / ReV;
				}
				else
				{
					fL = Power(1.58 * Math.Log(ReL) - 3.28, -2);
					fV = Power(1.58 * Math.Log(ReV) - 3.28, -2);
				}
				// Homogeneous density from quality. For example, X 0.5, vapour 20 and liquid 1200
				// kg/m³ give 1/(0.025 + 0.000417) ≈ 39.3.
				double rhoHomogeneous = Power(X / fluid.d.rho + (1 - X) / fluid.b.rho, -1);
				double We = Power(G, 2) * D / (fluid.b.SurfaceTension * rhoHomogeneous);
				double Hfactor = Power(fluid.b.rho / fluid.d.rho, 0.91) * Power(fluid.d.mu / fluid.b.mu, 0.19) * Power(1 - fluid.d.mu / fluid.b.mu, 0.7);
				double Ffactor = Power(X, 0.78) * Power(1 - X, 0.224);
				double Efactor = Power(1 - X, 2) + Power(X, 2) * fluid.b.rho * fV / (fluid.d.rho * fL);
				double Fr = Power(G, 2) / (GravityConstant * D * Power(rhoHomogeneous, 2));
				// Two-phase multiplier on the liquid-only drop, built from density, viscosity,
				// quality, Froude and Weber groups.
				double phi2 = Efactor + 3.24 * Ffactor * Hfactor / (Power(Fr, 0.045) * Power(We, 0.035));
				double dPliquidOnly = 4 * fL * (coil.length * coil.passCount * TwoPhaseAreaRatio / D) * Power(G, 2) * (1 / (2 * fluid.b.rho));
				double dPtp = dPliquidOnly * phi2;
				double dPsh = 4 * fV * (coil.length * coil.passCount * SuperHeatingAreaRatio / D) * Power(G, 2) * (1 / (2 * fluid.o.rho));
				// Acceleration drop from the change from liquid to vapour density.
				double dPacceleration = Power(G, 2) * 2 * (1 / fluid.d.rho - 1 / fluid.b.rho);
				double dPstraight = dPtp + dPsh + dPacceleration;
				double dPbendL = 4 * fL * (pi * bendRadius / D) * Power(G, 2) / (2 * fluid.b.rho);
				double dPbendV = 4 * fV * (pi * bendRadius / D) * Power(G, 2) / (2 * fluid.d.rho);
				double dPbendMix = (dPbendL + 2 * X * (dPbendV - dPbendL)) * Power(1 - X, 1.0 / 3) + dPbendV * Power(X, 3);
				double bendFactor = 6.5 * Power(10, -3) * Power(G * X * D / fluid.d.mu, 0.54) * Power(1 / X - 1, 0.21) * Power(fluid.b.rho / fluid.d.rho, 0.34) * Power(2 * bendRadius / D, -0.67);
				double dPbendsTp = dPbendMix * bendFactor * (coil.passCount - 1) * TwoPhaseAreaRatio;
				double dPbendsSh = (coil.passCount - 1) * SuperHeatingAreaRatio * (4 * fV * coil.tubeBendCoefficient) * Power(G, 2) * (1 / (2 * fluid.o.rho));
				dP = dPstraight + dPbendsTp + dPbendsSh;
			}
			return dP;
		}

		/// <summary>
		/// Boiling-side resistance, 1/(htp·π·Di·L) over the full tube length. Heat flux is Capacity
		/// over inner area divided by ftp, so ftp below 1 puts the load on part of the tube. Re is
		/// returned from total mass flux and liquid viscosity. Smooth tubes add E-enhanced
		/// convection to S-suppressed nucleate boiling; grooved tubes add groove-corrected
		/// convective and nucleate terms.
		/// </summary>
		private double EvaporatorResistance(double Capacity, double MassFlow, double ftp, double Twodrytp, defs.Fluid fluid, defs.Coil coil, out double Re)
		{
			double G = MassFlow / (coil.circuitCount * pi * Power(coil.tubeDiameterInternal, 2) / 4);
			Re = G * coil.tubeDiameterInternal / fluid.b.mu;

			if (!coil.tubeIsGrooved)
			{
				double Xtt = Power((1 - fluid.r.X) / fluid.r.X, 0.9) * Power(fluid.d.rho / fluid.b.rho, 0.5) * Power(fluid.b.mu / fluid.d.mu, 0.1);
				double area = pi * coil.tubeDiameterInternal * coil.tubeLengthTotal;
				double ReL = G * (1 - fluid.r.X) * coil.tubeDiameterInternal / fluid.b.mu;
				// Boiling number: heat flux over mass flux times latent heat.
				double Bo = Capacity / (area * ftp) / (G * (fluid.d.H - fluid.b.H));
				double E = 1 + 24000 * Power(Bo, 1.16) + 1.37 * Power(Xtt, -0.86);
				double S = Power(1 + 1.15 * Power(10, -6) * Power(E, 2) * Power(ReL, 1.17), -1);
				double hL = 0.023 * Power(ReL, 0.8) * Power(fluid.b.Pr, 0.4) * (fluid.b.k / coil.tubeDiameterInternal);
				double hNB = 55 * Power(fluid.r.Pevaporation / fluid.r.Pcritical, 0.12) * Power(-Math.Log10(fluid.r.Pevaporation / fluid.r.Pcritical), -0.55) * Power(fluid.MassMolar, -0.5) * Power(Capacity / (area * ftp), 0.67);
				double htp = E * hL + S * hNB;
				return 1 / (htp * pi * coil.tubeDiameterInternal * coil.tubeLengthTotal);
			}
			else
			{
				double TipDiameter = coil.tubeGrooved.TipDiameter;
				double Bond = GravityConstant * fluid.b.rho * coil.tubeGrooved.grooveHeight * pi * TipDiameter / (8 * fluid.b.SurfaceTension * coil.tubeGrooved.grooveCount);
				double Fr = Power(G, 2) / (Power(fluid.d.rho, 2) * GravityConstant * TipDiameter);
				// Rx enlarges the heat-flux area used for nucleate boiling in grooved tubes, yet
				// the returned resistance still uses the smooth inner area.
				double Rx = (2 * coil.tubeGrooved.grooveHeight * coil.tubeGrooved.grooveCount * (1 - coil.tubeGrooved.apexSin) / (pi * TipDiameter * coil.tubeGrooved.apexCos) + 1) / coil.tubeGrooved.helixCos;

				double coefXtt = 1.516;
				double expXtt = 1.161;
				double expDiameterNb = -1.764;
				double expArea = 2.622;
				double expBondFroude = -0.2158;
				double expDiameterConv = 0.5927;
				double expMassFlux = 0.0582;

				// Diameter and mass-flux corrections are referenced to 0.01 and 100, so each
				// equals 1 at that value.
				double diameterNb = Power(0.01 / TipDiameter, expDiameterNb);
				double diameterConv = Power(0.01 / TipDiameter, expDiameterConv);
				double massFluxConv = Power(100 / G, expMassFlux);
				double NuBase = 0.023 * Power(G * TipDiameter / fluid.b.mu, 0.8) * Power(fluid.b.Pr, 0.4) * Power(1 - fluid.r.X + 2.63 * fluid.r.X * Power(fluid.b.rho / fluid.d.rho, 0.5), 0.8);
				double hConv = fluid.b.k / TipDiameter * NuBase * Power(Rx, expArea) * Power(Bond * Fr, expBondFroude) * diameterConv * massFluxConv;

				double Xtt = Power((1 - fluid.r.X) / fluid.r.X, 0.9) * Power(fluid.d.rho / fluid.b.rho, 0.5) * Power(fluid.b.mu / fluid.d.mu, 0.1);
				double Fnb = coefXtt * Power(Xtt, expXtt);
				double molarMass = fluid.MassMolar;
				double Preduced = fluid.r.Pevaporation / fluid.r.Pcritical;
				double area = pi * coil.tubeDiameterInternal * coil.tubeLengthTotal * Rx;
				double hNB = 55 * Power(Preduced, 0.12) * Power(-Math.Log10(Preduced), -0.55) * Power(molarMass, -0.5) * Power(Capacity / (area * ftp), 0.67) * Fnb * diameterNb;
				double htp = hNB + hConv;
				return 1 / (htp * pi * coil.tubeDiameterInternal * coil.tubeLengthTotal);
			}
		}

		/// <summary>
		/// Superheated vapour resistance over the full tube length, from fluid.d properties. Below
		/// Re 1800, the Nusselt number blends developing flow over the entrance length with 3.66
		/// beyond it, or uses the developing value alone when the entrance exceeds the circuit
		/// length. Above 1800 it uses a turbulent correlation with friction factor f. Grooved
		/// evaporator tubes multiply h by a seventh-power blend of 1 and a groove term.
		/// </summary>
		private double EvaporatorResistanceSuperHeating(double MassFlow, defs.Fluid fluid, defs.Coil coil)
		{
			double G = MassFlow / (coil.circuitCount * pi * Power(coil.tubeDiameterInternal, 2) / 4);
			double Re = G * coil.tubeDiameterInternal / fluid.d.mu;
			double Nu = 0;
			if (Re < 1800)
			{
				double entranceLength = 0.033 * Re * fluid.d.Pr * coil.tubeDiameterInternal;
				double NuDeveloping = 1.86 * Power(Re * fluid.d.Pr * coil.tubeDiameterInternal, 1.0 / 3) * Power(coil.circuitLength, 2.0 / 3) / (2.0 / 3) / coil.circuitLength;
				if (entranceLength > coil.circuitLength)
					Nu = NuDeveloping;
				else
					Nu = entranceLength / coil.circuitLength * NuDeveloping + (1 - entranceLength / coil.circuitLength) * 3.66;
			}
			else
			{
				double f = Power(0.79 * Math.Log(Re) - 1.64, -2);
				Nu = f / 8 * (Re - 1000) * fluid.d.Pr / (1 + 12.7 * Power(f / 8, 0.5) * (Power(fluid.d.Pr, 2.0 / 3) - 1));
			}
			double h = Nu * fluid.d.k / coil.tubeDiameterInternal;
			if (coil.type == defs.CoilType.Evaporator && coil.tubeIsGrooved)
			{
				double enhancement = Power(1 + Power(2.64 * Power(Re, 0.036) * Power(coil.tubeGrooved.grooveHeight / coil.tubeDiameterInternal, 0.212) * Power(coil.tubeGrooved.grooveDistance / coil.tubeDiameterInternal, -0.21) * Power(coil.tubeGrooved.helix / 90.0, 0.29) * Power(fluid.d.Pr, -0.024), 7), 1.0 / 7);
				h *= enhancement;
			}
			return 1 / (h * pi * coil.tubeDiameterInternal * coil.tubeLengthTotal);
		}
	}
}
