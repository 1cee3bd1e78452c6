/*
 * Computes condenser heat transfer on a coil divided into NrOfIntervals intervals that lie between
 * NrOfIntervals+1 points. The point arrays hold the state at each boundary, and the interval
 * arrays hold the heat, coefficients, mean temperature difference and area of each interval. In
 * the two-phase zone, vapor quality, fluid properties, interval heat and air temperature are
 * marched from point to point. Air-side coefficients are then set per interval, and the two-phase
 * fluid-side method reads them, so the air side must run first. Single-phase fluid-side
 * coefficients come from tube-flow correlations with a groove fin correction. Two totals methods
 * turn each interval's heat, U and mean temperature difference into area and area-weighted
 * averages in a TotalInformation.
 */
using System;
using System.Runtime.InteropServices;
using global::System.Data;
using Calterex.LordeRio;

namespace Calterex.LordeRio
{
    /// <summary>
    /// 	Summary description for Coil.
    /// 	Interface of the dll
    /// 	All variables used inside the coil declared inside defs are globals
    /// </summary>
    public partial class Coil : Coil_Interface
    {
        /// <summary>
        /// Sizes each interval from its heat and U, then fills total with the summed heat, an
        /// overall corrected mean temperature difference, the summed area and area-weighted U,
        /// hFluid and hAir. interval[i].qtotal, U, hFluid and hAir must already be set.
        /// </summary>
        private void StepByStepCondenserTotalValues(int NrOfIntervals, PointInformation[] point, IntervalInformation[] interval,
            defs.Air air, defs.Fluid fluid, defs.Coil coil, TotalInformation total)
        {
            // The totals are built up with += further down, so they are reset first; without the
            // reset, a second call on the same total would add to the previous results.
            total.requiredSurface = 0;
            total.UArea = 0;
            total.q = 0;
            total.hAirArea = 0;
            total.hFluidArea = 0;
            double R_Fluid = 0;
            double R_Air = 0;
            for (int i = 0; i < NrOfIntervals; i++)
            {
                total.q += interval[i].qtotal;
            }
            for (int i = 1; i < (NrOfIntervals + 1); i++)
            {
                double DeltaT1 = point[(i - 1)].fluid.T - point[(i - 1)].air.T;
                double DeltaT2 = point[i].fluid.T - point[i].air.T;
                // The 0.000001 tolerance avoids ln(1) = 0 in the denominator when both end
                // differences are nearly equal. For example, DeltaT1 = 20 and DeltaT2 = 10 give
                // (20 - 10) / ln(2) = 14.43, while 15 and 15 fall back to 15.
                if (System.Math.Abs(DeltaT1 - DeltaT2) > 0.000001)
                {
                    interval[(i - 1)].dtmx = ((DeltaT1 - DeltaT2) / System.Math.Log(DeltaT1 / DeltaT2));
                }
                else
                {
                    interval[(i - 1)].dtmx = DeltaT1;
                }
                // Area is heat divided by U times mean difference. A dtmx of zero, which happens
                // when fluid and air temperatures meet at an end, makes the area infinite.
                interval[(i - 1)].area = interval[(i - 1)].qtotal / (interval[(i - 1)].U * interval[(i - 1)].dtmx);
            }
            // Unlike the per-interval loop, the coil-wide log mean uses an exact equality test
            // between the inlet and outlet differences.
            double DeltaTin = point[0].fluid.T - point[0].air.T;
            double DeltaTout = point[NrOfIntervals].fluid.T - point[NrOfIntervals].air.T;
            double dtm = 0;
            if (DeltaTin == DeltaTout) dtm = DeltaTin;
            else dtm = (DeltaTin - DeltaTout) / System.Math.Log(DeltaTin / DeltaTout);
            // T11 is the fluid temperature change and J is the air temperature change, each
            // divided by the difference between point 0's fluid and point N's air. For example,
            // fluid 50 to 40 and air 35 to 25 give T11 = 10/25 = 0.4 and J = 0.4.
            double T11 = (point[0].fluid.T - point[NrOfIntervals].fluid.T) /
                                                (point[0].fluid.T - point[NrOfIntervals].air.T);
            double J = (point[0].air.T - point[NrOfIntervals].air.T) / (point[0].fluid.T - point[NrOfIntervals].air.T);
            double A11 = 0;
            // Continuing the example, A11 = 1 - (0.4/0.4) * ln(1/0.6) = 0.4892, and the 10^-300
            // floor keeps the later ln(1/A11) finite. DTM11 = 0.4 / ln(1/0.4892) = 0.5595.
            if (point[0].fluid.T == point[NrOfIntervals].fluid.T) A11 = 1;
            else A11 = System.Math.Max((1 - J / T11 * System.Math.Log(1 / (1 - T11))), System.Math.Pow(10, -300));
            double DTM11 = 0;
            if (point[0].fluid.T == point[NrOfIntervals].fluid.T) DTM11 = 1;
            else DTM11 = J / System.Math.Log(1 / A11);
            // When the fluid temperature changes, the log mean is replaced by DTM11 times (fluid
            // at point 0 minus air at point N). In the example this gives 0.5595 * 25 = 13.99,
            // instead of the plain log mean of 15.
            if (!(point[0].fluid.T == point[NrOfIntervals].fluid.T))
                dtm = DTM11 * (point[0].fluid.T - point[NrOfIntervals].air.T);
            total.dtm = dtm;

            // Products with area are summed so that the averages below weight each interval by its
            // area.
            for (int i = 0; i < NrOfIntervals; i++)
            {
                total.UArea += interval[i].area * interval[i].U;
                total.requiredSurface += interval[i].area;
                total.hFluidArea += interval[i].hFluid * interval[i].area;
                total.hAirArea += interval[i].hAir * interval[i].area;
            }

            //Total heat transfer and heat transfer on each side
            total.U = total.UArea / total.requiredSurface;
            // Dividing each area-weighted sum by the total area gives the coil mean. For example,
            // intervals of 1 m² at 40 and 3 m² at 20 average to 25. A zero requiredSurface gives
            // NaN.
            total.hFluid = total.hFluidArea / total.requiredSurface;
            total.hAir = total.hAirArea / total.requiredSurface;
            R_Air = 1 / total.hAir;
            R_Fluid = coil.areaRatio / total.hFluid;
        }

