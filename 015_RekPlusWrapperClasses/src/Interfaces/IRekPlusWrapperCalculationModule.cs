/*
 * Declares the single COM entry point that runs a calculation over one data object.
 */
using System;

namespace RekPlus.WrapperClasses.Interfaces
{
    [System.Runtime.InteropServices.Guid("68EA0230-A5F2-44A5-8257-ACB7706B51DC")]
    public interface IRekPlusWrapperCalculationModule
    {
        void Calculate(IRekPlusWrapperCalculationData data);
    }
}
