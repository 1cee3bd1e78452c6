// Stand-in for the RekPlus engine's calculators RekCalculator (one counter-flow plate package) and
// RekCalculatorCombi (two packages in series). The RekPlus engine is another vendor's program, not in this
// repository and not served by any registry. process computes from the Recuperator's inputs with a plain
// model: package height from the flow, NTU-effectiveness of a counter-flow package whose cooled stream may
// condense, moist air from the Magnus formula, square-law pressure drops.
using System;

namespace RekPlus
{
    public class RekCalculator
    {
        const double Cpa = 1006, Cpv = 1860, R0 = 2501000; // J/kgK, J/kgK, J/kg

        protected virtual int packages { get { return 1; } }

        public void process(Recuperator r)
        {
            r.warnings.Clear();
            r.errors.Clear();
            bool si = r.si;
            // inputs in SI: C, m3/h, kg/kg, Pa, m
            double ts = si ? r.temperature_supplyIn : (r.temperature_supplyIn - 32) / 1.8;
            double te = si ? r.temperature_exhaustIn : (r.temperature_exhaustIn - 32) / 1.8;
            double flowFactor = si ? 1 : 1.699011;
            double width = r.packageWidth * (si ? 1 : 2.54) / 100;
            double p = r.airPressure > 0 ? r.airPressure * (si ? 100 : 249.09)
                : 101325 * Math.Pow(1 - 2.25577e-5 * r.altitude * (si ? 1 : 0.3048), 5.2559);
            double rhoS = p / (287.05 * (ts + 273.15)), rhoE = p / (287.05 * (te + 273.15));
            double qs = r.uiAirVolume_supply ? r.airVolume_supplyIn * flowFactor : r.stdAirVolume_supplyIn * flowFactor * 1.204 / rhoS;
            double qe = r.uiAirVolume_exhaust ? r.airVolume_exhaustIn * flowFactor : r.stdAirVolume_exhaustIn * flowFactor * 1.204 / rhoE;
            double xs = r.uiAbsHumidity_supply ? r.absHumidity_supplyIn / (si ? 1000 : 1) : X(ts, r.relHumidity_supplyIn, p);
            double xe = r.uiAbsHumidity_exhaust ? r.absHumidity_exhaustIn / (si ? 1000 : 1) : X(te, r.relHumidity_exhaustIn, p);

            Check(r, r.type == 1 || r.type == 2, "type must be 1 or 2");
            Check(r, width >= 0.993 && width <= 1.46, "package width out of range");
            Check(r, qs * rhoS / 1.204 >= 170 && qs * rhoS / 1.204 <= 10000, "supply air volume out of range");
            Check(r, qe * rhoE / 1.204 >= 170 && qe * rhoE / 1.204 <= 10000, "exhaust air volume out of range");
            Check(r, ts >= -20 && ts <= 40, "supply temperature out of range");
            Check(r, te >= -20 && te <= 40, "exhaust temperature out of range");
            Check(r, xs > 0 && xs <= XSat(ts, p) && xe > 0 && xe <= XSat(te, p), "humidity out of range");
            if (r.errors.Count > 0)
            {
                r.status = 4;
                return;
            }

            // Package: height for 3 m/s face velocity (400 to 1000 mm), type 1 at 45 degrees, type 2 at 60.
            double height = Math.Min(1.0, Math.Max(0.4, Math.Ceiling(Math.Max(qs, qe) / 3600 / (width / 2 * 3.0) * 20) / 20));
            double length = (r.type == 1 ? 0.6 : 0.9) * packages;
            r.packageF = r.type == 1 ? 45 : 60;
            r.packageHeight = (int)Math.Round(height * 1000);
            r.packageLength = (int)Math.Round(length * 1000);
            r.packageD = (int)Math.Round(height * 1000 / Math.Sin(r.packageF * Math.PI / 180));
            r.supplyFlowSI = qs;
            r.packageHeightSI = height;

            // Plates at 2.5 mm pitch, laminar channels (Nu = 8) alike on both sides.
            double area = width * height / 2;
            double ua = 8 * 0.026 / 0.005 / 2 * (width / 0.0025) * height * length;
            double zeta = 2 + 60 * length;
            double ms = rhoS * qs / 3600, me = rhoE * qe / 3600;
            double cs = ms * (Cpa + Cpv * xs), ce = me * (Cpa + Cpv * xe);
            double cmin = Math.Min(cs, ce), dryEff = Eff(ua / cmin, cmin / Math.Max(cs, ce));

            // The cooled stream may condense: its effective capacity follows its enthalpy change.
            bool exhaustHot = te >= ts;
            double th = exhaustHot ? te : ts, xh = exhaustHot ? xe : xs, mh = exhaustHot ? me : ms;
            double tc = exhaustHot ? ts : te, cc = exhaustHot ? cs : ce, ch = exhaustHot ? ce : cs;
            double thOut = th, xhOut = xh, q = 0;
            for (int i = 0; i < 60 && th != tc; i++)
            {
                double cm = Math.Min(ch, cc);
                q = Eff(ua / cm, cm / Math.Max(ch, cc)) * cm * (th - tc);
                double hOut = H(th, xh) - q / mh;
                thOut = (hOut - R0 * xh) / (Cpa + Cpv * xh);
                if (xh > XSat(thOut, p))
                {
                    double lo = -60, hi = th;
                    for (int k = 0; k < 60; k++) { double mid = (lo + hi) / 2; if (H(mid, XSat(mid, p)) > hOut) hi = mid; else lo = mid; }
                    thOut = lo;
                }
                xhOut = Math.Min(xh, XSat(thOut, p));
                if (Math.Abs(th - thOut) > 1e-9) ch = (ch + q / (th - thOut)) / 2;
            }
            double tcOut = tc + q / cc;
            double tsOut = exhaustHot ? tcOut : thOut, teOut = exhaustHot ? thOut : tcOut;
            double xsOut = exhaustHot ? xs : xhOut, xeOut = exhaustHot ? xhOut : xe;

            double vsIn = qs / 3600 / area, veIn = qe / 3600 / area;
            double vsOut = vsIn * (tsOut + 273.15) / (ts + 273.15), veOut = veIn * (teOut + 273.15) / (te + 273.15);
            double dps = zeta * rhoS * vsIn * vsIn / 2, dpe = zeta * rhoE * veIn * veIn / 2;
            double wetS = te != ts ? (tsOut - ts) / (te - ts) : 0, wetE = te != ts ? (te - teOut) / (te - ts) : 0;
            if (Math.Max(vsIn, veIn) > 4.35) r.warnings.Add(new Message("face velocity above 4.35 m/s"));
            if (Math.Max(dps, dpe) > 400) r.warnings.Add(new Message("pressure drop above 400 Pa"));
            if (thOut < 0 && xhOut < xh) r.warnings.Add(new Message("risk of frost on the " + (exhaustHot ? "exhaust" : "supply") + " side"));
            r.status = (ushort)(r.warnings.Count > 0 ? 2 : 1);

            // outputs in the caller's units
            Func<double, double> t = c => si ? c : c * 1.8 + 32;
            Func<double, double> flow = v => v / flowFactor;
            Func<double, double> velocity = v => si ? v : v * 196.85;
            Func<double, double> pressure = pa => si ? pa : pa / 249.09;
            Func<double, double> hum = x => si ? x * 1000 : x;
            Func<double, double> enthalpy = j => si ? j / 1000 : j / 2326;
            Func<double, double> mass = kgh => si ? kgh : kgh * 2.20462;
            Func<double, double> power = w => si ? w / 1000 : w * 3.41214;

            r.airVolume_supplyIn = flow(qs); r.stdAirVolume_supplyIn = flow(qs * rhoS / 1.204);
            r.airVolume_exhaustIn = flow(qe); r.stdAirVolume_exhaustIn = flow(qe * rhoE / 1.204);
            r.relHumidity_supplyIn = Rh(ts, xs, p); r.absHumidity_supplyIn = hum(xs);
            r.relHumidity_exhaustIn = Rh(te, xe, p); r.absHumidity_exhaustIn = hum(xe);
            r.faceAirVelocity_supplyIn = velocity(vsIn); r.faceAirVelocity_exhaustIn = velocity(veIn);
            r.enthalpy_supplyIn = enthalpy(H(ts, xs)); r.enthalpy_exhaustIn = enthalpy(H(te, xe));

            r.faceAirVelocity_supplyOut = velocity(vsOut); r.faceAirVelocity_exhaustOut = velocity(veOut);
            r.pressureDrop_supplyOut = pressure(dps); r.pressureDrop_exhaustOut = pressure(dpe);
            r.exchangeEfficiencyDry_supply = dryEff * cmin / cs; r.exchangeEfficiencyDry_exhaust = dryEff * cmin / ce;
            r.exchangeEfficiencyWet_supply = wetS; r.exchangeEfficiencyWet_exhaust = wetE;
            // net: less the leakage through the closed bypass damper, which grows with the root of the pressure drop
            r.exchangeEfficiencyWet_supply_net = wetS * (1 - 0.02 * Math.Sqrt(dps / 100));
            r.exchangeEfficiencyWet_exhaust_net = wetE * (1 - 0.02 * Math.Sqrt(dpe / 100));
            r.latentEfficiency_supply = xe != xs ? (xsOut - xs) / (xe - xs) : 0;
            r.latentEfficiency_exhaust = xe != xs ? (xe - xeOut) / (xe - xs) : 0;
            r.temperature_supplyOut = t(tsOut); r.temperature_exhaustOut = t(teOut);
            r.temperatureCond_supplyIn = t(DewPoint(xs, p)); r.temperatureCond_exhaustIn = t(DewPoint(xe, p));
            r.absHumidity_supplyOut = hum(xsOut); r.relHumidity_supplyOut = Rh(tsOut, xsOut, p);
            r.absHumidity_exhaustOut = hum(xeOut); r.relHumidity_exhaustOut = Rh(teOut, xeOut, p);
            r.enthalpy_supplyOut = enthalpy(H(tsOut, xsOut)); r.enthalpy_exhaustOut = enthalpy(H(teOut, xeOut));
            r.heatRecoveryWet_supply = power(ms * (H(tsOut, xsOut) - H(ts, xs)));
            r.heatRecoveryWet_exhaust = power(me * (H(te, xe) - H(teOut, xeOut)));
            r.condensation_supplyOut = mass(ms * (xs - xsOut) * 3600); r.condensation_supplyOut_gkg = hum(xs - xsOut);
            r.condensation_exhaustOut = mass(me * (xe - xeOut) * 3600); r.condensation_exhaustOut_gkg = hum(xe - xeOut);
            r.airVolume_supplyOut = flow(qs * (tsOut + 273.15) / (ts + 273.15));
            r.airVolume_exhaustOut = flow(qe * (teOut + 273.15) / (te + 273.15));
            r.airVolume_supplyIn_kgh = mass(ms * 3600); r.airVolume_exhaustIn_kgh = mass(me * 3600);
        }

