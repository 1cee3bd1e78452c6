/*
 * Resolves variable references written as "Category.Name". Two-letter prefixes map to
 * VariableCategory values and back. CreateVariable builds a Variable and, for every category
 * except string input and string output, binds it by reflection to the like-named property of
 * CoilInputNEW, PriceInput, PriceOutput or CoilOutputNEW and records its type. The Find methods
 * look up existing Variable objects in a VariableCollection by name or by numeric position, and
 * throw on any unresolved reference. The last two methods translate between CLR types and
 * VariableType.
 */
using System;
using Selleno.LordeRio;
using Calterex.Price;
using System.ComponentModel;

namespace Calterex.Selection {
    public static partial class Selection {
        private static class VariableManager {
            #region Public Methods
            /// <summary>
            /// An unknown enum value gives "??", which the string overload below maps back to
            /// Unknown.
            /// </summary>
            public static string GetCategory( VariableCategory variableCategory ) {
                switch ( variableCategory ) {
                    case VariableCategory.CoilInput:
                        return "CI";
                    case VariableCategory.PriceInput:
                        return "PI";
                    case VariableCategory.MutualInput:
                        return "MI";
                    case VariableCategory.StringInput:
                        return "SI";
                    case VariableCategory.PriceOutput:
                        return "PO";
                    case VariableCategory.CoilOutput:
                        return "CO";
                    case VariableCategory.StringOutput:
                        return "SO";
                    default:
                        return "??";
                }
            }
            public static VariableCategory GetCategory( string variableCategory ) {
                // ToUpper makes prefixes case-insensitive, so "ci" and "CI" both give CoilInput;
                // any other text, including an empty one, gives Unknown.
                switch ( variableCategory.ToUpper() ) {
                    case "CI":
                        return VariableCategory.CoilInput;
                    case "PI":
                        return VariableCategory.PriceInput;
                    case "MI":
                        return VariableCategory.MutualInput;
                    case "SI":
                        return VariableCategory.StringInput;
                    case "PO":
                        return VariableCategory.PriceOutput;
                    case "CO":
                        return VariableCategory.CoilOutput;
                    case "SO":
                        return VariableCategory.StringOutput;
                    default:
                        return VariableCategory.Unknown;
                }
            }
            #endregion Public Methods
            #region Helper Methods
            /// <summary>
            /// Without user-input processing, a name must carry its prefix.
            /// </summary>
            public static Variable CreateVariable( string variable ) {
                return CreateVariable( variable , false );
            }
            /// <summary>
            /// With UserInputValueProcessing, a bare name gets the SI prefix, so "X" becomes
            /// "SI.X"; names already containing a dot are left alone.
            /// </summary>
            public static Variable CreateVariable( string variable , bool UserInputValueProcessing ) {
                Variable variableFinal = new Variable();
                // ONLY FOR INPUTS
                if ( UserInputValueProcessing && variable.IndexOf( '.' ) == -1 ) {
                    // ONLY FOR INPUTS - Input definition has the variable name without category -> we assume the StringInput category
                    variable = GetCategory( VariableCategory.StringInput ) + "." + variable;
                }

                // Split keeps empty parts, so "CI." passes the count check with an empty name.
                string[] variablePartial = variable.Split( new char[] { '.' } );
                // Exactly one dot is required: "CI.AirVelocity" passes, while "CI.Air.Velocity"
                // and, without processing, "AirVelocity" throw.
                if ( variablePartial.Length != 2 ) throw new Exception( "Variable '" + variable + "' does not have a valid format" );
                variableFinal.category = GetCategory( variablePartial[ 0 ] );
                // Checked here so the property lookup below never runs for an unknown category.
                if ( variableFinal.category == VariableCategory.Unknown ) throw new Exception( "Variable '" + variable + "' has an unknown category" );
                variableFinal.name = variablePartial[ 1 ];
                // PROPERTY INFO
                if ( variableFinal.category != VariableCategory.StringInput && variableFinal.category != VariableCategory.StringOutput ) {
                    switch ( variableFinal.category ) {
                        case VariableCategory.CoilInput:
                            PropertyDescriptorCollection propertyCollection1 = TypeDescriptor.GetProperties( typeof( CoilInputNEW ) );
                            // PropertyDescriptorCollection's name indexer matches case exactly and
                            // returns null when no property matches. A null propertyInfo makes the
                            // type read after the switch throw NullReferenceException.
                            variableFinal.propertyInfo = propertyCollection1[ variableFinal.name ];
                            break;
                        case VariableCategory.PriceInput:
                            PropertyDescriptorCollection propertyCollection2 = TypeDescriptor.GetProperties( typeof( PriceInput ) );
                            variableFinal.propertyInfo = propertyCollection2[ variableFinal.name ];
                            break;
                        case VariableCategory.MutualInput:
                            // A mutual input is bound to both classes. Its type comes from the
                            // CoilInputNEW property only, and a missing PriceInput property just
                            // leaves propertyInfoSecondShared null.
                            PropertyDescriptorCollection propertyCollection3 = TypeDescriptor.GetProperties( typeof( CoilInputNEW ) );
                            variableFinal.propertyInfo = propertyCollection3[ variableFinal.name ];
                            PropertyDescriptorCollection propertyCollection4 = TypeDescriptor.GetProperties( typeof( PriceInput ) );
                            variableFinal.propertyInfoSecondShared = propertyCollection4[ variableFinal.name ];
                            break;
                        case VariableCategory.PriceOutput:
                            PropertyDescriptorCollection propertyCollection5 = TypeDescriptor.GetProperties( typeof( PriceOutput ) );
                            variableFinal.propertyInfo = propertyCollection5[ variableFinal.name ];
                            break;
                        case VariableCategory.CoilOutput:
                            PropertyDescriptorCollection propertyCollection6 = TypeDescriptor.GetProperties( typeof( CoilOutputNEW ) );
                            variableFinal.propertyInfo = propertyCollection6[ variableFinal.name ];
                            break;
                    }
                    // A double property, for example, gives typeof(double) here and
                    // VariableType.Double on the next line.
                    variableFinal.type = variableFinal.propertyInfo.PropertyType;
                    // An enum-typed property gives VariableType.Enum, and any unlisted type gives
                    // Unknown, without an error here.
                    variableFinal.typeEnumerated = ConvertTypeToVariableType( variableFinal.propertyInfo.PropertyType );
                }
                return variableFinal;
            }
            public static string GetVariable( Variable variable ) {
                // Inverse of the parsing above: category CoilInput with name AirVelocity gives
                // "CI.AirVelocity".
                return GetCategory( variable.category ) + "." + variable.name;
            }

