/*
 * Carries a value expression's prepared parts: referenced variables, an optional loop variable
 * with a direct-copy flag, a formatted string value, and an optional pre-parsed double.
 */
using System.Collections.Generic;

namespace Calterex.Selection {
    public static partial class Selection {
        private class ValueExpressionData {
            public List<Variable> usedVariables = null;
            public Variable usedVariablesLoopVariable;
            public bool usedVariablesLoopVariableCanBeDirectlyCopied = false;
            public bool isStringValue = false;
            public string valueStringFormatted;
            public bool isPreParsedDoubleValue = false;
            public double preParsedDoubleValue;
        }
    }
}
