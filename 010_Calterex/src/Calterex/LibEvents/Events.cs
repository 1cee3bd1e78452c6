/*
 * Declares an internal class Events with no members.
 */
namespace Calterex.LibEvents
{
    class Events
    {
    }
}
