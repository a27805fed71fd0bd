// Stand-in for DDay.iCal (iCalendar objects and their serializer), which no registry serves; Ical.Net, its
// successor, does not restore for net48 here. The stand-in writes and reads RFC 5545 iCalendar text itself, for
// the members WritingManager.CreateICSFile calls (and the recurrence names of its unused CreateDailyRecurrence).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DDay.iCal.Serialization.iCalendar;

namespace DDay.iCal
{
    #region Interfaces and enums
    /// <summary>A date-time value of a calendar property.</summary>
    public interface IDateTime
    {
    }

    public interface IAttachment
    {
    }

    public interface IAttendee
    {
    }

    public interface IWeekDay
    {
    }

    /// <summary>The calendars read from one file.</summary>
    public interface IICalendarCollection : IList<iCalendar>
    {
    }

    /// <summary>STATUS of an event.</summary>
    public enum EventStatus
    {
        Tentative,
        Confirmed,
        Cancelled
    }

    /// <summary>ACTION of an alarm.</summary>
    public enum AlarmAction
    {
        /// <summary>
        /// Display is the only action in this stub; DDay.iCal's AlarmAction also has Audio, Email
        /// and Procedure.
        /// </summary>
        Display
    }

    public enum FrequencyType
    {
        /// <summary>
        /// Daily is the only frequency in this stub; DDay.iCal's FrequencyType also has None,
        /// Secondly, Minutely, Hourly, Weekly, Monthly and Yearly.
        /// </summary>
        Daily
    }
    #endregion

    #region Calendar
    /// <summary>An iCalendar object (VCALENDAR) with its components.</summary>
    public class iCalendar
    {
        internal readonly List<object> m_lstComponents = new List<object>();

        /// <summary>Creates a component (Event or iCalTimeZone) and adds it to the calendar.</summary>
        public T Create<T>() where T : class, new()
        {
            if (typeof(T) != typeof(Event) && typeof(T) != typeof(iCalTimeZone))
                throw new NotSupportedException("A calendar holds events and time zones only: " + typeof(T).Name);
            T objComponent = new T();
            m_lstComponents.Add(objComponent);
            return objComponent;
        }

        /// <summary>Reads the calendars of an iCalendar file, decoding its text with the given encoding
        /// (a byte order mark in the file wins). Lines that are no content lines are skipped.</summary>
        public static IICalendarCollection LoadFromFile(string p_strPath, Encoding p_objEncoding)
        {
            string strText;
            using (StreamReader objReader = new StreamReader(p_strPath, p_objEncoding ?? Encoding.UTF8, true))
                strText = objReader.ReadToEnd();
            return iCalendarSerializer.Parse(strText);
        }
    }

    internal class iCalendarCollection : List<iCalendar>, IICalendarCollection
    {
    }

    /// <summary>A VTIMEZONE, named by its TZID.</summary>
    public class iCalTimeZone
    {
        /// <summary>
        /// The zone holds only its name in this stub. It is written as a VTIMEZONE with no STANDARD
        /// or DAYLIGHT parts, and any such parts are skipped when read. DDay.iCal keeps and writes
        /// these observances.
        /// </summary>
        public string TZID { get; set; }
    }
    #endregion

    #region Event and its parts
    /// <summary>A VEVENT.</summary>
    public class Event
    {
        internal readonly DateTime m_dtStamp = DateTime.UtcNow;
        internal EventStatus? m_enumStatus;

        public Event()
        {
            Attachments = new List<IAttachment>();
            Attendees = new List<IAttendee>();
            Alarms = new List<Alarm>();
        }

        public IDateTime Start { get; set; }

        /// <summary>DTEND (the same as DTEnd).</summary>
        public IDateTime End { get; set; }

        /// <summary>DTEND (the same as End).</summary>
        public IDateTime DTEnd
        {
            get { return End; }
            set { End = value; }
        }