        /// <summary>
        /// Sets each interval's single-phase fluid coefficient hFluid, alfaFluid and the Nu of its
        /// first point. Properties are taken at the mean temperature of the interval's two end
        /// points, and the coefficient is the largest of three tube-flow Nusselt correlations,
        /// corrected for grooves.
        /// </summary>
        private void StepByStepCondenserFluidSideHeatTransfer(int NrOfIntervals, PointInformation[] point,
            IntervalInformation[] interval, defs.Air air, defs.Fluid fluid, defs.Coil coil)
        {
            for (int i = 1; i < (NrOfIntervals + 1); i++)
            {
                double T_K = (point[(i - 1)].fluid.T_K + point[i].fluid.T_K) / 2;
                double rho = 0; double mu = 0; double Pr = 0; double Cp = 0; double k = 0;
                // Only an exact match of point 0's air temperature with air.o.T selects this
                // branch. In it, properties come from a lookup at pressure fluid.d.P, except in
                // the last interval, which takes the stored fluid.d values.
                if (point[0].air.T == air.o.T)
                {
                    if (i == NrOfIntervals)
                    {
                        rho = fluid.d.rho;
                        mu = fluid.d.mu;
                        Pr = fluid.d.Pr;
                        Cp = fluid.d.Cp;
                        k = fluid.d.k;
                    }
                    else
                    {
                        RefpropInterpolation.Result result = RefpropObject.TemperaturePressure(fluid.ID, T_K, fluid.d.P);
                        rho = result.rho;
                        Cp = result.Cp;
                        k = result.k;
                        mu = result.mu;
                        Pr = result.Pr;
                    }
                }
                else
                {
                    // With Tsubcooling at zero, the return leaves the whole method during the
                    // first interval, so no interval's hFluid or alfaFluid is written on that
                    // path.
                    if (fluid.r.Tsubcooling == 0)
                    {
                        rho = fluid.b.rho;
                        mu = fluid.b.mu;
                        Pr = fluid.b.Pr;
                        Cp = fluid.b.Cp;
                        k = fluid.b.k;
                        return;
                    }
                    if (i == 0)
                    {
                        rho = fluid.b.rho;
                        mu = fluid.b.mu;
                        Pr = fluid.b.Pr;
                        Cp = fluid.b.Cp;
                        k = fluid.b.k;
                    }
                    else
                    {
                        // A failed property lookup at pressure fluid.b.P is reported as a
                        // CalterexException carrying CondenserOutletInTwoPhase and code 42. The
                        // original exception is not kept.
                        try
                        {
                            RefpropInterpolation.Result result = RefpropObject.TemperaturePressure(fluid.ID, T_K, fluid.b.P);
                            rho = result.rho;
                            Cp = result.Cp;
                            k = result.k;
                            mu = result.mu;
                            Pr = result.Pr;
                        }
                        catch (Exception)
                        {
                            throw new CalterexException(Language.Message.CondenserOutletInTwoPhase, 42);
                        }
                    }
                }
                // A missing grooved-tube object is replaced by a default one stored on coil, and
                // tubeDiameterInternal is recomputed on the shared coil. Both changes stay visible
                // to later callers.
                if (coil.tubeGrooved == null)
                    coil.tubeGrooved = new Coil.defs.GroovedTubes();
                coil.tubeDiameterInternal = coil.tubeDiameterExternal - 2 * coil.tubeThickness;
                // y_mix is the internal diameter reduced by twice the groove height, so it equals
                // the internal diameter exactly when grooveHeight is zero.
                double y_mix = coil.tubeDiameterInternal - 2 * coil.tubeGrooved.grooveHeight;
                double z_mix = 0;
                // For a grooved tube, z_mix is the mean of the two diameters, in millimetres,
                // times pi over grooveCount, halved. A grooveCount of zero with a nonzero height
                // divides by zero.
                if (y_mix == coil.tubeDiameterInternal)
                {
                    z_mix = 0;
                }
                else
                {
                    z_mix = (coil.tubeDiameterInternal + y_mix) * 1000 * (pi / coil.tubeGrooved.grooveCount) / 4;
                }
                // The angle is the arccosine of apexCos scaled by 180/pi. Each Tan and Cos below
                // scales it back by pi/360, that is, it uses half of it.
                double z = System.Math.Acos(coil.tubeGrooved.apexCos) * 180 / pi;
                double r_mix = z;
                // m_mix and l_mix are z_mix minus and plus the groove height in millimetres times
                // the tangent of the half angle. They are combined further down into the groove
                // height used for fin efficiency.
                double m_mix = z_mix - coil.tubeGrooved.grooveHeight * 1000 * System.Math.Tan(r_mix * pi / 360);
                double l_mix = z_mix + coil.tubeGrooved.grooveHeight * 1000 * System.Math.Tan(r_mix * pi / 360);
                // n_mix is the square of the summed diameters, scaled by 10^6 and pi/16, which is
                // a cross-section area in square millimetres. Ac divides it back by 10^6.
                double n_mix = Power(1000, 2) * Power(coil.tubeDiameterInternal + y_mix, 2) * pi / 16;
                // f_mix is the groove flank length times grooveCount. It is used both in the
                // wetted length q_mix and as the share of that length that counts as fin in the
                // groove correction.
                double f_mix = (2 * coil.tubeGrooved.grooveHeight * 1000 / System.Math.Cos(r_mix * pi / 360) +
                            z_mix - coil.tubeGrooved.grooveHeight * 1000 * System.Math.Tan(r_mix * pi / 360))
                            * coil.tubeGrooved.grooveCount;
                double q_mix = 0;
                // A smooth tube takes pi times the internal diameter as its wetted length;
                // otherwise the groove flanks plus grooveCount groove bottoms are used.
                if (coil.tubeDiameterInternal == y_mix)
                {
                    q_mix = pi * coil.tubeDiameterInternal;
                }
                else
                {
                    q_mix = f_mix + coil.tubeGrooved.grooveCount *
                                 (z_mix - coil.tubeGrooved.grooveHeight * 1000 * System.Math.Tan(r_mix * pi / 360));
                }
                double x_mix = 4 * n_mix / q_mix / 1000;
                // With no grooves, the hydraulic diameter is simply the internal diameter, which
                // replaces the 4 * n_mix / q_mix value.
                if (coil.tubeGrooved.grooveHeight == 0)
                {
                    x_mix = coil.tubeDiameterInternal;
                }
                double q = 0;
                for (int ii = 0; ii < NrOfIntervals; ii++)
                {
                    q += interval[ii].qtotal;
                }
                double v_mix = fluid.mf / rho;
                // The flow area of one circuit, turned from square millimetres to square metres
                // and multiplied by circuitCount, gives velocity vi from mass flow and density.
                double Ac = n_mix * coil.circuitCount / Power(10, 6);
                double vi = fluid.mf / (Ac * rho);
                double Re = vi * x_mix * rho / mu;
                // Friction factor from Re. For example, Re = 10000 gives (1.82*4 - 1.64)^-2 =
                // 0.03144.
                double f_mix_2 = Power(1.82 * System.Math.Log10(Re) - 1.64, -2);
                // Gnielinski form. Below Re = 1000 it turns negative, and the Max calls below then
                // choose one of the laminar forms.
                double Nu_gn = f_mix_2 / 8 * (Re - 1000) * Pr /
                                (1 + 12.7 * (Power(Pr, 2.0 / 3.0) - 1) * Power((f_mix_2 / 8), .5));
                // Both laminar forms grow with Re * Pr * x_mix / coil.length, so coil.length must
                // be nonzero.
                double Nu_t1 = Power((Power(3.66, 3) + Power(1.61, 3) * Re * Pr * (x_mix / coil.length)), 1.0 / 3.0);
                double Nu_t2 = 0.664 * Power(Pr, 1.0 / 3.0) * Power(Re * (x_mix / coil.length), .5);
                // The largest of the turbulent and two laminar Nusselt numbers is kept in the
                // first point of the interval.
                double ai1 = System.Math.Max(Nu_gn, Nu_t1);
                point[i - 1].fluid.Nu = System.Math.Max(ai1, Nu_t2);
                interval[i - 1].hFluid = point[i - 1].fluid.Nu * k / x_mix;
                // alfaFluid is taken from hFluid before the groove correction below reduces it.
                interval[i - 1].alfaFluid = coil.areaRatio / interval[i - 1].hFluid;
                // The grooves are treated as fins of height (3/4 l_mix + 4 m_mix)/1000 with tube
                // conductivity tubeK, and h is reduced by (1 - fin efficiency) times the fin share
                // f_mix/q_mix. For example, an efficiency of 0.9 with a share of 0.6 gives a
                // factor of 0.94.
                if (!(coil.tubeGrooved.grooveHeight == 0))
                {
                    double actual_height = (l_mix * 3 / 4 + m_mix * 4) / 1000;
                    double m_fin = actual_height * System.Math.Pow(2 * interval[i - 1].hFluid / coil.tubeK / actual_height, 0.5);
                    double eff_fin = System.Math.Tanh(m_fin) / m_fin;
                    interval[i - 1].hFluid = interval[i - 1].hFluid * (1 - (1 - eff_fin) * f_mix / q_mix);
                }
            }
        }

