/*
 * Picks which people SelectPeople keeps: filtered, testable, both, all, or unknown.
 */
namespace Peekaboo
{
    public enum DisplayType
    {
        FILTERED, TESTABLE, FILTERED_AND_TESTABLE, COMPLETE, UNKNOWN
    }
}   // Peekaboo
