/*
 * Collects coil orders, checks each one against a fixed table of order parameters, converts values
 * between the coil calculation classes (CoilInput, CoilOutput) and OrderData, and writes the
 * queued orders to a compressed, DES-encrypted XML file. The static OrderParameters table is built
 * once and shared by every Order instance. Each entry carries an IFSID, allowed values or a range,
 * per-order-type flags and a requirement string that is parsed into links to other entries.
 * Validate walks the table, asks ValidateIfParameterRequired whether each entry applies to the
 * given OrderData, and reads values by reflection on property names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Data;
using System.Reflection;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Globalization;

namespace Calterex.LordeRio.Order
{
    /// <summary>
    /// Keeps the queued orders per instance, while the parameter table is static, so Add and Clear
    /// affect only this instance but any change to OrderParameters affects all of them. The Name of
    /// each table entry doubles as a property name on OrderData, read by reflection in Validate,
    /// ValidateIfParameterRequired and Save. Renaming an OrderData property without renaming its
    /// table entry makes those lookups fail.
    /// </summary>
    public class Order
    {
        /// <summary>
        /// Used to generate an order from a property class created by the user.
        /// This class is used to order an item in the item library.
        /// </summary>
        private class OrderDataInternal
        {
            /// <summary>
            /// Save reads every table parameter from this object by property name, so it must not
            /// be null for any queued order by the time Save runs.
            /// </summary>
            public OrderData orderData = null;
            /// <summary>
            /// Both coil references stay null when the one-argument Add is used; Save then writes
            /// CoilInput and CoilOutput rows that hold only the order's ID.
            /// </summary>
            public CoilInput coilInput = null;
            public CoilOutput coilOutput = null;
        }

        /// <summary>
        /// Describes how to fill out a property class for a order.
        /// </summary>
        public class ParametersInfo
        {
            /// <summary>
            /// Empty constructor to make sure it is not used by the user.
            /// </summary>
            private ParametersInfo()
            { }

            /// <summary>
            /// Constructor
            /// </summary>
            public ParametersInfo(int IFSID, string Name, double[] Values, double? ValueMin, double? ValueMax, double? DefaultValue,
                bool UsedInHCStandard, bool UsedInHCSpecial, bool UsedInCondSpecial, bool UsedInEvapSpecial, string ParameterRequirements)
            {
                // Stores the arguments as given. ParameterRequirements is kept as raw text and
                // only becomes the Requirements list once ConvertParameterConditions runs, so a
                // freshly built instance still reports Requirements as null. ValueMin and ValueMax
                // only take part in validation when both are set.
                this.Name = Name;
                this.IFSID = IFSID;
                this.Values = Values;
                this.ValueMin = ValueMin;
                this.ValueMax = ValueMax;
                this.DefaultValue = DefaultValue;
                this.UsedInHCStandard = UsedInHCStandard;
                this.UsedInHCSpecial = UsedInHCSpecial;
                this.UsedInCondSpecial = UsedInCondSpecial;
                this.UsedInEvapSpecial = UsedInEvapSpecial;
                this.ParameterRequirements = ParameterRequirements;
            }

            /// <summary>
            /// Converts all parameter ID's into ParameterInfo Classes to be able to test the Requirements.
            /// THIS FUNCTION SHOULD BE CALLED AFTER ALL ORDERPARAMETERS ARE DEFINED.
            /// </summary>
            internal void ConvertParameterConditions(ref List<ParametersInfo> OrderParameters)
            {
                // The requirement text is a list of "ID=v1,v2,..." groups separated by semicolons,
                // for example "102=1;1091=2". Each group becomes one ParameterConditions whose
                // Parameter is the table entry with that IFSID and whose Values are the listed
                // numbers. A null text leaves Requirements null, which ValidateIfParameterRequired
                // reads as "no extra conditions".
                List<ParameterConditions> ReturnValue = null;
                if (ParameterRequirements != null)
                {
                    int i = 0;
                    ReturnValue = new List<ParameterConditions>();
                    // The loop continues while another "=" exists at or after i, and i is moved
                    // just past each "=" it finds, so each group is visited once. For
                    // "102=1;1091=2" the loop runs twice and stops when no "=" remains after index
                    // 11.
                    while (i < ParameterRequirements.Length && ParameterRequirements.IndexOf("=", i) > 0)
                    {
                        // j is the "=" of the current group and j2 the start of its ID: 0 for the
                        // first group, otherwise the character after the first ";" at or after i.
                        // In "102=1;1091=2" the second pass has i=4, j=10 and j2=6, which gives
                        // the ID text "1091".
                        int j = ParameterRequirements.IndexOf("=", i), j2;
                        if (i == 0)
                            j2 = 0;
                        else
                            j2 = ParameterRequirements.IndexOf(";", i) + 1;
                        // The ID text must be a plain integer; anything else makes Convert.ToInt32
                        // throw, and FillOrderParameters catches that.
                        int IFSID_temp = Convert.ToInt32(ParameterRequirements.Substring(j2, j - j2));
                        ParameterConditions TempParameterCondition = new ParameterConditions();
                        // A linear search of the list passed in links the first entry whose IFSID
                        // matches. The list must therefore already hold every referenced ID, which
                        // is why this method runs only after the whole table has been filled.
                        for (int ii = 0; ii < OrderParameters.Count; ii++)
                        {
                            if (OrderParameters[ii].IFSID == IFSID_temp)
                            {
                                TempParameterCondition.Parameter = OrderParameters[ii];
                                break;
                            }
                        }
                        if (TempParameterCondition.Parameter.Name == "")
                            MessageBox.Show("Parameter " + IFSID_temp + " could not be found");
                        // j3 is the last character of the value list: the one just before the next
                        // ";" or, in the final group, the last character of the whole text. A
                        // comma is appended so that every value, the last one included, ends in a
                        // comma for the splitting loop. For "121=0,1,2,3,4" this yields t =
                        // "0,1,2,3,4,".
                        int j3;
                        if (ParameterRequirements.IndexOf(";", j) == -1)
                            j3 = ParameterRequirements.Length - 1;
                        else
                            j3 = ParameterRequirements.IndexOf(";", j) - 1;
                        string t = ParameterRequirements.Substring(j + 1, j3 - j) + ",";

                        List<double> ValueList = new List<double>();
                        // Each pass takes the text from ii up to the next comma and then moves ii
                        // past that comma. The loop ends when no comma remains after ii, so with t
                        // = "2,3,4," the values 2, 3 and 4 are added in that order.
                        for (int ii = 0; t.IndexOf(",", ii) != -1; ii = t.IndexOf(",", ii) + 1)
                        {
                            ValueList.Add(Convert.ToDouble(t.Substring(ii, t.IndexOf(",", ii) - ii)));
                        }

                        TempParameterCondition.Values = ValueList.ToArray();
                        ReturnValue.Add(TempParameterCondition);
                        // i is set just past the current "=", so the next IndexOf calls search
                        // from inside this group's value list and find the ";" and "=" of the
                        // following group.
                        i = j + 1;
                    }
                }
                // This line is reached only when every group parsed. If any step throws,
                // Requirements keeps its previous value, which for the table entries is null.
                Requirements = ReturnValue;
            }

            /// <summary>
            /// Describes the customer requirements.
            /// </summary>
            public class ParameterConditions
            {
                /// <summary>
                /// A single condition: the linked parameter's value in the order must equal one of
                /// Values. The values within one condition are alternatives, while all conditions
                /// in a Requirements list must hold together.
                /// </summary>
                public ParametersInfo Parameter;
                public double[] Values;
            }
            
            /// <summary>
            /// Name of the parameter
            /// </summary>
            public string Name;
            /// <summary>
            /// The key in the IFS order system
            /// </summary>
            public int IFSID;
            /// <summary>
            /// Allowed values, to be used in a ComboBox
            /// </summary>
            public double[] Values;
            /// <summary>
            /// Minimum value, to be used in a TextBox
            /// </summary>
            public double? ValueMin;
            /// <summary>
            /// Maximum value, to be used in a TextBox
            /// </summary>
            public double? ValueMax;
            /// <summary>
            /// Default Value, to be used in a TextBox
            /// </summary>
            private double? DefaultValue = null;
            /// <summary>
            /// Indicates if the parameter is used in Standard HeatCouples
            /// </summary>
            public bool UsedInHCStandard;
            /// <summary>
            /// Indicates if the parameter is used in Special HeatCouples
            /// </summary>
            public bool UsedInHCSpecial;
            /// <summary>
            /// Indicates if the parameter is used in Special Condensers
            /// </summary>
            public bool UsedInCondSpecial;
            /// <summary>
            /// Indicates if the parameter is used in Special Evaporators
            /// </summary>
            public bool UsedInEvapSpecial;
            /// <summary>
            /// All requirements where this parameter should be used.
            /// </summary>
            private String ParameterRequirements;
            /// <summary>
            /// Describes all customer requirements to know if this parameter is used.
            /// </summary>
            public List<ParameterConditions> Requirements = null;
        }
        
        /// <summary>
        /// Describes the different orders
        /// </summary>
        private List<OrderDataInternal> orderDataInternal = new List<OrderDataInternal>();
        /// <summary>
        /// Describes all possible keys for the IFS order system.
        /// </summary>
        public static List<ParametersInfo> OrderParameters = FillOrderParameters();

        /// <summary>
        /// Fill out the parameters with information, used in visual studio to order and the connection with the IFS order system.
        /// </summary>
        private static List<ParametersInfo> FillOrderParameters()
        {
            // The arguments of each entry follow the ParametersInfo constructor: IFSID, name,
            // allowed values (null when a range is used), minimum, maximum and default. Then come
            // the four usage flags, checked for OrderType 0, 1, 2 and 3 respectively, and last the
            // requirement text.
            List<ParametersInfo> ParametersInfo = new List<ParametersInfo>();
            // Negative IDs are pseudo-entries. Validate skips -1, gives -3 a date check instead of
            // a numeric one, and treats -2 like any other required value. Save still writes all
            // three as columns named "-1", "-2" and "-3".
            ParametersInfo.Add(new ParametersInfo(-1, "CoilName", null, null, null, 0, true, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(-2, "OrderType", null, null, null, 0, true, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(-3, "DeliveryDate", null, null, null, 0, true, true, true, true, null));
            // A range entry: a value for Accessory1 is checked against 0..15. It is demanded only
            // when OrderType is 1, because only the second flag is set.
            ParametersInfo.Add(new ParametersInfo(670, "Accessory1", null, 0, 15, 0, false, true, false, false, null));
            ParametersInfo.Add(new ParametersInfo(671, "Accessory2", null, 0, 15, 0, false, true, false, false, null));
            ParametersInfo.Add(new ParametersInfo(672, "Accessory3", null, 0, 15, 0, false, true, false, false, null));
            // CircuitCount is flagged only for OrderType 0; for types 1 to 3 the per-manifold
            // circuit counts below are flagged instead.
            ParametersInfo.Add(new ParametersInfo(7, "CircuitCount", null, 1, 170, null, true, false, false, false, null));
            // The requirement "121=0,1,2,3,4" ties this entry to ManifoldSetsCount (IFSID 121), so
            // CircuitCountManifold1 is demanded only when that count holds one of those values.
            // The entries for manifolds 2 to 4 demand higher counts; manifold 3, for example, is
            // demanded only for 3 or 4 sets.
            ParametersInfo.Add(new ParametersInfo(123, "CircuitCountManifold1", null, 0, 300, null, false, true, true, true, "121=0,1,2,3,4"));
            ParametersInfo.Add(new ParametersInfo(124, "CircuitCountManifold2", null, 0, 300, null, false, true, true, true, "121=2,3,4"));
            ParametersInfo.Add(new ParametersInfo(125, "CircuitCountManifold3", null, 0, 300, null, false, true, true, true, "121=3,4"));
            ParametersInfo.Add(new ParametersInfo(126, "CircuitCountManifold4", null, 0, 300, null, false, true, true, true, "121=4"));
            // A list entry: ConnectionSide must equal one of the twelve listed numbers exactly,
            // because Validate compares doubles for equality.
            ParametersInfo.Add(new ParametersInfo(8, "ConnectionSide", new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 }, null, null, null, true, true, true, true, null));
            // Two conditions must both hold, so DefrostHeaterDrainPanCount is demanded only when
            // DrainPanInstalled (102) is 1 and DefrostHeaterInstalled (1091) is 2.
            ParametersInfo.Add(new ParametersInfo(240, "DefrostHeaterDrainPanCount", null, 0, 6, null, false, true, false, true, "102=1;1091=2"));
            ParametersInfo.Add(new ParametersInfo(239, "DefrostHeaterFrameCount", null, 0, 30, null, false, true, false, true, "1091=2"));
            ParametersInfo.Add(new ParametersInfo(1091, "DefrostHeaterInstalled", new double[] { 1, 2 }, null, null, null, false, true, false, true, null));
            ParametersInfo.Add(new ParametersInfo(995, "DefrostHeaterType", null, 1, 100, null, false, true, false, true, "1091=2"));
            ParametersInfo.Add(new ParametersInfo(272, "Distributor1CircuitCount", null, 0, 50, null, false, false, false, true, "223=1,2,3,4"));
            // The distributor entries are flagged only for OrderType 3. Through "223=..." they
            // also depend on DistributorCount (223) being high enough: Distributor1 needs 1 to 4,
            // and Distributor4 needs exactly 4.
            ParametersInfo.Add(new ParametersInfo(208, "Distributor1ConnectionPipeDiameter", new double[] { 10, 14, 16, 18, 19, 22, 24, 28, 35, 42, 54, 66, 76, 80, 92, 105, 9.525, 15.875, 12.1, 12.7 }, null, null, null, false, false, false, true, "223=1,2,3,4"));
            ParametersInfo.Add(new ParametersInfo(219, "Distributor1ConnectionPipeLength", null, 0, 2500, null, false, false, false, true, "223=1,2,3,4"));
            // The codes 4, 14, 316 and 516 in this list are values that GetDistributorPipeDiameter
            // returns, so a distributor tube diameter converted by that method passes the list
            // check.
            ParametersInfo.Add(new ParametersInfo(127, "Distributor1DistributionPipeDiameter", new double[] { 4, 14, 316, 516, 532 }, null, null, null, false, false, false, true, "223=1,2,3,4"));
            ParametersInfo.Add(new ParametersInfo(128, "Distributor1DistributionPipeLength", null, 0, 2500, null, false, false, false, true, "223=1,2,3,4"));
            // Unlike the other Distributor1 entries, this one has no requirement text, so every
            // OrderType 3 order must carry a value from 0..31 here.
            ParametersInfo.Add(new ParametersInfo(679, "Distributor1OrificeNumber", new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31 }, null, null, null, false, false, false, true, null));
            ParametersInfo.Add(new ParametersInfo(273, "Distributor2CircuitCount", null, 0, 50, null, false, false, false, true, "223=2,3,4"));
            ParametersInfo.Add(new ParametersInfo(209, "Distributor2ConnectionPipeDiameter", new double[] { 10, 14, 16, 18, 19, 22, 24, 28, 35, 42, 54, 66, 76, 80, 92, 105, 9.525, 15.875, 12.1, 12.7 }, null, null, null, false, false, false, true, "223=2,3,4"));
            ParametersInfo.Add(new ParametersInfo(220, "Distributor2ConnectionPipeLength", null, 0, 2500, null, false, false, false, true, "223=2,3,4"));
            ParametersInfo.Add(new ParametersInfo(212, "Distributor2DistributionPipeDiameter", new double[] { 4, 14, 316, 516, 532 }, null, null, null, false, false, false, true, "223=2,3,4"));
            ParametersInfo.Add(new ParametersInfo(216, "Distributor2DistributionPipeLength", null, 0, 2500, null, false, false, false, true, "223=2,3,4"));
            ParametersInfo.Add(new ParametersInfo(680, "Distributor2OrificeNumber", new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31 }, null, null, null, false, false, false, true, "223=2,3,4"));
            ParametersInfo.Add(new ParametersInfo(274, "Distributor3CircuitCount", null, 0, 50, null, false, false, false, true, "223=3,4"));
            ParametersInfo.Add(new ParametersInfo(210, "Distributor3ConnectionPipeDiameter", new double[] { 10, 14, 16, 18, 19, 22, 24, 28, 35, 42, 54, 66, 76, 80, 92, 105, 9.525, 15.875, 12.1, 12.7 }, null, null, null, false, false, false, true, "223=3,4"));
            ParametersInfo.Add(new ParametersInfo(221, "Distributor3ConnectionPipeLength", null, 0, 2500, null, false, false, false, true, "223=3,4"));
            ParametersInfo.Add(new ParametersInfo(213, "Distributor3DistributionPipeDiameter", new double[] { 4, 14, 316, 516, 532 }, null, null, null, false, false, false, true, "223=3,4"));
            ParametersInfo.Add(new ParametersInfo(217, "Distributor3DistributionPipeLength", null, 0, 2500, null, false, false, false, true, "223=3,4"));
            ParametersInfo.Add(new ParametersInfo(681, "Distributor3OrificeNumber", new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31 }, null, null, null, false, false, false, true, "223=3,4"));
            ParametersInfo.Add(new ParametersInfo(275, "Distributor4CircuitCount", null, 0, 50, null, false, false, false, true, "223=4"));
            ParametersInfo.Add(new ParametersInfo(211, "Distributor4ConnectionPipeDiameter", new double[] { 10, 14, 16, 18, 19, 22, 24, 28, 35, 42, 54, 66, 76, 80, 92, 105, 9.525, 15.875, 12.1, 12.7 }, null, null, null, false, false, false, true, "223=4"));
            ParametersInfo.Add(new ParametersInfo(222, "Distributor4ConnectionPipeLength", null, 0, 2500, null, false, false, false, true, "223=4"));
            ParametersInfo.Add(new ParametersInfo(214, "Distributor4DistributionPipeDiameter", new double[] { 4, 14, 316, 516, 532 }, null, null, null, false, false, false, true, "223=4"));
            ParametersInfo.Add(new ParametersInfo(218, "Distributor4DistributionPipeLength", null, 0, 2500, null, false, false, false, true, "223=4"));
            ParametersInfo.Add(new ParametersInfo(682, "Distributor4OrificeNumber", new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31 }, null, null, null, false, false, false, true, "223=4"));
            // DistributorCount is the parent referenced by every "223=" condition. It has no
            // conditions of its own, so the recursion in ValidateIfParameterRequired stops here.
            ParametersInfo.Add(new ParametersInfo(223, "DistributorCount", new double[] { 0, 1, 2, 3, 4 }, null, null, null, false, false, false, true, null));
            ParametersInfo.Add(new ParametersInfo(122, "DrainPanHoleDiameter", new double[] { 1, 2, 12, 34, 112, 114 }, null, null, null, false, true, true, true, "102=1"));
            ParametersInfo.Add(new ParametersInfo(102, "DrainPanInstalled", new double[] { 0, 1, 2 }, null, null, 0, false, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(1120, "DrainPanMaterial", new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 }, null, null, 0, false, true, true, true, "102=1"));
            ParametersInfo.Add(new ParametersInfo(1119, "DrainPanThickness", new double[] { 1, 2, 3, 4, 0.4, 0.5, 0.55, 0.8, 0.85, 1.2, 1.5, 2.2, 2.3, 2.35, 2.5, 2.7 }, null, null, null, false, true, true, true, "102=1"));
            ParametersInfo.Add(new ParametersInfo(1117, "DropletEliminatorInstalled", new double[] { 1, 2 }, null, null, null, false, true, false, false, null));
            ParametersInfo.Add(new ParametersInfo(75, "FinCutType", new double[] { 0, 1, 2 }, null, null, 0, false, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(6, "FinDistance", new double[] { 0, 2, 3, 4, 5, 6, 7, 8, 10, 12, 1.2, 1.6, 1.7, 1.8, 1.95, 2.1, 2.2, 2.25, 2.3, 2.4, 2.5, 2.6, 2.7, 2.8, 2.9, 3.2, 3.3, 3.4, 3.5, 3.6, 3.63, 4.2, 4.4, 4.5, 5.5 }, null, null, null, true, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(11, "FinMaterial", new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17 }, null, null, null, true, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(12, "FinThickness", new double[] { 0, 0.1, 0.11, 0.115, 0.12, 0.13, 0.14, 0.15, 0.16, 0.18, 0.2, 0.25, 0.4 }, null, null, null, true, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(14, "FinType", new double[] { 0, 1, 2, 3, 4 }, null, null, null, true, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(9, "Fluid", new double[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 }, null, null, null, true, true, false, true, null));
            // These codes are the ones CopyFromCoilInputOutput derives from the geometry name and
            // CopyToCoilInput turns back into a name.
            ParametersInfo.Add(new ParametersInfo(1, "Geometry", new double[] { 2512, 2519, 2521, 2522, 2525, 3228, 3535, 3833, 3866, 4035 }, null, null, null, true, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(237, "HR", null, 0, 10000, null, false, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(132, "LDmax", null, 0, 21000, null, false, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(5, "LengthFinned", null, 0, 20000, null, true, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(92, "Manifold1InletBrassType", null, 1, 156, null, false, true, false, false, "147=5"));
            // The manifold diameter lists contain every code that GetManifoldIFSValue returns, so
            // a diameter converted from CoilOutput passes the list check. An unmapped diameter
            // becomes null instead and fails as a missing value wherever the entry is required.
            ParametersInfo.Add(new ParametersInfo(145, "Manifold1InletConnectionPipe2Diameter", new double[] { 1, 2, 3, 4, 5, 10, 12, 14, 15, 16, 18, 19, 22, 24, 28, 34, 35, 42, 54, 66, 76, 80, 92, 105, 108, 112, 114, 133, 212, 7.937, 9.525, 15.875, 47.625, 79.375, 12.1, 12.7, 6.35 }, null, null, null, false, true, true, false, "67=6,7,8"));
            ParametersInfo.Add(new ParametersInfo(183, "Manifold1InletConnectionPipe2Length", null, 0, 500, null, false, true, true, false, "67=6,7,8"));
            ParametersInfo.Add(new ParametersInfo(29, "Manifold1InletConnectionPipeDiameter", new double[] { 1, 2, 3, 4, 5, 10, 12, 14, 15, 16, 18, 19, 22, 24, 28, 34, 35, 42, 54, 66, 76, 80, 92, 105, 108, 112, 114, 133, 212, 7.937, 9.525, 15.875, 47.625, 79.375, 12.1, 12.7, 6.35 }, null, null, null, false, true, true, false, "67=0,1,2,6,7,8"));
            ParametersInfo.Add(new ParametersInfo(108, "Manifold1InletConnectionPipeLength", null, 0, 500, null, false, true, true, false, "67=0,1,2,6,7,8"));
            ParametersInfo.Add(new ParametersInfo(77, "Manifold1InletConnectionType", new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 10 }, null, null, 0, false, true, false, false, "15=0,1,2,3,4,5,6"));
            ParametersInfo.Add(new ParametersInfo(78, "Manifold1InletCouplingType", null, 1, 127, null, false, true, false, false, "77=6"));
            ParametersInfo.Add(new ParametersInfo(105, "Manifold1InletFlangeType", null, 1, 67, null, false, true, false, false, "77=3,4,5"));
            ParametersInfo.Add(new ParametersInfo(28, "Manifold1InletMainPipeDiameter", new double[] { 1, 2, 3, 4, 5, 10, 12, 14, 15, 16, 18, 19, 22, 24, 28, 34, 35, 42, 54, 66, 76, 80, 92, 105, 108, 112, 114, 133, 212, 7.937, 9.525, 15.875, 47.625, 79.375, 12.1, 12.7, 6.35 }, null, null, null, false, true, true, false, "67=0,1,2,3,4,6,7,8"));
            // Manifold1InletType (67) depends on ManifoldSetsCount itself, and its value selects
            // which Manifold1 inlet pipe entries above are demanded. A value of 6 demands the
            // connection pipe, the second connection pipe and the main pipe, while 3 demands only
            // the main pipe diameter.
            ParametersInfo.Add(new ParametersInfo(67, "Manifold1InletType", null, 0, 8, 0, false, true, true, false, "121=1,2,3,4"));
            ParametersInfo.Add(new ParametersInfo(93, "Manifold1OutletBrassType", null, 1, 156, null, false, true, false, false, "152=5"));
            ParametersInfo.Add(new ParametersInfo(146, "Manifold1OutletConnectionPipe2Diameter", new double[] { 1, 2, 3, 4, 5, 10, 12, 14, 15, 16, 18, 19, 22, 24, 28, 34, 35, 42, 54, 66, 76, 80, 92, 105, 108, 112, 114, 133, 212, 7.937, 9.525, 15.875, 47.625, 79.375, 12.1, 12.7, 6.35 }, null, null, null, false, true, true, true, "74=6,7,8"));
            ParametersInfo.Add(new ParametersInfo(184, "Manifold1OutletConnectionPipe2Length", null, 0, 500, null, false, true, true, true, "74=6,7,8"));
            ParametersInfo.Add(new ParametersInfo(30, "Manifold1OutletConnectionPipeDiameter", new double[] { 1, 2, 3, 4, 5, 10, 12, 14, 15, 16, 18, 19, 22, 24, 28, 34, 35, 42, 54, 66, 76, 80, 92, 105, 108, 112, 114, 133, 212, 7.937, 9.525, 15.875, 47.625, 79.375, 12.1, 12.7, 6.35 }, null, null, null, false, true, true, true, "74=0,1,2,6,7,8"));
            ParametersInfo.Add(new ParametersInfo(110, "Manifold1OutletConnectionPipeLength", null, 0, 500, null, false, true, true, true, "74=0,1,2,6,7,8"));
            ParametersInfo.Add(new ParametersInfo(79, "Manifold1OutletConnectionType", new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 10 }, null, null, 0, false, true, false, false, "15=0,1,2,3,4,5,6"));
            ParametersInfo.Add(new ParametersInfo(80, "Manifold1OutletCouplingType", null, 1, 127, null, false, true, false, false, "79=6"));
            ParametersInfo.Add(new ParametersInfo(106, "Manifold1OutletFlangeType", null, 1, 67, null, false, true, false, false, "79=3,4,5"));
            ParametersInfo.Add(new ParametersInfo(31, "Manifold1OutletMainPipeDiameter", new double[] { 1, 2, 3, 4, 5, 10, 12, 14, 15, 16, 18, 19, 22, 24, 28, 34, 35, 42, 54, 66, 76, 80, 92, 105, 108, 112, 114, 133, 212, 7.937, 9.525, 15.875, 47.625, 79.375, 12.1, 12.7, 6.35 }, null, null, null, false, true, true, true, "74=0,1,2,3,4,6,7,8"));
            ParametersInfo.Add(new ParametersInfo(74, "Manifold1OutletType", null, 0, 8, 0, false, true, true, true, "121=1,2,3,4"));
            ParametersInfo.Add(new ParametersInfo(141, "Manifold1PassCount", null, 0, 100, null, false, true, true, true, "121=1,2,3,4"));
            ParametersInfo.Add(new ParametersInfo(177, "Manifold2InletBrassType", null, 1, 156, null, false, true, false, false, "147=5"));
            ParametersInfo.Add(new ParametersInfo(153, "Manifold2InletConnectionPipe2Diameter", new double[] { 1, 2, 3, 4, 5, 10, 12, 14, 15, 16, 18, 19, 22, 24, 28, 34, 35, 42, 54, 66, 76, 80, 92, 105, 108, 112, 114, 133, 212, 7.937, 9.525, 15.875, 47.625, 79.375, 12.1, 12.7, 6.35 }, null, null, null, false, true, true, false, "147=6,7,8"));
            ParametersInfo.Add(new ParametersInfo(187, "Manifold2InletConnectionPipe2Length", null, 0, 500, null, false, true, true, false, "147=6,7,8"));
            // Here the conditions chain. This entry needs Manifold2InletType (147) in its list and
            // a ManifoldSetsCount of 2 to 4. Entry 147 in turn needs ManifoldsAreEqualToFirst
            // (205) to be 2, and 205 needs the set count again, so the check recurses through
            // three levels.
            ParametersInfo.Add(new ParametersInfo(118, "Manifold2InletConnectionPipeDiameter", new double[] { 1, 2, 3, 4, 5, 10, 12, 14, 15, 16, 18, 19, 22, 24, 28, 34, 35, 42, 54, 66, 76, 80, 92, 105, 108, 112, 114, 133, 212, 7.937, 9.525, 15.875, 47.625, 79.375, 12.1, 12.7, 6.35 }, null, null, null, false, true, true, false, "147=0,1,2,6,7,8;121=2,3,4"));
            ParametersInfo.Add(new ParametersInfo(186, "Manifold2InletConnectionPipeLength", null, 0, 500, null, false, true, true, false, null));
            // All three conditions must hold: ManifoldMaterial (15) must be between 0 and 6,
            // ManifoldSetsCount must be 2 to 4, and ManifoldsAreEqualToFirst must be 2.
            ParametersInfo.Add(new ParametersInfo(159, "Manifold2InletConnectionType", null, 0, 8, 0, false, true, false, false, "15=0,1,2,3,4,5,6;121=2,3,4;205=2"));
            ParametersInfo.Add(new ParametersInfo(171, "Manifold2InletCouplingType", null, 1, 127, null, false, true, false, false, "159=6"));
            ParametersInfo.Add(new ParametersInfo(165, "Manifold2InletFlangeType", null, 1, 67, null, false, true, false, false, "159=3,4,5"));
            ParametersInfo.Add(new ParametersInfo(117, "Manifold2InletMainPipeDiameter", new double[] { 1, 2, 3, 4, 5, 10, 12, 14, 15, 16, 18, 19, 22, 24, 28, 34, 35, 42, 54, 66, 76, 80, 92, 105, 108, 112, 114, 133, 212, 7.937, 9.525, 15.875, 47.625, 79.375, 12.1, 12.7, 6.35 }, null, null, null, false, true, true, false, "147=0,1,2,3,4,6,7,8;121=2,3,4"));
            ParametersInfo.Add(new ParametersInfo(147, "Manifold2InletType", null, 0, 8, 0, false, true, true, false, "121=2,3,4;205=2"));
            ParametersInfo.Add(new ParametersInfo(178, "Manifold2OutletBrassType", null, 1, 156, null, false, true, false, false, "148=5"));
            ParametersInfo.Add(new ParametersInfo(154, "Manifold2OutletConnectionPipe2Diameter", new double[] { 1, 2, 3, 4, 5, 10, 12, 14, 15, 16, 18, 19, 22, 24, 28, 34, 35, 42, 54, 66, 76, 80, 92, 105, 108, 112, 114, 133, 212, 7.937, 9.525, 15.875, 47.625, 79.375, 12.1, 12.7, 6.35 }, null, null, null, false, true, true, true, "148=6,7,8"));
            ParametersInfo.Add(new ParametersInfo(190, "Manifold2OutletConnectionPipe2Length", null, 0, 500, null, false, true, true, true, "148=6,7,8"));
            ParametersInfo.Add(new ParametersInfo(120, "Manifold2OutletConnectionPipeDiameter", new double[] { 1, 2, 3, 4, 5, 10, 12, 14, 15, 16, 18, 19, 22, 24, 28, 34, 35, 42, 54, 66, 76, 80, 92, 105, 108, 112, 114, 133, 212, 7.937, 9.525, 15.875, 47.625, 79.375, 12.1, 12.7, 6.35 }, null, null, null, false, true, true, true, "148=0,1,2,6,7,8;121=2,3,4"));
            ParametersInfo.Add(new ParametersInfo(189, "Manifold2OutletConnectionPipeLength", null, 0, 500, null, false, true, true, true, "148=0,1,2,6,7,8"));
            ParametersInfo.Add(new ParametersInfo(160, "Manifold2OutletConnectionType", null, 0, 8, 0, false, true, false, false, "15=0,1,2,3,4,5,6;121=2,3,4;205=2"));
            ParametersInfo.Add(new ParametersInfo(172, "Manifold2OutletCouplingType", null, 1, 127, null, false, true, false, false, "160=6"));
            ParametersInfo.Add(new ParametersInfo(166, "Manifold2OutletFlangeType", null, 1, 67, null, false, true, false, false, "160=3,4,5"));
            ParametersInfo.Add(new ParametersInfo(119, "Manifold2OutletMainPipeDiameter", new double[] { 1, 2, 3, 4, 5, 10, 12, 14, 15, 16, 18, 19, 22, 24, 28, 34, 35, 42, 54, 66, 76, 80, 92, 105, 108, 112, 114, 133, 212, 7.937, 9.525, 15.875, 47.625, 79.375, 12.1, 12.7, 6.35 }, null, null, null, false, true, true, true, "148=0,1,2,3,4,6,7,8;121=2,3,4"));
            ParametersInfo.Add(new ParametersInfo(148, "Manifold2OutletType", null, 0, 8, 0, false, true, true, true, "121=2,3,4;205=2"));
            ParametersInfo.Add(new ParametersInfo(142, "Manifold2PassCount", null, 0, 100, null, false, true, true, true, "121=2,3,4"));
            ParametersInfo.Add(new ParametersInfo(179, "Manifold3InletBrassType", null, 1, 156, null, false, true, false, false, "149=5"));
            ParametersInfo.Add(new ParametersInfo(156, "Manifold3InletConnectionPipe2Diameter", new double[] { 1, 2, 3, 4, 5, 10, 12, 14, 15, 16, 18, 19, 22, 24, 28, 34, 35, 42, 54, 66, 76, 80, 92, 105, 108, 112, 114, 133, 212, 7.937, 9.525, 15.875, 47.625, 79.375, 12.1, 12.7, 6.35 }, null, null, null, false, true, true, false, "149=6,7,8"));
            ParametersInfo.Add(new ParametersInfo(193, "Manifold3InletConnectionPipe2Length", null, 0, 500, null, false, true, true, false, "149=6,7,8"));
            ParametersInfo.Add(new ParametersInfo(134, "Manifold3InletConnectionPipeDiameter", new double[] { 1, 2, 3, 4, 5, 10, 12, 14, 15, 16, 18, 19, 22, 24, 28, 34, 35, 42, 54, 66, 76, 80, 92, 105, 108, 112, 114, 133, 212, 7.937, 9.525, 15.875, 47.625, 79.375, 12.1, 12.7, 6.35 }, null, null, null, false, true, false, false, "149=0,1,2,6,7,8;121=3,4"));
            ParametersInfo.Add(new ParametersInfo(192, "Manifold3InletConnectionPipeLength", null, 0, 500, null, false, true, true, false, null));
            ParametersInfo.Add(new ParametersInfo(161, "Manifold3InletConnectionType", null, 0, 8, 0, false, true, false, false, "121=3,4;205=2"));
            ParametersInfo.Add(new ParametersInfo(173, "Manifold3InletCouplingType", null, 1, 127, null, false, true, false, false, "161=6"));
            ParametersInfo.Add(new ParametersInfo(167, "Manifold3InletFlangeType", null, 1, 67, null, false, true, false, false, "161=3,4,5"));
            ParametersInfo.Add(new ParametersInfo(133, "Manifold3InletMainPipeDiameter", new double[] { 1, 2, 3, 4, 5, 10, 12, 14, 15, 16, 18, 19, 22, 24, 28, 34, 35, 42, 54, 66, 76, 80, 92, 105, 108, 112, 114, 133, 212, 7.937, 9.525, 15.875, 47.625, 79.375, 12.1, 12.7, 6.35 }, null, null, null, false, true, true, false, "149=0,1,2,3,4,6,7,8;121=3,4"));
            ParametersInfo.Add(new ParametersInfo(149, "Manifold3InletType", null, 0, 8, 0, false, true, true, false, "121=3,4;205=2"));
            ParametersInfo.Add(new ParametersInfo(180, "Manifold3OutletBrassType", null, 1, 156, null, false, true, false, false, "150=5"));
            ParametersInfo.Add(new ParametersInfo(155, "Manifold3OutletConnectionPipe2Diameter", new double[] { 1, 2, 3, 4, 5, 10, 12, 14, 15, 16, 18, 19, 22, 24, 28, 34, 35, 42, 54, 66, 76, 80, 92, 105, 108, 112, 114, 133, 212, 7.937, 9.525, 15.875, 47.625, 79.375, 12.1, 12.7, 6.35 }, null, null, null, false, true, true, true, "150=6,7,8"));
            ParametersInfo.Add(new ParametersInfo(196, "Manifold3OutletConnectionPipe2Length", null, 0, 500, null, false, true, true, true, "150=6,7,8"));
            ParametersInfo.Add(new ParametersInfo(136, "Manifold3OutletConnectionPipeDiameter", new double[] { 1, 2, 3, 4, 5, 10, 12, 14, 15, 16, 18, 19, 22, 24, 28, 34, 35, 42, 54, 66, 76, 80, 92, 105, 108, 112, 114, 133, 212, 7.937, 9.525, 15.875, 47.625, 79.375, 12.1, 12.7, 6.35 }, null, null, null, false, true, true, true, "150=0,1,2,6,7,8;121=3,4"));
            ParametersInfo.Add(new ParametersInfo(195, "Manifold3OutletConnectionPipeLength", null, 0, 500, null, false, true, true, true, "150=0,1,2,4,5,6,7,8"));
            ParametersInfo.Add(new ParametersInfo(162, "Manifold3OutletConnectionType", null, 0, 8, 0, false, true, false, false, "121=3,4;205=2"));
            ParametersInfo.Add(new ParametersInfo(174, "Manifold3OutletCouplingType", null, 1, 127, null, false, true, false, false, "162=6"));
            ParametersInfo.Add(new ParametersInfo(168, "Manifold3OutletFlangeType", null, 1, 67, null, false, true, false, false, "162=3,4,5"));
            ParametersInfo.Add(new ParametersInfo(135, "Manifold3OutletMainPipeDiameter", new double[] { 1, 2, 3, 4, 5, 10, 12, 14, 15, 16, 18, 19, 22, 24, 28, 34, 35, 42, 54, 66, 76, 80, 92, 105, 108, 112, 114, 133, 212, 7.937, 9.525, 15.875, 47.625, 79.375, 12.1, 12.7, 6.35 }, null, null, null, false, true, true, true, "150=0,1,2,3,4,6,7,8;121=3,4"));
            ParametersInfo.Add(new ParametersInfo(150, "Manifold3OutletType", null, 0, 8, null, false, true, true, true, "121=3,4;205=2"));
            ParametersInfo.Add(new ParametersInfo(143, "Manifold3PassCount", null, 0, 100, null, false, true, true, true, "121=3,4"));
            ParametersInfo.Add(new ParametersInfo(181, "Manifold4InletBrassType", null, 1, 156, null, false, true, false, false, "151=5"));
            ParametersInfo.Add(new ParametersInfo(157, "Manifold4InletConnectionPipe2Diameter", new double[] { 1, 2, 3, 4, 5, 10, 12, 14, 15, 16, 18, 19, 22, 24, 28, 34, 35, 42, 54, 66, 76, 80, 92, 105, 108, 112, 114, 133, 212, 7.937, 9.525, 15.875, 47.625, 79.375, 12.1, 12.7, 6.35 }, null, null, null, false, true, true, false, "151=6,7,8"));
            ParametersInfo.Add(new ParametersInfo(199, "Manifold4InletConnectionPipe2Length", null, 0, 500, null, false, true, true, false, null));
            ParametersInfo.Add(new ParametersInfo(138, "Manifold4InletConnectionPipeDiameter", new double[] { 1, 2, 3, 4, 5, 10, 12, 14, 15, 16, 18, 19, 22, 24, 28, 34, 35, 42, 54, 66, 76, 80, 92, 105, 108, 112, 114, 133, 212, 7.937, 9.525, 15.875, 47.625, 79.375, 12.1, 12.7, 6.35 }, null, null, null, false, true, true, false, "151=0,1,2,6,7,8;121=4"));
            ParametersInfo.Add(new ParametersInfo(198, "Manifold4InletConnectionPipeLength", null, 0, 500, null, false, true, true, false, null));
            ParametersInfo.Add(new ParametersInfo(163, "Manifold4InletConnectionType", null, 0, 8, 0, false, true, false, false, "121=4;205=2"));
            ParametersInfo.Add(new ParametersInfo(175, "Manifold4InletCouplingType", null, 1, 127, null, false, true, false, false, "163=6"));
            ParametersInfo.Add(new ParametersInfo(169, "Manifold4InletFlangeType", null, 1, 67, null, false, true, false, false, "163=3,4,5"));
            ParametersInfo.Add(new ParametersInfo(137, "Manifold4InletMainPipeDiameter", new double[] { 1, 2, 3, 4, 5, 10, 12, 14, 15, 16, 18, 19, 22, 24, 28, 34, 35, 42, 54, 66, 76, 80, 92, 105, 108, 112, 114, 133, 212, 7.937, 9.525, 15.875, 47.625, 79.375, 12.1, 12.7, 6.35 }, null, null, null, false, true, true, false, "151=0,1,2,3,4,6,7,8;121=4"));
            ParametersInfo.Add(new ParametersInfo(151, "Manifold4InletType", null, 0, 8, 0, false, true, true, false, "121=4;205=2"));
            ParametersInfo.Add(new ParametersInfo(182, "Manifold4OutletBrassType", null, 1, 156, null, false, true, false, false, "152=5"));
            ParametersInfo.Add(new ParametersInfo(158, "Manifold4OutletConnectionPipe2Diameter", new double[] { 1, 2, 3, 4, 5, 10, 12, 14, 15, 16, 18, 19, 22, 24, 28, 34, 35, 42, 54, 66, 76, 80, 92, 105, 108, 112, 114, 133, 212, 7.937, 9.525, 15.875, 47.625, 79.375, 12.1, 12.7, 6.35 }, null, null, null, false, true, true, true, "152=6,7,8"));
            ParametersInfo.Add(new ParametersInfo(202, "Manifold4OutletConnectionPipe2Length", null, 0, 500, null, false, true, true, true, "152=6,7,8"));
            ParametersInfo.Add(new ParametersInfo(140, "Manifold4OutletConnectionPipeDiameter", new double[] { 1, 2, 3, 4, 5, 10, 12, 14, 15, 16, 18, 19, 22, 24, 28, 34, 35, 42, 54, 66, 76, 80, 92, 105, 108, 112, 114, 133, 212, 7.937, 9.525, 15.875, 47.625, 79.375, 12.1, 12.7, 6.35 }, null, null, null, false, true, true, true, "152=0,1,2,6,7,8;121=4"));
            ParametersInfo.Add(new ParametersInfo(201, "Manifold4OutletConnectionPipeLength", null, 0, 500, null, false, true, true, true, "152=0,1,2,4,5,6,7,8"));
            ParametersInfo.Add(new ParametersInfo(164, "Manifold4OutletConnectionType", null, 0, 8, 0, false, true, false, false, "121=4;205=2"));
            ParametersInfo.Add(new ParametersInfo(176, "Manifold4OutletCouplingType", null, 1, 127, null, false, true, false, false, "164=6"));
            ParametersInfo.Add(new ParametersInfo(170, "Manifold4OutletFlangeType", null, 1, 67, null, false, true, false, false, "164=3,4,5"));
            ParametersInfo.Add(new ParametersInfo(139, "Manifold4OutletMainPipeDiameter", new double[] { 1, 2, 3, 4, 5, 10, 12, 14, 15, 16, 18, 19, 22, 24, 28, 34, 35, 42, 54, 66, 76, 80, 92, 105, 108, 112, 114, 133, 212, 7.937, 9.525, 15.875, 47.625, 79.375, 12.1, 12.7, 6.35 }, null, null, null, false, true, true, true, "152=0,1,2,3,4,6,7,8;121=4"));
            ParametersInfo.Add(new ParametersInfo(152, "Manifold4OutletType", null, 0, 8, 0, false, true, true, true, "121=4;205=2"));
            ParametersInfo.Add(new ParametersInfo(144, "Manifold4PassCount", null, 0, 100, null, false, true, true, true, "121=4"));
            ParametersInfo.Add(new ParametersInfo(71, "ManifoldBraceletInstalled", new double[] { 0, 1, 2 }, null, null, 0, false, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(16, "ManifoldConnectionPipeDiameter", new double[] { 1, 2, 3, 4, 5, 12, 34, 38, 112, 114, 212, 516 }, null, null, null, true, false, false, false, null));
            ParametersInfo.Add(new ParametersInfo(1109, "ManifoldConnectionPipeLength", new double[] { 150, 200 }, null, null, 150, true, false, false, false, null));
            ParametersInfo.Add(new ParametersInfo(203, "ManifoldExtraCircuitCount", null, 0, 500, null, false, false, true, false, "14=1"));
            ParametersInfo.Add(new ParametersInfo(114, "ManifoldExtraInstalled", new double[] { 1, 2 }, null, null, null, false, false, true, false, "121=1"));
            ParametersInfo.Add(new ParametersInfo(238, "ManifoldExtraPassCount", null, 1, 100, null, false, false, true, false, "114=1"));
            ParametersInfo.Add(new ParametersInfo(310, "ManifoldExtraPipeDiameter", new double[] { 10, 18, 19, 22, 28, 34, 35, 42, 54, 66, 80, 92, 105, 108, 9525, 15875, 79375, 12.7 }, null, null, null, false, false, true, false, "114=1"));
            ParametersInfo.Add(new ParametersInfo(100, "ManifoldInletPurgerInstalled", new double[] { 0, 1, 2 }, null, null, 0, false, true, false, false, null));
            // Both Manifold1 inlet type (67) and outlet type (74) must be in their lists, so a
            // value of 5 in either drops ManifoldMaterial and every entry that depends on it, such
            // as the connection types 77 and 79. For OrderType 0 both conditions are skipped,
            // because 67 and 74 are not flagged for that type, so ManifoldMaterial stays required
            // there.
            ParametersInfo.Add(new ParametersInfo(15, "ManifoldMaterial", new double[] { 0, 1, 2, 3, 4, 5, 6 }, null, null, 0, true, true, true, true, "67=0,1,2,3,4,6,7,8;74=0,1,2,3,4,6,7,8"));
            ParametersInfo.Add(new ParametersInfo(101, "ManifoldOutletDrainTapInstalled", new double[] { 0, 1, 2 }, null, null, 0, false, true, false, false, null));
            ParametersInfo.Add(new ParametersInfo(205, "ManifoldsAreEqualToFirst", new double[] { 1, 2 }, null, null, null, false, true, true, true, "121=2,3,4"));
            ParametersInfo.Add(new ParametersInfo(111, "ManifoldsConnectedWithBar", new double[] { 0, 1, 2 }, null, null, 0, false, true, false, false, null));
            // The value of ManifoldSetsCount, from 0 to 4, decides through the "121=" conditions
            // which ManifoldN, CircuitCountManifoldN and ManifoldsAreEqualToFirst entries are
            // demanded.
            ParametersInfo.Add(new ParametersInfo(121, "ManifoldSetsCount", new double[] { 0, 1, 2, 3, 4 }, null, null, 1, false, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(41, "PaintMaterial", new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 13 }, null, null, 0, true, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(99, "PaintType", new double[] { 0, 1, 2, 3 }, null, null, 0, true, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(1001, "PlateBackProtectionMaterial", new double[] { 1, 2, 3, 4, 5, 6 }, null, null, null, false, true, true, true, "96=1"));
            ParametersInfo.Add(new ParametersInfo(1006, "PlateBackProtectionThickness", new double[] { 0, 0.4, 0.5, 0.55, 0.8, 0.85, 1, 1.2, 1.5, 2, 2.2, 2.3, 2.35, 2.5, 2.7, 3, 4 }, null, null, null, false, true, true, true, "96=1"));
            ParametersInfo.Add(new ParametersInfo(129, "PlateBottomHeight", new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40, 41, 42, 43, 44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 65, 75, 78, 100, 999 }, null, null, 0, false, true, true, true, "224=1,3"));
            ParametersInfo.Add(new ParametersInfo(61, "PlateByPassInstalled", new double[] { 0, 1, 2 }, null, null, 0, false, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(64, "PlateByPassRodInstalled", new double[] { 0, 1, 2 }, null, null, 0, false, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(1000, "PlateCoverFrontMaterial", new double[] { 1, 2, 3, 4, 5, 6 }, null, null, null, false, true, true, true, "68=1"));
            ParametersInfo.Add(new ParametersInfo(1005, "PlateCoverFrontThickness", new double[] { 0.4, 0.5, 0.55, 0.8, 0.85, 1, 1.2, 1.5, 2, 2.2, 2.3, 2.35, 2.5, 2.7, 3, 4 }, null, null, null, false, true, true, true, "68=1"));
            ParametersInfo.Add(new ParametersInfo(17, "PlateEndMaterial", new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, null, null, 0, true, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(18, "PlateEndThickness", new double[] { 0, 0.4, 0.5, 0.55, 0.8, 0.85, 1, 1.2, 1.5, 2, 2.2, 2.3, 2.35, 2.5, 2.7, 3, 4 }, null, null, 0, true, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(207, "PlateFanCasingDiameter", new double[] { 140, 160, 200, 250, 300, 350, 400, 450, 550, 630, 710, 800, 900, 1000, 1250, 1350, 1450 }, null, null, null, false, true, false, false, "981=1"));
            ParametersInfo.Add(new ParametersInfo(42, "PlateFanCasingInstalled", new double[] { 1, 2 }, null, null, null, false, false, true, false, null));
            ParametersInfo.Add(new ParametersInfo(981, "PlateFanCasingInstalledHC", new double[] { 0, 1, 2 }, null, null, 0, false, true, false, false, null));
            ParametersInfo.Add(new ParametersInfo(242, "PlateFanCasingMaterial", new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 }, null, null, 0, false, true, false, false, "981=1"));
            ParametersInfo.Add(new ParametersInfo(204, "PlateFanCasingOrientation", new double[] { 1, 2 }, null, null, null, false, false, true, false, "42=1"));
            ParametersInfo.Add(new ParametersInfo(243, "PlateFanCasingThickness", new double[] { 0, 0.4, 0.5, 0.55, 0.8, 0.85, 1, 1.2, 1.5, 2, 2.2, 2.3, 2.35, 2.5, 2.7, 3, 4 }, null, null, 0, false, true, false, false, "981=1"));
            ParametersInfo.Add(new ParametersInfo(206, "PlateFanCasingUpBottomPlatesCombined", new double[] { 1, 2 }, null, null, null, false, true, true, false, null));
            ParametersInfo.Add(new ParametersInfo(55, "PlateFrontBendHeight", new double[] { 0, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40, 41, 42, 43, 44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 70, 75, 80, 97, 100, 999 }, null, null, 0, false, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(96, "PlateHairpinProtectionInstalled", new double[] { 0, 1, 2 }, null, null, 0, false, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(52, "PlateIntermediateCount", new double[] { 0, 1, 2, 3, 4, 5, 6, 9 }, null, null, 0, false, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(68, "PlateManifoldProtectionInstalled", new double[] { 0, 1, 2 }, null, null, 0, false, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(56, "PlateRearBendHeight", new double[] { 0, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40, 41, 42, 43, 44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 70, 75, 80, 97, 100, 999 }, null, null, 0, false, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(21, "PlateUpBottomHeight", new double[] { 0, 15, 20, 25, 30, 35, 40 }, null, null, 0, true, false, false, false, null));
            ParametersInfo.Add(new ParametersInfo(224, "PlateUpBottomInstalled", new double[] { 1, 2 }, null, null, null, false, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(20, "PlateUpBottomMaterial", new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, null, null, 0, true, true, true, true, "224=1,3,4"));
            ParametersInfo.Add(new ParametersInfo(19, "PlateUpBottomThickness", new double[] { 0, 0.4, 0.5, 0.55, 0.7, 0.8, 0.85, 1, 1.2, 1.5, 2, 2.2, 2.3, 2.35, 2.5, 2.7, 3, 4 }, null, null, 0, true, true, true, true, "224=1,3,4"));
            ParametersInfo.Add(new ParametersInfo(130, "PlateUpperCoverHeight", new double[] { 0, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40, 41, 42, 43, 44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 65, 75, 78, 100, 999 }, null, null, 0, false, true, true, true, "224=1,2,3,4"));
            // Quantity is flagged for all four order types and has no conditions, so every order
            // needs a value from 1 to 100000.
            ParametersInfo.Add(new ParametersInfo(43, "Quantity", null, 1, 100000, 1, true, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(4, "RowCount", null, 0, 20, null, true, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(47, "TR", null, 110, 2000, null, false, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(3, "TubeCount", null, 0, 100, null, true, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(2, "TubeDiameter", new double[] { 12, 15, 38, 58, 516, 12.01 }, null, null, null, true, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(10, "TubeMaterial", new double[] { 0, 1, 2, 3, 4, 6, 7 }, null, null, null, true, true, true, true, null));
            ParametersInfo.Add(new ParametersInfo(13, "TubeThickness", new double[] { 0, 0.26, 0.28, 0.3, 0.32, 0.35, 0.4, 0.45, 0.5, 0.55, 0.635, 0.64, 0.69, 0.7, 0.8, 0.9, 1 }, null, null, null, true, true, true, true, null));
            // This forms a two-step chain. WasherIsInstalled is demanded only when
            // PlateManifoldProtectionInstalled (68) is 1, and WasherType1 and WasherType2 only
            // when WasherIsInstalled is 1 in turn.
            ParametersInfo.Add(new ParametersInfo(1141, "WasherIsInstalled", new double[] { 1, 2 }, null, null, 2, false, true, false, true, "68=1"));
            ParametersInfo.Add(new ParametersInfo(1139, "WasherType1", null, 0, 20, 0, false, true, false, true, "1141=1"));
            ParametersInfo.Add(new ParametersInfo(1140, "WasherType2", null, 0, 20, 0, false, true, false, true, "1141=1"));
            // Conditions are converted only after every entry is in the list, because each one
            // looks up other entries by IFSID, including entries added after it; entry 123, for
            // example, refers to 121, which is added much later.
            for (int i = 0; i < ParametersInfo.Count; i++)
            {
                // A failure for one entry shows a message and moves on to the next. That entry
                // keeps Requirements null and is then treated as demanded for every order type it
                // is flagged for.
                try
                {
                    ParametersInfo[i].ConvertParameterConditions(ref ParametersInfo);
                }
                catch (Exception)
                {
                    MessageBox.Show("LordeRio DLL internal error at order initialization");
                }
            }
            // The returned list becomes the static OrderParameters, so this method runs once, when
            // the Order type is first initialized.
            return ParametersInfo;
        }

        /// <summary>
        /// Adds a new order to the order list.
        /// </summary>
        public void Add(OrderData data)
        {
            // Queues the order without coil data, so Save writes CoilInput and CoilOutput rows
            // that hold only an ID for it.
            Add(data, null, null);
        }
        /// <summary>
        /// Adds a new order to the order list.
        /// Used to retrieve over all order information in the back end.
        /// </summary>
        public void Add(OrderData data, CoilInput coilInput, CoilOutput coilOutput)
        {
            // The references are stored as given, so any changes the caller makes to these objects
            // afterwards show up when Save runs. The position of the order in the list becomes its
            // 1-based ID in the saved file.
            OrderDataInternal Temp = new OrderDataInternal();
            Temp.coilInput = coilInput;
            Temp.coilOutput = coilOutput;
            Temp.orderData = data;
            this.orderDataInternal.Add(Temp);
        }

        /// <summary>
        /// remove all orders
        /// </summary>
        public void Clear()
        {
            // Empties only this instance's queue; the static parameter table is left untouched.
            this.orderDataInternal.Clear();
        }

        /// <summary>
        /// Checks if the order contains all parameters that IFS requires.
        /// </summary>
        public void Validate(OrderData data)
        {
            // Stops at the first problem by throwing an Exception whose message names the
            // parameter, so each call reports at most one error. Entries are checked in table
            // order.
            for (int i = 0; i < OrderParameters.Count; i++)
            {
                bool ParameterIsRequired = ValidateIfParameterRequired(data, OrderParameters[i]);

                // CoilName (-1) is accepted without any check.
                if (OrderParameters[i].IFSID == -1)
                {
                }
                else if (OrderParameters[i].IFSID == -3)
                {
                    //Delivery date
                    try
                    {
                        // DeliveryDate is checked for every order type and read by fixed
                        // positions: the day from characters 0-1, the month from 3-4 and the year
                        // from 6-9, so the separators at positions 2 and 5 can be any character. A
                        // null or short string, non-digits, a year outside 2000..3000, a month
                        // above 12 or a day above 31 all end in the exception below. So does a
                        // combination DateTime rejects, such as month 0 or day 31 in a 30-day
                        // month.
                        int year = Convert.ToInt32(data.DeliveryDate.Substring(6, 4));
                        int month = Convert.ToInt32(data.DeliveryDate.Substring(3, 2));
                        int day = Convert.ToInt32(data.DeliveryDate.Substring(0, 2));

                        if (year < 2000 || year >3000 || month > 12 || day > 31)
                            throw new Exception("The Date is incorrect");
                        // The DateTime is built only so that impossible dates throw; the value
                        // itself is discarded.
                        DateTime DateTemp = new DateTime(year, month, day);
                    }
                    catch (Exception)
                    {
                        throw new Exception("The order expected delivery date is incorrect");
                    }
                }
                else
                {
                    // This check runs only for entry 52 and only when PlateIntermediateCount holds
                    // a nonzero value. It then demands at least ceil(LengthFinned / 1250) plates:
                    // a finned length of 3000 gives ceil(2.4) = 3, so a count of 2 throws. A null
                    // LengthFinned converts to 0, and the check then passes. The check runs
                    // whether or not entry 52 is otherwise required.
                    if ((data.PlateIntermediateCount == null || data.PlateIntermediateCount != 0 || data.PlateIntermediateCount == null) && data.PlateIntermediateCount != null && OrderParameters[i].IFSID == 52 && data.PlateIntermediateCount < Math.Ceiling(Convert.ToDouble(data.LengthFinned) / 1250))
                        throw new Exception("The number of intermediate plates is too low, you need at least " + Math.Ceiling(Convert.ToDouble(data.LengthFinned) / 1250) + " intermediate plates");
                    if (ParameterIsRequired)
                    {
                        // Reads the OrderData property named like the entry; if no such property
                        // exists, GetProperty returns null and the call throws. Values of any
                        // numeric type are converted to double, so one comparison path serves all
                        // entries.
                        object Value = data.GetType().GetProperty(OrderParameters[i].Name).GetValue(data, null);
                        double? ValueOfData = Value == null ? (double?)null : Convert.ToDouble(Value);
                        if (ValueOfData == null)
                            throw new Exception("The order parameter \"" + OrderParameters[i].Name + "\" cannot be NULL");

                        // The range check runs only when both bounds are set, and both ends are
                        // inclusive: for CircuitCount (1..170), both 1 and 170 pass and 171 fails.
                        if (OrderParameters[i].ValueMin != null && OrderParameters[i].ValueMax != null)
                        {
                            if (ValueOfData < OrderParameters[i].ValueMin && ValueOfData != null && OrderParameters[i].ValueMin != null)
                                throw new Exception("The order parameter \"" + OrderParameters[i].Name + "\" should have a value higher or equal to " + OrderParameters[i].ValueMin + " (you entered " + ValueOfData + ")");
                            if (ValueOfData > OrderParameters[i].ValueMax && ValueOfData != null && OrderParameters[i].ValueMax != null)
                                throw new Exception("The order parameter \"" + OrderParameters[i].Name + "\" should have a value lower or equal to " + OrderParameters[i].ValueMax + " (you entered " + ValueOfData + ")");
                        }

                        // A list entry requires an exact double match, so for FinThickness a value
                        // passes only if it converts to the same double as one of the listed
                        // numbers, such as 0.115.
                        if (OrderParameters[i].Values != null)
                        {
                            bool Valid = false;
                            for (int j = 0; j < OrderParameters[i].Values.Length; j++)
                            {
                                double temphole = OrderParameters[i].Values[j];
                                if (temphole == ValueOfData && ValueOfData != null)
                                {
                                    Valid = true;
                                    break;
                                }
                            }
                            if (!Valid)
                                throw new Exception("The order parameter \"" + OrderParameters[i].Name + "\" has an invalid value (you entered " + ValueOfData + ")");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the order contains all parameters that IFS requires.
        /// </summary>
        public void Validate(OrderData data, CoilInput coilInput, CoilOutput coilOutput)
        {
            // Fills data from the coil objects first, so the coil-derived fields replace what the
            // caller set, except LDmax, TR and HR when they already hold values. Any conversion
            // failure surfaces before validation starts.
            this.CopyFromCoilInputOutput(coilInput, coilOutput, data);

            this.Validate(data);
        }

        /// <summary>
        /// Tells if the parameter should be taken into account based on the inputs
        /// </summary>
        public bool ValidateIfParameterRequired(OrderData data, ParametersInfo requirementsParameter)
        {
            // Works in two stages. First, the entry's own flag for data.OrderType must be set; an
            // OrderType outside 0..3 leaves every entry not required. Then each condition in
            // Requirements must hold. The method returns true early when the entry has no
            // conditions.
            bool ParameterIsRequired = false;
            if (data.OrderType == 0 && requirementsParameter.UsedInHCStandard)
                ParameterIsRequired = true;
            else if (data.OrderType == 1 && requirementsParameter.UsedInHCSpecial)
                ParameterIsRequired = true;
            else if (data.OrderType == 2 && requirementsParameter.UsedInCondSpecial)
                ParameterIsRequired = true;
            else if (data.OrderType == 3 && requirementsParameter.UsedInEvapSpecial)
                ParameterIsRequired = true;

            if (!ParameterIsRequired)
                return false;
            if (requirementsParameter.Requirements == null)
                return true;

            for (int i = 0; i < requirementsParameter.Requirements.Count; i++)
            {
                double? OrderDataValue = null;
                // The parent's value is read by reflection. Any failure, a missing property
                // included, is swallowed and leaves the value null, which later makes the
                // condition fail instead of throwing.
                try
                {
                    object Value = data.GetType().GetProperty(requirementsParameter.Requirements[i].Parameter.Name).GetValue(data, null);
                    if (Value != null) OrderDataValue = Convert.ToDouble(Value);
                }
                catch { }

                // A condition whose parent entry is not flagged for this order type is skipped
                // rather than failed.
                ParameterIsRequired = false;
                if (data.OrderType == 0 && requirementsParameter.Requirements[i].Parameter.UsedInHCStandard)
                    ParameterIsRequired = true;
                else if (data.OrderType == 1 && requirementsParameter.Requirements[i].Parameter.UsedInHCSpecial)
                    ParameterIsRequired = true;
                else if (data.OrderType == 2 && requirementsParameter.Requirements[i].Parameter.UsedInCondSpecial)
                    ParameterIsRequired = true;
                else if (data.OrderType == 3 && requirementsParameter.Requirements[i].Parameter.UsedInEvapSpecial)
                    ParameterIsRequired = true;

                // After this point the parent must itself be required, which is checked
                // recursively through its own conditions, and it must hold a value from this
                // condition's list. Any failure returns false at once, so the conditions combine
                // as AND. Requirement chains must end at an entry without conditions, or the
                // recursion never returns.
                if (!ParameterIsRequired)
                    continue;

                //Check if one of the parents requires it
                if (!ValidateIfParameterRequired(data, requirementsParameter.Requirements[i].Parameter))
                    return false;

                // When a required parent has no value, the child is not demanded, and the error
                // surfaces on the parent's own entry in Validate instead.
                if (OrderDataValue == null)
                    return false;
                bool InValueArray = false;
                // The comparison against the condition's list uses exact double equality. With
                // ManifoldSetsCount 1, for example, the condition "121=2,3,4" finds no match and
                // the entry is not demanded.
                for (int j = 0; j < requirementsParameter.Requirements[i].Values.Length; j++)
                {
                    if (requirementsParameter.Requirements[i].Values[j] == OrderDataValue)
                    {
                        InValueArray = true;
                        break;
                    }
                }
                if (!InValueArray)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Takes over the coil input and coil output to order data.
        /// </summary>
        /// <param name="coilInputIN">Coil input</param>
        /// <param name="coilOutputIN">Coil output</param>
        /// <param name="dataOUT">Order data</param>
        public void CopyFromCoilInputOutput(CoilInput coilInputIN, CoilOutput coilOutputIN, OrderData dataOUT)
        {
            // All three objects are required. The checks run before any field is written, so a
            // null argument leaves dataOUT untouched.
            if (coilInputIN == null)
                throw new Exception("No coil input has been given to fill the order data");
            if (coilOutputIN == null)
                throw new Exception("No coil output has been given to fill the order data");
            if (dataOUT == null)
                throw new Exception("No order data has been given to fill");

            // These seven fields are overwritten from the coil objects on every call, converted to
            // double.
            dataOUT.CircuitCount = Convert.ToDouble(coilOutputIN.CircuitCount);
            dataOUT.TubeCount = Convert.ToDouble(coilInputIN.TubeCount);
            dataOUT.LengthFinned = Convert.ToDouble(coilInputIN.Length);
            dataOUT.FinDistance = Convert.ToDouble(coilInputIN.FinDistance);
            dataOUT.FinThickness = Convert.ToDouble(coilOutputIN.FinThickness);
            dataOUT.TubeThickness = Convert.ToDouble(coilOutputIN.TubeThickness);
            dataOUT.RowCount = Convert.ToDouble(coilInputIN.RowCount);

            // LDmax, TR and HR are taken from the coil output only when the order leaves them
            // null, so values already entered on the order are kept.
            if (dataOUT.LDmax == null)
                dataOUT.LDmax = Convert.ToDouble(coilOutputIN.LDmax);
            if (dataOUT.TR == null)
                dataOUT.TR = Convert.ToDouble(coilOutputIN.TR);
            if (dataOUT.HR == null)
                dataOUT.HR = Convert.ToDouble(coilOutputIN.HR);

            // Fin material IDs map to order codes 1→0, 2→5, 3→2 and 4→3. Any other ID throws after
            // the fields above have already been written, which leaves dataOUT partly filled.
            if (coilInputIN.FinMaterialID == 1)
                dataOUT.FinMaterial = 0;
            else if (coilInputIN.FinMaterialID == 2)
                dataOUT.FinMaterial = 5;
            else if (coilInputIN.FinMaterialID == 3)
                dataOUT.FinMaterial = 2;
            else if (coilInputIN.FinMaterialID == 4)
                dataOUT.FinMaterial = 3;
            else
                throw new Exception("The selected fin material cannot be ordered");

            // Tube material IDs map 1→3 and 6→4. ID 2 maps to code 2 when the geometry name
            // contains " G" and to 0 otherwise; any other ID throws. CopyToCoilInput maps both
            // codes 0 and 2 back to ID 2 and uses code 2 to append the " G" suffix.
            if (coilInputIN.TubeMaterialID == 1)
                dataOUT.TubeMaterial = 3;
            else if (coilInputIN.TubeMaterialID == 2 && coilOutputIN.GeometryName.Contains(" G"))
                dataOUT.TubeMaterial = 2;
            else if (coilInputIN.TubeMaterialID == 2)
                dataOUT.TubeMaterial = 0;
            else if (coilInputIN.TubeMaterialID == 6)
                dataOUT.TubeMaterial = 4;
            else
                throw new Exception("The selected tube material cannot be ordered");

            // The fin type comes from a space-delimited marker in the geometry name (" C ", " F ",
            // " L " or " TES "). When none is found, FinType keeps its previous value.
            if (coilOutputIN.GeometryName.Contains(" C "))
                dataOUT.FinType = 1;
            else if (coilOutputIN.GeometryName.Contains(" F "))
                dataOUT.FinType = 2;
            else if (coilOutputIN.GeometryName.Contains(" L "))
                dataOUT.FinType = 3;
            else if (coilOutputIN.GeometryName.Contains(" TES "))
                dataOUT.FinType = 4;

            // Geometry codes are the digits of the name run together, so "M 25x19" gives 2519.
            // Both "M 25x21" and "M 25x22" give 2521, and CopyToCoilInput turns 2521 back into "M
            // 25x22". An unmatched name leaves Geometry unchanged.
            if (coilOutputIN.GeometryName.Contains("M 25x12"))
                dataOUT.Geometry = 2512;
            else if (coilOutputIN.GeometryName.Contains("M 25x19"))
                dataOUT.Geometry = 2519;
            else if (coilOutputIN.GeometryName.Contains("M 25x21"))
                dataOUT.Geometry = 2521;
            else if (coilOutputIN.GeometryName.Contains("F 25x22"))
                dataOUT.Geometry = 2522;
            else if (coilOutputIN.GeometryName.Contains("M 25x22"))
                dataOUT.Geometry = 2521;
            else if (coilOutputIN.GeometryName.Contains("M 25x25"))
                dataOUT.Geometry = 2525;
            else if (coilOutputIN.GeometryName.Contains("F 32x28"))
                dataOUT.Geometry = 3228;
            else if (coilOutputIN.GeometryName.Contains("M 35x35"))
                dataOUT.Geometry = 3535;
            else if (coilOutputIN.GeometryName.Contains("F 38x33"))
                dataOUT.Geometry = 3833;
            else if (coilOutputIN.GeometryName.Contains("F 38x66"))
                dataOUT.Geometry = 3866;
            else if (coilOutputIN.GeometryName.Contains("M 40x35"))
                dataOUT.Geometry = 4035;

            // The tube diameter code is the digits of the fraction, so "3/8" gives 38 and "5/16"
            // gives 516; these are codes in the TubeDiameter list. An unmatched name leaves the
            // field unchanged.
            if (coilOutputIN.GeometryName.Contains("1/2"))
                dataOUT.TubeDiameter = 12;
            else if (coilOutputIN.GeometryName.Contains("3/8"))
                dataOUT.TubeDiameter = 38;
            else if (coilOutputIN.GeometryName.Contains("5/8"))
                dataOUT.TubeDiameter = 58;
            else if (coilOutputIN.GeometryName.Contains("5/16"))
                dataOUT.TubeDiameter = 516;

            // Coil types 1 to 5 map to fluid codes 2, 1, 4, 4 and 3; any other type leaves Fluid
            // unchanged. CoilType 3 also turns on the distributor block at the end of this method.
            if (coilInputIN.CoilType == 1)
                dataOUT.Fluid = 2;
            else if (coilInputIN.CoilType == 2)
                dataOUT.Fluid = 1;
            else if (coilInputIN.CoilType == 3)
                dataOUT.Fluid = 4;
            else if (coilInputIN.CoilType == 4)
                dataOUT.Fluid = 4;
            else if (coilInputIN.CoilType == 5)
                dataOUT.Fluid = 3;

            // Each diameter is converted once and reused for every manifold set. An unmapped
            // diameter gives null, which Validate later reports as a missing value wherever the
            // entry is required.
            double? lManifoldDiameterInlet = GetManifoldIFSValue(coilOutputIN.ManifoldDiameterInlet);
            double? lManifoldDiameterOutlet = GetManifoldIFSValue(coilOutputIN.ManifoldDiameterOutlet);

            dataOUT.Manifold1InletConnectionPipeDiameter = lManifoldDiameterInlet;
            dataOUT.Manifold1OutletConnectionPipeDiameter = lManifoldDiameterOutlet;
            dataOUT.Manifold1InletMainPipeDiameter = lManifoldDiameterInlet;
            dataOUT.Manifold1OutletMainPipeDiameter = lManifoldDiameterOutlet;
            dataOUT.ManifoldConnectionPipeDiameter = dataOUT.Manifold1InletConnectionPipeDiameter;
            dataOUT.ManifoldConnectionPipeDiameter = dataOUT.Manifold1OutletConnectionPipeDiameter;
            // ManifoldSetsCount is raised from 0 to 1, so the division below never divides by
            // zero. The branches that follow test the coil's own count, so a coil with 0 sets
            // fills manifold 1 only.
            dataOUT.ManifoldSetsCount = coilInputIN.ManifoldSetCount;
            if (dataOUT.ManifoldSetsCount == 0)
                dataOUT.ManifoldSetsCount = 1;

            // Only the sets up to the coil's count are filled; entries for higher sets keep
            // whatever values they had.
            if (coilInputIN.ManifoldSetCount >= 2)
            {
                dataOUT.Manifold2InletMainPipeDiameter = lManifoldDiameterInlet;
                dataOUT.Manifold2OutletMainPipeDiameter = lManifoldDiameterOutlet;
                dataOUT.Manifold2InletConnectionPipeDiameter = lManifoldDiameterInlet;
                dataOUT.Manifold2InletConnectionPipeDiameter = lManifoldDiameterInlet;
                dataOUT.Manifold2OutletConnectionPipeDiameter = lManifoldDiameterOutlet;
            }

            if (coilInputIN.ManifoldSetCount >= 3)
            {
                dataOUT.Manifold3InletMainPipeDiameter = lManifoldDiameterInlet;
                dataOUT.Manifold3OutletMainPipeDiameter = lManifoldDiameterOutlet;
                dataOUT.Manifold3InletConnectionPipeDiameter = lManifoldDiameterInlet;
                dataOUT.Manifold3OutletConnectionPipeDiameter = lManifoldDiameterOutlet;
            }

            if (coilInputIN.ManifoldSetCount >= 4)
            {
                dataOUT.Manifold4InletMainPipeDiameter = lManifoldDiameterInlet;
                dataOUT.Manifold4OutletMainPipeDiameter = lManifoldDiameterOutlet;
                dataOUT.Manifold4InletConnectionPipeDiameter = lManifoldDiameterInlet;
                dataOUT.Manifold4OutletConnectionPipeDiameter = lManifoldDiameterOutlet;
            }

            // Circuits are split evenly and rounded down: 25 circuits over 2 sets give 12.5, which
            // is stored as 12 for each set, and the remainder is not assigned to any set.
            int lCircuitsPerManifoldSet = Convert.ToInt32(Math.Floor(coilOutputIN.CircuitCount / dataOUT.ManifoldSetsCount.Value));
            dataOUT.CircuitCountManifold1 = lCircuitsPerManifoldSet;
            if (coilInputIN.ManifoldSetCount >= 2)
                dataOUT.CircuitCountManifold2 = lCircuitsPerManifoldSet;
            if (coilInputIN.ManifoldSetCount >= 3)
                dataOUT.CircuitCountManifold3 = lCircuitsPerManifoldSet;
            if (coilInputIN.ManifoldSetCount >= 4)
                dataOUT.CircuitCountManifold4 = lCircuitsPerManifoldSet;

            // The pass count is rounded down and copied unchanged to every filled set.
            dataOUT.Manifold1PassCount = Math.Floor(coilOutputIN.PassCount);
            if (coilInputIN.ManifoldSetCount >= 2)
                dataOUT.Manifold2PassCount = dataOUT.Manifold1PassCount;
            if (coilInputIN.ManifoldSetCount >= 3)
                dataOUT.Manifold3PassCount = dataOUT.Manifold1PassCount;
            if (coilInputIN.ManifoldSetCount >= 4)
                dataOUT.Manifold4PassCount = dataOUT.Manifold1PassCount;

            // DistributorCount takes the coil's own set count. Each distributor up to that count
            // gets the same pipe diameter, orifice number and circuit count as the first.
            if (coilInputIN.CoilType == 3)
            {
                dataOUT.DistributorCount = coilInputIN.ManifoldSetCount;
                dataOUT.Distributor1DistributionPipeDiameter = GetDistributorPipeDiameter(coilOutputIN.DistributorTubeDiameter);
                if (coilInputIN.ManifoldSetCount >= 2)
                    dataOUT.Distributor2DistributionPipeDiameter = GetDistributorPipeDiameter(coilOutputIN.DistributorTubeDiameter);
                if (coilInputIN.ManifoldSetCount >= 3)
                    dataOUT.Distributor3DistributionPipeDiameter = GetDistributorPipeDiameter(coilOutputIN.DistributorTubeDiameter);
                if (coilInputIN.ManifoldSetCount >= 4)
                    dataOUT.Distributor4DistributionPipeDiameter = GetDistributorPipeDiameter(coilOutputIN.DistributorTubeDiameter);

                // The nozzle number is rounded down, so 7.6 is stored as 7.
                dataOUT.Distributor1OrificeNumber = Math.Floor(coilOutputIN.DistributorNozzleNumber);
                if (coilInputIN.ManifoldSetCount >= 2)
                    dataOUT.Distributor2OrificeNumber = dataOUT.Distributor1OrificeNumber;
                if (coilInputIN.ManifoldSetCount >= 3)
                    dataOUT.Distributor3OrificeNumber = dataOUT.Distributor1OrificeNumber;
                if (coilInputIN.ManifoldSetCount >= 4)
                    dataOUT.Distributor4OrificeNumber = dataOUT.Distributor1OrificeNumber;

                dataOUT.Distributor1CircuitCount = lCircuitsPerManifoldSet;
                if (coilInputIN.ManifoldSetCount >= 2)
                    dataOUT.Distributor2CircuitCount = lCircuitsPerManifoldSet;
                if (coilInputIN.ManifoldSetCount >= 3)
                    dataOUT.Distributor3CircuitCount = lCircuitsPerManifoldSet;
                if (coilInputIN.ManifoldSetCount >= 4)
                    dataOUT.Distributor4CircuitCount = lCircuitsPerManifoldSet;
            }
        }

        /// <summary>
        /// Converts lorderio dll units to IFS system
        /// </summary>
        private double? GetManifoldIFSValue(double LordeRioDLLManifoldValue)
        {
            // Maps a manifold diameter from the coil output to its order code by exact double
            // equality, for example 48.3 → 112 and 15.88 → 15.875. Any other value, including one
            // that differs only by rounding, returns null. GetManifoldLordeRioDLLValue holds the
            // inverse table, and the two must change together.
            if (LordeRioDLLManifoldValue == 21.3)
                return 12;
            else if (LordeRioDLLManifoldValue == 26.9)
                return 34;
            else if (LordeRioDLLManifoldValue == 33.2)
                return 1;
            else if (LordeRioDLLManifoldValue == 42.2)
                return 114;
            else if (LordeRioDLLManifoldValue == 48.3)
                return 112;
            else if (LordeRioDLLManifoldValue == 60.3)
                return 2;
            else if (LordeRioDLLManifoldValue == 76.1)
                return 212;
            else if (LordeRioDLLManifoldValue == 89.9)
                return 3;
            else if (LordeRioDLLManifoldValue == 114.3)
                return 4;
            else if (LordeRioDLLManifoldValue == 139.7)
                return 5;
            else if (LordeRioDLLManifoldValue == 12.7)
                return 12.7;
            else if (LordeRioDLLManifoldValue == 15.88)
                return 15.875;
            else if (LordeRioDLLManifoldValue == 19)
                return 19;
            else if (LordeRioDLLManifoldValue == 22)
                return 22;
            else if (LordeRioDLLManifoldValue == 28)
                return 28;
            else if (LordeRioDLLManifoldValue == 35)
                return 35;
            else if (LordeRioDLLManifoldValue == 42)
                return 42;
            else if (LordeRioDLLManifoldValue == 54)
                return 54;
            else if (LordeRioDLLManifoldValue == 66)
                return 66;
            else if (LordeRioDLLManifoldValue == 80)
                return 80;
            else if (LordeRioDLLManifoldValue == 105)
                return 105;
            else
                return null;
        }
        /// <summary>
        /// Converts lorderio dll units to IFS system
        /// </summary>
        private double? GetDistributorPipeDiameter(double LordeRioDLLDistributorValue)
        {
            // Inch values are matched within 0.00001, so small rounding differences in the coil
            // output still match, for example 0.25 → 14. Unmatched values return null.
            if (Math.Abs(LordeRioDLLDistributorValue - 0.1875) < 0.00001)
                return 316;
            else if (Math.Abs(LordeRioDLLDistributorValue - 0.3125) < 0.00001)
                return 516;
            else if (Math.Abs(LordeRioDLLDistributorValue - 0.25) < 0.00001)
                return 14;
            else if (Math.Abs(LordeRioDLLDistributorValue - 0.375) < 0.00001)
                return 4;
            else
                return null;
        }

        /// <summary>
        /// Copies all values from the order data into the frtcoil input class.
        /// </summary>
        public void CopyToCoilInput(OrderData dataIN, CoilInput coilInputOUT)
        {
            if (coilInputOUT == null)
                throw new Exception("No coil input has been given to fill");
            if (dataIN == null)
                throw new Exception("No order data has been given to fill the coil input");

            coilInputOUT.CircuitCount = Convert.ToDouble(dataIN.CircuitCount);
            coilInputOUT.TubeCount = Convert.ToDouble(dataIN.TubeCount);
            coilInputOUT.Length = Convert.ToDouble(dataIN.LengthFinned);
            coilInputOUT.FinDistance = Convert.ToDouble(dataIN.FinDistance);
            coilInputOUT.FinThickness = Convert.ToDouble(dataIN.FinThickness);
            coilInputOUT.TubeThickness = Convert.ToDouble(dataIN.TubeThickness);
            coilInputOUT.RowCount = Convert.ToDouble(dataIN.RowCount);


            // This reverses the material mapping in CopyFromCoilInputOutput. Unlike that method,
            // an unknown code here leaves the ID unchanged instead of throwing.
            if (dataIN.FinMaterial == 0)
                coilInputOUT.FinMaterialID = 1;
            else if (dataIN.FinMaterial == 5)
                coilInputOUT.FinMaterialID = 2;
            else if (dataIN.FinMaterial == 2)
                coilInputOUT.FinMaterialID = 3;
            else if (dataIN.FinMaterial == 3)
                coilInputOUT.FinMaterialID = 4;

            if (dataIN.TubeMaterial == 3)
                coilInputOUT.TubeMaterialID = 1;
            else if (dataIN.TubeMaterial == 0)
                coilInputOUT.TubeMaterialID = 2;
            else if (dataIN.TubeMaterial == 2)
                coilInputOUT.TubeMaterialID = 2;
            else if (dataIN.TubeMaterial == 4)
                coilInputOUT.TubeMaterialID = 6;

            // The geometry key is assembled as geometry, "-", tube fraction, fin letter and then G
            // or S. Geometry 2519, TubeDiameter 38, FinType 1 and TubeMaterial 0 build "M
            // 25x19-3/8 C S", which maps to GeometryID 2.
            string GeometryName = "";
            // Code 2 is the tube material that CopyFromCoilInputOutput derives from a name
            // containing " G", so it decides the suffix here.
            bool GeometryNameIsG = (dataIN.TubeMaterial == 2);
            if (dataIN.Geometry == 2512)
                GeometryName += "M 25x12";
            if (dataIN.Geometry == 2519)
                GeometryName += "M 25x19";
            if (dataIN.Geometry == 2521)
                GeometryName += "M 25x22";
            if (dataIN.Geometry == 2522)
                GeometryName += "F 25x22";
            if (dataIN.Geometry == 2525)
                GeometryName += "M 25x25";
            if (dataIN.Geometry == 3228)
                GeometryName += "F 32x28";
            if (dataIN.Geometry == 3535)
                GeometryName += "M 35x35";
            if (dataIN.Geometry == 3833)
                GeometryName += "F 38x33";
            if (dataIN.Geometry == 3866)
                GeometryName += "F 38x66";
            if (dataIN.Geometry == 4035)
                GeometryName += "M 40x35";

            if (dataIN.TubeDiameter == 12)
                GeometryName += "-1/2";
            if (dataIN.TubeDiameter == 38)
                GeometryName += "-3/8";
            if (dataIN.TubeDiameter == 58)
                GeometryName += "-5/8";
            if (dataIN.TubeDiameter == 516)
                GeometryName += "-5/16";

            if (dataIN.FinType == 1)
                GeometryName += " C";
            if (dataIN.FinType == 2)
                GeometryName += " F";
            if (dataIN.FinType == 3)
                GeometryName += " L";
            if (dataIN.FinType == 4)
                GeometryName += " TES";

            if (GeometryNameIsG)
                GeometryName += " G";
            else
                GeometryName += " S";

            // Only the listed combinations set GeometryID. Any other key, including one that lacks
            // a part because a code was not recognized, leaves GeometryID as it was.
            if (GeometryName == "M 25x19-3/8 C G")
                coilInputOUT.GeometryID = 1;
            else if (GeometryName == "M 25x19-3/8 C S")
                coilInputOUT.GeometryID = 2;
            else if (GeometryName == "M 25x19-3/8 F G")
                coilInputOUT.GeometryID = 3;
            else if (GeometryName == "M 25x19-3/8 F S")
                coilInputOUT.GeometryID = 4;
            else if (GeometryName == "F 25x22-3/8 C G")
                coilInputOUT.GeometryID = 5;
            else if (GeometryName == "F 25x22-3/8 C S")
                coilInputOUT.GeometryID = 6;
            else if (GeometryName == "F 25x22-3/8 F G")
                coilInputOUT.GeometryID = 7;
            else if (GeometryName == "F 25x22-3/8 F S")
                coilInputOUT.GeometryID = 8;
            else if (GeometryName == "F 25x22-3/8 L G")
                coilInputOUT.GeometryID = 9;
            else if (GeometryName == "F 25x22-3/8 L S")
                coilInputOUT.GeometryID = 10;
            else if (GeometryName == "F 25x22-5/16 C G")
                coilInputOUT.GeometryID = 11;
            else if (GeometryName == "F 25x22-5/16 C S")
                coilInputOUT.GeometryID = 12;
            else if (GeometryName == "F 25x22-5/16 F G")
                coilInputOUT.GeometryID = 13;
            else if (GeometryName == "F 25x22-5/16 F S")
                coilInputOUT.GeometryID = 14;
            else if (GeometryName == "F 25x22-5/16 L G")
                coilInputOUT.GeometryID = 15;
            else if (GeometryName == "F 25x22-5/16 L S")
                coilInputOUT.GeometryID = 16;
            else if (GeometryName == "M 25x22-3/8 C G")
                coilInputOUT.GeometryID = 17;
            else if (GeometryName == "M 25x22-3/8 C S")
                coilInputOUT.GeometryID = 18;
            else if (GeometryName == "M 25x22-3/8 F G")
                coilInputOUT.GeometryID = 19;
            else if (GeometryName == "M 25x22-3/8 F S")
                coilInputOUT.GeometryID = 20;
            else if (GeometryName == "M 25x22-3/8 L G")
                coilInputOUT.GeometryID = 21;
            else if (GeometryName == "M 25x22-3/8 L S")
                coilInputOUT.GeometryID = 22;
            else if (GeometryName == "M 25x12-3/8 C S")
                coilInputOUT.GeometryID = 23;
            else if (GeometryName == "M 25x12-3/8 F G")
                coilInputOUT.GeometryID = 24;
            else if (GeometryName == "M 25x12-3/8 F S")
                coilInputOUT.GeometryID = 25;
            else if (GeometryName == "M 25x12-3/8 L G")
                coilInputOUT.GeometryID = 26;
            else if (GeometryName == "M 25x12-3/8 L S")
                coilInputOUT.GeometryID = 27;
            else if (GeometryName == "M 25x25-3/8 C S")
                coilInputOUT.GeometryID = 28;
            else if (GeometryName == "M 25x25-3/8 F G")
                coilInputOUT.GeometryID = 29;
            else if (GeometryName == "M 25x25-3/8 F S")
                coilInputOUT.GeometryID = 30;
            else if (GeometryName == "M 25x25-3/8 L G")
                coilInputOUT.GeometryID = 31;
            else if (GeometryName == "M 25x25-3/8 L S")
                coilInputOUT.GeometryID = 32;
            else if (GeometryName == "F 32x28-1/2 C G")
                coilInputOUT.GeometryID = 33;
            else if (GeometryName == "F 32x28-1/2 C S")
                coilInputOUT.GeometryID = 34;
            else if (GeometryName == "F 32x28-1/2 F G")
                coilInputOUT.GeometryID = 35;
            else if (GeometryName == "F 32x28-1/2 F S")
                coilInputOUT.GeometryID = 36;
            else if (GeometryName == "F 32x28-3/8 C G")
                coilInputOUT.GeometryID = 37;
            else if (GeometryName == "F 32x28-3/8 C S")
                coilInputOUT.GeometryID = 38;
            else if (GeometryName == "F 32x28-3/8 F G")
                coilInputOUT.GeometryID = 39;
            else if (GeometryName == "F 32x28-3/8 F S")
                coilInputOUT.GeometryID = 40;
            else if (GeometryName == "F 32x28-1/2 TES G")
                coilInputOUT.GeometryID = 41;
            else if (GeometryName == "F 32x28-1/2 TES S")
                coilInputOUT.GeometryID = 42;
            else if (GeometryName == "F 38x33-1/2 C G")
                coilInputOUT.GeometryID = 43;
            else if (GeometryName == "F 38x33-1/2 C S")
                coilInputOUT.GeometryID = 44;
            else if (GeometryName == "F 38x33-1/2 F G")
                coilInputOUT.GeometryID = 45;
            else if (GeometryName == "F 38x33-1/2 F S")
                coilInputOUT.GeometryID = 46;
            else if (GeometryName == "F 38x33-5/8 C S")
                coilInputOUT.GeometryID = 47;
            else if (GeometryName == "F 38x33-5/8 F S")
                coilInputOUT.GeometryID = 48;
            else if (GeometryName == "F 38x66-5/8 F S")
                coilInputOUT.GeometryID = 49;
            else if (GeometryName == "M 40x35-1/2 C G")
                coilInputOUT.GeometryID = 50;
            else if (GeometryName == "M 40x35-1/2 C S")
                coilInputOUT.GeometryID = 51;
            else if (GeometryName == "M 40x35-1/2 F G")
                coilInputOUT.GeometryID = 52;
            else if (GeometryName == "M 40x35-1/2 F S")
                coilInputOUT.GeometryID = 53;
            else if (GeometryName == "M 40x35-5/8 C S")
                coilInputOUT.GeometryID = 54;
            else if (GeometryName == "M 40x35-5/8 F S")
                coilInputOUT.GeometryID = 55;

            // The manifold set count is raised to at least 1, as in CopyFromCoilInputOutput. Only
            // manifold 1's connection pipe diameters are converted back, and the other sets are
            // not read.
            coilInputOUT.ModeManifold = 1;
            coilInputOUT.ManifoldSetCount = Convert.ToInt32(dataIN.ManifoldSetsCount);
            if (coilInputOUT.ManifoldSetCount == 0)
                coilInputOUT.ManifoldSetCount = 1;
            coilInputOUT.ManifoldInletDiameter = GetManifoldLordeRioDLLValue(dataIN.Manifold1InletConnectionPipeDiameter);
            coilInputOUT.ManifoldOutletDiameter = GetManifoldLordeRioDLLValue(dataIN.Manifold1OutletConnectionPipeDiameter);
        }

        /// <summary>
        /// Converts IFS units to lorderio dll units.
        /// </summary>
        private double GetManifoldLordeRioDLLValue(double? IFSManifoldValue)
        {
            // This is the inverse of GetManifoldIFSValue, for example 112 → 48.3 and 15.875 →
            // 15.88. Null and unknown codes both give 0.
            if (IFSManifoldValue == null)
                return 0;
            else if (IFSManifoldValue == 12)
                return 21.3;
            else if (IFSManifoldValue == 34)
                return 26.9;
            else if (IFSManifoldValue == 1)
                return 33.2;
            else if (IFSManifoldValue == 114)
                return 42.2;
            else if (IFSManifoldValue == 112)
                return 48.3;
            else if (IFSManifoldValue == 2)
                return 60.3;
            else if (IFSManifoldValue == 212)
                return 76.1;
            else if (IFSManifoldValue == 3)
                return 89.9;
            else if (IFSManifoldValue == 4)
                return 114.3;
            else if (IFSManifoldValue == 5)
                return 139.7;
            else if (IFSManifoldValue == 12.7)
                return 12.7;
            else if (IFSManifoldValue == 15.875)
                return 15.88;
            else if (IFSManifoldValue == 19)
                return 19;
            else if (IFSManifoldValue == 22)
                return 22;
            else if (IFSManifoldValue == 28)
                return 28;
            else if (IFSManifoldValue == 35)
                return 35;
            else if (IFSManifoldValue == 42)
                return 42;
            else if (IFSManifoldValue == 54)
                return 54;
            else if (IFSManifoldValue == 66)
                return 66;
            else if (IFSManifoldValue == 80)
                return 80;
            else if (IFSManifoldValue == 105)
                return 105;
            else
                return 0;
        }

        /// <summary>
        /// Describes all information that can be stored with a order.
        /// </summary>
        public class GeneralInformation
        {
            /// <summary>
            /// Save adds every public property here as a string column of the General table, so
            /// adding a property adds a column. A null property leaves its cell empty.
            /// </summary>
            public string ProgramName { get; set; }
            public string ProgramVersion { get; set; }
            public string Comments { get; set; }
            public string CustomerCompany { get; set; }
            public string CustomerName { get; set; }
            public string CustomerEmail { get; set; }
            public string CustomerPhone { get; set; }
            public string CustomerFax { get; set; }
            public string CustomerAddress { get; set; }
        }

        /// <summary>
        /// Proc to save the orders in a file.
        /// </summary>
        public void Save(string FileName, GeneralInformation GeneralInfo)
        {
            // FileMode.Create replaces any existing file. The file is opened before the payload is
            // built, so if building fails the file is left empty.
            using (FileStream FS = new FileStream(FileName, FileMode.Create, FileAccess.Write))
            {
                using (BinaryWriter BW = new BinaryWriter(FS))
                {
                    using (MemoryStream MS = Save(GeneralInfo))
                    {
                        // ToArray copies the whole stream whatever its position, which matters
                        // because the stream EncryptXML returns is left positioned at its end.
                        BW.Write(MS.ToArray());
                        MS.Close();
                        BW.Close();
                        FS.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Saves the orders.
        /// </summary>
        private MemoryStream Save(GeneralInformation GeneralInfo)
        {
            //Create a dataset
            DataSet orderDataSet = new DataSet();

            //Fill dataset with the datatables

            //General
            orderDataSet.Tables.Add("General");
            // The General table has one row holding the library version string, the creation time
            // and one column per GeneralInformation property.
            orderDataSet.Tables["General"].Columns.Add("LordeRioDLLVersion", typeof(string));
            orderDataSet.Tables["General"].Columns.Add("CreationDate", typeof(string));
            PropertyInfo[] PropertyInformationGeneral = GeneralInfo.GetType().GetProperties();
            for (int i = 0; i < PropertyInformationGeneral.Length; i++)
            {
                orderDataSet.Tables["General"].Columns.Add(PropertyInformationGeneral[i].Name, typeof(string));
            }
            DataRow rowGeneral = orderDataSet.Tables["General"].NewRow();
            // A new Coil is constructed here only to call GetVersionString.
            rowGeneral["LordeRioDLLVersion"] = new Coil().GetVersionString();
            // The creation time is zero-padded: a four-digit year, then a two-digit month, day,
            // hour, minute and second, with dots between the date parts and between the time parts
            // and a space in between.
            rowGeneral["CreationDate"] = DateTime.Now.Year.ToString("0000") + "." + DateTime.Now.Month.ToString("00") + "." + DateTime.Now.Day.ToString("00") + " " + DateTime.Now.Hour.ToString("00") + "." + DateTime.Now.Minute.ToString("00") + "." + DateTime.Now.Second.ToString("00");
            for (int j = 0; j < PropertyInformationGeneral.Length; j++)
            {
                // Each property is read by name; non-null values are stored via ToString, and
                // nulls leave the cell empty.
                Object ShipperValue = GeneralInfo.GetType().GetProperty(PropertyInformationGeneral[j].Name).GetValue(GeneralInfo, null);
                if (ShipperValue != null)
                {
                    rowGeneral[PropertyInformationGeneral[j].Name] = ShipperValue.ToString();
                }
            }
            orderDataSet.Tables["General"].Rows.Add(rowGeneral);

            //Orders
            orderDataSet.Tables.Add("Orders");
            // The Orders table has an "ID" column plus one string column per table entry, named by
            // its IFSID, such as "670" for Accessory1 and "-3" for DeliveryDate. IFSIDs must
            // therefore be unique, or adding a column throws.
            orderDataSet.Tables["Orders"].Columns.Add("ID", typeof(int));
            for (int i = 0; i < OrderParameters.Count; i++)
            {
                orderDataSet.Tables["Orders"].Columns.Add(OrderParameters[i].IFSID.ToString(), typeof(string));
            }

            for (int i = 0; i < orderDataInternal.Count; i++)
            {
                rowGeneral = orderDataSet.Tables["Orders"].NewRow();
                // IDs start at 1 and follow queue order. The CoilInput and CoilOutput tables use
                // the same numbering, so rows with equal IDs belong together.
                rowGeneral["ID"] = (i + 1);

                for (int j = 0; j < OrderParameters.Count; j++)
                {
                    // Null values are skipped, which leaves the cell empty. Other values are
                    // written as numbers in the invariant culture, so 9.525 is written as "9.525"
                    // whatever the machine's decimal separator. If the conversion to double
                    // throws, the value's own ToString is written instead.
                    if (orderDataInternal[i].orderData.GetType().GetProperty(OrderParameters[j].Name).GetValue(orderDataInternal[i].orderData, null) != null)
                    {
                        try
                        {
                            // Throwing here routes DeliveryDate to the fallback, so it is stored
                            // as its text and never parsed as a number.
                            if (OrderParameters[j].Name == "DeliveryDate")
                                throw new Exception();
                            rowGeneral[OrderParameters[j].IFSID.ToString()] = Convert.ToDouble(orderDataInternal[i].orderData.GetType().GetProperty(OrderParameters[j].Name).GetValue(orderDataInternal[i].orderData, null)).ToString(System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch (Exception)
                        {
                            rowGeneral[OrderParameters[j].IFSID.ToString()] = orderDataInternal[i].orderData.GetType().GetProperty(OrderParameters[j].Name).GetValue(orderDataInternal[i].orderData, null).ToString();
                        }
                    }
                }

                orderDataSet.Tables["Orders"].Rows.Add(rowGeneral);
            }

            // These fresh instances only supply the property list of each class; the values come
            // from the coil objects stored with each order.
            CoilInput coilInput = new CoilInput();
            CoilOutput coilOutput = new CoilOutput();
            for (int i = 0; i < 2; i++)
            {
                string TableName = (i == 0) ? "CoilInput" : "CoilOutput";
                PropertyInfo[] PropertyInformation = (i == 0) ? coilInput.GetType().GetProperties() : coilOutput.GetType().GetProperties();

                //add table
                orderDataSet.Tables.Add(TableName);
                orderDataSet.Tables[TableName].Columns.Add("ID", typeof(int));
                for (int ii = 0; ii < PropertyInformation.Length; ii++)
                {
                    orderDataSet.Tables[TableName].Columns.Add(PropertyInformation[ii].Name, typeof(string));
                }

                //add items
                for (int ii = 0; ii < orderDataInternal.Count; ii++)
                {
                    rowGeneral = orderDataSet.Tables[TableName].NewRow();
                    rowGeneral["ID"] = (ii + 1);
                    for (int jj = 0; jj < PropertyInformation.Length; jj++)
                    {
                        // CoilInput values are converted to double with no fallback, so every
                        // CoilInput property must hold a value that converts to double, or Save
                        // throws. A null coil object leaves the row with only its ID.
                        if (i == 0 && orderDataInternal[ii].coilInput != null)
                            rowGeneral[PropertyInformation[jj].Name] = Convert.ToDouble(orderDataInternal[ii].coilInput.GetType().GetProperty(PropertyInformation[jj].Name).GetValue(orderDataInternal[ii].coilInput, null)).ToString(System.Globalization.CultureInfo.InvariantCulture);
                        else if (i == 1 && orderDataInternal[ii].coilOutput != null && orderDataInternal[ii].coilOutput.GetType().GetProperty(PropertyInformation[jj].Name).GetValue(orderDataInternal[ii].coilOutput, null) != null)
                        {
                            // CoilOutput values follow the Orders rule: nulls are skipped, numbers
                            // are written in the invariant culture, and anything else is written
                            // via ToString.
                            try
                            {
                                rowGeneral[PropertyInformation[jj].Name] = Convert.ToDouble(orderDataInternal[ii].coilOutput.GetType().GetProperty(PropertyInformation[jj].Name).GetValue(orderDataInternal[ii].coilOutput, null)).ToString(System.Globalization.CultureInfo.InvariantCulture);
                            }
                            catch (Exception)
                            {
                                rowGeneral[PropertyInformation[jj].Name] = orderDataInternal[ii].coilOutput.GetType().GetProperty(PropertyInformation[jj].Name).GetValue(orderDataInternal[ii].coilOutput, null).ToString();
                            }
                        }
                    }
                    orderDataSet.Tables[TableName].Rows.Add(rowGeneral);
                }
            }

            MemoryStream FinalMS = new MemoryStream();
            using (MemoryStream MS = new MemoryStream())
            {
                // The data set is written as XML, then deflate-compressed into a second stream and
                // finally encrypted, so a reader must decrypt, drop the prefix, inflate and then
                // read the XML.
                orderDataSet.WriteXml(MS);
                using (MemoryStream Compressed = new MemoryStream())
                {
                    // leaveOpen is true, so closing the deflate stream does not close Compressed.
                    // EncryptXML therefore runs only after Close has written the last compressed
                    // bytes.
                    using (DeflateStream ZipS = new DeflateStream(Compressed, CompressionMode.Compress, true))
                    {
                        byte[] Buffer = MS.ToArray();
                        ZipS.Write(Buffer, 0, Buffer.Length);
                        ZipS.Flush();
                        ZipS.Close();
                        FinalMS = EncryptXML(Compressed);
                    }
                }
            }

            return FinalMS;
        }

        /// <summary>
        /// Encrypts the xml file in a memory stream and returns the new memory stream
        /// </summary>
        private MemoryStream EncryptXML(MemoryStream stream)
        {
            // Uses DES with a fixed key set in code and the provider's default mode and padding;
            // no IV is assigned here.
            DESCryptoServiceProvider DSCP = new DESCryptoServiceProvider();
            DSCP.Key = new byte[8] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
            ICryptoTransform ici1 = DSCP.CreateEncryptor();
            MemoryStream msA = new MemoryStream();
            CryptoStream cs1 = new CryptoStream(msA, ici1, CryptoStreamMode.Write);

            // The compressed bytes are copied to offset 8 of a buffer that is 8 bytes longer, so
            // the plaintext starts with 8 zero bytes, exactly one DES block. A reader has to
            // discard the first 8 decrypted bytes before inflating.
            byte[] tmpByte = new byte[stream.Length + 8];
            Array.Copy(stream.ToArray(), 0, tmpByte, 8, stream.Length);
            cs1.Write(tmpByte, 0, tmpByte.Length);
            cs1.Flush();
            // FlushFinalBlock pads and writes the last block; without it the end of the data would
            // be missing from msA. The crypto stream is not closed, so msA stays open for the
            // caller, positioned at its end.
            cs1.FlushFinalBlock();
            msA.Flush();
            return msA;
        }
    }
}
