/*
 * Names rollover button size and style variants, plus CUSTOM and UNKNOWN.
 */
namespace Peekaboo
{
    public enum RolloverButtonType { SMALL, SMALL_WIDE, SMALL_MIDWIDE, NORMAL, PLAIN, CUSTOM, UNKNOWN };
}   // Peekaboo
