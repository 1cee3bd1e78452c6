// Stand-in for StringUtilities::StringConvertor, the string helper of 003's lost native side (not in this
// repository): it keeps a managed string and a zero-terminated copy of it in native memory, in the 32-bit Windows
// host's ANSI code page (Windows-1252, one byte a character), freed again by Dispose.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace StringUtilities
{
    public unsafe class StringConvertor : IDisposable
    {
        private readonly string text;
        private IntPtr nativeText;

        public StringConvertor(string s)
        {
            text = s;
            byte[] bytes = Encoding.GetEncoding(1252).GetBytes(s);
            nativeText = Marshal.AllocHGlobal(bytes.Length + 1);
            Marshal.Copy(bytes, 0, nativeText, bytes.Length);
            Marshal.WriteByte(nativeText, bytes.Length, 0);
        }

        public sbyte* NativeCharPtr => (sbyte*)nativeText;

        public override string ToString() => text;

        public void Dispose()
        {
            Marshal.FreeHGlobal(nativeText);
            nativeText = IntPtr.Zero;
        }
    }
}