        /// <summary>DURATION; written only when the event has no end.</summary>
        public TimeSpan Duration { get; set; }
        public bool IsAllDay { get; set; }
        public IDateTime Created { get; set; }
        public IDateTime LastModified { get; set; }
        public int Sequence { get; set; }
        public string UID { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public Uri Url { get; set; }
        public Organizer Organizer { get; set; }
        public IList<IAttachment> Attachments { get; set; }
        public IList<IAttendee> Attendees { get; set; }
        public IList<Alarm> Alarms { get; private set; }

        public EventStatus Status
        {
            get { return m_enumStatus.GetValueOrDefault(); }
            set { m_enumStatus = value; }
        }
    }

    /// <summary>A DATE-TIME value: UTC when made from a UTC DateTime, otherwise local ("floating") time.</summary>
    public class iCalDateTime : IDateTime
    {
        internal readonly DateTime? m_dtValue;

        public iCalDateTime()
        {
        }

        public iCalDateTime(DateTime p_dtValue)
        {
            m_dtValue = p_dtValue;
        }

        public iCalDateTime(int p_nYear, int p_nMonth, int p_nDay, int p_nHour, int p_nMinute, int p_nSecond)
        {
            m_dtValue = new DateTime(p_nYear, p_nMonth, p_nDay, p_nHour, p_nMinute, p_nSecond);
        }

        public static implicit operator iCalDateTime(DateTime p_dtValue)
        {
            return new iCalDateTime(p_dtValue);
        }
    }

    /// <summary>An ATTACH property: binary data with its parameters (such as X-FILENAME).</summary>
    public class Attachment : IAttachment
    {
        public Attachment()
        {
            Parameters = new NameValueCollection();
        }

        public byte[] Data { get; set; }
        public NameValueCollection Parameters { get; private set; }
    }

    /// <summary>An ORGANIZER, by name.</summary>
    public class Organizer
    {
        public string CommonName { get; set; }
    }

    /// <summary>An ATTENDEE, given as a calendar address ("MAILTO:...").</summary>
    public class Attendee : IAttendee
    {
        internal readonly string m_strValue;

        public Attendee(string p_strValue)
        {
            m_strValue = p_strValue;
        }
    }

    /// <summary>A VALARM. Its Duration (the repeat interval) goes out only with a repeat count, which is never
    /// set here, so it is kept and not written.</summary>
    public class Alarm
    {
        public TimeSpan Duration { get; set; }
        public Trigger Trigger { get; set; }
        public AlarmAction Action { get; set; }
    }

    /// <summary>TRIGGER of an alarm: an offset from the event's start, or (once DateTime is set) a moment.</summary>
    public class Trigger
    {
        public Trigger(TimeSpan p_tsOffset)
        {
            Offset = p_tsOffset;
        }

        internal TimeSpan Offset { get; set; }
        public IDateTime DateTime { get; set; }
    }

    public class RecurrencePattern
    {
        public FrequencyType Frequency { get; set; }
        public int Interval { get; set; }
    }
    #endregion
}

namespace DDay.iCal.Serialization.iCalendar
{
    /// <summary>Writes calendars as iCalendar text (RFC 5545) and reads them back.</summary>
    public class iCalendarSerializer
    {
        #region Writing
        /// <summary>Writes the calendar to a file (UTF-8, CRLF lines folded at 75 octets).</summary>
        public void Serialize(global::DDay.iCal.iCalendar p_objCalendar, string p_strPath)
        {
            File.WriteAllText(p_strPath, Write(p_objCalendar), new UTF8Encoding(false));
        }

