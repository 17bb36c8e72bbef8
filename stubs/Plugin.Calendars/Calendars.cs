// Stand-in for Plugin.Calendars: the phone stand-in's device calendar, its calendars and their events kept
// in a JSON file in the device folder (Phone.Device.Storage).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Phone.Device;
using Plugin.Calendars.Abstractions;

namespace Plugin.Calendars
{
    public static class CrossCalendars
    {
        public static CalendarsImplementation Current { get; } = new CalendarsImplementation();
    }

    public class CalendarsImplementation
    {
        static readonly object gate = new object();

        class Store
        {
            public List<Calendar> Calendars { get; set; } = new List<Calendar>();
            public Dictionary<string, List<CalendarEvent>> Events { get; set; } = new Dictionary<string, List<CalendarEvent>>();
        }

        public Task<IList<Calendar>> GetCalendarsAsync() => Task.FromResult<IList<Calendar>>(Load().Calendars);

        /// <summary>The calendar's events that overlap the range, earliest first.</summary>
        public Task<IList<CalendarEvent>> GetEventsAsync(Calendar calendar, DateTime start, DateTime end) =>
            Task.FromResult<IList<CalendarEvent>>(EventsOf(Load(), calendar)
                .Where(e => e.Start <= end && e.End >= start).OrderBy(e => e.Start).ToList());

        public Task AddOrUpdateCalendarAsync(Calendar calendar)
        {
            Change(store =>
            {
                var index = store.Calendars.FindIndex(c => c.ExternalID == calendar.ExternalID);
                if (calendar.ExternalID == null || index < 0)
                {
                    calendar.ExternalID = Guid.NewGuid().ToString();
                    store.Calendars.Add(calendar);
                    store.Events[calendar.ExternalID] = new List<CalendarEvent>();
                }
                else
                    store.Calendars[index] = calendar;
            });
            return Task.CompletedTask;
        }

        public Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent)
        {
            Change(store =>
            {
                var events = EventsOf(store, calendar);
                var index = events.FindIndex(e => e.ExternalID == calendarEvent.ExternalID);
                if (calendarEvent.ExternalID == null || index < 0)
                {
                    calendarEvent.ExternalID = Guid.NewGuid().ToString();
                    events.Add(calendarEvent);
                }
                else
                    events[index] = calendarEvent;
            });
            return Task.CompletedTask;
        }

        /// <summary>False when the calendar holds no such event.</summary>
        public Task<bool> DeleteEventAsync(Calendar calendar, CalendarEvent calendarEvent)
        {
            var removed = false;
            Change(store => removed = EventsOf(store, calendar).RemoveAll(e => e.ExternalID == calendarEvent.ExternalID) > 0);
            return Task.FromResult(removed);
        }

        static List<CalendarEvent> EventsOf(Store store, Calendar calendar) =>
            calendar?.ExternalID != null && store.Events.TryGetValue(calendar.ExternalID, out var events)
                ? events
                : throw new ArgumentException("No such calendar: " + calendar?.Name, nameof(calendar));

        static string FilePath => Storage.PathOf("calendars.json");

        static Store Load()
        {
            lock (gate)
                return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) : new Store();
        }

        static void Change(Action<Store> change)
        {
            lock (gate)
            {
                var store = Load();
                change(store);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(store, Formatting.Indented));
            }
        }
    }
}

namespace Plugin.Calendars.Abstractions
{
    /// <summary>
    /// Only Alert exists in this stub, while the plugin's reminder method enum also offers Default,
    /// Email and Sms.
    /// </summary>
    public enum CalendarReminderMethod { Alert }

    /// <summary>
    /// This stub keeps only the ID and name, while the plugin's calendar also carries its color,
    /// account name and flags for whether it and its events can be edited.
    /// </summary>
    public class Calendar
    {
        public string ExternalID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// The plugin's event also has Location and AllDay, which this stub leaves out, so they are
    /// never stored in the calendars file.
    /// </summary>
    public class CalendarEvent
    {
        public string ExternalID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public IList<CalendarEventReminder> Reminders { get; set; }
    }

    public class CalendarEventReminder
    {
        public CalendarReminderMethod Method { get; set; }
        public TimeSpan TimeBefore { get; set; }
    }
}
