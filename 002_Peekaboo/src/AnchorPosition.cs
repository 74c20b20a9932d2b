/*
 * Names five placement choices: top, center, bottom, left and right.
 */
namespace Peekaboo
{
    enum AnchorPosition
    {
        Top, Center, Bottom, Left, Right
    }
}   // Peekaboo
