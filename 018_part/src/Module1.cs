/*
 * Bridges native callers to the managed ObrevelSelection library. Each data method reads fields at
 * fixed byte offsets from a native input structure into a new managed input object, calls one
 * selection routine, and writes the results back at fixed offsets in a native output structure. It
 * then returns the routine's integer code unchanged. String results go through CLICopy, which
 * leaves ANSI copies in process-heap buffers that the native side owns; CopyArray fills
 * fixed-length double runs. BelroVikInit has to run first so that Resolve can load the library's
 * assemblies from this module's own directory.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;
using System.Security;

using ObrevelSelection;
using ObrevelSelection.structures;
using ObrevelSelection.fan;
using ObrevelSelection.coil;
using ObrevelSelection.heatRecoveryUnit;




/// <summary>
/// Offsets in this class assume 4-byte pointers, since every pointer slot is followed 4 bytes later
/// by the next field, and doubles sit on 8-byte boundaries, with padding bytes left untouched
/// wherever a 4-byte field precedes a double.
/// </summary>
unsafe class Module1
{
    /// <summary>
    /// These kernel32 heap functions and msvcrt string functions exist for CLICopy, which allocates
    /// native string buffers on the process heap so that native code can release them with HeapFree
    /// on the same heap.
    /// </summary>
    [DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* GetProcessHeap();

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe sbyte* strcpy(sbyte* p0, sbyte* p1);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe uint strlen(sbyte* p0);

    [DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int HeapFree(void* p0, uint p1, void* p2);

    [DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* HeapAlloc(void* p0, uint p1, uint p2);

#region BelroVik Functions

    /// <summary>
    /// dest points at a char* slot inside a native structure. The slot must be null or hold a
    /// pointer from the process heap, such as one left by an earlier CLICopy, because a non-null
    /// value is handed to HeapFree. A null src becomes an empty string, so the slot then gets a
    /// 1-byte buffer holding only the terminator.
    /// </summary>
    internal static unsafe void CLICopy(sbyte** dest, string src)
    {
        // The temporary ANSI copy lives in HGlobal memory, which is a different allocator from the
        // process heap used for the result, so it is copied and then released below.
        sbyte* input = (sbyte*)(void*)Marshal.StringToHGlobalAnsi(src ?? String.Empty);
        void* heap = GetProcessHeap();

        // Freeing the old buffer first lets the same output structure be filled repeatedly without
        // leaking the previous string.
        if (*dest != null)
        {
            HeapFree(heap, 0, *dest);
        }

        *dest = (sbyte*)HeapAlloc(heap, 0, strlen(input) + 1);
        // strlen does not count the terminating zero, so for "ABC" strlen returns 3, HeapAlloc
        // gets 4 bytes, and strcpy fills all four including the terminator.
        strcpy(*dest, input);

        // Only the temporary is freed; the buffer stored in *dest stays allocated and belongs to
        // the native caller from here on.
        Marshal.FreeHGlobal((IntPtr)(void*)input);
    }

    /// <summary>
    /// AssemblyResolve handler: when the runtime cannot find an assembly by its normal probing,
    /// this builds a path in this module's directory from the requested simple name and loads that
    /// file.
    /// </summary>
    internal static System.Reflection.Assembly Resolve(Object sender, ResolveEventArgs args)
    {
        System.Reflection.Assembly thisAssembly = null;
        string dir = null;
        string filename = null;

        thisAssembly = System.Reflection.Assembly.GetExecutingAssembly();
        // Location is the file of this module, not of the host executable, so dependencies are
        // expected to sit beside this module.
        dir = System.IO.Path.GetDirectoryName(thisAssembly.Location);
        // 0x2C is a comma, so only the simple name before the version and culture parts is kept.
        // For example "ObrevelSelection, Version=…" becomes "<dir>\ObrevelSelection.dll". LoadFrom
        // throws if that file is absent.
        filename = dir + "\\" + args.Name.Split(new char[] { (char)0x2C })[0] + ".dll";
        System.Reflection.Assembly retAssembly = System.Reflection.Assembly.LoadFrom(filename);

        return retAssembly;
    }

    /// <summary>
    /// Must run before any method that touches ObrevelSelection types is compiled. Those types are
    /// resolved at JIT time, and without the handler their DLLs would be searched for next to the
    /// host executable. This method itself only uses System types, so it can load before the
    /// handler exists.
    /// </summary>
    internal static void BelroVikInit()
    {
        System.Reflection.Assembly thisAssembly = null;

        // Each call adds another subscription of Resolve, so calling this more than once registers
        // the handler more than once.
        thisAssembly = System.Reflection.Assembly.GetExecutingAssembly();

        // Add the event handler for handling calls to later referenced assemblies...
        System.AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(Resolve);
    }

    /// <summary>
    /// Both string fields are copied whatever code GetDBinfo returns. The Guid goes to the pointer
    /// slot at offset 0 and the Timestamp to the slot at offset 4, and both slots follow CLICopy's
    /// null-or-heap rule.
    /// </summary>
    internal static unsafe int DataBaseInfo(DB_INFO* dbInfo)
    {
        int returnValue;
        ObrevelSelection.DB_INFO managedInfo = new ObrevelSelection.DB_INFO();

        returnValue = ObrevelSelection.Selection.GetDBinfo(ref managedInfo);

        CLICopy((sbyte**)dbInfo, managedInfo.Guid);
        // Offset 4 is the second pointer slot, one 4-byte pointer after the first.
        CLICopy((sbyte**)((byte*)dbInfo + 4), managedInfo.Timestamp);

        return returnValue;
    }

    /// <summary>
    /// The native input holds the item-number pointer at 0, an int version at 4, and doubles at 8
    /// and 16. Output doubles run in 8-byte steps, except for two 4-byte string slots at 48 and 52
    /// that together fill one 8-byte step, so doubles resume at 56. Results are written even when
    /// GetFan returns a failure code.
    /// </summary>
    internal static unsafe int FanData(FAN_INPUT* input, FAN_OUTPUT* output)
    {
        int returnValue;
        ObrevelSelection.FAN_INPUT managedInput = new ObrevelSelection.FAN_INPUT();
        ObrevelSelection.FAN_OUTPUT managedOutput = new ObrevelSelection.FAN_OUTPUT();

        // new String(sbyte*) reads up to the terminating zero using the system ANSI code page. The pointer slot is
        // 4 bytes wide and ItemVersion follows it, so only those 4 bytes are read as the pointer.
        managedInput.ItemNumber = new String((sbyte*)*(uint*)input);
        // ItemVersion fills bytes 4 to 7, so the first double starts on the next 8-byte boundary
        // at 8.
        managedInput.ItemVersion = *(int*)((byte*)input + 4);
        managedInput.Airflow = *(double*)((byte*)input + 8);
        managedInput.AirPressure = *(double*)((byte*)input + 16);

        // Fan -> calculation function...
        returnValue = ObrevelSelection.fan.SelectionAlgorithm.GetFan(managedInput, ref managedOutput);

        // Fn -> transfer...
        *(double*)output = managedOutput.NominalVoltage;
        *(double*)((byte*)output + 8) = managedOutput.NominalPower;
        *(double*)((byte*)output + 16) = managedOutput.NominalCurrent;
        *(double*)((byte*)output + 24) = managedOutput.NominalRPM;
        *(double*)((byte*)output + 32) = managedOutput.NominalMaxAirflow;
        *(double*)((byte*)output + 40) = managedOutput.NominalSoundPressureLevel;
        // InsulationClass and EnclosureClass slots share the 8 bytes from 48 to 55, which keeps
        // NominalWeight aligned at 56.
        CLICopy((sbyte**)((byte*)output + 48), managedOutput.InsulationClass);
        CLICopy((sbyte**)((byte*)output + 52), managedOutput.EnclosureClass);
        *(double*)((byte*)output + 56) = managedOutput.NominalWeight;
        *(double*)((byte*)output + 64) = managedOutput.WorkAirflow;
        *(double*)((byte*)output + 72) = managedOutput.WorkStaticPressure;
        *(double*)((byte*)output + 80) = managedOutput.WorkTotalPressure;
        *(double*)((byte*)output + 88) = managedOutput.WorkPower;
        *(double*)((byte*)output + 96) = managedOutput.WorkCurrent;
        *(double*)((byte*)output + 104) = managedOutput.WorkRPM;
        *(double*)((byte*)output + 112) = managedOutput.WorkEfficiency;
        *(double*)((byte*)output + 120) = managedOutput.WorkVoltage;
        *(double*)((byte*)output + 128) = managedOutput.WorkSFP;
        *(double*)((byte*)output + 136) = managedOutput.WorkSoundInlet;
        *(double*)((byte*)output + 144) = managedOutput.WorkSoundOutlet;
        *(double*)((byte*)output + 152) = managedOutput.WorkSoundSurrounding;
        // The error text is written last, at offset 160, and any earlier buffer in that slot is
        // freed by CLICopy.
        CLICopy((sbyte**)((byte*)output + 160), managedOutput.InnerErrorMessage);

        return returnValue;
    }

    /// <summary>
    /// Input bytes 4 to 7 are not read, because ExternalPressure begins at 8 right after the
    /// item-number pointer. On output the three string slots at 64, 68 and 72 are followed by
    /// FinSpacing at 80, leaving bytes 76 to 79 unwritten. Code and the int ErrorCode share the 8
    /// bytes at 96.
    /// </summary>
    internal static unsafe int EvaporatorCoilData(EVAPORATOR_INPUT* input, EVAPORATOR_OUTPUT* output)
    {
        int returnValue;
        ObrevelSelection.structures.EVAPORATOR_INPUT managedInput = new ObrevelSelection.structures.EVAPORATOR_INPUT();
        ObrevelSelection.structures.EVAPORATOR_OUTPUT managedOutput = new ObrevelSelection.structures.EVAPORATOR_OUTPUT();

        // Only the 4-byte pointer at offset 0 is dereferenced; the bytes up to offset 8 are
        // skipped.
        managedInput.ItemNumber = new String((sbyte*)*(uint*)input);
        managedInput.ExternalPressure = *(double*)((byte*)input + 8);
        managedInput.Airflow = *(double*)((byte*)input + 16);
        managedInput.AirTemperatureIn = *(double*)((byte*)input + 24);
        managedInput.AirRelativeHumidity = *(double*)((byte*)input + 32);
        // Refrigerant is a 4-byte int at 40, so FldTemperatureEvaporation is read at 48 rather
        // than 44.
        managedInput.Refrigerant = *(int*)((byte*)input + 40);
        managedInput.FldTemperatureEvaporation = *(double*)((byte*)input + 48);
        managedInput.FldTemperatureSuperHeating = *(double*)((byte*)input + 56);
        managedInput.FldTemperatureSubCooling = *(double*)((byte*)input + 64);
        managedInput.FldTemperatureCondensation = *(double*)((byte*)input + 72);

        returnValue = ObrevelSelection.coil.CoilCalc.GetEvaporator(managedInput, ref managedOutput);

        *(double*)output = managedOutput.FluidPressureDrop;
        *(double*)((byte*)output + 8) = managedOutput.FluidMassFlow;
        *(double*)((byte*)output + 16) = managedOutput.AirTemperatureIn;
        *(double*)((byte*)output + 24) = managedOutput.AirTemperatureOut;
        *(double*)((byte*)output + 32) = managedOutput.AirHumidityOut;
        *(double*)((byte*)output + 40) = managedOutput.AirPressureDrop;
        *(double*)((byte*)output + 48) = managedOutput.PowerOutput;
        *(double*)((byte*)output + 56) = managedOutput.Volume;
        // The three consecutive 4-byte string slots end at 76, and the next double is placed at 80
        // to stay 8-byte aligned.
        CLICopy((sbyte**)((byte*)output + 64), managedOutput.ConnectionDiameter);
        CLICopy((sbyte**)((byte*)output + 68), managedOutput.TubeMaterial);
        CLICopy((sbyte**)((byte*)output + 72), managedOutput.FinMaterial);
        *(double*)((byte*)output + 80) = managedOutput.FinSpacing;
        *(double*)((byte*)output + 88) = managedOutput.NumberOfRows;
        // Code at 96 and ErrorCode at 100 together complete the structure's last 8-byte step.
        CLICopy((sbyte**)((byte*)output + 96), managedOutput.Code);
        *(int*)((byte*)output + 100) = managedOutput.ErrorCode;

        return returnValue;
    }

    /// <summary>
    /// This has the same input prefix as the evaporator, followed by fluid-side fields, with
    /// FluidType an int at 48 and the next double at 56. The output has string slots at 96, 100 and
    /// 104 with FinSpacing at 112, then Code at 128 and an int ErrorCode at 132. GetCoil's return
    /// code is passed through unchanged.
    /// </summary>
    internal static unsafe int CoolingCoilData(COIL_INPUT* input, COIL_OUTPUT* output)
    {
        int returnValue;
        ObrevelSelection.structures.COIL_INPUT managedInput = new ObrevelSelection.structures.COIL_INPUT();
        ObrevelSelection.structures.COIL_OUTPUT managedOutput = new ObrevelSelection.structures.COIL_OUTPUT();

        managedInput.ItemNumber = new String((sbyte*)*(uint*)input);
        managedInput.ExternalPressure = *(double*)((byte*)input + 8);
        managedInput.Airflow = *(double*)((byte*)input + 16);
        managedInput.AirTemperatureIn = *(double*)((byte*)input + 24);
        managedInput.AirRelativeHumidity = *(double*)((byte*)input + 32);

        managedInput.MaximumFluidPressureDrop = *(double*)((byte*)input + 40);
        // FluidType is read as an int, and bytes 52 to 55 are left alone so MixtureRatio lines up
        // at 56.
        managedInput.FluidType = *(int*)((byte*)input + 48);
        managedInput.MixtureRatio = *(double*)((byte*)input + 56);
        managedInput.FluidTemperatureIn = *(double*)((byte*)input + 64);
        managedInput.FluidTemperatureOut = *(double*)((byte*)input + 72);
        managedInput.FluidFlow = *(double*)((byte*)input + 80);
        managedInput.AirTemperatureOut = *(double*)((byte*)input + 88);

        returnValue = ObrevelSelection.coil.CoilCalc.GetCoil(managedInput, ref managedOutput);

        *(double*)output = managedOutput.FluidTemperatureIn;
        *(double*)((byte*)output + 8) = managedOutput.FluidTemperatureOut;
        *(double*)((byte*)output + 16) = managedOutput.FluidFlow;
        *(double*)((byte*)output + 24) = managedOutput.FluidVelocity;
        *(double*)((byte*)output + 32) = managedOutput.FluidPressureDrop;
        *(double*)((byte*)output + 40) = managedOutput.AirTemperatureIn;
        *(double*)((byte*)output + 48) = managedOutput.AirTemperatureOut;
        *(double*)((byte*)output + 56) = managedOutput.AirHumidityOut;
        *(double*)((byte*)output + 64) = managedOutput.AirPressureDrop;
        *(double*)((byte*)output + 72) = managedOutput.AirPressureDrop0RH;
        *(double*)((byte*)output + 80) = managedOutput.PowerOutput;
        *(double*)((byte*)output + 88) = managedOutput.Volume;
        // These three 4-byte slots cover 96 to 107, and FinSpacing skips to 112.
        CLICopy((sbyte**)((byte*)output + 96), managedOutput.ConnectionDiameter);
        CLICopy((sbyte**)((byte*)output + 100), managedOutput.TubeMaterial);
        CLICopy((sbyte**)((byte*)output + 104), managedOutput.FinMaterial);
        *(double*)((byte*)output + 112) = managedOutput.FinSpacing;
        *(double*)((byte*)output + 120) = managedOutput.NumberOfRows;
        // Code at 128 and the int ErrorCode at 132 finish the output.
        CLICopy((sbyte**)((byte*)output + 128), managedOutput.Code);
        *(int*)((byte*)output + 132) = managedOutput.ErrorCode;

        return returnValue;
    }

    /// <summary>
    /// The input carries the item number and version, then air, sound-filter, climate, coil and
    /// heater parameters, with the two int fields at 48 and 128 each followed by padding. The
    /// output runs to offset 1004 and mixes doubles, one bool, ints, string slots and six fixed
    /// runs of eight doubles. Every output string slot must be null or hold a process-heap pointer
    /// before the call.
    /// </summary>
    internal static unsafe int HeatRecoveryUnitWorkingPointData(HRU_INPUT* input, HRU_OUTPUT* output)
    {
        int returnValue;
        ObrevelSelection.HRU_INPUT managedInput = new ObrevelSelection.HRU_INPUT();
        ObrevelSelection.HRU_OUTPUT managedOutput = new ObrevelSelection.HRU_OUTPUT();

        // Parameters...
        managedInput.ItemNumber = new String((sbyte*)*(uint*)input);
        // The int version shares the first 8 bytes with the item-number pointer.
        managedInput.ItemVersion = *(int*)((byte*)input + 4);
        managedInput.AirflowSupply = *(double*)((byte*)input + 8);
        managedInput.AirflowExtract = *(double*)((byte*)input + 16);
        managedInput.AirPressureSupply = *(double*)((byte*)input + 24);
        managedInput.AirPressureExtract = *(double*)((byte*)input + 32);
        managedInput.ExternalPressure = *(double*)((byte*)input + 40);
        // SoundWeightingFilter is a 4-byte int, and the next double is read at 56.
        managedInput.SoundWeightingFilter = *(int*)((byte*)input + 48);
        managedInput.AirTemperatureSummerFresh = *(double*)((byte*)input + 56);
        managedInput.AirTemperatureSummerExtract = *(double*)((byte*)input + 64);
        managedInput.AirTemperatureWinterFresh = *(double*)((byte*)input + 72);
        managedInput.AirTemperatureWinterExtract = *(double*)((byte*)input + 80);
        managedInput.AirRelativeHumiditySummerFresh = *(double*)((byte*)input + 88);
        managedInput.AirRelativeHumiditySummerExtract = *(double*)((byte*)input + 96);
        managedInput.AirRelativeHumidityWinterFresh = *(double*)((byte*)input + 104);
        managedInput.AirRelativeHumidityWinterExtract = *(double*)((byte*)input + 112);

        managedInput.CoilMaximumFluidPressureDrop = *(double*)((byte*)input + 120);
        // CoilFluidType is an int at 128, and bytes 132 to 135 are skipped so CoilMixtureRatio
        // sits at 136.
        managedInput.CoilFluidType = *(int*)((byte*)input + 128);
        managedInput.CoilMixtureRatio = *(double*)((byte*)input + 136);
        managedInput.CoilFluidTemperatureIn = *(double*)((byte*)input + 144);
        managedInput.CoilFluidTemperatureOut = *(double*)((byte*)input + 152);
        managedInput.CoilFluidFlow = *(double*)((byte*)input + 160);
        managedInput.CoilAirTemperatureIn = *(double*)((byte*)input + 168);
        managedInput.CoilAirTemperatureOut = *(double*)((byte*)input + 176);
        managedInput.CoilPowerOutput = *(double*)((byte*)input + 184);

        managedInput.ElectricHeaterAirTemperatureIn = *(double*)((byte*)input + 192);
        managedInput.ElectricHeaterAirTemperatureOut = *(double*)((byte*)input + 200);

        // CLI function...
        returnValue = ObrevelSelection.heatRecoveryUnit.SelectionAlgorithm.GetHeatRecoveryUnit(managedInput, ref managedOutput);

        // Results...
        *(double*)output = managedOutput.AirflowSupply;
        *(double*)((byte*)output + 8) = managedOutput.AirflowExtract;
        *(double*)((byte*)output + 16) = managedOutput.FaceVelocitySupply;
        *(double*)((byte*)output + 24) = managedOutput.FaceVelocityExtract;
        *(double*)((byte*)output + 32) = managedOutput.AirPressureSupply;
        *(double*)((byte*)output + 40) = managedOutput.AirPressureSupplyCompensated;
        *(double*)((byte*)output + 48) = managedOutput.AirPressureExtract;
        *(double*)((byte*)output + 56) = managedOutput.AirPressureExtractCompensated;
        *(bool*)((byte*)output + 64) = managedOutput.IsPressureCompensated;
        *(double*)((byte*)output + 72) = managedOutput.CasingPressureDrop;
        *(double*)((byte*)output + 80) = managedOutput.SFP;
        *(double*)((byte*)output + 88) = managedOutput.SFPCleanFilters;

        *(double*)((byte*)output + 96) = managedOutput.FanEfficiencySupply;
        *(double*)((byte*)output + 104) = managedOutput.FanEfficiencyExtract;
        *(double*)((byte*)output + 112) = managedOutput.MotorInputPowerSupply;
        *(double*)((byte*)output + 120) = managedOutput.MotorInputPowerExtract;
        *(double*)((byte*)output + 128) = managedOutput.MotorInputPowerFCSupply;
        *(double*)((byte*)output + 136) = managedOutput.MotorInputPowerFCExtract;
        *(double*)((byte*)output + 144) = managedOutput.FanSpeedSupply;
        *(double*)((byte*)output + 152) = managedOutput.FanSpeedExtract;
        *(double*)((byte*)output + 160) = managedOutput.FanStaticPressureSupply;
        *(double*)((byte*)output + 168) = managedOutput.FanStaticPressureExtract;

        *(double*)((byte*)output + 176) = managedOutput.SoundTotalSupply;
        *(double*)((byte*)output + 184) = managedOutput.SoundTotalExtract;
        *(double*)((byte*)output + 192) = managedOutput.SoundTotalExhaust;
        *(double*)((byte*)output + 200) = managedOutput.SoundTotalFresh;
        *(double*)((byte*)output + 208) = managedOutput.SoundTotalSurrounding;
        *(double*)((byte*)output + 216) = managedOutput.SoundTotalSurroundingSupply;
        // Each run is 8 doubles of 8 bytes, or 64 bytes, so the six runs start at 224, 288, 352,
        // 416, 480 and 544 and end at 608. A null array writes zeros. An array shorter than 8
        // throws IndexOutOfRangeException after the slots before the missing index have been
        // written.
        CopyArray((double*)((byte*)output + 224), managedOutput.SoundOctaveBandsSupply, 8);
        CopyArray((double*)((byte*)output + 288), managedOutput.SoundOctaveBandsExtract, 8);
        CopyArray((double*)((byte*)output + 352), managedOutput.SoundOctaveBandsExhaust, 8);
        CopyArray((double*)((byte*)output + 416), managedOutput.SoundOctaveBandsFresh, 8);
        CopyArray((double*)((byte*)output + 480), managedOutput.SoundOctaveBandsSurrounding, 8);
        CopyArray((double*)((byte*)output + 544), managedOutput.SoundOctaveBandsSurroundingSupply, 8);

        *(double*)((byte*)output + 608) = managedOutput.FilterDimensioningPressureDropSupply;
        *(double*)((byte*)output + 616) = managedOutput.FilterInitialPressureDropSupply;
        *(double*)((byte*)output + 624) = managedOutput.FilterTerminalPressureDropSupply;
        *(double*)((byte*)output + 632) = managedOutput.FilterLengthSupply;
        // The string slot at 640 takes 4 bytes, and the next double starts at 648.
        CLICopy((sbyte**)((byte*)output + 640), managedOutput.FilterSizeSupply);
        *(double*)((byte*)output + 648) = managedOutput.FilterDimensioningPressureDropExtract;
        *(double*)((byte*)output + 656) = managedOutput.FilterInitialPressureDropExtract;
        *(double*)((byte*)output + 664) = managedOutput.FilterTerminalPressureDropExtract;
        *(double*)((byte*)output + 672) = managedOutput.FilterLengthExtract;
        // FilterSizeExtract at 680 and the int FilterErrorCode at 684 share one 8-byte step, so
        // the exchanger doubles begin at 688.
        CLICopy((sbyte**)((byte*)output + 680), managedOutput.FilterSizeExtract);
        *(int*)((byte*)output + 684) = managedOutput.FilterErrorCode;

        *(double*)((byte*)output + 688) = managedOutput.ExchangerRecoveryEfficiencySummer;
        *(double*)((byte*)output + 696) = managedOutput.ExchangerTemperatureSupplySummer;
        *(double*)((byte*)output + 704) = managedOutput.ExchangerTemperatureExtractSummer;
        *(double*)((byte*)output + 712) = managedOutput.ExchangerPressureDropSupplySummer;
        *(double*)((byte*)output + 720) = managedOutput.ExchangerPressureDropExtractSummer;
        *(double*)((byte*)output + 728) = managedOutput.ExchangerAirRelativeHumiditySupplySummer;
        *(double*)((byte*)output + 736) = managedOutput.ExchangerAirRelativeHumidityExtractSummer;
        *(double*)((byte*)output + 744) = managedOutput.ExchangerTransferredPowerSummer;
        *(double*)((byte*)output + 752) = managedOutput.ExchangerCondensateSummer;

        *(double*)((byte*)output + 760) = managedOutput.ExchangerRecoveryEfficiencyWinter;
        *(double*)((byte*)output + 768) = managedOutput.ExchangerRecoveryEfficiencyEN308Winter;
        *(double*)((byte*)output + 776) = managedOutput.ExchangerTemperatureSupplyWinter;
        *(double*)((byte*)output + 784) = managedOutput.ExchangerTemperatureExtractWinter;
        *(double*)((byte*)output + 792) = managedOutput.ExchangerPressureDropSupplyWinter;
        *(double*)((byte*)output + 800) = managedOutput.ExchangerPressureDropExtractWinter;
        *(double*)((byte*)output + 808) = managedOutput.ExchangerAirRelativeHumiditySupplyWinter;
        *(double*)((byte*)output + 816) = managedOutput.ExchangerAirRelativeHumidityExtractWinter;
        *(double*)((byte*)output + 824) = managedOutput.ExchangerTransferredPowerWinter;
        *(double*)((byte*)output + 832) = managedOutput.ExchangerCondensateWinter;

        *(int*)((byte*)output + 840) = (int)managedOutput.ExchangerType;
        *(int*)((byte*)output + 844) = managedOutput.ExchangerErrorCode;

        *(double*)((byte*)output + 848) = managedOutput.CoilFluidTemperatureIn;
        *(double*)((byte*)output + 856) = managedOutput.CoilFluidTemperatureOut;
        *(double*)((byte*)output + 864) = managedOutput.CoilFluidFlow;
        *(double*)((byte*)output + 872) = managedOutput.CoilFluidVelocity;
        *(double*)((byte*)output + 880) = managedOutput.CoilFluidPressureDrop;
        *(double*)((byte*)output + 888) = managedOutput.CoilAirTemperatureIn;
        *(double*)((byte*)output + 896) = managedOutput.CoilAirTemperatureOut;
        *(double*)((byte*)output + 904) = managedOutput.CoilAirPressureDrop;
        *(double*)((byte*)output + 912) = managedOutput.CoilPowerOutput;
        *(double*)((byte*)output + 920) = managedOutput.CoilVolume;
        // The coil string slots at 928, 932 and 936 are followed by CoilFinSpacing at 944.
        CLICopy((sbyte**)((byte*)output + 928), managedOutput.CoilConnectionDiameter);
        CLICopy((sbyte**)((byte*)output + 932), managedOutput.CoilTubeMaterial);
        CLICopy((sbyte**)((byte*)output + 936), managedOutput.CoilFinMaterial);
        *(double*)((byte*)output + 944) = managedOutput.CoilFinSpacing;
        *(double*)((byte*)output + 952) = managedOutput.CoilNumberOfRows;
        // CoilCode at 960 and the int CoilErrorCode at 964 fill one 8-byte step before the heater
        // doubles at 968.
        CLICopy((sbyte**)((byte*)output + 960), managedOutput.CoilCode);
        *(int*)((byte*)output + 964) = managedOutput.CoilErrorCode;

        *(double*)((byte*)output + 968) = managedOutput.ElectricHeaterAirTemperatureOut;
        *(double*)((byte*)output + 976) = managedOutput.ElectricHeaterPowerOutput;
        *(double*)((byte*)output + 984) = managedOutput.ElectricHeaterPowerNominal;
        *(double*)((byte*)output + 992) = managedOutput.ElectricHeaterCurrentNominal;
        *(int*)((byte*)output + 1000) = managedOutput.ElectricHeaterErrorCode;

        // The int at 1000 and this string slot at 1004 end the output structure.
        CLICopy((sbyte**)((byte*)output + 1004), managedOutput.InnerErrorMessage);

        return returnValue;

    }

    /// <summary>
    /// item_number is read as a native ANSI string up to its terminating zero and passed with the
    /// version to the nominal-data routine. Its results are written to a structure laid out with
    /// string slots at 0, 16, 32, 36, 40 and 56, an int at 4, and doubles at 8, 24 and 48. The
    /// routine's return code comes back unchanged.
    /// </summary>
    internal static unsafe int HeatRecoveryUnitNominalData(sbyte* item_number, int item_version, NOMINAL_DATA* data)
    {
        int returnValue;
        ObrevelSelection.NOMINAL_DATA managedData = new ObrevelSelection.NOMINAL_DATA();

        returnValue = ObrevelSelection.heatRecoveryUnit.SelectionAlgorithm.GetHeatRecoveryUnitNominalData(new String(item_number), item_version, ref managedData);

        // Voltage fills the pointer slot at 0, and HeatingType fills the rest of that 8-byte step
        // at 4.
        CLICopy((sbyte**)data, managedData.Voltage);
        *(int*)((byte*)data + 4) = managedData.HeatingType;
        *(double*)((byte*)data + 8) = managedData.Frequency;
        CLICopy((sbyte**)((byte*)data + 16), managedData.Phase);
        *(double*)((byte*)data + 24) = managedData.HeatingPower;
        // FanMotorPower, Fuse and FuseHeater are three consecutive 4-byte slots from 32 to 43, so
        // Weight is placed at 48.
        CLICopy((sbyte**)((byte*)data + 32), managedData.FanMotorPower);
        CLICopy((sbyte**)((byte*)data + 36), managedData.Fuse);
        CLICopy((sbyte**)((byte*)data + 40), managedData.FuseHeater);
        *(double*)((byte*)data + 48) = managedData.Weight;
        CLICopy((sbyte**)((byte*)data + 56), managedData.InnerErrorMessage);

        return returnValue;
    }

    /// <summary>
    /// Writes exactly cnt doubles starting at dest, so the native buffer must have room for cnt
    /// values. The length of src is not compared with cnt.
    /// </summary>
    internal static unsafe void CopyArray(double* dest, double[] src, int cnt)
    {
        int loop;
        double value = 0;

        for (loop = 0; loop < cnt; loop += 1)
        {
            // The null check runs once per element, so a missing array still produces cnt zero
            // values and leaves no earlier native contents in those slots.
            if (src != null)
            {
                value = src[loop];
            }
            else
            {
                value = 0;
            }
            *(double*)((byte*)dest + (loop * 8)) = value;
        }
    }

#endregion
}
