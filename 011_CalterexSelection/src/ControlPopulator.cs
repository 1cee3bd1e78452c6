using System;
using System.Collections.Generic;

namespace Calterex.Selection
{
    public static partial class Selection
    {
        public partial class SelectionInputControl
        {
            private static partial class ControlPopulator
            {
                /// <summary>
                /// One flag per possible value, in the same order, set when the value is among the
                /// selected values. Values compare as Value.Equals does, so doubles match to 8
                /// decimals. No selected values give all flags false.
                /// </summary>
                private static bool[] SelectedIndexesCalculator<DataType>(Variable variable,
                    List<StringInputDefinition.ValueWithLogic.Value<DataType>> possibleValues, DataType[] selectedValues)
                {
                    bool[] selected = new bool[possibleValues.Count];
                    if (selectedValues == null)
                        return selected;
                    for (int i = 0; i < possibleValues.Count; i++)
                    {
                        for (int j = 0; j < selectedValues.Length; j++)
                        {
                            if (possibleValues[i].Equals(new StringInputDefinition.ValueWithLogic.Value<DataType>() { value = selectedValues[j] }))
                            {
                                selected[i] = true;
                                break;
                            }
                        }
                    }
                    return selected;
                }
            }
        }
    }
}
