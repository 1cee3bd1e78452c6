/*
 * Declares an enum with two evaluation kinds: one in days, one in minutes.
 */
using System.Management;

namespace License
{
    internal enum EvaluationType
    {
        Trial_Days,
        Runtime_Minutes
    }
}
