/// <summary>
/// Names two profile sources, LINKEDIN and FACEBOOK, declared outside any namespace.
/// </summary>
public enum InfoType
{
    LINKEDIN, FACEBOOK
}
