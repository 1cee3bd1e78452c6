/*
 * Holds one condition: a variable, comparison value, operand and comparison type, its source text,
 * and nested sub-conditions, null when absent.
 */
using System.Collections.Generic;

namespace Calterex.Selection {
    public static partial class Selection {
        private class LogicExpressionData {
            public Variable variable;
            public object value;
            public Operand operand;
            public ComparisonType comparisonType;
            public string originalLogicString;
            public List<LogicExpressionData> subLogicData = null;
        }
    }
}
