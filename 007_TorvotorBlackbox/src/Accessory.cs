/*
 * Holds a rotor's set of extra options as a list of price-list codes and totals their prices from
 * the current price list. Each boolean or enum property reads or writes one code through
 * SetAccessory, which adds or removes a list item. The internal constructor fills the list from a
 * comma-separated key instead. getPrice opens the named price list into the shared
 * modBlackbox.pCurrentList and sums one lookup per item, using RotorDiameter and CasingType. Any
 * item without a price makes the whole result modBlackbox.MissingPrice.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualBasic;

namespace Torvotor.Blackbox
{
    /// <summary>
    /// Each option is present exactly when an AccessoryItem matching its code sits in
    /// accessoryList, so the properties keep no flags of their own.
    /// </summary>
    public class Accessory
    {
        /// <summary>
        /// Codes used both as lookup keys in accessoryList and as inputs to AddAccessory's switch;
        /// most are upper case, which SetAccessoryKey depends on.
        /// </summary>
        private const string cInspectionWindow = "IW";
        private const string cHandles = "Handles";
        private const string cLight = "LI";
        private const string cCablePassage = "TET";
        private const string cDrainTray = "DT";
        private const string cEClean = "EC";
        private const string cDoubleSealing = "SD";
        private const string cExtraBelt = "BX";
        private const string cExtraSealing = "SX";
        private const string cEdgeReinforcement = "EDG";
        private const string cTriangleInspection = "IB";
        private const string cPowderCoating = "CPPST";
        private const string cClosedSidePanels = "CCP";
        private const string cSectHalfMount = "SHM";
        private const string cSectFullMount = "SFM";
        private const string cInsulation50 = "Insul50";
        private const string cDuctconnection00 = "DuctC00";
        private const string cDuctconnection50 = "DuctC50";

        /// <summary>
        /// Each of these boolean properties follows one pattern: get tests whether the code is in
        /// the list, and set adds it (once) or removes it.
        /// </summary>
        public bool InspectionWindow
        {
            get { return AccessoryExists(cInspectionWindow); }
            set { SetAccessory(cInspectionWindow, value); }
        }

        public bool Handles_
        {
            get { return AccessoryExists(cHandles); }
            set { SetAccessory(cHandles, value); }
        }

        public bool Light
        {
            get { return AccessoryExists(cLight); }
            set { SetAccessory(cLight, value); }
        }

        public bool CablePassage
        {
            get { return AccessoryExists(cCablePassage); }
            set { SetAccessory(cCablePassage, value); }
        }

        public bool CondensateTray
        {
            get { return AccessoryExists(cDrainTray); }
            set { SetAccessory(cDrainTray, value); }
        }

        public bool EClean
        {
            get { return AccessoryExists(cEClean); }
            set { SetAccessory(cEClean, value); }
        }

        public bool DoubleBrushSealing
        {
            get { return AccessoryExists(cDoubleSealing); }
            set { SetAccessory(cDoubleSealing, value); }
        }

        public bool ExtraDriveBelt
        {
            get { return AccessoryExists(cExtraBelt); }
            set { SetAccessory(cExtraBelt, value); }
        }

        public bool ExtraBrushSealing
        {
            get { return AccessoryExists(cExtraSealing); }
            set { SetAccessory(cExtraSealing, value); }
        }

        public bool EdgeReinforcement
        {
            get { return AccessoryExists(cEdgeReinforcement); }
            set { SetAccessory(cEdgeReinforcement, value); }
        }

        public bool TriangleMotorInspection
        {
            get { return AccessoryExists(cTriangleInspection); }
            set { SetAccessory(cTriangleInspection, value); }
        }

        public bool PowderCoatedCasing
        {
            get { return AccessoryExists(cPowderCoating); }
            set { SetAccessory(cPowderCoating, value); }
        }

        public bool ClosedSidePanels
        {
            get { return AccessoryExists(cClosedSidePanels); }
            set { SetAccessory(cClosedSidePanels, value); }
        }

        public bool HalfMountedSectorizedCasing
        {
            get { return AccessoryExists(cSectHalfMount); }
            set { SetAccessory(cSectHalfMount, value); }
        }

        public bool FullMountedSectorizedCasing
        {
            get { return AccessoryExists(cSectFullMount); }
            set { SetAccessory(cSectFullMount, value); }
        }

        /// <summary>
        /// Rotor diameter passed to every price lookup in getPrice; it stays 0 until set.
        /// </summary>
        private int iRotorDiam;

        public int RotorDiameter
        {
            get { return iRotorDiam; }
            set { iRotorDiam = value; }
        }

        public Casing.Insulation Insulation
        {
            // Only i50 is stored; any other value reads back as i0.
            get { return AccessoryExists(cInsulation50) ? Casing.Insulation.i50 : Casing.Insulation.i0; }
            set { if (value == Casing.Insulation.i50) SetAccessory(cInsulation50, true); else SetAccessory(cInsulation50, false); }
        }

        public Casing.eDuctconnections Ductconnections
        {
            get
            {
                // If both duct codes are somehow present, dc0 wins because it is checked first.
                if (AccessoryExists(cDuctconnection00))
                    return Casing.eDuctconnections.dc0;
                else if (AccessoryExists(cDuctconnection50))
                    return Casing.eDuctconnections.dc50;
                else
                    return Casing.eDuctconnections.dcNone;
            }
            set
            {
                // The setter keeps the two duct codes mutually exclusive by clearing the other
                // one; dcNone or any other value clears both.
                switch (value)
                {
                    case Casing.eDuctconnections.dc0:
                        SetAccessory(cDuctconnection00, true);
                        SetAccessory(cDuctconnection50, false);
                        break;
                    case Casing.eDuctconnections.dc50:
                        SetAccessory(cDuctconnection00, false);
                        SetAccessory(cDuctconnection50, true);
                        break;
                    default:
                        SetAccessory(cDuctconnection00, false);
                        SetAccessory(cDuctconnection50, false);
                        break;
                }

            }
        }


        private string sCasingType;

        public string CasingType
        {
            get { return sCasingType; }
            set { Casing.GetCasingType(value); sCasingType = value; }
        }

        /// <summary>
        /// Filled only when a six-character "CP" key is added, from its four trailing characters;
        /// it keeps the last such value and stays 0 if none was parsed.
        /// </summary>
        private int openLengthFromKey;
        internal int CoverPlatesOpenLength
        {
            get { return openLengthFromKey; }
        }

        /// <summary>
        /// Returns the sum of all priced items, 0.0 for an empty list, or MissingPrice as soon as
        /// the file cannot be opened or one item has no price.
        /// </summary>
        public double getPrice(string FileName)
        {
            // The price list is shared, so it is reopened only when a different file name is asked
            // for.
            if (modBlackbox.pCurrentList.FileName != FileName)
            {
                if (!modBlackbox.pCurrentList.openFile(FileName, true))
                {
                    return modBlackbox.MissingPrice;
                }
            }

            double acc = 0.0;

            foreach (AccessoryItem item in accessoryList)
            {
                // Items marked NoPrice add nothing; AddAccessory itself never creates such items.
                if (item.Pricing != ItemPricing.NoPrice)
                {

                    double price;

                    // Items with an empty Key, such as Handles or Insul50, skip the first lookup
                    // and go straight to their OldKey.
                    if (item.Key != "")
                    {
                        // An "LL" item is looked up with the casing type appended, e.g. "LL" +
                        // "XY" gives "LLXY"; when the casing type equals "SD", the suffix "CS" is
                        // used instead.
                        if (item.Key == "LL")
                        {
                            if (sCasingType == cDoubleSealing)
                                price = modBlackbox.pCurrentList.getAccessoryPrice(item.Key + "CS", this.iRotorDiam, item.Pricing == ItemPricing.LinearPricing);
                            else
                                price = modBlackbox.pCurrentList.getAccessoryPrice(item.Key + sCasingType, this.iRotorDiam, item.Pricing == ItemPricing.LinearPricing);
                        }
                        else
                            price = modBlackbox.pCurrentList.getAccessoryPrice(item.Key, this.iRotorDiam, item.Pricing == ItemPricing.LinearPricing);
                    }
                    else 
                        price = modBlackbox.MissingPrice;

                    // Fallback: e.g. an IW item first tries "IW", and if that is missing, tries
                    // "InspectW".
                    if (price == modBlackbox.MissingPrice && item.OldKey != "")
                    {
                        price = modBlackbox.pCurrentList.getAccessoryPrice(item.OldKey, this.iRotorDiam, item.Pricing == ItemPricing.LinearPricing);
                    }

                    if (price != modBlackbox.MissingPrice)
                    {
                        acc += price;
                    }
                    else
                    {
                        // One unpriced item makes the whole total unknown rather than partial.
                        return modBlackbox.MissingPrice;
                    }
                }

            }
            return acc;
        }

        /// <summary>
        /// Tells getPrice whether the price list should treat the lookup as linear (the third
        /// argument to getAccessoryPrice).
        /// </summary>
        private enum ItemPricing
        {
            NoPrice,
            LinearPricing,
            NonLinearPricing
        }

        /// <summary>
        /// One list entry: Key is the first code looked up, OldKey the second code tried for
        /// pricing, and both codes count as matches in FindAccessory.
        /// </summary>
        private class AccessoryItem
        {
            public string Key { get; set; }

            public string OldKey { get; set; }

            public ItemPricing Pricing { get; set; }

            public AccessoryItem(string Key, string OldKey, ItemPricing Pricing)
            {
                this.Key = Key; this.OldKey = OldKey; this.Pricing = Pricing;
            }
        }

        /// <summary>
        /// Created empty by both constructors, so it is never null.
        /// </summary>
        List<AccessoryItem> accessoryList;

        #region "List Management"


        /// <summary>
        /// Find Accessory
        /// </summary>
        /// <returns>Object or Nothing</returns>
        private AccessoryItem FindAccessory(string Key)
        {
            foreach (AccessoryItem item in accessoryList)
            {
                // Matching either code lets the Handles item (empty Key, OldKey "Handles") be
                // found by "Handles", and lets an older code such as "InspectW" find the IW item.
                if (item.Key == Key || item.OldKey == Key)
                {
                    return item;
                }
            }
            return null;
        }

        private bool AccessoryExists(string Key)
        {
            return FindAccessory(Key) != null;
        }

        private void SetAccessory(string Key, bool Value)
        {
            // Adding is idempotent and removing an absent code does nothing, so repeated sets
            // leave a single item or none.
            if (Value) AddAccessory(Key);
            else RemoveAccessory(Key);
        }

        private void RemoveAccessory(string Key)
        {
            var item = FindAccessory(Key);
            if (item != null)
                accessoryList.Remove(item);
        }

        private void AddAccessory(string Key)
        {
            // The existence check stops duplicates for codes that are stored unchanged; the HX, WX
            // and CR cases store only the two-letter prefix, so each such six-character key adds
            // another item.
            if (!AccessoryExists(Key))
            {
                switch (Key)
                {
                    case cInspectionWindow:
                        accessoryList.Add(new AccessoryItem(cInspectionWindow, "InspectW", ItemPricing.NonLinearPricing));
                        break;
                    case cHandles:
                        // Codes with an empty Key are priced only through OldKey in getPrice.
                        accessoryList.Add(new AccessoryItem("", cHandles, ItemPricing.NonLinearPricing));
                        break;
                    case cLight:
                        accessoryList.Add(new AccessoryItem(cLight, "Light", ItemPricing.NonLinearPricing));
                        break;
                    case cCablePassage:
                        accessoryList.Add(new AccessoryItem("", cCablePassage, ItemPricing.NonLinearPricing));
                        break;
                    case cDrainTray:
                        accessoryList.Add(new AccessoryItem(cDrainTray, "Drainage", ItemPricing.NonLinearPricing));
                        break;
                    case cEClean:
                        accessoryList.Add(new AccessoryItem(cEClean, "EClean16", ItemPricing.LinearPricing));
                        break;
                    case cDoubleSealing:
                        accessoryList.Add(new AccessoryItem(cDoubleSealing, "DoubleBS", ItemPricing.LinearPricing));
                        break;
                    case cExtraBelt:
                        accessoryList.Add(new AccessoryItem(cExtraBelt, "ExtraDB", ItemPricing.LinearPricing));
                        break;
                    case cExtraSealing:
                        accessoryList.Add(new AccessoryItem(cExtraSealing, "ExtraBS", ItemPricing.LinearPricing));
                        break;
                    case cEdgeReinforcement:
                        accessoryList.Add(new AccessoryItem(cEdgeReinforcement, "EdgeRein", ItemPricing.LinearPricing));
                        break;
                    case cTriangleInspection:
                        accessoryList.Add(new AccessoryItem(cTriangleInspection, "TmotorIn", ItemPricing.NonLinearPricing));
                        break;
                    case cPowderCoating:
                        accessoryList.Add(new AccessoryItem(cPowderCoating, "PowdCoat", ItemPricing.LinearPricing));
                        break;
                    case cClosedSidePanels:
                        accessoryList.Add(new AccessoryItem(cClosedSidePanels, "", ItemPricing.NonLinearPricing));
                        break;
                    case cSectHalfMount:
                        accessoryList.Add(new AccessoryItem(cSectHalfMount, "HalfMoun", ItemPricing.NonLinearPricing));
                        break;
                    case cSectFullMount:
                        accessoryList.Add(new AccessoryItem(cSectFullMount, "FullMoun", ItemPricing.NonLinearPricing));
                        break;
                    case cInsulation50:
                        accessoryList.Add(new AccessoryItem("", cInsulation50, ItemPricing.LinearPricing));
                        break;
                    case cDuctconnection00:
                        accessoryList.Add(new AccessoryItem("", cDuctconnection00, ItemPricing.LinearPricing));
                        break;
                    case cDuctconnection50:
                        accessoryList.Add(new AccessoryItem("", cDuctconnection50, ItemPricing.LinearPricing));
                        break;
                    default:
                        // Cover plate keys keep the full six characters as Key, so each distinct
                        // length is priced by its own code.
                        if (Key.StartsWith("CP") && Key.Length == 6) //Cover Plates CP1234
                        {
                            // Characters 2 to 5 give the open length, e.g. "CP1250" gives 1250; if
                            // they are not digits, TryParse leaves 0.
                            int.TryParse(Key.Substring(2, 4), out openLengthFromKey);
                            accessoryList.Add(new AccessoryItem(Key, cDuctconnection00, ItemPricing.LinearPricing));
                        }
                        else if (Key.StartsWith("HX") && Key.Length == 6) //Heat Exchangers HX1234
                        {
                            // Only the prefix is kept, so "HX0400" and "HX0800" are both priced
                            // under the code "HX".
                            accessoryList.Add(new AccessoryItem("HX", "", ItemPricing.NonLinearPricing));
                        }
                        else if (Key.StartsWith("WX") && Key.Length == 6) //Welded Flanges WX1234
                        {
                            accessoryList.Add(new AccessoryItem("WX", "", ItemPricing.NonLinearPricing));
                        }
                        else if (Key.StartsWith("CR") && Key.Length == 6 ) //Cover Rings CR1234
                        {
                            accessoryList.Add(new AccessoryItem("CR", "", ItemPricing.NonLinearPricing));
                        }
                        else
                        {
                            // Any other non-empty code is kept as it is with nonlinear pricing;
                            // empty parts, e.g. from ",," in a key, are dropped.
                            if (Key != "") accessoryList.Add(new AccessoryItem(Key, "", ItemPricing.NonLinearPricing));

                        }
                    break;
                }
            }
        }

        /// <summary>
        /// Replaces all current extras with those in a comma-separated key. The key is upper-cased
        /// first, so lower-case input matches the constants that are all capitals. Constants with
        /// lower-case letters, such as "Handles", "Insul50" and "DuctC00", are given back their own
        /// spelling so they meet their own case.
        /// </summary>
        private void SetAccessoryKey(string AccessoryKey)
        {
            accessoryList.Clear();
            if (!string.IsNullOrEmpty(AccessoryKey))
            {
                // Parts are not trimmed, so "IW, LI" yields " LI" with a leading space, which
                // matches no constant and is stored as its own code.
                var ss = AccessoryKey.ToUpper().Split(',');
                foreach (var s in ss)
                {
                    // E.g. "insul50" becomes "INSUL50", matches cInsulation50 case-insensitively,
                    // and is added as "Insul50"; parts with no match pass through upper-cased.
                    AddAccessory(Array.Find(new[] { cHandles, cInsulation50, cDuctconnection00, cDuctconnection50 }, c => c.ToUpper() == s) ?? s);
                }

            }
        }


        #endregion

        /// <summary>
        /// Starts with no extras, diameter 0 and an empty casing type, which puts an empty suffix
        /// on "LL" lookups.
        /// </summary>
        public Accessory()
        {
            iRotorDiam = 0;
            sCasingType = "";
            openLengthFromKey = 0;
            accessoryList = new List<AccessoryItem>();
        }

        internal Accessory(string AccessoryKey)
        {
            iRotorDiam = 0;
            sCasingType = "";
            openLengthFromKey = 0;
            accessoryList = new List<AccessoryItem>();
            // The list must exist before SetAccessoryKey runs, since it clears and fills it.
            this.SetAccessoryKey(AccessoryKey);
        }
    }
}
