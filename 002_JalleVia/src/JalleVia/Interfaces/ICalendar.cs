/*
 * Recurrence operations on a Plugin.Calendars CalendarEvent: read its recurrence as text, set a
 * recurrence type until an end date, and delete the event.
 */
using Plugin.Calendars.Abstractions;
using System;
using System.Threading.Tasks;

namespace JalleVia.Interfaces
{
    public interface ICalendar
    {
        string GetRecurring(CalendarEvent eventobj);

        Task SetRecurringCalendar(string loai, CalendarEvent eventobj, DateTime enddate);

        Task<bool> DeleteEvent(CalendarEvent eventobj);
    }
}
