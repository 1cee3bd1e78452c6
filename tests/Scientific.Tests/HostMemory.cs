using System;
using System.Runtime.InteropServices;

namespace Scientific.Tests
{
    /// <summary>
    /// Plays the 32-bit native host of the bridges (003, 018): zeroed parameter blocks, and the blocks behind the
    /// 4-byte pointer slots.
    /// </summary>
    internal static unsafe class HostMemory
    {
        /// <summary>A zeroed block of exactly the size asked (each structure holds its own pointer spill).</summary>
        public static byte* Block(int size)
        {
            byte* block = (byte*)Marshal.AllocHGlobal(size);
            for (int i = 0; i < size; i++) block[i] = 0;
            return block;
        }

        [DllImport("libc")]
        static extern int mincore(IntPtr address, UIntPtr length, byte[] vector);

        /// <summary>Whether the page that holds the pointer is mapped (a freed native-heap block is not).</summary>
        public static bool IsMapped(uint pointer) =>
            mincore(new IntPtr((long)(pointer & ~0xFFFu)), new UIntPtr(1), new byte[1]) == 0;
    }
}
