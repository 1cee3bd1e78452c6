/*
 * Declares the summer calculation entry point, whose void return leaves the passed data object as
 * its only output.
 */
using System;
using System.Runtime.InteropServices;

namespace Vallavio.EnergyClasses.Interfaces
{
    [Guid("21818D91-C775-4F30-B4BB-2A9FBBA50827")]
    public interface IEECSummerCalculationModule
    {
        void Calculate(IEECSummerCalculationData data);
    }
}
