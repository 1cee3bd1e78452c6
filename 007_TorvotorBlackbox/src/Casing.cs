/*
 * Holds the size, options and type code of a rotor casing, and derives from them a list price, an
 * estimated weight and the smallest casing that fits a given rotor. getPrice builds an item key
 * from the type, depth, rotor style and installation flag, then looks it up in the shared price
 * list held by modBlackbox.pCurrentList, which it reopens only when another file name is asked
 * for. getWeight adds a size-based shell weight to weights for the tray, closed side panels and
 * connection plates, each driven by the property flags. The sizing method fills three ref values
 * from fixed diameter bands and drive rules. Two GetCasingType overloads convert between the
 * string codes used by callers and the internal enum.
 */
using System;
using Microsoft.VisualBasic;
namespace Torvotor.Blackbox
{
    public class Casing
    {
        /// <summary>
        /// Selects the coefficient set in getWeight: i0 uses the a coefficients and i50 the b
        /// coefficients.
        /// </summary>
        public enum Insulation
        {
            i0 = 0,
            i50 = 50
        }

        /// <summary>
        /// Chooses the plate weight factor in getWeight: dc0 multiplies plate area by 8, dc50 by
        /// 18, and dcNone adds no plate weight.
        /// </summary>
        public enum eDuctconnections
        {
            dcNone,
            dc0,
            dc50
        }
        /// <summary>
        /// Internal codes for the casing types; GetCasingType maps each one to and from its string
        /// code ("C", "CD", "CS", "SD", "D", "DS").
        /// </summary>
        internal enum CasingTypes
        {
            casingNone,
            casingC,
            casingCD,
            casingCS,
            casingSD,
            casingD,
            casingDS
        }
        int iLength = 0;
        int iHeight = 0;
        int iDepth = 0;
        /// <summary>
        /// While the type stays casingNone, getPrice and getWeight both return 0 at once.
        /// </summary>
        CasingTypes udtCasingtype = CasingTypes.casingNone;
        Insulation udtInsulated = Insulation.i0;
        /// <summary>
        /// Because the default is dc0 and not dcNone, connection plate weight is counted unless a
        /// caller sets dcNone.
        /// </summary>
        eDuctconnections udtConnPlates = eDuctconnections.dc0;
        int sngOpenLength = 0; // length of section with open framework
        bool bCondensateTray = false;
        bool bClosedSidePanels = false;
        bool bHoriz = false;
        /// <summary>
        /// getPrice writes "S" into the key only for Sectorized; this default and every other style
        /// give "W".
        /// </summary>
        Rotor.RotorStyle rStyle = Rotor.RotorStyle.Winded;
        int iDiameter = 0;

        #region Interface properties
        public int Length
        {
            get { return iLength; }
            set { iLength = value; }
        }

        public int Height
        {
            get { return iHeight; }
            set { iHeight = value; }
        }

        public int Depth
        {
            get { return iDepth; }
            set { iDepth = value; }
        }

        /// <summary>
        /// The setter accepts only the exact codes GetCasingType(string) knows, including "NC",
        /// "NONE", "" or null for no casing, and throws ArgumentException for anything else; the
        /// getter returns "" for no casing.
        /// </summary>
        public string CasingType
        {
            get { return GetCasingType(udtCasingtype); }
            set { udtCasingtype = GetCasingType(value); }
        }

        public Insulation Insulated
        {
            get { return udtInsulated; }
            set { udtInsulated = value; }
        }

        public eDuctconnections ConnectionPlates
        {
            get { return udtConnPlates; }
            set { udtConnPlates = value; }
        }

        public int OpenLength
        {
            get { return sngOpenLength; }
            set { sngOpenLength = value; }
        }

        public bool CondensateTray
        {
            get { return bCondensateTray; }
            set { bCondensateTray = value; }
        }

        public bool ClosedSidePanels
        {
            get { return bClosedSidePanels; }
            set { bClosedSidePanels = value; }
        }

        public bool HorizontalInstallation
        {
            get { return bHoriz; }
            set { bHoriz = value; }
        }

        public Rotor.RotorStyle Style
        {
            get { return rStyle; }
            set { rStyle = value; }
        }

        public int Diameter
        {
            get { return iDiameter; }
            set { iDiameter = value; }
        }
        #endregion //Interface properties

