/*
 * Loads an engine assembly from a directory and creates an instance of a named type from it by
 * reflection. It then forwards each command string to that instance through Visual Basic late
 * binding. StartUp must run before ExecuteCommand, because the forwarding target stays null until
 * StartUp has created it. Both methods report failures as strings starting with "FATAL: " instead
 * of throwing.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Reflection;
using System.IO;

namespace GalvoFen
{
    /// <summary>
    /// COM class exposed only through the _GalvoFen dispatch interface; ClassInterfaceType.None
    /// stops an automatic class interface being generated.
    /// </summary>
    [
    Guid("191B3B9F-F2B9-43D7-8AD8-7B471E3BB9A2"),
    ClassInterface(ClassInterfaceType.None),
    ProgId("GalvoFen")
    ]
    public class GalvoFen:_GalvoFen
    {
        /// <summary>
        /// Late-bound target created by StartUp and used by every ExecuteCommand call; null until
        /// then.
        /// </summary>
        object mBBox;
        string mLastMessage;
        public GalvoFen()
        {
            mBBox=null;
        }
        public string ExecuteCommand(ref string sRequestData)
        {
            try {
                object[] args=new object[]{sRequestData};
                // Asks the binder to write the by-reference argument back into args[0], so changes
                // the engine makes to the request reach the caller's ref string.
                bool[] copyBack=new bool[]{true};
                object oRet=NewLateBinding.LateGet(mBBox, null, "ExecuteCommand", args,
                                                    null, null, copyBack);
                // The binder can clear this flag, in which case the caller's string is left
                // untouched.
                if (copyBack[0])
                    sRequestData=(string)Conversions.ChangeType(args[0], typeof(string));
                return Conversions.ToString(oRet);
            }
            catch(Exception e)
            {
                // Returns the full exception text with stack trace, while StartUp returns only the
                // message.
                return "FATAL: "+e.ToString();
            }
            
        }
        public string StartUp(string sPathName)
        {
            // A null or empty path falls back to the directory holding this assembly.
            if (string.IsNullOrEmpty(sPathName))
                sPathName=Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string cmpPath =Path.Combine(sPathName,"isc.Eng.Hov.dll");
            try
            {
                Assembly hovLib=Assembly.LoadFrom(cmpPath);
                // The type name is matched ignoring case; if no type matches, CreateInstance
                // returns null and "OK" is still returned.
                mBBox=hovLib.CreateInstance("isc.Eng.Hov.HovEngine", true);
                return "OK";

            }
            catch(Exception e) {
                return "FATAL: " +e.Message;
            }

        }
    }

}
