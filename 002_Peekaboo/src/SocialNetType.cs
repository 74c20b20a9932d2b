/*
 * Names two social networks, LINKEDIN and FACEBOOK, inside the Peekaboo namespace.
 */
namespace Peekaboo
{
    public enum SocialNetType { LINKEDIN, FACEBOOK };
}   // Peekaboo
