// Stand-in for the RecuBox calculation engine (class CalcBox, method CalcRecuInc): another vendor's program
// for plate and rotary heat exchangers that RecuBox.WrapperClasses calls. It is not in this repository and
// no registry serves it. This stand-in computes the outputs the wrapper reads from the inputs it is given,
// with a plain model: NTU-effectiveness (cross-flow plate pack, counter-flow rotor), moist air from the
// Magnus formula, square-law pressure drops from flows and sizes. It fills row 0 and returns 1, or returns
// a negative code and fills nothing. The password (psw[0]) is the vendor engine's business: it is neither
// checked nor made up here, and neither is the customer path (psw[2]) sent with the address flag psw[1].
using System;

namespace RecuBox
{
    public class CalcBox
    {
        const double Cpa = 1006, Cpv = 1860, R0 = 2501000; // J/kgK, J/kgK, J/kg

        class Side { public double T, Rh, V, Dp, DpStd, Cond, Frost; }

        class Circuit
        {
            public Side S = new Side(), E = new Side();
            public double Capacity, Sensible, TempRatio, Eff, DryEff, DryTempRatio, DryBalanced;
            public double HumRatio, HumEff, HumEffBalanced, HumTransfer, Excess, Risk;
            public double EnergyEff, Class, FrostStartT, BypassFlow, MixT, Eatr, Oacf, Oacf250, Oacf500, Oacf750;
        }

        public int CalcRecuInc(string[] psw, double[] input, ref double[,] output, ref string[,] codCom)
        {
            bool plate = (int)input[0] == 1;
            int units = Math.Max(1, (int)input[18]);
            double p = input[19] > 0 ? input[19] : 101325;
            if (input[1] <= 0 || input[7] <= 0)
                return -1;
            if (plate ? input[24] <= 0 || input[25] <= 0 || input[26] <= 0 : input[21] <= 0)
                return -2;

            Circuit c = Calc(plate, input, p, units, input[1], input[2], input[3], input[7], input[8], input[9], plate ? input[51] : input[49]);
            int r = 0;
            Put(output, r, 1, c.S); Put(output, r, 8, c.E);
            if (plate)
            {
                output[r, 6] = c.S.Cond; output[r, 7] = c.S.Frost; output[r, 13] = c.E.Cond; output[r, 14] = c.E.Frost;
                double h = input[24], w = input[25], s = input[26], bw = input[40];
                double weight = PlateWeight(h, w, s) * units;
                double[] cols = { 15, c.Capacity, 16, c.Eff, 17, c.TempRatio, 18, c.DryEff, 19, c.DryTempRatio,
                    20, c.EnergyEff, 21, c.Class, 22, 2500 * s / (s + 2), 23, c.DryBalanced, 24, c.DryBalanced,
                    25, c.FrostStartT, 26, c.BypassFlow, 27, c.MixT, 28, weight * 9.5 + 80 * units,
                    31, w + 50 + bw, 32, h + 50, 34, bw > 0 ? h : 0,
                    35, bw > 0 ? input[1] / units / 3600 / (bw / 1000 * h / 1000) : 0, 43, weight, 59, c.Eatr, 60, c.Oacf };
                for (int i = 0; i < cols.Length; i += 2) output[r, (int)cols[i]] = cols[i + 1];
                codCom[r, 0] = string.Format("RBP-{0}-{1}x{2}-{3}", (int)input[21], (int)h, (int)w, s);
            }
            else
            {
                double d = input[21], side = d + 120, weight = RotorWeight(d) * units, power = 0.025 + 0.06 * d * d / 1e6;
                int phases = power > 0.12 ? 3 : 1, volts = phases == 3 ? 400 : 230;
                double[] cols = { 15, c.Capacity, 16, c.Sensible, 17, c.TempRatio, 18, c.HumRatio, 19, c.DryEff,
                    20, c.HumEff, 21, c.HumTransfer, 22, c.Excess, 23, c.Risk, 24, c.Eatr, 25, c.Eatr * 0.1,
                    27, c.Oacf250, 28, c.Oacf250 + c.Eatr / 100, 29, c.Oacf500, 30, c.Oacf750,
                    31, side, 32, side, 33, 290, 34, weight * 14 + 150 * units, 35, weight, 36, c.DryEff, 37, d,
                    39, c.Class, 40, c.EnergyEff, 44, c.DryBalanced, 45, c.HumEffBalanced,
                    46, power, 47, power * 1000 / (volts * 0.8 * (phases == 3 ? Math.Sqrt(3) : 1)), 48, volts, 49, phases,
                    55, input[33] > 0 ? c.Eatr * 0.1 : c.Eatr, 56, c.Oacf };
                for (int i = 0; i < cols.Length; i += 2) output[r, (int)cols[i]] = cols[i + 1];
                codCom[r, 0] = string.Format("RBR-{0}-{1}", (int)d, (int)input[23]);
            }

            if (input[4] > 0 && input[10] > 0)
            {
                Circuit c2 = Calc(plate, input, p, units, input[4], input[5], input[6], input[10], input[11], input[12], plate ? input[51] : input[49]);
                Put(output, r, 70, c2.S); Put(output, r, 76, c2.E);
                double[] cols = plate
                    ? new double[] { 75, c2.S.Cond, 81, c2.E.Cond, 82, c2.Capacity, 83, c2.TempRatio, 84, c2.Eff,
                        85, c2.DryEff, 86, c2.DryTempRatio, 88, c2.DryBalanced }
                    : new double[] { 82, c2.Capacity, 83, c2.Sensible, 84, c2.TempRatio, 85, c2.HumRatio, 86, c2.DryEff,
                        87, c2.HumEff, 88, c2.DryBalanced, 89, c2.HumEffBalanced, 90, c2.HumTransfer, 91, c2.Excess,
                        92, c2.Risk, 93, c2.DryBalanced };
                for (int i = 0; i < cols.Length; i += 2) output[r, (int)cols[i]] = cols[i + 1];
            }
            return r + 1;
        }

