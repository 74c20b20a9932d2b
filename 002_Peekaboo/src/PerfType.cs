/// <summary>
/// Selects what Library sorts and quizzes on: photo, name, description, or plain alphabetical.
/// </summary>
public enum PerfType
{
    PHOTO, NAME, DESC, ALPHA
}
