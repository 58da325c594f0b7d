using System;

namespace Scripts.Utils
{
    public static class TimeUtil
    {
        /// <summary>
        /// Seconds from now until local midnight.
        /// </summary>
        public static int GetTodayLeftSeconds()
        {
            DateTime now = DateTime.Now;
            return (int)(now.Date.AddDays(1) - now).TotalSeconds;
        }

        /// <summary>
        /// Unix time, in milliseconds when ms is true, otherwise in seconds.
        /// </summary>
        public static long GetTimeStamp(bool ms)
        {
            DateTimeOffset now = DateTimeOffset.UtcNow;
            return ms ? now.ToUnixTimeMilliseconds() : now.ToUnixTimeSeconds();
        }

        /// <summary>
        /// One key per local calendar day, e.g. "20261214".
        /// </summary>
        public static string GetDateTimeKey()
        {
            return DateTime.Now.ToString("yyyyMMdd");
        }

        /// <summary>
        /// Formats seconds as "hh:mm:ss", e.g. 3725 gives "01:02:05".
        /// </summary>
        public static string GetLeftSecondsFormat(int s)
        {
            if (s < 0)
            {
                s = 0;
            }
            return string.Format("{0:D2}:{1:D2}:{2:D2}", s / 3600, s % 3600 / 60, s % 60);
        }
    }
}
