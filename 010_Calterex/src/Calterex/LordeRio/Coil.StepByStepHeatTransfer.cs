/*
 * Computes per-interval air-side and fluid-side quantities for a coil split into NrOfIntervals
 * slices. point[i] holds the state at slice boundaries (NrOfIntervals + 1 entries), and
 * interval[i] is the slice between point[i] and point[i+1]. StepByStepAirAndFluidProperties fills
 * air and fluid properties at each point, including the air enthalpy H that
 * StepByStepAirSideHeatTransfer differences to derive hAir per interval.
 * StepByStepCoolingGradientCalculation and StepByStepOverallHeatTransferCoefficient combine that
 * hAir with each interval's hFluid and the coil's tube and fouling resistances.
 * StepByStepFluidSidedPTube turns fluid properties into an area-weighted tube pressure drop.
 * Further helpers read material constants, pull values out of object arrays by name via
 * reflection, and look up or interpolate water and mixture properties and freezing points.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Data;
using Calterex;

namespace Calterex.LordeRio
{
    /// <summary>
    /// The calculation core.
    /// </summary>
    public partial class Coil : Coil_Interface
    {
        #region StepByStepAirSideHeatTransfer

        /// <summary>
        /// Air heat transfer coefficient calculation step by step method
        /// </summary>
        /// <param name="NrOfIntervals">Number of intervals</param>
        /// <param name="point">PointInformation</param>
        /// <param name="interval">IntervalInformation</param>
        /// <param name="air">Air</param>
        /// <param name="coil">Coil</param>
        private void StepByStepAirSideHeatTransfer(
            int NrOfIntervals,
            Coil.PointInformation[] point,
            Coil.IntervalInformation[] interval,
            Coil.defs.Air air,
            Coil.defs.Coil coil)
        {
            // Corrugation
            double C1 = 0;
            // Air-side coefficient per interval: geometry factors are built once, then each
            // interval uses air state averaged between its two points, optionally blended with a
            // water film for wet coolers and evaporators. A fin-channel coefficient hAir1 and a
            // tube-bank coefficient hAir2 are combined into interval[i-1].hAir and its reciprocal
            // alfaAir.
            double C2 = 0;
            double C3 = 0;
            // C2 from CorrugationFactors scales both hAir1 and hAir2 below.
            CorrugationFactors(coil, out C1, out C2, out C3);

            // Transverse and longitudinal pitch as multiples of the outer tube diameter; e.g. XT =
            // 25 mm, XL = 21.65 mm and D = 10 mm give A1star = 2.5 and B1star = 2.165.
            double A1star = coil.XT / coil.tubeDiameterExternal;
            double B1star = coil.XL / coil.tubeDiameterExternal;

            // Finner
            // static and orthogonal
            double Sigma = 0;
            double psi = 0;
            // Sigma is a free-flow ratio that divides the Reynolds number later. When B1star >= 1,
            // the open fraction across the tube row is multiplied by the open fraction between
            // fins, (finDistance - finThickness)/finDistance. Otherwise the product A1star*B1star
            // is used and fin thickness is ignored; e.g. A1star = 2.5 in the first branch gives 1
            // - pi/10 ≈ 0.686 before the fin factor.
            if (B1star >= 1)
            {
                Sigma = (1 - pi / (4 * A1star)) * ((coil.finDistance - coil.finThickness) / coil.finDistance);
            }
            else
            {
                Sigma = 1 - pi / (4 * A1star * B1star);
            }

            // dyn
            double A = 0.7 * (B1star / A1star - 0.3);
            double B = Power(Sigma, 1.5) * Power(B1star / A1star + 0.7, 2);
            // psi is the arrangement factor applied to every row after the first: inline uses A
            // and B above, while staggered depends only on B1star, e.g. B1star = 2 gives psi = 1 +
            // 2/6 ≈ 1.333.
            if (coil.tubePattern == Coil.defs.TubePattern.inline)
            {
                psi = 1 + A / B; // for inline
            }
            else
            {
                psi = 1 + 2 / (3 * B1star); // for staggered
            }

            // q
            double q = (1 + psi * (coil.rowCount - 1)) / coil.rowCount;

            // deq
            double DeqAir = pi / 2 * coil.tubeDiameterExternal;
            // q above averages the first row (factor 1) with the rowCount - 1 later rows weighted
            // by psi: rowCount 4 and psi 1.333 give (1 + 4)/4 = 1.25, and a single row gives q = 1
            // whatever psi is. AtotalForS is the bare outer tube area over tubeLengthTotal, the
            // reference for the externalAreaTotal ratios below.
            double AtotalForS = pi * coil.tubeDiameterExternal * coil.tubeLengthTotal;

            // i runs from 1 to NrOfIntervals so that each pass reads its bounding points i-1 and i
            // and writes interval[i-1]; point therefore needs NrOfIntervals + 1 entries.
            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                // variables
                double T_average_K_air = (point[i].air.T_K + point[i - 1].air.T_K) / 2;
                // The wall-film values stay at -1 unless the coil is a Cooler or Evaporator; they
                // are only read inside the condensation block, which is gated on the same two coil
                // types.
                double trx_kel = -1;
                double rho_Trx = -1;
                double mu_Trx = -1;
                double k_Trx = -1;
                double Cp_Trx = -1;
                // if not heater
                if (coil.type == Coil.defs.CoilType.Cooler || coil.type == Coil.defs.CoilType.Evaporator)
                {
                    // tube outer wall surface temperature
                    trx_kel = T_average_K_air;

                    // Wall temperature is taken as the mean air temperature but held at or above
                    // 273.17 K before the property lookup.
                    if (trx_kel <= 273.17)
                    {
                        trx_kel = 273.17;
                    }

                    FluidMixtures mixtures = new FluidMixtures();
                    FluidMixtures.MixtureDataPoint mixturePoint = new FluidMixtures.MixtureDataPoint();
                    // Fluid ID 0 with mixture ratio 0 is passed, so the wall-film properties come
                    // from the same mixture routine used for the tube fluid.
                    mixturePoint = mixtures.GetMixtureDataAllVariables(0, 0, trx_kel);

                    rho_Trx = mixturePoint.rho;
                    mu_Trx = mixturePoint.Viscosity;
                    k_Trx = mixturePoint.K;
                    Cp_Trx = mixturePoint.Cp;
                }

                double Pws = Coil.AirCalculations.Pws(T_average_K_air);

                double wstar = (point[i - 1].air.w + point[i].air.w) / 2;
                // wsStar is the humidity ratio at saturation for the mean air temperature at
                // atmospheric pressure; for every coil type except Heater the mean humidity ratio
                // wstar is capped at it before it enters density and velocity.
                double wsStar = Coil.AirCalculations.w(Pws, air.Patmosphere);

                // Saturation ratio wstar can't exceed the average of saturation and humidity ratio
                if (coil.type != Coil.defs.CoilType.Heater)
                    wstar = Math.Min(wstar, wsStar);

                // transport properties
                RefpropInterpolation.Result airTransport =
                    RefpropObject.TemperaturePressure(1, T_average_K_air, air.Patmosphere);
                // average H[J/kg]
                double HxStar = (point[i - 1].air.H - point[i].air.H) / (point[i - 1].air.T - point[i].air.T);

                // HxStar above is the enthalpy change per degree between the two points and is
                // used as the specific heat in Pr; equal end temperatures would make it divide by
                // zero. Viscosity and conductivity come from the transport lookup at the mean
                // temperature, while density comes from the moist-air expression below.
                double MuStar = airTransport.mu;

                // Moist-air density from atmospheric pressure, mean temperature and the capped
                // wstar; StepByStepAirAndFluidProperties uses the same expression at each point.
                double RoStar = 28.96 * air.Patmosphere / 8314.41 / T_average_K_air * (wstar + 1) /
                                 (1 + wstar * 28.96 / 18.02);

                // us below multiplies air.mf by (1 + wstar) before dividing by density, so the
                // water vapour carried with the air adds to the flow.
                double kStar = airTransport.k;

                // laskettava nopeus
                double us = air.mf * (1 + wstar) / RoStar;

                // if cooler and condensation
                if (interval[i - 1].condensation && (coil.type == Coil.defs.CoilType.Cooler || coil.type == Coil.defs.CoilType.Evaporator))
                {
                    // water film
                    double dw = point[i - 1].air.w - point[i].air.w;
                    // Wet surface: dw is the drop in humidity ratio across the interval, and
                    // specific heat and viscosity are blended linearly between air and wall film
                    // in the ratio (1 - dw) : dw.
                    HxStar = HxStar * (1 - dw) + Cp_Trx * dw;
                    MuStar = MuStar * (1 - dw) + mu_Trx * dw;

                    // Mwx turns the mass share dw into a volume share using both densities before
                    // density is blended; e.g. dw = 0.002, RoStar = 1.2 and rho_Trx = 1000 give
                    // Mwx ≈ 2.4e-6.
                    double Mwx = dw / rho_Trx / ((1 - dw) / RoStar + dw / rho_Trx);
                    RoStar = (1 - Mwx) * RoStar + Mwx * rho_Trx;
                    // vaporisation (wave) loss
                    double Ywave = 1;
                    // Conductivity gets a film share H that rises from 0 towards 0.04 as dw grows,
                    // with Ywave fixed at 1; dw = 0.004 gives 0.04 × (1 - e^-1) ≈ 0.0253.
                    double H = Ywave * 0.04 * (1 - Math.Exp(-dw / 0.004));
                    kStar = kStar * (1 - H) + k_Trx * H;
                }

                // laskettava ilman massanopeus
                double G = us * (1 / coil.faceAreaTotal);
                // laskettava Reynoldsin luku Deq-hydraulisella halkaisijalla
                double ReHyd = G * DeqAir * RoStar / (Sigma * MuStar);
                // laskettava Prandlin luku
                double Pr = MuStar * HxStar / kStar;
                // f sisäisen paineenpudotus
                double fInt = 0.664 * Power(ReHyd, 0.5) * Power(Pr, 1.0 / 3.0);
                // f ulkoisen paineenpudotus
                double fExt = 0.037 * Power(ReHyd, 0.8) * Pr / (1 + 2.443 * Power(ReHyd, -0.1) * (Power(Pr, 2.0 / 3.0) - 1));
                // G above is us per face area, ReHyd uses DeqAir and divides by Sigma, and Pr uses
                // HxStar as specific heat. The two correlation terms fInt and fExt are combined as
                // 0.3 plus the square root of their squares, so whichever term is larger
                // dominates.
                double Sum = 0.3 + Power(Power(fInt, 2) + Power(fExt, 2), 0.5);

                // Denotations
                double Fs = q * Sum;
                // q corrects Sum for the number of rows and C2 scales it, then Fs × kStar / DeqAir
                // turns the dimensionless value into a coefficient.
                interval[i - 1].hAir1 = C2 * Fs * kStar / DeqAir;

                // if cooler and condensation
                if (interval[i - 1].condensation && coil.type == Coil.defs.CoilType.Cooler)
                {
                    // partial calculation
                    double a = 0.0239 * coil.rowCount + 0.4332;
                    // Wet Cooler only (Evaporator skips this): a, b and c are exponents built from
                    // rowCount and geometry ratios for the nuTrx correlation, whose Reynolds
                    // number reTrx uses the outer tube diameter.
                    double b = 0.0321 * coil.rowCount + 0.0747;
                    double c = -0.01833 * coil.rowCount + 0.194 * coil.finDistance / coil.tubeDiameterExternal - 0.0026 * coil.XL / coil.tubeDiameterExternal - 0.03012 * coil.XL / coil.tubeDiameterExternal + 0.0418;
                    double reTrx = G * coil.tubeDiameterExternal * RoStar / MuStar;
                    double nuTrx = 2.28 * Power(coil.rowCount, 0.2393) * Power(coil.finDistance / coil.tubeDiameterExternal, a) * Power(coil.externalAreaTotal / AtotalForS, b) * Power(reTrx, c);
                    // corrfactor raises hAir1 by hfg/nuTrx times the humidity-ratio gap to the
                    // wall (w - trx_humidityS), divided by the enthalpy gap to air at wall
                    // temperature trx with that humidity. Both use the interval's inlet point i-1,
                    // and trx is shifted by 273.15 because AirCalculations.H takes kelvin, as
                    // elsewhere here.
                    double corrfactor = 1 + point[i - 1].hfg / nuTrx * (point[i - 1].air.w - point[i - 1].trx_humidityS) / (point[i - 1].air.H - Coil.AirCalculations.H(point[i - 1].trx + 273.15, point[i - 1].trx_humidityS));
                    interval[i - 1].hAir1 = interval[i - 1].hAir1 * corrfactor;
                }

                // rib tip height c (letter 'c' was already used elsewhere (eg. AirCorrugationsCalculations))
                double rc = 0.98;

                // Pacific area/ external area
                double fpa = 1.28 * (coil.XL / coil.tubeDiameterExternal) * Power(coil.XT / coil.XL - 0.2, 0.5);

                // external fin width
                double efw = coil.tubeDiameterExternal / 2 * (fpa - 1) * (1 + 0.35 * Math.Log(fpa));

                // fin width
                double fin = coil.finThickness + 2 * coil.finCoatingThickness;

                // fin height/ (fin thickness + coating thickness)
                double fh = fin / (coil.finThickness / coil.finK + 2 * coil.finCoatingThickness / Power(coil.finCoatingK * coil.finK * coil.finK, 1.0 / 3.0));

                // Fin efficiency for hAir1: fpa is a ratio built from the pitches, efw a fin
                // length derived from it, and fh an effective conductivity of fin plus coating,
                // giving fp = tanh(fxr)/fxr × rc. cfp weights fp by fin area A1 against total area
                // A2: fp = 0.8 and A1/A2 = 0.9 give cfp = 1 - 0.9 × 0.2 = 0.82.
                double fxr = efw * Power(2 * interval[i - 1].hAir1 / (fh * fin), 0.5);
                // efficiency
                double fp = Math.Tanh(fxr) / fxr * rc;

                // area of exposed ribs
                double A1 = 2 * (coil.XT * coil.XL - Power(coil.tubeDiameterExternal, 2) * pi / 4);

                // total corrugated area
                double A2 = 2 * (coil.XT * coil.XL - Power(coil.tubeDiameterExternal, 2) * pi / 4) + coil.tubeDiameterExternal * pi * (coil.finDistance - (coil.finThickness + 2 * coil.finCoatingThickness));

                // corrugation efficiency
                double cfp = 1 - A1 / A2 * (1 - fp);

                // corrugated heat transfer coefficient (Air side heat transfer coefficient)
                interval[i - 1].hAir1 = interval[i - 1].hAir1 * cfp;

                // Gmax
                double Gs = air.mf / (RoStar * coil.faceAreaMinimal);
                // Tube-bank path: Gs is the flow through the minimum free area divided by density,
                // so RoStar cancels in ReD, which equals air.mf × D / (faceAreaMinimal × MuStar).
                double ReD = Gs * coil.tubeDiameterExternal * RoStar / MuStar;

                double atasa = 1;
                // atasa by pattern and rows: inline is 0.1 up to 3 rows and 0.22 beyond; staggered
                // is 0.33 up to 2 rows, 0.36 for exactly 3 and 0.38 from 4 rows.
                if (coil.tubePattern == Coil.defs.TubePattern.inline)
                {
                    if (coil.rowCount <= 3) atasa = 0.1; else atasa = 0.22;
                }
                else
                {
                    if (coil.rowCount <= 2) atasa = 0.33; else if (coil.rowCount == 3) atasa = 0.36; else atasa = 0.38;
                }

                // The externalAreaTotal/AtotalForS ratio enters with exponent -0.15, so more
                // external area per bare tube area lowers NuInfiniti; e.g. a ratio of 20
                // multiplies it by about 0.638.
                double NuInfiniti = atasa * Power(ReD, 0.6) * Power(coil.externalAreaTotal / AtotalForS, -0.15) * Power(Pr, 1.0 / 3.0);

                // hAir2 uses the same C2 scaling as hAir1 but with the outer tube diameter as
                // length scale.
                interval[i - 1].hAir2 = C2 * NuInfiniti * kStar / coil.tubeDiameterExternal;

                // fp
                if (coil.type == Coil.defs.CoilType.Condenser)
                {
                    // Only Condenser coils recompute fpa here, taking the shorter spacing as the
                    // reference; other types reuse the fpa from the hAir1 block, so efw below
                    // comes out unchanged for them.
                    if (coil.tubePattern == Coil.defs.TubePattern.inline)
                    {
                        // in directions
                        if (coil.XT >= coil.XL) // on diagonal
                            fpa = 1.28 * (coil.XL / coil.tubeDiameterExternal) * Power(coil.XT / coil.XL - 0.2, 0.5);
                        else
                            fpa = 1.28 * (coil.XT / coil.tubeDiameterExternal) * Power(coil.XL / coil.XT - 0.2, 0.5);
                    }
                    else
                    {
                        // Staggered neighbours sit half a transverse pitch across and one
                        // longitudinal pitch back; XT = 25 mm and XL = 21.65 mm give a diagonal of
                        // about 25 mm.
                        double DiagonalDistance = Math.Pow(Math.Pow(coil.XT / 2, 2) + Math.Pow(coil.XL, 2), 0.5);

                        if (coil.XL >= coil.XT / 2) // on diagonal
                            fpa = 1.27 * (coil.XT / coil.tubeDiameterExternal) * Power(DiagonalDistance / coil.XT - 0.3, 0.5);
                        else
                            fpa = 1.27 * (2 * coil.XL / coil.tubeDiameterExternal) * Math.Pow(DiagonalDistance / 2 / coil.XL - 0.3, 0.5);
                    }
                }
                efw = coil.tubeDiameterExternal / 2 * (fpa - 1) * (1 + 0.35 * Math.Log(fpa));
                // Same fin-efficiency chain as for hAir1, now fed with hAir2, so each coefficient
                // gets its own efficiency.
                fxr = efw * Power(2 * interval[i - 1].hAir2 / (fh * fin), 0.5);

                // efficiency
                fp = Math.Tanh(fxr) / fxr * rc;
                // corrugation efficiency
                cfp = 1 - A1 / A2 * (1 - fp);

                interval[i - 1].hAir2 = cfp * interval[i - 1].hAir2;

                // VDI Atlas
                double CCT1, CCT2;
                // CCT1 and CCT2 weight hAir1 against hAir2. Without given ratios, staggered
                // Cooler, Heater and Condenser coils use 8:1 and every other case 1:1; with
                // givenVDIratio set, the coil's c1 and c2 are used as they stand.
                if (!coil.givenVDIratio)
                {
                    if (coil.type == Coil.defs.CoilType.Cooler || coil.type == Coil.defs.CoilType.Heater || coil.type == Coil.defs.CoilType.Condenser)
                    {
                        if (coil.tubePattern == Coil.defs.TubePattern.staggered)
                        {
                            CCT1 = 8;
                            CCT2 = 1;
                        }
                        else
                        {
                            CCT1 = 1;
                            CCT2 = 1;
                        }
                    }
                    else
                    {
                        CCT1 = 1;
                        CCT2 = 1;
                    }
                }
                else
                {
                    CCT1 = coil.c1;
                    CCT2 = coil.c2;
                }

                // Weighted mean: hAir1 = 60 and hAir2 = 42 give (480 + 42)/9 = 58 at 8:1 and 51 at
                // 1:1. A zero sum of weights can come only from given c1 and c2.
                interval[i - 1].hAir = (CCT1 * interval[i - 1].hAir1 + CCT2 * interval[i - 1].hAir2) / (CCT1 + CCT2);

                // geometries with increased air side heat transfer
                if (coil.geometryID == 60 || coil.geometryID == 61 || coil.geometryID == 41 || coil.geometryID == 42)
                {
                    // These four geometry IDs get the combined air-side coefficient raised by 10%.
                    interval[i - 1].hAir = interval[i - 1].hAir * 1.1;
                }

                // alfaAir stores the air-side resistance 1/hAir of the interval.
                interval[i - 1].alfaAir = 1 / interval[i - 1].hAir;
            }
        }

        #endregion

        #region StepByStepCoolingGradientCalculation

        /// <summary>
        /// Cooling air Gradient calculation
        /// </summary>
        /// <param name="NrOfIntervals">Number of intervals</param>
        /// <param name="point">PointInformation</param>
        /// <param name="interval">IntervalInformation</param>
        /// <param name="coil">Coil</param>
        private void StepByStepCoolingGradientCalculation(
            int NrOfIntervals,
            Coil.PointInformation[] point,
            Coil.IntervalInformation[] interval,
            Coil.defs.Coil coil)
        {
            // For each interval, kge is the share of total thermal resistance lying outside the
            // air side, raised to the power cratio1^4 from StepByStepHXEfficiency. hAir and hFluid
            // must already be set on interval[i-1].
            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                double k1 = 0;
                double k2 = 0;
                double cratio1 = 0;
                double cratio2 = 0;
                StepByStepHXEfficiency(coil, out k1, out k2, out cratio1, out cratio2);
                double k = Power(cratio1, 4);

                double alphaAir = 1 / interval[i - 1].hAir;

                double alphaTube = coil.tubeResistanceZeller;

                // Fluid-side and inside fouling resistances are multiplied by areaRatio before
                // being summed with the air-side, tube and outside fouling terms.
                double alphaFLuid = coil.areaRatio / interval[i - 1].hFluid;
                double Rfo = coil.areaRatio * coil.foulingFactorInside;
                double UtanK = alphaAir + alphaTube + alphaFLuid + coil.foulingFactorOutside + Rfo;

                // Example: 1/hAir = 0.02 and the other terms summing to 0.005 give UtanK = 0.025
                // and kge = 0.005/0.025 = 0.2, which stays 0.2 when cratio1 = 1 (k = 1).
                interval[i - 1].kge = (UtanK - alphaAir) / UtanK;
                interval[i - 1].kge = Power(interval[i - 1].kge, k);
            }
        }

        #endregion StepByStepCoolingGradientCalculation

        #region StepByStepFluidSidedPTube

        /// <summary>
        /// Fluid sided pressure drop on tubes step by step method
        /// </summary>
        /// <param name="NrOfIntervals">Number of intervals</param>
        /// <param name="point">PointInformation</param>
        /// <param name="interval">IntervalInformation</param>
        /// <param name="fluid">Fluid</param>
        /// <param name="coil">Coil</param>
        /// <param name="totals">Totalvariables</param>
        /// <returns>Fluid sided pressure drop</returns>
        private double StepByStepFluidSidedPTube(
            int NrOfIntervals,
            Coil.PointInformation[] point,
            Coil.IntervalInformation[] interval,
            Coil.defs.Fluid fluid,
            Coil.defs.Coil coil,
            Coil.TotalInformation totals)
        {
            // Tube-side pressure drop: fluid properties at each interval's mean temperature give
            // velocity and Reynolds number per circuit, the friction factor is the largest of
            // several correlations, and interval drops are area-weighted into totals and averaged
            // over totals.requiredSurface.
            double dPTube = 0;

            double f2 = 0; // laminar
            double f3 = 0; // f as a function of Re
            double f4 = 0; // transition zone
            double f5 = 0; // transition zone
            double f6 = 0; // transition zone
            double f7 = 0; // transition zone

            double rough = 0; // roughness [m]

            // Inner cross-section of one tube; the volumetric flow is split evenly over
            // circuitCount circuits.
            double Atube = pi * coil.tubeDiameterInternal * coil.tubeDiameterInternal / 4;

            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                double T_average_K = (point[i].fluid.T_K + point[i - 1].fluid.T_K) / 2;

                double rho = 0;
                double vis = 0;
                double Ck = 0;

                FluidMixtures mixtures = new FluidMixtures();
                FluidMixtures.MixtureDataPoint mixturePoint = new FluidMixtures.MixtureDataPoint();
                mixturePoint = mixtures.GetMixtureDataAllVariables(
                    fluid.ID, fluid.mixtureRatio, T_average_K);
                rho = mixturePoint.rho;
                vis = mixturePoint.Viscosity;
                Ck = mixturePoint.Cp;

                // Volumetric flow from mass flow; e.g. mf = 0.5 kg/s and rho = 1000 kg/m³ give
                // 0.0005 m³/s before division by circuitCount × Atube.
                double v_flow = fluid.mf / rho;

                // average flow velocity [m/s]
                double v_avg = v_flow / (coil.circuitCount * Atube);

                // Reynolds
                double Re1 = v_avg * coil.tubeDiameterInternal * rho / vis;

                // Roughness is set in metres for tubeMaterialID 2, 1 and 6; for any other ID rough
                // keeps the value it already holds.
                if (coil.tubeMaterialID == 2)  // Copper
                {
                    rough = 0.0015 * Power(10, -3);
                }
                if (coil.tubeMaterialID == 1)  // Aluminium
                {
                    rough = 0.04 * Power(10, -3);
                }
                if (coil.tubeMaterialID == 6)  // Aluminium fased
                {
                    rough = 0.08 * Power(10, -3);
                }

                // Candidate friction factors; at Re1 = 10000 they are f2 = 64/Re1 = 0.0064, f3 =
                // 0.0316 and f4 ≈ 0.0304.
                f2 = 64 / Re1;
                f3 = 0.3164 / Power(Re1, 0.25); // valid until Re=20 000
                f4 = 0.0054 + 0.3964 / Power(Re1, 0.3);

                // vakiayritys
                double LFV = 0.03;  // lam. friction coefficien value
                double EFV = 0.03;  // exact friction coefficient value
                double NuNumber = 0.03;

                // laskentaa
                f5 = NuNumber;
                // f5 solves an implicit smooth-tube relation by fixed-point iteration from 0.03.
                // It stops when two successive values differ by less than 0.001 or after 100
                // passes; at Re1 = 10000 it goes 0.0310, then 0.0309, and stops.
                int loop = 0;
                double ATF5; // Apukerroin
                for (loop = 0; loop < 100; loop++)
                {
                    ATF5 = 2 * Math.Log10(Re1 * Power(f5, 0.5)) - 0.8; // Apukerroin
                    f5 = Power((1 / ATF5), 2);

                    if (Math.Abs(LFV - f5) < 0.001)
                    {
                        break;
                    }
                    LFV = f5;
                }

                // f6 depends only on relative roughness, not on Re1.
                f6 = Power((2 * Math.Log10(coil.tubeDiameterInternal / rough) + 1.14), -2);

                // f7 iterates a Colebrook-type relation that includes roughness, with the same
                // start value, tolerance and 100-pass cap as f5.
                f7 = EFV;
                int loop2 = 0;
                for (loop2 = 0; loop2 < 100; loop2++)
                {
                    double ATF7 = 2.51 / (Re1 * Power(f7, .5)) +
                        rough / (3.71 * coil.tubeDiameterInternal);
                    f7 = Power(-2 * Math.Log10(ATF7), -2);

                    if (Math.Abs(EFV - f7) < 0.001)
                    {
                        break;
                    }
                    EFV = f7;
                }

                // The largest candidate is kept, so the laminar 64/Re1 only counts where it
                // exceeds all the other estimates.
                f2 = Math.Max(f2, f3);
                f2 = Math.Max(f2, f4);
                f2 = Math.Max(f2, f5);
                f2 = Math.Max(f2, f6);
                f2 = Math.Max(f2, f7);

                // F holds passCount tube lengths of friction plus passCount further velocity
                // heads, since (passCount - 1) + 1 = passCount.
                double F = coil.passCount * f2 * coil.length / coil.tubeDiameterInternal
                    + (coil.passCount - 1) + 1;

                // Drop is F times the dynamic pressure; e.g. F = 10, rho = 1000 and v_avg = 1 m/s
                // give 5000 Pa.
                interval[i - 1].dPTube = F * rho * v_avg * v_avg * 0.5;
                // Adds to totals.dPTubeArea as it stands on entry, so the caller decides whether
                // it starts at zero; each interval's area weights its drop.
                totals.dPTubeArea += interval[i - 1].dPTube * interval[i - 1].area;
            }

            // Area-weighted mean over totals.requiredSurface, which must be non-zero.
            dPTube = totals.dPTubeArea / totals.requiredSurface;
            return dPTube;
        }

        #endregion

        #region StepByStepOverallHeatTransferCoefficient
        /// <summary>
        /// Overall Heat transfer coefficient step by step method
        /// </summary>
        /// <param name="NrOfIntervals">Number of intervals</param>
        /// <param name="point">PointInformation</param>
        /// <param name="interval">IntervalInformation</param>
        /// <param name="coil">Coil</param>
        private void StepByStepOverallHeatTransferCoefficient(
            int NrOfIntervals,
            Coil.PointInformation[] point,
            Coil.IntervalInformation[] interval,
            Coil.defs.Coil coil
            )
        {
            // Series sum of resistances per interval, indexing interval[i] directly from 0; U is
            // its reciprocal. E.g. hAir = 50 (0.02), areaRatio 20 with hFluid 2000 (0.01) and tube
            // 0.001 with no fouling give UtanK = 0.031 and U ≈ 32.3.
            for (int i = 0; i < NrOfIntervals; i++)
            {
                double alphaAir = 1 / interval[i].hAir;

                double alphaTube = coil.tubeResistanceZeller;

                double alphaFluid = coil.areaRatio / interval[i].hFluid;
                double Rfo = coil.areaRatio * coil.foulingFactorInside;
                double UtanK = alphaAir + alphaTube + alphaFluid + coil.foulingFactorOutside + Rfo;

                interval[i].U = 1 / UtanK;
            }
        }
        #endregion

        #region StepByStepAirAndFluidProperties
        /// <summary>
        /// Air and fluid properties step by step method
        /// </summary>
        /// <param name="air">Air</param>
        /// <param name="fluid">Fluid</param>
        /// <param name="point">PointInformation</param>
        /// <param name="interval">IntervalInformation</param>
        /// <param name="NrOfIntervals">Number of intervals</param>
        /// <param name="coil">Coil</param>
        private void StepByStepAirAndFluidProperties(
            Coil.defs.Air air,
            Coil.defs.Fluid fluid,
            Coil.PointInformation[] point,
            Coil.IntervalInformation[] interval,
            int NrOfIntervals,
            Coil.defs.Coil coil
            )
        {
            // Covers all NrOfIntervals + 1 points, both ends of every interval, each at its own
            // air and fluid temperature.
            for (int i = 0; i < NrOfIntervals + 1; i++)
            {
                // Just humidity ratio calculation
                double Pws = Coil.AirCalculations.Pws(point[i].air.T_K);

                // Transport properties by Refprop
                RefpropInterpolation.Result airTransport =
                    RefpropObject.TemperaturePressure(1, point[i].air.T_K, air.Patmosphere);

                // Moist-air density from pressure, point temperature and humidity ratio w;
                // StepByStepAirSideHeatTransfer uses the same expression for interval means.
                point[i].air.rho = 28.96 * air.Patmosphere / 8314.41 / point[i].air.T_K * (point[i].air.w + 1) /
                    (1 + point[i].air.w * 28.96 / 18.02);
                point[i].air.k = airTransport.k;
                point[i].air.mu = airTransport.mu;
                point[i].air.Cp = airTransport.Cp;
                // Prandtl number is formed from the looked-up mu, Cp and k rather than read from
                // the lookup.
                point[i].air.Pr = point[i].air.mu * point[i].air.Cp / point[i].air.k;
                // Enthalpy from temperature in kelvin and humidity ratio;
                // StepByStepAirSideHeatTransfer divides differences of these values between
                // neighbouring points by their temperature differences.
                point[i].air.H = Coil.AirCalculations.H(point[i].air.T_K, point[i].air.w);

                // Face velocity uses the transport lookup's density, not the moist-air rho stored
                // above; vf multiplies back by face area, so it equals air.mf / airTransport.rho.
                point[i].air.v = air.mf / airTransport.rho / coil.faceAreaTotal;
                point[i].air.vf = point[i].air.v * coil.faceAreaTotal;

                FluidMixtures mixtures = new FluidMixtures();
                FluidMixtures.MixtureDataPoint mixturePoint = new FluidMixtures.MixtureDataPoint();
                // Fluid properties come from the mixture routine for fluid.ID and mixtureRatio at
                // this point's fluid temperature.
                mixturePoint = mixtures.GetMixtureDataAllVariables(
                    fluid.ID, fluid.mixtureRatio, point[i].fluid.T_K);

                point[i].fluid.rho = mixturePoint.rho;
                point[i].fluid.mu = mixturePoint.Viscosity;
                point[i].fluid.k = mixturePoint.K;
                point[i].fluid.Cp = mixturePoint.Cp;
                point[i].fluid.Pr = mixturePoint.Pr;
            }
        }
        #endregion
        #region DatabaseSetMaterialInformationStepByStep
        /// <summary>
        /// Getting material database values step by step method
        /// </summary>
        /// <returns>Material database values</returns>
        private static Coil.MaterialProperties[] DatabaseSetMaterialInformationStepByStep()
        {
            // Array of size 13 indexed by material ID. Indexes 0, 9 and 11 are never assigned and
            // stay null, so lookups must use only the filled IDs; IDs 1, 3 and 4 hold identical
            // values.
            Coil.MaterialProperties[] MP = new Coil.MaterialProperties[13];

            // Alloy
            MP[1] = new Coil.MaterialProperties(221.7, 2700);
            // Copper
            MP[2] = new Coil.MaterialProperties(390.5, 8960);
            // Aluminium
            MP[3] = new Coil.MaterialProperties(221.7, 2700);
            // AlMn --> 3004
            MP[4] = new Coil.MaterialProperties(221.7, 2700);
            // CoFe
            MP[5] = new Coil.MaterialProperties(62, 8600);
            // FeCo
            MP[6] = new Coil.MaterialProperties(15, 8600);
            // Bundyy
            MP[7] = new Coil.MaterialProperties(80, 8600);
            // CuNi alloys
            MP[8] = new Coil.MaterialProperties(21.9, 4506);
            // ZnAlCu
            MP[10] = new Coil.MaterialProperties(50, 8920);
            // AlSi
            MP[12] = new Coil.MaterialProperties(140, 2740);

            return MP;
        }
        #endregion

        #region Header

        /// <summary>
        /// Reads one numeric value from each object by name. "field.Property" reads the public
        /// field named before the dot, then the named property of its value; a name without a dot
        /// reads a property of the object itself. E.g. "air.T" splits into Variabletype "air" and
        /// VariableName "T". Reflection targets come from the first element, so objectArray must be
        /// non-empty and its elements of one type.
        /// </summary>
        private double[] MakeArray(string VariableName, object[] objectArray)
        {
            double[] returnvalues = new double[objectArray.Length];
            string Variabletype = "";
            if (VariableName.IndexOf(".") != -1)
                Variabletype = VariableName.Substring(0, VariableName.IndexOf("."));
            VariableName = VariableName.Replace(Variabletype + ".", "");
            System.Reflection.FieldInfo options = null;
            System.Reflection.PropertyInfo property = null;
            if (Variabletype != "")
            {
                options = objectArray[0].GetType().GetField(Variabletype);
            }
            else
            {
                property = objectArray[0].GetType().GetProperty(VariableName);
            }

            for (int row = 0; row < objectArray.Length; row++)
            {
                object variable = objectArray[row];
                if (Variabletype != "")
                {
                    variable = options.GetValue(variable);
                    // In the dotted form the property is looked up once, on the first row's field
                    // value, and reused for every later row.
                    if (property == null)
                        property = variable.GetType().GetProperty(VariableName);
                }
                returnvalues[row] = Convert.ToDouble(property.GetValue(variable, null));
            }
            return returnvalues;
        }

        /// <summary>
        /// Places the values MakeArray extracts into row iterationCount of matrix, one column per
        /// object index; matrix must have enough rows and columns.
        /// </summary>
        private void FillArrayToDataTable(int iterationCount, double[,] matrix, string VariableName, object[] objectArray)
        {
            double[] valueArray = MakeArray(VariableName, objectArray);

            for (int i = 0; i < valueArray.Length - 1; i++)
            {
                matrix[iterationCount, i] = valueArray[i];
            }
        }

        /// <summary>
        /// One-entry cache for water properties: when T equals the cached temperature exactly, the
        /// cached values are returned. Any other T, however close, queries
        /// RefpropObject.TemperaturePhase(0, T, 1) and writes the results into cache.
        /// </summary>
        private void WaterRefProp(Coil.defs.FluidInOutlet cache,
            double T, out double rho, out double mu,
            out double Cp, out double k,
            out double H, out double Pr)
        {
            if (cache.T == T)
            {
                rho = cache.rho;
                mu = cache.mu;
                Cp = cache.Cp;
                k = cache.k;
                Pr = cache.Pr;
                H = cache.H;
            }
            else
            {
                RefpropInterpolation.Result water = RefpropObject.TemperaturePhase(0, T, 1);
                rho = water.rho;
                mu = water.mu;
                Cp = water.Cp;
                k = water.k;
                Pr = water.Pr;
                H = water.H;
                cache.T = T;
                cache.rho = rho;
                cache.mu = mu;
                cache.Cp = Cp;
                cache.k = k;
                cache.Pr = Pr;
                cache.H = H;
            }
        }

        /// <summary>
        /// Calculates Fluid properties from given temperature and mixture ratio
        /// </summary>
        /// <param name="FluidID">Fluid type id</param>
        /// <param name="T">Temperature</param>
        /// <param name="MixtureRatio">Mixture ratio</param>
        /// <param name="rho">Out: Density</param>
        /// <param name="mu">Out: Viscosity</param>
        /// <param name="Cp">Out: Specific heat</param>
        /// <param name="k">Out: Conductivity</param>
        /// <param name="Pr">Out: Prandtl number</param>
        private void FluidMixture(int FluidID, double T, double MixtureRatio,
            out double rho, out double mu, out double Cp, out double k, out double Pr)
        {
            // Propene
            if (FluidID == 5)
            {
                // Tiheys kg/m3
                rho = -0.0021 * T * T - 0.4423 * T + 1042.9;
                // Viskositeetti Pa*s
                mu = 14.42 * Math.Pow(2.718, -0.068 * T) / Power(10, 6) * rho;
                // Ominaislämpö Cp J/kg*C
                Cp = (0.004 * T + 3.52) * 1000;
                // konduktiivisuus W/m*K
                k = 0.0007 * T + 0.3992;
                // FluidID 5 uses closed-form expressions in T, with viscosity scaled by the
                // computed density and Prandtl formed from the results; T = 0 gives rho = 1042.9,
                // Cp = 3520 and k = 0.3992.
                Pr = Cp * (mu / k);
            }
            else
            {
                // Kerroinnousut

                double modTemp = T % 5.0;
                // Other fluids use a table on a 5-degree grid. modTemp is T's offset above the
                // grid line below it, shifted by 5 because the C# % operator keeps the sign of T.
                // T = -12.3 gives -2.3, then 2.7, so temp_one = -15 and temp_two = -10; T = 20
                // gives modTemp 0 and temp_one = temp_two = 20.
                if (modTemp < -0.0001)
                    modTemp = 5.0 + modTemp;

                // Lämpötilan kerroin
                double temp_one = T - modTemp;
                double temp_two = temp_one;
                if (modTemp != 0)
                    temp_two = temp_one + 5;

                double cmpX = MixtureRatio;

                double cmpx_one = 0;
                double cmpx_two = 0;

                double cmpx_low = 0;

                // Percentage bracket: for FluidID 1 and 2, cmpx_two is the 10% step at or below
                // MixtureRatio and cmpx_low the step above it (35 gives 30 and 40; 30 gives 30 and
                // 30). IDs 3 and 4 use the exact ratio, 59 and 61 use fixed rows, and any other ID
                // leaves both at 0.
                if (FluidID == 1 || FluidID == 2)
                {
                    cmpx_one = cmpX % 10;
                    cmpx_two = cmpX - cmpx_one;
                    cmpx_low = cmpx_two;
                    if (cmpx_one != 0)
                        cmpx_low = cmpx_two + 10;

                }
                else if (FluidID == 3 || FluidID == 4)
                {
                    cmpx_two = cmpX;
                    cmpx_low = cmpx_two;
                }
                else if (FluidID == 59)
                {
                    cmpx_low = 61;
                    cmpx_two = 61;
                }
                else if (FluidID == 61)
                {
                    cmpx_low = 100;
                    cmpx_two = 100;
                }

                double Tmin2 = 0;
                double Tmin21 = 0;
                double Tmin1 = 0;
                double Tmin11 = 0;
                double Cc1 = 0;
                double cv1 = 0;
                double k1 = 0;
                double Cp1 = 0;

                // Ensin matalampi lämpötila/ ensimmäiset 2 eka lukua tupla
                DataTable table = ds.Tables[dsIndexes.tbl_EthyleneGlycol];
                // Four lookups in the ds table at dsIndexes.tbl_EthyleneGlycol fetch the corners
                // (temp_one, cmpx_two), (temp_one, cmpx_low), (temp_two, cmpx_two) and (temp_two,
                // cmpx_low). A missing row leaves that corner's values at 0. Numbers are formatted
                // with the invariant culture so the filter expression reads the same on any
                // locale.
                DataRow[] dataRows = table.Select(
                    "LiquidTypeID='" + FluidID.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                    "'and T='" + temp_one.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                    "'and Percentage='" + cmpx_two.ToString(System.Globalization.CultureInfo.InvariantCulture) + "'");
                if (dataRows.Length > 0)
                {
                    Cc1 = Convert.ToDouble(dataRows[0]["Ro"]);
                    cv1 = Convert.ToDouble(dataRows[0]["Vs"]);
                    k1 = Convert.ToDouble(dataRows[0]["K"]);
                    Cp1 = Convert.ToDouble(dataRows[0]["Cp"]);
                    // Tmin and Tmax from the cmpx_two rows end up in Tmin1 and Tmin11 and those
                    // from the cmpx_low rows in Tmin2 and Tmin21; a found temp_two row overwrites
                    // the temp_one values.
                    Tmin1 = Convert.ToDouble(dataRows[0]["Tmin"]);
                    Tmin11 = Convert.ToDouble(dataRows[0]["Tmax"]);
                }

                // Tässä vielä korkeampi
                double C1_t2 = 0;
                double cv_t2 = 0;
                double k_t2 = 0;
                double cp_t2 = 0;
                DataTable table2 = ds.Tables[dsIndexes.tbl_EthyleneGlycol];
                DataRow[] dataRows2 = table2.Select(
                    "LiquidTypeID='" + FluidID.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                    "'and T='" + temp_one.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                    "'and Percentage='" + cmpx_low.ToString(System.Globalization.CultureInfo.InvariantCulture) + "'");
                if (dataRows2.Length > 0)
                {
                    C1_t2 = Convert.ToDouble(dataRows2[0]["Ro"]);
                    cv_t2 = Convert.ToDouble(dataRows2[0]["Vs"]);
                    k_t2 = Convert.ToDouble(dataRows2[0]["K"]);
                    cp_t2 = Convert.ToDouble(dataRows2[0]["Cp"]);
                    Tmin2 = Convert.ToDouble(dataRows2[0]["Tmin"]);
                    Tmin21 = Convert.ToDouble(dataRows2[0]["Tmax"]);
                }

                // Toeinen lämpötilan ensimmäinen lukupari
                double Cc2 = 0;
                double cv2 = 0;
                double k2 = 0;
                double Cp2 = 0;
                DataTable table3 = ds.Tables[dsIndexes.tbl_EthyleneGlycol];
                DataRow[] dataRows3 = table3.Select(
                    "LiquidTypeID='" + FluidID.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                    "'and T='" + temp_two.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                    "'and Percentage='" + cmpx_two.ToString(System.Globalization.CultureInfo.InvariantCulture) + "'");
                if (dataRows3.Length > 0)
                {
                    Cc2 = Convert.ToDouble(dataRows3[0]["Ro"]);
                    cv2 = Convert.ToDouble(dataRows3[0]["Vs"]);
                    k2 = Convert.ToDouble(dataRows3[0]["K"]);
                    Cp2 = Convert.ToDouble(dataRows3[0]["Cp"]);
                    Tmin1 = Convert.ToDouble(dataRows3[0]["Tmin"]);
                    Tmin11 = Convert.ToDouble(dataRows3[0]["Tmax"]);

                }

                // Molemmat arvot vasta parissa

                double C2_t21 = 0;
                double cv1_t21 = 0;
                double k1_t21 = 0;
                double Cp1_t21 = 0;
                DataTable table4 = ds.Tables[dsIndexes.tbl_EthyleneGlycol];
                DataRow[] dataRows4 = table4.Select(
                    "LiquidTypeID='" + FluidID.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                    "'and T='" + temp_two.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                    "'and Percentage='" + cmpx_low.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                    "'");
                if (dataRows4.Length > 0)
                {
                    C2_t21 = Convert.ToDouble(dataRows4[0]["Ro"]);
                    cv1_t21 = Convert.ToDouble(dataRows4[0]["Vs"]);
                    k1_t21 = Convert.ToDouble(dataRows4[0]["K"]);
                    Cp1_t21 = Convert.ToDouble(dataRows4[0]["Cp"]);
                    Tmin2 = Convert.ToDouble(dataRows4[0]["Tmin"]);
                    Tmin21 = Convert.ToDouble(dataRows4[0]["Tmax"]);

                }

                // Zero spans, at an exact grid temperature or percentage, are replaced by 1 to
                // avoid dividing by zero; the matching offsets (cmpX - cmpx_two, T - temp_one) are
                // then 0, so interpolation collapses to the corner value.
                double cmpPrct = cmpx_low - cmpx_two;
                if (cmpPrct == 0) cmpPrct = 1;

                double modTemp2 = temp_two - temp_one;
                if (modTemp2 == 0) modTemp2 = 1;

                // Valid temperature limits interpolated along percentage: V1 equals Tmin1 at
                // cmpx_two and Tmin2 at cmpx_low. Tmin1 = -20 and Tmin2 = -30 with cmpX = 35
                // between 30 and 40 give V1 = 10/10 × 5 - 30 = -25.
                double V1 = (Tmin1 - Tmin2) / cmpPrct * (cmpx_low - cmpX) + Tmin2;
                double V2 = (Tmin11 - Tmin21) / cmpPrct * (cmpx_low - cmpX) + Tmin21;

                // A temperature outside [V1, V2] throws CalterexException code 1007, carrying the
                // crossed limit and T as message text.
                if (T < V1)
                {
                    System.Collections.Generic.List<string> messageText = new System.Collections.Generic.List<string>();
                    messageText.Add(V1.ToString());
                    messageText.Add(T.ToString());
                    throw new Coil.CalterexException(Coil.Language.Message.InvalidIntepolationlowerLimit, messageText, 1007);
                }

                if (T > V2)
                {
                    System.Collections.Generic.List<string> messageText = new System.Collections.Generic.List<string>();
                    messageText.Add(V2.ToString());
                    messageText.Add(T.ToString());
                    throw new Coil.CalterexException(Coil.Language.Message.InvalidIntepolationupperLimit, messageText, 1007);
                }

                // Bilinear interpolation: each property is first interpolated along percentage at
                // one grid temperature and at the other, then along temperature between those two
                // results; e.g. corners of 1050 at 30% and 1060 at 40% give 1055 at 35%.
                double ro_kohta1 = (C2_t21 - Cc2) / cmpPrct * (cmpX - cmpx_two) + Cc2;
                double ro_kohta2 = (C1_t2 - Cc1) / cmpPrct * (cmpX - cmpx_two) + Cc1;
                double densityResult = (ro_kohta1 - ro_kohta2) / modTemp2 * (T - temp_one) + ro_kohta2;

                double visc_kohta1 = (cv1_t21 - cv2) / cmpPrct * (cmpX - cmpx_two) + cv2;
                double visc_kohta2 = (cv_t2 - cv1) / cmpPrct * (cmpX - cmpx_two) + cv1;
                double viscosityResult = (visc_kohta1 - visc_kohta2) / modTemp2 * (T - temp_one) + visc_kohta2;

                double Cp_kohta1 = (cp_t2 - Cp1) / cmpPrct * (cmpX - cmpx_two) + Cp1;
                double Cp_kohta2 = (Cp1_t21 - Cp2) / cmpPrct * (cmpX - cmpx_two) + Cp2;
                double CpResult = (Cp_kohta2 - Cp_kohta1) / modTemp2 * (T - temp_one) + Cp_kohta1;

                double kResult_kohta1 = (k_t2 - k1) / cmpPrct * (cmpX - cmpx_two) + k1;
                double kResult_kohta2 = (k1_t21 - k2) / cmpPrct * (cmpX - cmpx_two) + k2;
                double kResult = (kResult_kohta2 - kResult_kohta1) / modTemp2 * (T - temp_one) + kResult_kohta1;

                rho = densityResult;
                mu = viscosityResult;
                Cp = CpResult;
                k = kResult;
                Pr = mu * Cp / k;
                // A zero property, as left by corners missing from the table, is reported as
                // FluidInletOutOfRange with code 1007.
                if (rho == 0 || mu == 0 || Cp == 0 || k == 0)
                    throw new Coil.CalterexException(Coil.Language.Message.FluidInletOutOfRange, 1007);
            }
        }

        /// <summary>
        /// Calculates freezing point of fluid.
        /// </summary>
        /// <param name="FluidID">Fluid type id</param>
        /// <param name="MixtureRatio">Mixture ratio</param>
        /// <returns>Freezing point</returns>
        private double FreezingPoint(int FluidID, double MixtureRatio)
        {
            // A ratio of zero or below returns 0 before FluidID is examined.
            if (MixtureRatio <= 0)
            {
                return 0;
            }
            else if (FluidID == 1) /* Ethylene */
            {
                // FluidID 1: polynomial up to 58, a quadratic from 78, and -50 between them; 30
                // gives -0.0031 × 900 - 0.343 × 30 ≈ -13.08.
                if (MixtureRatio <= 58)
                {
                    return 0.0 * MixtureRatio * MixtureRatio * MixtureRatio - 0.0031 * MixtureRatio * MixtureRatio - 0.343 * MixtureRatio;
                }
                else if (MixtureRatio >= 78)
                {
                    return 0.0056 * MixtureRatio * MixtureRatio + 0.682 * MixtureRatio - 135.41;
                }
                else
                {
                    return -50;
                }
            }
            else if (FluidID == 2) /* Propylene */
            {
                // FluidID 2: cubic up to 40, quadratic above 40 up to 60, and -51.1 beyond; 50
                // gives -66.5 + 59.875 - 26.957 ≈ -33.6.
                if (MixtureRatio > 0 && MixtureRatio <= 40)
                {
                    return -0.0002 * MixtureRatio * MixtureRatio * MixtureRatio +
                        0.0028 * MixtureRatio * MixtureRatio - 0.3536 * MixtureRatio;
                }
                else if (MixtureRatio > 40 && MixtureRatio <= 60)
                {
                    return -0.0266 * MixtureRatio * MixtureRatio + 1.1975 * MixtureRatio - 26.957;
                }
                else
                {
                    return -51.1;
                }
            }
            else if (FluidID == 3) /* Ethanol */
            {
                // FluidID 3: freezing point is the negated ratio, so 25 gives -25.
                return MixtureRatio * -1;
            }
            else if (FluidID == 4) /* Propanol */
            {
                // FluidID 4 has values only for the listed ratios. Convert.ToInt32 rounds to
                // nearest with halves to even, so 36.6 maps to 37 and returns -30, while an
                // unlisted ratio such as 30 returns -1.
                switch (Convert.ToInt32(MixtureRatio))
                {
                    case 19: return -10.00;
                    case 24: return -15.00;
                    case 29: return -20.00;
                    case 34: return -25.00;
                    case 37: return -30.00;
                    case 40: return -35.00;
                    case 43: return -40.00;
                    case 45: return -45.00;
                    case 47: return -50.00;
                    case 50: return -60.00;
                    default: return -1;
                }
            }
            else if (FluidID == 5) /* Propene */
            {
                // FluidIDs 5 and 6 return constants regardless of ratio.
                return -28;
            }
            else if (FluidID == 6) /* Propene 20%*/
            {
                return -55;
            }
            else if (FluidID == 61) /* Antifrogen */
            {
                // Jäätymisen q0-pisteet: antifrogen n
                // perustuvat vapaaseen veteen
                double AF0 = 0;
                // FluidID 61: table at 10% steps. Exact steps return the table value, and ratios
                // in between go to Interpolate with the bracketing steps and values, e.g. 25 uses
                // 20, 30, -9 and -15; ratios above 100 return -1000.
                double AF10 = -4.00;
                double AF20 = -9.00;
                double AF30 = -15.00;
                double AF40 = -23.00;
                double AF50 = -32.00;
                double AF60 = -37.00;
                double AF70 = -48.00;
                double AF80 = -59.00;
                double AF90 = -73.00;
                double AF100 = -114.10;

                if (MixtureRatio == 0)
                    return AF0;
                else if (MixtureRatio > 0 && MixtureRatio < 10)
                    return Interpolate(0, 10, AF0, AF10, MixtureRatio);
                else if (MixtureRatio == 10)
                    return AF10;
                else if (MixtureRatio > 10 && MixtureRatio < 20)
                    return Interpolate(10, 20, AF10, AF20, MixtureRatio);
                else if (MixtureRatio == 20)
                    return AF20;
                else if (MixtureRatio > 20 && MixtureRatio < 30)
                    return Interpolate(20, 30, AF20, AF30, MixtureRatio);
                else if (MixtureRatio == 30)
                    return AF30;
                else if (MixtureRatio > 30 && MixtureRatio < 40)
                    return Interpolate(30, 40, AF30, AF40, MixtureRatio);
                else if (MixtureRatio == 40)
                    return AF40;
                else if (MixtureRatio > 40 && MixtureRatio < 50)
                    return Interpolate(40, 50, AF40, AF50, MixtureRatio);
                else if (MixtureRatio == 50)
                    return AF50;
                else if (MixtureRatio > 50 && MixtureRatio < 60)
                    return Interpolate(50, 60, AF50, AF60, MixtureRatio);
                else if (MixtureRatio == 60)
                    return AF60;
                else if (MixtureRatio > 60 && MixtureRatio < 70)
                    return Interpolate(60, 70, AF60, AF70, MixtureRatio);
                else if (MixtureRatio == 70)
                    return AF70;
                else if (MixtureRatio > 70 && MixtureRatio < 80)
                    return Interpolate(70, 80, AF70, AF80, MixtureRatio);
                else if (MixtureRatio == 80)
                    return AF80;
                else if (MixtureRatio > 80 && MixtureRatio < 90)
                    return Interpolate(80, 90, AF80, AF90, MixtureRatio);
                else if (MixtureRatio == 90)
                    return AF90;
                else if (MixtureRatio > 90 && MixtureRatio < 100)
                    return Interpolate(90, 100, AF90, AF100, MixtureRatio);
                else if (MixtureRatio == 100)
                    return AF100;
                else
                    return -1000;
            }
            else
            {
                // Any FluidID not handled above returns -1000.
                return -1000;
            }
        }

        #endregion
    }
}