        /// <summary>
        /// Returns 0 for no casing, 999999 when the price file cannot be opened, and otherwise
        /// whatever the price list returns for the item key, length, height and diameter.
        /// </summary>
        public Double getPrice(string FileName)
        {
            // Returns before the price list is touched, so a casing without a type never opens a
            // file.
            if (udtCasingtype == CasingTypes.casingNone)
                return 0;

            string sCasingItem;
            string sInsulated = "";

            switch (udtCasingtype)
            {
                case CasingTypes.casingC:
                    sCasingItem = "C";
                    break;
                case CasingTypes.casingCD:
                    sCasingItem = "CD";
                    break;
                case CasingTypes.casingCS:
                    sCasingItem = "CS";
                    // Only a CS casing whose Depth property is exactly 340 gets "4" in the second
                    // key field; every other case leaves that field empty.
                    if (this.Depth == 340)
                        sInsulated = "4";
                    break;
                case CasingTypes.casingSD:
                    sCasingItem = "SD";
                    break;
                case CasingTypes.casingD:
                    sCasingItem = "D";
                    break;
                case CasingTypes.casingDS:
                    sCasingItem = "DS";
                    break;
                default:
                    sCasingItem = "?";
                    break;
            }
            // Key fields are type, depth marker, style and horizontal flag, joined by "-". For
            // example, CS at depth 340, Sectorized and horizontal gives "CS-4-S-H", while C,
            // Winded and not horizontal gives "C--W-".
            sCasingItem = sCasingItem + "-" + sInsulated + "-" + (rStyle == Rotor.RotorStyle.Sectorized ? "S" : "W") + "-" + (bHoriz ? "H" : "");

            // The price list is shared state: it is reopened only when the file name differs from
            // the one already loaded, and if opening fails the sentinel 999999 is returned before
            // any lookup.
            if (modBlackbox.pCurrentList.FileName != FileName)
                if (!modBlackbox.pCurrentList.openFile(FileName, true))
                    return 999999;

            // Depth is not passed to the lookup; it affects the price only through the "4" marker
            // in the key.
            double price = modBlackbox.pCurrentList.getCasingPrice(sCasingItem, this.iLength, this.iHeight, this.iDiameter);

            // A result of 999999 is treated as "no entry". For SD only, the lookup is retried
            // under a CSD key.
            if (price == 999999)
                if (sCasingItem.StartsWith("SD-"))
                {
                    // Substring(2) keeps everything after "SD", so "SD--W-" becomes "CSD--W-".
                    sCasingItem = "CSD" + sCasingItem.Substring(2);
                    price = modBlackbox.pCurrentList.getCasingPrice(sCasingItem, this.iLength, this.iHeight, this.iDiameter);
                }

            return price;
        }

