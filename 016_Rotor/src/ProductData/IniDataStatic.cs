using Rotor.Basics;
using Rotor.ProductData.Ini;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Rotor.ProductData
{
    /// <summary>
    /// Provides static methods for accessing and processing ini data.
    /// </summary>
    public static class IniDataStatic
    {
        #region Ini data access
        
        // stores cached number constant values
        private static readonly ConcurrentDictionary<string, double> NumberConstantCache = new ConcurrentDictionary<string, double>();

        // Lock object for thread-safe concurrent reads/writes
        private static object cacheLock = new object();

        /// <summary>
        /// Returns a number constant parsed from the ini data with invariant culture, so "0.5"
        /// reads as one half. The cache key is the enum name: the first call for a name reads
        /// IniDataCacheStatic, and later calls are answered from the dictionary. The lock makes
        /// concurrent first calls for one name load it once. The second ContainsKey inside the lock
        /// catches a value that another thread added while this one waited.
        /// </summary>
        public static double GetNumberConstantValue(IniNumberConstant.NumberConstantNames constantName, string iniFileName)
        {
            // Fast path (no lock, low overhead)
            if (NumberConstantCache.ContainsKey(constantName.ToString()))
                return NumberConstantCache[constantName.ToString()];

            // Slow path (lock only once)
            lock (cacheLock)
            {
                // Double check inside lock
                if (NumberConstantCache.ContainsKey(constantName.ToString()))
                    return NumberConstantCache[constantName.ToString()];

                // A missing constant (First throws when no entry has the name) and an unparsable
                // value both land in the catch. Either way the error is rethrown with the constant
                // name and the original exception as inner exception.
                try
                {
                    var newValue = Convert.ToDouble(IniDataCacheStatic
                            .Get(iniFileName)
                            .NumberConstants.First(c => c.Name == constantName.ToString()).Value
                        , System.Globalization.CultureInfo.InvariantCulture);

                    NumberConstantCache.TryAdd(constantName.ToString(), newValue);
                }
                catch(Exception ex)
                {
                    throw new Exception($"Could not load number constant named '{constantName}' from ini/ide!", ex);
                }

                // Reads the value back from the dictionary; at this point the try block has either
                // added the key or thrown.
                return NumberConstantCache[constantName.ToString()];
            }
        }
        #endregion
        // builds the output string of the product data
        public static string GetOutputString(
            IReadOnlyList<IniNumberConstant> iniConstants,
            IReadOnlyList<IniType> iniTypes,
            IReadOnlyList<IniDrive> iniDrives,
            IReadOnlyList<IniCasingDimensions> iniCasingDimensions,
            IReadOnlyList<IniRotorPrice> rotorPricesUnsegmented,
            IReadOnlyList<IniRotorPrice> rotorPricesSegmented,
            IReadOnlyList<IniRotorWeight> rotorWeightsUnsegmented,
            IReadOnlyList<IniRotorWeight> rotorWeightsSegmented,
            int FindType, string Cpro, string RS, string Form, string MO, string CasingHeight,
            int FindDrive, double RD, int FindCD,
            string first, string dimensionAndWeight, double price )
        {
            // Produces the "/IDT=" segment; forJson keeps its default of false, so the
            // slash-prefixed form is used.
            string rotorTypeCode = GetRotorTypeCode(iniTypes, FindType, Cpro, RS, Form, MO, CasingHeight, CasingHeight);

            // Only the drive text is used here and the parsed power is discarded. A negative
            // FindDrive yields just the " /DRV= " prefix.
            var (Antrieb_Txt, Antrieb_LZ) = GetAntriebCode(iniDrives, FindDrive);

            // The format adds only a space after RD and " /PX=" before the price. The other pieces
            // are concatenated directly, so each one must bring its own separator; the drive text,
            // for example, starts with " /DRV= ".
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}/RD={1} {2}{3}{4} /PX={5}",
                 first,
                 // Rotor diameter
                 Convert.ToString(RD),
                 // Ipnut type / IDT
                 rotorTypeCode,
                 // rotor weights
                 dimensionAndWeight,
                 // drive 
                 Antrieb_Txt,
                 // Price
                 GetFormatedPX(price, FindCD)
                )
            ;

        }

        /// <summary>
        /// Formats the price with "0.00" only when a casing-dimension entry was found (FindCD &gt;=
        /// 0). For the -1 that ReadIniCasingDimensions returns on no match, the price is shown as
        /// "-".
        /// </summary>
        public static string GetFormatedPX(double price, int FindCD)
        {
            //harmonised y price cutting with VB
            return FindCD >= 0 ? 
                RotorUtils.RoundDoubleFormat(price, "0.00"): 
                "-";
        }

        #region read ini

        /// <summary>
        /// Builds the drive segment and also returns the drive power as a number; forJson drops the
        /// " /DRV= " prefix. For a non-negative index the entry is written as
        /// name|voltageV|powerW|phases, so name M, voltage 230, power 90 and phases 1 give " /DRV=
        /// M|230V|90W|1". A negative index returns the bare prefix (or an empty string for JSON)
        /// and power 0. An index at or past the end of the list throws.
        /// </summary>
        public static (string Antrieb_Txt, double Antrieb_LZ) GetAntriebCode(IReadOnlyList<IniDrive> iniDrives, int FindDrive, bool forJson = false)
        {
            string Antrieb_Txt = forJson ? string.Empty : " /DRV= ";
            double Antrieb_LZ = 0;

            if (FindDrive >= 0)
            {

                Antrieb_Txt = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}|{2}V|{3}W|{4}",
                    Antrieb_Txt,
                    iniDrives[FindDrive].Name,
                    iniDrives[FindDrive].Voltage, 
                    iniDrives[FindDrive].Power,
                    iniDrives[FindDrive].AlternatingCurrentPhases);

                // Power is stored as text in the entry and is parsed with invariant culture;
                // non-numeric text throws here.
                Antrieb_LZ = Convert.ToDouble(iniDrives[FindDrive].Power, System.Globalization.CultureInfo.InvariantCulture);
            }

            return (Antrieb_Txt, Antrieb_LZ);
        }

        /// <summary>
        /// Composes the type code from Cpro, a space and the selected type's detail name. It then
        /// appends casing "height/width", RS, Form and MO, each passed through
        /// RotorUtils.AppendHyphenate in that fixed order. An index out of range, including -1,
        /// gives "??" as the type name instead of throwing. Only the JSON variant omits the "/IDT="
        /// prefix.
        /// </summary>
        public static string GetRotorTypeCode(IReadOnlyList<IniType> iniTypes, int findType, 
            string Cpro, string RS, string Form, string MO, string CasingHeight, string CasingWidth, bool forJson=false)
        {
            string roterType = (findType >= 0 && findType < iniTypes.Count) ? iniTypes[findType].DetailName : "??";

            string rotorTypeCode;
            if (forJson)
            {
                rotorTypeCode = string.Format(System.Globalization.CultureInfo.InvariantCulture, 
                    "{0} {1}", Cpro, roterType);
            }
            else
            {
                rotorTypeCode = string.Format("/IDT={0} {1}", Cpro, roterType);
            }

            rotorTypeCode += RotorUtils.AppendHyphenate(CasingHeight + "/" + CasingWidth);
            rotorTypeCode += RotorUtils.AppendHyphenate(RS);
            rotorTypeCode += RotorUtils.AppendHyphenate(Form);
            rotorTypeCode += RotorUtils.AppendHyphenate(MO);

            return rotorTypeCode;
        }

        #endregion

        /// <summary>
        /// True when the form name begins with "S"; a null form gives false through the ?. and ??
        /// operators.
        /// </summary>
        public static bool IsSegmentedRotor(string form)
        {
            return form?.StartsWith("S") ?? false;
        }

        /// <summary>
        /// Outside expert mode, a size that is a multiple of 50 is printed plainly; every other
        /// size, and every size in expert mode, gets a trailing "*". For example, 500 gives "500",
        /// 520 gives "520*", and 500 in expert mode gives "500*".
        /// </summary>
        public static string GetRotorSize(bool expertMode, int value)
        {
            if (!expertMode && value % 50 == 0)
            {
                return (value).ToString();
            }
            return (value) + "*";
        }


        /// <summary>
        /// Picks the purge entry whose angle text occurs in PU or, when PU is null, an entry
        /// without an angle. The loop has no break, so the last match wins, and matching is by
        /// substring. With angles 4 then 45 and PU "45", both entries match and the index of 45 is
        /// returned. With no match, index 0 is used. PO is the chosen entry's angle as text. The
        /// list must not be empty.
        /// </summary>
        public static (int findPo, string PO) ReadIniPurge(IReadOnlyList<IniPurge> iniPurges, string PU)
        {

            int FindPo = 0;

            for (int i = 0; i < iniPurges.Count; i++)
            {
                IniPurge iniPurge = iniPurges[i];

                // filter incomplete set
                if ((PU != null && (iniPurge.Angle.HasValue && PU.Contains(Convert.ToString(iniPurge.Angle))))
                    || (PU == null) && !(iniPurge.Angle.HasValue))
                {
                    FindPo = i;
                }
            }

            string PO = Convert.ToString(iniPurges[FindPo].Angle);

            return (FindPo, PO);
        }

        public static (int FindPo, string PO, double PoPx) InitializePurge( IReadOnlyList<IniPurge> iniPurges, string PU)
        {
            // Resolves the purge entry through ReadIniPurge and adds its price factor, parsed with
            // invariant culture. When nothing matched, the factor of fallback entry 0 is used.
            var (FindPo, PO) = ReadIniPurge(iniPurges, PU);

            double PoPx = Convert.ToDouble(iniPurges[FindPo].PriceFactor, System.Globalization.CultureInfo.InvariantCulture);

            return (FindPo, PO, PoPx);
        }

        /// <summary>
        /// A Form of "0" selects entry 0 directly and keeps "0" as the returned form. Any other
        /// value goes through ReadIniForms and is replaced by the found entry's name. The casing
        /// price, rotor price and casing weight correction factors of that entry are then parsed
        /// with invariant culture. Form must not be null, since Equals is called on it.
        /// </summary>
        public static (int FindForm, string Form, double foPx, double frPx, double foGh) InitializeIniForms(IReadOnlyList<IniForm> iniForms, string Form, double RD)
        {
            int FindForm = 0;

            if (Form.Equals("0"))
            {
                FindForm = 0;
            }
            else
            {
                (FindForm, Form) = ReadIniForms(iniForms, Form, RD);

            }
            IniForm iniform = iniForms[FindForm];

            double foPx = Convert.ToDouble(iniform.CorrectionFactorPriceCasing, System.Globalization.CultureInfo.InvariantCulture);

            double frPx = Convert.ToDouble(iniform.CorrectionFactorPriceRotor, System.Globalization.CultureInfo.InvariantCulture);

            double foGh = Convert.ToDouble(iniform.CorrectionFactorWeightCasing, System.Globalization.CultureInfo.InvariantCulture);

            return (FindForm, Form, foPx, frPx, foGh);
        }


        /// <summary>
        /// IniFormulate
        /// Read "FO" connection from the ini file
        /// </summary>
        /// <param name="iniForms">ini file object</param>
        /// <param name="Form">wanted flow through rotor</param>
        /// <param name="RD">diameter of the rotor</param>
        /// <returns>found flow through in database</returns>
        public static (int FindForm, string Form) ReadIniForms(IReadOnlyList<IniForm> iniForms, string Form, double RD)
        {
            int FindForm = 0;

            // The search stops at the first matching entry. An entry matches when its name occurs
            // in Form, or, when Form contains "*", when its maximum diameter exceeds 98% of RD.
            // With RD 1000 the limit is 980, so the first entry with a maximum above 980 is taken.
            // An earlier entry that fits by diameter beats a later one that matches by name.
            // Entries with a null name can still match by diameter. With no match, index 0 is
            // kept.
            for (int i = 0; i < iniForms.Count; i++)
            {
                IniForm iniform = iniForms[i];

                if (iniform.Name != null && Form.Contains(Convert.ToString(iniform.Name)))
                {
                    FindForm = i;
                    break;
                }
                else if(Form.Contains("*") && Convert.ToDouble(iniform.MaxDiameter, System.Globalization.CultureInfo.InvariantCulture) > RD * 0.98)
                {
                    FindForm = i;
                    break;
                }
            }

            // read the found ini entry
            Form = Convert.ToString(iniForms[FindForm].Name);

            return (FindForm, Form);
        }


        /// <summary>
        /// InitializeIniInst
        /// </summary>
        /// <param name="iniInsts">Ini file casing material options</param>
        /// <param name="PO">Selected ini file parameter of casing material</param>
        /// <returns>(found entry, the name of the found material, price factor of the found material)</returns>
        public static (int FindPo, string PO, double PoPx) InitializeIniInst(IReadOnlyList<IniInst> iniInsts, string PO)
        {
            var (FindPo, PO_name) = ReadIniInsts(iniInsts, PO);

            // The casing price factor is already a double and is used without parsing.
            double PoPx = iniInsts[FindPo].PriceFactorCasing;

            return (FindPo, PO_name, PoPx);
        }

        /// <summary>
        /// Keeps the last entry whose name occurs in PO and falls back to entry 0. It returns that
        /// entry's own name in place of the input. PO must not be null.
        /// </summary>
        public static (int FindPo, string PO) ReadIniInsts(IReadOnlyList<IniInst> iniInsts, string PO)
        {
            int FindPo = 0;
            for (int i = 0; i < iniInsts.Count; i++)
            {
                IniInst iniInst = iniInsts[i];
                if (PO.Contains(iniInst.Name))
                {
                    //mit den Bezeichnungen in der Ini kann über die Reihenfolge in der Ini die Zuordung zu den An le gemacht werden.
                    FindPo = i;
                }
            }
            //Bezeichnungen aus der Ini steht an FindInst Position
            PO = iniInsts[FindPo].Name;

            return (FindPo, PO);
        }

        /// <summary>
        /// A MO of "0" skips the search, selects drive 0 and returns "0" unchanged. Otherwise
        /// ReadIniDrive supplies both the index and the drive's name.
        /// </summary>
        public static (int FindDrive, string MO) InitializeIniDrive(IReadOnlyList<IniType> iniTypes, IReadOnlyList<IniDrive> iniDrives,
           int FindType, string MO, double RD)
        {
            int FindDrive = 0;
            if (MO.Equals("0"))
            {
                FindDrive = 0;
            }
            else
            {
                (FindDrive, MO) = ReadIniDrive(iniTypes, iniDrives, FindType, MO, RD);
            }

            return (FindDrive, MO);
        }

        /// <summary>
        /// A drive qualifies when its name contains MO and RD lies within its diameter range. The
        /// Sorbotherm limits are used for that range when the type at FindType has IsSorbotherm
        /// set. FindType must be a valid index into iniTypes.
        /// </summary>
        public static (int FindDrive, string MO) ReadIniDrive(IReadOnlyList<IniType> iniTypes, IReadOnlyList<IniDrive> iniDrives, 
            int FindType, string MO, double RD)
        {
            IniType iniType = iniTypes[FindType];
            string TY = iniType.Name;
            int last_match_len = 0;
            int FindDrive = 0;

            for (int i = 0; i < iniDrives.Count; i++)
            {
                IniDrive iniDrive = iniDrives[i];

                if (iniDrive.Name != null && iniDrive.Name.Contains(MO))
                {
                    if (iniType.IsSorbotherm ?
                        Convert.ToDouble(iniDrive.MinRotorDiameterSorbotherm, System.Globalization.CultureInfo.InvariantCulture) <= RD && Convert.ToDouble(iniDrive.MaxRotorDiameterSorbotherm, System.Globalization.CultureInfo.InvariantCulture) >= RD
                    : //else
                        Convert.ToDouble(iniDrive.MinRotorDiameter, System.Globalization.CultureInfo.InvariantCulture) <= RD && Convert.ToDouble(iniDrive.MaxRotorDiameter, System.Globalization.CultureInfo.InvariantCulture) >= RD)
                    {
                        // A special-treatment drive counts only when its SpecialTreatmentForType
                        // is a prefix of the type name. A longer or equally long prefix replaces
                        // an earlier one, so ties go to the later entry; last_match_len ranks only
                        // special drives against each other.
                        if (iniDrive.IsSpecialTreatment && TY.StartsWith(iniDrive.SpecialTreatmentForType))
                        {
                            int n = iniDrive.SpecialTreatmentForType.Length;

                            if (n >= last_match_len)
                            {
                                FindDrive = i;
                                last_match_len = n;
                            }
                        }
                        else
                        {
                            // A qualifying ordinary drive overwrites FindDrive unconditionally,
                            // even after a special-treatment match.
                            if (!iniDrive.IsSpecialTreatment)
                            {
                                FindDrive = i;
                            }
                        }
                    }
                }
                // This test runs for every drive, whether or not its name matched. With a "*" in
                // MO, each drive whose maximum diameter (the Sorbotherm limit if flagged) exceeds
                // 98% of RD overwrites the choice, so the last such drive wins; for RD 1000 the
                // limit is 980.
                if (MO.Contains("*"))
                {
                    if (Convert.ToDouble(iniType.IsSorbotherm ? iniDrive.MaxRotorDiameterSorbotherm : iniDrive.MaxRotorDiameter, System.Globalization.CultureInfo.InvariantCulture) > RD * 0.98)
                    {
                        FindDrive = i;
                    }
                }
            }

            // MO is replaced by the chosen drive's full name; with no match, that is drive 0.
            MO = iniDrives[FindDrive].Name;

            return (FindDrive, MO);
        }

        /// <summary>
        /// Finds the first type whose DetailName equals TY exactly (ordinal, case-sensitive); a
        /// null or unknown TY falls back to type 0. The returned TY is the DetailName, not Name.
        /// </summary>
        public static (int findType, string TY) ReadIniType(IReadOnlyList<IniType> iniTypes, string TY)
        {
            int FindType = 0;

            for (int i = 0; i < iniTypes.Count; i++)
            {
                IniType iniType = iniTypes[i];
                if (TY != null && TY.Equals(iniType.DetailName))
                {
                    FindType = i;
                    break;
                }
            }
            TY = iniTypes[FindType].DetailName;

            return (FindType, TY);
        }

        /// <summary>
        /// Finds the casing-dimension entry for the sealing type, form and rotor diameter, and
        /// returns -1 when none applies. rD starts as the number that RotorUtils.GetValueVBNETStyle
        /// reads from RS, or 0 if it finds none.
        /// </summary>
        public static (int FindCD, string RS, double rD) ReadIniCasingDimensions(IReadOnlyList<IniCasingDimensions> iniCasingDimensions,
            bool expertMode, string CasingWidth, string CasingHeight, string RS, string SealingType, string Form)
        {

            int casingWidth, casingHeight, FindCD = -1;
            bool novalue = false;

            int rD = 0;

            // parse the RS out of the parameter string for other calculations
            var possibleValue = RotorUtils.GetValueVBNETStyle(null, RS);

            if (possibleValue.HasValue)
            {
                rD = (int)possibleValue.Value;
            }

            // calculate the casing size from width and height input
            if (expertMode)
            {
                // In expert mode with integer width and height, candidates must hold both values
                // in their including-rotor range and share the sealing type. A candidate listing
                // Form beats one listing "*", each taken first in list order. From the winner,
                // width 800, height 700 and MinCasing 100 give rD 600 and RS "600*". If parsing
                // fails or nothing fits, rD and RS stay as read from RS.
                if (int.TryParse(CasingWidth, out casingWidth)
                    && int.TryParse(CasingHeight, out casingHeight))
                {
                    var newList = iniCasingDimensions
                            .Where(c => 
                                c.MinCasingIncludingRotorDiameter <= casingWidth && c.MaxCasingIncludingRotorDiameter >= casingWidth
                                && c.MinCasingIncludingRotorDiameter <= casingHeight && c.MaxCasingIncludingRotorDiameter >= casingHeight
                                && SealingType == c.SealingType).ToList();

                    var iniCasingDimensionSpecialForm = newList.FirstOrDefault(
                        c => c.ValidForms.Contains(Form));

                    var iniCasingDimensionGeneral = newList.FirstOrDefault(
                        c => c.ValidForms.Contains("*"));

                    var foundDimension = iniCasingDimensionSpecialForm ?? iniCasingDimensionGeneral;

                    if (foundDimension != null)
                    {
                        // calculate the new rotor diameter from it
                        rD = Math.Min(casingWidth, casingHeight) - foundDimension.MinCasing;

                        // update the new RS
                        RS = GetRotorSize(expertMode, rD);
                    }
                }
            }

            // find settings of method from the ini file
            for (int i = 0; i < iniCasingDimensions.Count; i++)
            {
                IniCasingDimensions icd = iniCasingDimensions[i];
                // Among entries with the sealing type whose rotor range contains rD, one listing
                // "*" or the exact Form is recorded, and later ones overwrite it. Once an entry
                // listing Form itself is recorded, novalue turns true and every later entry is
                // skipped. So for fitting entries A ("*"), B (Form) and C ("*"), the result is B.
                if(
                    icd.SealingType == SealingType
                    &&
                    icd.MinRotorDiameter <= rD && icd.MaxRotorDiameter >= rD && !(novalue == true))
                {
                    bool F1 = icd.ValidForms.Contains("*");
                    bool F2 = icd.ValidForms.Contains(Form);

                    if (F1 || F2)
                    {
                        FindCD = i;
                    }
                    novalue = F2;
                }
            }

            return (FindCD, RS, rD);
        }

        /// <summary>
        /// Turns a speed-style RS into a starred speed value and returns Valid 1. A plain size
        /// returns Valid 0, rD 0 and RS unchanged. The tests run in the order "P*", "W*", leading
        /// "*". Each mode sets rD and then RS to round(sqrt(V2 / rD) * 28) followed by "*". For
        /// "W*4" and V2 100, rD is 4 and the formula gives 140.
        /// </summary>
        public static (int Valid, string RS, double rD) InitRS(double V2, string RS, double Bvel, double Bdpv)
        {
            int Valid = 0;
            double rD = 0;


            if (RS.Contains("P*"))
            {
                rD = Bvel;
                double lZv = Bdpv;
                // "P*" scales the number in RS by Bvel / Bdpv. The cast to double throws if
                // GetValueVBNETStyle finds no number in RS.
                rD = (double)RotorUtils.GetValueVBNETStyle(null, RS) / lZv * rD; //v [m/s]
                RS = RotorUtils.RoundDoubleToString(Math.Pow(V2 / rD, 0.5) * 28) + "*"; //drehzahl in [1/min]
                Valid = 1;
            }
            else if (RS.Contains("W*"))
            {
                // The "W*" marker is removed before the rest of RS is parsed as a number.
                rD = Convert.ToDouble(RS.Replace("W*", "").Trim(), System.Globalization.CultureInfo.InvariantCulture);//rad/s optimale Laufrad DT
                RS = RotorUtils.RoundDoubleToString(Math.Pow(V2 / rD, 0.5) * 28) + "*"; //drehzahl in [1/min]
                Valid = 1;
            }
            else if (RS.StartsWith("*"))
            {
                // A leading "*" uses Bvel directly as rD.
                rD = Bvel;
                RS = RotorUtils.RoundDoubleToString(Math.Pow(V2 / rD, 0.5) * 28) + "*";
                Valid = 1;
            }
            return (Valid, RS, rD);

        }


        public static (int InSiMain, int FindCD, string RS, double rD, string CasingWidth, string CasingHeight, string Casingdepth, double FoFF) InitializeIniSizes(
            IReadOnlyList<IniSize> iniSizes, IReadOnlyList<IniCasingDimensions> iniCasingDimensions, double V2,
            double Bvel, double Bdpv, bool expertMode, string CasingWidth, string CasingHeight, 
            string RS, string SealingType, string Form)
        {
            // Runs ReadIniSizes and adds the chosen size's free-area factor, parsed with invariant
            // culture. ReadIniSizes falls back to the last size, so the index is valid whenever
            // the list is not empty.
            var (inSiMain, findCD, rS, rD, casingWidth, casingHeight, casingdepth)
                = ReadIniSizes(iniSizes, iniCasingDimensions, V2, Bvel, Bdpv, expertMode, CasingWidth, CasingHeight, RS, SealingType, Form);

            // put HeatTransportArea in form/shape
            double FoFF = Convert.ToDouble(iniSizes[inSiMain].FreeAreaFactor, System.Globalization.CultureInfo.InvariantCulture);

            return (inSiMain, findCD, rS, rD, casingWidth, casingHeight, casingdepth, FoFF);
        }


        public static (int InSiMain, int FindCD, string RS, double rD, string CasingWidth, string CasingHeight, string Casingdepth) ReadIniSizes(
            IReadOnlyList<IniSize> iniSizes, IReadOnlyList<IniCasingDimensions> iniCasingDimensions, double V2, double Bvel, double Bdpv, 
            bool expertMode, string CasingWidth, string CasingHeight, string RS, string SealingType, string Form)
        {
            //FindAllParameters
            int InSiMain = -1;
            int FindCD = -1;

            // RS can be modified either by iniinit or by ini/ide read
            string RS1 = RS;

            // Order matters. InitRS may turn a speed-style RS into a starred value and sets Valid.
            // ReadIniCasingDimensions then sees that RS, may rewrite it again, and supplies
            // casingRD and FindCD. Only after both steps are the sizes scanned.
            var (Valid, rs2, rD) = InitRS(V2, RS1, Bvel, Bdpv);

            RS = rs2;

            // calculate casing size from width and height input
            double casingRD;
            (FindCD, rs2, casingRD) = ReadIniCasingDimensions(iniCasingDimensions, 
                expertMode, CasingWidth, CasingHeight, RS, SealingType, Form);

            RS = rs2;

            // FindRS

            for (int i1 = 0; i1 < iniSizes.Count; i1++)
            {
                IniSize iniSize = iniSizes[i1];
                // string comparison
                if (string.Compare(RS, iniSize.RotorDiameter) == 0 ||
                    // number comparision
                    (casingRD != 0 && Convert.ToInt32(iniSize.RotorDiameter) == casingRD))
                {
                    InSiMain = i1;
                    rD = Convert.ToDouble(iniSize.RotorDiameter, System.Globalization.CultureInfo.InvariantCulture);
                    break;
                }
                double rSDouble = 0;
                if (RotorUtils.GetValueVBNETStyle(null, RS) is double foundDouble)
                {
                    rSDouble = foundDouble;
                }

                // In expert mode or for a starred RS, the first size whose diameter exceeds 98% of
                // RS's number is taken. For 500 the limit is 490, so between sizes 450 and 500 the
                // 500 entry wins. With Valid 0, rD keeps the requested number and RS is cut to end
                // at its first "*".
                if (expertMode || RS.Contains("*"))
                {
                    // Calculation via peripheral speed
                    if (rSDouble * 0.98 < Convert.ToDouble(iniSize.RotorDiameter, System.Globalization.CultureInfo.InvariantCulture))
                    {
                        if (Valid == 0)
                        {
                            rD = rSDouble;
                            RS = RS.Substring(0, RS.IndexOf("*") + 1);
                            InSiMain = i1;
                        }
                        InSiMain = i1;
                        break;
                    }
                }
            } // FindRS

            // Rotor nicht gefunden -> Max Rotor

            if (InSiMain == -1)
            {
                // When no size fits, the last list entry is used and Valid is forced, so that
                // entry's name and diameter are applied below.
                InSiMain = iniSizes.Count - 1;
                Valid = 1;
            }

            // Whenever InitRS produced a speed value or no size matched, RS and rD are replaced by
            // the chosen size's name and diameter.
            if (Valid != 0)
            {
                RS = iniSizes[InSiMain].Name;
                rD = Convert.ToDouble(iniSizes[InSiMain].RotorDiameter, System.Globalization.CultureInfo.InvariantCulture);
            }
            // Casing size


            // Ini defined casing size
            string CasingWidth1 = CasingWidth;
            string CasingHeight1 = CasingHeight;
            string casingdepth = null;

            // With a casing-dimension entry, a width or height given as "*" is filled with
            // casingRD plus MinCasing, the same value for both; casingRD 600 and MinCasing 100
            // give "700". Explicit values are kept as passed. Depth always comes from the entry
            // and stays null when FindCD is -1.
            if (FindCD >= 0)
            {
                string cH = string.Format("{0}", casingRD + iniCasingDimensions[FindCD].MinCasing);
                string cW = string.Format("{0}", casingRD + iniCasingDimensions[FindCD].MinCasing);
                string cD = string.Format("{0}", iniCasingDimensions[FindCD].CasingDepth);

                if (CasingWidth == "*")
                {
                    CasingWidth1 = cW;
                }

                if (CasingHeight == "*")
                {
                    CasingHeight1 = cH;
                }
                casingdepth = cD;
            }

            return (InSiMain, FindCD, RS, rD, CasingWidth1, CasingHeight1, casingdepth);
        }
    }

}
