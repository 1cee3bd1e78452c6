// Stand-in for the outside licence runtime's `License.Status` (not in the repository, served by no registry),
// which Calterex.LordeRio's Coil.VerifyLicense and GetExpireDate use. It always refuses: whatever file or bytes
// it is given, no licence is loaded and Licensed stays false.
using System;
using System.IO;

namespace License
{
    public static class Status
    {
        /// <summary>Never true: this stand-in loads no licence.</summary>
        public static bool Licensed
        {
            get { return false; }
        }

        /// <summary>No licence is loaded, so there is no expiry date: the earliest date, already passed.</summary>
        public static DateTime Expiration_Date
        {
            get { return DateTime.MinValue; }
        }

        /// <summary>Reads the licence file and refuses it.</summary>
        public static void LoadLicense(string fileName)
        {
            LoadLicense(File.ReadAllBytes(fileName));
        }

        /// <summary>Refuses the licence bytes: nothing here can verify a licence.</summary>
        public static void LoadLicense(byte[] license)
        {
            if (license == null) throw new ArgumentNullException("license");
        }
    }
}