        /// <summary>
        /// Sets point 0's T_K from fluid.d.T_K. The last point's T is set to point 0's T minus a
        /// glide, which is that T_K minus the T returned by PressurePhase at fluid.d.P with phase
        /// argument 1. Point 0's T itself is read here, not set.
        /// </summary>
        private void FluidGlideTemperature(PointInformation[] point2P, defs.Fluid fluid, defs.Coil coil, int NrOfIntervals)
        {
            point2P[0].fluid.T_K = fluid.d.T_K; //Saturated vapor
            double T_sat = RefpropObject.PressurePhase(fluid.ID, fluid.d.P, 1).T;
            double glide = point2P[0].fluid.T_K - RefpropObject.PressurePhase(fluid.ID, fluid.d.P, 1).T; //Saturated liquid
            point2P[NrOfIntervals].fluid.T = (point2P[0].fluid.T) - glide;
        }

        /// <summary>
        /// Marches the two-phase zone from quality 1 at point 0 to quality 0 at the last point. At
        /// each point it interpolates fluid properties and enthalpy, takes each interval's heat
        /// from the enthalpy drop, and lowers the air temperature by that heat.
        /// </summary>
        private void StepByStepCondenser2PVaporQuality(defs.Air air, defs.Fluid fluid, PointInformation[] point2P,
            IntervalInformation[] interval2P, int NrOfIntervals, defs.Coil coil)
        {
            point2P[0].vaporQuality = 1;
            point2P[NrOfIntervals].vaporQuality = 0;
            for (int i = 1; i < (NrOfIntervals + 1); i++) //Calculate Vapor quality
            {
                // Quality falls in equal steps of 1/NrOfIntervals per point, reaching 0 at the
                // last point.
                point2P[i].vaporQuality = 1 - (double)i / NrOfIntervals;
                // Properties are interpolated linearly between fluid.b and fluid.d, so quality 1
                // gives the fluid.d value and quality 0 gives the fluid.b value.
                point2P[i].fluid.Cp = fluid.b.Cp + point2P[i].vaporQuality * (fluid.d.Cp - fluid.b.Cp);
                point2P[i].fluid.k = fluid.b.k + point2P[i].vaporQuality * (fluid.d.k - fluid.b.k);
                point2P[i].fluid.mu = fluid.b.mu + point2P[i].vaporQuality * (fluid.d.mu - fluid.b.mu);
                point2P[i].fluid.rho = fluid.b.rho + point2P[i].vaporQuality * (fluid.d.rho - fluid.b.rho);
                // Pr is rebuilt from the interpolated mu, Cp and k rather than interpolated
                // itself.
                point2P[i].fluid.Pr = point2P[i].fluid.mu * point2P[i].fluid.Cp / point2P[i].fluid.k;
                point2P[i].fluid.H = fluid.b.H + point2P[i].vaporQuality * (fluid.d.H - fluid.b.H);
                // Interval heat is mass flow times the enthalpy drop. From the second interval on,
                // each drop is (d.H - b.H)/NrOfIntervals. The first one depends on point 0's H,
                // which is set outside this loop.
                interval2P[i - 1].q = fluid.mf * ((point2P[i - 1].fluid.H) - (point2P[i].fluid.H));
                // Air Cp is looked up with fluid ID 1 at the previous point's T_K and atmospheric
                // pressure.
                RefpropInterpolation.Result result = RefpropObject.TemperaturePressure(1, point2P[i - 1].air.T_K, air.Patmosphere);
                point2P[i - 1].air.Cp = result.Cp;
                // For example, q = 200 W, air.mf = 0.5 and Cp = 1006 lower the air by 0.398 K. The
                // air therefore gets colder as the index rises.
                point2P[i].air.T = point2P[i - 1].air.T - interval2P[i - 1].q / (air.mf * point2P[i - 1].air.Cp);
                // Fluid temperature runs linearly with quality, from fluid.d.T at quality 1 down
                // to fluid.b.T at quality 0.
                point2P[i].fluid.T = point2P[i].vaporQuality * (fluid.d.T - fluid.b.T) + fluid.b.T;
            }
        }

