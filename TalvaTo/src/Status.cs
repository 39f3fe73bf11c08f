/*
 * Declares an internal class with no members, visible only inside this assembly.
 */
namespace TalvaTo
{
    internal class Status
    {
    }
}
