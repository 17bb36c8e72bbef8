/*
 * Popup view model that takes a date, a time and some text and sends them as an appointment for
 * the record passed in. The constructor stores the services, that record and a callback command,
 * and it presets the pickers to today and the current time of day. GuiCommand joins the date and
 * the time, rejects a past moment or empty text with a warning toast, and then calls
 * HenLichXacMinhCongTrinh with the record's ID and the user's full name. A positive result runs
 * the callback and then closes the popup; any other result shows a failure toast and closes it.
 * IsBusy keeps a second tap from starting another request.
 */
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using QLXayDungModule;
using QLXayDungModule.ConfigSettings;
using Rg.Plugins.Popup.Services;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using NugetNavigation;

using Acr.UserDialogs;

namespace JalleVia.Modules.QLXayDung.ContentPages.PopupPages
{
    class PopupHenKiemTraViewModel : MainViewModelBase
    {
        private readonly IXacNhanCongTrinhServiceAPI confirmServiceAPI;
        private IConfigUserDialog configUserDialog;
        private IConfigData configData;
        /// <summary>
        /// Callback from the opener. It runs only after a successful send, and it gets an empty
        /// NavigationParameters.
        /// </summary>
        private ICommand command;

        /// <summary>
        /// Holds the date part only. The constructor sets it to today at midnight, and GuiCommand
        /// adds Time to it.
        /// </summary>
        public DateTime? dateTime
        {
            get
            {
                return _dateTime;
            }
            set
            {
                SetProperty(ref _dateTime, value);
            }
        }
        /// <summary>
        /// Time of day that is added to dateTime. Both must hold values when GuiCommand runs,
        /// because .Value is read on each of them.
        /// </summary>
        public TimeSpan? Time
        {
            get { return _time; }
            set { SetProperty(ref _time, value); }
        }
        public string noiDung
        {
            get { return _noiDung; }
            set { SetProperty(ref _noiDung, value); }
        }
        /// <summary>
        /// Closes the top popup without sending and without running the callback. A new Command is
        /// built on every get.
        /// </summary>
        public Command ClosePopupUnAcceptCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await PopupNavigation.Instance.PopAsync();
                });
            }
        }
        public Command GuiCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // Ignores taps while a send is in flight. The finally block clears the flag
                    // again.
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    configUserDialog.ShowLoading();

                    try
                    {
                        // Example: today at midnight plus a TimeSpan of 14:30 gives today at
                        // 14:30. Unedited pickers give the moment the constructor ran, which is
                        // already past by the time of the send, so that value is rejected.
                        DateTime dateTimeTemp = dateTime.Value.Add(Time.Value);
                        // Compared against local time. The constructor fills the pickers with
                        // today's date and the current time of day.
                        if(dateTimeTemp < DateTime.Now)
                        {
                            configUserDialog.Toast("Vui lòng nhập thời gian sau thời điểm hiện tại.", 3000, 1, StyleMessageToast.WARNING);
                            // An early return still runs the finally block, so this reset repeats
                            // what finally does.
                            configUserDialog.HideLoading();
                            IsBusy = false;
                            return;
                        }

                        // Only null or empty text is rejected. Text made only of whitespace
                        // passes.
                        if(string.IsNullOrEmpty(noiDung))
                        {
                            configUserDialog.Toast("Vui lòng nhập nội dung.", 3000, 1, StyleMessageToast.WARNING);
                            configUserDialog.HideLoading();
                            IsBusy = false;
                            return;
                        }    

                        // The ID goes through ToString and int.Parse, so it must print as a whole
                        // number within int range, or the parse throws.
                        int result = await confirmServiceAPI.HenLichXacMinhCongTrinh(new ShareXayDung.Models.XacNhanParam()
                        {
                            ID = int.Parse(suaChuaResult.ID.ToString()),
                            NguoiHenKiemTra = configData.GetFullName(),
                            NoiDungHenKiemTra = noiDung,
                            NgayHenKiemTra = dateTimeTemp
                        });

                        // Any positive count counts as success, while zero or a negative value
                        // goes to the failure branch.
                        if (result > 0)
                        {
                            configUserDialog.Toast("Gửi lịch hẹn thành công", 3000, 1, StyleMessageToast.SUCCESS);
                            configUserDialog.HideLoading();
                            // The callback runs before the popup closes.
                            command.Execute(new NavigationParameters());
                            await PopupNavigation.Instance.PopAsync();
                        }
                        else
                        {
                            configUserDialog.HideLoading();
                            configUserDialog.Toast("Gửi lịch hẹn không thành công", 3000, 1, StyleMessageToast.FAIL);
                            // The popup also closes on failure, so a retry means opening it again.
                            await PopupNavigation.Instance.PopAsync();
                        }
                    }
                    catch (Exception er)
                    {
                        // Pauses in an attached debugger. The exception is not shown to the user.
                        System.Diagnostics.Debugger.Break();
                    }
                    finally
                    {
                        IsBusy = false;
                        configUserDialog.HideLoading();
                    }
                });
            }
        }

        public PopupHenKiemTraViewModel(NugetNavigation.INavigationService NavigationService,
            IConfigUserDialog configUserDialog,
            IXacNhanCongTrinhServiceAPI confirmServiceAPI,
            IConfigData configData,
            SuaChuaResult suaChuaResult,
            ICommand command) : base(NavigationService)
        {
            this.configUserDialog = configUserDialog;
            this.configData = configData;
            this.confirmServiceAPI = confirmServiceAPI;
            this.suaChuaResult = suaChuaResult;
            this.command = command;
            dateTime = DateTime.Today;
            Time = DateTime.Now.TimeOfDay;
        }

        private DateTime? _dateTime;
        private TimeSpan? _time;
        private string _noiDung;
        /// <summary>
        /// The record whose ID is sent. It is assigned only in the constructor.
        /// </summary>
        private SuaChuaResult suaChuaResult;
    }
}
