using System;
using System.IO;

namespace Examples
{
    /// <summary>
    /// GalvoFen COM front: StartUp with the folder that holds the engine isc.Eng.Hov.dll (next to this program
    /// unless a folder is given), then one ExecuteCommand. "Examples.exe galvofen [folder] [request]".
    /// </summary>
    public static class GalvoFenExample
    {
        public static void Run(string[] args)
        {
            string folder = args.Length > 0 ? args[0] : AppDomain.CurrentDomain.BaseDirectory;
            string request = args.Length > 1 ? args[1] : "calc;airflow=3000;temperature=-5";
            var front = new GalvoFen.GalvoFen();
            Console.WriteLine("StartUp(" + folder + "): " + front.StartUp(folder));
            Console.WriteLine("request:  " + request);
            string answer = front.ExecuteCommand(ref request);
            Console.WriteLine("answer:   " + answer);
            Console.WriteLine("request after the call: " + request);
        }
    }
}
