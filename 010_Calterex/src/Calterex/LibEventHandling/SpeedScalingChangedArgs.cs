/*
 * Carries a scaled integer value and an action string for a speed-scaling change, both set once in
 * the constructor and read-only after that.
 */
using System;

namespace Calterex.LibEventHandling
{
    public class SpeedScalingChangedArgs
    {
        /// <summary>
        /// Private setters let only the constructor assign these values, and action may be null
        /// because nothing checks it.
        /// </summary>
        public int ScaledValue { get; private set; }
        public string Action { get; private set; }
        public SpeedScalingChangedArgs(int scaledValue, string action)
        {
            this.ScaledValue = scaledValue;
            this.Action = action;

        }
    }
}
