/*
 * Declares the COM-visible interface Coil implements, with one method taking an integer and
 * returning bool.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;

namespace Calterex.LordeRio
{
    /// <summary>
    /// The fixed GUID keeps this interface's identity stable for COM clients.
    /// </summary>
    [ComVisible(true)]
    [Guid("4A29ABC1-1809-4de0-B103-E5B48F169CBD")]
    public interface Coil_Interface
    {
        bool CheckRangesPC_Item(int item);
    }
}