        static void Check(Recuperator r, bool ok, string message)
        {
            if (!ok) r.errors.Add(new Message(message));
        }

        // counter-flow
        static double Eff(double ntu, double cr)
        {
            if (Math.Abs(1 - cr) < 1e-9)
                return ntu / (1 + ntu);
            double e = Math.Exp(-ntu * (1 - cr));
            return (1 - e) / (1 - cr * e);
        }

        static double Pws(double t)
        {
            return t >= 0 ? 611.2 * Math.Exp(17.62 * t / (243.12 + t)) : 611.2 * Math.Exp(22.46 * t / (272.62 + t));
        }

        static double DewPoint(double x, double p)
        {
            double l = Math.Log(x * p / (0.622 + x) / 611.2);
            return 243.12 * l / (17.62 - l);
        }

        static double X(double t, double rh, double p) { double pw = rh / 100 * Pws(t); return 0.622 * pw / (p - pw); }
        static double XSat(double t, double p) { return X(t, 100, p); }
        static double Rh(double t, double x, double p) { return x * p / ((0.622 + x) * Pws(t)) * 100; }
        static double H(double t, double x) { return Cpa * t + x * (R0 + Cpv * t); }
    }

    public class RekCalculatorCombi : RekCalculator
    {
        protected override int packages { get { return 2; } }
    }
}
