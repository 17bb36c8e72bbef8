/*
 * Backs a modal that adds or edits a reminder stored as an event in the device calendar. The
 * constructor fills the reminder-offset and recurrence picker lists, defaults to today and the
 * current time, and subscribes to two MessagingCenter messages that carry the chosen offset and
 * recurrence value; Destroy drops those subscriptions. OnNavigationAsync, given an "EventObj" with
 * "EditEvent" equal to "Edit", loads that event into the bound properties and switches to update
 * mode. ThemCommand then builds the event from the properties. It then either replaces the loaded
 * event, adds it to a per-user calendar found by name, or creates that calendar first, and applies
 * recurrence through a platform dependency when a value was picked.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using JalleVia.Commons;
using Microsoft.AppCenter.Crashes;
using NugetNavigation;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Modal
{
    public class Modal_ThemNhacViecViewModel : ViewModelBase
    {
        /// <summary>
        /// Mode labels appended to the event name on save; OnNavigationAsync checks a loaded name
        /// for loaiTheoCongViecStr to restore the mode and strips both labels to recover the title.
        /// </summary>
        private const string loaiTheoNgayStr = "(Theo thời gian)";
        public static string loaiTheoCongViecStr = "(Theo công việc)";
        private DateTime _ngayBatDau;
        public DateTime NgayBatDau
        {
            get => _ngayBatDau;
            set => SetProperty(ref _ngayBatDau, value);
        }
        private TimeSpan _gioBatDau;
        public TimeSpan GioBatDau
        {
            get => _gioBatDau;
            set
            {
                SetProperty(ref _gioBatDau, value);
                // Setting the start time always resets the end time to one hour later, so a time
                // set on GioKetThuc must come after GioBatDau. Example: start 09:30 gives end
                // 10:30; the end stays within the day, so start 23:30 gives end 23:59.
                GioKetThuc = value < TimeSpan.FromHours(23) ? value + TimeSpan.FromMinutes(60) : new TimeSpan(23, 59, 0);
            }
        }
        private DateTime _ngayKetThuc;
        public DateTime NgayKetThuc
        {
            get => _ngayKetThuc;
            set
            {
                // In add mode IsEnableHN is true only when the end date is strictly after the
                // start date: start and end both today gives false, end tomorrow gives true. In
                // update mode the flag is left as OnNavigationAsync set it.
                SetProperty(ref _ngayKetThuc, value);
                if (!_isUpdate)
                    IsEnableHN = _ngayKetThuc > NgayBatDau;
            }
        }
        private TimeSpan _gioKetThuc;
        public TimeSpan GioKetThuc
        {
            get => _gioKetThuc;
            set => SetProperty(ref _gioKetThuc, value);
        }
        private bool _isEnableHN;
        public bool IsEnableHN
        {
            get => _isEnableHN;
            set => SetProperty(ref _isEnableHN, value);
        }
        private bool _isCheckTheoNgay;
        public bool isCheckTheoNgay
        {
            get => _isCheckTheoNgay;
            set => SetProperty(ref _isCheckTheoNgay, value);
        }
        private string _noiDungNV;
        public string NoiDungNV
        {
            get => _noiDungNV;
            set => SetProperty(ref _noiDungNV, value);
        }
        private string _tieuDeNV;
        public string TieuDeNV
        {
            get => _tieuDeNV;
            set => SetProperty(ref _tieuDeNV, value);
        }
        private string _buttomText;
        public string ButtomText
        {
            get => _buttomText;
            set => SetProperty(ref _buttomText, value);
        }
        private ObservableCollection<PikerRecurring> _sourceRecurring;
        public ObservableCollection<PikerRecurring> SourceRecurring
        {
            get => _sourceRecurring;
            set => SetProperty(ref _sourceRecurring, value);
        }
        private PikerRecurring _itemRecurring;
        public PikerRecurring ItemRecurring
        {
            get => _itemRecurring;
            set => SetProperty(ref _itemRecurring, value);
        }
        private ObservableCollection<PikerReminder> _sourcePiker;
        public ObservableCollection<PikerReminder> SourcePiker
        {
            get => _sourcePiker;
            set => SetProperty(ref _sourcePiker, value);
        }
        private PikerReminder _itemPiker;
        public PikerReminder ItemPiker
        {
            get => _itemPiker;
            set => SetProperty(ref _itemPiker, value);
        }
        /// <summary>
        /// Holds only a name, set in ThemCommand to find or create the per-user calendar.
        /// </summary>
        private Calendar _calendar;
        /// <summary>
        /// A fresh event in add mode; OnNavigationAsync replaces it with the passed-in event in
        /// edit mode, so ThemCommand updates that one.
        /// </summary>
        private CalendarEvent _event;
        /// <summary>
        /// The single reminder attached to the event on save; its offset comes from
        /// ThoiGianThongBao.
        /// </summary>
        private CalendarEventReminder _reminders;
        private TimeSpan _thoigianthongbao;
        /// <summary>
        /// Set only by OnNavigationAsync in edit mode; picks the delete-and-re-add branch in
        /// ThemCommand and stops NgayKetThuc from recomputing IsEnableHN.
        /// </summary>
        private bool _isUpdate;
        /// <summary>
        /// Recurrence value from the "Recurring" message; while null or empty, no recurrence is
        /// applied on save.
        /// </summary>
        private string _loailaplai;

        public TimeSpan ThoiGianThongBao
        {
            get => _thoigianthongbao;
            set => SetProperty(ref _thoigianthongbao, value);
        }
        /// <summary>
        /// Label last passed to ClickLoaiLichCommand, appended to the event name; if no mode was
        /// chosen it is null and concatenates as an empty string.
        /// </summary>
        private string _loaiLich { get; set; }
        private bool _isngayKetThuc;

        public bool isNgayKetThuc
        {
            get => _isngayKetThuc;
            set => SetProperty(ref _isngayKetThuc, value);
        }

        /// <summary>
        /// Each read of this property builds a new Command, so IsBusy is the only guard against
        /// re-entry. Contains is true when the argument is a substring of the work-mode label, so
        /// the full label picks work mode: end date 365 days from today, end-date input hidden. Any
        /// other label picks time mode: end date tomorrow, input shown. Setting NgayKetThuc here
        /// also recomputes IsEnableHN in add mode.
        /// </summary>
        public Command ClickLoaiLichCommand => new Command<string>(((value) =>
        {
            if (IsBusy)
                return;

            IsBusy = true;
            _loaiLich = value;

            if (loaiTheoCongViecStr.Contains(value))
            {
                NgayKetThuc = DateTime.Now.Date.AddDays(365);
                isNgayKetThuc = false;
                isCheckTheoNgay = false;
            }
            else
            {
                isCheckTheoNgay = true;
                NgayKetThuc = DateTime.Now.Date.AddDays(1);
                isNgayKetThuc = true;
            }
            IsBusy = false;
        }));

        public Command ThemCommand => new Command((async () =>
        {
            if (IsBusy)
                return;

            IsBusy = true;
            ICommon _common = new Common();
            try
            {
                // Both properties hold values taken from .Date, so this compares days only; a
                // same-day end hour earlier than the start hour passes this check.
                if (NgayKetThuc < NgayBatDau)
                {
                    await Application.Current.MainPage.DisplayAlert("", "Ngày/giờ kết thúc không được nhỏ hơn ngày/giờ bắt đầu", "Đóng");
                    IsBusy = false;
                    return;
                }
                _common.ShowLoading("Đang tải dữ liệu");
                // Date plus time of day: start date D with GioBatDau 09:30 gives D at 09:30.
                _event.Start = NgayBatDau + GioBatDau;
                // On iOS the end reuses the start date with the end time, keeping the event within
                // one day; other platforms use NgayKetThuc.
                if (Device.RuntimePlatform == Device.iOS)
                    _event.End = NgayBatDau + GioKetThuc;
                else
                    _event.End = NgayKetThuc + GioKetThuc;
                _event.Description = NoiDungNV;
                // TimeSpan defaults to zero, so the alert fires at the start time unless a
                // "ThoiGianThongBao" message or an edit load set an offset.
                _reminders.TimeBefore = ThoiGianThongBao;
                _reminders.Method = CalendarReminderMethod.Alert;
                // Fixed prefix plus the user ID gives one calendar per user, found below by exact
                // name.
                _calendar.Name = "Dashboard_BCNew_" + App._appSetting.UserID;

                // The loading overlay is already shown, so it is hidden before the alert; IsBusy
                // is reset after the branches.
                if (string.IsNullOrEmpty(TieuDeNV))
                {
                    _common.HideLoading();
                    _common.Alert("Thông báo", "Chưa nhập tiêu đề nhắc việc", "đóng");
                }
                else
                {
                    // The mode suffix goes on the event's name only, so the bound title stays as
                    // typed and an attempt that fails adds nothing to the next one.
                    _event.Name = TieuDeNV + " " + _loaiLich;
                    var allCalendars = await CrossCalendars.Current.GetCalendarsAsync();
                    // Exact name match; if several calendars share the name, the first is used.
                    var checkca = allCalendars.Where(ca => ca.Name == _calendar.Name).FirstOrDefault();

                   
                    // Swaps the first reminder for the new one, so the loaded event must carry at
                    // least one reminder. The old event is deleted through the dependency and
                    // re-added only when that delete reports success; otherwise the modal stays
                    // open with a retry alert.
                    if (_isUpdate)
                    {
                        _event.Reminders.Remove(_event.Reminders[0]);
                        _event.Reminders.Add(_reminders);
                        var m = await App._dependency.RecurringEvents()?.DeleteEvent(_event);
                        // Blocks the calling thread for 1500 ms before the delete result is used.
                        System.Threading.Thread.Sleep(1500);
                        if (m)
                        {
                            await CrossCalendars.Current.AddOrUpdateEventAsync(checkca, _event);
                            // Recurrence is set after the event is saved, with the picked value
                            // and the end date; _loailaplai is not filled from the loaded event,
                            // only from the "Recurring" message.
                            if (!string.IsNullOrEmpty(_loailaplai))
                            {
                                await App._dependency.RecurringEvents()?.SetRecurringCalendar(_loailaplai, _event, NgayKetThuc);
                            }
                            _common.HideLoading();
                            await NavigationService.NavigateBackAsync();
                        }
                        else
                        {
                            _common.HideLoading();
                            _common.Alert("Thông Báo", "Vui lòng thử lại", "Đóng");
                        }

                    }
                    else if (checkca != null)
                    {
                        _event.Reminders.Add(_reminders);
                        await CrossCalendars.Current.AddOrUpdateEventAsync(checkca, _event);
                        if (!string.IsNullOrEmpty(_loailaplai))
                        {
                            await App._dependency.RecurringEvents()?.SetRecurringCalendar(_loailaplai, _event, NgayKetThuc);
                        }
                        _common.HideLoading();                   
                        await NavigationService.NavigateBackAsync();
                        MessagingCenter.Send<string>("true", "ReloadNV");
                    }
                    else
                    {
                        _event.Reminders.Add(_reminders);
                        // Creates the per-user calendar, then re-reads the calendar list by name;
                        // the event is saved against that lookup result, not against _calendar,
                        // and a failed lookup ends in a retry alert.
                        await CrossCalendars.Current.AddOrUpdateCalendarAsync(_calendar);
                        var IsValid = (await CrossCalendars.Current.GetCalendarsAsync()).Where(ca => ca.Name == _calendar.Name).FirstOrDefault();
                        if (IsValid != null)
                        {
                            await CrossCalendars.Current.AddOrUpdateEventAsync(IsValid, _event);
                            if (!string.IsNullOrEmpty(_loailaplai))
                            {
                                await App._dependency.RecurringEvents()?.SetRecurringCalendar(_loailaplai, _event, NgayKetThuc);
                            }
                            _common.HideLoading();
                            await NavigationService.NavigateBackAsync();
                            
                            MessagingCenter.Send<string>("true", "ReloadNV");
                        }
                        else
                        {
                            _common.HideLoading();
                            _common.Alert("Thông báo", "Vui lòng thử lại sau", "Đóng");
                        }
                    }
                    
                }
                // Reached after every path that does not throw, including the missing-title alert.
                IsBusy = false;
            }
            catch (Exception)
            {
                _common.HideLoading();
                _common.Alert("Thông báo", "Vui lòng thử lại sau", "Đóng");
                IsBusy = false;
            }
        }));

        public Command ClosePage => new Command((async () =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await NavigationService.NavigateBackAsync();
            IsBusy = false;
        }));

        /// <summary>
        /// Exceptions are swallowed by the empty catch and the base call still runs, so a failed
        /// edit load leaves the form with whatever values were set before the failure.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                if (parameters.ContainsKey("EventObj"))
                {
                    if (parameters["EditEvent"].ToString() == "Edit")
                    {
                        var item = (CalendarEvent)parameters["EventObj"];
                       
                        // Runs the work-mode switch first so its default end date is then
                        // overwritten by the item's own dates below.
                        if (item.Name.Contains(loaiTheoCongViecStr))
                        {
                            ClickLoaiLichCommand.Execute(loaiTheoCongViecStr);
                        }
                        NgayBatDau = item.Start.Date;
                        GioBatDau = item.Start.TimeOfDay;
                        NgayKetThuc = item.End.Date;
                        GioKetThuc = item.End.TimeOfDay;
                        NoiDungNV = item.Description;
                        // Removes both mode labels so the title field shows the name as typed;
                        // ThemCommand appends the current label again on save.
                        TieuDeNV = item.Name?.Replace(loaiTheoNgayStr, "")?.Replace(loaiTheoCongViecStr, "");
                        Title = "Sửa nhắc việc";
                        ButtomText = "Đồng ý";
                        ThoiGianThongBao = item.Reminders[0].TimeBefore;
                       
                        // Matches the stored offset to a picker entry by equal TimeSpan; if none
                        // matches, ItemPiker keeps its previous value.
                        foreach (var x in SourcePiker)
                        {
                            if (x.Time == item.Reminders[0].TimeBefore)
                            {
                                ItemPiker = x;
                            }
                        }
                        // GetRecurring's string is split on ';' and its first segment compared
                        // case-insensitively with the picker values, so "DAILY" selects the Daily
                        // entry.
                        var RecurringStr = App._dependency.RecurringEvents()?.GetRecurring(item)?.Split(new string[] { ";" }, StringSplitOptions.None);
                        if (RecurringStr != null)
                        {
                            foreach (var x in SourceRecurring)
                            {
                                if (RecurringStr[0].ToLower() == x.Value.ToLower())
                                {
                                    ItemRecurring = x;
                                }
                            }
                        }
                        _event = item;
                        // Set after the date properties, so while they were loaded the NgayKetThuc
                        // setter still recomputed IsEnableHN before it is forced true here.
                        _isUpdate = true;
                        IsEnableHN = true;
                    }
                    // Any navigation carrying "EventObj" enables this flag, whether or not it is
                    // an edit.
                    IsEnableHN = true;
                }
                else
                {
                    // A new reminder ends on its start date (today), so the NgayKetThuc setter
                    // makes IsEnableHN false.
                    NgayKetThuc = NgayBatDau;
                }
            }
            catch (Exception)
            {

            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Order matters: the reminder collection must exist before ThemCommand adds to it, the
        /// GioBatDau setter also fills GioKetThuc, and the picker lists must be filled before an
        /// edit load searches them.
        /// </summary>
        public Modal_ThemNhacViecViewModel(INavigationService navigationServices) : base(navigationServices)
        {
            _calendar = new Calendar();
            _event = new CalendarEvent();
            _reminders = new CalendarEventReminder();
            _event.Reminders = new ObservableCollection<CalendarEventReminder>();
            Title = "Thêm mới nhắc việc";
            ButtomText = "Thêm";
            NgayBatDau = DateTime.Now.Date;
            GioBatDau = DateTime.Now.TimeOfDay;
            ThemPikerItem();
            ThemRecurringItem();
            GetLoaiThongBao();
        }

        /// <summary>
        /// Seven offsets; their Time values are what the "ThoiGianThongBao" message carries into
        /// ThoiGianThongBao and what an edit load matches against.
        /// </summary>
        private void ThemPikerItem()
        {
            SourcePiker = new ObservableCollection<PikerReminder>();
            SourcePiker.Add(new PikerReminder { ID = 1, DisplayName = "Đúng giờ", Time = TimeSpan.FromMinutes(0),Loai = "phút" });
            SourcePiker.Add(new PikerReminder { ID = 2, DisplayName = "Trước 5 phút", Time = TimeSpan.FromMinutes(5), Loai = "phút" });
            SourcePiker.Add(new PikerReminder { ID = 3, DisplayName = "Trước 10 phút", Time = TimeSpan.FromMinutes(10), Loai = "phút" });
            SourcePiker.Add(new PikerReminder { ID = 4, DisplayName = "Trước 15 phút", Time = TimeSpan.FromMinutes(15), Loai = "phút" });
            SourcePiker.Add(new PikerReminder { ID = 5, DisplayName = "Trước 30 phút", Time = TimeSpan.FromMinutes(30), Loai = "phút" });
            SourcePiker.Add(new PikerReminder { ID = 6, DisplayName = "Trước 1 giờ", Time = TimeSpan.FromHours(1), Loai = "giờ" });
            SourcePiker.Add(new PikerReminder { ID = 7, DisplayName = "Trước 1 ngày", Time = TimeSpan.FromDays(1), Loai = "ngày" });
        }

        /// <summary>
        /// Each Value is the string passed to SetRecurringCalendar through _loailaplai and compared
        /// with GetRecurring's first segment.
        /// </summary>
        private void ThemRecurringItem()
        {
            SourceRecurring = new ObservableCollection<PikerRecurring>();
            SourceRecurring.Add(new PikerRecurring { ID = 1,DisplayName = "Hàng ngày", Value = "Daily"  });
            SourceRecurring.Add(new PikerRecurring { ID = 2,DisplayName = "Hàng tháng", Value = "Monthly" });
            SourceRecurring.Add(new PikerRecurring { ID = 3,DisplayName = "Hàng năm", Value = "Yearly" });
        }

        /// <summary>
        /// A payload of the wrong type casts to null, the property access throws, and the inner
        /// catch leaves the stored value unchanged.
        /// </summary>
        private void GetLoaiThongBao()
        {
            try
            {
                MessagingCenter.Subscribe<object>(this, "ThoiGianNhacNho", loai =>
                {
                    try
                    {
                        PikerReminder item = loai as PikerReminder;
                        ThoiGianThongBao = item.Time;
                    }
                    catch (Exception)
                    {
                    }
                });
                MessagingCenter.Subscribe<object>(this, "Recurring", loai =>
                {
                    try
                    {
                        PikerRecurring item = loai as PikerRecurring;
                        _loailaplai = item.Value;
                    }
                    catch (Exception)
                    {
                    }
                });

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Removes both subscriptions made with this instance as subscriber in GetLoaiThongBao.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<object>(this, "Recurring");
            MessagingCenter.Unsubscribe<object>(this, "ThoiGianNhacNho");
        }
    }
    /// <summary>
    /// One reminder-offset choice; Time is the offset before the start, Loai the unit label shown
    /// with it.
    /// </summary>
    public class PikerReminder
    {
        public int ID { get; set; }
        public string DisplayName { get; set; }
        public TimeSpan Time { get; set; }
        public string Loai { get; set; }
    }
    /// <summary>
    /// One recurrence choice; Value is the text stored in _loailaplai.
    /// </summary>
    public class PikerRecurring
    {
        public int ID { get; set; }
        public string DisplayName { get; set; }
        public string Value { get; set; }
    }
    public class ArrayImage
    {
        public int ID { get; set; }
        public string ImageURL { get; set; }
        public ImageSource VideoThumb { get; set; }
        public string LoaiFile { get; set; }
        public Command XemFile { get; set; }
    }
}
