using System;
using Microsoft.VisualBasic;

namespace Torvotor.Blackbox
{
    public partial class Rotor
    {
        /// <summary>
        /// Laminar Nusselt number of the wave channel (triangular channel, wall at constant
        /// temperature).
        /// </summary>
        private const double cNusselt = 2.47;

        /// <summary>
        /// Laminar friction factor (Darcy) times Reynolds number of the same channel.
        /// </summary>
        private const double cFriktionRe = 53.3;

        /// <summary>
        /// Entrance and exit loss of the channels in dynamic pressures.
        /// </summary>
        private const double cInloppsförlust = 0.5;

        /// <summary>
        /// Calculates the rotor from the type constants, the geometry and the flows, and fills
        /// every result field. Index 0 of the arrays is the supply side (outdoor in, supply out)
        /// and index 1 the exhaust side (exhaust in, waste out). Temperatures in °C, absolute
        /// humidities in g/kg, enthalpies in kJ/kg, flows in m³/h at the air density given,
        /// pressure drops in Pa, efficiencies in %, recovered heat in kW, water in kg/h.
        /// Returns the code of getCalculateReturnValue.
        /// </summary>
        private int calculate()
        {
            // Well height M has no data of its own: the rotor is calculated with the N and the L
            // well and the results are blended.
            if (udtWell == RotorWellHeight.wM)
            {
                Rotor rotorN = new Rotor();
                Rotor rotorL = new Rotor();
                rotorN.setRotorDataLeakFull(strType, dRPMinput, (int)Math.Round(dDiameter), 2d, iRotorDjup, udtLeakageCalc, udtPurgeAngle, iDifferencePressure, sCasingType, udtStyle, udtFoil, bHoriz);
                rotorN.setFlowData(sOAVolym, sOAtemperatur, sOArelfuktIn, sEAVolym, sEAtemperatur, sEArelfuktIn, sLuftTryck, sLuftDensitet);
                rotorL.setRotorDataLeakFull(strType, dRPMinput, (int)Math.Round(dDiameter), 1.7d, iRotorDjup, udtLeakageCalc, udtPurgeAngle, iDifferencePressure, sCasingType, udtStyle, udtFoil, bHoriz);
                rotorL.setFlowData(sOAVolym, sOAtemperatur, sOArelfuktIn, sEAVolym, sEAtemperatur, sEArelfuktIn, sLuftTryck, sLuftDensitet);
                return calculateWellheightM(rotorN, rotorL);
            }

            int side;
            double dPa = sLuftTryck * 100d;

            // Channel geometry from well height, well length and foil thickness (mm). The sine
            // wave is taken as a triangle over the flat foil; each foil serves two channels.
            double dKanalArea = dRotorWellHöjd * dRotorWellängd / 2d;
            double dOmkrets = dRotorWellängd + Math.Sqrt(dRotorWellängd * dRotorWellängd + 4d * dRotorWellHöjd * dRotorWellHöjd);
            double dDh = 4d * dKanalArea / dOmkrets / 1000d;
            double dFoliefaktor = dRotorFolietjocklek * dOmkrets / 2d / dKanalArea;

            // Areas: the face of the whole wheel, half of it per side as the face velocity is
            // given, and the open flow area of one side.
            double dFrontArea = Math.Pow(dDiameter / 1000d, 2d) * Math.PI / 4d;
            double dHalvFront = dFrontArea / 2d;
            double dFriArea = dFrontArea * cFreeArea;
            double dDjup = iRotorDjup / 1000d;
            // Heat transfer surface of one side and mass of the matrix.
            double dYta = 4d * dFriArea * dDjup / dDh;
            double dRotorMassa = 2d * dFriArea * dFoliefaktor * dDjup * dRotorDensitet;

            double[] dTin = new double[2];
            double[] dXin = new double[2];
            double[] dHin = new double[2];
            double[] dVolym = new double[2];
            double[] dMassa = new double[2];
            double[] dCp = new double[2];
            double[] dC = new double[2];
            double[] dAlfaA = new double[2];
            double[] dTut = new double[2];
            double[] dXut = new double[2];
            double[] dHut = new double[2];

            dTin[0] = sOAtemperatur;
            dTin[1] = sEAtemperatur;
            dXin[0] = fAbsFukt(sOAtemperatur, sOArelfukt);
            dXin[1] = fAbsFukt(sEAtemperatur, sEArelfukt);
            dVolym[0] = sOAVolym;
            dVolym[1] = sEAVolym;
            for (side = 0; side <= 1; side++)
            {
                dHin[side] = modPsychrometrics.fEntalpi(sLuftTryck, dTin[side], dXin[side] / 1000d);
                dMassa[side] = dVolym[side] * sLuftDensitet / 3600d;
            }

            // Sensible transfer by effectiveness and NTU of a counterflow exchanger, reduced for
            // the rotation (matrix capacity rate against the smaller air capacity rate). The first
            // pass takes the air properties at the inlet temperatures, the second at the mean
            // temperature of each side.
            FillArray(ref dTut, 0d);
            dTut[0] = dTin[0];
            dTut[1] = dTin[1];
            double dCmin = 0d;
            double dCstjärna = 0d;
            double dNTU = 0d;
            double dRotFaktor = 0d;
            int iPass;
            for (iPass = 1; iPass <= 2; iPass++)
            {
                FillArray(ref dAlfaA, 0d);
                for (side = 0; side <= 1; side++)
                {
                    double tMedel = (dTin[side] + dTut[side]) / 2d;
                    dCp[side] = (modPsychrometrics.fVärmekapacitetLuft(tMedel) + 1.86d * dXin[side] / 1000d) * 1000d;
                    dC[side] = dMassa[side] * dCp[side];
                    // Heat conductivity of air, W/mK, linear through 0 and 100 °C.
                    double dLambda = Extrapolate(0d, 100d, 0.0243d, 0.0314d, tMedel);
                    dAlfaA[side] = cNusselt * dLambda / dDh * dYta;
                }

                dCmin = Math.Min(dC[0], dC[1]);
                dCstjärna = SafeDivide(dCmin, Math.Max(dC[0], dC[1]));
                dNTU = SafeDivide(dAlfaA[0] * dAlfaA[1] / (dAlfaA[0] + dAlfaA[1]), dCmin);
                double dCr = dRotorMassa * dRotorVärmekap * 1000d * dRPM / 60d;
                double dCrStjärna = SafeDivide(dCr, dCmin);
                dRotFaktor = (dCrStjärna > 0d) ? Math.Max(0d, 1d - 1d / (9d * Math.Pow(dCrStjärna, 1.93d))) : 0d;
                double dEps = fMotström(dNTU, dCstjärna) * dRotFaktor * FactorTempEff;
                // Heat into the supply side, W (negative when the outdoor air is the warmer).
                double dQ = dEps * dCmin * (dTin[1] - dTin[0]);
                dTut[0] = dTin[0] + SafeDivide(dQ, dC[0]);
                dTut[1] = dTin[1] - SafeDivide(dQ, dC[1]);
            }

            // Moisture carried by the hygroscopic coat: its uptake (isotherm of the absorption
            // material times the absorption constant, g per kg matrix) on each side at the side's
            // mean state. The matrix carries the difference round with the rpm; the humid side
            // must hold more for it to carry anything.
            double[] dUpptag = new double[2];
            for (side = 0; side <= 1; side++)
            {
                double tMedel = (dTin[side] + dTut[side]) / 2d;
                dUpptag[side] = fVattenabsorbtion(fRelFukt(tMedel, dXin[side]), tMedel, dRotorAbsorbtionsmaterial) * dRotorAbsorbtionskonstant;
            }
            int iFuktig = (dXin[1] >= dXin[0]) ? 1 : 0;
            double dSving = Math.Max(0d, dUpptag[iFuktig] - dUpptag[1 - iFuktig]);
            double dMassaMin = Math.Min(dMassa[0], dMassa[1]);
            double dFuktMax = dMassaMin * Math.Abs(dXin[1] - dXin[0]) / 1000d;
            double dFuktKap = dRotorMassa * dSving / 1000d * dRPM / 60d;
            // Moisture NTU: the heat NTU times the beta constant of the type. Below nominal rpm
            // the coat has time to load fully, so the transfer falls with the rpm.
            double dEpsFukt = fMotström(dRotorBetaKonstant * dNTU, SafeDivide(dMassaMin, Math.Max(dMassa[0], dMassa[1])))
                              * Interpolate(0d, dRPMnom, 0d, 1d, dRPM)
                              * Math.Min(1d, SafeDivide(dFuktKap, dFuktMax));
            // Water into the supply side, kg/s.
            double dFukt = dEpsFukt * dMassaMin * (dXin[1] - dXin[0]) / 1000d;
            dXut[0] = dXin[0] + SafeDivide(dFukt, dMassa[0]) * 1000d;
            dXut[1] = dXin[1] - SafeDivide(dFukt, dMassa[1]) * 1000d;

            // Condensation on the cooled side: as much water condenses as leaves that side
            // saturated at the temperature its energy balance gives (found by halving). The
            // condensate evaporates into the warmed side up to the humidity of saturation at that
            // side's wet bulb; the rest is free water, leaving at the cooled side's temperature.
            // The warmed side keeps its temperature and the cooled side's temperature comes back
            // from its enthalpy, with fog when it is over saturation.
            int iKyld = (dTin[0] > dTin[1]) ? 0 : 1;
            int iVärmd = 1 - iKyld;
            double dXkyld = dXut[iKyld];
            double dXvärmd = dXut[iVärmd];
            double dAvdunstMax = Math.Max(0d, Fxf(sLuftTryck, dTut[iVärmd], dXvärmd) - dXvärmd) * dMassa[iVärmd] / 1000d;
            double dKondens = 0d;
            double dAvdunstning = 0d;
            double dLåg = 0d;
            double dHög = dXkyld * dMassa[iKyld] / 1000d;
            int iSteg;
            for (iSteg = 0; iSteg <= 40; iSteg++)
            {
                dAvdunstning = Math.Min(dKondens, dAvdunstMax);
                dXut[iKyld] = dXkyld - SafeDivide(dKondens, dMassa[iKyld]) * 1000d;
                dXut[iVärmd] = dXvärmd + SafeDivide(dAvdunstning, dMassa[iVärmd]) * 1000d;
                dHut[iVärmd] = modPsychrometrics.fEntalpi(sLuftTryck, dTut[iVärmd], dXut[iVärmd] / 1000d);
                dHut[iKyld] = dHin[iKyld] + SafeDivide(dMassa[iVärmd] * (dHin[iVärmd] - dHut[iVärmd]) - (dKondens - dAvdunstning) * 4.19d * dTut[iKyld], dMassa[iKyld]);
                dTut[iKyld] = Fth(sLuftTryck, dHut[iKyld], dXut[iKyld]);
                bool bÖvermättad = dTut[iKyld] < Ftr(sLuftTryck, 100d, dXut[iKyld]);
                if ((iSteg == 0 && !bÖvermättad) || iSteg == 40)
                {
                    break;
                }
                if (bÖvermättad)
                {
                    dLåg = dKondens;
                }
                else
                {
                    dHög = dKondens;
                }
                dKondens = (dLåg + dHög) / 2d;
            }
            sKondensvatten = (dKondens - dAvdunstning) * 3600d;

            // Results of the air states.
            sOAAbsFukt = dXin[0];
            sOAEntalpi = dHin[0];
            sOADensitet = fDensitet(dTin[0], dXin[0]);
            sEAAbsFukt = dXin[1];
            sEAEntalpi = dHin[1];
            sEADensitet = fDensitet(dTin[1], dXin[1]);
            sSATemperatur = dTut[0];
            sSAAbsFukt = dXut[0];
            sSAEntalpi = dHut[0];
            sSADensitet = fDensitet(dTut[0], dXut[0]);
            sSARelFukt = Math.Min(100d, fRelFukt(dTut[0], dXut[0]));
            sWATemperatur = dTut[1];
            sWAAbsFukt = dXut[1];
            sWAEntalpi = dHut[1];
            sWADensitet = fDensitet(dTut[1], dXut[1]);
            sWARelFukt = Math.Min(100d, fRelFukt(dTut[1], dXut[1]));

            // Efficiencies of each side against the inlet difference, and the effectiveness
            // against the smaller mass flow.
            sSupplyTempEff = SafeDivide(dTut[0] - dTin[0], dTin[1] - dTin[0]) * 100d;
            sExhaustTempEff = SafeDivide(dTin[1] - dTut[1], dTin[1] - dTin[0]) * 100d;
            sSupplyFuktEff = SafeDivide(dXut[0] - dXin[0], dXin[1] - dXin[0]) * 100d;
            sExhaustFuktEff = SafeDivide(dXin[1] - dXut[1], dXin[1] - dXin[0]) * 100d;
            sSupplyEnthalpyEff = SafeDivide(dHut[0] - dHin[0], dHin[1] - dHin[0]) * 100d;
            sExhaustEnthalpyEff = SafeDivide(dHin[1] - dHut[1], dHin[1] - dHin[0]) * 100d;
            sTempEffe = SafeDivide(dMassa[0] * (dTut[0] - dTin[0]), dMassaMin * (dTin[1] - dTin[0])) * 100d;
            sHumEffe = SafeDivide(dMassa[0] * (dXut[0] - dXin[0]), dMassaMin * (dXin[1] - dXin[0])) * 100d;
            sEnthalpyEffe = SafeDivide(dMassa[0] * (dHut[0] - dHin[0]), dMassaMin * (dHin[1] - dHin[0])) * 100d;

            // Recovered heat (kW) and water (kg/h) on the supply side.
            sÅtervTemperatur = dMassa[0] * dCp[0] * (dTut[0] - dTin[0]) / 1000d;
            sÅtervEntalpi = dMassa[0] * (dHut[0] - dHin[0]);
            sÅtervLatent = sÅtervEntalpi - sÅtervTemperatur;
            sÅtervFukt = dMassa[0] * (dXut[0] - dXin[0]) / 1000d * 3600d;

            // Lowest rpm that keeps the rotation loss under 1 %, and the rpm at which the coat
            // can carry all the moisture the air offers.
            sMinRPMTemp = SafeDivide(Math.Pow(1d / (9d * 0.01d), 1d / 1.93d) * dCmin * 60d, dRotorMassa * dRotorVärmekap * 1000d);
            sMinRPMFukt = SafeDivide(dFuktMax * 60d, dRotorMassa * dSving / 1000d);

            // Air mass flows (kg/s), face velocities over half the face (m/s) and pressure drops:
            // at the air density given, and actual at each side's mean state.
            sSupplyLuftMassa = dMassa[0];
            sExhaustLuftMassa = dMassa[1];
            sSupplyFaceHastighet = sOAVolym / 3600d / dHalvFront;
            sExhaustFaceHastighet = sEAVolym / 3600d / dHalvFront;
            sOADensitetVerklig = fDensitet((dTin[0] + dTut[0]) / 2d, (dXin[0] + dXut[0]) / 2d);
            sEADensitetVerklig = fDensitet((dTin[1] + dTut[1]) / 2d, (dXin[1] + dXut[1]) / 2d);
            sSupplyHastighetVerklig = SafeDivide(dMassa[0], sOADensitetVerklig) / dHalvFront;
            sExhaustHastighetVerklig = SafeDivide(dMassa[1], sEADensitetVerklig) / dHalvFront;
            sSupplyTryckfall = fTryckfall(sOAVolym / 3600d / dFriArea, sLuftDensitet, 20d, dDh) * FactorPDSupply + AddToPD;
            sExhaustTryckfall = fTryckfall(sEAVolym / 3600d / dFriArea, sLuftDensitet, 20d, dDh) * FactorPDExhaust + AddToPD;
            sSupplyTryckfallVerklig = fTryckfall(SafeDivide(dMassa[0], sOADensitetVerklig) / dFriArea, sOADensitetVerklig, (dTin[0] + dTut[0]) / 2d, dDh) * FactorPDSupply + AddToPD;
            sExhaustTryckfallVerklig = fTryckfall(SafeDivide(dMassa[1], sEADensitetVerklig) / dFriArea, sEADensitetVerklig, (dTin[1] + dTut[1]) / 2d, dDh) * FactorPDExhaust + AddToPD;

            // Leakage: only when it is user defined. The supply and exhaust flows are the ones
            // asked for; the outdoor intake is OACF times the supply and the surplus leaves with
            // the waste air.
            if (udtLeakageCalc == eLeakageCalc.lcUserDef)
            {
                Lekage_RWT(ref sOACF, ref sEATR);
                sOAFlowCorrOACF = sOAVolym * sOACF;
                sSAFlowCorrOACF = sOAVolym;
                sEAFlowCorrOACF = sEAVolym;
                sWAFlowCorrOACF = sEAVolym + sOAVolym * (sOACF - 1d);
                sOAMassCorrOACF = sOAFlowCorrOACF * sLuftDensitet / 3600d;
                sSAMassCorrOACF = sSAFlowCorrOACF * sLuftDensitet / 3600d;
                sEAMassCorrOACF = sEAFlowCorrOACF * sLuftDensitet / 3600d;
                sWAMassCorrOACF = sWAFlowCorrOACF * sLuftDensitet / 3600d;
            }
            else
            {
                sOACF = 1d;
                sEATR = 0d;
                sOAFlowCorrOACF = 0d;
                sSAFlowCorrOACF = 0d;
                sEAFlowCorrOACF = 0d;
                sWAFlowCorrOACF = 0d;
                sOAMassCorrOACF = 0d;
                sSAMassCorrOACF = 0d;
                sEAMassCorrOACF = 0d;
                sWAMassCorrOACF = 0d;
            }

            return getCalculateReturnValue(sSupplyFaceHastighet, sExhaustFaceHastighet, sSupplyTryckfall, sExhaustTryckfall);
        }

