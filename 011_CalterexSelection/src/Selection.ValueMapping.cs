/*
 * Checks values against typed logic expressions, holds the data shapes for configuration and
 * string-input definitions, sorts and trims product lists, and maps evaluated value expressions
 * into product data. The validator picks a comparison by the variable's type. Doubles are rounded
 * to 10 decimals before comparing, and array types treat Equal as "contains". The mapper writes
 * each expression result into a product's coil, price or string-input data, or appends it to a
 * loop-value list. When one variable gets several values, the mapper makes copies of the product,
 * so one product becomes several candidates. Evaluation returns pre-parsed doubles directly and
 * passes every other expression to EvaluateNoPreParsedValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace Calterex.Selection
{
    public static partial class Selection
    {

        #region Logic Expression

        private static partial class LogicExpressionValidator
        {
            /// <summary>
            /// validates whether the the specified value corresponds to the logic expression data.
            /// </summary>
            /// <param name="value">
            /// value that shall be checked against the logic expression using the variable type comparison algorithm.
            /// </param>
            /// <param name="logicExpressionData">
            /// details that shall be checked for validation against the value.
            /// </param>
            /// <returns>
            /// true: if value is valid, false: if value is invalid.
            /// </returns>
            private static bool ValidateCurrentLogicExpressionValue(object value, LogicExpressionData logicExpressionData)
            {
                // Both sides are converted with the invariant culture and rounded to 10 decimals
                // before comparing, so binary noise below that precision is ignored. For example,
                // 0.1 + 0.2 (0.30000000000000004) equals a stored 0.3.
                if (logicExpressionData.variable.typeEnumerated == VariableType.Double)
                {
                    // Comparison types other than the six handled here leave the switch and reach
                    // the exception at the end of the method.
                    switch (logicExpressionData.comparisonType)
                    {
                        case ComparisonType.Smaller:
                            return Math.Round(Convert.ToDouble(value, CultureInfo.InvariantCulture), 10) < Math.Round(Convert.ToDouble(logicExpressionData.value, CultureInfo.InvariantCulture), 10);
                        case ComparisonType.SmallerOrEqual:
                            return Math.Round(Convert.ToDouble(value, CultureInfo.InvariantCulture), 10) <= Math.Round(Convert.ToDouble(logicExpressionData.value, CultureInfo.InvariantCulture), 10);
                        case ComparisonType.Equal:
                            return Math.Round(Convert.ToDouble(value, CultureInfo.InvariantCulture), 10) == Math.Round(Convert.ToDouble(logicExpressionData.value, CultureInfo.InvariantCulture), 10);
                        case ComparisonType.NotEqual:
                            // NotEqual negates the rounded equality, so it uses the same
                            // 10-decimal tolerance as Equal.
                            return !(Math.Round(Convert.ToDouble(value, CultureInfo.InvariantCulture), 10) == Math.Round(Convert.ToDouble(logicExpressionData.value, CultureInfo.InvariantCulture), 10));
                        case ComparisonType.BiggerOrEqual:
                            return Math.Round(Convert.ToDouble(value, CultureInfo.InvariantCulture), 10) >= Math.Round(Convert.ToDouble(logicExpressionData.value, CultureInfo.InvariantCulture), 10);
                        case ComparisonType.Bigger:
                            return Math.Round(Convert.ToDouble(value, CultureInfo.InvariantCulture), 10) > Math.Round(Convert.ToDouble(logicExpressionData.value, CultureInfo.InvariantCulture), 10);
                    }
                }
                else if (logicExpressionData.variable.typeEnumerated == VariableType.Int32)
                {
                    // No culture is passed here, unlike the double branch, so string values are
                    // parsed with the current culture. Convert.ToInt32 on a double rounds to the
                    // nearest integer with ties to even, so 2.5 compares as 2 and 3.5 as 4.
                    switch (logicExpressionData.comparisonType)
                    {
                        case ComparisonType.Smaller:
                            return Convert.ToInt32(value) < Convert.ToInt32(logicExpressionData.value);
                        case ComparisonType.SmallerOrEqual:
                            return Convert.ToInt32(value) <= Convert.ToInt32(logicExpressionData.value);
                        case ComparisonType.Equal:
                            return Convert.ToInt32(value) == Convert.ToInt32(logicExpressionData.value);
                        case ComparisonType.NotEqual:
                            return !(Convert.ToInt32(value) == Convert.ToInt32(logicExpressionData.value));
                        case ComparisonType.BiggerOrEqual:
                            return Convert.ToInt32(value) >= Convert.ToInt32(logicExpressionData.value);
                        case ComparisonType.Bigger:
                            return Convert.ToInt32(value) > Convert.ToInt32(logicExpressionData.value);
                    }
                }
                else if (logicExpressionData.variable.typeEnumerated == VariableType.String)
                {
                    // Strings support only Equal and NotEqual, and the comparison is exact and
                    // case-sensitive. Ordering comparisons fall through to the exception.
                    switch (logicExpressionData.comparisonType)
                    {
                        case ComparisonType.Equal:
                            return Convert.ToString(value) == Convert.ToString(logicExpressionData.value);
                        case ComparisonType.NotEqual:
                            return Convert.ToString(value) != Convert.ToString(logicExpressionData.value);
                    }
                }
                else
                {
                    // The result of the other types is returned directly, so the exception below
                    // is reached only from the Double, Int32 and String branches.
                    return ValidateCurrentLogicExpressionValueUncommon(value, logicExpressionData);
                }

                // Reached when a Double or Int32 expression uses a comparison type outside the six
                // above, or when a String expression uses anything but Equal or NotEqual.
                throw new CalterexException(Language.Message.UnexpectedLogicInvalidComparing, 1000);
            }

            /// <summary>
            /// Handles Enum, Boolean and the three array types. Each of these supports only Equal
            /// and NotEqual. For arrays, Equal means the array contains the expected value, and
            /// NotEqual means it does not.
            /// </summary>
            private static bool ValidateCurrentLogicExpressionValueUncommon(object value, LogicExpressionData logicExpressionData)
            {
                if (logicExpressionData.variable.typeEnumerated == VariableType.Enum)
                {
                    switch (logicExpressionData.comparisonType)
                    {
                        case ComparisonType.Equal:
                            // These are unboxing casts, so both objects must be boxed ints or
                            // boxed enums whose underlying type is int. A boxed long, double or
                            // string throws InvalidCastException.
                            return (int)value == (int)logicExpressionData.value;
                        case ComparisonType.NotEqual:
                            return !((int)value == (int)logicExpressionData.value);
                    }
                }
                else if (logicExpressionData.variable.typeEnumerated == VariableType.Boolean)
                {
                    switch (logicExpressionData.comparisonType)
                    {
                        case ComparisonType.Equal:
                            // Convert.ToBoolean accepts "True" or "False" strings in any letter
                            // case and treats any non-zero number as true. Other strings throw
                            // FormatException.
                            return Convert.ToBoolean(value) == Convert.ToBoolean(logicExpressionData.value);
                        case ComparisonType.NotEqual:
                            return !(Convert.ToBoolean(value) == Convert.ToBoolean(logicExpressionData.value));
                    }
                }
                else if (logicExpressionData.variable.typeEnumerated == VariableType.IntArray)
                {
                    // The tested value must be an int[], while the expression holds a single int.
                    // The loop checks whether that int is a member of the array.
                    int[] ints = (int[])value;
                    int eint = Convert.ToInt32(logicExpressionData.value);

                    // Stays false for an empty array, so Equal yields false and NotEqual yields
                    // true. For example, {2, 4, 6} with expected 4 gives true for Equal.
                    bool con = false;
                    for (int i = 0; i < ints.Length; i++)
                    {
                        if (eint == ints[i])
                        {
                            con = true;
                            // Stops at the first match, because only membership matters and
                            // duplicates do not change the result.
                            break;
                        }
                    }

                    switch (logicExpressionData.comparisonType)
                    {
                        case ComparisonType.Equal:
                            return con;
                        case ComparisonType.NotEqual:
                            return !con;
                    }
                }
                else if (logicExpressionData.variable.typeEnumerated == VariableType.DoubleArray)
                {
                    double[] doubles = (double[])value;
                    // The expected value and each element are both rounded to 10 decimals, so
                    // 1.00000000001 in the array matches an expected 1.0. No culture is passed to
                    // the conversion here.
                    double edouble = Math.Round(Convert.ToDouble(logicExpressionData.value), 10);

                    bool con = false;
                    for (int i = 0; i < doubles.Length; i++)
                    {
                        if (edouble == Math.Round(doubles[i], 10))
                        {
                            con = true;
                            break;
                        }
                    }

                    switch (logicExpressionData.comparisonType)
                    {
                        case ComparisonType.Equal:
                            return con;
                        case ComparisonType.NotEqual:
                            return !con;
                    }
                }
                else if (logicExpressionData.variable.typeEnumerated == VariableType.StringArray)
                {
                    string[] strings = (string[])value;
                    // Only the space character is removed, from both the expected value and each
                    // element, so "A B" matches "AB". Tabs and other whitespace still count. Each
                    // element must be non-null because Replace is called on it.
                    string estring = Convert.ToString(logicExpressionData.value).Replace(" ", "");

                    bool con = false;
                    for (int i = 0; i < strings.Length; i++)
                    {
                        if (estring == strings[i].Replace(" ", ""))
                        {
                            con = true;
                            break;
                        }
                    }

                    switch (logicExpressionData.comparisonType)
                    {
                        case ComparisonType.Equal:
                            return con;
                        case ComparisonType.NotEqual:
                            return !con;
                    }
                }

                // Reached for any variable type outside the six handled here, or for a comparison
                // type other than Equal or NotEqual.
                throw new CalterexException(Language.Message.UnexpectedLogicInvalidComparing, 1000);
            }
        }


        #endregion

        #region Config file

        /// <summary>
        /// Holds the loaded configuration: general information, the variable collection, and one
        /// MapLogic array for each named phase.
        /// </summary>
        private class ConfigFileData
        {
            public ConfigFileInfo generalInformation;
            public VariableCollection variableCollection;
            public MapLogic[] mapLogicPhase1String;
            public MapLogic[] mapLogicPhase2Main;
            public MapLogic[] mapLogicPhase3RowCount;
            public MapLogic[] mapLogicPhase4FinPitch;
            public MapLogic[] mapLogicPhase5CircuitOrPassCount;

            /// <summary>
            /// Starts as an empty delegate, so it can be raised without checking for subscribers
            /// first.
            /// </summary>
            public event EventHandler ConfigurationFileLoaded = delegate { };
        }

        #endregion

        #region String Input Definition

        /// <summary>
        /// Describes one string input: per-language descriptions, the value sets each guarded by a
        /// logic expression, and two display flags.
        /// </summary>
        private class StringInputDefinition
        {
            /// <summary>
            /// Pairs a logic expression and a priority with the values allowed under it. The plain
            /// arrays and ranges are for validity checks, and the ...WithDescription lists carry
            /// display text per language.
            /// </summary>
            public class ValueWithLogic
            {
                public LogicExpressionData logic;
                public int priority;

                /// <summary>
                /// contains the simple int values, all elements of it will be used only for validity check, please notice that there will be no logic done when plugging in those values..
                /// </summary>
                public int[] intValues = null;
                /// <summary>
                /// contains the simple double values, all elements of it will be used only for validity check, please notice that there will be no logic done when plugging in those values..
                /// </summary>
                public double[] doubleValues = null;
                /// <summary>
                /// contains the simple string values, all elements of it will be used only for validity check, please notice that there will be no logic done when plugging in those values..
                /// </summary>
                public string[] stringValues = null;

                /// <summary>
                /// Inclusive-looking min/max pair. ToString writes it with the invariant culture,
                /// so min 1.5 and max 3 give "1.5..3" whatever the UI culture is.
                /// </summary>
                public class DoubleRange
                {
                    public double min;
                    public double max;

                    public override string ToString()
                    {
                        return min.ToString(CultureInfo.InvariantCulture) + ".." + max.ToString(CultureInfo.InvariantCulture);
                    }
                }
                /// <summary>
                /// contains the double range values, please notice that you have to  plug in the double value in the Logic.value   - will only be used for validity check.
                /// </summary>
                public DoubleRange[] doubleRanges = null;

                /// <summary>
                /// Integer counterpart of DoubleRange. For example, min 2 and max 8 display as
                /// "2..8".
                /// </summary>
                public class IntegerRange
                {
                    public int min;
                    public int max;

                    public override string ToString()
                    {
                        return min.ToString(CultureInfo.InvariantCulture) + ".." + max.ToString(CultureInfo.InvariantCulture);
                    }
                }
                /// <summary>
                /// contains the integer range values, please notice that you have to  plug in the integer value in the Logic.value   - will only be used for validity check.
                /// </summary>
                public IntegerRange[] intRanges = null;

                /// <summary>
                /// Wraps a value with its per-language descriptions. Equality and ordering round
                /// doubles to 8 decimals, which is coarser than the validator's 10.
                /// </summary>
                public class Value<DataType> : IComparable
                {
                    public DataType value;

                    public override bool Equals(object obj)
                    {
                        // The runtime types must match exactly, so a Value<int> never equals a
                        // Value<double> holding the same number.
                        if (obj != null && obj.GetType() == GetType())
                        {
                            Value<DataType> va = (Value<DataType>)obj;
                            // The branch is chosen by the other object's value. That value must be
                            // non-null, or GetType throws NullReferenceException.
                            Type dt = va.value.GetType();

                            if (dt == typeof(double))
                            {
                                // Values that agree to 8 decimals are equal. For example,
                                // 1.000000001 and 1.0 both round to 1.0.
                                return Math.Round(Convert.ToDouble(value), 8).Equals(Math.Round(Convert.ToDouble(va.value), 8));
                            }
                            else
                            {
                                // Non-double values use the value type's own Equals. For strings
                                // this is ordinal and case-sensitive.
                                return ((Value<DataType>)obj).value.Equals(value);
                            }
                        }
                        else return false;
                    }

                    public override int GetHashCode()
                    {
                        return base.GetHashCode();
                    }

                    public override string ToString()
                    {
                        // The lookup order is: the description in LanguageKey, then the "en"
                        // description, then the value itself. For example, with only {"en":
                        // "Copper"} and LanguageKey "de", the result is "Copper".
                        if (value.GetType() == typeof(double))
                        {
                            // Doubles without a matching description are formatted with the
                            // invariant culture, so 2.5 always shows as "2.5".
                            if (descriptions != null && descriptions.Count > 0)
                            {
                                if (descriptions.ContainsKey(LanguageKey)) return descriptions[LanguageKey];
                                else if (descriptions.ContainsKey("en")) return descriptions["en"];
                                else return Convert.ToDouble(value).ToString(CultureInfo.InvariantCulture);
                            }
                            else return Convert.ToDouble(value).ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            if (descriptions != null && descriptions.Count > 0)
                            {
                                if (descriptions.ContainsKey(LanguageKey)) return descriptions[LanguageKey];
                                else if (descriptions.ContainsKey("en")) return descriptions["en"];
                                else return value.ToString();
                            }
                            else return value.ToString();
                        }
                    }

                    /// <summary>
                    /// The argument must be a Value of the same DataType, or the cast throws
                    /// InvalidCastException. The comparison is chosen by the runtime type of the
                    /// argument's value.
                    /// </summary>
                    public int CompareTo(object obj)
                    {
                        Value<DataType> objValue = (Value<DataType>)obj;
                        Type dt = objValue.value.GetType();
                        if (dt == typeof(string))
                        {
                            // string.CompareTo is culture-sensitive, so the sort order of text
                            // values depends on the current culture.
                            return value.ToString().CompareTo(objValue.value);
                        }
                        else if (dt == typeof(int))
                        {
                            // The argument's value is passed to int.CompareTo as a boxed object,
                            // and this works because the branch has already confirmed it is an
                            // int.
                            return Convert.ToInt32(value).CompareTo(objValue.value);
                        }
                        else if (dt == typeof(double))
                        {
                            // Doubles are ordered after rounding to 8 decimals, which keeps the
                            // order consistent with Equals.
                            return Math.Round(Convert.ToDouble(value), 8).CompareTo(Math.Round(Convert.ToDouble(objValue.value), 8));
                        }

                        // Value types other than string, int and double compare as equal, so a
                        // sort leaves their relative order to the sorting algorithm.
                        return 0;
                    }

                    /// <summary>
                    /// MemberwiseClone copies the value and LanguageKey. The descriptions
                    /// dictionary is then rebuilt, so changing the copy's descriptions does not
                    /// affect the original. A null dictionary stays null in the copy.
                    /// </summary>
                    public Value<DataType> Copy()
                    {
                        Value<DataType> theCopy = (Value<DataType>)MemberwiseClone();

                        if (descriptions != null)
                        {
                            theCopy.descriptions = new Dictionary<string, string>();

                            foreach (KeyValuePair<string, string> d in descriptions)
                            {
                                theCopy.descriptions.Add(d.Key, d.Value);
                            }
                        }

                        return theCopy;
                    }

                    /// <summary>
                    /// The copy gets its own LanguageKey, so its ToString picks that language's
                    /// description while the original keeps its own language.
                    /// </summary>
                    public Value<DataType> Copy(string languageKey)
                    {
                        Value<DataType> theCopy = Copy();

                        theCopy.LanguageKey = languageKey;

                        return theCopy;
                    }

                    /// <summary>
                    /// descriptions per language
                    /// </summary>
                    public Dictionary<string, string> descriptions = new Dictionary<string, string>();

                    /// <summary>
                    /// Read by ToString to choose the description. It defaults to "en", which is
                    /// also the fallback key.
                    /// </summary>
                    public string LanguageKey = "en";
                }

                /// <summary>
                /// Values shown with descriptions, one list per data type. They start empty rather
                /// than null, so callers can add to them without checking.
                /// </summary>
                public List<Value<int>> integerValuesWithDescription = new List<Value<int>>();
                public List<Value<double>> doubleValuesWithDescription = new List<Value<double>>();
                public List<Value<string>> stringValuesWithDescription = new List<Value<string>>();
            }

            public Dictionary<string, string> description;
            public ValueWithLogic[] valuesWithLogic;
            public bool invisible;
            public bool singleSelectVariable;
        }

        #endregion

        #region Selection Engine Implementation

        /// <summary>
        /// Sorts products in place by the requested criterion, then trims the result to the
        /// configured maximum count.
        /// </summary>
        private static class ProductDataFilterAndSorter
        {
            public static List<ProductData> FilterAndSort(List<ProductData> products, SelectionLoopData selectionLoopData)
            {
                // Any sorting type not listed falls back to sorting by price.
                switch (selectionLoopData.sorting)
                {
                    case SortingType.Price:
                        // List.Sort reorders the caller's list itself. When no trimming happens,
                        // the returned list is the same instance.
                        products.Sort(priceSorting);
                        break;
                    case SortingType.Capacity:
                        products.Sort(capacitySorting);
                        break;
                    case SortingType.PricePerExchangeSurface:
                        products.Sort(pricePerExchangeSorting);
                        break;
                    case SortingType.PricePerCapacity:
                        products.Sort(pricePerCapacitySorting);
                        break;
                    default:
                        products.Sort(priceSorting);
                        break;
                }

                // The check uses NumberOfProductsFound, not products.Count. GetRange needs the
                // list to hold at least resultCountMaximum items, and it returns a new list with
                // the first items of the sorted order.
                if (selectionLoopData.NumberOfProductsFound > selectionLoopData.resultCountMaximum)
                {
                    return products.GetRange(0, selectionLoopData.resultCountMaximum);
                }
                else
                {
                    return products;
                }
            }

            /// <summary>
            /// These comparers hold no state, so one shared instance of each serves every sort.
            /// </summary>
            private static IComparer<ProductData> priceSorting = new PriceSorting();
            private static IComparer<ProductData> capacitySorting = new CapacitySorting();
            private static IComparer<ProductData> pricePerExchangeSorting = new PricePerExchangeSorting();
            private static IComparer<ProductData> pricePerCapacitySorting = new PricePerCapacitySorting();

            /// <summary>
            /// Cheapest first. At equal price, the higher capacity comes first, so prices 100 with
            /// capacity 8 sort ahead of 100 with capacity 5.
            /// </summary>
            private class PriceSorting : IComparer<ProductData>
            {
                public int Compare(ProductData p1, ProductData p2)
                {
                    int ret = p1.priceOutput.Price.CompareTo(p2.priceOutput.Price);
                    if (ret == 0)
                    {
                        return p2.coilOutput.Capacity.CompareTo(p1.coilOutput.Capacity);
                    }
                    else
                    {
                        return ret;
                    }
                }
            }

            /// <summary>
            /// Highest capacity first. At equal capacity, the cheaper product comes first.
            /// </summary>
            private class CapacitySorting : IComparer<ProductData>
            {
                public int Compare(ProductData p1, ProductData p2)
                {
                    int ret = p2.coilOutput.Capacity.CompareTo(p1.coilOutput.Capacity);
                    if (ret == 0)
                    {
                        return p1.priceOutput.Price.CompareTo(p2.priceOutput.Price);
                    }
                    else
                    {
                        return ret;
                    }
                }
            }

            /// <summary>
            /// Ascending price per exchange surface. For example, 120/3 = 40 sorts before 200/4 =
            /// 50. At an equal ratio, the more expensive product comes first. A zero surface with a
            /// positive price gives +Infinity and sorts last.
            /// </summary>
            private class PricePerExchangeSorting : IComparer<ProductData>
            {
                public int Compare(ProductData p1, ProductData p2)
                {
                    double price1perCapacity = p1.priceOutput.Price / p1.priceOutput.ExchangeSurface;
                    double price2perCapacity = p2.priceOutput.Price / p2.priceOutput.ExchangeSurface;
                    int ret = price1perCapacity.CompareTo(price2perCapacity);
                    if (ret == 0)
                    {
                        return p2.priceOutput.Price.CompareTo(p1.priceOutput.Price);
                    }
                    else
                    {
                        return ret;
                    }
                }
            }

            /// <summary>
            /// Ascending price per capacity. At an equal ratio, the higher price comes first.
            /// double.CompareTo places NaN, such as 0/0, before every number.
            /// </summary>
            private class PricePerCapacitySorting : IComparer<ProductData>
            {
                public int Compare(ProductData p1, ProductData p2)
                {
                    double price1perCapacity = p1.priceOutput.Price / p1.coilOutput.Capacity;
                    double price2perCapacity = p2.priceOutput.Price / p2.coilOutput.Capacity;
                    int ret = price1perCapacity.CompareTo(price2perCapacity);
                    if (ret == 0)
                    {
                        return p2.priceOutput.Price.CompareTo(p1.priceOutput.Price);
                    }
                    else
                    {
                        return ret;
                    }
                }
            }
        }

        /// <summary>
        /// Writes evaluated value expressions into product data. It either appends to loop-value
        /// lists or sets normal variables, making copies of the product when one variable receives
        /// several values.
        /// </summary>
        private static class ValueExpressionMapper
        {
            #region Mapping


            /// <summary>
            /// Appends one or more values to the loop list named by the variable's loop type. Any
            /// exception is wrapped in a CalterexException that carries the original message.
            /// </summary>
            public static void MapToLoopVariable(ProductData product, Variable variable, ValueExpressionData[] valueExpressions)
            {
                try
                {
                    // String-input variables keep their loop lists apart from the coil loop lists,
                    // and every read and write here goes to the matching set.
                    ProductData.LoopVariables setLoopVariables = variable.category == VariableCategory.StringInput ? product.loopVariableStringInputData : product.loopVariableData;
                    int valueCount = valueExpressions.Length;
                    for (int loop = 0; loop < valueCount; loop++)
                    {
                        // A null usedVariablesLoopVariable means the expression does not depend on
                        // a loop variable, so it is evaluated once and gives one value.
                        if (valueExpressions[loop].usedVariablesLoopVariable == null)
                        {
                            object value = ValueExpressionEvaluator.Evaluate(valueExpressions[loop], product);
                            MapToLoopVariableSingleValue(setLoopVariables, variable, value);
                        }
                        else
                        {
                            MapToLoopVariableLoopValue(product, variable, valueExpressions[loop], setLoopVariables);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new CalterexException(Language.Message.UnexpectedErrPopulateCoilCombinationsForExpressions, new List<string> { Environment.NewLine, ex.Message }, 1000);
                }
            }


            /// <summary>
            /// Handles an expression that depends on another loop variable. It either copies that
            /// variable's values straight across or evaluates the expression once per value.
            /// </summary>
            private static void MapToLoopVariableLoopValue(ProductData product, Variable variable, ValueExpressionData valueExpression, ProductData.LoopVariables loopVariablesForSetting)
            {
                // Returns the live list held on the product, not a copy.
                List<double> loopVariableValues = GetLoopVariableValues(product, valueExpression.usedVariablesLoopVariable);

                // A null list means the referenced loop variable has no values yet, or its type is
                // not one of the four. In either case nothing is appended.
                if (loopVariableValues == null) return;

                // When the flag is set, the source values are appended unchanged, with no
                // evaluation. For example, a source {2, 4} is appended as 2 and 4 to the target
                // list of the variable's loop type.
                if (valueExpression.usedVariablesLoopVariableCanBeDirectlyCopied)
                {
                    switch (variable.loopVariableType)
                    {
                        case LoopVariableType.RowCount:
                            // A new list is built from the source values rather than reusing the
                            // source instance, so later appends to the target leave the source
                            // list untouched.
                            if (loopVariablesForSetting.rowCount == null) loopVariablesForSetting.rowCount = new List<double>(loopVariableValues);
                            else loopVariablesForSetting.rowCount.AddRange(loopVariableValues);
                            break;
                        case LoopVariableType.FinPitch:
                            if (loopVariablesForSetting.finPitch == null) loopVariablesForSetting.finPitch = new List<double>(loopVariableValues);
                            else loopVariablesForSetting.finPitch.AddRange(loopVariableValues);
                            break;
                        case LoopVariableType.PassCount:
                            if (loopVariablesForSetting.passCount == null) loopVariablesForSetting.passCount = new List<double>(loopVariableValues);
                            else loopVariablesForSetting.passCount.AddRange(loopVariableValues);
                            break;
                        case LoopVariableType.CircuitCount:
                            if (loopVariablesForSetting.circuitCount == null) loopVariablesForSetting.circuitCount = new List<double>(loopVariableValues);
                            else loopVariablesForSetting.circuitCount.AddRange(loopVariableValues);
                            break;
                    }
                }
                else
                {
                    // Each source value gives one evaluated result, and each result is appended in
                    // source order.
                    object[] evaluatedValueExpression = GetValuesFromEvaluatingWithLoopVariable(product, valueExpression, variable, loopVariableValues);

                    int evaluatedValueExpressionCount = evaluatedValueExpression.Length;
                    for (int i = 0; i < evaluatedValueExpressionCount; i++)
                    {
                        MapToLoopVariableSingleValue(loopVariablesForSetting, variable, evaluatedValueExpression[i]);
                    }
                }
            }

            /// <summary>
            /// Converts the value to a double with the invariant culture and appends it to the list
            /// for the variable's loop type, creating the list on the first value. For example, "3"
            /// becomes 3.0 in rowCount. Any other loop type is ignored.
            /// </summary>
            private static void MapToLoopVariableSingleValue(ProductData.LoopVariables loopVariables, Variable variable, object value)
            {
                double db = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                switch (variable.loopVariableType)
                {
                    case LoopVariableType.RowCount:
                        if (loopVariables.rowCount == null) loopVariables.rowCount = new List<double> { db };
                        else loopVariables.rowCount.Add(db);
                        break;
                    case LoopVariableType.FinPitch:
                        if (loopVariables.finPitch == null) loopVariables.finPitch = new List<double> { db };
                        else loopVariables.finPitch.Add(db);
                        break;
                    case LoopVariableType.PassCount:
                        if (loopVariables.passCount == null) loopVariables.passCount = new List<double> { db };
                        else loopVariables.passCount.Add(db);
                        break;
                    case LoopVariableType.CircuitCount:
                        if (loopVariables.circuitCount == null) loopVariables.circuitCount = new List<double> { db };
                        else loopVariables.circuitCount.Add(db);
                        break;
                }
            }

            /// <summary>
            /// Picks the string-input or coil loop set by the variable's category. It returns that
            /// live list, or null if the list is unset or the loop type is not one of the four.
            /// </summary>
            public static List<double> GetLoopVariableValues(ProductData product, Variable loopingVariable)
            {
                ProductData.LoopVariables loopVariablesForLooping = loopingVariable.category == VariableCategory.StringInput ? product.loopVariableStringInputData : product.loopVariableData;
                switch (loopingVariable.loopVariableType)
                {
                    case LoopVariableType.RowCount:
                        return loopVariablesForLooping.rowCount;
                    case LoopVariableType.FinPitch:
                        return loopVariablesForLooping.finPitch;
                    case LoopVariableType.PassCount:
                        return loopVariablesForLooping.passCount;
                    case LoopVariableType.CircuitCount:
                        return loopVariablesForLooping.circuitCount;
                    default:
                        return null;
                }
            }


            /// <summary>
            /// For each loop value in turn, the value is written into the product's normal variable
            /// and the expression is evaluated. For example, with rowCount {2, 4}, an expression
            /// that doubles the row count gives {4, 8}. Null or empty input gives null, not an
            /// empty array.
            /// </summary>
            public static object[] GetValuesFromEvaluatingWithLoopVariable(ProductData product, ValueExpressionData valueExpression, Variable variable, List<double> doubleListForLoopingVariable)
            {
                if (doubleListForLoopingVariable == null) return null;

                int loopCount = doubleListForLoopingVariable.Count;
                if (loopCount == 0) return null;
                // There is one result slot for each loop value, kept in the same order.
                object[] evaluatedValues = new object[loopCount];

                // The coilInput field matching the looped-over variable's loop type is saved here. The loop
                // below overwrites coilInput for each loop value, and this field is written back
                // afterwards.
                double currentRowCount = 0;
                // A loop type outside these four leaves 0 saved, and the restore switch below then
                // writes nothing.
                switch (valueExpression.usedVariablesLoopVariable.loopVariableType)
                {
                    case LoopVariableType.RowCount:
                        currentRowCount = product.coilInput.RowCount;
                        break;
                    case LoopVariableType.FinPitch:
                        currentRowCount = product.coilInput.FinPitch;
                        break;
                    case LoopVariableType.PassCount:
                        currentRowCount = product.coilInput.PassCount;
                        break;
                    case LoopVariableType.CircuitCount:
                        currentRowCount = product.coilInput.CircuitCount;
                        break;
                }

                for (int currentLoop = 0; currentLoop < loopCount; currentLoop++)
                {
                    // The loop value must be written before Evaluate, because Evaluate reads the
                    // product's current inputs.
                    MapToNormalVariableSingleValue(product, valueExpression.usedVariablesLoopVariable, doubleListForLoopingVariable[currentLoop]);

                    evaluatedValues[currentLoop] = ValueExpressionEvaluator.Evaluate(valueExpression, product);
                }

                // Puts back the saved coilInput value, so later evaluations on this product see
                // the state from before the loop.
                switch (valueExpression.usedVariablesLoopVariable.loopVariableType)
                {
                    case LoopVariableType.RowCount:
                        product.coilInput.RowCount = currentRowCount;
                        break;
                    case LoopVariableType.FinPitch:
                        product.coilInput.FinPitch = currentRowCount;
                        break;
                    case LoopVariableType.PassCount:
                        product.coilInput.PassCount = currentRowCount;
                        break;
                    case LoopVariableType.CircuitCount:
                        product.coilInput.CircuitCount = currentRowCount;
                        break;
                }

                return evaluatedValues;
            }

            /// <summary>
            /// Applies each variable/expression pair in order to the original product and to every
            /// extra product made so far. It returns the extra products, or null if none were made.
            /// For example, if the first pair has two expressions it makes one copy, and a later
            /// single-expression pair is then applied to both the original and that copy.
            /// </summary>
            public static List<ProductData> Map(MapLogic.VariableAndValueExpression[] variableAndValueExpression, ProductData product)
            {
                List<ProductData> additionallyMappedProducts = null;
                int variableAndExpressionLength = variableAndValueExpression.Length;
                for (int mappingLogicLoop = 0; mappingLogicLoop < variableAndExpressionLength; mappingLogicLoop++)
                {
                    int valueExpressionCount = variableAndValueExpression[mappingLogicLoop].valueExpressions.Length;
                    // An empty expression array leaves the variable untouched on every product.
                    if (valueExpressionCount == 0)
                    {
                        //- no mapping & evaluating required
                        continue;
                    }

                    // The count is taken before the inner loop, so copies made while handling this
                    // pair are not handled again for the same variable.
                    int productCount = additionallyMappedProducts == null ? 0 : additionallyMappedProducts.Count;
                    // Index -1 stands for the original product, so the original is handled before
                    // the copies.
                    for (int productLoop = -1; productLoop < productCount; productLoop++)
                    {
                        ProductData p = productLoop == -1 ? product : additionallyMappedProducts[productLoop];

                        // Loop-type variables gather value lists on the same product instead of
                        // producing copies.
                        if (variableAndValueExpression[mappingLogicLoop].variable.loopVariableType != LoopVariableType.NotApplicable)
                        {
                            MapToLoopVariable(p, variableAndValueExpression[mappingLogicLoop].variable, variableAndValueExpression[mappingLogicLoop].valueExpressions);
                        }
                        else if (valueExpressionCount == 1 && variableAndValueExpression[mappingLogicLoop].valueExpressions[0].usedVariablesLoopVariable == null)
                        {
                            //- simple mapping & evaluating without loop expression
                            MapToNormalVariableSingleValue(p, variableAndValueExpression[mappingLogicLoop].variable, ValueExpressionEvaluator.Evaluate(variableAndValueExpression[mappingLogicLoop].valueExpressions[0], p));
                        }
                        else
                        {
                            // The list is created only when the first copy is made, so a mapping
                            // without copies returns null.
                            if (additionallyMappedProducts == null) additionallyMappedProducts = new List<ProductData>();
                            // Several expressions, or one that depends on a loop variable, give
                            // several values. Each extra value lives in its own copy of p.
                            additionallyMappedProducts.AddRange(MapToNormalVariable(p, variableAndValueExpression[mappingLogicLoop].variable, variableAndValueExpression[mappingLogicLoop].valueExpressions));
                        }
                    }
                }

                return additionallyMappedProducts;
            }

            /// <summary>
            /// With n expressions, copies receive expressions 1 to n-1, and the product itself
            /// receives expression 0 last. All copies are therefore made from the product before it
            /// changes. For example, with n = 3, copy A gets expression 1, copy B gets expression
            /// 2, and the product gets expression 0. Any exception is wrapped.
            /// </summary>
            private static List<ProductData> MapToNormalVariable(ProductData product, Variable variable, ValueExpressionData[] valueExpressions)
            {
                try
                {
                    int valueExpressionsCount = valueExpressions.Length;

                    List<ProductData> additionallyMappedProducts = new List<ProductData>(valueExpressionsCount);
                    int lastReference = 0; // no copy required for the last value mapping, because the same productdata reference can be used

                    int run = 0;// saves the last array index of the 'additionallyMappedProuct' list

                    ProductData currentMapping;
                    int exLoop = 1; // the for loop creates copies except for the last expression evaluation, witch is already mapping into the current referenced input data
                    // exLoop runs from 1 to n. The value n is the signal to map expression 0 into
                    // the product itself.
                    for (; exLoop < valueExpressionsCount + 1; exLoop++)
                    {
                        lastReference = exLoop;

                        if (lastReference == valueExpressionsCount)
                        {
                            currentMapping = product;
                            lastReference = 0;
                        }
                        else
                        {
                            // The copy is taken before the product is modified, so it carries the
                            // product's inputs from before this variable was mapped.
                            additionallyMappedProducts.Add(product.Copy());
                            run++;
                            // run-1 is the index of the copy just added, because run is kept equal
                            // to the list count.
                            currentMapping = additionallyMappedProducts[run - 1];
                        }

                        if (valueExpressions[lastReference].usedVariablesLoopVariable == null) // contains no loop variable ( eg. ROW_COUNT* 2 )
                        {
                            // Evaluation always reads the unmodified product rather than the copy.
                            // Every expression therefore sees the same inputs, and the product's
                            // own value is only written on the final pass.
                            object value = ValueExpressionEvaluator.Evaluate(valueExpressions[lastReference], product);
                            MapToNormalVariableSingleValue(currentMapping, variable, value);
                        }
                        else // contains loop variable ( eg. ROW_COUNT* ABSORPTION_POWER ) -> one more level of nested looping !!
                        {
                            // The first loop result goes into currentMapping. Further results come
                            // back as new copies that are appended after the existing ones.
                            List<ProductData> loopMapped = MapToNormalVariableLoopValues(currentMapping, product, variable, valueExpressions[lastReference]);

                            if (loopMapped != null)
                            {
                                additionallyMappedProducts.AddRange(loopMapped);
                                // run is set back to the list count, so the next copy's index
                                // (run-1) still points at the newly added element.
                                run = additionallyMappedProducts.Count;
                            }
                        }
                    }

                    return additionallyMappedProducts;
                }
                catch (Exception ex)
                {
                    throw new CalterexException(Language.Message.UnexpectedErrPopulateCoilCombinationsForExpressions, new List<string> { Environment.NewLine, ex.Message }, 1000);
                }
            }

            /// <summary>
            /// The first evaluated value is written into productForMapping, and each further value
            /// into a new copy of it. For example, with values {4, 8, 12}, productForMapping gets 4
            /// and two copies get 8 and 12. The result is null when there is only one value.
            /// </summary>
            private static List<ProductData> MapToNormalVariableLoopValues(ProductData productForMapping, ProductData productForEvaluating, Variable variable, ValueExpressionData valueExpression)
            {
                List<double> loopVariableValues = GetLoopVariableValues(productForEvaluating, valueExpression.usedVariablesLoopVariable);

                object[] evaluatedValues = GetValuesFromEvaluatingWithLoopVariable(productForEvaluating, valueExpression, variable, loopVariableValues);

                // No loop values means no mapping, and productForMapping keeps its current value.
                if (evaluatedValues == null)
                {
                    return null;
                }

                int evaluatedValueCount = evaluatedValues.Length;
                // additional mapping object list - duplicated values
                List<ProductData> additionallyMappedProducts = null;

                MapToNormalVariableSingleValue(productForMapping, variable, evaluatedValues[0]);
                for (int i = 1; i < evaluatedValueCount; i++)
                {
                    if (additionallyMappedProducts == null) additionallyMappedProducts = new List<ProductData>(evaluatedValueCount);
                    // Copies are taken after the first value has been written and then
                    // overwritten. The copy for value i sits at index i-1.
                    additionallyMappedProducts.Add(productForMapping.Copy());
                    MapToNormalVariableSingleValue(additionallyMappedProducts[i - 1], variable, evaluatedValues[i]);
                }

                return additionallyMappedProducts;
            }

            /// <summary>
            /// Writes one value into the product. The value is converted to the variable's type and
            /// placed in coil input, price input, both, or the string-input slot, depending on the
            /// category. Any failure is wrapped as UnexpectedErrSetObjectVariable.
            /// </summary>
            private static void MapToNormalVariableSingleValue(ProductData product, Variable variable, object value)
            {
                try
                {
                    object valueConverted = null;
                    // Conversion happens only when a property is present. String-input variables
                    // use the raw value and convert it themselves in their branch below.
                    if (variable.propertyInfo != null)
                    {
                        // ChangeType converts using the invariant culture. For example, the string
                        // "2.5" becomes 2.5 for a double property, and the double 2.5 becomes 2
                        // for an int property because the rounding is to even.
                        valueConverted = Convert.ChangeType(value, variable.type, CultureInfo.InvariantCulture);
                    }

                    switch (variable.category)
                    {
                        case VariableCategory.CoilInput:
                            variable.propertyInfo.SetValue(product.coilInput, valueConverted);
                            break;
                        case VariableCategory.PriceInput:
                            variable.propertyInfo.SetValue(product.priceInput, valueConverted);
                            break;
                        // A mutual input receives the same converted value in both coil input and
                        // price input, through its two properties.
                        case VariableCategory.MutualInput:
                            variable.propertyInfo.SetValue(product.coilInput, valueConverted);
                            variable.propertyInfoSecondShared.SetValue(product.priceInput, valueConverted);
                            break;
                        case VariableCategory.StringInput:
                            // The slot at variable.index is created on first use. A slot that
                            // already exists keeps any fields of the other types.
                            if (product.stringInputData[variable.index] == null)
                            {
                                product.stringInputData[variable.index] = new ProductData.StringInputOutputData();
                            }
                            // Only String, Double and Int32 are written. Any other type leaves the
                            // slot created but unchanged.
                            if (variable.typeEnumerated == VariableType.String)
                            {
                                product.stringInputData[variable.index].stringValue = value.ToString();
                            }
                            else if (variable.typeEnumerated == VariableType.Double)
                            {
                                product.stringInputData[variable.index].doubleValue = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                            }
                            else if (variable.typeEnumerated == VariableType.Int32)
                            {
                                product.stringInputData[variable.index].intValue = Convert.ToInt32(value);
                            }
                            break;
                        default:
                            // This exception is thrown inside the try, so the catch below wraps it
                            // a second time in UnexpectedErrSetObjectVariable, and the category
                            // message is carried only as inner text.
                            throw new CalterexException(Language.Message.UnexpectedErrSettingVariableCategory, new List<string> { variable.category.ToString() }, 1000);
                    }
                }
                catch (Exception ex)
                {
                    throw new CalterexException(Language.Message.UnexpectedErrSetObjectVariable, new List<string> { Environment.NewLine, ex.Message }, 1000);
                }
            }
            #endregion
        }

        #endregion

        #region Solution Details Implementation

        private static partial class ValueExpressionEvaluator
        {
            #region Evaluating

            /// <summary>
            /// evaluates the specified value expression against the product input values.
            /// </summary>
            /// <param name="valueExpressionData">
            /// the expression that shall be evaluated against the products input.
            /// </param>
            /// <param name="product">
            /// the product whose input is used for the evaluation.
            /// </param>
            /// <returns>
            /// the evaluated value.
            /// </returns>
            public static object Evaluate(ValueExpressionData valueExpressionData, ProductData product)
            {
                // A pre-parsed double is returned as a boxed double without reading the product.
                // Any other expression is passed to EvaluateNoPreParsedValue with the product.
                if (valueExpressionData.isPreParsedDoubleValue) return valueExpressionData.preParsedDoubleValue;
                else return EvaluateNoPreParsedValue(valueExpressionData, product);
            }

            #endregion
        }

        #endregion
    }
}
