/*
 * Declares the dispatch-only COM interface that GalvoFen implements; late-bound callers reach its
 * two methods by the fixed DispIds.
 */
using System;
using System.Runtime.InteropServices;

namespace GalvoFen
{
    [
    Guid("8D53AB40-F6D8-4CF3-A129-F9938D80AB8A"),
    InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch),
    ]
    public interface _GalvoFen
    {
        [DispId(1)]
        string ExecuteCommand(ref string sRequestData);
        [DispId(2)]
        string StartUp(string sPathName);

    }
}