        /// <summary>
        /// The optional argument defaults to this instance and is read only for the SD or CD factor
        /// further down; the coefficients, dimensions and flags all come from this instance.
        /// </summary>
        public double getWeight(Casing Casing = null)
        {
            if (Casing == null)
                Casing = this;

            if (udtCasingtype == CasingTypes.casingNone)
                return 0;

            // Coefficients not set by a case stay 0. CS, SD and DS set only the a pair, so with
            // i50 insulation their shell term is 0.
            double a1=0, a2=0, b1=0, b2=0;
            switch (udtCasingtype)
            {
                case CasingTypes.casingC:
                    b2 = 0.0000114297;
                    b1 = 0.0543412731;
                    a2 = 0.0000097836;
                    a1 = 0.0400265961;
                    break;
                case CasingTypes.casingCD:
                    b2 = 0.0000115451;
                    b1 = 0.0558952943;
                    a2 = 0.00000975110;
                    a1 = 0.0420537062;
                    break;
                case CasingTypes.casingCS:
                case CasingTypes.casingSD:
                    a2 = 0.0000160872;
                    a1 = 0.0084633684;
                    break;
                case CasingTypes.casingD:
                    b2 = 0.0000044293;
                    b1 = 0.0946614258;
                    a2 = 0.0000044293;
                    a1 = 0.0816704258;
                    break;
                case CasingTypes.casingDS:
                    a2 = 0.0000044293;
                    a1 = 0.0706294258;
                    break;
            }
            // The shell term is a quadratic in the mean of height and length. For example, casing
            // C, uninsulated, 1000 by 1000, gives 0.0000097836 × 1000² + 0.0400265961 × 1000 ≈
            // 49.81. The checked sum throws OverflowException if Height + Length exceeds the int
            // range.
            double HdivLpow2 = checked(Height + Length) / 2d;
            double om2;
            if (udtInsulated == Insulation.i0)
                om2 = (a2 * Math.Pow(HdivLpow2, 2) + a1 * HdivLpow2);
            else if (udtInsulated == Insulation.i50)
                om2 = (b2 * Math.Pow(HdivLpow2, 2) + b1 * HdivLpow2);
            else
                om2 = 0;
            // A negative shell term, possible only when the mean size is negative, is clamped to
            // 0.
            if (om2 < 0)
                om2 = 0;

            // Applies a 1.2 factor for SD and 1.1 for CD, taken from the argument casing, after
            // clamping and before the other terms are added.
            if (Casing.udtCasingtype == CasingTypes.casingSD)
                om2 *= 1.2;
            else if (Casing.udtCasingtype == CasingTypes.casingCD)
                om2 *= 1.1;

            double omTrakt;
            // Tray weight is Length/1000 × Depth/1000 × 12; for example, a length of 1000 and a
            // depth of 340 give 4.08.
            if (bCondensateTray)
                omTrakt = (Length / 1000d) * (Depth / 1000d) * 12;
            else
                omTrakt = 0;

            double omSidaSluten;
            // Closed side panels add height × length × depth (each divided by 1000) × 48; for
            // 1000, 1000 and 340 that is 16.32.
            if (bClosedSidePanels)
                omSidaSluten = (Height / 1000d) * (Length / 1000d) * (Depth / 1000d) * 12 * 4;
            else
                omSidaSluten = 0;

            // Plate area uses height minus 150 and length minus 150 minus the open length,
            // doubled; for 1000 by 1000 with no open length, it is 0.85 × 0.85 × 2 = 1.445.
            double omAnslutning = (Height - 150) / 1000d * (Length - 150 - OpenLength) / 1000d * 2;

            // When the area product comes out negative it is clamped to 0.
            if (omAnslutning < 0)
                omAnslutning = 0;

            double viktanslutning;
            // With the 1.445 area above, dc0 gives 11.56 and dc50 gives 26.01.
            switch (udtConnPlates)
            {
                case eDuctconnections.dc0:
                    viktanslutning = omAnslutning * 8;
                    break;
                case eDuctconnections.dc50:
                    viktanslutning = omAnslutning * 18;
                    break;
                default:
                    viktanslutning = 0;
                    break;
            }

            return om2 + omTrakt + omSidaSluten + viktanslutning;
        }

