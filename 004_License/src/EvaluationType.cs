/*
 * Declares the two evaluation kinds, one counted in days, one in minutes.
 */
using System.Security.Cryptography;
using System.Windows.Forms;
using Microsoft.Win32;

namespace License
{
    internal enum EvaluationType
    {
        /// <summary>
        /// Trial_Days has value 0, so it is the default.
        /// </summary>
        Trial_Days,
        Runtime_Minutes
    }
}