        /// <summary>
        /// Effectiveness of a counterflow exchanger from NTU and the capacity ratio.
        /// </summary>
        private double fMotström(double NTU, double Cstjärna)
        {
            if (Math.Abs(1d - Cstjärna) < 0.000001d)
            {
                return NTU / (1d + NTU);
            }
            double e = Math.Exp(-NTU * (1d - Cstjärna));
            return (1d - e) / (1d - Cstjärna * e);
        }

        /// <summary>
        /// Pressure drop (Pa) of the channels: laminar friction plus entrance and exit loss, for
        /// the channel velocity (m/s), density, temperature and hydraulic diameter (m).
        /// </summary>
        private double fTryckfall(double Hastighet, double Densitet, double Temperatur, double Dh)
        {
            // Dynamic viscosity of air, Pa s, linear through 0 and 100 °C.
            double dMy = Extrapolate(0d, 100d, 0.00001716d, 0.00002178d, Temperatur);
            return cFriktionRe * dMy * Hastighet * (iRotorDjup / 1000d) / (2d * Dh * Dh) + cInloppsförlust * Densitet * Hastighet * Hastighet / 2d;
        }

        /// <summary>
        /// Absolute humidity (g/kg) at the temperature and relative humidity (%).
        /// </summary>
        private double fAbsFukt(double Temperatur, double RelFukt)
        {
            double pw = RelFukt / 100d * modPsychrometrics.fMattningstryck(Temperatur);
            return 0.6222d * pw / (sLuftTryck * 100d - pw) * 1000d;
        }

        /// <summary>
        /// Relative humidity (%) at the temperature and absolute humidity (g/kg).
        /// </summary>
        private double fRelFukt(double Temperatur, double AbsFukt)
        {
            double xx = AbsFukt / 1000d;
            return xx / (0.6222d + xx) * (sLuftTryck * 100d) / modPsychrometrics.fMattningstryck(Temperatur) * 100d;
        }

        /// <summary>
        /// Density of moist air (kg/m³) at the temperature and absolute humidity (g/kg).
        /// </summary>
        private double fDensitet(double Temperatur, double AbsFukt)
        {
            double xx = AbsFukt / 1000d;
            return (1d + xx) / (xx + 0.6222d) * (sLuftTryck * 100d) / 461.39d / (273.15d + Temperatur);
        }
    }
}