        /// <summary>
        /// Sets hAir1, hAir2, their weighted mix hAir and alfaAir for each interval. hAir1 comes
        /// from a correlation on the circumference term Perim, and hAir2 from a tube-bank
        /// correlation on the external diameter. Each gets its own fin surface efficiency.
        /// </summary>
        private void StepByStep2PAirSideHeatTransfer(int NrOfIntervals, PointInformation[] point,
            IntervalInformation[] interval, defs.Air air, defs.Coil coil)
        {
            double FanPower, FanEfficiency, FanPowerLoss;
            // The FanEfficiency value returned here multiplies both hAir1 and hAir2.
            CorrugationFactors(coil, out FanPower, out FanEfficiency, out FanPowerLoss);
            // Pitches are made dimensionless by the external tube diameter, and the branches below
            // depend on these ratios.
            double XT = coil.XT / coil.tubeDiameterExternal;// Transversal
            double XL = coil.XL / coil.tubeDiameterExternal;// Longitudinal
            double ejota = 0;
            double e_l = 0;
            // ejota is used as a divisor in Re_fin. At XL of 1 or more it also scales by the free
            // fraction of the fin pitch, (finDistance - finThickness)/finDistance.
            if (XL >= 1)
            {
                ejota = (1 - pi / (4 * XT)) * ((coil.finDistance - coil.finThickness) / coil.finDistance);
            }
            else
            {
                ejota = (1 - pi / (4 * XT * XL)); //Fin Efficiency Rich
            }
            // e_l is the row factor for rows after the first. Inline banks use varepsilon/k2 and
            // staggered banks use 2/(3XL).
            double varepsilon = 0.7 * (XL / XT - 0.3);
            double k2 = Power(ejota, 1.5) * Power((XL / XT + 0.7), 2.0);
            if (coil.tubePattern == defs.TubePattern.inline)
            {
                e_l = 1 + (varepsilon / k2);
            }
            else
            {
                e_l = 1 + (2 / (3 * XL));
            }
            // es averages a factor of 1 for the first row with e_l for the others. For example, 4
            // rows with e_l = 1.5 give (1 + 4.5)/4 = 1.375.
            double es = (1 + e_l * (coil.rowCount - 1)) / coil.rowCount;
            double Perim = pi / 2 * coil.tubeDiameterExternal;
            for (int interval_index = 1; interval_index < (NrOfIntervals + 1); interval_index++)
            {
                // The mean air T_K of the interval is clamped at 273.17 only for the mixture data
                // lookup. The saturation pressure and the air lookup below use the unclamped
                // value.
                double Te = (point[interval_index].air.T_K + point[interval_index - 1].air.T_K) / 2;
                double Te_ = Te;
                if (Te_ <= 273.17)
                {
                    Te_ = 273.17;
                }
                FluidMixtures humidair = new FluidMixtures();
                FluidMixtures.MixtureDataPoint R744_DataPoint = new FluidMixtures.MixtureDataPoint();
                R744_DataPoint = humidair.GetMixtureDataAllVariables(0, 0, Te_);
                double rho = R744_DataPoint.rho; // Cálculo de la densidad
                double mu = R744_DataPoint.Viscosity; // Cálculo de la viscosidad
                double k_ = R744_DataPoint.K; // Cálculo de la conductividad
                double Cp = R744_DataPoint.Cp; // Cálculo de Cp
                // The mean humidity ratio of the two ends is capped at the ratio that saturation
                // pressure gives at atmospheric pressure.
                double Pws = AirCalculations.Pws(Te);// Saturated vapor pressure
                double w;
                w = ((point[interval_index - 1].air.w + point[interval_index].air.w) / 2);
                double w_paz = AirCalculations.w(Pws, air.Patmosphere);
                w = System.Math.Min(w, w_paz);
                RefpropInterpolation.Result result = RefpropObject.TemperaturePressure(1, Te, air.Patmosphere);
                // Enthalpy change per degree across the whole coil, from point 0 to the last
                // point. It is the same in every interval, and it divides by zero when both end
                // air temperatures are equal.
                double lamda_aire = (point[0].air.H - (point[NrOfIntervals].air.H)) /
                                    (point[0].air.T - (point[NrOfIntervals].air.T)); //Latent heat
                double nu = result.mu;
                double rhoe = result.rho * (1.0 + w);
                double k = result.k;
                // The (1 + w) factors cancel, so ve equals air.mf over the looked-up density, and
                // v_fron divides it by the total face area.
                double ve = air.mf * (1.0 + w) / rhoe; //Volume flow
                double v_fron = ve * (1 / coil.faceAreaTotal);
                double Re_fin = v_fron * Perim * rhoe / (ejota * nu);
                // Viscosity times the coil-wide enthalpy per degree, divided by conductivity, has
                // the form of a Prandtl number. It is raised to 1/3 in both correlations.
                double Nu_fin = nu * lamda_aire / k;
                // A laminar term in Re^0.5 and a turbulent term in Re^0.8 are combined as 0.3 plus
                // the root of their sum of squares, then scaled by es.
                double aire_surface_gross_1 = 0.664 * Power(Re_fin, .5) * Power(Nu_fin, (1.0 / 3.0));
                double aire_surface_gross_2 = 0.037 * Power(Re_fin, .8) * Nu_fin /
                                              (1.0 + 2.443 * Power(Re_fin, -.1) * (Power(Nu_fin, 2.0 / 3.0) - 1.0));
                double jci = 0.3 + Power(Power(aire_surface_gross_1, 2.0) + Power(aire_surface_gross_2, 2.0), .5);
                double jc = es * jci;
                interval[interval_index - 1].hAir1 = FanEfficiency * jc * k / Perim;
                // Ra scales both fin efficiencies by 0.98.
                double Ra = 0.98;
                // F uses the inline-type pitch expression whatever the tube pattern. It gives the
                // equivalent fin length l from half the external diameter.
                double F = 1.28 * (coil.XL / coil.tubeDiameterExternal) *
                            Power(coil.XT / coil.XL - 0.2, .5);// We
                double l = coil.tubeDiameterExternal / 2 * (F - 1) *
                            (1 + 0.35 * System.Math.Log(F)); // Length of the fin
                // Fin and coating thicknesses are merged into one thickness and an effective
                // conductivity. mde and nef below then give fin efficiency as tanh(m)/m.
                double deltaeq = coil.finThickness + 2 * coil.finCoatingThickness;
                double deltaeq_barra = deltaeq / (coil.finThickness / coil.finK +
                                        2 * coil.finCoatingThickness /
                                        Power(coil.finCoatingK * coil.finK * coil.finK, 1.0 / 3.0));
                //deltaeq_barra puede hacer que me de NaN
                double mde = l * Power((2 * interval[interval_index - 1].hAir1) / (deltaeq_barra * deltaeq), .5);
                double nef = System.Math.Tanh(mde) / mde * Ra;
                // aa is the fin area around one tube, and s_munda adds the bare tube surface
                // between fins. For example, aa/s_munda = 0.9 and nef = 0.8 give refin = 1 - 0.9 *
                // 0.2 = 0.82.
                double aa = 2 * (coil.XT * coil.XL - Power(coil.tubeDiameterExternal, 2) * pi / 4);
                double s_munda = 2 * (coil.XT * coil.XL - Power(coil.tubeDiameterExternal, 2) * pi / 4) +
                                  coil.tubeDiameterExternal * pi * (coil.finDistance - (coil.finThickness + 2 * coil.finCoatingThickness));
                double refin = 1 - (aa / s_munda * (1 - nef));
                interval[interval_index - 1].hAir1 = interval[interval_index - 1].hAir1 * refin;

                // The second path uses velocity through the minimal face area and Reynolds on the
                // external tube diameter.
                double ve_e = air.mf / (rhoe * coil.faceAreaMinimal); //Velocidad frontal
                double Re_e = ve_e * coil.tubeDiameterExternal * rhoe / nu; //Number of reynolds
                // The constant c depends on pattern and row count: inline is 0.1 up to 3 rows,
                // else 0.22; staggered is 0.33 up to 2 rows, 0.36 at 3 rows, else 0.38.
                double c = 1;
                if (coil.tubePattern == defs.TubePattern.inline)
                {
                    if (coil.rowCount <= 3) c = 0.1; else c = 0.22;
                }
                else
                {
                    if (coil.rowCount <= 2) c = 0.33;
                    else if (coil.rowCount == 3) c = 0.36; else c = 0.38;
                }
                // External area over bare tube area enters with exponent -0.15, so more fin area
                // per tube lowers jrc slightly.
                double SRE = pi * coil.tubeDiameterExternal * coil.tubeLengthTotal;
                double jrc = c * Power(Re_e, .6) * Power(coil.externalAreaTotal / SRE, -.15) * Power(Nu_fin, (1.0 / 3.0));
                interval[interval_index - 1].hAir2 = FanEfficiency * jrc * k / coil.tubeDiameterExternal;

                double we;
                double lpu;
                // Unlike F above, we follows the pattern. Inline banks use the larger of the two
                // pitches in the root, and staggered banks use the diagonal pitch lpu.
                if (coil.tubePattern == defs.TubePattern.inline)
                {
                    if (coil.XT >= coil.XL)
                        we = 1.28 * (coil.XL / coil.tubeDiameterExternal) *
                                 Power(coil.XT / coil.XL - 0.2, .5);// We
                    else
                        we = 1.28 * (coil.XT / coil.tubeDiameterExternal) * Power(coil.XL / coil.XT - 0.2, .5);
                }
                else
                {
                    lpu =
                        System.Math.Pow(System.Math.Pow(coil.XT / 2, 2) + System.Math.Pow(coil.XL, 2), .5);
                    if (coil.XL >= coil.XT / 2)
                    {
                        we = 1.27 * (coil.XT / (coil.tubeDiameterExternal)) *
                                     Power(lpu / coil.XT - 0.3, .5);// We
                    }
                    else
                    {
                        we = 1.27 * (2 * coil.XL / (coil.tubeDiameterExternal)) *
                             System.Math.Pow(lpu / 2 / coil.XL - 0.3, .5);// We
                    }
                }
                //  ' Cálculo de la longitud equivalente
                l = coil.tubeDiameterExternal / 2 * (we - 1) *
                            (1 + 0.35 * System.Math.Log(we)); // Longitud de la aleta
                // The same thickness, conductivity and surface-efficiency steps are repeated with
                // the length from we and with hAir2.
                deltaeq = coil.finThickness + 2 * coil.finCoatingThickness;
                deltaeq_barra = deltaeq / (coil.finThickness / coil.finK +
                                        2 * coil.finCoatingThickness /
                                        Power(coil.finCoatingK * coil.finK * coil.finK, 1.0 / 3.0));
                mde = l * Power((2 * interval[interval_index - 1].hAir2) / (deltaeq_barra * deltaeq), .5);

                nef = System.Math.Tanh(mde) / mde * Ra;
                aa = 2 * (coil.XT * coil.XL - Power(coil.tubeDiameterExternal, 2) * pi / 4);
                s_munda = 2 * (coil.XT * coil.XL - Power(coil.tubeDiameterExternal, 2) * pi / 4) +
                                 coil.tubeDiameterExternal * pi * (coil.finDistance - (coil.finThickness + 2 * coil.finCoatingThickness));
                refin = 1 - (aa / s_munda * (1 - nef));
                interval[interval_index - 1].hAir2 = refin * interval[interval_index - 1].hAir2;
                // Staggered banks weight hAir1 eight to one, while inline banks average the two.
                // For example, hAir1 = 60 and hAir2 = 42 give 58 staggered and 51 inline.
                double K = 8;
                double Ky = 1;
                if (coil.tubePattern == defs.TubePattern.inline)
                {
                    K = 1.0;
                    Ky = 1.0;
                }
                interval[interval_index - 1].hAir = (K * interval[interval_index - 1].hAir1 +
                                  Ky * interval[interval_index - 1].hAir2) / (K + Ky);
                interval[interval_index - 1].alfaAir = 1 / interval[interval_index - 1].hAir;
            }
        }