        private static string Write(global::DDay.iCal.iCalendar p_objCalendar)
        {
            StringBuilder sb = new StringBuilder();
            Line(sb, "BEGIN:VCALENDAR");
            Line(sb, "VERSION:2.0");
            Line(sb, "PRODID:-//NSFConverter//DDay.iCal stand-in//EN");
            foreach (iCalTimeZone objZone in p_objCalendar.m_lstComponents.OfType<iCalTimeZone>())
            {
                if (string.IsNullOrEmpty(objZone.TZID))
                    continue;
                Line(sb, "BEGIN:VTIMEZONE");
                Line(sb, "TZID:" + Text(objZone.TZID));
                Line(sb, "END:VTIMEZONE");
            }
            foreach (Event objEvent in p_objCalendar.m_lstComponents.OfType<Event>())
                WriteEvent(sb, objEvent);
            Line(sb, "END:VCALENDAR");
            return sb.ToString();
        }

        private static void WriteEvent(StringBuilder sb, Event p_objEvent)
        {
            Line(sb, "BEGIN:VEVENT");
            if (!string.IsNullOrEmpty(p_objEvent.UID))
                Line(sb, "UID:" + Text(p_objEvent.UID));
            Line(sb, "DTSTAMP:" + Utc(p_objEvent.m_dtStamp));
            DateTime? dtStart = Value(p_objEvent.Start);
            DateTime? dtEnd = Value(p_objEvent.End);
            if (p_objEvent.IsAllDay && dtStart.HasValue)
            {
                Line(sb, "DTSTART;VALUE=DATE:" + dtStart.Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
                if (dtEnd.HasValue)
                    Line(sb, "DTEND;VALUE=DATE:" + (dtEnd.Value.Date > dtStart.Value.Date ? dtEnd.Value : dtStart.Value.AddDays(1))
                                                      .ToString("yyyyMMdd", CultureInfo.InvariantCulture));
            }
            else
            {
                if (dtStart.HasValue)
                    Line(sb, "DTSTART:" + Local(dtStart.Value));
                if (dtEnd.HasValue)
                    Line(sb, "DTEND:" + Local(dtEnd.Value));
            }
            if (!dtEnd.HasValue && p_objEvent.Duration != TimeSpan.Zero)
                Line(sb, "DURATION:" + Duration(p_objEvent.Duration));
            if (Value(p_objEvent.Created).HasValue)
                Line(sb, "CREATED:" + Utc(Value(p_objEvent.Created).Value));
            if (Value(p_objEvent.LastModified).HasValue)
                Line(sb, "LAST-MODIFIED:" + Utc(Value(p_objEvent.LastModified).Value));
            Line(sb, "SEQUENCE:" + p_objEvent.Sequence.ToString(CultureInfo.InvariantCulture));
            if (p_objEvent.Summary != null)
                Line(sb, "SUMMARY:" + Text(p_objEvent.Summary));
            if (p_objEvent.Description != null)
                Line(sb, "DESCRIPTION:" + Text(p_objEvent.Description));
            if (p_objEvent.Location != null)
                Line(sb, "LOCATION:" + Text(p_objEvent.Location));
            if (p_objEvent.Url != null)
                Line(sb, "URL:" + Raw(p_objEvent.Url.OriginalString));
            if (p_objEvent.m_enumStatus.HasValue && Enum.IsDefined(typeof(EventStatus), p_objEvent.m_enumStatus.Value))
                Line(sb, "STATUS:" + p_objEvent.m_enumStatus.Value.ToString().ToUpperInvariant());
            if (p_objEvent.Organizer != null)
                Line(sb, "ORGANIZER;CN=" + Param(p_objEvent.Organizer.CommonName) + ":MAILTO:" + OrganizerAddress(p_objEvent.Organizer.CommonName));
            if (p_objEvent.Attendees != null)
                foreach (Attendee objAttendee in p_objEvent.Attendees.OfType<Attendee>())
                    Line(sb, "ATTENDEE:" + Raw(objAttendee.m_strValue));
            if (p_objEvent.Attachments != null)
                foreach (DDay.iCal.Attachment objAttachment in p_objEvent.Attachments.OfType<DDay.iCal.Attachment>())
                {
                    StringBuilder sbLine = new StringBuilder("ATTACH;ENCODING=BASE64;VALUE=BINARY");
                    foreach (string strName in objAttachment.Parameters.AllKeys)
                        foreach (string strValue in objAttachment.Parameters.GetValues(strName) ?? new string[0])
                            sbLine.Append(';').Append(strName.ToUpperInvariant()).Append('=').Append(Param(strValue));
                    Line(sb, sbLine.Append(':').Append(Convert.ToBase64String(objAttachment.Data ?? new byte[0])).ToString());
                }
            foreach (Alarm objAlarm in p_objEvent.Alarms)
            {
                Line(sb, "BEGIN:VALARM");
                Line(sb, "ACTION:" + objAlarm.Action.ToString().ToUpperInvariant());
                Line(sb, "DESCRIPTION:" + Text(p_objEvent.Summary ?? string.Empty));
                DateTime? dtTrigger = objAlarm.Trigger == null ? null : Value(objAlarm.Trigger.DateTime);
                if (dtTrigger.HasValue)
                    Line(sb, "TRIGGER;VALUE=DATE-TIME:" + Utc(dtTrigger.Value));
                else
                    Line(sb, "TRIGGER:" + Duration(objAlarm.Trigger == null ? TimeSpan.Zero : objAlarm.Trigger.Offset));
                Line(sb, "END:VALARM");
            }
            Line(sb, "END:VEVENT");
        }

        private static DateTime? Value(IDateTime p_objValue)
        {
            iCalDateTime objValue = p_objValue as iCalDateTime;
            return objValue == null ? null : objValue.m_dtValue;
        }

        private static string Local(DateTime p_dtValue)
        {
            return p_dtValue.Kind == DateTimeKind.Utc ? Utc(p_dtValue) : p_dtValue.ToString("yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture);
        }

        private static string Utc(DateTime p_dtValue)
        {
            DateTime dtUtc = p_dtValue.Kind == DateTimeKind.Utc ? p_dtValue : DateTime.SpecifyKind(p_dtValue, DateTimeKind.Local).ToUniversalTime();
            return dtUtc.ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture);
        }

        private static string Duration(TimeSpan p_tsValue)
        {
            TimeSpan ts = p_tsValue.Duration();
            StringBuilder sb = new StringBuilder(p_tsValue < TimeSpan.Zero ? "-P" : "P");
            if (ts.Days > 0)
                sb.Append(ts.Days).Append('D');
            if (ts.Hours > 0 || ts.Minutes > 0 || ts.Seconds > 0 || ts.Days == 0)
            {
                sb.Append('T');
                if (ts.Hours > 0) sb.Append(ts.Hours).Append('H');
                if (ts.Minutes > 0) sb.Append(ts.Minutes).Append('M');
                if (ts.Seconds > 0 || (ts.Hours == 0 && ts.Minutes == 0)) sb.Append(ts.Seconds).Append('S');
            }
            return sb.ToString();
        }

        /// <summary>The address in an organizer's name, if it holds one.</summary>
        private static string OrganizerAddress(string p_strName)
        {
            MimeKit.MailboxAddress objMailbox;
            if (!string.IsNullOrEmpty(p_strName) && MimeKit.MailboxAddress.TryParse(p_strName, out objMailbox) && objMailbox.Address.Contains("@"))
                return objMailbox.Address;
            return string.Empty;
        }

        /// <summary>A TEXT value, escaped.</summary>
        private static string Text(string p_strValue)
        {
            return p_strValue.Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,")
                             .Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");
        }

        /// <summary>A value that is not TEXT (a URI): only line breaks are taken out.</summary>
        private static string Raw(string p_strValue)
        {
            return (p_strValue ?? string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
        }

        /// <summary>A parameter value, quoted when it holds ':', ';' or ','.</summary>
        private static string Param(string p_strValue)
        {
            string strValue = Raw(p_strValue).Replace("\"", "'");
            return strValue.IndexOfAny(new[] { ':', ';', ',' }) >= 0 ? "\"" + strValue + "\"" : strValue;
        }

        /// <summary>Appends a content line, folded so that no line is longer than 75 octets.</summary>
        private static void Line(StringBuilder sb, string p_strLine)
        {
            int nOctets = 0;
            foreach (char c in p_strLine)
            {
                int nSize = Encoding.UTF8.GetByteCount(new[] { c });
                if (char.IsLowSurrogate(c))
                    nSize = 0;
                else if (char.IsHighSurrogate(c))
                    nSize = 4;
                if (nOctets + nSize > 75)
                {
                    sb.Append("\r\n ");
                    nOctets = 1;
                }
                sb.Append(c);
                nOctets += nSize;
            }
            sb.Append("\r\n");
        }
        #endregion

        #region Reading
        /// <summary>Reads iCalendar text into calendars with their events and time zones.</summary>
        internal static IICalendarCollection Parse(string p_strText)
        {
            iCalendarCollection lstCalendars = new iCalendarCollection();
            global::DDay.iCal.iCalendar objCalendar = null;
            Event objEvent = null;
            Alarm objAlarm = null;
            iCalTimeZone objZone = null;
            string strUnfolded = p_strText.Replace("\r\n", "\n").Replace("\n ", string.Empty).Replace("\n\t", string.Empty);
            foreach (string strLine in strUnfolded.Split('\n'))
            {
                int nColon = ValueStart(strLine);
                if (nColon <= 0)
                    continue;
                string[] arrNameParams = strLine.Substring(0, nColon).Split(';');
                string strName = arrNameParams[0].ToUpperInvariant();
                string strValue = strLine.Substring(nColon + 1);
                Dictionary<string, string> dicParams = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (string strParam in arrNameParams.Skip(1).Where(p => p.Contains("=")))
                    dicParams[strParam.Substring(0, strParam.IndexOf('='))] = strParam.Substring(strParam.IndexOf('=') + 1).Trim('"');
                string strUpper = strValue.Trim().ToUpperInvariant();

                if (strName == "BEGIN" && strUpper == "VCALENDAR")
                    objCalendar = new global::DDay.iCal.iCalendar();
                else if (objCalendar == null)
                    continue;
                else if (strName == "END" && strUpper == "VCALENDAR")
                {
                    lstCalendars.Add(objCalendar);
                    objCalendar = null;
                }
                else if (strName == "BEGIN" && strUpper == "VEVENT")
                    objEvent = objCalendar.Create<Event>();
                else if (strName == "BEGIN" && strUpper == "VTIMEZONE")
                    objZone = objCalendar.Create<iCalTimeZone>();
                else if (strName == "BEGIN" && strUpper == "VALARM" && objEvent != null)
                {
                    objAlarm = new Alarm { Action = AlarmAction.Display, Trigger = new Trigger(TimeSpan.Zero) };
                    objEvent.Alarms.Add(objAlarm);
                }
                else if (strName == "END" && strUpper == "VALARM")
                    objAlarm = null;
                else if (strName == "END" && strUpper == "VEVENT")
                    objEvent = null;
                else if (strName == "END" && strUpper == "VTIMEZONE")
                    objZone = null;
                else if (objZone != null && strName == "TZID")
                    objZone.TZID = Untext(strValue);
                else if (objAlarm != null)
                {
                    // Only a date-time TRIGGER is read here. A duration trigger such as "-PT15M"
                    // leaves the offset at zero, whereas DDay.iCal reads durations back into the
                    // trigger.
                    if (strName == "TRIGGER" && ParseDate(strValue) != null)
                        objAlarm.Trigger.DateTime = ParseDate(strValue);
                }
                else if (objEvent != null)
                    ReadEventProperty(objEvent, strName, dicParams, strValue);
            }
            return lstCalendars;
        }

        private static void ReadEventProperty(Event p_objEvent, string p_strName, Dictionary<string, string> p_dicParams, string p_strValue)
        {
            // A property outside these cases, an RRULE among them, is dropped in this stub.
            // DDay.iCal's reader keeps every property of an event, known or not.
            switch (p_strName)
            {
                case "UID": p_objEvent.UID = Untext(p_strValue); break;
                case "SUMMARY": p_objEvent.Summary = Untext(p_strValue); break;
                case "DESCRIPTION": p_objEvent.Description = Untext(p_strValue); break;
                case "LOCATION": p_objEvent.Location = Untext(p_strValue); break;
                case "DTSTART":
                    p_objEvent.Start = ParseDate(p_strValue);
                    p_objEvent.IsAllDay = p_dicParams.ContainsKey("VALUE") && p_dicParams["VALUE"].Equals("DATE", StringComparison.OrdinalIgnoreCase);
                    break;
                case "DTEND": p_objEvent.End = ParseDate(p_strValue); break;
                case "CREATED": p_objEvent.Created = ParseDate(p_strValue); break;
                case "LAST-MODIFIED": p_objEvent.LastModified = ParseDate(p_strValue); break;
                case "SEQUENCE":
                    int nSequence;
                    if (int.TryParse(p_strValue.Trim(), out nSequence))
                        p_objEvent.Sequence = nSequence;
                    break;
                case "URL":
                    Uri objUrl;
                    if (Uri.TryCreate(p_strValue.Trim(), UriKind.RelativeOrAbsolute, out objUrl))
                        p_objEvent.Url = objUrl;
                    break;
                case "STATUS":
                    EventStatus enumStatus;
                    if (Enum.TryParse(p_strValue.Trim(), true, out enumStatus))
                        p_objEvent.Status = enumStatus;
                    break;
                case "ORGANIZER":
                    p_objEvent.Organizer = new Organizer { CommonName = p_dicParams.ContainsKey("CN") ? p_dicParams["CN"] : p_strValue };
                    break;
                case "ATTENDEE": p_objEvent.Attendees.Add(new Attendee(p_strValue)); break;
                case "ATTACH":
                    DDay.iCal.Attachment objAttachment = new DDay.iCal.Attachment();
                    try { objAttachment.Data = Convert.FromBase64String(p_strValue.Trim()); }
                    catch (FormatException) { objAttachment.Data = Encoding.UTF8.GetBytes(p_strValue); }
                    foreach (KeyValuePair<string, string> objParam in p_dicParams.Where(p => p.Key.StartsWith("X-", StringComparison.OrdinalIgnoreCase)))
                        objAttachment.Parameters.Add(objParam.Key, objParam.Value);
                    p_objEvent.Attachments.Add(objAttachment);
                    break;
            }
        }

        /// <summary>Index of the ':' that ends the name and parameters of a content line (quotes skipped).</summary>
        private static int ValueStart(string p_strLine)
        {
            bool bQuoted = false;
            for (int i = 0; i < p_strLine.Length; i++)
            {
                if (p_strLine[i] == '"')
                    bQuoted = !bQuoted;
                else if (p_strLine[i] == ':' && !bQuoted)
                    return i;
            }
            return -1;
        }

        private static iCalDateTime ParseDate(string p_strValue)
        {
            string strValue = p_strValue.Trim();
            DateTime dtValue;
            if (strValue.EndsWith("Z") && DateTime.TryParseExact(strValue, "yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture,
                    DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out dtValue))
                return new iCalDateTime(dtValue);
            if (DateTime.TryParseExact(strValue, new[] { "yyyyMMdd'T'HHmmss", "yyyyMMdd" }, CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out dtValue))
                return new iCalDateTime(dtValue);
            return null;
        }

        private static string Untext(string p_strValue)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < p_strValue.Length; i++)
            {
                if (p_strValue[i] == '\\' && i + 1 < p_strValue.Length)
                {
                    char c = p_strValue[++i];
                    sb.Append(c == 'n' || c == 'N' ? '\n' : c);
                }
                else
                    sb.Append(p_strValue[i]);
            }
            return sb.ToString();
        }
        #endregion
    }
}