        /// <summary>
        /// Writes the minimum height into H, copies it into W, and sets L from the casing type,
        /// rotor depth and diameter. When CasingType matches none of the six codes, H and L are
        /// left as the caller passed them and W takes the value of H. The type is compared in upper
        /// case, so unlike GetCasingType, lower-case codes work here.
        /// </summary>
        internal void smallestPossibleCasingInternal(bool UseInternalLimits, int Diameter, string CasingType, Rotor.RotorDepth Depth, Driveunit Drive, ref int H, ref int W, ref int L)
        {
            // A null drive is replaced with a local unit of type driveNone, so the drive switches
            // below need no null check. GetMotorVoltage is called only for driveConstT.
            Driveunit d = Drive;
            if (Drive == null)
            {
                d = new Driveunit();
                d.Drivetype = Driveunit.Drives.driveNone;
            }
            // Only CS depends on the drive and on UseInternalLimits; the other types add a fixed
            // margin to the diameter.
            switch (Strings.UCase(CasingType))
            {
                case "CS":
                    switch (Diameter)
                    {
                        // The pattern cases are tested in order, so each band runs from the
                        // previous bound + 1 up to its own bound; this first band also catches
                        // zero and negative diameters.
                        case var @case when (@case <= 399):
                            switch (d.Drivetype)
                            {
                                case Driveunit.Drives.driveNone:
                                    {
                                        H = Diameter + 120;
                                        break;
                                    }

                                case Driveunit.Drives.driveConstT:
                                    {
                                        if (d.GetMotorVoltage() == Driveunit.Voltage.v1x230)
                                            H = Diameter + 120;
                                        else
                                            H = Diameter + 170;
                                        break;
                                    }

                                default:
                                    {
                                        H = Diameter + 180;
                                        break;
                                    }
                            }
                            break;
                        case var case1 when (case1 <= 499):
                            {
                                switch (d.Drivetype)
                                {
                                    case Driveunit.Drives.driveNone:
                                        {
                                            // For example, a diameter of 450 with no drive gives H
                                            // = 540 with internal limits and 550 without.
                                            H = UseInternalLimits ? Diameter + 90 : Diameter + 100;
                                            break;
                                        }

                                    case Driveunit.Drives.driveConstT:
                                        {
                                            if (d.GetMotorVoltage() == Driveunit.Voltage.v1x230)
                                                H = UseInternalLimits ? Diameter + 90 : Diameter + 100;
                                            else
                                                H = Diameter + 150;
                                            break;
                                        }

                                    default:
                                        {
                                            H = Diameter + 160;
                                            break;
                                        }
                                }

                                break;
                            }

                        case var case2 when (case2 <= 599):
                            {
                                switch (d.Drivetype)
                                {
                                    case Driveunit.Drives.driveNone:
                                        {
                                            H = Diameter + 110;
                                            break;
                                        }

                                    case Driveunit.Drives.driveConstT:
                                        {
                                            if (d.GetMotorVoltage() == Driveunit.Voltage.v1x230)
                                                H = Diameter + 110;
                                            else
                                                H = Diameter + 120;
                                            break;
                                        }

                                    default:
                                        {
                                            H = Diameter + 130;
                                            break;
                                        }
                                }

                                break;
                            }

                        // Without internal limits, this band always adds 100, whatever the drive.
                        case var case3 when (case3 <= 699):
                            {
                                if (UseInternalLimits)
                                {
                                    switch (d.Drivetype)
                                    {
                                        case Driveunit.Drives.driveNone:
                                            {
                                                H = Diameter + 80;
                                                break;
                                            }

                                        case Driveunit.Drives.driveConstT:
                                            {
                                                if (d.GetMotorVoltage() == Driveunit.Voltage.v1x230)
                                                    H = Diameter + 80;
                                                else
                                                    H = Diameter + 90;
                                                break;
                                            }

                                        default:
                                            {
                                                H = Diameter + 100;
                                                break;
                                            }
                                    }
                                }
                                else
                                    H = Diameter + 100;
                                break;
                            }

                        // From here up, the drive no longer matters; for example, a diameter of
                        // 800 gives 870 with internal limits and 900 without.
                        case var case4 when (case4 <= 999):
                            {
                                H = UseInternalLimits ? Diameter + 70 : Diameter + 100;
                                break;
                            }

                        case var case5 when (case5 <= 1199):
                            {
                                H = Diameter + 100;
                                break;
                            }

                        case var case6 when (case6 <= 1399):
                            {
                                H = UseInternalLimits ? Diameter + 90 : Diameter + 100;
                                break;
                            }

                        case var case7 when (case7 <= 1500):
                            {
                                H = Diameter + 100;
                                break;
                            }

                        case var case8 when (case8 <= 2450):
                            {
                                H = UseInternalLimits ? Diameter + 80 : Diameter + 100;
                                break;
                            }

                        // Diameters above 2450 get a margin of 120.
                        default:
                            {
                                H = Diameter + 120;
                                break;
                            }
                    }

                    break;
                // For SD, 2400 and below add 140 and larger diameters add 170.
                case "SD":
                    if (Diameter <= 2400)
                        H = Diameter + 140;
                    else
                        H = Diameter + 170;

                    break;
                case "C":
                    {
                        if (Diameter < 2000)
                            H = Diameter + 200;
                        else
                            H = Diameter + 220;
                        break;
                    }

                case "CD":
                    {
                        H = Diameter + 220;
                        break;
                    }

                case "D":
                    {
                        H = Diameter + 230;
                        break;
                    }

                case "DS":
                    {
                        H = Diameter + 200;
                        break;
                    }
            }

            // The casing is always square in section: width equals height.
            W = H;
            // L = 0 marks a diameter outside the range listed for that type and depth.
            switch (Strings.UCase(CasingType))
            {
                case "CS":
                    {
                        // For example, CS at d200 gives 290 for diameters 300 to 2450, 330 for
                        // 2451 to 2600, and 0 for 2700.
                        switch (Depth)
                        {
                            case Rotor.RotorDepth.d150:
                                L = Diameter >= 300 & Diameter <= 1500 ? 190 : 0;
                                break;
                            case Rotor.RotorDepth.d200:
                                L = Diameter >= 300 & Diameter <= 2450 ? 290 : Diameter > 2450 & Diameter <= 2600 ? 330 : 0;
                                break;
                            // Any depth other than d150 and d200 gives 340, the same depth
                            // getPrice checks to add the "4" marker.
                            default:
                                L = Diameter >= 300 & Diameter <= 2050 ? 340 : 0;
                                break;
                        }

                        break;
                    }

                case "SD":
                    {
                        switch (Depth)
                        {
                            case Rotor.RotorDepth.d200:
                                L = Diameter >= 400 & Diameter <= 2400 ? 290 : Diameter > 2400 & Diameter <= 2800 ? 330 : 0;
                                break;
                            default:
                                L = 0;
                                break;
                        }

                        break;
                    }

                case "CD":
                    {
                        switch (Depth)
                        {
                            case Rotor.RotorDepth.d200:
                                L = Diameter >= 300 & Diameter < 2000 ? 430 : Diameter >= 2000 & Diameter <= 2450 ? 470 : 0;
                                break;
                            default:
                                L = 0;
                                break;
                        }

                        break;
                    }
                case "C":
                    {
                        switch (Depth)
                        {
                            case Rotor.RotorDepth.d200:
                                L = Diameter >= 300 & Diameter < 2000 ? 430 : Diameter >= 2000 & Diameter <= 2600 ? 470 : 0;
                                break;
                            default:
                                L = 0;
                                break;
                        }

                        break;
                    }

                case "D":
                case "DS":
                    {
                        switch (Depth)
                        {
                            case Rotor.RotorDepth.d200:
                                // D and DS get a length only at d200 with diameters from 2451 to
                                // 5000; all other cases give 0.
                                L = Diameter > 2450 & Diameter <= 5000 ? 430 : 0;
                                break;
                            default:
                                L = 0;
                                break;
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Public entry point; it always uses the internal limits, so CS heights come from the
        /// tighter margins.
        /// </summary>
        public void SmallestPossibleCasing(int Diameter, string CasingType, Rotor.RotorDepth Depth, Driveunit Drive, ref int H, ref int W, ref int L)
        {
            smallestPossibleCasingInternal(true, Diameter, CasingType, Depth, Drive,
            ref H, ref W, ref L);
        }

        /// <summary>
        /// Gives a display suffix such as " - CD" for the given casing, defaulting to this one, and
        /// an empty string when there is no casing.
        /// </summary>
        internal string typeString(Casing C = null)
        {
            if (C == null)
                C = this;

            switch (C.udtCasingtype)
            {
                case CasingTypes.casingC:
                    return " - C";
                case CasingTypes.casingCD:
                    return " - CD";
                case CasingTypes.casingCS:
                    return " - CS";
                case CasingTypes.casingSD:
                    return " - SD";
                case CasingTypes.casingD:
                    return " - D";
                case CasingTypes.casingDS:
                    return " - DS";
                case CasingTypes.casingNone:
                    return "";
                default:
                    return " - ?";
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive; any string not listed throws ArgumentException
        /// with the string in the message.
        /// </summary>
        internal static CasingTypes GetCasingType(string CasingString)
        {
            switch (CasingString)
            {
                case "C":
                    return CasingTypes.casingC;
                case "CD":
                    return CasingTypes.casingCD;
                case "CS":
                    return CasingTypes.casingCS;
                case "SD":
                    return CasingTypes.casingSD;
                case "D":
                    return CasingTypes.casingD;
                case "DS":
                    return CasingTypes.casingDS;
                case "NC":
                case "NONE":
                case "":
                case null:
                    return CasingTypes.casingNone;
                // Lower-case codes such as "cs" also end up here.
                default:
                    throw new ArgumentException("Invalid casing " + CasingString);
            }
        }

        /// <summary>
        /// Reverse of the string overload and used by the CasingType getter; it throws only for an
        /// int value cast to the enum that is none of its members.
        /// </summary>
        static string GetCasingType(CasingTypes CasingType)
        {
            switch (CasingType)
            {
                case CasingTypes.casingC:
                    return "C";
                case CasingTypes.casingCD:
                    return "CD";
                case CasingTypes.casingCS:
                    return "CS";
                case CasingTypes.casingSD:
                    return "SD";
                case CasingTypes.casingD:
                    return "D";
                case CasingTypes.casingDS:
                    return "DS";
                case CasingTypes.casingNone:
                    return "";
                default:
                    throw new ArgumentException("Invalid casing " + (int)CasingType);
            }
        }
    }
}