        /// <summary>
        /// Sets the two-phase fluid coefficient of each interval. The larger of two
        /// film-condensation forms is corrected for grooves and stored in hFluid. The wall
        /// temperature Twinner is estimated from the heat share on the first pass (TwallIteration
        /// 0), and from a resistance divider using the previous hFluid on later passes.
        /// </summary>
        private void StepByStepCondenser2PFluidSideHeatTransfer(PointInformation[] point2P,
            IntervalInformation[] interval2P, defs.Air air, defs.Fluid fluid, defs.Coil coil, int NrOfIntervals, ref bool ForceStratifiedFlow, int TwallIteration, EstimationInformation previousEstimationData)
        {
            double Nu = 0;
            int stratified = 0;
            int annular = 0;
            int coillength = 0;
            for (int i = 1; i < (NrOfIntervals + 1); i++)
            {
                double b_variable = 0.5; // Variable b, confinement parameter
                // lambda is fluid.d.H minus fluid.b.H. k, mu and rho come from fluid.b, while Cp
                // is looked up at the mean of b.T and o.T plus 273.15.
                double lambda = fluid.d.H - fluid.b.H; //Latent heat
                double T_fluid = (fluid.b.T + fluid.o.T) / 2;
                double cp_fluid = RefpropObject.TemperaturePressure(fluid.ID, T_fluid + 273.15, fluid.b.P).Cp;
                double k2_fluid = fluid.b.k;
                double mu2_fluid = fluid.b.mu;
                double rho2_fluid = fluid.b.rho;
                double Pr2_fluid = mu2_fluid * cp_fluid / k2_fluid;
                if (coil.tubeGrooved == null)
                    coil.tubeGrooved = new Coil.defs.GroovedTubes();
                coil.tubeDiameterInternal = coil.tubeDiameterExternal - 2 * coil.tubeThickness;
                double y_mix = coil.tubeDiameterInternal - 2 * coil.tubeGrooved.grooveHeight;
                double z_mix = 0;
                if (y_mix == coil.tubeDiameterInternal)
                {
                    z_mix = 0;
                }
                else
                {
                    z_mix = (coil.tubeDiameterInternal + y_mix) * 1000 * (pi / coil.tubeGrooved.grooveCount) / 4;
                }
                double z = System.Math.Acos(coil.tubeGrooved.apexCos) * 180 / pi;
                // For a condenser with geometryID 1102, the angle from apexCos is replaced by 50.
                if (coil.type == defs.CoilType.Condenser)
                    if (coil.geometryID == 1102) z = 50;
                double r_mix = z;
                //'Representative height of the grooved profile
                double m_mix = z_mix - coil.tubeGrooved.grooveHeight * 1000 * System.Math.Tan(r_mix * pi / 360);
                //'French correction1
                double l_mix = z_mix + coil.tubeGrooved.grooveHeight * 1000 * System.Math.Tan(r_mix * pi / 360);
                //'French correction2
                double n_mix = Power(1000, 2) * Power(coil.tubeDiameterInternal + y_mix, 2) * pi / 16; //Equivalent Area
                //'grooved tube cross-section flow area, m2
                double f_mix = (2 * coil.tubeGrooved.grooveHeight * 1000 / System.Math.Cos(r_mix * pi / 360) + z_mix -
                                coil.tubeGrooved.grooveHeight * 1000 * System.Math.Tan(r_mix * pi / 360)) *
                               coil.tubeGrooved.grooveCount;
                double q_mix = 0;
                if (coil.tubeDiameterInternal == y_mix)
                {
                    q_mix = pi * coil.tubeDiameterInternal;
                }
                else
                {
                    q_mix = f_mix + coil.tubeGrooved.grooveCount *
                            (z_mix - coil.tubeGrooved.grooveHeight * 1000 * System.Math.Tan(r_mix * pi / 360));
                }
                double x_mix = 4 * n_mix / q_mix / 1000; //Hydraulic diameter

                if (coil.tubeGrooved.grooveHeight == 0)
                {
                    x_mix = coil.tubeDiameterInternal;
                }

                double Ac = n_mix * coil.circuitCount / Power(10, 6);
                double G = fluid.mf / Ac;
                // hAir must already be set by the air-side method; at zero, alfaair and R_total
                // become infinite. R_total adds the air, wall and outside fouling resistances to
                // the inside fouling scaled by areaRatio.
                double alfaair = 1 / interval2P[i - 1].hAir;
                double r_wall = coil.tubeResistanceZeller;
                double r_fouling_i = coil.areaRatio * coil.foulingFactorInside;
                double R_total = alfaair + r_wall + coil.foulingFactorOutside + r_fouling_i;
                interval2P[i - 1].Utubeair = 1.0d / R_total;

                double R_block = 0; // Thermal resistance of the block
                double UA_block;
                double Twall_ = 0;
                // On the first pass, the interval's share of external area follows its share of
                // coil heat. For example, 500 W of 5000 W on 20 m² gives 2 m², and the wall is
                // placed that many degrees above the air.
                if (TwallIteration == 0)
                {
                    UA_block = interval2P[i - 1].qtotal / coil.Q * coil.externalAreaTotal;
                    point2P[i].Twinner = point2P[i].air.T + interval2P[i - 1].qtotal / (interval2P[i - 1].Utubeair * UA_block);
                }
                else
                {
                    // Later passes need hFluid from the previous pass. The wall temperature sits
                    // on the fluid-to-air line at the share R_block/(R_total + R_block); for
                    // example, 0.001 and 0.003 with fluid at 45 and air at 25 give 40.
                    interval2P[i - 1].alfaFluid = coil.areaRatio / interval2P[i - 1].hFluid;
                    R_block = interval2P[i - 1].alfaFluid;
                    point2P[i].Twinner =
                        (point2P[i].fluid.T) -
                        R_block / (R_total + R_block)
                        * ((point2P[i].fluid.T) - point2P[i].air.T);
                }
                // The interval's log mean uses an exact equality test, then is replaced by the
                // same T11/J correction used in the totals whenever the fluid temperature changes
                // across the interval.
                double DeltaT1 = point2P[i - 1].fluid.T - (point2P[i - 1].air.T);
                double DeltaT2 = (point2P[i].fluid.T) - (point2P[i].air.T);
                double DeltaT = 0;
                if (DeltaT1 == DeltaT2)
                    DeltaT = DeltaT1;
                else
                    DeltaT = (DeltaT1 - DeltaT2) / System.Math.Log(DeltaT1 / DeltaT2);
                double ITD_MGD = (point2P[i - 1].fluid.T - (point2P[i].fluid.T)) /
                                              (point2P[i - 1].fluid.T - (point2P[i].air.T));
                double ITD_MGC = (point2P[i - 1].air.T - (point2P[i].air.T)) /
                                              (point2P[i - 1].fluid.T - (point2P[i].air.T));
                double ITD_MG = 0;
                if (point2P[i - 1].fluid.T == (point2P[i].fluid.T)) ITD_MG = 1;
                else ITD_MG = System.Math.Max(1 - ITD_MGC / ITD_MGD * System.Math.Log(1 / (1 - ITD_MGD)),
                                              System.Math.Pow(10, -300));
                double Sl = 0;
                if (point2P[i - 1].fluid.T == (point2P[i].fluid.T)) Sl = 1;
                else Sl = ITD_MGC / System.Math.Log(1 / ITD_MG);
                if (!(point2P[i - 1].fluid.T == (point2P[i].fluid.T)))
                    DeltaT = Sl * ((point2P[i - 1].fluid.T) - point2P[i].air.T);
                double HTC_CSGasSide = 0;
                double HTC_CSLiqSide = 0;
                // The first pass takes one tenth of DeltaT as the temperature drop across the
                // film, since there is no hFluid yet. Later passes use the fluid-side share of
                // DeltaT from the resistance divider.
                if (TwallIteration == 0)
                {
                    HTC_CSGasSide = 0.943 * System.Math.Pow(System.Math.Pow(k2_fluid, 3.0) * System.Math.Pow(rho2_fluid, 2.0) * lambda * 9.81 / (DeltaT * .1) / (mu2_fluid * coil.length), 0.25); //(9.24)
                    HTC_CSLiqSide = 0.003 * System.Math.Pow(System.Math.Pow(k2_fluid, 3.0) * System.Math.Pow(rho2_fluid, 2.0) * coil.length * 9.81 * (DeltaT * .1) / System.Math.Pow(mu2_fluid, 3.0) / lambda, 0.5); //(9.25)
                }
                else
                {
                    HTC_CSGasSide = 0.943 * System.Math.Pow(System.Math.Pow(k2_fluid, 3.0) * System.Math.Pow(rho2_fluid, 2.0) *
                                      lambda * 9.81 / (DeltaT * R_block / (R_total + R_block)) /
                                      (mu2_fluid * coil.length), 0.25); //(9.24)
                    HTC_CSLiqSide = 0.003 * System.Math.Pow(System.Math.Pow(k2_fluid, 3.0) * System.Math.Pow(rho2_fluid, 2.0) *
                                     coil.length * 9.81 * (DeltaT * R_block / (R_total + R_block)) /
                                     System.Math.Pow(mu2_fluid, 3.0) / lambda, 0.5); //(9.25)
                }
                // The larger of the two forms is kept. The stratified counter increases when the
                // first form wins, and the annular counter increases otherwise.
                Nu = System.Math.Max(HTC_CSGasSide, HTC_CSLiqSide);
                if (Nu == HTC_CSGasSide) stratified++; else annular++;
                // Test2 and Test3 are overwritten in every interval, so after the loop they hold
                // the counts over all intervals of this call.
                coil.Test2 = stratified;
                coil.Test3 = annular;
                // The groove fin correction from the single-phase method is applied to this
                // coefficient directly.
                if (!(coil.tubeGrooved.grooveHeight == 0))
                {
                    double actual_height = (l_mix * 3 / 4 + m_mix * 4) / 1000;
                    double m_fin = actual_height * System.Math.Pow(2 * Nu / coil.tubeK / actual_height, 0.5);
                    double eff_fin = System.Math.Tanh(m_fin) / m_fin;
                    Nu *= 1 - (1 - eff_fin) * f_mix / q_mix;
                }
                R_block = coil.areaRatio / Nu;
                // hFluid stored here is what the next TwallIteration pass turns into alfaFluid and
                // R_block.
                interval2P[i - 1].hFluid = Nu;
            }
        }

