/*
 * Lists the user's reminders, read as device calendar events over the next 60 days, and sends the
 * user on to view, add, edit or delete them. The constructor subscribes to the "ReloadNV" message
 * and then loads once. GetDsNhacViecLocal is the single loader: it runs again after a delete, or
 * when another page sends "true" on that message. Events come only from the calendar whose name is
 * _connectAPI.SQLName followed by _appSetting.UserID. Destroy removes the subscription so a
 * disposed page model no longer reloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Dependencys;
using FFImageLoading.Transformations;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using Plugin.Permissions.Abstractions;
using Prism.Navigation;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Main.NhacViec
{
    public class DSNhacViec_LCViewModel : ViewModelBase
    {

        public DSNhacViec_LCViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings)
         : base(navigationService, common, appSettings)
        {
            MessagingCenter.Subscribe<string>(this, "ReloadNV", (success) =>
            {
                try
                {
                    // Only the payload "true" triggers a reload; any other string is ignored.
                    if (success == "true")
                    {
                        GetDsNhacViecLocal();
                    }
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                    System.Diagnostics.Debugger.Break();
                }
            });

            GetDsNhacViecLocal();
        }

        private List<CalendarEvent> _dsNhacViec_Local;
        public List<CalendarEvent> DSNhacViec_Local
        {
            get => _dsNhacViec_Local;
            set
            {
                SetProperty(ref _dsNhacViec_Local, value);
            }
        }
        public Command XemThemCommand_Local
        {
            get
            {
                // Opens the detail page with the tapped event under "ItemNV", the key
                // ChiTietNhacViec_LCViewModel reads. In Prism the leading slash makes this an
                // absolute navigation that replaces the page stack.
                return new Command<CalendarEvent>(async (itemWork) =>
                {
                    var nav = new NavigationParameters();
                    nav.Add("ItemNV", itemWork);

                    await NavigationService.NavigateAsync(new Uri("/ChiTietNhacViec_LC", UriKind.Relative), nav);

                });
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
        }
        public Command DeleteNVCommand
        {
            get
            {
                return new Command<CalendarEvent>(async (objEvent) =>
                {
                    // IsBusy blocks a second tap while the confirmation dialog or the delete is
                    // pending. The list is rebuilt from the calendar only when the user confirms.
                    if (IsBusy) return;
                    IsBusy = true;

                    var check = await Application.Current.MainPage.DisplayAlert("Thông báo", "Bạn có muốn xóa không", "Có", "Không");
                    if (check)
                    {
                        await DependencyService.Get<ICalendar>()?.DeleteEvent(objEvent);
                        GetDsNhacViecLocal();
                    }
                    IsBusy = false;
                });
            }
        }

        public Command EditNVCommand
        {
            get
            {
                return new Command<CalendarEvent>(async (objEvent) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    var nav = new NavigationParameters();
                    // The event and the "EditEvent" marker go to the same modal that
                    // ThemNhacViecCommand opens with no parameters. The third argument asks for
                    // modal navigation.
                    nav.Add("EventObj", objEvent);
                    nav.Add("EditEvent", "Edit");
                    await NavigationService.NavigateAsync(new Uri("NavigationPage/Modal_ThemNhacViec", UriKind.Relative), nav, true);
                    IsBusy = false;
                });
            }
        }
        public Command ThemNhacViecCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) return;
                    IsBusy = true;

                    await NavigationService.NavigateAsync(new Uri("NavigationPage/Modal_ThemNhacViec", UriKind.Relative), null, true);
                    IsBusy = false;



                });
            }
        }

        private async void GetDsNhacViecLocal()
        {
            IsLoadingInit = true;
            IsHaveData = true;
            // Without calendar permission the method returns before it touches DSNhacViec_Local.
            var check = await _common.CheckPermissions(Permission.Calendar, "Lịch");
            if (!check)
            {
                return;
            }

            DSNhacViec_Local = new List<CalendarEvent>();
            try
            {
                var checkCalendar = await CrossCalendars.Current.GetCalendarsAsync();
                checkca = checkCalendar.Where(ca => ca.Name == _connectAPI.SQLName + _appSetting.UserID).FirstOrDefault();

                if (checkca != null)
                {
                    // The range runs from today's midnight to one tick before midnight 60 days
                    // later, which covers today plus the next 59 days in full.
                    var item = await CrossCalendars.Current.GetEventsAsync(checkca, DateTime.Now.Date, DateTime.Now.Date.AddDays(60).AddTicks(-1));
                    // An exception or a missing calendar leaves the fresh empty list in place, so
                    // IsHaveData below becomes false.
                    DSNhacViec_Local = item != null ? item.ToList() : DSNhacViec_Local;
                }
            }
            catch (Exception)
            {
            }

            IsHaveData = DSNhacViec_Local.Count > 0 ? true : false;
            IsLoadingInit = false;
        }


        /// <summary>
        /// Calendar matched by the last load; null when no calendar had the expected name.
        /// </summary>
        private Calendar checkca;
        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<string>(this, "ReloadNV");
        }
    }
}
