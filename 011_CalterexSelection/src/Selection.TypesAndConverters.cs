/*
 * Turns filter conditions written as text into trees of LogicExpressionData, copies a
 * SelectionInput into SelectionLoopData, checks a SelectionInput before a selection starts, and
 * declares the enums and data holders that the selection code shares. A logic string passes from
 * Convert to ConvertInternal, which splits it at operators and brackets and recurses into each
 * bracketed group. Each plain term then goes to ProcessLogicString, which uses
 * FilterFindVariableAndValue to separate the variable, the comparison and the value, looks the
 * variable up in a VariableCollection, and converts the value to that variable's type.
 * ChainingPropertyDescriptor forwards every PropertyDescriptor member to a wrapped descriptor, so
 * a subclass overrides only what it changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace Calterex.Selection
{
	public static partial class Selection
	{

		/// <summary>
		/// Raised with a ProgressInfo that carries the total count, the current index and the run
		/// status.
		/// </summary>
		public delegate void ProgressEvent(ProgressInfo ProgressInfo);

		public enum CoilType
		{
			Unknown = 0,
			Heating = 1,
			Cooling = 2,
			Evaporator_DX = 3,
			Condenser = 4,
			Steam = 5
		}

		private enum MappingLevel
		{
			Unknown = 0,
			StringInputMapping = 1,
			MainMapping = 2,
			RowCount = 3,
			FinDistance = 4,
			CircuitCount = 5
		}

		public enum SortingType
		{
			Unknown = 0,
			Price = 1,
			Capacity = 2,
			PricePerExchangeSurface = 3,
			PricePerCapacity = 4
		}

		public enum ProgressStatus
		{
			Unknown = 0,
			Stopped = 1,
			Running = 2
		}

		public enum ComparisonType
		{
			Undefined = 0,
			Smaller = 1,
			SmallerOrEqual = 2,
			Equal = 3,
			NotEqual = 4,
			BiggerOrEqual = 5,
			Bigger = 6
		}

		public enum Operand
		{
			Undefined = 0,
			AND = 1,
			OR = 2,
			NoOperand = 3
		}

		private enum LoopVariableType
		{
			NotApplicable = 0,
			/// <summary>
			/// An alias with the same value as NotApplicable, so the two names compare equal.
			/// </summary>
			NotLoop = NotApplicable,
			RowCount = 1,
			FinPitch = 2,
			PassCount = 3,
			CircuitCount = 4
		}

		private enum RoundingType
		{
			NoRounding = 0,
			Round = 1,
			RoundUp = 2,
			RoundDown = 3
		}

		private enum VariablesRequired
		{
			Unknown = 0,
			AllInputs = 1,
			AllInAndOutputs = 2
		}

		private static class InputToSelectionLoopDataConverter
		{
			/// <summary>
			/// Copies limits and modes field by field into a new SelectionLoopData. Each min/max
			/// pair becomes a SelectionLoop.Range, and the integer mode flags become booleans.
			/// </summary>
			public static SelectionLoopData Convert (SelectionInput selectionInput, ProductData initialProduct)
			{
				var d = new SelectionLoopData();

				d.CoilType				= initialProduct.coilInput.CoilType;

				d.SelectCoilWithDecimalPassMode = selectionInput.ModeSelectCoilWithDecimalPass;
				d.AirOutletTemperatureLimit		= new SelectionLoop.Range(selectionInput.LimitAirOutletTemperatureMin		, selectionInput.LimitAirOutletTemperatureMax);
				d.AirPressureDropLimit			= new SelectionLoop.Range(selectionInput.LimitAirPressureDropMin			, selectionInput.LimitAirPressureDropMax);
				d.AirvelocityLimit				= new SelectionLoop.Range(selectionInput.LimitAirvelocityMin				, selectionInput.LimitAirvelocityMax);
				d.CapacityLimit					= new SelectionLoop.Range(selectionInput.LimitCapacityMin					, selectionInput.LimitCapacityMax);
				// Only the value 1 turns a filter on; 0, 2 or any other value gives false.
				d.FilterOnDryAirSidePressureDrop= (selectionInput.ModeFilterOnDryAirSidePressureDrop==1) ? true : false;
				d.FilterOnLuminarFlow			= (selectionInput.ModeFilterOnLaminarFlow==1) ? true : false;
				d.FilterOnSpecialManifoldVelocity = (selectionInput.ModeFilterOnSpecialManifoldVelocity==1) ? true : false;
				d.FluidManifoldVelocityLimit	= new SelectionLoop.Range(selectionInput.LimitFluidManifoldVelocityMin	, selectionInput.LimitFluidManifoldVelocityMax);
				d.FluidPressureDropLimit		= new SelectionLoop.Range(selectionInput.LimitFluidPressureDropMin			, selectionInput.LimitFluidPressureDropMax);
				d.FluidVelocityLimit			= new SelectionLoop.Range(selectionInput.LimitFluidVelocityMin				, selectionInput.LimitFluidVelocityMax);
				d.FilterOnTRMaxPerProduct       = (selectionInput.ModeFilterOnTRMaxPerProduct==1) ? true : false;
				d.TRLimit						= new SelectionLoop.Range(selectionInput.LimitTRMin							, selectionInput.LimitTRMax);


				// The laminar flow filter is expressed as a lower Reynolds number bound of 1800
				// with no upper bound. When it is off, the bound starts at 0 instead.
				if (selectionInput.ModeFilterOnLaminarFlow == 1)
				{
					d.ReynoldsNumberLimit = new SelectionLoop.Range(1800, double.PositiveInfinity);
				}
				else
				{
					d.ReynoldsNumberLimit = new SelectionLoop.Range(0, double.PositiveInfinity);
				}

				d.ForceCoilType					= (selectionInput.CoilTypeForce == 1) ? true : false;
				// 0 means no language was given, so the default language ID is used.
				d.LanguageID					= (selectionInput.LanguageID == 0) ? Language.GetDefaultLanguageID(): selectionInput.LanguageID;
				d.sorting						= (SortingType)selectionInput.ResultSortType;
                // A maximum of 0 is read as unset and becomes 20 results.
                d.resultCountMaximum			= (selectionInput.ResultCountMaximum == 0) ? 20: selectionInput.ResultCountMaximum;

				d.SurfaceReserve			    = new SelectionLoop.Range(selectionInput.LimitSurfaceReserveMin		, selectionInput.LimitSurfaceReserveMax);

				d.FilterOnFluidPressureDrop_K	= (selectionInput.ModeFilterOnFluidPressurDrop_K == 1) ? true : false;
				// When the K filter is off, the range is open at both ends, so the Min/Max inputs
				// are ignored.
				if (selectionInput.ModeFilterOnFluidPressurDrop_K == 1)
					d.FluidPressureDrop_K_Limit	= new SelectionLoop.Range(selectionInput.LimitFluidPressureDrop_K_Min	, selectionInput.LimitFluidPressureDrop_K_Max);
				else
					d.FluidPressureDrop_K_Limit = new SelectionLoop.Range(double.NegativeInfinity, double.PositiveInfinity);

				d.RelHumLimit					= new SelectionLoop.Range(selectionInput.LimitRelHumMin	, selectionInput.LimitRelHumMax);

				return d;
			}
		}

		private static class LogicExpressionConverter
		{
			/// <summary>
			/// Returns null for null or empty text. A single top-level term is returned as it is;
			/// otherwise the terms are wrapped in a parent with the original string. "A=1&amp;B=2"
			/// yields two terms and is wrapped, while "(A=1|B=2)" yields one term holding its own
			/// subLogicData.
			/// </summary>
			public static LogicExpressionData Convert (string logicExpression, VariableCollection variableCollection, bool ConfigurationStringInputs)
			{
				if (logicExpression == null || logicExpression == "")
					return null;

				List<LogicExpressionData> data = ConvertInternal(logicExpression, variableCollection, ConfigurationStringInputs);
				if (data.Count == 1) return data[0];

				var	logicExpressionData = new LogicExpressionData() { subLogicData = data, originalLogicString = logicExpression };
				return logicExpressionData;
			}

			private static List<LogicExpressionData> ConvertInternal (string logic, VariableCollection variableCollection, bool ConfigurationStringInputs)
			{
				// Removes whitespace and rewrites word and doubled operators to single characters.
				// Later code then looks only for &, |, (, ), =, <=, >= and !=. For example, "A ==
				// 1 AND B =< 3" becomes "A=1&B<=3".
				logic = logic.Replace(" "			, "");
				logic = logic.Replace(Environment.NewLine,"");

				logic = logic.Replace("AND"			, "&");
				logic = logic.Replace("OR"			, "|");
				logic = logic.Replace("&&"			, "&");
				logic = logic.Replace("||"			, "|");
				logic = logic.Replace("=="			, "=");
				logic = logic.Replace("=<"			, "<=");
				logic = logic.Replace("=>"			, ">=");
				logic = logic.Replace("=!"			, "!=");
				logic = logic.Replace("<>"			, "!=");

				var resultList			= new List<LogicExpressionData>();
				// Each pass takes one term and its trailing operator off the front of logic, until
				// nothing is left or a final term with no operator has been read.
				while (true)
				{
					var firstANDIndex		= logic.IndexOf	("&");
					var firstORIndex		= logic.IndexOf	("|");
					var firstOpenBxIndex	= logic.IndexOf	("(");

					// An & or | that comes before any "(" means the leading term is a plain
					// comparison rather than a bracketed group.
					if ((firstANDIndex != -1 && (firstOpenBxIndex == -1 || firstANDIndex < firstOpenBxIndex)) || (firstORIndex != -1 && (firstOpenBxIndex == -1 || firstORIndex < firstOpenBxIndex)))
					{
						int opIndex;
						// Uses whichever operator comes first. In "A=1|B=2&C=3", | at index 3 is
						// chosen over & at index 7.
						if 		(firstORIndex == -1) 	opIndex = firstANDIndex;
						else if (firstANDIndex == -1) 	opIndex = firstORIndex;
						else							opIndex = firstANDIndex < firstORIndex ? firstANDIndex : firstORIndex;

						var aPart		= logic.Substring(0, opIndex);
						// An operator as the last character has no right-hand term and is
						// rejected.
						if (opIndex == logic.Length - 1) throw new CalterexException(Language.Message.UnexpectedLogicOperandMisuse_X, new List<string> { logic }, 1000);
						var result		= ProcessLogicString(aPart, variableCollection, ConfigurationStringInputs);
						// The operator is stored on the left term and links it to the next one.
						// For "A=1&B=2", the first result is A=1 with AND, and logic becomes
						// "B=2".
						result.operand	= (opIndex == firstANDIndex) ? Operand.AND : Operand.OR;
						resultList.Add(result);

						logic			= logic.Substring(opIndex + 1, logic.Length - 1 - opIndex);
					}
					else if (firstOpenBxIndex != -1)
					{
						// A bracket must start the remaining text. A string such as "A=(1)", which
						// has text before "(" and no operator, is an error.
						if (firstOpenBxIndex != 0) throw new CalterexException(Language.Message.UnexpectedLogicError, 1000);

						var firstClosedBxIndex		= -1;
						var bracketCount			= 0;
						// Scans from just after the opening bracket and counts nested opens to
						// find the matching close. For "((A=1)|B=2)&C=3", index 1 raises the count
						// to 1, index 5 brings it back to 0, and the ")" at index 10 is the match.
						for (var i = 1; i < logic.Length; i++)
						{
							if (logic[i] == System.Convert.ToChar("(")) 		bracketCount++;
							else if (logic[i] == System.Convert.ToChar(")")) 	{if (bracketCount == 0) {firstClosedBxIndex = i; break;} else bracketCount--;}
						}

						if (firstClosedBxIndex == -1)
							throw new CalterexException(Language.Message.UnexpectedLogicBracketMisuse, 1000);

						var result			= new LogicExpressionData();
						// Strips the outer brackets and parses the inside as its own list. "()"
						// yields an empty inner string and an empty list.
						var sub				= logic.Substring(0, firstClosedBxIndex + 1);
						sub					= sub.Substring(1, sub.Length - 2);
						result.subLogicData	= ConvertInternal(sub, variableCollection, ConfigurationStringInputs);

						if (firstClosedBxIndex != logic.Length - 1)
						{
							if (logic.Length == firstClosedBxIndex + 1) {
								throw new CalterexException(Language.Message.UnexpectedLogicNoLogicAfterOperand, 1000);
							}

							// After a group, the next character must be & or |. Anything else, as
							// in "(A=1)B=2", is rejected.
							if 		(logic[firstClosedBxIndex + 1] == System.Convert.ToChar("&")) 	result.operand = Operand.AND;
							else if (logic[firstClosedBxIndex + 1] == System.Convert.ToChar("|")) 	result.operand = Operand.OR;
							else															{throw new CalterexException(Language.Message.UnexpectedLogicNoOperand_X, new List<string> { logic }, 1000);}

							// An operator with nothing after it is rejected.
							if (firstClosedBxIndex + 1 == logic.Length - 1)	throw new CalterexException(Language.Message.UnexpectedLogicOperandNotAllowed, 1000);

							// Moving one step further makes the Substring below also drop the
							// operator.
							firstClosedBxIndex++;
						}
						else
						{
							// The group closes the string, so nothing follows it.
							result.operand			= Operand.NoOperand;
						}

						resultList.Add(result);

						logic						= logic.Substring(firstClosedBxIndex + 1, logic.Length - 1 - firstClosedBxIndex);
					}
					else
					{
						// Reached when the text has been fully consumed after a group, or when the
						// input was empty.
						if (logic == "")
						{
							break;
						}

						// The last term has no operator after it.
						var result					= ProcessLogicString(logic, variableCollection, ConfigurationStringInputs);
						result.operand				= Operand.NoOperand;
						resultList.Add(result);
						break;
					}
				}

				return resultList;
			}

			private static LogicExpressionData ProcessLogicString (string logic, VariableCollection variableCollection, bool ConfigurationStringInputs)
			{
				var result				= new LogicExpressionData();
				string variableName;
				string value;
				// Undefined means none of the six comparison symbols was found.
				var comparisonType		= FilterFindVariableAndValue(logic, out variableName, out value);
				if (comparisonType	!= ComparisonType.Undefined)
				{
					var variable		= VariableManager.FindVariableIndexed(variableName, variableCollection, ConfigurationStringInputs);

					//Try to assign value
					object valueConv	= null;
					try
					{
						// Booleans are read as an integer first, so "1" or "0" is expected rather
						// than "true". Doubles use the invariant culture, so "1.5" is read the
						// same way on any system locale. For array types, the value is converted
						// to the element type, so a single element is compared.
						switch (variable.typeEnumerated)
						{
							case VariableType.Boolean:		valueConv = System.Convert.ChangeType(System.Convert.ToInt32(value), variable.type); break;
							case VariableType.Double:		valueConv = System.Convert.ToDouble(value, CultureInfo.InvariantCulture); break;
							case VariableType.String:		valueConv = System.Convert.ToString(value, CultureInfo.InvariantCulture).Trim(); break;
							case VariableType.Int32:		valueConv = System.Convert.ToInt32(value); break;
							case VariableType.Enum:
								valueConv = Enum.ToObject(variable.type, System.Convert.ToInt32(value));
								// An integer that is not a defined member of the enum is rejected
								// as an invalid value.
								if (!Enum.IsDefined(variable.type, System.Convert.ToInt32(value))) throw new Exception();
								break;
							case VariableType.IntArray:		valueConv = System.Convert.ChangeType(value, variable.type.GetElementType(), CultureInfo.InvariantCulture); break;
							case VariableType.DoubleArray:	valueConv = System.Convert.ChangeType(value, variable.type.GetElementType(), CultureInfo.InvariantCulture); break;
							case VariableType.StringArray:	valueConv = System.Convert.ChangeType(value, variable.type.GetElementType(), CultureInfo.InvariantCulture); break;
							case VariableType.Unknown:		throw new CalterexException(Language.Message.UnexpectedLogicVariableNotSupported_X, new List<string> { variableName }, 1000);
						}
					}
					catch (Exception)
					{
						// Every exception thrown inside the try, including the one for an Unknown
						// variable type, comes out as this invalid-value error.
						throw new CalterexException(Language.Message.UnexpectedLogicValueInvalid_XX, new List<string> { variableName, value }, 1000);
					}


					//Extract allowed input values for string input
					if (variable.category == VariableCategory.StringInput)
					{
						// A string input variable cannot be checked without its definition, so a
						// missing definition is an error.
						if (variable.stringInputDefinition == null) throw new CalterexException(Language.Message.UnexpectedNoStringInputDefinition, new List<string> { variable.ToString() }, 1000);

						var valueFound = false;
						// The value is accepted if it matches any entry in any non-null
						// valuesWithLogic element. Searching stops at the first match.
						for ( int valueElementIndex = 0; valueElementIndex < variable.stringInputDefinition.valuesWithLogic.Length; valueElementIndex++ )
						{
							if (variable.stringInputDefinition.valuesWithLogic[valueElementIndex] == null) continue;

							if (variable.typeEnumerated == VariableType.Int32)
							{
								var valueConverted = System.Convert.ToInt32(value);
								if (variable.stringInputDefinition.valuesWithLogic[valueElementIndex].intValues != null)
									for (var j = 0; j < variable.stringInputDefinition.valuesWithLogic[valueElementIndex].intValues.Length; j++)
									{
										if (variable.stringInputDefinition.valuesWithLogic[valueElementIndex].intValues[j] == valueConverted) {valueFound = true; break;}
									}
								if (variable.stringInputDefinition.valuesWithLogic[valueElementIndex].intRanges != null)
									for (var j = 0; j < variable.stringInputDefinition.valuesWithLogic[valueElementIndex].intRanges.Length; j++)
									{
										// Both range ends are exclusive. With min 0 and max 10,
										// the value 10 is rejected unless intValues lists it.
										if (valueConverted < variable.stringInputDefinition.valuesWithLogic[valueElementIndex].intRanges[j].max && valueConverted > variable.stringInputDefinition.valuesWithLogic[valueElementIndex].intRanges[j].min) {valueFound = true; break;}
									}
							}
							else if (variable.typeEnumerated == VariableType.Double)
							{
								var valueConverted = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
								if (variable.stringInputDefinition.valuesWithLogic[valueElementIndex].doubleValues != null)
									for (var j = 0; j < variable.stringInputDefinition.valuesWithLogic[valueElementIndex].doubleValues.Length; j++)
									{
										// Doubles match a listed value when they are within 1e-7
										// of it. Range checks, as with integers, exclude both
										// ends.
										if (Math.Abs(variable.stringInputDefinition.valuesWithLogic[valueElementIndex].doubleValues[j] - valueConverted) < 0.0000001) {valueFound = true; break;}
									}
								if (variable.stringInputDefinition.valuesWithLogic[valueElementIndex].doubleRanges != null)
									for (var j = 0; j < variable.stringInputDefinition.valuesWithLogic[valueElementIndex].doubleRanges.Length; j++)
									{
										if (valueConverted < variable.stringInputDefinition.valuesWithLogic[valueElementIndex].doubleRanges[j].max && valueConverted > variable.stringInputDefinition.valuesWithLogic[valueElementIndex].doubleRanges[j].min) {valueFound = true; break;}
									}
							}
							else if (variable.typeEnumerated == VariableType.String)
							{
								var valueConverted = value.ToString();
								if (variable.stringInputDefinition.valuesWithLogic[valueElementIndex].stringValues != null)
									for (var j = 0; j < variable.stringInputDefinition.valuesWithLogic[valueElementIndex].stringValues.Length; j++)
									{
										// String values must match exactly, including case.
										if (variable.stringInputDefinition.valuesWithLogic[valueElementIndex].stringValues[j] == valueConverted) {valueFound = true; break;}
									}
							}
							if (valueFound) break;
						}

						if (!valueFound) throw new CalterexException(Language.Message.UnexpectedValueDoesNotExist, new List<string> {value, VariableManager.GetVariable(variable)}, 1000);
					}

					//Check input type by operator used
					if (variable.typeEnumerated == VariableType.Boolean	||
						variable.typeEnumerated == VariableType.Enum	||
						variable.typeEnumerated == VariableType.String	||
						variable.typeEnumerated == VariableType.IntArray||
						variable.typeEnumerated == VariableType.DoubleArray||
						variable.typeEnumerated == VariableType.StringArray)
					{
						// Booleans, enums, strings and array element values can only be tested
						// with = or !=. A comparison such as "Flag>1" is rejected.
						if (comparisonType != ComparisonType.Equal && comparisonType != ComparisonType.NotEqual)
						{
							throw new CalterexException(Language.Message.UnexpectedLogicCantCompare_X, new List<string> {logic}, 1000);
						}
					}

					result.variable			= variable;
					result.value			= valueConv;
					result.comparisonType	= comparisonType;

					return result;
				}
				else
					throw new CalterexException(Language.Message.UnexpectedLogicNoComparingValue_X, new List<string> { logic }, 1000);
			}

			private static ComparisonType FilterFindVariableAndValue(string logic, out string VariableName, out string Value)
			{
				// Two-character operators are tried before their one-character prefixes. This
				// makes "T<=5" give SmallerOrEqual with value "5" rather than Smaller with "=5",
				// and makes "!=" win over "=".
				if (FilterFindVariableAndValue(logic, ComparisonType.SmallerOrEqual	, out VariableName, out Value)) 	return ComparisonType.SmallerOrEqual;
				else if (FilterFindVariableAndValue(logic, ComparisonType.Smaller	, out VariableName, out Value)) 	return ComparisonType.Smaller;
				else if (FilterFindVariableAndValue(logic, ComparisonType.BiggerOrEqual	, out VariableName, out Value)) 	return ComparisonType.BiggerOrEqual;
				else if (FilterFindVariableAndValue(logic, ComparisonType.Bigger	, out VariableName, out Value)) 	return ComparisonType.Bigger;
				else if (FilterFindVariableAndValue(logic, ComparisonType.NotEqual	, out VariableName, out Value)) 	return ComparisonType.NotEqual;
				else if (FilterFindVariableAndValue(logic, ComparisonType.Equal		, out VariableName, out Value)) 	return ComparisonType.Equal;
				else 																							return ComparisonType.Undefined;
			}

			/// <summary>
			/// Splits at the first occurrence of the operator symbol: the text before it is the
			/// variable name and the text after it is the value. With "&gt;=", "Temp&gt;=20" gives
			/// "Temp" and "20".
			/// </summary>
			private static bool FilterFindVariableAndValue(string logic, ComparisonType type, out string variable, out string Value)
			{
				variable	= "";
				Value		= "";
				var ending	= "";

				switch (type)
				{
					case ComparisonType.SmallerOrEqual:	ending = "<="; break;
					case ComparisonType.Smaller:		ending = "<" ; break;
					case ComparisonType.BiggerOrEqual:	ending = ">="; break;
					case ComparisonType.Bigger:			ending = ">" ; break;
					case ComparisonType.NotEqual:		ending = "!="; break;
					case ComparisonType.Equal:			ending = "=" ; break;
					default: return false;
				}

				var index	= logic.IndexOf(ending);
				if (index == -1)	return false;
				variable	= logic.Substring(0, index);
				Value		= logic.Substring(index + ending.Length, logic.Length - index - ending.Length);
				return true;
			}
		}

		/// <summary>
		/// Two variables are equal when their name and category match. The hash code uses only the
		/// name, which stays consistent because equal variables always share a name.
		/// </summary>
		private class Variable
		{
			public string						name;
			public VariableCategory				category;
			public VariableType					typeEnumerated;
			public Type							type;
			public string						nameIndexed;
			public int							index;
			public PropertyDescriptor			propertyInfo;
			public PropertyDescriptor			propertyInfoSecondShared;
			public StringInputDefinition		stringInputDefinition;
			public StringOutputDefinition		stringOutputDefinition;
			public LoopVariableType				loopVariableType = LoopVariableType.NotApplicable;

			public Variable () {}
			public Variable(string name, VariableCategory category)
			{
				this.name		= name;
				this.category	= category;
			}

			public override string ToString()
			{
				return VariableManager.GetVariable(this);
			}

			public override bool Equals(object obj)
			{
				var equal		= false;
				// The runtime types must match exactly, so an instance of a derived type never
				// equals a base Variable.
				if (obj != null && obj.GetType() == GetType())
				{
					equal	= ((Variable)obj).name == name && ((Variable)obj).category == category;
				}

				return equal;
			}

			public override int GetHashCode()
			{
				return name.GetHashCode();
			}
		}

		private class VariableCollection
		{
			public Variable[] SI;
			public Variable[] SO;
			public Variable[] CI;
			public Variable[] CO;
			public Variable[] PI;
			public Variable[] PO;
			public Variable[] MI;
		}

		private enum VariableCategory
		{
			Unknown = 0,
			CoilInput = 1,
			PriceInput = 2,
			MutualInput  = 3,
			StringInput = 4,
			PriceOutput = 5,
			CoilOutput = 6,
			StringOutput = 7
		}

		private enum VariableType
		{
			Unknown = 0,
			String = 1,
			Int32 = 2,
			Double = 3,
			IntArray = 4,
			DoubleArray = 5,
			StringArray = 6,
			Boolean = 7,
			Enum = 8
		}

		private static class SelectionDataInitializer
		{
			/// <summary>
			/// Checks run in this order: a null input, a configuration index outside 0 to 20
			/// inclusive, a missing configuration at that index, and an unloaded price licence.
			/// Each has its own error. Only after all of them pass is a SelectionData created to
			/// hold the configuration.
			/// </summary>
			public static SelectionData Initialize(SelectionInput input)
			{
				if (input == null)
					throw new CalterexException(Language.Message.SelectionInputIsNull, 1000);

				if ((input.ConfigurationFileIndex < 0) || (input.ConfigurationFileIndex > 20))
				{
					throw new Exception("Configuration file index out of bounds, accepted range is 0-" + 20);
				}

				var configFileData = ConfigurationFile.ConfigFileData[input.ConfigurationFileIndex];
				if (configFileData == null)
					throw new CalterexException(Language.Message.NoConfigFile, 1001);

				if (!Calterex.Price.Price.LicenseFileLoaded)
					throw new CalterexException(Language.Message.PriceDLLLicenseNotLoaded, 1010);

				var selectionData				= new SelectionData();
				selectionData.configFileData	= configFileData;

				return selectionData;
			}
		}

		/// <summary>
		/// Forwards every PropertyDescriptor member to the wrapped root, so a subclass can override
		/// just the members it changes. Because Equals and GetHashCode also forward to the root,
		/// equality follows the root descriptor.
		/// </summary>
		public abstract class ChainingPropertyDescriptor : PropertyDescriptor
		{
			private readonly PropertyDescriptor	_root;

			protected PropertyDescriptor Root
			{
				get { return _root; }
			}

			/// <summary>
			/// Passing the root to the base constructor gives the wrapper the root's name and
			/// attributes as its starting values.
			/// </summary>
			protected ChainingPropertyDescriptor(PropertyDescriptor root) : base(root)
			{
				_root = root;
			}

			public override void AddValueChanged(object component, EventHandler handler)
			{
				Root.AddValueChanged(component, handler);
			}

			public override AttributeCollection Attributes
			{
				get { return Root.Attributes; }
			}

			public override bool CanResetValue(object component)
			{
				return Root.CanResetValue(component);
			}

			public override string Category
			{
				get { return Root.Category; }
			}

			public override Type ComponentType
			{
				get { return Root.ComponentType; }
			}

			public override TypeConverter Converter
			{
				get { return Root.Converter; }
			}

			public override string Description
			{
				get { return Root.Description; }
			}

			public override bool DesignTimeOnly
			{
				get { return Root.DesignTimeOnly; }
			}

			public override string DisplayName
			{
				get { return Root.DisplayName; }
			}

			public override bool Equals(object obj)
			{
				return Root.Equals(obj);
			}

			public override PropertyDescriptorCollection GetChildProperties(object instance, Attribute[] filter)
			{
				return Root.GetChildProperties(instance, filter);
			}

			public override object GetEditor(Type editorBaseType)
			{
				return Root.GetEditor(editorBaseType);
			}

			public override int GetHashCode()
			{
				return Root.GetHashCode();
			}

			public override object GetValue(object component)
			{
				return Root.GetValue(component);
			}

			public override bool IsBrowsable
			{
				get { return Root.IsBrowsable; }
			}

			public override bool IsLocalizable
			{
				get { return Root.IsLocalizable; }
			}

			public override bool IsReadOnly
			{
				get { return Root.IsReadOnly; }
			}

			public override string Name
			{
				get { return Root.Name; }
			}

			public override Type PropertyType
			{
				get { return Root.PropertyType; }
			}

			public override void RemoveValueChanged(object component, EventHandler handler)
			{
				Root.RemoveValueChanged(component, handler);
			}

			public override void ResetValue(object component)
			{
				Root.ResetValue(component);
			}

			public override void SetValue(object component, object value)
			{
				Root.SetValue(component, value);
			}

			public override bool ShouldSerializeValue(object component)
			{
				return Root.ShouldSerializeValue(component);
			}

			public override bool SupportsChangeEvents
			{
				get { return Root.SupportsChangeEvents; }
			}

			public override string ToString()
			{
				return Root.ToString();
			}
		}

		public class ProgressInfo
		{
			public int					TotalCalculationCount;
			public int					CurrentCalculationIndex;
			public ProgressStatus		Status;
		}

		private class StringOutputDefinition
		{
			public			string							comment;
			public			LogicWithValues[]				logicWithValues;
			public			bool							visible;
			public 			int								decimalCount;

			public class LogicWithValues
			{
				public									LogicExpressionData				logic;
				public									string							valueSchema;
				public									List<ValueElement>				valueElements;
				public									List<Variable>					logicVariables;
				public									int								priority;

				/// <summary>
				/// Both lists start empty, so callers can add elements without null checks.
				/// </summary>
				public LogicWithValues()
				{
					valueElements					= new List<ValueElement>();
					logicVariables					= new List<Variable>();
				}

				public class ValueElement
				{
					public								int								orderNumber;
					public								ValueExpressionData				valueExpression;
					public								RoundingType					rounding;
					public								string							stringFormatter;
					public								int								decimals;
				}
			}
		}
	}
}