        /// <summary>
        /// Method developed by Cavallini in order to finda a hfluid value without iteration with twallinner, only using the final values
        /// </summary>
    private double h_cavalini_an(double Gg, defs.Fluid fluid, double vaporqual, double dh)
    {
        // Returns a coefficient as rho * Cp * sqrt(shear / rho) over a dimensionless temperature,
        // all with fluid.b properties. The shear comes from a two-phase pressure gradient at mass
        // flux Gg and quality vaporqual.
        double deltap, h, d;
        // Despite its name, FrL is a Reynolds number built from the mass flux times (1 - quality).
        double FrL = Gg * (1 - vaporqual) * dh / fluid.b.mu ;
                // Below 1145, d grows with the square root of FrL/2; above it, with FrL^0.875.
                if (FrL <= 1145)
                    d = System.Math.Pow(FrL / 2.0, 0.5);
                else
                    d = 0.0504 * System.Math.Pow(FrL, 0.875);
                // The dimensionless temperature h is linear in d up to 5, logarithmic from 30 on,
                // and a log blend in between.
                if (d <= 5)
                    h = d * fluid.b.Pr;
                else if (d >= 30)
                    h = 5 * (fluid.b.Pr + System.Math.Log(1 + 5 * fluid.b.Pr) + 0.495 * System.Math.Log(d / 30));
                else
                    h = 5 * (fluid.b.Pr + System.Math.Log(1 + fluid.b.Pr * (d / 5 - 1)));

                double f, fv;
                double ReL = Gg * dh / fluid.b.mu;
                double Rev = Gg * dh / fluid.d.mu;
                // The laminar-or-turbulent choice tests ReL only, and the same branch is applied
                // to the vapor-side factor fv.
                if (ReL <= 2000)
                {
                    f = 16 / ReL;
                    fv = 16 / Rev;
                }
                else
                {
                    f = 0.046 * Power(ReL, -0.2);
                    fv = 0.046 * Power(Rev, -0.2);
                }
                // ftp combines density and viscosity ratios of fluid.b and fluid.d. Equal
                // viscosities make its last factor zero.
                double ftp = System.Math.Pow(fluid.b.rho / fluid.d.rho, 0.3278) *
                             System.Math.Pow(fluid.d.mu / fluid.b.mu, -1.181) *
                             System.Math.Pow(1 - fluid.d.mu / fluid.b.mu, 3.477);
                // Weber number with fluid.d density and fluid.b surface tension; it enters Ztp
                // with exponent -0.1458.
                double We = System.Math.Pow(Gg, 2) * dh / (fluid.d.rho * fluid.b.SurfaceTension);
                double Z1; Z1 = System.Math.Pow(vaporqual, 0.6978);
                double Z2; Z2 = System.Math.Pow(1 - vaporqual, 2) + System.Math.Pow(vaporqual, 2) * fluid.b.rho * fv / (fluid.d.rho * f);
                double Ztp = Z2 + 1.262 * Z1 * ftp / System.Math.Pow(We, 0.1458);
                // deltap is a pressure gradient: Ztp times 2 f G² over dh and density.
                deltap = Ztp * 2 * f * System.Math.Pow(Gg, 2) / (dh * fluid.b.rho);  

                // Despite its name, Re here is gradient times dh/4, a wall shear stress.
                double Re =  deltap * dh / 4;
                double h_cavalini_an = fluid.b.rho * fluid.b.Cp * System.Math.Pow((Re / fluid.b.rho), 0.5) / h;
                return h_cavalini_an;
              }

