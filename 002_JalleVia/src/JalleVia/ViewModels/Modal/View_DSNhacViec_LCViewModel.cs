/*
 * Lists the user's reminders for the next two months from a device calendar whose name is built
 * from the current user ID, and lets the user mark one done, delete it, edit it or add a new one.
 * The list reloads on each navigation to the page and after each removal. Mark done and delete
 * both remove the event through the app's recurring-event service; edit and add open the reminder
 * modal, edit passing the event with an "Edit" flag. IsBusy guards every command against repeated
 * taps.
 */
using JalleVia.ViewModels.MenuLeft;
using Newtonsoft.Json;
using NugetNavigation;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using Realms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Modal
{
    public class View_DSNhacViec_LCViewModel : ViewModelBase
    {
        #region Khai báo biến
        /// <summary>
        /// The calendar matched by the last load; null when no calendar has the expected name.
        /// </summary>
        Calendar checkca;
        public List<CalendarEvent> DSNhacViec_Local
        {
            get => _dsNhacViec_Local;
            set
            {
                SetProperty(ref _dsNhacViec_Local, value);
            }
        }
        #endregion
        public View_DSNhacViec_LCViewModel(INavigationService navigationService)
              : base(navigationService)
        {

        }
        /// <summary>
        /// Reloads on every navigation. GetDsNhacViecLocal is async void and not awaited, so the
        /// base call runs before the list is filled.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            GetDsNhacViecLocal();
            return base.OnNavigationAsync(parameters, navigationType);
        }
        private List<CalendarEvent> _dsNhacViec_Local = new List<CalendarEvent>();
        #region Command
        public Command HoanTatCommand
        {
            // Differs from DeleteNVCommand only in the prompt text; confirming either one deletes
            // the event and reloads the list.
            get => new Command<CalendarEvent>(async (obj) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                var check = await Application.Current.MainPage.DisplayAlert("Thông báo", "Xác nhận hoàn tất, hủy thông báo của nhắc việc này", "Đồng ý", "Không");
                if (check == true && check != null)
                {
                    await App._dependency.RecurringEvents()?.DeleteEvent(obj);
                    GetDsNhacViecLocal();
                }
                IsBusy = false;
            });
        }
        public Command DeleteNVCommand
        {
            get => new Command<CalendarEvent>(async (obj) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                var check = await Application.Current.MainPage.DisplayAlert("Thông báo", "Bạn có muốn xóa không", "Có", "Không");
                if (check == true && check != null)
                {
                    await App._dependency.RecurringEvents()?.DeleteEvent(obj);
                    GetDsNhacViecLocal();
                }
                IsBusy = false;
            });
        }
        public Command EditNVCommand
        {
            get => new Command<CalendarEvent>(async (obj) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                // "EventObj" carries the event to edit and "EditEvent" set to "Edit" marks edit
                // mode; ThemNhacViecCommand opens the same modal without parameters.
                NavigationParameters navigationParameters = new NavigationParameters();
                navigationParameters.Add("EventObj", obj);
                navigationParameters.Add("EditEvent", "Edit");
                await NavigationService.NavigateToAsync(typeof(Modal_ThemNhacViecViewModel), navigationParameters);
                IsBusy = false;
            });
        }
        public Command ThemNhacViecCommand
        {
            get => new Command(async () =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                await NavigationService.NavigateToAsync(typeof(Modal_ThemNhacViecViewModel));
                IsBusy = false;
            });
        }
        /// <summary>
        /// Resets the list first, so a missing calendar or a failure leaves it empty. IsHaveData is
        /// held true while loading and then set from the final count.
        /// </summary>
        private async void GetDsNhacViecLocal()
        {
            IsLoadingInit = true;
            IsHaveData = true;
            DSNhacViec_Local = new List<CalendarEvent>();
            try
            {
                var calendars = await CrossCalendars.Current.GetCalendarsAsync();
                // Matches by the exact name, a fixed prefix plus the user ID; if several calendars
                // share that name, the first is used.
                checkca = calendars.Where(ca => ca.Name == "Dashboard_BCNew_" + App._appSetting.UserID.ToString()).FirstOrDefault();
                if (checkca != null)
                {
                    // Covers today at midnight up to the last tick before the same day two months
                    // later, so a load on the 10th of a month runs through the end of the 9th two
                    // months on.
                    var calendarEvents = await CrossCalendars.Current.GetEventsAsync(checkca, DateTime.Now.Date, DateTime.Now.Date.AddMonths(2).AddTicks(-1));
                    // A null result keeps the empty list set above.
                    DSNhacViec_Local = calendarEvents == null ? DSNhacViec_Local : calendarEvents.ToList();
                }
            }
            catch (Exception)
            {
            }
            // Exceptions are swallowed above, so after a failure the count is 0 and the no-data
            // state is shown.
            IsHaveData = DSNhacViec_Local.Count > 0 ? true : false;
            IsLoadingInit = false;
        }
        #endregion
    }
}
