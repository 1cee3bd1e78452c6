/*
 * Works out how a cooling coil treats an air stream and a cooling fluid, writing its results back
 * into the shared coil, fluid, air and part-load objects. CoolerFluidFlow is for a known fluid
 * mass flow and solves for the fluid outlet temperature. CoolerFluidOutletTemperature is for a
 * known fluid outlet temperature and solves for the fluid mass flow. Each first checks for
 * condensation by comparing the inlet air dew-point enthalpy with the enthalpy at the fluid inlet
 * temperature. A wet coil is solved twice, fully wet and then partially wet, and the result with
 * more heat is kept. PartLoadCalculationsForCooling needs coil.Q, coil.NTU, coil.bps,
 * coil.Condensation and air.o from one of those methods, and gets its theoretical surface from
 * CalculateExcessNTU.
 */
using System;

namespace Calterex.LordeRio
{
    public partial class Coil : Coil_Interface
    {
        /// <summary>
        /// Calcular el enfriamiento del fluido
        /// </summary>
        /// <param name="air"></param>
        /// <param name="fluid"></param>
        /// <param name="coil"></param>
        private void CoolerFluidFlow(defs.Air air, defs.Fluid fluid, defs.Coil coil)
        {
            // Enthalpy of the inlet air at its own dew point and humidity. If it falls below
            // Hinlet, the coil surface is taken to stay above the dew point, so no moisture is
            // removed.
            double Hdew = AirCalculations.H(air.i.Tdew_K, air.i.w);

            // entalpía en las condiciones de entrada del fluido
            double Hinlet = AirCalculations.H(fluid.i.T_K, 100.0, air.Patmosphere);
            // Moist-air specific heat in J/(kg·K) per kg of dry air. For example, w = 0.01 gives
            // (1.006 + 0.0186) * 1000 = 1024.6.
            double Cp = (1.006 + air.i.w * 1.86) * 1000.0;

            // Reynolds en la entrada del fluido
            double Re = CalculateFluidReynoldsNumber(fluid.mf, fluid.i.mu, coil);

            // cálculo de la carga térmica del aire
            double Qhuma = air.mf * (air.i.H - Hinlet);
            // Qhuma is the largest enthalpy drop the air could have, down to the fluid-inlet
            // enthalpy. A first guess of 75% of it sets the starting fluid outlet temperature Tfo
            // for the full-condensation loop.
            double Q = 0.75 * Qhuma;

            // salida de fluido estimada
            double Tfo = Q / (fluid.mf * fluid.i.Cp) + fluid.i.T;

            #region // inicializamos las variables

            // Hold the accepted result of whichever branch wins. Bps and AC stay 0 in the dry
            // branch, because only the wet loops set them.
            double Qo = 0.0,
                woi = 0.0,
                Toso = 0.0,
                Tfout = 0.0,
                Qso = 0.0,
                Qlo = 0.0,
                Hoio = 0.0,
                NTU = 0.0,
                Cmin = 0.0,
                Bps = 0.0,
                AC = 0.0;

            // Only NoCondensation picks the dry branch. Unknow, the value left when Hdew >=
            // Hinlet, sends the calculation through both wet solutions.
            Coil.defs.Condensation Condensation = Coil.defs.Condensation.Unknow;

            #endregion

            // si la entalpía de rocío es menor que la del fluido de entrada no hay condensación
            if (Hdew < Hinlet)
            {
                Condensation = Coil.defs.Condensation.NoCondensation;
            }

            // Passed by ref to WaterResistance, which may change it between calls. The wet loops
            // reset it before they start.
            bool NotRePositve = false;
            double RA, RW, UA_temp, Cmin_temp, CCPA, NTU_temp, EPS_temp;

            // Dry coil: a single effectiveness-NTU pass with the air capacity based on Cp. No
            // iteration is needed because the humidity does not change.
            if (Condensation == defs.Condensation.NoCondensation)
            {
                #region // sin condensación

                // calculo de la resistencia aire
                RA = AirResistance(Coil.defs.Condensation.NoCondensation, air, coil);

                RW = WaterResistance(fluid.mf, Re, fluid, coil, ref NotRePositve);
                UA_temp = CalculateUA(RA, RW, coil.tubeResistance);
                CalculateCMinimum(air.mf, Cp, fluid.mf, fluid.i.Cp, out Cmin_temp, out CCPA);
                NTU_temp = UA_temp / Cmin_temp;
                EPS_temp = CalculateEPS(NTU_temp, CCPA);
                // Largest possible heat: the smaller capacity rate times the air-inlet to
                // fluid-inlet temperature difference.
                double DELTAQ = Cmin_temp * (air.i.T - fluid.i.T);
                Qo = EPS_temp * DELTAQ;

                // resultados
                Hoio = air.i.H - Qo / air.mf;
                woi = air.i.w;
                // Inverts H[kJ/kg] = 1.006·T + w·(2501 + 1.86·T) for T at a fixed w. For example,
                // H = 50000 J/kg and w = 0.01 give (50 - 25.01) / 1.0246 ≈ 24.39 °C.
                Toso = (Hoio / 1000.0 - woi * 2501.0) / (1.006 + 1.86 * woi);
                // Gives the same Qo as before, since Hoio was derived from it. It restates the
                // heat as an air enthalpy drop so that Qso matches it.
                Qo = air.mf * (air.i.H - Hoio);
                Qso = Qo;
                Qlo = 0.0;
                NTU = NTU_temp;
                Cmin = Cmin_temp;
                // Fluid outlet from its energy balance. For example, Qo = 10000 W, mf = 0.5 kg/s
                // and Cp = 4186 J/(kg·K) raise a 7 °C inlet by about 4.78 K.
                Tfout = Qo / (fluid.mf * fluid.i.Cp) + fluid.i.T;

                #endregion
            }
            else
            {
                #region // full condensation

                // Fully wet solution: fixed-point iteration on the fluid outlet temperature Tfo.
                // Each pass rebuilds the saturation slope mi from Tfo, solves for the heat, and
                // derives a new Tfo.
                int MaxCount = 50;
                double Bpf = 0.0;
                NotRePositve = false;

                int i = 0;
                for (; i < MaxCount; i++)
                {
                    // entalpía en las condiciones de salida estimada del fluido
                    double Hfo = AirCalculations.H(Tfo + 273.15, 100.0, air.Patmosphere);

                    // cálculo del cmi a partir de la salida estimada
                    double mi = (Hfo - Hinlet) / (Tfo - fluid.i.T);
                    // Heat at which the fluid, with the air capacity set to mi, would take the
                    // full enthalpy difference. Qmax is the smaller of this fluid-side limit and
                    // the air-side Qhuma.
                    double Qt = fluid.mf * fluid.i.Cp * (air.i.H - Hinlet) / mi;
                    double Qmax = Math.Min(Qhuma, Qt);

                    Cmin_temp = 0.0;
                    CCPA = 0.0;
                    CalculateCMinimum(air.mf, mi, fluid.mf, fluid.i.Cp, out Cmin_temp, out CCPA);

                    // resistencia del aire y del fluido
                    RA = AirResistance(Coil.defs.Condensation.Full, air, coil);
                    RW = WaterResistance(fluid.mf, Re, fluid, coil, ref NotRePositve);
                    UA_temp = CalculateUA(RA, RW, coil.tubeResistance);
                    NTU_temp = UA_temp / Cmin_temp;
                    EPS_temp = CalculateEPS(NTU_temp, CCPA);

                    // Resultados
                    Q = EPS_temp * Qmax;
                    double Hoi = air.i.H - Q / air.mf;

                    // factor de bypass
                    if (Hdew > Hfo)
                    {
                        // When the dew-point enthalpy is above the estimated fluid-outlet
                        // enthalpy, the air-side capacity is averaged between dry Cp and wet mi.
                        // Bpf = exp(-1 / (RA·AC·air.mf)); for example, RA·AC·air.mf = 2 gives Bpf
                        // ≈ 0.607.
                        AC = (Cp + mi) / 2.0;
                        Bpf = Math.Exp(-1.0 / (RA * ((Cp + mi) / 2.0) * air.mf));
                    }
                    else
                    {
                        AC = Cp;
                        Bpf = Math.Exp(-1.0 / (RA * Cp * air.mf));
                    }

                    // calculamos las características del aire de salida
                    double Hs = (Hoi - Bpf * air.i.H) / (1.0 - Bpf);
                    double Ts = CalculateTemperatureFromEnthalpy(Hs, air.i.T_K, fluid.i.T_K, air.Patmosphere) - 273.15;
                    // Humidity ratio from the same enthalpy formula solved for w at the surface
                    // temperature Ts, in °C.
                    double ws = (Hs / 1000.0 - 1.006 * Ts) / (2501.0 + 1.86 * Ts);
                    // Outlet humidity is mixed with the same bypass weights as the enthalpy.
                    double wo = Bpf * (air.i.w - ws) + ws;
                    double To = (Hoi / 1000.0 - wo * 2501.0) / (1.006 + 1.86 * wo);
                    // Hlat is the enthalpy at the inlet temperature but the outlet humidity. It
                    // splits the total drop into a sensible part (Hlat - Hoi) and a latent part
                    // (Hin - Hlat).
                    double Hlat = AirCalculations.H(air.i.T_K, wo);
                    double Qs = air.mf * (Hlat - Hoi);
                    double Ql = air.mf * (air.i.H - Hlat);
                    Q = Qs + Ql;
                    Hoi = air.i.H - Q / air.mf;
                    // The loop stops once Tfo changes by no more than 0.0005 percent of itself.
                    // Tfo is in °C here.
                    double TfoNew = Q / (fluid.mf * fluid.i.Cp) + fluid.i.T;

                    // salimos si el cálculo está dentro de la tolerancia
                    if (Math.Abs((TfoNew - Tfo) / Tfo * 100.0) > 0.0005)
                    {
                        // actualizamos la salida del fluido y volvemos a realizar cálculos
                        Tfo = TfoNew;
                    }
                    else
                    {
                        // Keeps the fully wet result and its bypass factor. The
                        // partial-condensation section below reuses Bpf from this loop, so it has
                        // to run after it.
                        Cmin = Cmin_temp;
                        Qo = Q;
                        woi = wo;
                        Toso = To;
                        Tfout = Q / (fluid.mf * fluid.i.Cp) + fluid.i.T;
                        Qso = Qs;
                        Qlo = Ql;
                        Hoio = Hoi;
                        NTU = NTU_temp;
                        Bps = Bpf;
                        break;
                    }

                    // Runs only when the last allowed pass has not converged, so the loop never
                    // ends without either a result or this exception.
                    if (i >= MaxCount - 1) { throw new CalterexException(Language.Message.CoolersFullCondensationOutRange, 1015); }
                }

                #endregion

                #region // partial condensation

                // Partially wet solution: starts again from 75% of the dry sensible heat. It
                // reuses Bpf from the fully wet loop.
                double Qsens = Cp * air.mf * (air.i.T - fluid.i.T);
                Q = 0.75 * Qsens;
                Tfo = Q / (fluid.mf * fluid.i.Cp) + fluid.i.T;
                NotRePositve = false;
                MaxCount = 50;

                for (i = 0; i < MaxCount; i++)
                {
                    // The air side uses dry Cp here rather than the wet slope mi, so Qmax is the
                    // sensible-only limit.
                    CalculateCMinimum(air.mf, Cp, fluid.mf, fluid.i.Cp, out Cmin_temp, out CCPA);
                    double Qmax = Cmin_temp * (air.i.T - fluid.i.T);

                    // resistencia del aire y del fluido
                    RA = AirResistance(Coil.defs.Condensation.Partial, air, coil);
                    RW = WaterResistance(fluid.mf, Re, fluid, coil, ref NotRePositve);
                    UA_temp = CalculateUA(RA, RW, coil.tubeResistance);
                    NTU_temp = UA_temp / Cmin_temp;
                    EPS_temp = CalculateEPS(NTU_temp, CCPA);

                    Q = EPS_temp * Qmax;
                    double Hoi = air.i.H - Q / air.mf;

                    // calculamos las características del aire de salida
                    double Hs = air.i.H + (Hoi - air.i.H) / (1.0 - Bpf);
                    // Ts stays in kelvin here because it goes directly into Pws. ws is the
                    // humidity ratio of saturated air at the surface state.
                    double Ts = CalculateTemperatureFromEnthalpy(Hs, air.i.T_K, fluid.i.T_K, air.Patmosphere);
                    double ws = AirCalculations.w(AirCalculations.Pws(Ts), air.Patmosphere);
                    double wo = (air.i.w - ws) * Bpf + ws;
                    // The outlet humidity is capped at the inlet value, so the latent heat below
                    // cannot turn negative by gaining moisture.
                    if (wo > air.i.w) { wo = air.i.w; }
                    double To = (Hoi / 1000.0 - wo * 2501.0) / (1.006 + 1.86 * wo);
                    double Hlat = AirCalculations.H(air.i.T_K, wo);
                    double Qs = air.mf * (Hlat - Hoi);
                    double Ql = air.mf * (air.i.H - Hlat);
                    Q = Qs + Ql;
                    Tfo = Q / (fluid.mf * fluid.i.Cp) + fluid.i.T;
                    double TfoNew = Q / (fluid.mf * fluid.i.Cp) + fluid.i.T;

                    if (Math.Abs((TfoNew - Tfo) / Tfo * 100.0) > 0.0005)
                    {
                        Tfo = TfoNew;
                    }
                    else
                    {
                        // nos quedamos con el cálculo de mayor potencia
                        if (Qo <= Q)
                        {
                            // The partial result replaces the fully wet one only when it gives at
                            // least as much heat. Bps and AC keep their fully wet values either
                            // way.
                            Cmin = Cmin_temp;
                            Qo = Q;
                            woi = wo;
                            Toso = To;
                            Tfout = Tfo;
                            Qso = Qs;
                            Qlo = Ql;
                            Hoio = Hoi;
                            NTU = NTU_temp;
                            Condensation = Coil.defs.Condensation.Partial;
                        }
                        else
                        {
                            Condensation = Coil.defs.Condensation.Full;
                        }
                        break;
                    }

                    if (i >= MaxCount - 1) { throw new CalterexException(Language.Message.CoolersPartialCondensationOutRange, 1015); }
                }

                #endregion
            }

            // actualizamos todas las variables y valores de referencia
            coil.Q = Qo;
            coil.Qs = Qso;
            coil.Ql = Qlo;
            coil.NTU = NTU;
            coil.Cmin = Cmin;
            coil.Condensation = Condensation;
            coil.bps = Bps;
            coil.coolingAverageCmpaCs = AC;

            // Fluid outlet temperature and fluid enthalpy rise follow from the accepted heat.
            // coil.Q must be set before fluid.o.H is derived from it.
            fluid.o.T = Tfout;
            fluid.Re = Re;
            fluid.o.H = fluid.i.H + coil.Q / fluid.mf;

            air.o.T = Toso;
            air.o.w = woi;
            air.o.H = Hoio;
            air.o.phi = AirCalculations.phi1(air.o.T_K, air.o.w, air.Patmosphere);
            air.o.Twb_K = AirCalculations.Twb(air.o.T_K, air.o.phi, air.Patmosphere);
            air.dP = AirdP(air, coil);
            // Counterflow log-mean temperature difference. For example, air 27→14 °C and fluid
            // 7→12 °C give (15 - 7) / ln(15/7) ≈ 10.5 K. The log is undefined when either end
            // difference is zero or they have opposite signs.
            air.LMTD = (air.i.T - fluid.o.T - (air.o.T - fluid.i.T)) / Math.Log((air.i.T - fluid.o.T) / (air.o.T - fluid.i.T), Math.E);

            // Overall coefficient U = Q / (A·LMTD), in the units of Q and surfaceExchange.
            if (coil != null) { coil.globalExchangeCoefficient = coil.Q / (coil.surfaceExchange * air.LMTD); }
        }