    /// <summary>
    /// Method developed by Cavallini in order to finda a hfluid value without iteration with twallinner, only using the final values
    /// </summary>
    private double h_cavallini_AnSt(double Gg, double dh, defs.Fluid fluid, double vaporqual, double deltaT,
        double meanh, double Jg)
    {
        // Gg2 is the mass flux at which x * G / sqrt(9.81 dh rho_d (rho_b - rho_d)) equals 2.5. A
        // vaporqual of zero divides by zero here and in Fmix.
        double Gg2 = 2.5 * System.Math.Pow( 9.81 * dh * fluid.d.rho * (fluid.b.rho - fluid.d.rho) , 0.5) /vaporqual;
        double h_cavalini_AnSt_h_cavalini_an = h_cavalini_an(Gg2, fluid, vaporqual, dh);
        // hLo is the 0.023 Re^0.8 Pr^0.4 form for all flow taken with fluid.b properties, and
        // h_annular scales it by (1 - x)^0.8.
        double hLo; hLo = 0.023 * (fluid.b.k / dh) * System.Math.Pow((Gg * dh / fluid.b.mu), 0.8) *
            System.Math.Pow((fluid.b.Cp * fluid.b.mu / fluid.b.k), 0.4);
        double h_annular = hLo * System.Math.Pow(1 - vaporqual, 0.8);
        // vaporqual_crit weights quality by the density ratio to the power 0.66. ff, the arccosine
        // of 2*vaporqual_crit - 1 over pi, scales h_annular into the stratified part.
        double vaporqual_crit = vaporqual / (vaporqual + (1 - vaporqual) * System.Math.Pow(fluid.d.rho / fluid.b.rho, 0.66));
        double ff = System.Math.Acos(2 * vaporqual_crit - 1) / pi;
        double h_stratified_part = h_annular * ff;
        // The film term uses meanh and deltaT from the caller; a deltaT of zero makes it infinite.
        double htcstr; htcstr = System.Math.Pow(System.Math.Pow(fluid.b.k, 3) *
            fluid.b.rho * (fluid.b.rho - fluid.d.rho) * 9.81 * meanh / (fluid.b.mu * dh * deltaT), 0.25);
        double Fmix; Fmix = System.Math.Pow((1 + 0.82 * System.Math.Pow((1 - vaporqual) / vaporqual, 0.268)), -1);
        double hstr_2phase = 0.725 * Fmix * htcstr + h_stratified_part;
        // Linear blend in Jg: at Jg = 2.5 it gives the value at Gg2, and at 0 it gives
        // hstr_2phase. For example, 3000 and 1000 at Jg = 1.25 give 2000.
        double h_cavallini_AnSt = (h_cavalini_AnSt_h_cavalini_an - hstr_2phase) * (Jg / 2.5) + hstr_2phase;
        return h_cavallini_AnSt;
    }

