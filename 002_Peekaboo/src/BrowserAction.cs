/*
 * Names eight browser steps, running from going to the login page to done.
 */
namespace Peekaboo
{
    enum BrowserAction
    {
        GOTO_LOGIN, CHECK_LOGIN, GET_PROFILE_ID, SET_PROFILE_ID, GET_SCRAPE_URLS, GOTO_NEXT_URL, SCRAPE_DATA, DONE
    }
}   // Peekaboo
