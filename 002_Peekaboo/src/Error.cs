/*
 * Turns an error type and a detail string into a message and shows it to the user in a dialog box.
 */
namespace Peekaboo
{
   using System.Windows.Forms;

   public static class Error
   {
      #region Static members

      public static bool DebugMode = false;

      /// <summary>
      /// Each error type maps to fixed text. The ALPHA-frequency and web-navigation cases ignore
      /// data. Any other value falls to the default, which appends data to a generic message.
      /// MessageBox.Show is modal, so the caller waits until the user dismisses the box.
      /// </summary>
      public static void LogError(ErrorType eType, string data)
      {
         string msg;
         switch (eType)
         {
            case ErrorType.MISSING_DATA_FILE:
               msg = "ERROR: Missing data file. " + data;
               break;
            case ErrorType.MISSING_PROFILE_ID:
               msg = "ERROR: Missing profileID. " + data;
               break;
            case ErrorType.PERF_ALPHA_IN_FREQ_TOTAL:
               msg = "ERROR: PerfType.ALPHA in FreqTotal.";
               break;
            case ErrorType.QUIZ_TIME_OVER_MAX_TIME:
               msg = "Invalid elasped time: " +data
                   + "Fixing to maxtime.";
               break;
            case ErrorType.QUIZ_TIME_LESS_THAN_ZERO:
               msg = "Invalid elasped time: " + data
                   + "Fixing to 0.";
               break;
            case ErrorType.WEB_NAVIGATE_FAILURE:
               msg = "Web brower failed to open page.";
               break;
            default:
               msg = "Unknown Error." + data;
               break;
         }
         MessageBox.Show(msg);
      }

      #endregion

   }
}
