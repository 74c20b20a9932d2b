/*
 * Tells whether an image is loaded from a file or from the web.
 */
namespace Peekaboo
{
    public enum ImageSourceType
    {
        FILE, WEB
    }
}   // Peekaboo
