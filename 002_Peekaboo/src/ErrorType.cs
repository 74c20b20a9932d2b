/*
 * Names six error kinds, such as a missing data file or out-of-range quiz time.
 */
namespace Peekaboo
{
    public enum ErrorType
    {
        MISSING_DATA_FILE, MISSING_PROFILE_ID, PERF_ALPHA_IN_FREQ_TOTAL, QUIZ_TIME_OVER_MAX_TIME, QUIZ_TIME_LESS_THAN_ZERO, WEB_NAVIGATE_FAILURE
    }
}   // Peekaboo