        /// <summary>
        /// Same role as the single-phase totals, but each interval's dtmx already carries the T11/J
        /// correction, exact equality replaces the 0.000001 tolerance, and the coil-wide dtm is
        /// worked out after the averages.
        /// </summary>
        private void StepByStepCondenser2PTotalValues(int NrOfIntervals, PointInformation[] point,
            IntervalInformation[] interval, defs.Air air, defs.Fluid fluid, defs.Coil coil, TotalInformation total)
        {
            // The totals are reset before they are accumulated with +=, so a repeated call does
            // not add to earlier results.
            total.requiredSurface = 0;
            total.UArea = 0;
            total.q = 0;
            total.hAirArea = 0;
            total.hFluidArea = 0;
            double R_Fluid = 0;
            double R_Air = 0;
            for (int i = 0; i < NrOfIntervals; i++)
            {
                total.q += interval[i].qtotal;
            }
            for (int i = 1; i < (NrOfIntervals + 1); i++)
            {
                double DeltaT1 = point[(i - 1)].fluid.T - point[(i - 1)].air.T;
                double DeltaT2 = point[i].fluid.T - point[i].air.T;
                double dtm = 0;
                // With DeltaT1 = 20 and DeltaT2 = 10 this gives 14.43, which the correction below
                // replaces whenever the fluid temperature changes across the interval.
                if (DeltaT1 == DeltaT2) dtm = DeltaT1; else dtm = (DeltaT1 - DeltaT2) / System.Math.Log(DeltaT1 / DeltaT2);
                double T11 = (point[(i - 1)].fluid.T - point[i].fluid.T) /
                                              (point[(i - 1)].fluid.T - point[i].air.T);
                double J = (point[(i - 1)].air.T - point[i].air.T) /
                                              (point[(i - 1)].fluid.T - point[i].air.T);
                double A11 = 0;
                if (point[(i - 1)].fluid.T == point[i].fluid.T) A11 = 1;
                else A11 = System.Math.Max((1 - J / T11 * System.Math.Log(1 / (1 - T11))), System.Math.Pow(10, -300));
                double DTM11 = 0;
                if (point[(i - 1)].fluid.T == point[i].fluid.T) DTM11 = 1; else DTM11 = J / System.Math.Log(1 / A11);
                if (!(point[(i - 1)].fluid.T == point[i].fluid.T)) dtm = DTM11 * (point[(i - 1)].fluid.T - point[i].air.T);
                interval[(i - 1)].dtmx = dtm;
                // As in the single-phase totals, U must be set and a zero dtmx makes the area
                // infinite.
                interval[(i - 1)].area = interval[(i - 1)].qtotal / (interval[(i - 1)].U * interval[(i - 1)].dtmx);
            }
            // Area-weighted sums are divided by requiredSurface to give the averages; a zero total
            // area gives NaN.
            for (int i = 0; i < NrOfIntervals; i++)
            {
                total.UArea += interval[i].area * interval[i].U;
                total.requiredSurface += interval[i].area;
                total.hFluidArea += interval[i].hFluid * interval[i].area;
                total.hAirArea += interval[i].hAir * interval[i].area;
            }

            //Total heat transfer and heat transfer on each side
            total.U = total.UArea / total.requiredSurface;
            total.hFluid = total.hFluidArea / total.requiredSurface;
            total.hAir = total.hAirArea / total.requiredSurface;
            R_Air = 1 / total.hAir;
            R_Fluid = coil.areaRatio / total.hFluid;
            // The coil-wide difference between point 0 and the last point follows the same
            // log-mean-then-correction rule and is stored as total.dtm.
            double DeltaTin = point[0].fluid.T - point[0].air.T;
            double DeltaTout = point[NrOfIntervals].fluid.T - point[NrOfIntervals].air.T;
            double dtm_ = 0;
            if (DeltaTin == DeltaTout) dtm_ = DeltaTin; else dtm_ = (DeltaTin - DeltaTout) / System.Math.Log(DeltaTin / DeltaTout);
            double T11_ = (point[0].fluid.T - point[NrOfIntervals].fluid.T) /
                                        (point[0].fluid.T - point[NrOfIntervals].air.T);
            double J_ = (point[0].air.T - point[NrOfIntervals].air.T) /
                        (point[0].fluid.T - point[NrOfIntervals].air.T);
            double A11_ = 0;
            if (point[0].fluid.T == point[NrOfIntervals].fluid.T) A11_ = 1;
            else A11_ = System.Math.Max((1 -
                                       J_ / T11_ * System.Math.Log(1 / (1 - T11_))), System.Math.Pow(10, -300));

            double DTM11_ = 0;
            if (point[0].fluid.T == point[NrOfIntervals].fluid.T) DTM11_ = 1; else DTM11_ = J_ / System.Math.Log(1 / A11_);
            if (!(point[0].fluid.T == point[NrOfIntervals].fluid.T)) dtm_ = DTM11_ * (point[0].fluid.T - point[NrOfIntervals].air.T);
            total.dtm = dtm_;
        }
    }
}
