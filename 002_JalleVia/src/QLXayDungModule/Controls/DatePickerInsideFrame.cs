using System;
using Xamarin.Forms;

namespace QLXayDungModule.Controls
{
    /// <summary>
    /// A DatePicker inside a thin rounded frame, bound to a date that may be empty: Date (two-way)
    /// takes the day the user picks. With IsDateNull true an empty Date shows a blank picker rather
    /// than today's date. IsEnabled false keeps the date as it is.
    /// </summary>
    public class DatePickerInsideFrame : ContentView
    {
        public static readonly BindableProperty DateProperty =
            BindableProperty.Create(nameof(Date), typeof(DateTime?), typeof(DatePickerInsideFrame), null, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((DatePickerInsideFrame)bindable).ShowDate());

        public static readonly BindableProperty IsDateNullProperty =
            BindableProperty.Create(nameof(IsDateNull), typeof(bool), typeof(DatePickerInsideFrame), false,
                propertyChanged: (bindable, oldValue, newValue) => ((DatePickerInsideFrame)bindable).ShowDate());

        private readonly DatePicker picker;

        public DatePickerInsideFrame()
        {
            picker = new DatePicker { Format = "dd/MM/yyyy" };
            picker.DateSelected += (sender, e) => Date = e.NewDate;
            // Picking the day the picker already shows raises no DateSelected, so an empty date
            // takes it when the picker closes.
            picker.Unfocused += (sender, e) =>
            {
                if (Date == null)
                {
                    Date = picker.Date;
                }
            };
            Content = new Frame
            {
                HasShadow = false,
                BorderColor = Color.LightGray,
                CornerRadius = 8,
                Padding = new Thickness(5, 0),
                Content = picker
            };
            ShowDate();
        }

        public DateTime? Date
        {
            get => (DateTime?)GetValue(DateProperty);
            set => SetValue(DateProperty, value);
        }

        public bool IsDateNull
        {
            get => (bool)GetValue(IsDateNullProperty);
            set => SetValue(IsDateNullProperty, value);
        }

        private void ShowDate()
        {
            if (Date.HasValue)
            {
                picker.Date = Date.Value;
                picker.Format = "dd/MM/yyyy";
            }
            else if (IsDateNull)
            {
                picker.Format = " ";
            }
        }
    }
}
