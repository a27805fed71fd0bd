namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Recurrence of an appointment or task: at most one of the pattern parts is set.
    /// </summary>
    public class Recurrence
    {
        /// <summary>
        /// The parts a reader does not use stay null, so a writer has to check each part for null.
        /// </summary>
        public Custom CustomRecurrence { get; set; }
        public Daily DailyRecurrence { get; set; }
        public Weekly WeeklyRecurrence { get; set; }
        public Monthly MonthlyRecurrence { get; set; }
        public Yearly YearlyRecurrence { get; set; }

        /// <summary>How an occurrence moves when it falls on a non-working day, as text.</summary>
        public string MoveRecurrence { get; set; }

        /// <summary>The dates of the occurrences, as text.</summary>
        public string RepeatDates { get; set; }
    }

    /// <summary>Repeats on dates given one by one.</summary>
    public class Custom
    {
        public int Duration { get; set; }
        /// <summary>
        /// Start and end dates are kept as text, not as DateTime values.
        /// </summary>
        public string RepeatStartDates { get; set; }
        public string RepeatEndDates { get; set; }
    }

    /// <summary>Repeats every <see cref="Interval"/> days.</summary>
    public class Daily
    {
        /// <summary>
        /// An Interval of 2 means every other day.
        /// </summary>
        public int Interval { get; set; }
        public bool NoEndDate { get; set; }
        public int Occurrence { get; set; }
        public int RepeatforUnit { get; set; }
    }

    /// <summary>Repeats every <see cref="Interval"/> weeks on <see cref="WeekDays"/>.</summary>
    public class Weekly
    {
        public int Interval { get; set; }
        public bool NoEndDate { get; set; }
        public int Occurrence { get; set; }
        public int RepeatforUnit { get; set; }
        /// <summary>
        /// The week days are held as text, not as a set of flags.
        /// </summary>
        public string WeekDays { get; set; }
    }

    /// <summary>Repeats every <see cref="Interval"/> months.</summary>
    public class Monthly
    {
        /// <summary>
        /// Interval 1 with DayOfMonth 15 means the 15th of every month.
        /// </summary>
        public int DayOfMonth { get; set; }
        public int Interval { get; set; }
        public bool NoEndDate { get; set; }
        public int Occurrence { get; set; }
        public int RecSubType { get; set; }
        public int RepeatforUnit { get; set; }
        public int Week_Day { get; set; }
    }

    /// <summary>Repeats every <see cref="Interval"/> years.</summary>
    public class Yearly
    {
        public int DayOfMonth { get; set; }
        public int Interval { get; set; }
        /// <summary>
        /// The month is held as an int, not as a DateTime part.
        /// </summary>
        public int MonthOfYearEnum { get; set; }
        public bool NoEndDate { get; set; }
        public int Occurrence { get; set; }
        public int RecSubType { get; set; }
        public int RepeatforUnit { get; set; }
        public int WeekDaysEnum { get; set; }
        public int WeekEnum { get; set; }
    }
}
