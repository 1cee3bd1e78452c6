/*
 * Bridges a native caller to the managed Calculator by reading and writing caller-owned structs
 * through fixed byte offsets. ComputeVB6 copies inputs from a block of doubles and a block of ints
 * into a new Calculator and runs Compute. It then writes the results back into the same two
 * blocks, past the input fields. The version methods fill a four-int struct from a System.Version.
 * ConvertToNativeString copies a converted string into memory from AllocateNativeMemory, and
 * DeleteChar releases a pointer held in a LordeRioParameters struct through FreeNativeMemory.
 * Every offset must match the caller's struct layout exactly, since nothing here checks sizes.
 */
using Calterex.LordeRio.Business;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal class Module1
{
    /// <summary>
    /// Takes a byte count; ConvertToNativeString treats the returned address as a raw byte buffer
    /// and fills it.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("nativeheap", EntryPoint = "AllocateNativeMemory", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    public static extern unsafe void* AllocateNativeMemory(UInt32 p0);

    /// <summary>
    /// DeleteChar uses this to release a buffer whose address is stored inside a parameter struct.
    /// </summary>
    [DllImport("nativeheap", EntryPoint = "FreeNativeMemory", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void FreeNativeMemory(void* p0);

    /// <summary>
    /// Returns a new zero-terminated copy of s in native memory that outlives the temporary
    /// StringConvertor, so ownership of the returned pointer passes to the caller.
    /// </summary>
    internal unsafe static sbyte* ConvertToNativeString(StringConverter* converter, string s)
    {
        StringUtilities.StringConvertor stringConvertor = new StringUtilities.StringConvertor(s);
        try
        {
            // The size is the managed string length plus one byte for the terminator: for "abc"
            // that is 4 bytes, and the loop below writes the three characters and then the zero.
            void* obj = (void*)AllocateNativeMemory((uint)(stringConvertor.ToString().Length + 1));
            sbyte* nativeCharPtr = stringConvertor.NativeCharPtr;
            sbyte* ptr = (sbyte*)obj;
            sbyte b;
            // The test runs after each byte is stored, so the terminating zero is copied too; an
            // empty string copies only the terminator into a 1-byte buffer.
            do
            {
                b = *(nativeCharPtr++);
                *(ptr++) = b;
            }
            while (b != 0);
            // Returning from inside try still runs the finally, so the convertor is disposed only
            // after the copy has finished.
            return (sbyte*)obj;
        }
        finally
        {
            ((IDisposable)stringConvertor).Dispose();
        }
    }

    /// <summary>
    /// Inputs is read as doubles at 8-byte steps from offset 0 to 240, and InputsInteger as ints at
    /// 4-byte steps from 0 to 56. Results go to doubles at 248 to 616 and to ints at 60 and 64, so
    /// both blocks must reach those tail fields. A fresh Calculator on each call means no state
    /// carries over between calls.
    /// </summary>
    internal unsafe static void ComputeVB6(LordeRioParametersDouble* Inputs, LordeRioParametersInteger* InputsInteger)
    {
        Calculator calculator = new Calculator();
        calculator.CoilType = *(int*)InputsInteger;
        calculator.GeometryID = *(int*)((byte*)InputsInteger + 4);
        calculator.Length = *(double*)Inputs;
        calculator.DiameterSelectionMode = *(int*)((byte*)InputsInteger + 8);
        // Five geometry inputs are rounded before use: DmIn, DmOut and FinPitch to one decimal,
        // TubeThickness and FinThickness to two, so 0.254 becomes 0.25. The Calculator's own DmIn
        // and DmOut are later written back at 352 and 360, not the raw inputs.
        calculator.DmIn = Math.Round(*(double*)((byte*)Inputs + 8), 1);
        calculator.DmOut = Math.Round(*(double*)((byte*)Inputs + 16), 1);
        calculator.HeaderMatID = *(int*)((byte*)InputsInteger + 12);
        calculator.TubeMaterialID = *(int*)((byte*)InputsInteger + 16);
        calculator.TubeThickness = Math.Round(*(double*)((byte*)Inputs + 24), 2);
        calculator.FinMaterialID = *(int*)((byte*)InputsInteger + 20);
        calculator.FinThickness = Math.Round(*(double*)((byte*)Inputs + 32), 2);
        calculator.FinPitch = Math.Round(*(double*)((byte*)Inputs + 40), 1);
        calculator.NumberofCircuitPassSelectionMode = *(int*)((byte*)InputsInteger + 24);
        calculator.NCirc = *(double*)((byte*)Inputs + 48);
        calculator.NPass = *(double*)((byte*)Inputs + 56);
        calculator.NTubes = *(double*)((byte*)Inputs + 64);
        calculator.NRows = *(double*)((byte*)Inputs + 72);
        calculator.SurfaceReserve = *(double*)((byte*)Inputs + 80);
        calculator.PressureAltitudeDensitySelectionMode = *(int*)((byte*)InputsInteger + 28);
        calculator.AtmPressure = *(double*)((byte*)Inputs + 88);
        calculator.Altitude = *(double*)((byte*)Inputs + 96);
        calculator.Density = *(double*)((byte*)Inputs + 104);
        calculator.AirFlowVelocitySelectionMode = *(int*)((byte*)InputsInteger + 32);
        calculator.AirFlowIn = *(double*)((byte*)Inputs + 112);
        calculator.Vela = *(double*)((byte*)Inputs + 120);
        calculator.MassFlow = *(double*)((byte*)Inputs + 128);
        calculator.Tai = *(double*)((byte*)Inputs + 136);
        calculator.LoadSelectionMode = *(int*)((byte*)InputsInteger + 36);
        calculator.TaoP = *(double*)((byte*)Inputs + 144);
        calculator.HumidtyWetBulbSelectionMode = *(int*)((byte*)InputsInteger + 40);
        calculator.RelativeHumidty = *(double*)((byte*)Inputs + 152);
        calculator.InletWetBulbTemperature = *(double*)((byte*)Inputs + 160);
        calculator.FluidID = *(int*)((byte*)InputsInteger + 44);
        calculator.MixtureRatio = *(double*)((byte*)Inputs + 168);
        calculator.CalculationMode = *(int*)((byte*)InputsInteger + 48);
        calculator.FluidFlow = *(double*)((byte*)Inputs + 176);
        calculator.Tgo = *(double*)((byte*)Inputs + 184);
        calculator.Tgi = *(double*)((byte*)Inputs + 192);
        calculator.Tevap = *(double*)((byte*)Inputs + 200);
        calculator.Tcond = *(double*)((byte*)Inputs + 208);
        calculator.Tsh = *(double*)((byte*)Inputs + 216);
        calculator.Tsc = *(double*)((byte*)Inputs + 224);
        calculator.SteamTempSteamPressSelectionMode = *(int*)((byte*)InputsInteger + 52);
        calculator.TSteam = *(double*)((byte*)Inputs + 232);
        calculator.PSteam = *(double*)((byte*)Inputs + 240);
        calculator.ErrorShowDialog = *(int*)((byte*)InputsInteger + 56);
        // This is forced to 1 whatever the caller passed. If Compute throws, the exception leaves
        // this method before any result, flag or error number is written, so those fields keep the
        // caller's values.
        calculator.ErrorThrowException = 1;
        calculator.Compute();
        // Q of exactly -1.0 is taken as the failure marker: the int at offset 60 becomes 1,
        // otherwise 0. All result fields below are written in both cases, and ErrorNumber lands at
        // int offset 64.
        if (calculator.Q == -1.0)
        {
            *(int*)((byte*)InputsInteger + 60) = 1;
        }
        else
        {
            *(int*)((byte*)InputsInteger + 60) = 0;
        }
        *(double*)((byte*)Inputs + 248) = calculator.Q;
        *(double*)((byte*)Inputs + 256) = calculator.QP;
        *(double*)((byte*)Inputs + 264) = calculator.QDuy;
        *(double*)((byte*)Inputs + 272) = calculator.QGiz;
        *(double*)((byte*)Inputs + 280) = calculator.CapacityRatio;
        *(double*)((byte*)Inputs + 288) = calculator.GlobalExchangeCoefficient;
        *(double*)((byte*)Inputs + 296) = calculator.D0;
        *(double*)((byte*)Inputs + 304) = calculator.dIn;
        *(double*)((byte*)Inputs + 312) = calculator.Height;
        *(double*)((byte*)Inputs + 320) = calculator.Width;
        *(double*)((byte*)Inputs + 328) = calculator.ExchangeSurface;
        *(double*)((byte*)Inputs + 336) = calculator.SurfaceRatio;
        *(double*)((byte*)Inputs + 344) = calculator.CoilInsideVolume;
        *(double*)((byte*)Inputs + 352) = calculator.DmIn;
        *(double*)((byte*)Inputs + 360) = calculator.DmOut;
        *(double*)((byte*)Inputs + 368) = calculator.DryWeight;
        *(double*)((byte*)Inputs + 376) = calculator.KT;
        *(double*)((byte*)Inputs + 384) = calculator.KF;
        *(double*)((byte*)Inputs + 392) = calculator.dPa;
        *(double*)((byte*)Inputs + 400) = calculator.AtmPressure;
        *(double*)((byte*)Inputs + 408) = calculator.Altitude;
        *(double*)((byte*)Inputs + 416) = calculator.roa;
        *(double*)((byte*)Inputs + 424) = calculator.Ha;
        *(double*)((byte*)Inputs + 432) = calculator.Tao;
        *(double*)((byte*)Inputs + 440) = calculator.Twbout;
        *(double*)((byte*)Inputs + 448) = calculator.FiOut;
        *(double*)((byte*)Inputs + 456) = calculator.FiOutP;
        *(double*)((byte*)Inputs + 464) = calculator.Hao;
        *(double*)((byte*)Inputs + 472) = calculator.cpa;
        *(double*)((byte*)Inputs + 480) = calculator.ka;
        *(double*)((byte*)Inputs + 488) = calculator.Vsa;
        *(double*)((byte*)Inputs + 496) = calculator.LogMeanTemperature;
        *(double*)((byte*)Inputs + 504) = calculator.Vela;
        *(double*)((byte*)Inputs + 512) = calculator.dPg;
        *(double*)((byte*)Inputs + 520) = calculator.dPgP;
        *(double*)((byte*)Inputs + 528) = calculator.Tgi;
        *(double*)((byte*)Inputs + 536) = calculator.Tgo;
        *(double*)((byte*)Inputs + 544) = calculator.TgoP;
        *(double*)((byte*)Inputs + 552) = calculator.FluidFlow;
        *(double*)((byte*)Inputs + 560) = calculator.FluidFlowP;
        *(double*)((byte*)Inputs + 568) = calculator.Vg;
        *(double*)((byte*)Inputs + 576) = calculator.ro;
        *(double*)((byte*)Inputs + 584) = calculator.cp;
        *(double*)((byte*)Inputs + 592) = calculator.k;
        *(double*)((byte*)Inputs + 600) = calculator.Vs;
        *(double*)((byte*)Inputs + 608) = calculator.HrinVal;
        *(double*)((byte*)Inputs + 616) = calculator.HroutVal;
        *(int*)((byte*)InputsInteger + 64) = calculator.ErrorNumber;
    }

    internal unsafe static void GetLordeRioVersion2(DLLVersion* v)
    {
        Version version = new Calculator().GetVersion();
        *(int*)v = version.Major;
        *(int*)((byte*)v + 4) = version.Minor;
        *(int*)((byte*)v + 12) = version.Revision;
        *(int*)((byte*)v + 8) = version.Build;
    }

    internal unsafe static void GetRefpropVersion2(DLLVersion* v)
    {
        // Uses the same DLLVersion layout as GetLordeRioVersion2, filled from the refprop library
        // version.
        Version refpropVersion = new Calculator().GetRefpropVersion();
        *(int*)v = refpropVersion.Major;
        *(int*)((byte*)v + 4) = refpropVersion.Minor;
        *(int*)((byte*)v + 12) = refpropVersion.Revision;
        *(int*)((byte*)v + 8) = refpropVersion.Build;
    }

    /// <summary>
    /// Frees the address stored as an int at offset 672, then writes zero there, so a later call
    /// passes zero instead of the already freed address.
    /// </summary>
    internal unsafe static void DeleteChar(LordeRioParameters* Inputs)
    {
        FreeNativeMemory((void*)*(int*)((byte*)Inputs + 672));
        *(int*)((byte*)Inputs + 672) = 0;
    }
}