        /// <summary>
        /// Calcular el caudal del fluido a partir de la temperatura de salida
        /// </summary>
        /// <param name="air"></param>
        /// <param name="fluid"></param>
        /// <param name="coil"></param>
        private void CoolerFluidOutletTemperature(Coil.defs.Air air, Coil.defs.Fluid fluid, Coil.defs.Coil coil)
        {
            double Hdew = AirCalculations.H(air.i.Tdew_K, air.i.w);

            // entalpía en las condiciones de entrada del fluido
            double Hinlet = AirCalculations.H(fluid.i.T_K, 100.0, air.Patmosphere);

            // entalpía en las condiciones de salida del fluido
            double outlet = AirCalculations.H(fluid.o.T_K, 100.0, air.Patmosphere);

            // cmi a partir de las temperaturas de entrada y salida del fluido
            double mi = (outlet - Hinlet) / (fluid.o.T - fluid.i.T);

            // mi is the slope of enthalpy against temperature between the fluid inlet and the
            // known fluid outlet. It stands in for the air-side specific heat on a wet surface,
            // and divides by zero if the two fluid temperatures are equal.
            double Cp = (1.006 + air.i.w * 1.86) * 1000.0;

            // carga térmica máxima del aire
            double Qmax = air.mf * (air.i.H - Hinlet);

            // mwo holds the fluid mass flow this method solves for. It is written to fluid.mf at
            // the end, so fluid.o.H and fluid.vf depend on it.
            double Qo = 0.0,
                woi = 0.0,
                mwo = 0.0,
                Toso = 0.0,
                Qso = 0.0,
                Qlo = 0.0,
                Hoio = 0.0,
                Cmin = 0.0,
                NTU = 0.0,
                Req = 0.0,
                Bps = 0.0;

            Coil.defs.Condensation Condensation = defs.Condensation.Unknow;

            if (Hdew < Hinlet)
            {
                Condensation = defs.Condensation.NoCondensation;
            }

            double RA, RW, UA, Cmin_temp, CCPA, NTU_temp, EPS, Qref, Qt, mw, Re;
            bool NotRePositve = false;
            int MaxCount, i;

            // Dry coil: fixed-point iteration on the heat, because the fluid flow, Reynolds
            // number, water resistance and effectiveness all depend on each other.
            if (Condensation == Coil.defs.Condensation.NoCondensation)
            {
                #region // sin condensación

                // calculo de la resistencia aire
                RA = AirResistance(Coil.defs.Condensation.NoCondensation, air, coil);

                CalculateCMinimum(air.mf, Cp, fluid.mf, fluid.i.Cp, out Cmin_temp, out CCPA);

                // The starting guess takes 75% of the dry-air capacity times the inlet temperature
                // difference as the heat.
                EPS = 0.75;
                Qref = air.mf * Cp * (air.i.T - fluid.i.T);
                Qt = EPS * Qref; // calor total

                // bucle iterativo hasta que el calor calculado coincida con el supuesto
                NotRePositve = false;
                // Each pass turns the assumed heat into a fluid flow, for example 10000 W over
                // 4186 J/(kg·K) × 5 K ≈ 0.478 kg/s. It then recomputes the heat from that flow.
                MaxCount = 100;
                for (i = 0; i < MaxCount; i++)
                {
                    // caudal de fluido para el calor supuesto
                    mw = Qt / (fluid.i.Cp * (fluid.o.T - fluid.i.T));

                    // Cmin de nuevo
                    CalculateCMinimum(air.mf, Cp, mw, fluid.i.Cp, out Cmin_temp, out CCPA);

                    // calculamos el Reynolds
                    Re = CalculateFluidReynoldsNumber(mw, fluid.i.mu, coil);

                    // calculamos la resistencia del agua y calculamos las variables UA, NTU y EPS
                    RW = WaterResistance(mw, Re, fluid, coil, ref NotRePositve);
                    UA = CalculateUA(RA, RW, coil.tubeResistance);
                    NTU_temp = UA / Cmin_temp;
                    EPS = CalculateEPS(NTU_temp, CCPA);

                    // calculamos el calor sensible, el calor total... del aire
                    double sens = EPS * Cmin_temp * (air.i.T - fluid.i.T);
                    double Ht = air.i.H - sens / air.mf;
                    double wo = air.i.w;
                    double Tf = (Ht / 1000.0 - wo * 2501.0) / (1.006 + 1.86 * wo);
                    double Qs = air.mf * (air.i.H - Ht);
                    double Ql = 0.0;
                    double tmp = Qs + Ql;
                    // The relative change between the assumed and the recomputed heat, in percent.
                    // Below 0.005 the flow is accepted; otherwise the recomputed heat becomes the
                    // next guess.
                    double dif = Math.Abs((tmp - Qt) / Qt * 100.0);

                    // chequeamos si el error es admisible y salimos
                    if (dif < 0.005)
                    {
                        Qo = tmp;
                        woi = wo;
                        mwo = mw;
                        Toso = Tf;
                        Qso = Qs;
                        Qlo = Ql;
                        Hoio = Ht;
                        Cmin = Cmin_temp;
                        NTU = NTU_temp;
                        Req = Re;
                        break;
                    }

                    // actualizamos los valores
                    Qt = tmp;

                    // Thrown when 100 passes end without convergence.
                    if (i >= MaxCount - 1) { throw new CalterexException(Language.Message.CoolersNoCondensationOutRange, 1015); }
                }

                #endregion
            }
            else
            {
                #region // con condensación total

                // Two-phase search. While nomu is true, the reference heat is the air-side limit
                // Qmax. After the first convergence with a smaller fluid-side limit, it switches
                // to that limit and iterates again.
                bool nomu = true;
                NotRePositve = false;
                bool airCmax = false;
                EPS = 0.75;
                double Qlimit;
                // -1 is only a starting value. Every path that reaches the break below assigns Bpf
                // first, and the partial section relies on that.
                double Bpf = -1.0;
                Qref = Qmax;
                RA = AirResistance(Coil.defs.Condensation.Full, air, coil);
                MaxCount = 300;
                for (i = 0; i < MaxCount; i++)
                {
                    // The heat follows from the current effectiveness guess times the active
                    // reference heat, and the fluid flow from the fixed fluid temperature rise.
                    Qt = EPS * Qref;

                    // caudal de fluido para el calor supuesto
                    mw = Qt / (fluid.i.Cp * (fluid.o.T - fluid.i.T));

                    CalculateCMinimum(air.mf, mi, mw, fluid.i.Cp, out Cmin_temp, out CCPA);

                    // si cambia el lado del Cmin reiniciamos la eficacia
                    if (airCmax != (air.mf * mi > mw * fluid.i.Cp))
                    {
                        // When the smaller capacity moves between the air side (air.mf·mi) and the
                        // fluid side, the effectiveness guess and the Reynolds flag are reset.
                        // Otherwise the old guess is carried over to a different formula.
                        airCmax = air.mf * mi > mw * fluid.i.Cp;
                        EPS = 0.75;
                        NotRePositve = false;
                    }

                    Re = CalculateFluidReynoldsNumber(mw, fluid.i.mu, coil);

                    // resistencia del agua
                    RW = WaterResistance(mw, Re, fluid, coil, ref NotRePositve);
                    UA = CalculateUA(RA, RW, coil.tubeResistance);
                    NTU_temp = UA / Cmin_temp;
                    double EPS_new = CalculateEPS(NTU_temp, CCPA);

                    if (!nomu)
                    {
                        // In the second phase the reference heat follows the fluid-side limit for
                        // the current flow. The flag is raised once the Reynolds number drops
                        // below 1800.
                        Qlimit = mw * fluid.i.Cp * (air.i.H - Hinlet) / mi;
                        Qref = Qlimit;
                        if (!NotRePositve && Re < 1800.0) { NotRePositve = true; }
                    }

                    double dif = Math.Abs((EPS_new - EPS) / EPS * 100.0);
                    // Accepted when the effectiveness changes by less than 0.0005 percent. Pass
                    // index 100 also forces this branch while still in the first phase.
                    if (dif < 0.0005 || (i == 100 && nomu))
                    {
                        Qlimit = mw * fluid.i.Cp * (air.i.H - Hinlet) / mi;

                        // The first convergence checks whether the fluid side limits the heat. If
                        // so, it restarts from that limit and keeps the converged effectiveness.
                        if (Qlimit < Qmax && nomu)
                        {
                            EPS = EPS_new;
                            Qref = Qlimit;
                            nomu = false;
                        }
                        else
                        {
                            if (Qlimit > Qmax && !nomu)
                            {
                                // In the second phase, a fluid-side limit above the air-side
                                // maximum is treated as out of range.
                                throw new CalterexException(Language.Message.CoolersMaxCapacityOutRange, 1015);
                            }

                            // factor de bypass
                            if (Hdew > outlet)
                            {
                                // Same bypass rule as the fixed-flow method, but against the
                                // enthalpy at the known fluid outlet. It stores the averaged
                                // capacity on the coil directly.
                                coil.coolingAverageCmpaCs = (Cp + mi) / 2.0;
                                Bpf = Math.Exp(-1.0 / (RA * ((Cp + mi) / 2.0) * air.mf));
                            }
                            else
                            {
                                coil.coolingAverageCmpaCs = Cp;
                                Bpf = Math.Exp(-1.0 / (RA * Cp * air.mf));
                            }

                            // calculamos las características del aire de salida
                            Hoio = air.i.H - Qt / air.mf;
                            // Same surface-state relation as above: Hoio = Bpf·Hin + (1 - Bpf)·Hs.
                            // Here the outlet temperature is also mixed linearly between the inlet
                            // and the surface temperature.
                            double Hs = (Hoio - Bpf * air.i.H) / (1.0 - Bpf);
                            double Ts = CalculateTemperatureFromEnthalpy(Hs, air.i.T_K, fluid.i.T_K, air.Patmosphere) - 273.15;
                            double ws = (Hs / 1000.0 - 1.006 * Ts) / (2501.0 + 1.86 * Ts);
                            woi = Bpf * (air.i.w - ws) + ws;
                            Toso = Bpf * (air.i.T - Ts) + Ts;
                            double Hlat = AirCalculations.H(air.i.T_K, woi);
                            Qso = air.mf * (Hlat - Hoio);
                            Qlo = air.mf * (air.i.H - Hlat);
                            Qo = Qso + Qlo;

                            Cmin = Cmin_temp;
                            NTU = NTU_temp;
                            mwo = mw;
                            Req = Re;
                            Bps = Bpf;
                            break;
                        }
                    }
                    else
                    {
                        EPS = EPS_new;
                    }

                    if (i >= MaxCount - 1) { throw new CalterexException(Language.Message.CoolersFullyWetNoFlowOutRange, 1015); }
                }

                #endregion

                #region // con condensación parcial

                // Partially wet solution with dry Cp as the air capacity and its own Cmin-side and
                // Reynolds flags. Bpf comes from the fully wet loop above.
                EPS = 0.75;
                Qref = Cp * air.mf * (air.i.T - fluid.i.T);
                RA = AirResistance(Coil.defs.Condensation.Partial, air, coil);
                Qt = EPS * Qref;
                bool airCmaxPartial = false;
                bool NotRePositvePartial = false;
                MaxCount = 100;
                for (i = 0; i < MaxCount; i++)
                {
                    // Fluid flow from the assumed heat, as in the other loops. A zero fluid
                    // temperature rise would divide by zero.
                    mw = Qt / (fluid.i.Cp * (fluid.o.T - fluid.i.T));

                    CalculateCMinimum(air.mf, Cp, mw, fluid.i.Cp, out Cmin_temp, out CCPA);

                    // si cambia el lado del Cmin reiniciamos la eficacia
                    if (airCmaxPartial != (air.mf * Cp > mw * fluid.i.Cp))
                    {
                        // Same reset of the effectiveness guess when the smaller capacity changes
                        // side, here with Cp instead of mi.
                        airCmaxPartial = air.mf * Cp > mw * fluid.i.Cp;
                        EPS = 0.75;
                    }

                    Re = CalculateFluidReynoldsNumber(mw, fluid.i.mu, coil);
                    RW = WaterResistance(mw, Re, fluid, coil, ref NotRePositvePartial);
                    UA = CalculateUA(RA, RW, coil.tubeResistance);
                    NTU_temp = UA / Cmin_temp;
                    double EPS_new = CalculateEPS(NTU_temp, CCPA);

                    double dif = Math.Abs((EPS_new - EPS) / EPS * 100.0);
                    if (dif < 0.005)
                    {
                        // On convergence the heat is rebuilt from the final effectiveness, then
                        // the outlet is estimated for a dry and for a wet surface.
                        Qt = EPS_new * Cmin_temp * (air.i.T - fluid.i.T);
                        double Hoi = air.i.H - Qt / air.mf;

                        // salida con la superficie seca
                        double Ts = CalculateTemperatureFromEnthalpy((Hoi + Hdew) / 2.0, air.i.T_K, fluid.i.T_K, air.Patmosphere) - 273.15;
                        // Dry-surface estimate: the surface state is taken at the mean of the
                        // outlet and dew-point enthalpies.
                        double ws = ((Hoi + Hdew) / 2.0 / 1000.0 - 1.006 * Ts) / (2501.0 + 1.86 * Ts);
                        double wdry = Bpf * (air.i.w - ws) + ws;
                        if (wdry > air.i.w) { wdry = air.i.w; }
                        double Tdry = (Hoi / 1000.0 - wdry * 2501.0) / (1.006 + 1.86 * wdry);

                        // salida con la superficie húmeda
                        double Hs = air.i.H + (Hoi - air.i.H) / (1.0 - Bpf);
                        // Wet-surface estimate: the surface state comes from the bypass relation,
                        // and its humidity from saturation at Ts, converted back to kelvin for
                        // Pws.
                        Ts = CalculateTemperatureFromEnthalpy(Hs, air.i.T_K, fluid.i.T_K, air.Patmosphere) - 273.15;
                        ws = AirCalculations.w(AirCalculations.Pws(Ts + 273.15), air.Patmosphere);
                        double To = (air.i.T - Ts) * Bpf + Ts;
                        double wo = (air.i.w - ws) * Bpf + ws;
                        if (wo > air.i.w) { wo = air.i.w; }
                        // The warmer of the two outlet estimates is used, with its humidity.
                        if (Tdry > To)
                        {
                            To = Tdry;
                            wo = wdry;
                        }

                        double Hlat = AirCalculations.H(air.i.T_K, wo);
                        double Qs = air.mf * (Hlat - Hoi);
                        double Ql = air.mf * (air.i.H - Hlat);
                        Qt = Qs + Ql;

                        // nos quedamos con el cálculo de mayor potencia
                        if (Qo <= Qt)
                        {
                            // Replaces the fully wet result only if it gives at least as much
                            // heat, as in the fixed-flow method.
                            Qo = Qt;
                            woi = wo;
                            mwo = mw;
                            Toso = To;
                            Qso = Qs;
                            Qlo = Ql;
                            Hoio = Hoi;
                            Cmin = Cmin_temp;
                            NTU = NTU_temp;
                            Req = Re;
                            Condensation = Coil.defs.Condensation.Partial;
                        }
                        else
                        {
                            Condensation = Coil.defs.Condensation.Full;
                        }
                        break;
                    }

                    // Not converged: the next pass starts from the new effectiveness, applied to
                    // the current Cmin and temperature difference.
                    EPS = EPS_new;
                    Qt = EPS * Cmin_temp * (air.i.T - fluid.i.T);

                    // Thrown when 100 passes end without convergence.
                    if (i >= MaxCount - 1) { throw new CalterexException(Language.Message.CoolersPartialWetNoFlowOutRange, 1015); }
                }

                #endregion
            }

            // actualizamos las variables del coil
            coil.Q = Qo;
            coil.Qs = Qso;
            coil.Ql = Qlo;
            coil.NTU = NTU;
            coil.Cmin = Cmin;
            coil.Condensation = Condensation;
            coil.bps = Bps;

            // actualizamos las variables del fluido
            fluid.mf = mwo;
            // Volume flow from the solved mass flow and the inlet density.
            fluid.vf = fluid.mf / fluid.i.rho;
            fluid.Re = Req;
            fluid.o.H = fluid.i.H + coil.Q / fluid.mf;

            // actualizamos las variables del aire
            air.o.T = Toso;
            air.o.w = woi;
            air.o.H = Hoio;
            air.o.phi = AirCalculations.phi1(air.o.T_K, air.o.w, air.Patmosphere);
            air.o.Twb_K = AirCalculations.Twb(air.o.T_K, air.o.phi, air.Patmosphere);
            air.dP = AirdP(air, coil);
            // Same counterflow LMTD as in the fixed-flow method, with the given fluid outlet
            // temperature.
            air.LMTD = (air.i.T - fluid.o.T - (air.o.T - fluid.i.T)) / Math.Log((air.i.T - fluid.o.T) / (air.o.T - fluid.i.T), Math.E);

            // coeficiente global de intercambio
            coil.globalExchangeCoefficient = coil.Q / (coil.surfaceExchange * air.LMTD);
        }

