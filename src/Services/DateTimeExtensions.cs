/*
 * Converts a UTC DateTime to the machine's local time zone through TimeZoneInfo.
 */
namespace BelraDex.Desktop.POS.Services
{
    public static class DateTimeExtensions
    {
        public static DateTime ToLocalTime(this DateTime utcDateTime)
        {
            return TimeZoneInfo.ConvertTimeFromUtc(utcDateTime, TimeZoneInfo.Local);
        }
    }
}
