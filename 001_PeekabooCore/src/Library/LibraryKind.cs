namespace Peekaboo.Core.Library;

/// <summary>Which store a library entry belongs to. The tag is persisted, so do not renumber these.</summary>
public enum LibraryKind
{
    /// <summary>
    /// The values are implicit: Resume is 0 and Document is 1. Add new kinds after these.
    /// </summary>
    Resume,
    Document,
}
