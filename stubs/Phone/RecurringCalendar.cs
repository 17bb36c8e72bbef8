// Phone stand-in: the Android head's ICalendar (repeating reminders in the device calendar), as its
// [assembly: Dependency] class would be found. Events are the calendar stand-in's (Plugin.Calendars);
// each event's repeat ("Daily;yyyy-MM-dd", the kind and the last day) is kept in recurrences.json in the
// device folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using JalleVia.Interfaces;
using Newtonsoft.Json;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using Storage = Phone.Device.Storage;

[assembly: Xamarin.Forms.Dependency(typeof(Phone.RecurringCalendar))]

namespace Phone
{
    public sealed class RecurringCalendar : ICalendar
    {
        static string FilePath => Storage.PathOf("recurrences.json");

        static Dictionary<string, string> Load() => File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        static void Save(Dictionary<string, string> recurrences) => File.WriteAllText(FilePath, JsonConvert.SerializeObject(recurrences));

        /// <summary>The event's repeat, or null when it does not repeat.</summary>
        public string GetRecurring(CalendarEvent eventobj) =>
            eventobj?.ExternalID != null && Load().TryGetValue(eventobj.ExternalID, out var rule) ? rule : null;

        public Task SetRecurringCalendar(string loai, CalendarEvent eventobj, DateTime enddate)
        {
            var recurrences = Load();
            recurrences[eventobj.ExternalID] = loai + ";" + enddate.ToString("yyyy-MM-dd");
            Save(recurrences);
            return Task.CompletedTask;
        }

        /// <summary>Removes the event from whichever calendar holds it, with its repeat; false when none does.</summary>
        public async Task<bool> DeleteEvent(CalendarEvent eventobj)
        {
            foreach (var calendar in await CrossCalendars.Current.GetCalendarsAsync())
            {
                if (await CrossCalendars.Current.DeleteEventAsync(calendar, eventobj))
                {
                    var recurrences = Load();
                    if (recurrences.Remove(eventobj.ExternalID)) Save(recurrences);
                    return true;
                }
            }
            return false;
        }
    }
}
