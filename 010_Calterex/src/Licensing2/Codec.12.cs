/*
 * Wraps big-integer arithmetic behind plain object parameters and reads hardware details through
 * Win32 calls. The BigIntMath members cast each operand to BigInt, apply one operation or forward
 * to a core routine, and return the result boxed again. Callers can therefore chain shifts,
 * products, remainders and comparisons without naming the type. AdapterAddressReader uses the
 * adapter structs to copy the first network adapter record that GetAdaptersInfo returns and turn
 * its hardware address into a string. DeviceIoNative holds the CreateFile, CloseHandle and
 * DeviceIoControl imports and the constants passed to them.
 */
using System;
using System.Runtime.InteropServices;
using ResourceLoader;

namespace Licensing2
{
    internal sealed partial class Codec
    {

        private sealed partial class BigIntMath
        {
            /// <summary>
            /// Both operands pass through unchanged, so the result depends entirely on
            /// ResolveDirection.
            /// </summary>
            internal static Direction InvokeDispatch(object e, object k)
            {
                return ResolveDirection(e, k);
            }

            /// <summary>
            /// Uses BigInt's conversion from int, so the value can travel as an opaque object into
            /// the other wrappers.
            /// </summary>
            internal static object BoxAsHandle(int e)
            {
                return (BigInt)e;
            }

            internal static object ApplyUnsigned(object e, uint k)
            {
                return ApplyUnsignedCore(e, k);
            }

            /// <summary>
            /// Like the other wrappers, each object operand must already hold a BigInt at run time,
            /// or the cast throws InvalidCastException.
            /// </summary>
            internal static object ShiftLeft(object e, int k)
            {
                return (BigInt)e << k;
            }

            internal static object ShiftRight(object e, int k)
            {
                return (BigInt)e >> k;
            }

            internal static object Modulo(object e, object k)
            {
                return (BigInt)e % (BigInt)k;
            }

            internal static bool IsEqual(object e, uint k)
            {
                return (BigInt)e == k;
            }

            internal static uint ModuloUnsigned(object e, uint k)
            {
                return (BigInt)e % k;
            }

            internal static uint ComputeUnsigned(object e, uint k)
            {
                return ComputeUnsignedCore(e, k);
            }

            internal static object Multiply(object e, object k)
            {
                return (BigInt)e * (BigInt)k;
            }

            /// <summary>
            /// Here e must be a CallbackHost, and k and o must be BigInt values, before
            /// DivideMagnitude is called on e.
            /// </summary>
            internal static object InvokeWithOperands(object e, object k, object o)
            {
                return ((CallbackHost)e).DivideMagnitude((BigInt)k, (BigInt)o);
            }

            internal static object Combine(object e, object k)
            {
                return BuildTables(e, k);
            }

            internal static bool IsNotEqual(object e, uint k)
            {
                return (BigInt)e != k;
            }
        }

        /// <summary>
        /// Marshal.PtrToStructure fills these fields by position, so their order and the fixed
        /// string and array sizes must match the native record GetAdaptersInfo writes.
        /// </summary>
        internal struct AdapterInfo
        {
            /// <summary>
            /// Points to the next adapter record in the same buffer, but GetFirstAdapterAddress
            /// never follows it, so only the first adapter is read.
            /// </summary>
            public IntPtr NextAdapter;
            public int AdapterIndex;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string AdapterName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
            public string Description;
            /// <summary>
            /// This is the count of meaningful bytes in Address, and the reader's loop runs to it.
            /// A value above 8 would overrun the array, and the exception would be swallowed.
            /// </summary>
            public uint AddressLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] Address;
            public int AdapterType;
            public uint DhcpEnabled;
            public uint CurrentIpAddress;
            public IntPtr IpAddressList;
            public IpAddrString GatewayList;
            public IpAddrString DhcpServer;
            public IpAddrString PrimaryWinsServer;
            public bool HaveWins;
            public IpAddrString SecondaryWinsServer;
            public IpAddrString LeaseObtained;
            public int LeaseExpires;
            public int Reserved;
        }

