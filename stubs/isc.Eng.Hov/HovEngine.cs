// Stand-in for the engine isc.Eng.Hov.dll (class isc.Eng.Hov.HovEngine) that the GalvoFen COM front loads
// from a folder in StartUp and calls by late binding in ExecuteCommand. The engine is another program, not in
// this repository and not served by any registry. The request is read as "COMMAND;field;field...": the answer
// names the command and counts its fields, and the request comes back with the call's number appended.
using System;

namespace isc.Eng.Hov
{
    public class HovEngine
    {
        int calls;

        public string ExecuteCommand(ref string sRequestData)
        {
            string[] parts = (sRequestData ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            string command = parts.Length > 0 ? parts[0].Trim().ToUpperInvariant() : "";
            calls++;
            sRequestData = sRequestData + ";handled=" + calls;
            return string.Format("OK {0} {1} field(s)", command, Math.Max(0, parts.Length - 1));
        }
    }
}
