// Stand-in for the native structures of the 32-bit host program (VB6) that calls 003's Module1 (the host is not in
// this repository). Only their sizes matter: Module1 reads and writes them at fixed byte offsets.
using System.Runtime.InteropServices;

// Doubles at 8-byte steps: inputs at 0 to 240, results at 248 to 616.
[StructLayout(LayoutKind.Sequential, Size = 624)] public struct LordeRioParametersDouble { }
// Integers at 4-byte steps: inputs at 0 to 56, the failure flag at 60, the error number at 64.
[StructLayout(LayoutKind.Sequential, Size = 68)] public struct LordeRioParametersInteger { }
// The text pointer slot at 672 is 4 bytes wide, as the 32-bit host has it.
[StructLayout(LayoutKind.Sequential, Size = 676)] public struct LordeRioParameters { }
// Major, Minor, Build and Revision at 0, 4, 8 and 12.
[StructLayout(LayoutKind.Sequential, Size = 16)] public struct DLLVersion { }
// Passed to ConvertToNativeString by the host and never read there.
public struct StringConverter { }
