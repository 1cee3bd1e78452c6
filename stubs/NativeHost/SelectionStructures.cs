// Stand-in for the native C structures of the 32-bit host program that calls 018's Module1 (the host is not in
// this repository). Only their sizes matter: Module1 reads and writes them at fixed byte offsets (4-byte pointer
// slots, 8-byte aligned doubles). Under a 64-bit runtime a pointer written into a 4-byte slot spills 4 bytes into
// the next one; a structure whose last field is such a slot is sized to hold that spill.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 16)] public struct DB_INFO { }
[StructLayout(LayoutKind.Sequential, Size = 24)] public struct FAN_INPUT { }
[StructLayout(LayoutKind.Sequential, Size = 168)] public struct FAN_OUTPUT { }
[StructLayout(LayoutKind.Sequential, Size = 80)] public struct EVAPORATOR_INPUT { }
[StructLayout(LayoutKind.Sequential, Size = 104)] public struct EVAPORATOR_OUTPUT { }
[StructLayout(LayoutKind.Sequential, Size = 96)] public struct COIL_INPUT { }
[StructLayout(LayoutKind.Sequential, Size = 136)] public struct COIL_OUTPUT { }
[StructLayout(LayoutKind.Sequential, Size = 208)] public struct HRU_INPUT { }
[StructLayout(LayoutKind.Sequential, Size = 1016)] public struct HRU_OUTPUT { }
[StructLayout(LayoutKind.Sequential, Size = 64)] public struct NOMINAL_DATA { }