        /// <summary>
        /// Cálculo de carga parcial en refrigeración
        /// </summary>
        /// <param name="air"></param>
        /// <param name="fluid"></param>
        /// <param name="coil"></param>
        /// <param name="partload"></param>
        private void PartLoadCalculationsForCooling(Coil.defs.Air air, Coil.defs.Fluid fluid, Coil.defs.Coil coil, Coil.defs.PartLoad partload)
        {
            double ExcessNTU;
            bool NoCondensing;
            double QP;
            // A true return, a surface of zero or less, or a requested outlet warmer than the
            // full-load air outlet all mean the part load cannot be reached.
            var not_cond = CalculateExcessNTU(air, fluid, coil, partload, out ExcessNTU, out NoCondensing, out QP);

            // superficie teórica necesaria
            partload.surfaceTheoretical = coil.surfaceAreaTotal * (1.0 - ExcessNTU / 100.0);
            
            // vemos si hay base/sentido en realizar el cálculo
            if (partload.surfaceTheoretical <= 0.0 || not_cond || partload.air_o_T < air.o.T)
            {
                // Every part-load output, including the requested air_o_T, is set to -1 to mark an
                // unusable result.
                partload.air_o_T = -1.0;
                partload.fluid_mf = -1.0;
                partload.fluid_v = -1.0;
                partload.fluid_o_T = -1.0;
                partload.Q = -1.0;
                partload.Qs = -1.0;
                partload.Ql = -1.0;
                partload.Qspare = -1.0;
                partload.rowCountTheoretical = -1.0;
                partload.surfaceSpare = -1.0;
                partload.surfaceTheoretical = -1.0;
                partload.GlobalExchangeCoefficient = -1.0;

                partload.fluid_vf = -1.0;
                partload.fluid_dP = -1.0;
                partload.air_o_phi = -1.0;
                partload.air_o_w = -1.0;
                partload.air_LMTD = -1.0;
            }
            else
            {
                // calculamos el exceso de potencia
                partload.Qspare = (coil.Q - QP) / QP * 100.0;

               // creamos el número de filas basado en el cálculo de la superficie teórica
                partload.rowCountTheoretical = partload.surfaceTheoretical / coil.tubeCount / (coil.XT * coil.XL * 2.0 * (coil.length / coil.finDistance) + pi * coil.tubeDiameterExternal * coil.length - pi * Power(coil.tubeDiameterExternal, 2.0) * 2.0 * (coil.length / coil.finDistance) / 4.0);
                
                // el de exceso de superficie
                partload.surfaceSpare = (coil.surfaceAreaTotal - partload.surfaceTheoretical) / partload.surfaceTheoretical * 100.0;
                // Spare surface as a percentage of the theoretical surface; for example, 50 m²
                // installed over 40 m² needed gives 25. Values within ±0.05 are reset to 0. The
                // row count above divides the surface by the tube count and by one tube's area per
                // row: fin faces, plus the tube wall, minus the holes the tubes cut in the fins.
                if (-0.05 <= partload.surfaceSpare && partload.surfaceSpare <= 0.05) { partload.surfaceSpare = 0.0; }

                // calculamos las características de salida del aire y el fluido
                double h = air.i.H - QP / air.mf;
                // Outlet humidity from the part-load enthalpy at the requested outlet temperature,
                // using the inverse enthalpy formula.
                partload.air_o_w = (h / 1000.0 - 1.006 * partload.air_o_T) / (2501.0 + 1.86 * partload.air_o_T);

                partload.air_o_phi = AirCalculations.phi1(partload.air_o_T_K, partload.air_o_w, air.Patmosphere);

                // Humedad relativa
                if (partload.air_o_phi > air.o.phi)
                {
                    // Relative humidity is capped at the full-load outlet value, and the humidity
                    // ratio is recomputed to match the cap.
                    partload.air_o_phi = air.o.phi;
                    partload.air_o_w = AirCalculations.w(partload.air_o_T_K, partload.air_o_phi, air.Patmosphere);
                }

                partload.Q = QP;
                // Latent part: the enthalpy drop at the inlet temperature from inlet humidity to
                // outlet humidity. Anything under 0.1 is treated as zero.
                partload.Ql = air.mf * (air.i.H - AirCalculations.H(air.i.T_K, partload.air_o_w));

                if (partload.Ql < 0.1) { partload.Ql = 0.0; }

                partload.Qs = partload.Q - partload.Ql;
                if (partload.Qs > coil.Qs)
                {
                    // Sensible heat may not exceed the full-load sensible heat. The excess is
                    // moved to the latent part, so Qs + Ql still equals Q.
                    partload.Qs = coil.Qs;
                    partload.Ql = partload.Q - partload.Qs;
                }

                // Velocity in the tubes: mass flow over the combined internal cross-section of all
                // circuits, divided by density.
                partload.fluid_v = partload.fluid_mf / (coil.circuitCount * pi * Power(coil.tubeDiameterInternal, 2) / 4.0) / fluid.i.rho;
                partload.fluid_vf = partload.fluid_mf / fluid.i.rho;
                partload.fluid_dP = dPFluidNonRefrigerants(partload.fluid_mf, fluid, coil, null);
                partload.air_LMTD = (air.i.T - partload.fluid_o_T - (partload.air_o_T - fluid.i.T)) / Math.Log((air.i.T - partload.fluid_o_T) / (partload.air_o_T - fluid.i.T), Math.E);
                // Part-load U from the part-load heat and LMTD, with the same exchange surface as
                // at full load.
                partload.GlobalExchangeCoefficient = partload.Q / (coil.surfaceExchange * partload.air_LMTD);
            }
        }

