using System;
using MatlabCommon;
using MatlabCommon.CASER;
using MatlabRWT;

/// <summary>
/// Heat wheel with MatlabRWT.Milazo_RWT and a few MatlabCommon moist-air functions. The CASER
/// arrays are 0-based: element i holds slot i+1 of the port (air slots 1/2 supply in/out, 3/4
/// exhaust in/out).
/// </summary>
public static class MatlabExample
{
    public static void Run(string[] args)
    {
        const double p = 101325.0;

        var air = new CASERDefinitions.AIR();
        air.T[0] = -5.0; air.rF[0] = 0.80; air.p[0] = p; air.Vdot_h[0] = 3000.0;   // outdoor air in
        air.T[2] = 22.0; air.rF[2] = 0.40; air.p[2] = p; air.Vdot_h[2] = 3000.0;   // extract air in

        var rwt = new CASERDefinitions.RWT();
        rwt.definition[3] = 1.0;      // rotor type 1: condensation rotor
        rwt.definition[4] = 0.0;      // not sectorised
        rwt.definition[5] = 1200.0;   // diameter mm
        rwt.definition[9] = 1.0;      // leakage rotor type
        rwt.definition[11] = 12.0;    // rpm
        rwt.definition[12] = 200.0;   // matrix depth mm
        // Curves over face velocity 0.25, 0.5, 0.75, 1, 2, 3 m/s (slots 1-30 of physical+parameter).
        double[] dp = { 30, 55, 80, 100, 180, 260 };
        double[] effLow = { 88, 85, 82, 80, 74, 69 }, effHigh = { 87, 84, 81, 79, 73, 68 };
        double[] humLow = { 80, 75, 70, 66, 55, 47 }, humHigh = { 82, 77, 72, 68, 57, 49 };
        double[] curves = new double[30];
        dp.CopyTo(curves, 0); effLow.CopyTo(curves, 6); effHigh.CopyTo(curves, 12); humLow.CopyTo(curves, 18); humHigh.CopyTo(curves, 24);
        Array.Copy(curves, 0, rwt.physical, 0, 20);
        Array.Copy(curves, 20, rwt.parameter, 0, 10);
        rwt.parameter[11] = 1.0;      // pressure drop gain (offset parameter[10] = 0)
        rwt.parameter[13] = 1.0;      // efficiency gain (offset parameter[12] = 0)
        rwt.parameter[16] = 90.0;     // maximum efficiency %
        double[] leakage = { 0.20, 0.24, 0.28, 0.32, 0.36 };   // leakage coefficients at 0/100/200/400/800 Pa
        leakage.CopyTo(rwt.parameter, 19);
        rwt.parameter[24] = 100.0; rwt.parameter[25] = 1.0;    // purge angle law
        rwt.parameter[26] = 1.0;                               // EATR factor polynomial

        var control = new CASERDefinitions.Control();
        control.values[5] = 0.0;      // mass flows from the hourly volume flows
        control.values[8] = 200.0;    // pressure difference between the streams, Pa

        CASERDefinitions.RWTResult res = Milazo_RWT.Fkt(air, rwt, control);
        double[] r = res.result.values;
        Console.WriteLine("Heat wheel D=1200 mm, 3000 m3/h each, outdoor -5 C / 80 %, extract 22 C / 40 %");
        Console.WriteLine("  supply out  T = {0:F2} C  x = {1:F5}  rF = {2:F3}", res.air.T[1], res.air.x[1], res.air.rF[1]);
        Console.WriteLine("  exhaust out T = {0:F2} C  x = {1:F5}  rF = {2:F3}", res.air.T[3], res.air.x[3], res.air.rF[3]);
        Console.WriteLine("  face velocity supply/exhaust = {0:F2} / {1:F2} m/s", r[26], r[27]);
        Console.WriteLine("  pressure drop supply/exhaust = {0:F1} / {1:F1} Pa", r[0], r[1]);
        Console.WriteLine("  temperature efficiency = {0:F3}, effectiveness supply/exhaust = {1:F3} / {2:F3}", r[8], r[7], r[9]);
        Console.WriteLine("  heat flow = {0:F2} kW, humidity effectiveness supply = {1:F3}", r[11], r[20]);
        Console.WriteLine("  energy efficiency = {0:F1} %, class H{1}, ErP 2016 {2}, ErP 2018 {3}", r[14], r[15], r[22] == 1 ? "met" : "not met", r[23] == 1 ? "met" : "not met");
        Console.WriteLine("  temperature/latent/total effectiveness = {0:F3} / {1:F3} / {2:F3}", r[32], r[33], r[34]);
        Console.WriteLine("  OACF = {0:F3}, EATR = {1:F2} %, leakage class {2}, purge angle {3:F1}", r[24], r[25], r[38], r[29]);

        Console.WriteLine("Moist air at 20 C, 50 %, 101325 Pa");
        double x = x_t_phi_p.Fkt(20.0, 0.5, p);
        double h = h_t_x_p.Fkt(20.0, x, p).h;
        Console.WriteLine("  pds = {0:F1} Pa, xs = {1:F5}, x = {2:F5}", pds_t.Fkt(20.0).pds_tx, xs_t_p.Fkt(20.0, p), x);
        Console.WriteLine("  h = {0:F2} kJ/kg, t(h) = {1:F2} C, rho = {2:F4} kg/m3, phi = {3:F3}", h, t_h_x_p.Fkt(h, x, p), rho.Fkt(20.0, x, p), phi_t_x_p.Fkt(20.0, x, p));
        Humify.Res hum = Humify.Fkt(20.0, x, p, 0.6);
        Console.WriteLine("  humidify towards 60 %: T = {0:F2} C, x = {1:F5}, phi = {2:F3}", hum.T, hum.x, hum.ff);
        changestate.Res cs = changestate.Fkt(20.0, x, p, 16.0);
        Console.WriteLine("  cool adiabatically to 16 C: T = {0:F2} C, x = {1:F5}, water added = {2:F5}", cs.T, cs.x, cs.xadd);
        evaporate.Res ev = evaporate.Fkt(20.0, x, p, 0.002);
        Console.WriteLine("  evaporate 2 g/kg: T = {0:F2} C, x = {1:F5}, phi = {2:F3}", ev.T, ev.x, ev.ff);
    }
}
