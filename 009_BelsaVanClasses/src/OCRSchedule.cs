/*
 * Holds a schedule type with start and stop times, and builds time-of-day entries with a two-digit
 * hours:minutes label. Neither class uses JSON attributes.
 */
using System;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class OCRSchedule
    {
        public ScheduleType ScheduleType { get; set; }
        /// <summary>
        /// Both times default to DateTime.MinValue, so an unset time has a fixed, recognizable
        /// value.
        /// </summary>
        public DateTime StartTime { get; set; } = DateTime.MinValue;
        public DateTime StopTime { get; set; } = DateTime.MinValue;
    }

    public class TimeInterval
    {
        public DateTime Time { get; set; }
        public string Text { get; set; }

        public TimeInterval(int hours = 0, int minutes = 0)
        {
            // new DateTime() is midnight on the first day of year 1, so only the time of day is
            // used; hours 25 and minutes 30 land on day 2 at 01:30. Negative arguments would move
            // before DateTime.MinValue and throw.
            DateTime currentTime = new DateTime();
            currentTime = currentTime.AddHours(hours);
            currentTime = currentTime.AddMinutes(minutes);
            Time = currentTime;
            // Pads hour and minute to two digits; hours 9, minutes 5 gives the text 09:05.
            Text = String.Format("{0:00}", currentTime.Hour) + ":" + String.Format("{0:00}", currentTime.Minute);
        }
    }
}
