/*
 * Declares the winter calculation entry point, whose void return leaves the passed
 * IEECWinterCalculationData object as its only output.
 */
using System;
using System.Runtime.InteropServices;

namespace Vallavio.EnergyClasses.Interfaces
{
    [Guid("F97F9DB6-77D1-4951-A40F-599FC2D90D2B")]
    public interface IEECWinterCalculationModule
    {
        void Calculate(IEECWinterCalculationData data);
    }
}