        internal struct IpAddrString
        {
            public IntPtr NextEntry;
            public IpAddressHolder IpAddress;
            public IpAddressHolder IpMask;
            public int Context;
        }


        internal struct IpAddressHolder
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string Value3;
        }

        internal class AdapterAddressReader
        {

            [DllImport("iphlpapi.dll", CharSet = CharSet.Ansi)]
            public static extern int GetAdaptersInfo(IntPtr p0, ref long p1);


            internal static string GetFirstAdapterAddress()
            {
                string returnCode = string.Empty;
                try
                {
                    // Starts with room for one record. If the adapter list needs more, the first
                    // call fails and writes the required byte count back into StructSize.
                    long StructSize = Marshal.SizeOf(typeof(AdapterInfo));
                    IntPtr MemoryPointer = Marshal.AllocHGlobal(new IntPtr(StructSize));
                    int returnNumber = GetAdaptersInfo(MemoryPointer, ref StructSize);
                    // 111 is the Win32 buffer-overflow code. The buffer is regrown to the size
                    // just reported, and the call is retried once.
                    if (returnNumber == 111)
                    {
                        MemoryPointer = Marshal.ReAllocHGlobal(MemoryPointer, new IntPtr(StructSize));
                        returnNumber = GetAdaptersInfo(MemoryPointer, ref StructSize);
                    }

                    // Any other failure frees the buffer and leaves the result as an empty string.
                    if (returnNumber != 0)
                    {
                        Marshal.FreeHGlobal(MemoryPointer);
                    }
                    else
                    {
                        IntPtr MallocPointer = MemoryPointer;
                        AdapterInfo adapter = (AdapterInfo)Marshal.PtrToStructure(MallocPointer, typeof(AdapterInfo));
                        // Each address byte is formatted with the decrypted format string and
                        // appended in order. A six-byte address therefore yields six pieces
                        // concatenated with nothing added between them.
                        for (int counter = 0; counter < adapter.AddressLength; counter++)
                        {
                            returnCode = returnCode + adapter.Address[counter].ToString(ModuleLoader.DecryptConfigString(33190));
                        }

                        Marshal.FreeHGlobal(MemoryPointer);
                    }
                }
                catch
                {
                }

                // Exceptions are swallowed, so a failure returns either an empty string or
                // whatever bytes were appended before it.
                return returnCode;
            }
        }

        private struct DeviceHeader
        {
            public uint Length;
            public uint Capacity;
            public char FirstChar;
            public char SecondChar;
            public byte Marker;
            public byte Code;
            public uint Offset;
            public uint Size;
            public uint Flags;
            public uint Count2;
            public Payload Payload;
            public uint Tag;
            public IntPtr Handle;
        }

        private struct ConnectionEntry
        {
            public ConnectionKey Key2;
            public ConnectionValue Value2;
            public IntPtr Pointer;
        }

        internal partial class DeviceIoNative
        {

            [DllImport("Kernel32.dll")]
            private static extern IntPtr CreateFile(string p0, uint p1, int p2, IntPtr p3, int p4, int p5, IntPtr p6);
            [DllImport("Kernel32.dll")]
            private static extern bool CloseHandle(IntPtr p0);

            private const int QueryControlCode = 2954240;
            private const int ResetControlCode = 2952208;
            private const uint GenericRead = 0x80000000;
            private const uint GenericWrite = 1073741824U;
            private const int FileShareRead = 1;
            private const int DataOffset = 2;
            private const int OpenExisting = 3;
            private const int InvalidHandleValue = -1;
            private const int FileAttributeNormal = 1;

            /// <summary>
            /// Sends a control code to a handle opened with CreateFile. p2 and p3 are the input
            /// buffer and its size, p4 and p5 the output buffer and its size, and p6 receives the
            /// byte count returned. SetLastError lets callers read the error with
            /// Marshal.GetLastWin32Error after a false result.
            /// </summary>
            [DllImport("kernel32.dll", SetLastError = true)]
            internal static extern bool DeviceIoControl(IntPtr p0, uint p1, IntPtr p2, uint p3, [Out] IntPtr p4, uint p5, ref uint p6, IntPtr p7);
        }
    }
}
