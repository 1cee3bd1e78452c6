/*
 * Parses a string input text into per-record variable values. Records are separated by '|',
 * assignments within a record by ';', a name from its values by '=', and values by ','; for
 * example "A=1,2;B=x|A=3" gives two records. Each record becomes a StringInputData whose array is
 * sized to the string input count and indexed by each variable's index. Values are converted by
 * the variable's type using invariant culture.
 */
using System;
using System.Collections.Generic;

using System.Globalization;

namespace Calterex.Selection {
    public static partial class Selection {
        private static class StringInputReader {
            public static StringInputData[] Read( string stringInput , VariableCollection variableCollection , bool CheckIfAllRequiredStringInputsAreGiven , bool ThrowExceptionForWrongInput ) {
                // RemoveEmptyEntries drops empty records, so a trailing '|' adds nothing.
                string[] stringInputSplit = stringInput.Split( new char[] { '|' } , StringSplitOptions.RemoveEmptyEntries );
                StringInputData[] stringInputDataCollection = new StringInputData[ stringInputSplit.Length ];
                // Empty or all-'|' input still runs one empty record through the required-variable
                // check, so missing variables throw, but the returned array has no elements.
                if ( stringInputSplit.Length == 0 ) {
                    ReadSingleStringInput( "" , variableCollection , CheckIfAllRequiredStringInputsAreGiven , ThrowExceptionForWrongInput );
                } else {
                    for ( int i = 0 ; i < stringInputSplit.Length ; i++ ) {
                        stringInputDataCollection[ i ] = ReadSingleStringInput( stringInputSplit[ i ] , variableCollection , CheckIfAllRequiredStringInputsAreGiven , ThrowExceptionForWrongInput );
                    }
                }
                return stringInputDataCollection;
            }
            private static StringInputData ReadSingleStringInput( string stringInputData , VariableCollection variableCollection , bool CheckIfAllRequiredStringInputsAreGiven , bool ThrowExceptionForWrongInput ) {
                // All spaces are removed before splitting, including those inside string values:
                // "Name = A B" is read as name "Name" and value "AB".
                string[] stringInputVariableDatasSplit = stringInputData.Replace( " " , "" ).Split( new char[] { ';' } , StringSplitOptions.RemoveEmptyEntries );
                StringInputVariableData[] stringInputVariableCollection = new StringInputVariableData[ variableCollection.SI.Length ];
                for ( int i = 0 ; i < stringInputVariableDatasSplit.Length ; i++ ) {
                    StringInputVariableData stringInputVariableData = GetStringInputVariableDataFromString( stringInputVariableDatasSplit[ i ] , variableCollection , ThrowExceptionForWrongInput );
                    // A name given twice in one record keeps its last value.
                    stringInputVariableCollection[ stringInputVariableData.variable.index ] = stringInputVariableData;
                }
                // Check that all required variables are given
                if ( CheckIfAllRequiredStringInputsAreGiven ) {
                    for ( int i = 0 ; i < variableCollection.SI.Length ; i++ ) {
                        // Invisible variables are never required.
                        if ( variableCollection.SI[ i ].stringInputDefinition.invisible ) continue;
                        if ( stringInputVariableCollection[ i ] == null ) throw new Exception( "StringInput variable " + variableCollection.SI[ i ].name + " is not given" );
                    }
                }
                return new StringInputData( stringInputVariableCollection );
            }
            private static StringInputVariableData GetStringInputVariableDataFromString( string stringInputVariableData , VariableCollection variableCollection , bool ThrowExceptionForWrongInput ) {
                string[] stringInputVariableDataSplit = stringInputVariableData.Split( new char[] { '=' } );
                // Exactly one '=' is allowed: "A=1=2" and "A" both fail with 1013.
                if ( stringInputVariableDataSplit.Length != 2 ) throw new CalterexException( Language.Message.StringInputBadFormat , 1013 );
                StringInputVariableData stringInputVariableDataClass = new StringInputVariableData();
                // Any lookup failure, whether a bad format or an unknown name, becomes error 1012
                // with the name as its first placeholder value.
                try {
                    stringInputVariableDataClass.variable = VariableManager.FindVariableFromStringInput( stringInputVariableDataSplit[ 0 ] , variableCollection );
                } catch {
                    throw new CalterexException( Language.Message.UseStringInputs , new List<string> { stringInputVariableDataSplit[ 0 ] } , 1012 );
                }
                VariableType variableTypeTemporal = stringInputVariableDataClass.variable.typeEnumerated;
                // Loop variables are always parsed as doubles, whatever their declared type.
                if ( stringInputVariableDataClass.variable.loopVariableType != LoopVariableType.NotApplicable ) variableTypeTemporal = VariableType.Double;
                try {
                    // Other types, such as Enum or Boolean, fill none of the value arrays.
                    switch ( variableTypeTemporal ) {
                        case VariableType.String:
                            stringInputVariableDataClass.valueArrayString = ConvertValueArray<string>( stringInputVariableDataSplit[ 1 ] );
                            break;
                        case VariableType.Int32:
                            stringInputVariableDataClass.valueArrayInt = ConvertValueArray<int>( stringInputVariableDataSplit[ 1 ] );
                            break;
                        case VariableType.Double:
                            stringInputVariableDataClass.valueArrayDouble = ConvertValueArray<double>( stringInputVariableDataSplit[ 1 ] );
                            for ( int i = 0 ; i < stringInputVariableDataClass.valueArrayDouble.Length ; i++ ) {
                                // Rounds to 8 decimals, e.g. 0.123456789 becomes 0.12345679.
                                stringInputVariableDataClass.valueArrayDouble[ i ] = Math.Round( stringInputVariableDataClass.valueArrayDouble[ i ] , 8 );
                            }
                            break;
                    }
                } catch ( Exception ) {
                    // When ThrowExceptionForWrongInput is false, the error is dropped and the
                    // value array for the failed type stays null. Otherwise the third placeholder
                    // value is empty.
                    if ( ThrowExceptionForWrongInput )
                        throw new CalterexException( Language.Message.InputInvalidValue_XXX , new List<string> { stringInputVariableDataSplit[ 0 ] , stringInputVariableDataSplit[ 1 ] , "" } , 1000 );
                }
                return stringInputVariableDataClass;
            }
            private static DataType[] ConvertValueArray<DataType>( string values ) {
                // Empty items are dropped, so "1,,2" gives [1, 2]. A comma can never act as a
                // decimal separator, since invariant culture expects "2.5".
                string[] valuesIndividualSplit = values.Split( new char[] { ',' } , StringSplitOptions.RemoveEmptyEntries );
                DataType[] convertedValues = new DataType[ valuesIndividualSplit.Length ];
                for ( int i = 0 ; i < valuesIndividualSplit.Length ; i++ ) {
                    convertedValues[ i ] = ( DataType )Convert.ChangeType( valuesIndividualSplit[ i ] , typeof( DataType ) , CultureInfo.InvariantCulture );
                }
                return convertedValues;
            }
        }
    }
}