        static void Put(double[,] o, int r, int col, Side s)
        {
            o[r, col] = s.T; o[r, col + 1] = s.Rh; o[r, col + 2] = s.V; o[r, col + 3] = s.Dp; o[r, col + 4] = s.DpStd;
        }

        // Plate pack: square plates of side h (mm) stacked over width w (mm) at pitch s (mm), 0.15 mm aluminium.
        static double PlateWeight(double h, double w, double s)
        {
            return w / s * h * h / 1e6 * 0.00015 * 2700 + 4 * w / 1000 * 1.5;
        }

        // Rotor: 200 mm deep aluminium matrix with 10 % solid, hub and casing.
        static double RotorWeight(double d)
        {
            return Math.PI * d * d / 4e6 * 0.2 * 0.1 * 2700 + 4 * (d + 120) / 1000 * 0.29 * 8 + 5;
        }

        static Circuit Calc(bool plate, double[] input, double p, int units,
            double qs, double ts, double rhs, double qe, double te, double rhe, double pressureDifference)
        {
            var c = new Circuit();
            qs /= units; qe /= units;
            double xs = X(ts, rhs, p), xe = X(te, rhe, p);
            double rhoS = p / (287.05 * (ts + 273.15)), rhoE = p / (287.05 * (te + 273.15));
            double ms = rhoS * qs / 3600, me = rhoE * qe / 3600;
            double cs = ms * (Cpa + Cpv * xs), ce = me * (Cpa + Cpv * xe);

            // Face area per air stream, heat-transfer conductance UA and pressure-loss coefficient.
            double area, ua, zeta;
            if (plate)
            {
                double h = input[24] / 1000, w = input[25] / 1000, s = input[26] / 1000;
                area = h * w / 2;
                double u = 8 * 0.026 / (2 * s) / 2; // laminar channels, Nu = 8, alike on both sides
                ua = u * (w / s) * h * h;
                zeta = 1.5 + 0.1 * h / s;
            }
            else
            {
                double d = input[21] / 1000, volume = Math.PI * d * d / 4 * 0.2;
                area = Math.PI * d * d / 8;
                ua = 3 * 0.026 / 0.0018 * 2000 * volume / 4;
                zeta = 1.5 + 0.5 * 0.2 / 0.0018;
            }
            c.S.V = qs / 3600 / area; c.E.V = qe / 3600 / area;
            c.S.Dp = zeta * rhoS * c.S.V * c.S.V / 2; c.S.DpStd = c.S.Dp * 1.2 / rhoS;
            c.E.Dp = zeta * rhoE * c.E.V * c.E.V / 2; c.E.DpStd = c.E.Dp * 1.2 / rhoE;

            double cmin = Math.Min(cs, ce), cr = cmin / Math.Max(cs, ce);
            double rotation = 1;
            if (!plate)
            {
                double d = input[21] / 1000, rpm = input[36] > 0 ? input[36] : 12;
                double cMatrix = Math.PI * d * d / 4 * 0.2 * 0.1 * 2700 * 900 * rpm / 60;
                rotation = 1 - 1 / (9 * Math.Pow(cMatrix / cmin, 1.93));
            }
            c.DryEff = Eff(plate, ua / cmin, cr) * rotation;
            c.DryTempRatio = c.DryEff * cmin / cs;
            c.DryBalanced = Eff(plate, ua / cs, 1) * rotation;

            double q; // W from exhaust to supply, per unit
            if (plate)
            {
                // The stream that is cooled may condense; its effective capacity follows its enthalpy change.
                bool exhaustHot = te >= ts;
                double th = exhaustHot ? te : ts, xh = exhaustHot ? xe : xs, mh = exhaustHot ? me : ms;
                double tc = exhaustHot ? ts : te, cc = exhaustHot ? cs : ce, ch = exhaustHot ? ce : cs;
                double thOut = th, xhOut = xh, qh = 0;
                for (int i = 0; i < 60 && th != tc; i++)
                {
                    double cm = Math.Min(ch, cc);
                    qh = Eff(true, ua / cm, cm / Math.Max(ch, cc)) * cm * (th - tc);
                    double hOut = H(th, xh) - qh / mh;
                    thOut = (hOut - R0 * xh) / (Cpa + Cpv * xh);
                    if (xh > XSat(thOut, p))
                    {
                        double lo = -60, hi = th;
                        for (int k = 0; k < 60; k++) { double mid = (lo + hi) / 2; if (H(mid, XSat(mid, p)) > hOut) hi = mid; else lo = mid; }
                        thOut = lo;
                    }
                    xhOut = Math.Min(xh, XSat(thOut, p));
                    if (Math.Abs(th - thOut) > 1e-9) ch = (ch + qh / (th - thOut)) / 2;
                }
                double tcOut = tc + qh / cc;
                Side hot = exhaustHot ? c.E : c.S, cold = exhaustHot ? c.S : c.E;
                hot.T = thOut; hot.Rh = Rh(thOut, xhOut, p); cold.T = tcOut; cold.Rh = Rh(tcOut, exhaustHot ? xs : xe, p);
                hot.Cond = mh * (xh - xhOut) * 3600 * units;
                if (thOut < 0 && hot.Cond > 0) hot.Frost = Math.Min(100, -thOut / (th - thOut) * 100);
                q = exhaustHot ? qh : -qh;
                c.Eff = th != tc ? qh / (cmin * (th - tc)) : 0;
                c.TempRatio = te != ts ? (c.S.T - ts) / (te - ts) : 0;
                c.Capacity = Math.Abs(q) * units / 1000;

                // Supply inlet temperature at which the exhaust leaves at 0 °C, and the supply bypass that keeps it there.
                c.FrostStartT = te - te * ce / (c.DryEff * cmin);
                double csThrough = te > 0 && c.E.T < 0 ? Math.Min(cs, ce * te / (c.DryEff * (te - ts))) : cs;
                c.BypassFlow = qs * (1 - csThrough / cs) * units;
                c.MixT = c.BypassFlow > 0 ? ts + ce * te / cs : c.S.T;
            }
            else
            {
                q = c.DryEff * cmin * (te - ts);
                c.S.T = ts + q / cs; c.E.T = te - q / ce;
                int material = (int)input[23];
                double share = material == 2 ? 0.9 : material == 1 ? 0.6 : 0.1;
                c.HumEff = c.DryEff * share; c.HumEffBalanced = c.DryBalanced * share;
                double dm = c.HumEff * Math.Min(ms, me) * (xe - xs); // kg/s of water to supply
                double xsOut = xs + dm / ms, xeOut = xe - dm / me;
                double xsMax = XSat(c.S.T, p), xeMax = XSat(c.E.T, p);
                c.Excess = (Math.Max(0, xsOut - xsMax) * ms + Math.Max(0, xeOut - xeMax) * me) * 3600 * units;
                xsOut = Math.Min(xsOut, xsMax); xeOut = Math.Min(xeOut, xeMax);
                c.S.Rh = Rh(c.S.T, xsOut, p); c.E.Rh = Rh(c.E.T, xeOut, p);
                c.Risk = c.E.T < 0 && c.E.Rh >= 99.9 ? 1 : 0;
                c.HumRatio = xe != xs ? (xsOut - xs) / (xe - xs) : 0;
                c.HumTransfer = ms * (xsOut - xs) * 3600 * units;
                c.TempRatio = te != ts ? (c.S.T - ts) / (te - ts) : 0;
                c.Capacity = ms * (H(c.S.T, xsOut) - H(ts, xs)) * units / 1000;
                c.Sensible = q * units / 1000;
                double d = input[21] / 1000, rpm = input[36] > 0 ? input[36] : 12;
                c.Eatr = Math.PI * d * d / 4 * 0.2 * 0.9 * rpm * 60 / qs * 100;
            }
            // Leakage through the seals grows with their length and the root of the pressure difference.
            double seal = plate ? 2 * (input[24] + input[25]) / 1000 : Math.PI * input[21] / 1000;
            Func<double, double> oacf = dp => 1 + 0.8 * seal * Math.Sqrt(Math.Abs(dp)) / qs;
            if (plate)
                c.Eatr = (oacf(pressureDifference) - 1) * 100;
            c.Oacf = oacf(pressureDifference); c.Oacf250 = oacf(250); c.Oacf500 = oacf(500); c.Oacf750 = oacf(750);

            // Energy efficiency and class as EN 13053: fans at 60 %, classes H1 (best) to H6.
            double fans = (qs * c.S.Dp + qe * c.E.Dp) / 3600 / 0.6;
            c.EnergyEff = fans > 0 && q != 0 ? c.DryBalanced * (1 - fans / Math.Abs(q)) : c.DryBalanced;
            double[] limits = { 0.71, 0.64, 0.55, 0.45, 0.36 };
            c.Class = 6;
            for (int i = limits.Length - 1; i >= 0; i--) if (c.EnergyEff >= limits[i]) c.Class = i + 1;
            return c;
        }

        // Cross-flow (both unmixed) for the plate pack, counter-flow for the rotor.
        static double Eff(bool crossFlow, double ntu, double cr)
        {
            if (crossFlow)
                return 1 - Math.Exp(Math.Pow(ntu, 0.22) / cr * (Math.Exp(-cr * Math.Pow(ntu, 0.78)) - 1));
            if (Math.Abs(1 - cr) < 1e-9)
                return ntu / (1 + ntu);
            double e = Math.Exp(-ntu * (1 - cr));
            return (1 - e) / (1 - cr * e);
        }

        static double Pws(double t)
        {
            return t >= 0 ? 611.2 * Math.Exp(17.62 * t / (243.12 + t)) : 611.2 * Math.Exp(22.46 * t / (272.62 + t));
        }

        static double X(double t, double rh, double p) { double pw = rh / 100 * Pws(t); return 0.622 * pw / (p - pw); }
        static double XSat(double t, double p) { return X(t, 100, p); }
        static double Rh(double t, double x, double p) { return x * p / ((0.622 + x) * Pws(t)) * 100; }
        static double H(double t, double x) { return Cpa * t + x * (R0 + Cpv * t); }
    }
}
