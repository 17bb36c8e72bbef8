/*
 * Backs a modal page that creates a calendar event, or edits one passed in through navigation,
 * using Plugin.Calendars plus an ICalendar dependency service for deleting events and for
 * recurrence. The constructor fills the reminder and recurrence picker lists and subscribes to two
 * MessagingCenter messages that set the reminder offset and the recurrence key. OnNavigatedTo
 * switches to update mode when an event is passed, and that mode decides which branch ThemCommand
 * takes. ThemCommand validates the dates, fills the shared _event, finds or creates the app
 * calendar, saves the event, then goes back and broadcasts "ReloadNV"; Destroy removes both
 * subscriptions.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Dependencys;
using JalleVia.Models;
using Microsoft.AppCenter.Crashes;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using Plugin.Permissions.Abstractions;
using Prism.Navigation;
using Xamarin.Forms;
namespace JalleVia.ViewModels.Main.NhacViec
{
    #region // PikerItem class
    /// <summary>
    /// Reminder picker item: Time is the offset before the event start that ends up as the
    /// reminder's TimeBefore; the shown code never reads Loai.
    /// </summary>
    public class PikerReminder
    {
        public int ID { set; get; }
        public string DisplayName { set; get; }
        public TimeSpan Time { set; get; }
        public string Loai { get; set; }
    }
    /// <summary>
    /// Recurrence picker item: Value is the key passed to SetRecurringCalendar and matched
    /// case-insensitively against the first ';' part of GetRecurring's result.
    /// </summary>
    public class PikerRecurring
    {
        public int ID { set; get; }
        public string DisplayName { set; get; }
        public string Value { set; get; }
    }
    #endregion
    public class Modal_ThemNhacViecViewModel : ViewModelBase
    {
        #region // Params
        private bool _isEnableHN;
        private string _noiDungNV;
        private string _tieuDeNV;
        /// <summary>
        /// The start date defaults to today; NgayBatDau is later added to GioBatDau to form the
        /// event start.
        /// </summary>
        private DateTime _ngayBatDau = DateTime.Now.Date;
        private TimeSpan _gioBatDau = DateTime.Now.TimeOfDay;
        private DateTime _ngayKetThuc = DateTime.Now.Date;
        /// <summary>
        /// The end time is one hour after now; a TimeSpan over 24 hours is kept, so 23:30 gives
        /// 24:30, which becomes 00:30 on the next day once it is added to the date.
        /// </summary>
        private TimeSpan _gioKetThuc = DateTime.Now.TimeOfDay.Add(TimeSpan.FromHours(1));
        /// <summary>
        /// Button label: "Thêm" in add mode and "Đồng ý" in edit mode.
        /// </summary>
        private string _buttomText;
        // Nguyên tắc laplai 
        private ObservableCollection<PikerRecurring> _sourceRecurring;
        private PikerRecurring _itemRecurring;
        // Sự kiện nhắc nhở
        private ObservableCollection<PikerReminder> _sourcePiker;
        private PikerReminder _itemPiker;
        /// <summary>
        /// Used only to carry the calendar name, and to create the calendar when no calendar with
        /// that name exists.
        /// </summary>
        private Calendar _calendar;
        /// <summary>
        /// The event being built, or after OnNavigatedTo in edit mode, the event being edited.
        /// </summary>
        private CalendarEvent _event;
        /// <summary>
        /// The single reminder object that is put into _event.Reminders on save.
        /// </summary>
        private CalendarEventReminder _reminders; // thời gian thông báo trong 1 sự kiện của lịch
        private TimeSpan _thoigianthongbao;
        /// <summary>
        /// True after an event is loaded for editing; it selects the delete and re-add branch in
        /// ThemCommand and stops the NgayKetThuc setter from recomputing IsEnableHN.
        /// </summary>
        private bool _isUpdate;
        /// <summary>
        /// Set only by the "Recurring" message; when null or empty, no recurrence is applied on
        /// save.
        /// </summary>
        private string _loailaplai;
        #endregion
            #region Properties
        public DateTime NgayBatDau { set { SetProperty(ref _ngayBatDau, value); } get { return _ngayBatDau; } }
        public TimeSpan GioBatDau { set { SetProperty(ref _gioBatDau, value); } get { return _gioBatDau; } }
        /// <summary>
        /// In add mode, each new end date recomputes IsEnableHN: start on the 1st and end on the
        /// 3rd gives true, and the same day gives false.
        /// </summary>
        public DateTime NgayKetThuc
        {
            set
            {
                SetProperty(ref _ngayKetThuc, value);
                if (!_isUpdate)
                {
                    var nbd = Convert.ToDateTime(NgayBatDau);
                    var nkt = Convert.ToDateTime(_ngayKetThuc);
                    IsEnableHN = nkt > nbd;
                }
            }
            get { return _ngayKetThuc; }
        }
        public TimeSpan GioKetThuc { set { SetProperty(ref _gioKetThuc, value); } get { return _gioKetThuc; } }
        /// <summary>
        /// Set only by the NgayKetThuc setter and by the edit load, which forces it to true after
        /// the dates are copied.
        /// </summary>
        public bool IsEnableHN { set { SetProperty(ref _isEnableHN, value); } get { return _isEnableHN; } }
        public string NoiDungNV { set { SetProperty(ref _noiDungNV, value); } get { return _noiDungNV; } }
        public string TieuDeNV { set { SetProperty(ref _tieuDeNV, value); } get { return _tieuDeNV; } }
        public string ButtomText { get { return _buttomText; } set { SetProperty(ref _buttomText, value); } }
        public ObservableCollection<PikerRecurring> SourceRecurring { set { SetProperty(ref _sourceRecurring, value); } get { return _sourceRecurring; } }
        public PikerRecurring ItemRecurring { set { SetProperty(ref _itemRecurring, value); } get { return _itemRecurring; } }
        public ObservableCollection<PikerReminder> SourcePiker { set { SetProperty(ref _sourcePiker, value); } get { return _sourcePiker; } }
        public PikerReminder ItemPiker { set { SetProperty(ref _itemPiker, value); } get { return _itemPiker; } }
        #endregion
        #region // Contruction
        /// <summary>
        /// Starts in add mode with a new event and an empty reminder list, fills both pickers and
        /// subscribes to messages. Failures are logged to App Center.
        /// </summary>
        public Modal_ThemNhacViecViewModel(INavigationService navigationService,
            ICommon common, IAppSettings appSettings) : base(navigationService, common, appSettings)
        {
            try
            {
                _calendar = new Calendar();
                _event = new CalendarEvent();
                _reminders = new CalendarEventReminder();
                _event.Reminders = new ObservableCollection<CalendarEventReminder>();
                Title = "Thêm mới nhắc việc";
                ButtomText = "Thêm";
                ThemPikerItem();
                ThemRecurringItem();
                GetLoaiThongBao();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Debugger.Break();
            }
        }
        #endregion
        // Thời gian thông báo nhắc việc
        public TimeSpan ThoiGianThongBao { get { return _thoigianthongbao; } set { SetProperty(ref _thoigianthongbao, value); } }
        // Nút thêm nhắc việc
        public Command ThemCommand
        {
            // A new Command is built each time this getter is read; IsBusy keeps a second tap from
            // running while a save is in progress.
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;

                    try
                    {
                        var checkStatus = await _common.CheckPermissions(Permission.Calendar, "Lịch");

                        // When permission is denied, the command ends without a message.
                        if (!checkStatus)
                        {
                            IsBusy = false;
                            return;
                        }
                        // Dates are compared first; equal dates then need a strictly later end
                        // time, so 09:00 to 09:00 on one day is rejected, while an end on a later
                        // date passes whatever the times.
                        if (NgayKetThuc < NgayBatDau)
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Ngày kết thúc không được nhỏ hơn ngày bắt đầu", "Đóng");
                            IsBusy = false;
                            return;
                        }
                        if (NgayKetThuc == NgayBatDau && GioKetThuc <= GioBatDau)
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Giờ kết thúc phải lớn hơn giờ bắt đầu", "Đóng");
                            IsBusy = false;
                            return;
                        }
                        _common.ShowLoading("Đang tải dữ liệu");
                        // Each date's midnight plus its time of day gives the full start and end.
                        _event.Start = NgayBatDau + GioBatDau;
                        _event.End = NgayKetThuc + GioKetThuc;
                        _event.Description = NoiDungNV;
                        _event.Name = TieuDeNV;
                        _reminders.TimeBefore = ThoiGianThongBao;
                        _reminders.Method = CalendarReminderMethod.Alert;
                        // The app calendar is found by this exact name, built from SQLName
                        // followed by the user ID.
                        _calendar.Name = _connectAPI.SQLName + _appSetting.UserID.ToString();

                        // Loading is already showing at this point, so it is hidden before the
                        // missing title alert.
                        if (string.IsNullOrEmpty(_event.Name))
                        {
                            _common.HideLoading();
                            _common.Alert("Thông báo", "Chưa nhập tiêu đề nhắc việc", "đóng");
                            IsBusy = false;
                            return;
                        }
                        var calendars = await CrossCalendars.Current.GetCalendarsAsync();
                        // Takes the first calendar with the app's name, or null when there is
                        // none.
                        var checkca = calendars.Where(ca => ca.Name == _calendar.Name).FirstOrDefault();

                        if (_isUpdate)
                        {
                            // Update path: the event's first reminder is swapped for _reminders,
                            // the event is deleted through ICalendar, the thread running this
                            // lambda waits 1.5 seconds, and then the event is added again.
                            _event.Reminders.Remove(_event.Reminders[0]);
                            _event.Reminders.Add(_reminders);
                            var checkDel = await DependencyService.Get<ICalendar>()?.DeleteEvent(_event);
                            Thread.Sleep(1500);
                            // When the delete reports false, nothing is re-added and the page
                            // stays open with a retry alert.
                            if (checkDel)
                            {
                                await CrossCalendars.Current.AddOrUpdateEventAsync(checkca, _event);
                                if (!string.IsNullOrEmpty(_loailaplai))
                                {
                                    await DependencyService.Get<ICalendar>()?.SetRecurringCalendar(_loailaplai, _event, NgayKetThuc);
                                }
                                _common.HideLoading();
                                await NavigationService.GoBackAsync(null, true, true);
                                // Sent after navigating back, with the payload "true", so that
                                // subscribers to "ReloadNV" can reload their list.
                                MessagingCenter.Send("true", "ReloadNV");
                            }
                            else
                            {
                                _common.HideLoading();
                                _common.Alert("Thông Báo", "Vui lòng thử lại", "Đóng");
                            }
                        }
                        else
                        {
                            // nếu lịch của app đã tồn tại thì thêm sự kiện vào đó
                            if (checkca != null)
                            {
                                // Add path when the app calendar already exists: the event goes
                                // straight into it.
                                _event.Reminders.Add(_reminders);
                                await CrossCalendars.Current.AddOrUpdateEventAsync(checkca, _event);
                                if (!string.IsNullOrEmpty(_loailaplai))
                                {
                                    await DependencyService.Get<ICalendar>()?.SetRecurringCalendar(_loailaplai, _event, NgayKetThuc);
                                }
                                _common.HideLoading();
                                await NavigationService.GoBackAsync(null, true, true);
                                MessagingCenter.Send("true", "ReloadNV");

                            }
                            // Nếu không có thì sẽ thêm lịch mới vào rồi add sự kiện vào lịch vừa tạo
                            else
                            {
                                // No app calendar yet: it is saved first, then the list is fetched
                                // again to get the stored calendar by name before adding the
                                // event.
                                _event.Reminders.Add(_reminders);
                                await CrossCalendars.Current.AddOrUpdateCalendarAsync(_calendar);
                                var calendarsIN = await CrossCalendars.Current.GetCalendarsAsync();
                                var ca = calendarsIN.Where(c => c.Name == _calendar.Name).FirstOrDefault();
                                if (ca != null)
                                {
                                    await CrossCalendars.Current.AddOrUpdateEventAsync(ca, _event);
                                    if (!string.IsNullOrEmpty(_loailaplai))
                                    {
                                        await DependencyService.Get<ICalendar>()?.SetRecurringCalendar(_loailaplai, _event, NgayKetThuc);
                                    }
                                    _common.HideLoading();
                                    await NavigationService.GoBackAsync(null, true, true);
                                    MessagingCenter.Send("true", "ReloadNV");
                                }
                                else
                                {
                                    _common.HideLoading();
                                    _common.Alert("Thông báo", "Vui lòng thử lại sau", "Đóng");
                                }
                            }
                        }
                        // Reached after each branch that finishes without an exception.
                        IsBusy = false;
                    }
                    catch (Exception ex)
                    {
                        // Any exception hides loading, shows a generic retry alert, clears IsBusy
                        // and logs the error.
                        _common.HideLoading();
                        _common.Alert("Thông báo", "Vui lòng thử lại sau", "Đóng");
                        IsBusy = false;
                        Crashes.TrackError(ex);
                        Debugger.Break();
                    }
                });
            }
        }
        /// <summary>
        /// Closes the modal without saving; IsBusy blocks repeat taps during the navigation.
        /// </summary>
        public Command ClosePage
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    await NavigationService.GoBackAsync(null, true, true);
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Edit mode starts only when "EventObj" is present and "EditEvent" is "Edit"; otherwise
        /// the page keeps its add-mode defaults.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                if (parameters.ContainsKey("EventObj"))
                {
                    if (parameters["EditEvent"].ToString() == "Edit")
                    {
                        var myevent = (CalendarEvent)parameters["EventObj"];
                        NgayBatDau = myevent.Start.Date;
                        GioBatDau = myevent.Start.TimeOfDay;
                        NgayKetThuc = myevent.End.Date;
                        GioKetThuc = myevent.End.TimeOfDay;
                        NoiDungNV = myevent.Description;
                        TieuDeNV = myevent.Name;
                        Title = "Sửa nhắc việc";
                        ButtomText = "Đồng ý";
                        // The first reminder's offset is loaded, and the picker item with an equal
                        // Time is selected; if no item matches, ItemPiker stays as it was.
                        ThoiGianThongBao = myevent.Reminders[0].TimeBefore;
                        if (SourcePiker.Count > 0)
                        {
                            foreach (var item in SourcePiker)
                            {
                                if (item.Time == myevent.Reminders[0].TimeBefore)
                                {
                                    ItemPiker = item;
                                }
                            }
                        }

                        // The first ';' part selects the recurrence item, so "daily;x" matches
                        // "Daily"; this sets only ItemRecurring, and _loailaplai still needs a
                        // "Recurring" message.
                        var resultRecurring = DependencyService.Get<ICalendar>()?.GetRecurring(myevent);
                        if (resultRecurring != null)
                        {
                            var split = resultRecurring.Split(new string[] { ";" }, StringSplitOptions.None);
                            foreach (var it in SourceRecurring)
                            {
                                if (split[0].ToLower() == it.Value.ToLower())
                                {
                                    ItemRecurring = it;
                                }
                            }
                        }
                        // The passed event replaces _event, so the update deletes and re-adds that
                        // same object.
                        _event = myevent;
                        _isUpdate = true;
                        IsEnableHN = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Debugger.Break();
            }
        }
        #region Data for Piker
        #region Nhắc nhở
        /// <summary>
        /// Reminder options from 0 minutes to 1 day before the start; their Time values are what
        /// the edit load compares against.
        /// </summary>
        private void ThemPikerItem()
        {
            SourcePiker = new ObservableCollection<PikerReminder>();
            SourcePiker.Add(new PikerReminder { ID = 1, DisplayName = "Đúng giờ", Time = TimeSpan.FromMinutes(0), Loai = "phút" });
            SourcePiker.Add(new PikerReminder { ID = 2, DisplayName = "Trước 5 phút", Time = TimeSpan.FromMinutes(5), Loai = "phút" });
            SourcePiker.Add(new PikerReminder { ID = 3, DisplayName = "Trước 10 phút", Time = TimeSpan.FromMinutes(10), Loai = "phút" });
            SourcePiker.Add(new PikerReminder { ID = 4, DisplayName = "Trước 15 phút", Time = TimeSpan.FromMinutes(15), Loai = "phút" });
            SourcePiker.Add(new PikerReminder { ID = 5, DisplayName = "Trước 30 phút", Time = TimeSpan.FromMinutes(30), Loai = "phút" });
            SourcePiker.Add(new PikerReminder { ID = 6, DisplayName = "Trước 1 giờ", Time = TimeSpan.FromHours(1), Loai = "giờ" });
            SourcePiker.Add(new PikerReminder { ID = 7, DisplayName = "Trước 1 ngày", Time = TimeSpan.FromDays(1), Loai = "ngày" });
        }
        #endregion
        #region Lặp lại
        /// <summary>
        /// Recurrence options; each Value is the key stored in _loailaplai when it arrives through
        /// the "Recurring" message.
        /// </summary>
        private void ThemRecurringItem()
        {
            SourceRecurring = new ObservableCollection<PikerRecurring>();
            SourceRecurring.Add(new PikerRecurring { ID = 1, DisplayName = "Hàng ngày", Value = "Daily" });
            SourceRecurring.Add(new PikerRecurring { ID = 2, DisplayName = "Hàng tháng", Value = "Monthly" });
            SourceRecurring.Add(new PikerRecurring { ID = 3, DisplayName = "Hàng năm", Value = "Yearly" });
        }
        #endregion
        #endregion
        #region // Send Receive Messaging center
        // Nhật thông Báo loại thông báo
        private void GetLoaiThongBao()
        {
            try
            {
                // The payload is cast with "as"; a payload of another type gives null, the
                // resulting exception is swallowed, and ThoiGianThongBao stays unchanged.
                MessagingCenter.Subscribe<object>(this, "ThoiGianNhacNho", (loai) =>
                {
                    try
                    {
                        var result = loai as PikerReminder;
                        ThoiGianThongBao = result.Time;
                    }
                    catch (Exception) { }
                });
                // Same pattern for recurrence: a payload that is not a PikerRecurring leaves
                // _loailaplai unchanged.
                MessagingCenter.Subscribe<object>(this, "Recurring", (loai) =>
                {
                    try
                    {
                        var result = loai as PikerRecurring;
                        _loailaplai = result.Value;
                    }
                    catch (Exception) { }
                });
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Debugger.Break();
            }
        }
        #endregion
        #region // Override method
        /// <summary>
        /// Removes both subscriptions, so that messages sent after teardown no longer change this
        /// instance.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<object>(this, "Recurring");
            MessagingCenter.Unsubscribe<object>(this, "ThoiGianNhacNho");
        }
        #endregion
    }
}