            /// <summary>
            /// Same bare-name rule as CreateVariable, then delegates to the positional lookup.
            /// </summary>
            public static Variable FindVariableIndexed( string variable , VariableCollection variableCollection , bool UserInputValueProcessing ) {
                // ONLY FOR INPUTS
                if ( UserInputValueProcessing && variable.IndexOf( '.' ) == -1 ) {
                    // ONLY FOR INPUTS - Input definition has the variable name without category -> we assume the StringInput category
                    variable = GetCategory( VariableCategory.StringInput ) + "." + variable;
                }
                // From here on the name must be prefixed, e.g. "SI.3" for the fourth SI entry.
                return FindVariableIndexed( variable , variableCollection );
            }
            public static Variable FindVariableIndexed( string variable , VariableCollection variableCollection ) {
                string[] variableSplitted = variable.Split( new char[] { '.' } );
                if ( variableSplitted.Length != 2 ) throw new Exception( "Variable '" + variable + "' does not have a valid format" );
                // The category is checked only in the switch, after the index is parsed. An
                // unknown prefix with a non-numeric second part therefore throws FormatException
                // rather than the unknown-category error.
                VariableCategory variableCategory = GetCategory( variableSplitted[ 0 ] );
                // The second part is a position, not a name: "PO.2" returns the third PO entry. An
                // out-of-range position throws IndexOutOfRangeException.
                int variableIndex = Convert.ToInt32( variableSplitted[ 1 ] );
                switch ( variableCategory ) {
                    case VariableCategory.CoilInput:
                        return variableCollection.CI[ variableIndex ];
                    case VariableCategory.PriceInput:
                        return variableCollection.PI[ variableIndex ];
                    case VariableCategory.MutualInput:
                        return variableCollection.MI[ variableIndex ];
                    case VariableCategory.StringInput:
                        return variableCollection.SI[ variableIndex ];
                    case VariableCategory.PriceOutput:
                        return variableCollection.PO[ variableIndex ];
                    case VariableCategory.CoilOutput:
                        return variableCollection.CO[ variableIndex ];
                    case VariableCategory.StringOutput:
                        return variableCollection.SO[ variableIndex ];
                    // Unknown prefixes reach this branch because GetCategory returns Unknown
                    // instead of throwing.
                    default:
                        throw new Exception( "Variable '" + variable + "' has an unknown category" );
                }
            }
            /// <summary>
            /// Unlike the other overloads, this adds the SI prefix to bare names unconditionally.
            /// String input text can still name any variable with an explicit prefix such as
            /// "CI.AirVelocity".
            /// </summary>
            public static Variable FindVariableFromStringInput( string variable , VariableCollection variableCollection ) {
                // Check for StringInput variables without prefix - else use the prefix
                if ( variable.IndexOf( '.' ) == -1 ) {
                    // Input definition has the variable name without category -> we assume the StringInput category
                    variable = GetCategory( VariableCategory.StringInput ) + "." + variable;
                }
                return FindVariable( variable , variableCollection );
            }
            public static Variable FindVariable( string variable , VariableCollection variableCollection ) {
                string[] variableSplitted = variable.Split( new char[] { '.' } );
                // Same format rule as CreateVariable; no prefix is added here.
                if ( variableSplitted.Length != 2 ) throw new Exception( "Variable '" + variable + "' does not have a valid format" );
                VariableCategory variableCategory = GetCategory( variableSplitted[ 0 ] );
                Variable[] variableArr;
                switch ( variableCategory ) {
                    case VariableCategory.CoilInput:
                        variableArr = variableCollection.CI;
                        break;
                    case VariableCategory.PriceInput:
                        variableArr = variableCollection.PI;
                        break;
                    case VariableCategory.MutualInput:
                        variableArr = variableCollection.MI;
                        break;
                    case VariableCategory.StringInput:
                        variableArr = variableCollection.SI;
                        break;
                    case VariableCategory.PriceOutput:
                        variableArr = variableCollection.PO;
                        break;
                    case VariableCategory.CoilOutput:
                        variableArr = variableCollection.CO;
                        break;
                    case VariableCategory.StringOutput:
                        variableArr = variableCollection.SO;
                        break;
                    default:
                        throw new Exception( "Variable '" + variable + "' has an unknown category" );
                }
                // Linear search in declaration order; the first matching name wins, so duplicate
                // names in one category shadow later entries.
                for ( int i = 0 ; i < variableArr.Length ; i++ ) {
                    // The comparison ignores case under the current culture: "airvelocity" finds
                    // AirVelocity.
                    if ( variableArr[ i ].name.Equals( variableSplitted[ 1 ] , StringComparison.CurrentCultureIgnoreCase ) ) {
                        return variableArr[ i ];
                    }
                }
                // Reached only when no entry in the chosen category matches.
                throw new Exception( "Variable '" + variable + "' does not exist" );
            }
            /// <summary>
            /// Only String, Int32 and Double have a CLR type here; Enum, Boolean and the array
            /// kinds fall to default and throw like Unknown.
            /// </summary>
            public static Type ConvertVariableTypeToType( VariableType variableType ) {
                switch ( variableType ) {
                    case VariableType.Unknown:
                        throw new Exception( Language.GetMessage( Language.Message.UnexpectedErrLoadingConfigVariableNotKnown ) );
                    case VariableType.String:
                        return typeof( string );
                    case VariableType.Int32:
                        return typeof( int );
                    case VariableType.Double:
                        return typeof( double );
                    default:
                        throw new Exception( Language.GetMessage( Language.Message.UnexpectedErrLoadingConfigVariableNotKnown ) );
                }
            }
            /// <summary>
            /// The checks are exact type matches, so float, long or nullable int all give Unknown.
            /// The enum test comes before the bool test, but the two never overlap.
            /// </summary>
            public static VariableType ConvertTypeToVariableType( Type type ) {
                if ( type == typeof( string ) ) return VariableType.String;
                if ( type == typeof( int ) ) return VariableType.Int32;
                if ( type == typeof( double ) ) return VariableType.Double;
                if ( type.IsEnum ) return VariableType.Enum;
                if ( type == typeof( bool ) ) return VariableType.Boolean;
                if ( type == typeof( int[] ) ) return VariableType.IntArray;
                if ( type == typeof( double[] ) ) return VariableType.DoubleArray;
                if ( type == typeof( string[] ) ) return VariableType.StringArray;
                return VariableType.Unknown;
            }
            #endregion
        }
    }
}
