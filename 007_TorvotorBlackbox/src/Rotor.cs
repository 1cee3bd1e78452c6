/*
 * Models one rotary heat-exchanger rotor. setRotorData, setRotorDataLeak or setRotorDataLeakFull
 * store its type, size and type-dependent constants, and setFlowData stores the outdoor and
 * exhaust air states; once both halves are present, each setter call runs calculate() and returns
 * its status code. Results stay in fields and are read through properties, so an instance is
 * reused by calling the setters again. It also prices the rotor from the shared price list in
 * modBlackbox, estimates its weight and its sector count and weight, derives leakage factors in
 * Lekage_RWT, and has temperature and humidity helpers. calculateWellheightM blends the results of
 * two other instances, and the static Get methods turn letter keys into setup values.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Torvotor.Blackbox
{
    public partial class Rotor
    {
        /// <summary>
        /// bolSetRotor and bolSetFlode record that rotor data and flow data have been accepted.
        /// Calculation runs only when both are true, so the two setters can be called in either
        /// order.
        /// </summary>
        private bool bolSetRotor;
        private bool bolSetFlode;
        private int iRotorDjup;
        /// <summary>
        /// Set from the raw well height argument in setRotorDataLeakFull: below 1.7 gives 3.1,
        /// exactly 1.8 gives 4, and any other value gives 4.43.
        /// </summary>
        private double dRotorWellängd;
        private double dRotorFolietjocklek;
        /// <summary>
        /// Material selector passed to fVattenabsorbtion. Setup stores 0 for ST1, ST2 and SC1 and 2
        /// for the other types, and that method returns zero absorption for any code but 1 or 2.
        /// </summary>
        private short dRotorAbsorbtionsmaterial;
        /// <summary>
        /// Holds the per-type value after setup has multiplied it by 0.4; SE1's 0.0124, for
        /// example, is stored as 0.00496.
        /// </summary>
        private double dRotorAbsorbtionskonstant;
        private double dRotorWellHöjd;
        private double dRotorVärmekap;
        private double dRotorDensitet;
        private double dRotorBetaKonstant;
        /// <summary>
        /// dRPMnom is 20 for sorption rotors and 10 otherwise. dRPMinput keeps the caller's RPM
        /// unchanged, while dRPM is the working value, lowered to 10 when the input is above 10 and
        /// at most 12.
        /// </summary>
        private double dRPMnom;
        private double dRPMinput;
        private double dRPM;
        private double dDiameter;
        /// <summary>
        /// Each air side keeps two relative humidities. The field ending in In holds the caller's
        /// value, which HumidityRelativeOutdoor and HumidityRelativeExhaust return; the plain field
        /// holds the working value that setFlowData caps at 95.
        /// </summary>
        private double sOArelfuktIn;
        private double sOAVolym;
        private double sOAtemperatur;
        private double sOArelfukt;
        private double sEArelfuktIn;
        private double sEAVolym;
        private double sEAtemperatur;
        private double sEArelfukt;
        private double sLuftTryck;
        private double sLuftDensitet;
        /// <summary>
        /// Leakage mode, purge sector, pressure difference and casing type all come from
        /// setRotorDataLeakFull. Lekage_RWT reads the purge angle, pressure difference, depth,
        /// diameter and input RPM.
        /// </summary>
        private eLeakageCalc udtLeakageCalc;
        private ePurgeAngle udtPurgeAngle;
        private int iDifferencePressure;
        private string sCasingType;
        private double sSupplyTryckfall;
        private double sSupplyLuftMassa;
        private double sSupplyFaceHastighet;
        private double sSupplyFuktEff;
        private double sSupplyTempEff;
        private double sSupplyEnthalpyEff;
        private double sOADensitet;
        private double sOAAbsFukt;
        private double sOAEntalpi;
        private double sSAAbsFukt;
        private double sSATemperatur;
        private double sSADensitet;
        private double sSARelFukt;
        private double sSAEntalpi;
        private double sExhaustTryckfall;
        private double sExhaustLuftMassa;
        private double sExhaustFaceHastighet;
        private double sExhaustFuktEff;
        private double sExhaustTempEff;
        private double sExhaustEnthalpyEff;
        private double sEADensitet;
        private double sEAAbsFukt;
        private double sEAEntalpi;
        private double sWAAbsFukt;
        private double sWATemperatur;
        private double sWADensitet;
        private double sWARelFukt;
        private double sWAEntalpi;
        private double sÅtervFukt;
        private double sÅtervTemperatur;
        private double sÅtervEntalpi;
        private double sÅtervLatent;
        private double sKondensvatten;
        private double sMinRPMTemp;
        private double sMinRPMFukt;
        private double sHumEffe;
        private double sTempEffe;
        private double sEnthalpyEffe;
        private double sSupplyTryckfallVerklig;
        private double sOADensitetVerklig;
        private double sSupplyHastighetVerklig;
        private double sExhaustTryckfallVerklig;
        private double sEADensitetVerklig;
        private double sExhaustHastighetVerklig;
        private double sOACF;
        private double sEATR;
        private double sOAMassCorrOACF;
        private double sOAFlowCorrOACF;
        private double sWAFlowCorrOACF;
        private double sWAMassCorrOACF;
        private double sSAMassCorrOACF;
        private double sSAFlowCorrOACF;
        private double sEAFlowCorrOACF;
        private double sEAMassCorrOACF;
        /// <summary>
        /// udtDepth and udtWell are classes that setup derives from iRotorDjup and dRotorWellHöjd;
        /// getWeight and getSectorWeight branch on them rather than on the raw numbers.
        /// </summary>
        private RotorStyle udtStyle;
        private RotorFoil udtFoil;
        private RotorDepth udtDepth;
        private RotorWellHeight udtWell;
        private bool bHoriz;
        private string strType;
        private RotorKind udtRotorKind;
        /// <summary>
        /// Pressure-drop multipliers chosen per type in setup: cRaisePDStd for ST1, ST2, SC1, SE1
        /// and SE3, and cRaisePDHS for the HM and SH types. cRaisePDSect is applied on top for
        /// sectorized rotors. cAddToPDSTD seeds AddToPD, which SE1 and SE3 at 100 mm depth raise by
        /// 2.
        /// </summary>
        private const double cRaisePDStd = 1.3;
        private const double cRaisePDHS = 1.45;
        private const double cRaisePDSect = 1.05;
        private const short cAddToPDSTD = 10;
        /// <summary>
        /// Copied into FactorTempEff during setup: the HS value for HM1, HM3, SH1 and SH3, and the
        /// STD value for every other accepted type.
        /// </summary>
        private const double cFactTempEffSTD = 0.96224;
        private const double cFactTempEffHS = 0.960425;
        private const double cFreeArea = 0.4700636942675;
        /// <summary>
        /// Every successful setup call rebuilds these working factors. A sectorized ST1 of 250 mm
        /// depth, for example, gets 1.3 × 1.04 × 1.05 = 1.4196 on both sides.
        /// </summary>
        private double FactorPDSupply;
        private double FactorPDExhaust;
        private double AddToPD;
        private double FactorTempEff;

        /// <summary>
        /// Both readiness flags start false, so neither setter calculates until the other has also
        /// been called. Leakage defaults to none, with no purge sector and an empty casing type.
        /// </summary>
        public Rotor()
        {
            bolSetRotor = false;
            bolSetFlode = false;
            udtLeakageCalc = eLeakageCalc.lcNoLeak;
            udtPurgeAngle = ePurgeAngle.paNone;
            sCasingType = "";
        }

        /// <summary>
        /// Interpolates the specified lowend.
        /// </summary>
        /// <param name="lowend">The lowend.</param>
        /// <param name="highend">The highend.</param>
        /// <param name="lowval">The lowval.</param>
        /// <param name="highval">The highval.</param>
        /// <param name="currentval">The currentval.</param>
        private double Interpolate(double lowend, double highend, double lowval, double highval, double currentval)
        {
            // Clamps outside the range lowend to highend and interpolates on a straight line
            // inside it. With ends 0 and 10 and values 100 and 200, an input of 2.5 gives 125 and
            // an input of 12 gives 200.
            double retval;
            if (currentval < lowend)
            {
                retval = lowval;
            }
            else if (currentval > highend)
            {
                retval = highval;
            }
            else
            {
                retval = (lowval) + ((highval - lowval) * ((currentval - lowend) / (highend - lowend)));
            }
            return retval;
        }

        /// <summary>
        /// Extrapolates the specified lowend.
        /// </summary>
        /// <param name="lowend">The lowend.</param>
        /// <param name="highend">The highend.</param>
        /// <param name="lowval">The lowval.</param>
        /// <param name="highval">The highval.</param>
        /// <param name="currentval">The currentval.</param>
        private double Extrapolate(double lowend, double highend, double lowval, double highval, double currentval)
        {
            // Same line as Interpolate but without clamping, so inputs past the ends continue the
            // line. With ends 0 and 10 and values 100 and 200, an input of 12 gives 220.
            double retval = (lowval) + ((highval - lowval) * ((currentval - lowend) / (highend - lowend)));
            return retval;
        }

        /// <summary>
        /// Safes the divide.
        /// </summary>
        /// <param name="divend">The divend.</param>
        /// <param name="divisor">The divisor.</param>
        private double SafeDivide(double divend, double divisor)
        {
            double retval;
            // A zero divisor yields 0 instead of infinity or NaN, so callers get a neutral value
            // rather than a non-finite one.
            if (divisor == 0)
            {
                retval = 0;
            }
            else
            {
                retval = divend / divisor;
            }
            return retval;
        }

        /// <summary>
        /// Fills the array.
        /// </summary>
        /// <param name="arrtofill">The arrtofill.</param>
        /// <param name="fillvalue">The fillvalue.</param>
        private void FillArray(ref double[] arrtofill, double fillvalue)
        {
            // Information.UBound gives the highest index of the first dimension, so every element
            // from 0 through that index is overwritten. For an empty array UBound is -1 and the
            // loop does not run.
            int idx, maxidx = Information.UBound(arrtofill, 1);
            for (idx = 0; idx <= maxidx; idx++)
            {
                arrtofill[idx] = fillvalue;
            }

        }

        /// <summary>
        /// Wellheights as a string.
        /// </summary>
        internal string wellheightString()
        {
            string strval;
            // Maps the well height class to the letter code used in typeString and in the price
            // key built by getPrice. The default branch covers wN and gives "N".
            switch (udtWell)
            {
                case RotorWellHeight.wXL:
                    strval = "XL";
                    break;
                case RotorWellHeight.wSL:
                    strval = "SL";
                    break;
                case RotorWellHeight.wL:
                    strval = "L";
                    break;
                case RotorWellHeight.wM:
                    strval = "M";
                    break;
                case RotorWellHeight.wH:
                    strval = "H";
                    break;
                default:
                    strval = "N";
                    break;
            }

            return strval;
        }

        internal string typeString(string Tradename = "TORVOTOR")
        {
            // Builds a name such as "TORVOTOR ST1 - L - W - 1200". The depth is added only when it
            // is not 200, so a sectorized SE1 with 2000 mm diameter, 1.8 well height and 250 mm
            // depth reads "TORVOTOR SE1 - M - S - 2000 - 250".
            string strval = Tradename + " " + strType + " - " + wellheightString();
			if (udtStyle == RotorStyle.Sectorized)
			{
                strval += " - S";
			}
			else
			{
                strval += " - W";
			}
            strval = strval + " - " + Convert.ToString(dDiameter);
            if (iRotorDjup != 200)
            {
                strval = strval + " - " + Convert.ToString(iRotorDjup);
            }

            return strval;
        }

        /// <summary>
        /// Sets the rotor data.
        /// </summary>
        /// <param name="Typ">The typ.</param>
        /// <param name="RPM">The RPM.</param>
        /// <param name="Diam">The diam.</param>
        /// <param name="Wellh">The wellh.</param>
        /// <param name="Depth">The depth.</param>
        /// <param name="rStyle">The r style.</param>
        /// <param name="rFoil">The r foil.</param>
        /// <param name="bHorizontal">if set to <c>true</c> [b horizontal].</param>
        public int setRotorData(string Typ, double RPM, int Diam, double Wellh, int Depth, RotorStyle rStyle = RotorStyle.Winded, RotorFoil rFoil = RotorFoil.f70, bool bHorizontal = false)
        {
            // Plain setup without leakage. It forwards to setRotorDataLeakFull with lcNoLeak, no
            // purge sector, zero pressure difference and an empty casing type.
            return setRotorDataLeakFull(Typ, RPM, Diam, Wellh, Depth, eLeakageCalc.lcNoLeak, ePurgeAngle.paNone, 0, "", rStyle, rFoil, bHorizontal);
        }

        /// <summary>
        /// Sets the rotor data leak.
        /// </summary>
        /// <param name="Typ">The typ.</param>
        /// <param name="RPM">The RPM.</param>
        /// <param name="Diam">The diam.</param>
        /// <param name="Wellh">The wellh.</param>
        /// <param name="Depth">The depth.</param>
        /// <param name="PurgeSectorAngle">The purge sector angle.</param>
        /// <param name="DifferencePressure">The difference pressure.</param>
        /// <param name="CasingType">Type of the casing.</param>
        /// <param name="rStyle">The r style.</param>
        /// <param name="rFoil">The r foil.</param>
        /// <param name="bHorizontal">if set to <c>true</c> [b horizontal].</param>
        public int setRotorDataLeak(string Typ, double RPM, int Diam, double Wellh, int Depth, ePurgeAngle PurgeSectorAngle, int DifferencePressure, string CasingType, RotorStyle rStyle = RotorStyle.Winded, RotorFoil rFoil = RotorFoil.f70, bool bHorizontal = false)
        {
            // Same as setRotorData but passes lcUserDef, so the caller's purge sector, pressure
            // difference and casing type are stored.
            return setRotorDataLeakFull(Typ, RPM, Diam, Wellh, Depth, eLeakageCalc.lcUserDef, PurgeSectorAngle, DifferencePressure, CasingType, rStyle, rFoil, bHorizontal);
        }

        internal int setRotorDataLeakFull(string Typ, double RPM, int Diam, double Wellh, int Depth, eLeakageCalc LeakageCalc, ePurgeAngle PurgeSectorAngle, int DifferencePressure, string CasingType, RotorStyle rStyle = RotorStyle.Winded, RotorFoil rFoil = RotorFoil.f70, bool bHorizontal = false)
        {
            // These fields are assigned before the depth, type and pressure checks. A call
            // rejected further down therefore still leaves type, RPM, diameter, well height and
            // depth changed, while bolSetRotor keeps its earlier value.
            strType = Typ;

            dRPMinput = RPM;
            // An RPM above 10 and up to 12 is used as 10 for the working value. For example, 12
            // gives dRPM = 10 while the RPM property still reports 12; inputs of 9 or 15 pass
            // through unchanged.
            if (RPM > 10 & RPM <= 12)
            {
                dRPM = 10d;
            }
            else
            {
                dRPM = RPM;
            }

            dDiameter = Diam;
            // A zero or negative well height is replaced by 0.0001, which then falls into the wXL
            // class below.
            dRotorWellHöjd = ((Wellh <= 0) ? 0.0001 : Wellh);
            iRotorDjup = Depth;

            if (!Information.IsNothing(rStyle))
            {
                udtStyle = rStyle;
            }

            if (!Information.IsNothing(rFoil))
            {
                udtFoil = rFoil;
            }

            bHoriz = bHorizontal;

            // Throws ArgumentException for any depth other than 100, 150, 200 or 250, before the
            // type is checked.
            udtDepth = GetRotorDepth(iRotorDjup);

            // Classifies the well height by threshold, and each key height from GetRotorWellHeight
            // lands in its own class: 1.5 gives wXL, 1.65 wSL, 1.7 wL, 1.8 wM, exactly 2 gives wN
            // and 2.7 gives wH. Values between 1.8 and 2 also count as wM.
            if (dRotorWellHöjd < 1.65)
            {
                udtWell = RotorWellHeight.wXL;
            }
            else if (dRotorWellHöjd <1.7)
            {
                udtWell = RotorWellHeight.wSL;
            }
            else if (dRotorWellHöjd < 1.8)
            {
                udtWell = RotorWellHeight.wL;
            }
            else if (dRotorWellHöjd < 2)
            {
                udtWell = RotorWellHeight.wM;
            }
            else if (dRotorWellHöjd > 2)
            {
                udtWell = RotorWellHeight.wH;
            }
            else
            {
                udtWell = RotorWellHeight.wN;
            }

            // Uses the raw Wellh, not the floored value. Heights 1.5 and 1.65 give 3.1, 1.8 gives
            // 4, and 1.7, 2 and 2.7 give 4.43.
            if (Wellh < 1.7)
            {
                dRotorWellängd = 3.1;
            }
            else if (Wellh == 1.8)
            {
                dRotorWellängd = 4;
            }
            else
            {
                dRotorWellängd = 4.43;
            }

            udtLeakageCalc = LeakageCalc;
            udtPurgeAngle = PurgeSectorAngle;
            iDifferencePressure = DifferencePressure;
            sCasingType = CasingType;
            Casing.GetCasingType(sCasingType);
            // AddToPD is reset on every call, so the +2 that SE1 and SE3 add at 100 mm depth does
            // not pile up over repeated setup calls.
            AddToPD = cAddToPDSTD;
           
            // Each accepted type sets its kind, density, heat capacity, foil thickness, absorption
            // data and factors. Types that share a case, such as HM1 and SH3, get identical data.
            switch (strType)
            {
            case "ST2":
                udtRotorKind = RotorKind.rkNonHygro;
                dRotorDensitet = 2700d;
                dRotorVärmekap = 0.94d;
                dRotorFolietjocklek = 0.1d;
                dRotorAbsorbtionsmaterial = 0;
                dRotorAbsorbtionskonstant = 0d;
                dRotorBetaKonstant = 0.12d;
                FactorPDSupply = cRaisePDStd;
                FactorPDExhaust = cRaisePDStd;
                FactorTempEff = cFactTempEffSTD;
                break;
            case "HM1":
            case "HM3":
            case "SH1":
            case "SH3":
                udtRotorKind = RotorKind.rkSorption;
                dRotorDensitet = 2700d;
                dRotorVärmekap = 1.5d;
                dRotorFolietjocklek = 0.07d;
                dRotorAbsorbtionsmaterial = 2;
                dRotorAbsorbtionskonstant = 0.065d;
                dRotorBetaKonstant = 1.5d;
                FactorPDSupply = cRaisePDHS;
                FactorPDExhaust = cRaisePDHS;
                FactorTempEff = cFactTempEffHS;
                break;
            case "ST1":
                udtRotorKind = RotorKind.rkNonHygro;
                dRotorDensitet = 2700d;
                dRotorVärmekap = 0.96d;
                dRotorFolietjocklek = 0.07d;
                dRotorAbsorbtionsmaterial = 0;
                dRotorAbsorbtionskonstant = 0d;
                dRotorBetaKonstant = 0.12d;
                FactorPDSupply = cRaisePDStd;
                FactorPDExhaust = cRaisePDStd;
                // ST1 at 250 mm depth raises both pressure-drop factors by 4%, giving 1.3 × 1.04 =
                // 1.352 before any sectorized multiplier.
                if (iRotorDjup == 250) {
                    FactorPDSupply *= 1.04d;
                    FactorPDExhaust *= 1.04d;
                }
                FactorTempEff = cFactTempEffSTD;
                break;
            case "SC1":
                udtRotorKind = RotorKind.rkNonHygro;
                dRotorDensitet = 2700d;
                dRotorVärmekap = 0.9d;
                dRotorFolietjocklek = 0.07d;
                dRotorAbsorbtionsmaterial = 0;
                dRotorAbsorbtionskonstant = 0d;
                dRotorBetaKonstant = 0.12d;
                FactorPDSupply = cRaisePDStd;
                FactorPDExhaust = cRaisePDStd;
                FactorTempEff = cFactTempEffSTD;
                break;
            case "SE1":
            case "SE3":
                udtRotorKind = RotorKind.rkHygro;
                dRotorDensitet = 2700d;
                dRotorVärmekap = 0.96d;
                dRotorFolietjocklek = 0.072d;
                dRotorAbsorbtionsmaterial = 2;
                dRotorAbsorbtionskonstant = 0.0124d;
                dRotorBetaKonstant = 0.088d;
                FactorPDSupply = cRaisePDStd;
                FactorPDExhaust = cRaisePDStd;
                // At 100 mm depth, SE1 and SE3 add 2 to AddToPD (10 becomes 12). At 250 mm they
                // instead raise both factors by 4%, like ST1.
                if (iRotorDjup == 100)
                {
                    AddToPD = AddToPD + 2d;
                }
                else if (iRotorDjup == 250)
                {
                    FactorPDSupply *= 1.04d;
                    FactorPDExhaust *= 1.04d;
                }
                FactorTempEff = cFactTempEffSTD;
                break;
            default:
                // For an unknown type, pending Err state is cleared first, then the error is
                // raised with the same negative code the method returns; bolSetRotor stays
                // unchanged.
                Information.Err().Clear();
                Information.Err().Raise(-2147221492, "Rotordata setup", "This rotortype is not defined. You must not use any other than ST1, SC1, ST2, SE1, SE3, HM1, HM3, SH1, SH3.");
                return -2147221492;
            }
            // Check the difference pressure value.
            if (iDifferencePressure < -1000 | iDifferencePressure > 1000)
            {
                Information.Err().Clear();
                Information.Err().Raise(-2147221491, "Rotordata setup", "Difference pressure P2-3 < -1000 or > 1000 not allowed.");
                return -2147221491;
            }

            // Scaling after the switch applies the same factor to every type; types whose constant
            // is 0 stay at 0.
            dRotorAbsorbtionskonstant *= 0.4d;
			// Sectorized style multiplies the factors already chosen by 1.05. This test uses the
			// rStyle argument.
			if (rStyle == RotorStyle.Sectorized)
			{
                FactorPDSupply *= cRaisePDSect;
                FactorPDExhaust *= cRaisePDSect;
            }

            if (udtRotorKind == RotorKind.rkSorption)
            {
                dRPMnom = 20d;
            }
            else
            {
                dRPMnom = 10d;
            }
            // Marks rotor data as ready. If flow data is already present, the full calculation
            // runs now and its code is returned; otherwise 0 means the data was stored but not yet
            // calculated.
            bolSetRotor = true;
            if (bolSetFlode)
            {
                return calculate();
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Sets the flow data.
        /// </summary>
        /// <param name="inVolume">The in volume.</param>
        /// <param name="inTemperature">The in temperature.</param>
        /// <param name="inRelativeHumidity">The in relative humidity.</param>
        /// <param name="outVolume">The out volume.</param>
        /// <param name="outTemperature">The out temperature.</param>
        /// <param name="outRelativeHumidity">The out relative humidity.</param>
        /// <param name="AirPressure">The air pressure.</param>
        /// <param name="AirDensity">The air density.</param>
        public int setFlowData(double inVolume, double inTemperature, double inRelativeHumidity, double outVolume, double outTemperature, double outRelativeHumidity, double AirPressure, double AirDensity)
        {
            // Stores outdoor air (the in... arguments) and exhaust air (out...). The In copies
            // keep the caller's humidity, while the working copies are capped next.
            sOAVolym = inVolume;
            sOAtemperatur = inTemperature;
            sOArelfuktIn = inRelativeHumidity;
            sOArelfukt = inRelativeHumidity;
            sEAVolym = outVolume;
            sEAtemperatur = outTemperature;
            sEArelfuktIn = outRelativeHumidity;
            sEArelfukt = outRelativeHumidity;
            sLuftTryck = AirPressure;
            sLuftDensitet = AirDensity;

            // Relative humidity above 95 is capped to 95 for calculation only. An input of 98 is
            // used as 95, but HumidityRelativeOutdoor still reports 98.
            if (sOArelfukt > 95)
            {
                sOArelfukt = 95;
            }

            if (sEArelfukt > 95)
            {
                sEArelfukt = 95;
            }

            // Whichever setter completes the pair runs calculate() and returns its code. Any later
            // call to either setter recalculates using the other half already stored.
            bolSetFlode = true;
            if (bolSetRotor)
            {
                return calculate();
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets the price.
        /// </summary>
        /// <param name="FileName">Name of the file.</param>
        public double getPrice(string FileName)
        {
            // 999999 is the not-found value throughout. It is returned when no rotor is set or the
            // price file cannot be opened, and it passes through from getRotorPrice when all key
            // retries fail.
            if (!bolSetRotor)
            {
                return 999999d;
            }
            string strDepth, strFileKey;
            // Depth codes are not in size order: 100 gives "1", 200 gives "2", 150 gives "3" and
            // 250 gives "4". Any other depth gives "?".
            switch (iRotorDjup)
            {
                case 100:
                    strDepth = "1";
                    break;
                case 200:
                    strDepth = "2";
                    break;
                case 150:
                    strDepth = "3";
                    break;
                case 250:
                    strDepth = "4";
                    break;
                default:
                    strDepth = "?";
                    break;
            }

            // Key example: ST1, well height 1.7, winded, 200 mm, horizontal gives "ST1-L-W-2-H". A
            // vertical rotor ends with a bare dash, as in "ST1-L-W-2-".
            strFileKey = strType + "-" + wellheightString() + "-" + ((udtStyle == RotorStyle.Sectorized) ? "S" : "W") + "-" + strDepth + "-" + ((bHoriz) ? "H" : "");

            // The shared price list in modBlackbox is reopened only when its current file name
            // differs from FileName in an exact, case-sensitive comparison. If that open fails,
            // 999999 is returned.
            if (Operators.CompareString(modBlackbox.pCurrentList.FileName, FileName, false) != 0)
            {
                if (!modBlackbox.pCurrentList.openFile(FileName, true))
                {
                    return 999999d;
                }
            }
            int iDia = (int )Math.Round(dDiameter + 0.5);
            double rtrPrice = modBlackbox.pCurrentList.getRotorPrice(strFileKey, iDia);
            // An SE3 key with no price is retried as SE1 with the same suffix. Because the key
            // then starts with "SE1-", a second miss falls through into the SE1 to STE1 retry
            // below.
            if (rtrPrice == 999999d && strFileKey.StartsWith("SE3-"))
            {
                /// Retry with SE1 
                strFileKey = "SE1" + strFileKey.Substring(3);
                rtrPrice = modBlackbox.pCurrentList.getRotorPrice(strFileKey, iDia);
            }
            /// Try to find old rotor types
            if (rtrPrice == 999999d) {
                if (strFileKey.StartsWith("SE1-")) {
                    strFileKey = "STE1" + strFileKey.Substring(3);
                    rtrPrice = modBlackbox.pCurrentList.getRotorPrice(strFileKey, iDia);
                }
                else if (strFileKey.StartsWith("SC1-")) {
                    strFileKey = "STC1" + strFileKey.Substring(3);
                    rtrPrice = modBlackbox.pCurrentList.getRotorPrice(strFileKey, iDia);
                }
                else if (strFileKey.StartsWith("ST2-")) {
                    strFileKey = "AK2" + strFileKey.Substring(3);
                    rtrPrice = modBlackbox.pCurrentList.getRotorPrice(strFileKey, iDia);
                }
            }
            return rtrPrice;
        }

        /// <summary>
        /// Calcluates and return the weight.
        /// <para>The weight is affected by rotor settings of type, diameter, wellheight,
        /// depth and style. If the rotor is not set or the diameter is outside the
        /// valid range, the value 0.0 is returned.</para>
        /// </summary>
        public double getWeight()
        {
            // Returns 0 when no rotor is set or the diameter is out of range. Otherwise the result
            // sums six parts: foil sectors, foil border edge, casing, axle add-on, axle, and rotor
            // pack. The checks and formulas use the rounded Diameter property.
            if (!bolSetRotor)
            {
                return 0d;
            }

            if (Style == RotorStyle.Winded)
            {
                // Valid diameters (300mm to 2630mm). If outside valid range, return empty.
                if ((Diameter < 300) | (Diameter > 2630))
                {
                    return 0d;
                }

            }
            else
            {
                // Valid diameters (950mm to 5030mm). If outside valid range, return empty.
                if ((Diameter < 950) | (Diameter > 5030))
                {
                    return 0d;
                }
            }

            // For each well class, dWellD is the well height, dWellL a length, and dWellLen that
            // length scaled by a class factor. wM uses calcValueM on the N and L factors: (1.464 +
            // 2 × 1.355) / 3 ≈ 1.3913, so 4 × 1.3913 ≈ 5.565.
            double dWellD = 0d, dWellL = 0d, dWellLen = 0d;
            /// First - calculate some data that will be needed later, regarding casing size and axle length
            switch (udtWell)
            {
                case RotorWellHeight.wXL:
                    dWellD = 1.5d;
                    dWellL = 3d;
                    dWellLen = (dWellL * 1.463d);
                    break;
                case RotorWellHeight.wSL:
                    dWellD = 1.65d;
                    dWellL = 3d;
                    dWellLen = (dWellL * 1.534d);
                    break;
                case RotorWellHeight.wL:
                    dWellD = 1.7d;
                    dWellL = 4d;
                    dWellLen = (dWellL * 1.355d);
                    break;
                case RotorWellHeight.wM:
                    dWellD = 1.8d;
                    dWellL = 4d;
                    dWellLen = (dWellL * calcValueM(1.464d, 1.355d));
                    break;
                case RotorWellHeight.wN:
                    dWellD = 2d;
                    dWellL = 4d;
                    dWellLen = (dWellL * 1.464d);
                    break;
                case RotorWellHeight.wH:
                    dWellD = 2.7d;
                    dWellL = 5.5d;
                    dWellLen = (dWellL * 1.449d);
                    break;
            }

            // Size data for axle and casing
            double dAxleDiameter, dAxleWidth, dAxleWeight;
            double dAxleAddWeight = 0d;
            double dCaseSide = 0d, dCaseSideDia = 0d;
            double dAxle2Diameter = 0d;
            double dAxle3Weight = 0d;
            double dRotorPackWeight;
            double dSectorEdgeLen;
            double dEdgeWidth;

            // Winded rotors take an axle width of 90, 160 or 210 by diameter band, and an axle
            // add-on weight that grows linearly with depth. In the 90 band, for example, it is 0.6
            // per 100 mm. Depths outside the four cases leave the add-on at 0.
            if (Style == RotorStyle.Winded)
            {
                if (Diameter <= 1299)
                {
                    dAxleWidth = 90d;
                    switch (iRotorDjup)
                    {
                        case  100:
                            dAxleAddWeight = 0.6d;
                            break;
                        case  150:
                            dAxleAddWeight = 0.9d;
                            break;
                        case  200:
                            dAxleAddWeight = 1.2d;
                            break;
                        case  250:
                            dAxleAddWeight = 1.5d;
                            break;
                    }
                }
                else if (Diameter <= 1899)
                {
                    dAxleWidth = 160d;
                    switch (iRotorDjup)
                    {
                        case  100:
                            dAxleAddWeight = 1.25d;
                            break;
                        case  150:
                            dAxleAddWeight = 1.875d;
                            break;
                        case  200:
                            dAxleAddWeight = 2.5d;
                            break;
                        case  250:
                            dAxleAddWeight = 3.125d;
                            break;
                    }
                }
                else
                {
                    dAxleWidth = 210d;
                    switch (iRotorDjup)
                    {
                        case  100:
                            dAxleAddWeight = 1.55d;
                            break;
                        case  150:
                            dAxleAddWeight = 2.325d;
                            break;
                        case  200:
                            dAxleAddWeight = 3.1d;
                            break;
                        case  250:
                            dAxleAddWeight = 3.875d;
                            break;
                    }
                }

                // The axle is weighed as a disc: radius in metres squared × 3.14 × 0.00125 × 2700
                // × 2. A 1000 mm winded rotor has width 90, so diameter 110 gives 0.055² × 3.14 ×
                // 0.00125 × 2700 × 2 ≈ 0.064.
                dAxleDiameter = (dAxleWidth + 20.0);
                dAxleWeight = (dAxleDiameter / 2d / 1000d * (dAxleDiameter / 2d / 1000d) * 3.14 * 0.00125d * 2700d * 2d);

                // Edge width does not grow steadily: 6 up to 1078, 12 up to 1599, 16 up to 1899,
                // back to 12 up to 1999, 16 up to 2149, then 24.
                if (Diameter <= 1078)
                {
                    dEdgeWidth = 6d;
                }
                else if (Diameter <= 1599)
                {
                    dEdgeWidth = 12d;
                }
                else if (Diameter <= 1899)
                {
                    dEdgeWidth = 16d;
                }
                else if (Diameter <= 1999)
                {
                    dEdgeWidth = 12d;
                }
                else if (Diameter <= 2149)
                {
                    dEdgeWidth = 16d;
                }
                else
                {
                    dEdgeWidth = 24d;
                }
            }
            else
            {
                // Sectorized rotors use wider axles, from 300 to 550 by diameter band, and get an
                // axle add-on weight only at 200 mm depth; other depths keep 0.
                if (Diameter <= 1699)
                {
                    dAxleWidth = 300;
                    if (udtDepth == RotorDepth.d200)
                    {
                        dAxleAddWeight = 10.5;
                    }
                }
                else if (Diameter <= 2149)
                {
                    dAxleWidth = 300;
                    if (udtDepth == RotorDepth.d200)
                    {
                        dAxleAddWeight = 10.2;
                    }
                }
                else if (Diameter <= 2699)
                {
                    dAxleWidth = 400;
                    if (udtDepth == RotorDepth.d200)
                    {
                        dAxleAddWeight = 12.1;
                    }
                }
                else if (Diameter <= 2999)
                {
                    dAxleWidth = 400;
                    if (udtDepth == RotorDepth.d200)
                    {
                        dAxleAddWeight = 19.7;
                    }
                }
                else if (Diameter <= 3499)
                {
                    dAxleWidth = 500;
                    if (udtDepth == RotorDepth.d200)
                    {
                        dAxleAddWeight = 24.5;
                    }
                }
                else
                {
                    dAxleWidth = 550;
                    if (udtDepth == RotorDepth.d200)
                    {
                        dAxleAddWeight = 28.3;
                    }
                }

                // Same disc formula as for winded rotors, but 30 is added to the width instead of
                // 20.
                dAxleDiameter = (dAxleWidth + 30.0);
                dAxleWeight = (dAxleDiameter / 2d / 1000d * (dAxleDiameter / 2d / 1000d) * 3.14 * 0.00125d * 2700d * 2d);

                if (Diameter <= 1699)
                {
                    dEdgeWidth = 20;
                }
                else if (Diameter <= 2699)
                {
                    dEdgeWidth = 30;
                }
                else
                {
                    dEdgeWidth = 40;
                }

                // dAxle2Diameter feeds dAxle2AndWeightOfRotorWeights in the casing sum.
                // dAxle3Weight is 0.25 × dAxle3Diameter, except above 3499, where the factor is
                // 0.37 (0.37 × 32 = 11.84).
                double dAxle3Diameter;
                if (Diameter <= 1699)
                {
                    dAxle2Diameter = 8d;
                    dAxle3Diameter = 16d;
                    dAxle3Weight = 0.25d * dAxle3Diameter;
                }
                else if (Diameter <= 2149)
                {
                    dAxle2Diameter = 12d;
                    dAxle3Diameter = 24d;
                    dAxle3Weight = 0.25d * dAxle3Diameter;
                }
                else if (Diameter <= 2699)
                {
                    dAxle2Diameter = 12d;
                    dAxle3Diameter = 24d;
                    dAxle3Weight = 0.25d * dAxle3Diameter;
                }
                else if (Diameter <= 2999)
                {
                    dAxle2Diameter = 16d;
                    dAxle3Diameter = 32d;
                    dAxle3Weight = 0.25d * dAxle3Diameter;
                }
                else if (Diameter <= 3499)
                {
                    dAxle2Diameter = 16d;
                    dAxle3Diameter = 32d;
                    dAxle3Weight = 0.25d * dAxle3Diameter;
                }
                else
                {
                    dAxle2Diameter = 16d;
                    dAxle3Diameter = 32d;
                    dAxle3Weight = 0.37d * dAxle3Diameter;
                }
            }

            // The rotor pack is weighed as an aluminium cylinder with diameter dCaseSideDia and
            // length dCaseSide. A winded 1500 mm rotor at 200 mm depth gives 0.015² × 3.14 × 0.21
            // × 2700 ≈ 0.40.
            if (Style == RotorStyle.Winded)
            {
                switch (udtDepth)
                {
                    case RotorDepth.d100:
                        if (Diameter <= 1299)
                        {
                            dCaseSide = 0.11d;
                            dCaseSideDia = 0.02d;
                        }
                        else
                        {
                            dCaseSide = 0.11d;
                            dCaseSideDia = 0.03d;
                        }
                        break;
                    case RotorDepth.d150:
                        if (Diameter <= 1299)
                        {
                            dCaseSide = 0.16d;
                            dCaseSideDia = 0.02d;
                        }
                        else
                        {
                            dCaseSide = 0.16d;
                            dCaseSideDia = 0.03d;
                        }
                        break;
                    case RotorDepth.d200:
                        if (Diameter <= 999)
                        {
                            dCaseSide = 0.21d;
                            dCaseSideDia = 0.02d;
                        }
                        else if (Diameter <= 1299)
                        {
                            dCaseSide = 0.21d;
                            dCaseSideDia = 0.02d;
                        }
                        else if (Diameter <= 1899)
                        {
                            dCaseSide = 0.21d;
                            dCaseSideDia = 0.03d;
                        }
                        else
                        {
                            dCaseSide = 0.21d;
                            dCaseSideDia = 0.04d;
                        }
                        break;
                    case RotorDepth.d250:
                        if (Diameter <= 1299)
                        {
                            dCaseSide = 0.26d;
                            dCaseSideDia = 0.02d;
                        }
                        else if (Diameter <= 1899)
                        {
                            dCaseSide = 0.26d;
                            dCaseSideDia = 0.03d;
                        }
                        else
                        {
                            dCaseSide = 0.26d;
                            dCaseSideDia = 0.04d;
                        }
                        break;
                }

                dRotorPackWeight = Math.Pow(dCaseSideDia / 2d, 2d) * 3.14 * dCaseSide * 2700.0;
            }
            else
            {
                // Sectorized rotors set the pack size only at 200 mm depth. At other depths
                // dCaseSide and dCaseSideDia stay 0, so the pack weight is 0.
                if (udtDepth == RotorDepth.d200)
                {
                    if (Diameter <= 1699)
                    {
                        dCaseSide = 0.21d;
                        dCaseSideDia = 0.03d;
                    }
                    else if (Diameter <= 2149)
                    {
                        dCaseSide = 0.23d;
                        dCaseSideDia = 0.04d;
                    }
                    else if (Diameter <= 2699)
                    {
                        dCaseSide = 0.23d;
                        dCaseSideDia = 0.04d;
                    }
                    else if (Diameter <= 2999)
                    {
                        dCaseSide = 0.23d;
                        dCaseSideDia = 0.05d;
                    }
                    else if (Diameter <= 3499)
                    {
                        dCaseSide = 0.23d;
                        dCaseSideDia = 0.05d;
                    }
                    else
                    {
                        dCaseSide = 0.23d;
                        dCaseSideDia = 0.05d;
                    }
                }

                dRotorPackWeight = Math.Pow(dCaseSideDia / 2d, 2d) * 3.14 * dCaseSide * 2700.0;
            }

            /// Everything needed to calculate the weight of the wheel half of rotor is prepared
            /// Get sector height
            dSectorEdgeLen = (Diameter - dAxleWidth) / (2d * dWellD);
            double dFoilBorderVol, dCaseWeight;
            double dAluDensity, dSteelDensity;
            double dHsLayerWeight, dSectorFaceArea, dDepth;
            double dRearHeightWeight = 0d, dRearShlWeight = 0d, dRearWeight = 0d;
            double dFoilDensity = 0d;
            // Both area terms use the ring between axle and rim: 3.14 × dSectorEdgeLen × the mean
            // of diameter and axle width. For a winded 1000 mm rotor with well L, (1000 − 90) /
            // 3.4 ≈ 267.6, so the face term is about 3.14 × 267.6 × 545 / 1000 ≈ 458.
            dHsLayerWeight = 3.14 * dSectorEdgeLen * (Diameter + dAxleWidth) / 2d / dWellL * dWellLen / 1000d;
            dSectorFaceArea = 3.14 * dSectorEdgeLen * (Diameter + dAxleWidth) / 2d / 1000d;
            dDepth = iRotorDjup / 1000d;
            // Foil density per type, plus extra layers built from 0.06 × depth: SE3 adds a face
            // layer, SH1 and SH3 add a layer scaled by dHsLayerWeight, and HM1 and HM3 add both. A
            // type not listed keeps density 0, but setup rejects such types.
            if (strType == "ST1")
            {
                dRearHeightWeight = 0d;
                dRearShlWeight = 0d;
                dRearWeight = 0d;
                dFoilDensity = 5.5e-05;
            }
            else if (strType == "ST2")
            {
                dRearHeightWeight = 0d;
                dRearShlWeight = 0d;
                dRearWeight = 0d;
                dFoilDensity = 0.0001;
            }
            else if (strType == "SC1")
            {
                dRearHeightWeight = 0d;
                dRearShlWeight = 0d;
                dRearWeight = 0d;
                dFoilDensity = 6.5e-05;
            }
            else if (strType == "SE1")
            {
                dRearHeightWeight = 0d;
                dRearShlWeight = 0d;
                dRearWeight = 0d;
                dFoilDensity = 5.5e-05;
            }
            else if (strType == "SE3")
            {
                dRearHeightWeight = (0.06);
                dRearShlWeight = 0d;
                dRearWeight = dSectorFaceArea * dDepth * dRearHeightWeight;
                dFoilDensity = 5.65e-05;
            }
            else if (strType == "SH1")
            {
                dRearHeightWeight = (0.06);
                dRearShlWeight = dHsLayerWeight * dDepth * dRearHeightWeight;
                dRearWeight = 0d;
                dFoilDensity = 5.85e-05;
            }
            else if (strType == "SH3")
            {
                dRearHeightWeight = (0.06);
                dRearShlWeight = dHsLayerWeight * dDepth * dRearHeightWeight;
                dRearWeight = 0d;
                dFoilDensity = 5.85e-05;
            }
            else if (strType == "HM1")
            {
                dRearHeightWeight = (0.06);
                dRearShlWeight = dHsLayerWeight * dDepth * dRearHeightWeight;
                dRearWeight = dSectorFaceArea * dDepth * dRearHeightWeight;
                dFoilDensity = 6e-05;
            }
            else if (strType == "HM3")
            {
                dRearHeightWeight = (0.06);
                dRearShlWeight = dHsLayerWeight * dDepth * dRearHeightWeight;
                dRearWeight = dSectorFaceArea * dDepth * dRearHeightWeight;
                dFoilDensity = 6e-05;
            }

            dAluDensity = (2700.0);
            dSteelDensity = (7000.0);
            // Each foil mass is an area term × depth in metres × foil density × aluminium density,
            // plus the optional extra layer. The layer and face parts together form dTempSector.
            double dLayerWeight = dHsLayerWeight * dDepth * dFoilDensity * dAluDensity + dRearShlWeight;
            double dFaceWeight = dSectorFaceArea * dDepth * dFoilDensity * dAluDensity + dRearWeight;
            double dTempSector = dLayerWeight + dFaceWeight;
            /// Aluminium foil border edge
            dFoilBorderVol = Diameter / 2.0 / 1000d * 0.00011304000000000002 * 2700.0 * dEdgeWidth;

            // A winded casing is a thin aluminium ring: circumference × 0.004 × depth × 2700. A
            // sectorized casing adds side plates, a steel axis and axle parts. Up to 3549 it adds
            // no hub ring, up to 4599 one ring, and above that three rings of different sizes.
            if (Style == RotorStyle.Winded)
            {
                dCaseWeight = (Diameter / 1000.0 * 3.14 * 0.004 * dDepth * dAluDensity);
            }
            else
            {
                double dCaseLen = dAxleWidth / 1000.0 * 3.14 * dDepth * 0.003 * dAluDensity;
                double dCaseSideWeight = Math.Pow(Diameter / 2d / 1000d, 2d) * 3.14 * 0.003 * dDepth * dAluDensity;
                double dHubsWeight = Math.Pow((Diameter / 2.0 / 1000.0) * 0.5, 2.0) * 3.14 * 0.003 * dDepth * dAluDensity * 2.0;
                double dHubs2Weight = Math.Pow((Diameter / 2.0 / 1000.0) * 0.3, 2.0) * 3.14 * 0.003 * dDepth * dAluDensity * 2.0;
                double dHubs3Weight = Math.Pow((Diameter / 2.0 / 1000.0) * 0.6, 2.0) * 3.14 * 0.003 * dDepth * dAluDensity * 2.0;
                double dRotorAxisWeight = Math.Pow(Diameter / 2.0 / 1000.0, 2.0) * 3.14 * 0.003 * dDepth * dSteelDensity;
                double dAxle2AndWeightOfRotorWeights = 0.003 * dAxle2Diameter * dDepth * (Diameter / 2.0 / 1000.0) * dSteelDensity;
                if (Diameter <= 3549)
                {
                    dCaseWeight = (dCaseLen + dCaseSideWeight + dRotorAxisWeight + dAxle3Weight + dAxle2AndWeightOfRotorWeights);
                }
                else if (Diameter <= 4599)
                {
                    dCaseWeight = (dCaseLen + dCaseSideWeight + dHubsWeight + dRotorAxisWeight + dAxle3Weight + dAxle2AndWeightOfRotorWeights);
                }
                else
                {
                    dCaseWeight = (dCaseLen + dCaseSideWeight + dHubsWeight + dHubs2Weight + dHubs3Weight + dRotorAxisWeight + dAxle3Weight + dAxle2AndWeightOfRotorWeights);
                }
            }

            return (dTempSector + dFoilBorderVol + dCaseWeight + dAxleAddWeight + dAxleWeight + dRotorPackWeight);
        }

        /// <summary>
        /// Gets the number of sectors in the rotor.
        /// <para>The calculation is based on diameter. If the calculation is not valid
        /// for current settings, 0 (zero) is returned.</para>
        /// <para>That is also the case for all settings that should return a 
        /// sectorized rotor if the rotor style property is set to Winded</para>
        /// <para>If set to Sectorized, the number of sector is either
        /// 4,6,8,16 or 24 depending on size.</para>
        /// </summary>
        public short getSectorCount()
        {
            // Diameter thresholds are upper-exclusive: 1699 gives 4, 1700 gives 6, 3549 gives 8,
            // 3550 gives 16 and 5030 gives 24. Below 400, or from 5031 up, the count is 0, and
            // winded rotors always give 0.
            if (udtStyle == RotorStyle.Sectorized)
            {
                if (dDiameter < 400)
                {
                    return 0;
                }
                if (dDiameter < 1700)
                {
                    return 4;
                }
                if (dDiameter < 2700)
                {
                    return 6;
                }
                if (dDiameter < 3550)
                {
                    return 8;
                }
                if (dDiameter < 4600)
                {
                    return 16;
                }
                if (dDiameter < 5031)
                {
                    return 24;
                }
                return 0;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets the weight of each sector of the sectorized rotors
        /// </summary>
        public int getSectorWeight()
        {
            int adensitet;
            // Picks a per-area weight factor by well class and foil. wM uses calcValueM; for f70
            // that is (38 + 2 × 45) / 3 ≈ 42.67, rounded to 43.
            if (udtWell == RotorWellHeight.wXL)
            {
                adensitet = (udtFoil == RotorFoil.f100) ? 87 : 52;
            }
            else if (udtWell == RotorWellHeight.wSL)
            {
                adensitet = (udtFoil == RotorFoil.f100) ? 83 : 49;
            }
            else if (udtWell == RotorWellHeight.wL)
            {
                adensitet = (udtFoil == RotorFoil.f100) ? 78 : 45;
            }
            else if (udtWell == RotorWellHeight.wM)
            {
                adensitet = (udtFoil == RotorFoil.f100) ? (int)Math.Round(calcValueM(65d, 78d)) : (int)Math.Round(calcValueM(38d, 45d));
            }
            else if (udtWell == RotorWellHeight.wN)
            {
                adensitet = (udtFoil == RotorFoil.f100) ? 65 : 38;
            }
            else if (udtWell == RotorWellHeight.wH)
            {
                adensitet = (udtFoil == RotorFoil.f100) ? 50 : 30;
            }
            else
            {
                adensitet = 0;
            }

            // Face area in square metres times the factor, split equally over the sectors. A wL,
            // f70, 2000 mm rotor gives 0.25 × 2² × Pi × 45 = 45 × Pi, divided over 6 sectors.
            // Winded rotors have a count of 0 and get 0.
            double sectorArea = 0.25 * Math.Pow(dDiameter / 1000d, 2) * modAP.Pi() * (double)adensitet;
            int sectorCount = getSectorCount();
            double sectorWeight = (sectorCount > 0) ? (sectorArea / sectorCount) : 0d;
            return (int)Math.Round(Math.Round(sectorWeight));
        }

        public string RotorType => strType;
        /// <summary>
        /// RPM reports the caller's value, not the working dRPM; Diameter rounds the stored double.
        /// </summary>
        public double RPM => dRPMinput;
        public int Diameter => (int)Math.Round(dDiameter);
        public double Wellheight => dRotorWellHöjd;
        public int Depth => iRotorDjup;
        public RotorDepth DepthType => udtDepth;
        public RotorStyle Style => udtStyle;
        public RotorFoil Foil => udtFoil;
        public bool Horizontal => bHoriz;
        public ePurgeAngle PurgeSectorAngle => udtPurgeAngle;
        public int DifferencePressure => iDifferencePressure;
        public string CasingType => sCasingType;
        public double HumidityAbsoluteOutdoor => sOAAbsFukt;
        public double DensityOutdoor => sOADensitet;
        public double EnthalpyOutdoor => sOAEntalpi;
        public double HumidityAbsoluteSupply => sSAAbsFukt;
        public double DensitySupply => sSADensitet;
        public double EnthalpySupply => sSAEntalpi;
        public double AirmassSupply => sSupplyLuftMassa;
        public double PressuredropSupply => sSupplyTryckfall;
        public double VelocitySupply => sSupplyFaceHastighet;
        public double HumidityAbsoluteExhaust => sEAAbsFukt;
        public double DensityExhaust => sEADensitet;
        public double EnthalpyExhaust => sEAEntalpi;
        public double HumidityAbsoluteWaste => sWAAbsFukt;
        public double DensityWaste => sWADensitet;
        public double EnthalpyWaste => sWAEntalpi;
        public double HumidityRelativeWaste => sWARelFukt;
        public double AirMassExhaust => sExhaustLuftMassa;
        public double PressuredropExhaust => sExhaustTryckfall;
        public double VelocityExhaust => sExhaustFaceHastighet;
        public double RecoveryEnthalpy => sÅtervEntalpi;
        public double RecoveryTemperature => sÅtervTemperatur;
        public double RecoveryLatent => sÅtervLatent;
        public double TemperatureOutdoor => sOAtemperatur;
        public double TemperatureExhaust => sEAtemperatur;
        public double TemperatureSupply => sSATemperatur;
        public double TemperatureWaste => sWATemperatur;
        public double EfficiencyTemperatureSupply => sSupplyTempEff;
        public double EfficiencyHumiditySupply => sSupplyFuktEff;
        public double EfficiencyEnthalpySupply => sSupplyEnthalpyEff;
        public double EfficiencyTemperatureExhaust => sExhaustTempEff;
        public double EfficiencyHumidityExhaust => sExhaustFuktEff;
        public double EfficiencyEnthalpyExhaust => sExhaustEnthalpyEff;
        public double TemperatureEffectiveness => sTempEffe;
        public double HumidityEffectiveness => sHumEffe;
        public double EnthalpyEffectiveness => sEnthalpyEffe;
        public double RecoveryHumidity => sÅtervFukt;
        public double HumidityRelativeSupply => sSARelFukt;
        /// <summary>
        /// Both return the caller's relative humidity as given, before the cap at 95.
        /// </summary>
        public double HumidityRelativeExhaust => sEArelfuktIn;
        public double HumidityRelativeOutdoor => sOArelfuktIn;
        public double FreeWater => sKondensvatten;
        public double PressuredropSupplyActual => sSupplyTryckfallVerklig;
        public double PressuredropExhaustActual => sExhaustTryckfallVerklig;
        public double OutdoorAirCorrectionFactor => sOACF;
        public double ExhaustAirTransferRatio => sEATR;
        internal double AirFlowOutdoorCorrectedOACF => sOAFlowCorrOACF;
        internal double AirFlowSupplyCorrectedOACF => sSAFlowCorrOACF;
        internal double AirFlowExhaustCorrectedOACF => sEAFlowCorrOACF;
        internal double AirFlowWasteCorrectedOACF => sWAFlowCorrOACF;
        internal double MassFlowOutdoorCorrectedOACF => sOAMassCorrOACF;
        internal double MassFlowSupplyCorrectedOACF => sSAMassCorrOACF;
        internal double MassFlowExhaustCorrectedOACF => sEAMassCorrOACF;
        internal double MassFlowWasteCorrectedOACF => sWAMassCorrOACF;

        /// <summary>
        /// Based on calculated flow and pressure drop speeds it indicates the type of warning
        /// that the situation will cause for the customer
        /// </summary>
        private int getCalculateReturnValue(double supplyVelocity, double exhaustVelocity, double supplyPressuredrop, double exhaustPressuredrop)
        {
            double dpWarning, dpError;
            if (udtStyle == RotorStyle.Winded)
            {
                /// Winded rotors have constant min velocity and pressuredrop 
                dpWarning = 250d;
                dpError = 300d;
            }
            else
            {
                /// Sectorized rotors have higher pressure drop limits
                dpWarning = 350d;
                dpError = 400d;
            }

            // Checks in priority order. Any face velocity under 0.8 gives -1 even when pressure
            // drops are also too high; otherwise above the error limit gives 2, above the warning
            // limit gives 3, and anything else gives 0. For winded rotors, 280 gives 3, exactly
            // 300 gives 3, and 310 gives 2; sectorized limits are 100 higher.
            if (supplyVelocity < 0.8d | exhaustVelocity < 0.8d)
            {
                return -1;
            }
            else if (supplyPressuredrop > dpError | exhaustPressuredrop > dpError)
            {
                return 2;
            }
            else if (supplyPressuredrop > dpWarning | exhaustPressuredrop > dpWarning)
            {
                return 3;
            }

            return 0;
        }

        /// <summary>
        /// When a wellheight is missing in a rotordata file, the values will be approximately
        /// the average of the other ones. (It wont be exact since it contains interpolation.)
        /// </summary>
        private double calcValueM(double valueN, double valueL)
        {
            // Weights the result two-thirds toward L. With N = 2.0 and L = 1.7 it gives (2.0 +
            // 3.4) / 3 = 1.8, the wM height, so a quantity that is linear in well height is
            // reproduced exactly at M.
            return (valueN + (valueL + valueL)) / 3d;
        }

        /// <summary>
        /// Lessens the effect of high face velocities having on temperature efficiency
        /// </summary>
        private double calcBlending(double velocity)
        {
            // The factor is 1.0 at or above 2.1 and falls by 0.02 per unit below it, bottoming out
            // at 0.99 for velocities at or under 1.6. A velocity of 1.8 gives 1 − 0.3 × 0.02 =
            // 0.994.
            return Math.Max(Math.Min(0.0d, velocity - 2.1d), -0.5d) * 0.02d + 1.0d;
        }

        /// <summary>
        /// Calculates performance by interpolating results of two rotor kits, from the
        /// wellheights N and L.
        /// </summary>
        private int calculateWellheightM(Rotor rotorN, Rotor rotorL)
        {
            // Expects both rotors to already hold finished results. Only results are blended with
            // calcValueM; input fields are not copied. The other instances' private fields are
            // read directly.
            sOAAbsFukt = calcValueM(rotorN.sOAAbsFukt, rotorL.sOAAbsFukt);
            sOADensitet = calcValueM(rotorN.sOADensitet, rotorL.sOADensitet);
            sOAEntalpi = calcValueM(rotorN.sOAEntalpi, rotorL.sOAEntalpi);
            sSAAbsFukt = calcValueM(rotorN.sSAAbsFukt, rotorL.sSAAbsFukt);
            sSADensitet = calcValueM(rotorN.sSADensitet, rotorL.sSADensitet);
            sSAEntalpi = calcValueM(rotorN.sSAEntalpi, rotorL.sSAEntalpi);
            sSupplyLuftMassa = calcValueM(rotorN.sSupplyLuftMassa, rotorL.sSupplyLuftMassa);
            sSupplyTryckfall = calcValueM(rotorN.sSupplyTryckfall, rotorL.sSupplyTryckfall);
            sSupplyFaceHastighet = calcValueM(rotorN.sSupplyFaceHastighet, rotorL.sSupplyFaceHastighet);
            sEAAbsFukt = calcValueM(rotorN.sEAAbsFukt, rotorL.sEAAbsFukt);
            sEADensitet = calcValueM(rotorN.sEADensitet, rotorL.sEADensitet);
            sEAEntalpi = calcValueM(rotorN.sEAEntalpi, rotorL.sEAEntalpi);
            sWAAbsFukt = calcValueM(rotorN.sWAAbsFukt, rotorL.sWAAbsFukt);
            sWADensitet = calcValueM(rotorN.sWADensitet, rotorL.sWADensitet);
            sWAEntalpi = calcValueM(rotorN.sWAEntalpi, rotorL.sWAEntalpi);
            sWARelFukt = calcValueM(rotorN.sWARelFukt, rotorL.sWARelFukt);
            sExhaustLuftMassa = calcValueM(rotorN.sExhaustLuftMassa, rotorL.sExhaustLuftMassa);
            sExhaustTryckfall = calcValueM(rotorN.sExhaustTryckfall, rotorL.sExhaustTryckfall);
            sExhaustFaceHastighet = calcValueM(rotorN.sExhaustFaceHastighet, rotorL.sExhaustFaceHastighet);
            sÅtervEntalpi = calcValueM(rotorN.sÅtervEntalpi, rotorL.sÅtervEntalpi);
            sÅtervTemperatur = calcValueM(rotorN.sÅtervTemperatur, rotorL.sÅtervTemperatur);
            sÅtervLatent = calcValueM(rotorN.sÅtervLatent, rotorL.sÅtervLatent);
            sMinRPMTemp = calcValueM(rotorN.sMinRPMTemp, rotorL.sMinRPMTemp);
            sSATemperatur = calcValueM(rotorN.sSATemperatur, rotorL.sSATemperatur);
            sWATemperatur = calcValueM(rotorN.sWATemperatur, rotorL.sWATemperatur);
            sSupplyTempEff = calcValueM(rotorN.sSupplyTempEff, rotorL.sSupplyTempEff);
            sSupplyFuktEff = calcValueM(rotorN.sSupplyFuktEff, rotorL.sSupplyFuktEff);
            sSupplyEnthalpyEff = calcValueM(rotorN.sSupplyEnthalpyEff, rotorL.sSupplyEnthalpyEff);
            sExhaustTempEff = calcValueM(rotorN.sExhaustTempEff, rotorL.sExhaustTempEff);
            sExhaustFuktEff = calcValueM(rotorN.sExhaustFuktEff, rotorL.sExhaustFuktEff);
            sExhaustEnthalpyEff = calcValueM(rotorN.sExhaustEnthalpyEff, rotorL.sExhaustEnthalpyEff);
            sTempEffe = calcValueM(rotorN.sTempEffe, rotorL.sTempEffe);
            sHumEffe = calcValueM(rotorN.sHumEffe, rotorL.sHumEffe);
            sEnthalpyEffe = calcValueM(rotorN.sEnthalpyEffe, rotorL.sEnthalpyEffe);
            sÅtervFukt = calcValueM(rotorN.sÅtervFukt, rotorL.sÅtervFukt);
            sSARelFukt = calcValueM(rotorN.sSARelFukt, rotorL.sSARelFukt);
            sKondensvatten = calcValueM(rotorN.sKondensvatten, rotorL.sKondensvatten);
            sSupplyTryckfallVerklig = calcValueM(rotorN.sSupplyTryckfallVerklig, rotorL.sSupplyTryckfallVerklig);
            sExhaustTryckfallVerklig = calcValueM(rotorN.sExhaustTryckfallVerklig, rotorL.sExhaustTryckfallVerklig);
            sOACF = calcValueM(rotorN.sOACF, rotorL.sOACF);
            sEATR = calcValueM(rotorN.sEATR, rotorL.sEATR);
            sOAFlowCorrOACF = calcValueM(rotorN.sOAFlowCorrOACF, rotorL.sOAFlowCorrOACF);
            sSAFlowCorrOACF = calcValueM(rotorN.sSAFlowCorrOACF, rotorL.sSAFlowCorrOACF);
            sEAFlowCorrOACF = calcValueM(rotorN.sEAFlowCorrOACF, rotorL.sEAFlowCorrOACF);
            sWAFlowCorrOACF = calcValueM(rotorN.sWAFlowCorrOACF, rotorL.sWAFlowCorrOACF);
            sOAMassCorrOACF = calcValueM(rotorN.sOAMassCorrOACF, rotorL.sOAMassCorrOACF);
            sSAMassCorrOACF = calcValueM(rotorN.sSAMassCorrOACF, rotorL.sSAMassCorrOACF);
            sEAMassCorrOACF = calcValueM(rotorN.sEAMassCorrOACF, rotorL.sEAMassCorrOACF);
            sWAMassCorrOACF = calcValueM(rotorN.sWAMassCorrOACF, rotorL.sWAMassCorrOACF);
            // For ST1, both temperature efficiencies are redone: N's value is scaled by the
            // blending factor before averaging and the average is scaled again, so N's share is
            // scaled twice. Factor 0.994 with N = 0.80 and L = 0.82 gives 0.7952, then (0.7952 +
            // 1.64) / 3 ≈ 0.8117, then ≈ 0.8069.
            if (strType == "ST1")
            {
                double blending = calcBlending(sSupplyFaceHastighet);
                double blendedN = rotorN.sSupplyTempEff * blending;
                double blendedM = calcValueM(blendedN, rotorL.sSupplyTempEff);
                sSupplyTempEff = blendedM * blending;

                blending = calcBlending(sExhaustFaceHastighet);
                blendedN = rotorN.sExhaustTempEff * blending;
                blendedM = calcValueM(blendedN, rotorL.sExhaustTempEff);
                sExhaustTempEff = blendedM * blending;
            }

            // The status code comes from the blended velocities and pressure drops, not from
            // either input rotor's code.
            return getCalculateReturnValue(sSupplyFaceHastighet, sExhaustFaceHastighet, sSupplyTryckfall, sExhaustTryckfall);
        }

        /// <summary>
        /// Calculates the humidity absorption.
        /// </summary>
        /// <param name="RelFukt">Relative humidity.</param>
        /// <param name="Temperatur">Temperature.</param>
        /// <param name="Material">Absorption material.</param>
        private double fVattenabsorbtion(double RelFukt, double Temperatur, short Material)
        {
            double @base;
            // Materials 1 and 2 have separate polynomial fits in relative humidity; any other
            // material code gives 0 before the temperature correction.
            switch (Material)
            {
                case 1:
                    {
                        @base = 5.18231092d * RelFukt - 0.18623799d * Math.Pow(RelFukt, 2d) + 0.00594526d * Math.Pow(RelFukt, 3d) - 0.00010458d * Math.Pow(RelFukt, 4d) + 7.1E-07d * Math.Pow(RelFukt, 5d);
                        break;
                    }

                case 2:
                    {
                        @base = 5.20682233d * RelFukt - 0.14066231d * Math.Pow(RelFukt, 2d) + 0.00209337d * Math.Pow(RelFukt, 3d) - 1.01E-05d * Math.Pow(RelFukt, 4d);
                        break;
                    }

                default:
                    {
                        @base = 0d;
                        break;
                    }
            }

            // The temperature correction is 1 at 25 and rises by 0.75% per degree below that. At 5
            // the factor is (100 + 15) / 100 = 1.15; at 35 it is 0.925.
            double retval = @base * (100d + (25d - Temperatur) * 0.75d) / 100d;
            return retval;
        }

        /// <summary>
        /// Calculates the absolute humidity of saturated air at the wet bulb temperature
        /// given by the pressure, dry bulb temperature and absolute humidity.
        /// </summary>
        /// <param name="Lufttryck">The lufttryck.</param>
        /// <param name="Temperatur">The temperatur.</param>
        /// <param name="X">absolute humidity in g/kg</param>
        private double Fxf(double Lufttryck, double Temperatur, double X)
        {
            // Lufttryck × 100 puts the pressure on the scale of the vapour pressures, 0.6222 is
            // the ratio in x = 0.6222 × p / (P − p), and × 1000 returns g/kg like X.
            double retval;
            // Pw' - saturated water vapor pressure
            double Pw1 = modPsychrometrics.fMattningstryck(Ftf(Lufttryck, Temperatur, X));
            // Absolute humidity
            retval = 0.6222d * Pw1 / (Lufttryck * 100.0d - Pw1) * 1000d;
            return retval;
        }

        /// <summary>
        /// Calculates the wet bulb temperature from the pressure, dry bulb temperature
        /// and absolute humidity.
        /// </summary>
        /// <param name="Lufttryck">The lufttryck.</param>
        /// <param name="Temperatur">The temperatur.</param>
        /// <param name="AbsFukt">The abs fukt.</param>
        private double Ftf(double Lufttryck, double Temperatur, double AbsFukt)
        {
            double retval;
            // Water vapor
            double XX = AbsFukt / 1000.0d;
            // Pw is the saturation pressure at the given temperature; Pw1 is the partial pressure
            // implied by the absolute humidity.
            double Pw = modPsychrometrics.fMattningstryck(Temperatur);
            double Pw1 = XX * (Lufttryck * 100.0d) / (0.6222d + XX);
            double XXS;

            // When the humidity exceeds saturation, the saturated ratio replaces it in the
            // starting enthalpy wi. The small tolerance keeps air at exactly saturation on the
            // first branch.
            if (Pw - Pw1 >= -0.00001d)
            {
                XXS = XX;
            }
            else
            {
                XXS = 0.6222d * Pw / (Lufttryck * 100.0d - Pw);
            }

            double wi = 1.01d * Temperatur + XXS * (1.86d * Temperatur + 2501.0d);
            double Entalpi = 0d;
            double Entalpi0 = 0d;
            double wsi;

            // The search start depends on Pw1. Below a partial pressure of 100 it begins at -22,
            // so the first point tested is -21; otherwise it begins two degrees under the integer
            // saturation temperature for Pw1.
            if (Pw1 < 100d)
            {
                wsi = -22.0d;
            }
            else
            {
                wsi = Microsoft.VisualBasic.Conversion.Int(modPsychrometrics.fMattTemperatur(Pw1)) - 2.0d;

            }

            double ws;
            double wse, wse1;
            double w1 = 0d;
            // Steps up one degree at a time until the saturated enthalpy at wsi reaches wse1. The
            // last point still under it is kept in w1 and Entalpi; if the first step already
            // reaches it, both stay 0.
            while (true)
            {
                wsi++;
                ws = modPsychrometrics.fMattningstryck(wsi);
                wse = 0.6222d * ws / (Lufttryck * 100.0d - ws);
                Entalpi0 = 1.01d * wsi + wse * (1.86d * wsi + 2501.0d);
                wse1 = wi + (wse - XX) * 4.19d * wsi;
                if (!(Entalpi0 < wse1))
                {
                    break;
                }
                w1 = wse1;
                Entalpi = Entalpi0;
            }
            // Interpolates linearly between the last two steps. The result equals wsi − 1 / (1 +
            // xii), where xii is the ratio of the gap below to the gap above.
            double xii = (w1 - Entalpi) / (Entalpi0 - wse1);
            retval = (wsi * (1.0d + xii) - 1.0d) / (1.0d + xii);
            return retval;
        }

        /// <summary>
        /// Calculates the temperature at which the given absolute humidity gives the
        /// given relative humidity.
        /// </summary>
        /// <param name="Lufttryck">The lufttryck.</param>
        /// <param name="RelFukt">The rel fukt.</param>
        /// <param name="AbsFukt">The abs fukt.</param>
        private double Ftr(double Lufttryck, double RelFukt, double AbsFukt)
        {
            double retval;
            // Water vapor
            double XX = AbsFukt / 1000.0d;
            // The partial pressure divided by the relative humidity gives the saturation pressure,
            // and its temperature is returned. At RH 50, for example, the partial pressure is
            // doubled.
            double RH = RelFukt / 100.0d;
            retval = modPsychrometrics.fMattTemperatur(XX / (0.6222d + XX) * (Lufttryck * 100.0d) / RH);
            return retval;
        }

        /// <summary>
        /// Calculates the temperature from the pressure, enthalpy and absolute humidity.
        /// </summary>
        /// <param name="pL">Air pressure.</param>
        /// <param name="hv">Enthalpy.</param>
        /// <param name="xL">Absolute humidity.</param>
        private double Fth(double pL, double hv, double xL)
        {
            double retval;
            double wsi = 0d;
            // Water vapor
            double xx = xL / 1000.0d;
            // This is a first guess with no condensation. Only when that guess lies below the dew
            // point (fog) does it step down from the dew point and interpolate.
            double T1 = (hv - 2501.0d * xx) / (modPsychrometrics.fVärmekapacitetLuft(hv - 2501.0d * xx) + 1.86d * xx);
            // WsA is the dew point of the state; it shows whether the first guess lies in fog.
            double WsA = Ftc(pL, T1, xL);
            double we0 = 1.01d * T1 + xx * (1.86d * T1 + 2501.0d);
            double entalpi0;
            // Below the dew point, the search starts at the integer part of the dew point plus one
            // and steps down one degree at a time until fEntalpi no longer exceeds hv. It then
            // interpolates between that step and the previous one; on the first step entalpi0 is
            // 0.
            if (T1 < WsA)
            {
                T1 = Microsoft.VisualBasic.Conversion.Int(WsA + 1.0d);
                while (true)
                {
                    entalpi0 = wsi;
                    wsi = modPsychrometrics.fEntalpi(pL, T1, xx);
                    if (!(wsi > hv))
                    {
                        break;
                    }
                    T1 = T1 - 1.0d;
                }
                T1 = T1 + (hv - wsi) / (entalpi0 - wsi);
            }

            retval = T1;
            return retval;
        }

        /// <summary>
        /// Calculates the dew point temperature.
        /// </summary>
        /// <param name="pL">Air pressure.</param>
        /// <param name="T">Temperature.</param>
        /// <param name="xL">Absolute humidity.</param>
        private double Ftc(double pL, double T, double xL)
        {
            double retval;
            double xx = xL / 1000.0d;
            double pw = xx / (0.6222d + xx) * (pL * 100.0d);
            // A vapour pressure under 100 returns -99 as a marker value. Fth's fog branch then
            // runs only if its first guess is below -99.
            if (pw < 100.0d)
            {
                retval = -99.0;
            }
            else
            {
                retval = modPsychrometrics.fMattTemperatur(pw);
            }

            return retval;
        }

        /// <summary>
        /// Calculates the outdoor air correction factor and the exhaust air transfer ratio
        /// caused by rotor leakage.
        /// </summary>
        /// <param name="OACF">Receives the outdoor air correction factor.</param>
        /// <param name="EATR">Receives the exhaust air transfer ratio.</param>
        private void Lekage_RWT(ref double OACF, ref double EATR)
        {
            // A local named dRPM holds dRPMinput and hides the field, so the reduction of 12 to 10
            // in setup does not apply here.
            double dDifferencePressure = iDifferencePressure;
            double dRotorDiameter = dDiameter;
            // bPurgeSector is 1 for any purge angle other than paNone.
            int bPurgeSector = Conversions.ToInteger(Interaction.IIf(udtPurgeAngle == ePurgeAngle.paNone, 0, 1));
            double dRotorDepth = iRotorDjup / 1000.0d;
            
            double dRPM = dRPMinput;
            double dCoef0 = 0.6d;
            double dCoef100 = 0.4d;
            double dCoef200 = 0.62d;
            double dCoef400 = 0.53d;
            double dCoef800 = 0.49d;
            double dRatioConst = 0.4217d;
            double dRatioLinear = -0.1367d;
            double dRatioSquare = 0.0173d;

            // Densities and face velocities
            double dSupplyDensity = Math.Round(sSADensitet, 2);
            double dExhaustDensity = Math.Round(sEADensitet, 2);
            double iDensity;
            double dSupplyVelocity = Math.Round(sSupplyFaceHastighet, 2);
            double dExhaustVelocity = Math.Round(sExhaustFaceHastighet, 2);
            /// mass flow
            double dMassFlow = dSupplyVelocity * dDiameter * dDiameter * 3.1416d / 4d / 1000000.0d * 3600d / 2d / 3600d * dSupplyDensity;
            double dPressureSupAX = Math.Round(sSupplyTryckfallVerklig, 2);
            
            // Rim speed in m/s. A 1000 mm rotor at 10 rpm gives 1 × 10 × 3.1416 / 60 ≈ 0.524.
            double dPS = dRotorDiameter / 1000d * dRPM * 3.1416d / 60d;
            // Depth divided by exhaust velocity. Both carry-over volumes multiply rim speed by
            // this, by the diameter and by 0.25; they differ only in which side's velocity and
            // density they use.
            double dSectorHeightRatioT = dRotorDepth / dExhaustVelocity;
            double dPSAxleVolume = dPS * dSectorHeightRatioT * dRotorDiameter / 1000d * 0.25d * dExhaustVelocity * dExhaustDensity;
            double dPSSectorVolume = dPS * dSectorHeightRatioT * dRotorDiameter / 1000d * 0.25d * dSupplyVelocity * dSupplyDensity;
            // The coefficient is interpolated piecewise between 0, 100, 200, 400 and 800 Pa.
            // Ranges and the formula both use |Δp|. Example: 150 Pa gives 0.4
            // + 0.5 × 0.22 = 0.51.
            if (Math.Abs(dDifferencePressure) < 100d)
            {
                iDensity = (Math.Abs(dDifferencePressure) / 100d * (dCoef100 - dCoef0) + dCoef0);
            }
            else if (Math.Abs(dDifferencePressure) < 200d)
            {
                iDensity = ((Math.Abs(dDifferencePressure) - 100d) / 100d * (dCoef200 - dCoef100) + dCoef100);
            }
            else if (Math.Abs(dDifferencePressure) < 400d)
            {
                iDensity = ((Math.Abs(dDifferencePressure) - 200d) / 200d * (dCoef400 - dCoef200) + dCoef200);
            }
            else if (Math.Abs(dDifferencePressure) < 800d)
            {
                iDensity = ((Math.Abs(dDifferencePressure) - 400d) / 400d * (dCoef800 - dCoef400) + dCoef400);
            }
            else
            {
                iDensity = dCoef800;
            }

            // Density for the pressure-driven flow follows the sign: supply density for a zero or
            // positive difference, exhaust density for a negative one.
            double dFlowPressure;
            if (dDifferencePressure >= 0.0d)
            {
                dFlowPressure = dSupplyDensity;
            }
            else
            {
                dFlowPressure = dExhaustDensity;
            }

            // Both pressure terms scale with the interpolated coefficient and the diameter. The
            // second adds twice the actual supply pressure drop to the difference and always uses
            // supply density.
            double dPressureFlow = iDensity * dDifferencePressure * dRotorDiameter / 1000d * dFlowPressure / 3600d;

            double pressureFlowOutPlusWaste = iDensity * (dDifferencePressure + 2.0d * dPressureSupAX) * dRotorDiameter / 1000d * dSupplyDensity / 3600d;
            if (bPurgeSector == 1)
            {
                /// A purge sector stops the carry-over
                dPSAxleVolume = 0.0d;
            }

            // Quadratic in the difference per 100 Pa. At 100 Pa it gives 0.4217 − 0.1367 + 0.0173
            // = 0.3023; at 0 it is 0.4217.
            double dPN1 = dDifferencePressure / 100d;
            double flowRatioTerm = dRatioConst + dRatioLinear * dPN1 + dRatioSquare * dPN1 * dPN1;
            // OACF is the total supply-side flow relative to the plain mass flow, so with all
            // leakage terms at zero it equals 1.
            OACF = (dMassFlow + dPressureFlow + pressureFlowOutPlusWaste + dPSSectorVolume - dPSAxleVolume) / dMassFlow;
            // For a zero or positive difference, EATR is a percentage, and 0.25 is added when it
            // is non-zero; a purge sector zeroes the axle volume and with it EATR. For a negative
            // difference, EATR is 1 − OACF floored at 0 and is not multiplied by 100.
            if (dDifferencePressure >= 0.0d)
            {
                EATR = (flowRatioTerm) * dPSAxleVolume / dMassFlow / OACF;
                /// convert to percentage (x.xx%)
                EATR = EATR * 100.0d;
                if (EATR != 0.0d)
                {
                    EATR = EATR + 0.25d;
                }
            }
            else
            {
                EATR = 1.0d - OACF;
                if (EATR < 0.0d)
                {
                    EATR = 0.0d;
                }
            }
        }

        /// <summary>
        /// Gets the depth type for a rotor depth in mm.
        /// </summary>
        public RotorDepth GetRotorDepth(int Depth)
        {
            // Accepts only the four depths that setup uses; any other value throws
            // ArgumentException.
            switch (Depth)
            {
                case 100:
                    return RotorDepth.d100;
                case 150:
                    return RotorDepth.d150;
                case 200:
                    return RotorDepth.d200;
                case 250:
                    return RotorDepth.d250;
                default:
                    throw new ArgumentException("Invalid rotor depth " + Depth.ToString());
            }
        }

        /// <summary>
        /// Gets the nominal RPM for a rotor type.
        /// </summary>
        public int GetNominalRPM(string RotorType)
        {
            // Sorption types give 20 and all others 12, while setup stores dRPMnom as 10 for
            // non-sorption types.
            if (RotorType == "HM1" | RotorType == "HM3" | RotorType == "SH1" | RotorType == "SH3")
            {
                return 20;
            }
            else
            {
                return 12;
            }
        }

        /// <summary>
        /// Gets the foil for a rotor type.
        /// </summary>
        public RotorFoil GetRotorFoil(string RotorType)
        {
            // Any type ending in "2" gets the f100 foil; of the types setup accepts, only ST2
            // does.
            if (RotorType.EndsWith("2"))
            {
                return RotorFoil.f100;
            }
            else
            {
                return RotorFoil.f70;
            }
        }

        internal static double GetRotorWellHeight(string WellHeightKey)
        {
            // Each returned height falls into the class whose code wellheightString gives. For
            // example, "S" gives 1.65, which setup classes as wSL, written as "SL".
            switch (WellHeightKey)
            {
                case "X":
                    return 1.5;
                case "S":
                    return 1.65;
                case "L":
                    return 1.7;
                case "M":
                    return 1.8;
                case "N":
                    return 2d;
                case "H":
                    return 2.7;
                default:
                    throw new ArgumentException("Invalid rotor well height key " + WellHeightKey);
            }
        }

        internal static int GetRotorDepth(string DepthKey)
        {
            // Depth letters H, K, L and N give 100, 150, 200 and 250 mm; any other key throws
            // ArgumentException.
            switch (DepthKey)
            {
                case "H":
                    return 100;
                case "K":
                    return 150;
                case "L":
                    return 200;
                case "N":
                    return 250;
                default:
                    throw new ArgumentException("Invalid rotor depth key " + DepthKey);
            }
        }

        internal static RotorStyle GetRotorStyle(string StyleKey)
        {
            // W and S are the same letters that getPrice puts in the price key for the style.
            switch (StyleKey)
            {
                case "W":
                    return RotorStyle.Winded;
                case "S":
                    return RotorStyle.Sectorized;
                default:
                    throw new ArgumentException("Invalid rotor style key " + StyleKey);
            }
        }

        internal static bool GetRotorHorizontal(string OrientationKey)
        {
            // Turns an orientation letter into the bHorizontal flag that setup takes; only V and H
            // are accepted.
            switch (OrientationKey)
            {
                case "V":
                    return false;
                case "H":
                    return true;
                default:
                    throw new ArgumentException("Invalid rotor orientation key " + OrientationKey);
            }
        }

        internal static ePurgeAngle GetRotorPurgeSector(string PurgeSectorKey)
        {
            // Null, empty and "0" all mean no purge sector; keys other than these and 3, 5 and 9
            // throw ArgumentException.
            switch (PurgeSectorKey)
            {
                case "3":
                    return ePurgeAngle.pa025;
                case "5":
                    return ePurgeAngle.pa050;
                case "9":
                    return ePurgeAngle.pa100;
                case null:
                case "":
                case "0":
                    return ePurgeAngle.paNone;
                default:
                    throw new ArgumentException("Invalid purge sector key " + PurgeSectorKey);
            }
        }

        /// <summary>
        /// Values run in depth order; getWeight compares udtDepth against these members.
        /// </summary>
        public enum RotorDepth
        {
            d100 = 0,
            d150 = 1,
            d200 = 2,
            d250 = 3
        }

        public enum RotorFoil
        {
            f70 = 0,
            f100 = 1
        }

        private enum RotorKind
        {
            rkNonHygro = 0,
            rkHygro = 1,
            rkSorption = 2
        }

        public enum RotorStyle
        {
            Winded = 0,
            Sectorized = 1
        }

        /// <summary>
        /// Ordered from smallest to largest well height; wN is the class setup assigns for a height
        /// of exactly 2.
        /// </summary>
        private enum RotorWellHeight
        {
            wXL = 0,
            wSL = 1,
            wL = 2,
            wM = 3,
            wN = 4,
            wH = 5
        }


        /// <summary>
        /// Overrides calculation of leakage. Either calculate, use and enter own calculation and settings (lcUserDef), or no leak at all (lcNoLeak).
        /// </summary>
        public enum eLeakageCalc
        {
            /// <summary>
            /// Value 1 is not used. setRotorData passes lcNoLeak and setRotorDataLeak passes
            /// lcUserDef.
            /// </summary>
            lcNoLeak = 0,
            lcUserDef = 2
        }

        /// <summary>
        /// Size of the purge sector.
        /// </summary>
        public enum ePurgeAngle
        {
            paNone = 0,
            pa025 = 1,
            pa050 = 2,
            pa100 = 3
        }
    }
}
