extern alias lorderiobridge;

using System;
using System.Runtime.InteropServices;
using Bridge = lorderiobridge::Module1;

namespace Examples
{
    /// <summary>
    /// 003's coil bridge, doing the 32-bit host's part: zeroed parameter blocks, a heater's inputs at their byte
    /// offsets, ComputeVB6 (refused here: no licence is loaded), then a text handed over in the 4-byte slot at 672
    /// and freed again by DeleteChar.
    /// </summary>
    public static unsafe class LorderioBridgeExample
    {
        static byte* Block(int size)
        {
            byte* block = (byte*)Marshal.AllocHGlobal(size);
            for (int i = 0; i < size; i++) block[i] = 0;
            return block;
        }

        public static void Run(string[] args)
        {
            byte* doubles = Block(sizeof(LordeRioParametersDouble));
            byte* integers = Block(sizeof(LordeRioParametersInteger));
            *(int*)integers = 1;                  // coil type: heater
            *(int*)(integers + 4) = 6;            // geometry F 25x22-3/8
            *(int*)(integers + 44) = 1;           // fluid
            double[] geometry = { 1200, 28, 42.2, 0.35, 0.12, 2.5, 8, 4, 16, 2, 0, 101325 };  // length mm .. atm. pressure Pa
            for (int i = 0; i < geometry.Length; i++) *(double*)(doubles + 8 * i) = geometry[i];
            *(double*)(doubles + 112) = 5000;     // air flow m3/h
            *(double*)(doubles + 136) = -5;       // air in C
            *(double*)(doubles + 184) = 60;       // fluid out C
            *(double*)(doubles + 192) = 80;       // fluid in C
            try
            {
                Bridge.ComputeVB6((LordeRioParametersDouble*)doubles, (LordeRioParametersInteger*)integers);
                Console.WriteLine("ComputeVB6: Q {0:0.00} kW, air out {1:0.0} C, error {2}",
                    *(double*)(doubles + 248), *(double*)(doubles + 432), *(int*)(integers + 64));
            }
            catch (Exception ex)
            {
                object number = ex.GetType().GetProperty("ErrorNumber")?.GetValue(ex);
                Console.WriteLine("ComputeVB6 refused: error " + number + " (" + ex.GetType().Name + "), Q slot still " + *(double*)(doubles + 248));
            }

            byte* parameters = Block(sizeof(LordeRioParameters));
            sbyte* text = Bridge.ConvertToNativeString(null, "Heater F 25x22, 2 rows, 8 circuits");
            *(uint*)(parameters + 672) = (uint)text;
            Console.WriteLine("ConvertToNativeString: \"{0}\" at 0x{1:X8} in slot 672", new string((sbyte*)(ulong)*(uint*)(parameters + 672)), *(uint*)(parameters + 672));
            Bridge.DeleteChar((LordeRioParameters*)parameters);
            Console.WriteLine("DeleteChar: slot 672 now 0x{0:X8}", *(uint*)(parameters + 672));
        }
    }
}
