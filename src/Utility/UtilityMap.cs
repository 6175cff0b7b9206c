/*
 * Holds fixed settings for logging: a folder path, names for the log and the error log, and an
 * SMTP port number.
 */
namespace ZenreZo.Utility
{
    public class UtilityMap
    {
        public readonly string LogPath = "C:\\Users\\player1\\Documents\\";
        public readonly string LogName = "LogUtil";
        public readonly string ErrorLogName = "Errors";

        public readonly int SmtpPort = 587;
    }
}
