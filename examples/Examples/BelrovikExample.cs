using System;
using System.Runtime.InteropServices;

namespace Examples
{
    /// <summary>
    /// 018's selection bridge, doing the 32-bit host's part: zeroed parameter blocks, inputs at their byte offsets,
    /// strings in 4-byte slots, then the outputs read back from their offsets.
    /// </summary>
    public static unsafe class BelrovikExample
    {
        static byte* Block(int size)
        {
            // AllocHGlobal does not clear memory. The loop gives every field a zero value that is
            // not set below.
            byte* block = (byte*)Marshal.AllocHGlobal(size);
            for (int i = 0; i < size; i++) block[i] = 0;
            return block;
        }

        /// <summary>
        /// A string slot holds a 4-byte pointer. It is widened through ulong before the text is
        /// read at that address.
        /// </summary>
        static string Text(byte* block, int offset) => new string((sbyte*)(ulong)*(uint*)(block + offset));

        static double D(byte* block, int offset) => *(double*)(block + offset);

        public static void Run(string[] args)
        {
            // The init call runs before any other call into Module1.
            Module1.BelroVikInit();

            byte* info = Block(sizeof(DB_INFO));
            // The call fills two string slots, at offsets 0 and 4.
            Console.WriteLine("DataBaseInfo -> {0}: guid {1}, timestamp {2}", Module1.DataBaseInfo((DB_INFO*)info), Text(info, 0), Text(info, 4));

            byte* fanIn = Block(sizeof(FAN_INPUT)), fanOut = Block(sizeof(FAN_OUTPUT));
            // The item name goes into slot 0 as a pointer. Input fields follow at offset 4 and up.
            Module1.CLICopy((sbyte**)fanIn, "FAN-250");
            *(int*)(fanIn + 4) = 1;
            *(double*)(fanIn + 8) = 800;   // m3/h
            *(double*)(fanIn + 16) = 250;  // Pa
            // The offsets used here must match the struct layout byte for byte, because nothing
            // checks them.
            int rc = Module1.FanData((FAN_INPUT*)fanIn, (FAN_OUTPUT*)fanOut);
            Console.WriteLine("FanData -> {0}: {1:0} W at {2:0} rpm, efficiency {3:0.00}, SFP {4:0.00}, insulation {5}, enclosure {6}",
                rc, D(fanOut, 88), D(fanOut, 104), D(fanOut, 112), D(fanOut, 128), Text(fanOut, 48), Text(fanOut, 52));

            byte* evapIn = Block(sizeof(EVAPORATOR_INPUT)), evapOut = Block(sizeof(EVAPORATOR_OUTPUT));
            Module1.CLICopy((sbyte**)evapIn, "DX-600");
            double[] evaporator = { 200, 1500, 27, 50 };  // external pressure Pa, airflow m3/h, air in C, RH %
            // The four doubles fill offsets 8, 16, 24 and 32, so the int at 40 comes directly
            // after them.
            for (int i = 0; i < evaporator.Length; i++) *(double*)(evapIn + 8 + 8 * i) = evaporator[i];
            *(int*)(evapIn + 40) = 0;                     // R410A
            *(double*)(evapIn + 48) = 7; *(double*)(evapIn + 56) = 5; *(double*)(evapIn + 64) = 3; *(double*)(evapIn + 72) = 45;
            rc = Module1.EvaporatorCoilData((EVAPORATOR_INPUT*)evapIn, (EVAPORATOR_OUTPUT*)evapOut);
            Console.WriteLine("EvaporatorCoilData -> {0}: {1:0.00} kW, air out {2:0.0} C {3:0} %, refrigerant {4:0.0} kg/h, code {5}",
                rc, D(evapOut, 48), D(evapOut, 24), D(evapOut, 32), D(evapOut, 8), Text(evapOut, 96));

            byte* coilIn = Block(sizeof(COIL_INPUT)), coilOut = Block(sizeof(COIL_OUTPUT));
            Module1.CLICopy((sbyte**)coilIn, "CW-600");
            double[] coil = { 200, 1500, 27, 50, 30 };    // external pressure, airflow, air in, RH, max fluid pressure drop kPa
            // The five doubles fill offsets 8 to 40. Offsets 48 and 56 keep Block's zeros until
            // the water temperatures at 64 and 72.
            for (int i = 0; i < coil.Length; i++) *(double*)(coilIn + 8 + 8 * i) = coil[i];
            *(double*)(coilIn + 64) = 7; *(double*)(coilIn + 72) = 12; // water 7/12 C
            rc = Module1.CoolingCoilData((COIL_INPUT*)coilIn, (COIL_OUTPUT*)coilOut);
            Console.WriteLine("CoolingCoilData -> {0}: {1:0.00} kW, air out {2:0.0} C, water {3:0.00} m3/h at {4:0.00} m/s, {5:0.0} kPa, connection {6}",
                rc, D(coilOut, 80), D(coilOut, 48), D(coilOut, 16), D(coilOut, 24), D(coilOut, 32), Text(coilOut, 96));

            byte* hruIn = Block(sizeof(HRU_INPUT)), hruOut = Block(sizeof(HRU_OUTPUT));
            Module1.CLICopy((sbyte**)hruIn, "HRU-1000");
            *(int*)(hruIn + 4) = 1;
            double[] flows = { 800, 800, 150, 150, 0 };   // airflows m3/h, external pressures Pa
            // The flows fill offsets 8 to 40, and the eight climate values fill 56 to 112. Every
            // gap not set below stays zero.
            for (int i = 0; i < flows.Length; i++) *(double*)(hruIn + 8 + 8 * i) = flows[i];
            double[] climate = { 30, 24, -10, 21, 40, 50, 80, 30 }; // summer/winter fresh and extract C, then RH %
            for (int i = 0; i < climate.Length; i++) *(double*)(hruIn + 56 + 8 * i) = climate[i];
            *(double*)(hruIn + 120) = 30; *(double*)(hruIn + 144) = 60; *(double*)(hruIn + 152) = 40; *(double*)(hruIn + 168) = 16;
            *(double*)(hruIn + 192) = 16; *(double*)(hruIn + 200) = 20;
            rc = Module1.HeatRecoveryUnitWorkingPointData((HRU_INPUT*)hruIn, (HRU_OUTPUT*)hruOut);
            Console.WriteLine("HeatRecoveryUnitWorkingPointData -> {0}: winter efficiency {1:0.0} %, supply {2:0.0} C, SFP {3:0.00}, " +
                "filter {4}, coil {5:0.00} kW, heater {6:0.00} kW, supply sound {7:0.0} dB",
                rc, D(hruOut, 760), D(hruOut, 776), D(hruOut, 80), Text(hruOut, 640), D(hruOut, 912), D(hruOut, 976), D(hruOut, 176));

            byte* nominal = Block(sizeof(NOMINAL_DATA));
            // This item name is passed as an ANSI pointer argument, not written into a block slot.
            sbyte* item = (sbyte*)Marshal.StringToHGlobalAnsi("HRU-3000");
            rc = Module1.HeatRecoveryUnitNominalData(item, 1, (NOMINAL_DATA*)nominal);
            Console.WriteLine("HeatRecoveryUnitNominalData -> {0}: {1} V {2}, heating {3:0} W, fans {4}, fuse {5}, heater fuse {6}, {7:0} kg",
                rc, Text(nominal, 0), Text(nominal, 16), D(nominal, 24), Text(nominal, 32), Text(nominal, 36), Text(nominal, 40), D(nominal, 48));
        }
    }
}
