/*
 * Page where the user picks email or username mode by tapping one of two flex areas. The tapped
 * area turns orange with white text, the other goes white with black text, and entry_sms gets a
 * placeholder to match. Each choice is sent through MessagingCenter with the message name
 * "IsEmail" and the parameter string as sender. The update button only plays a press animation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Member
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuenMatKhau : ContentPage
    {
        public QuenMatKhau()
        {
            InitializeComponent();
            // Starts with email highlighted, the same look the email branch of Flex_Tapped sets.
            flex_email.BackgroundColor = Color.Orange;
            txt_email.TextColor = Color.White;
        }
        private async void btnCapNhat_Clicked(object sender, EventArgs e)
        {
            // Shrinks to 95% over 50 ms and then returns to full size, which gives a press effect.
            await btnCapNhat.ScaleTo(0.95, 50, Easing.CubicOut);
            await btnCapNhat.ScaleTo(1, 50, Easing.CubicIn);

        }

        private void Flex_Tapped(object sender, EventArgs e)
        {
            try
            {
                TappedEventArgs item = (TappedEventArgs)e;
                string parameter = (string)item.Parameter;
                // Any parameter other than "email", including null, selects username mode.
                if (parameter == "email")
                {
                    flex_email.BackgroundColor = Color.Orange;
                    flex_username.BackgroundColor = Color.White;
                    entry_sms.Placeholder = "Vui lòng điền địa chỉ Email";
                    txt_email.TextColor = Color.White;
                    txt_uname.TextColor = Color.Black;
                }
                else
                {
                    flex_email.BackgroundColor = Color.White;
                    flex_username.BackgroundColor = Color.Orange;
                    entry_sms.Placeholder = "Vui lòng điền tên đăng nhập";
                    txt_email.TextColor = Color.Black;
                    txt_uname.TextColor = Color.White;

                }
                MessagingCenter.Send(parameter, "IsEmail");
            }
            catch (Exception ex)
            {
                // A failed cast of e or of its Parameter lands here. The error is reported with
                // the handler name, and execution then stops at a debugger break.
                var properties = new Dictionary<string, string>
                            {
                                { "Erro", "Flex_Tapped" }
                            };
                Crashes.TrackError(ex, properties);
                Debugger.Break();
            }
        }
    }
}