        /// <summary>
        /// Calcular el NTU excedido
        /// </summary>
        /// <param name="air"></param>
        /// <param name="fluid"></param>
        /// <param name="coil"></param>
        /// <param name="partload"></param>
        /// <param name="ExcessNTU"></param>
        /// <param name="NoCondensing"></param>
        /// <param name="QP"></param>
        /// <returns></returns>
        private bool CalculateExcessNTU(Coil.defs.Air air, Coil.defs.Fluid fluid, Coil.defs.Coil coil, Coil.defs.PartLoad partload, out double ExcessNTU, out bool NoCondensing, out double QP)
        {
            // Surface temperature that, mixed with bypassed inlet air at coil.bps, gives the
            // requested outlet. For example, bps 0.1, inlet 27 °C and target 15 °C give (15 - 2.7)
            // / 0.9 ≈ 13.67 °C.
            double Tint = (partload.air_o_T - air.i.T * coil.bps) / (1.0 - coil.bps);
            // Humidity ratio of saturated air at that surface temperature.
            double wint = AirCalculations.w(AirCalculations.Pws(Tint + 273.15), air.Patmosphere);

            double Hsio = 0.0;
            double Hiio = 0.0;

            // entalpía en las condiciones de entrada del fluido
            double Hinlet = AirCalculations.H(fluid.i.T_K, 100.0, air.Patmosphere);
            bool No_condensation = false;

            // comprobamos si hay condensación parcial, full or sin condensación
            if (coil.Condensation == Coil.defs.Condensation.Full)
            {
                // entalpía de la superficie seca
                Hsio = AirCalculations.H(Tint + 273.15, wint);

                // entalpía de la superficie húmeda
                Hiio = (Hsio - air.i.H) * (1.0 - coil.bps) + air.i.H;

                // Fully wet full load: the outlet is the bypass mix of inlet and saturated surface
                // air. No condensation is declared if the mixed humidity would exceed the inlet
                // humidity.
                No_condensation = coil.bps * (air.i.w - wint) + wint > air.i.w;
            }
            else
            {
                double wo = 0.0;
                if (Math.Abs(partload.air_o_T - air.o.T) <= Math.Abs((air.i.T - air.o.T) / 2.0))
                {
                    // interpolamos la humedad absoluta entre la salida y el punto medio
                    double Tmid = (air.o.T + air.i.T) / 2.0;
                    double wout = air.o.w;
                    // Linear humidity between the full-load outlet (air.o.T, air.o.w) and the
                    // temperature midpoint, where humidity is taken as the inlet value. For
                    // example, inlet 27 °C/0.012 and outlet 13 °C/0.009 give Tmid 20, and a 16 °C
                    // target gives 0.009 + 3·0.003/7 ≈ 0.01029.
                    wo = wout + (partload.air_o_T - air.o.T) * (air.i.w - wout) / (Tmid - air.o.T);
                    No_condensation = false;
                }
                else
                {
                    // Targets farther than half the full-load temperature drop from the full-load
                    // outlet keep the inlet humidity, so they count as non-condensing.
                    wo = air.i.w;
                    No_condensation = true;
                }

                Hiio = AirCalculations.H(partload.air_o_T_K, wo);
            }

            // calculamos la potencia máxima QP
            QP = air.mf * (air.i.H - Hiio);

            // A coil that did not condense at full load is always treated as non-condensing here.
            // Only then are the enthalpy and QP recomputed at inlet humidity.
            NoCondensing = coil.Condensation != Coil.defs.Condensation.NoCondensation ? No_condensation : true;
            if (NoCondensing)
            {
                // entalpía de salida sin cambio de humedad
                Hiio = AirCalculations.H(partload.air_o_T_K, air.i.w);

                // calcular la potencia máxima QP
                QP = air.mf * (air.i.H - Hiio);
            }

            // caudal de agua y la temperatura de salida
            if (fluid.CalculationMode == Coil.defs.CalculationMode.In_OutTemperature)
            {
                // With a fixed fluid outlet temperature the part-load flow follows from QP;
                // otherwise the full-load flow is kept and the outlet temperature follows from QP.
                partload.fluid_o_T = fluid.o.T;
                partload.fluid_mf = QP / (fluid.i.Cp * (partload.fluid_o_T - fluid.i.T));
            }
            else
            {
                partload.fluid_mf = fluid.mf;
                partload.fluid_o_T = fluid.i.T + QP / (fluid.i.Cp * partload.fluid_mf);
            }

            // Reynolds del fluido
            double Re = CalculateFluidReynoldsNumber(partload.fluid_mf, fluid.i.mu, coil);
            bool NotRePositve = false;
            // Called with the part-load flow and Reynolds number; its return value is not used
            // here.
            WaterResistance(partload.fluid_mf, Re, fluid, coil, ref NotRePositve);

            double CCPA = 0.0;
            double mi = 0.0;
            double cmi = 0.0;
            double Cmin = 0.0;
            if (!NoCondensing)
            {
                // método parcial
                if (coil.Condensation == Coil.defs.Condensation.Partial)
                {
                    // calcular la potencia máxima QP
                    double Cp = (1.006 + air.i.w * 1.86) * 1000.0;
                    // cmi is a reference heat, so mi = QP / cmi is a ratio of heats. That ratio
                    // goes to CalculateNTU with CCPA, not a capacity.
                    cmi = Cp * air.mf * (air.i.T - fluid.i.T);
                    mi = QP / cmi;

                    // calcular el Cmin y el CMAX
                    CalculateCMinimum(air.mf, Cp, partload.fluid_mf, fluid.i.Cp, out Cmin, out CCPA);
                }
                else
                {
                    // creamos el cmi inicial a partir de la temperatura de entrada y salida del fluido
                    double Hint = AirCalculations.H(fluid.o.T_K, 100.0, air.Patmosphere);
                    // Saturation slope between the full-load fluid inlet and outlet temperatures,
                    // used as the wet air-side capacity.
                    double mii = (Hint - Hinlet) / (fluid.o.T - fluid.i.T);

                    // calculamos el Cmin y el Cmax
                    CalculateCMinimum(air.mf, mii, partload.fluid_mf, fluid.i.Cp, out Cmin, out CCPA);

                    double Cm1 = air.mf * (air.i.H - Hinlet);
                    // Fluid-side heat limit based on the full-load fluid flow. The reference heat
                    // is the smaller of it and the air-side limit Cm1.
                    double flow = fluid.mf * fluid.i.Cp * (air.i.H - Hinlet) / mii;
                    cmi = Math.Min(Cm1, flow);
                    mi = QP / cmi;
                }
            }
            else
            {
                // método sin condensación
                if (coil.Condensation == Coil.defs.Condensation.Partial)
                {
                    // For a partially wet coil, the reference heat is the full-load Cmin times the
                    // inlet temperature difference, and air.i.Cp sets the capacities.
                    cmi = coil.Cmin * (air.i.T - fluid.i.T);
                    mi = QP / cmi;

                    // calculamos el Cmin y el Cmax
                    CalculateCMinimum(air.mf, air.i.Cp, partload.fluid_mf, fluid.i.Cp, out Cmin, out CCPA);
                }
                else
                {
                    // creamos el cmi inicial a partir de la temperatura de entrada y salida
                    double Hint = AirCalculations.H(fluid.o.T_K, 100.0, air.Patmosphere);
                    // Same wet reference as the condensing full case. It is used when the
                    // full-load coil was fully wet or dry.
                    double mii = (Hint - Hinlet) / (fluid.o.T - fluid.i.T);

                    // calculamos el Cmin y el Cmax
                    double Cm1 = air.mf * (air.i.H - Hinlet);
                    double flow = fluid.mf * fluid.i.Cp * (air.i.H - Hinlet) / mii;
                    cmi = Math.Min(Cm1, flow);

                    CalculateCMinimum(air.mf, mii, partload.fluid_mf, fluid.i.Cp, out Cmin, out CCPA);
                    mi = QP / cmi;
                }
            }

            double NTU_temp = CalculateNTU(mi, CCPA);

            // Percentage by which the full-load NTU exceeds the NTU this load needs. For example,
            // 2.0 against 1.6 gives 20, so the theoretical surface is 80% of the total.
            ExcessNTU = 100.0 * (1.0 - NTU_temp / coil.NTU);

            // A NaN, or a value below -0.1 (the load needs more NTU than the coil has), returns
            // true. Otherwise true is returned only for a non-positive ratio mi.
            if (!double.IsNaN(ExcessNTU) && !(ExcessNTU < -0.1))
            {
                return mi <= 0.0;
            }
            return true;
        }
    }
}
