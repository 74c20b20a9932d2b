/// <summary>
/// Marks a person's origin or state; CSV imports use IMPORT, text-file imports LIVE.
/// </summary>
public enum PersonType
{
    LIVE, IMPORT, TEMP, ARCHIVE
}
