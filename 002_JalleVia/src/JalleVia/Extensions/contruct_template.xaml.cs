/*
 * A reusable Xamarin.Forms content view whose public properties wrap bindable properties. Each
 * getter and setter forwards to GetValue or SetValue on a matching property object, so a host page
 * can bind text, flags, a date, a list of HangMucModel items and commands into the view. Tap
 * handlers wired from the view's markup turn gestures into command calls. Most of them first copy
 * the tapped element's BindingContext into TappedCommandParam, then run the matching command with
 * that value. When that command is unbound, such a handler only records the parameter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using ShareXayDung.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Extensions
{
    public partial class contruct_template : ContentView
    {
        #region binding_data
        /// <summary>
        /// The string cast lets a null stored value come back as null, while the bool properties
        /// below use an unboxing cast that needs a boolean actually stored.
        /// </summary>
        public string Detail
        {
            get
            {
                return (string)GetValue(DetailProperty);
            }
            set
            {
                SetValue(DetailProperty, value);
            }
        }

        /// <summary>
        /// Reading this works only while the stored object is a boolean, because (bool) on an
        /// object is an unboxing conversion; the same rule holds for the other bool properties in
        /// this view.
        /// </summary>
        public bool DetailIsvisible
        {
            get
            {
                return (bool)GetValue(DetailIsvisibleProperty);
            }
            set
            {
                SetValue(DetailIsvisibleProperty, value);
            }
        }

        public bool isShowHangMuc
        {
            get
            {
                return (bool)GetValue(isShowHangMucProperty);
            }
            set
            {
                SetValue(isShowHangMucProperty, value);
            }
        }
        public bool isShowThamDinh
        {
            get
            {
                return (bool)GetValue(isShowThamDinhProperty);
            }
            set
            {
                SetValue(isShowThamDinhProperty, value);
            }
        }


        /// <summary>
        /// The nullable cast lets the stored value be null, so readers get null rather than an
        /// exception when no date has been set.
        /// </summary>
        public DateTime? NgayHoanThanh
        {
            get
            {
                return (DateTime?)GetValue(NgayHoanThanhProperty);
            }
            set
            {
                SetValue(NgayHoanThanhProperty, value);
            }
        }
        public string NDDK
        {
            get
            {
                return (string)GetValue(NDDKProperty);
            }
            set
            {
                SetValue(NDDKProperty, value);
            }
        }
        /// <summary>
        /// The getter hands back the stored list reference itself, so adding or removing items in
        /// that list never passes through this setter; only assigning a whole new list calls
        /// SetValue.
        /// </summary>
        public List<HangMucModel> DSHangMuc
        {
            get
            {
                return (List<HangMucModel>)GetValue(DSHangMucProperty);
            }
            set
            {
                SetValue(DSHangMucProperty, value);
            }
        }
        public string TenTinhTrang
        {
            get
            {
                return (string)GetValue(TenTinhTrangProperty);
            }
            set
            {
                SetValue(TenTinhTrangProperty, value);
            }
        }
        /// <summary>
        /// Unlike NgayHoanThanh, this value is held as text, so any date formatting has to happen
        /// before it is assigned.
        /// </summary>
        public string NgayTao
        {
            get
            {
                return (string)GetValue(NgayTaoProperty);
            }
            set
            {
                SetValue(NgayTaoProperty, value);
            }
        }
        public string SoTo
        {
            get
            {
                return (string)GetValue(SoToProperty);
            }
            set
            {
                SetValue(SoToProperty, value);
            }
        }
        public string SoThua
        {
            get
            {
                return (string)GetValue(SoThuaProperty);
            }
            set
            {
                SetValue(SoThuaProperty, value);
            }
        }

        /// <summary>
        /// Text values for the view's buttons; this code only stores and returns them through the
        /// bindable properties.
        /// </summary>
        public string First_Button
        {
            get
            {
                return (string)GetValue(First_ButtonProperty);
            }
            set
            {
                SetValue(First_ButtonProperty, value);
            }
        }
        public string Update_Button
        {
            get
            {
                return (string)GetValue(Update_ButtonProperty);
            }
            set
            {
                SetValue(Update_ButtonProperty, value);
            }
        }
        public string Second_Button
        {
            get
            {
                return (string)GetValue(Second_ButtonProperty);
            }
            set
            {
                SetValue(Second_ButtonProperty, value);
            }
        }

        public string Button3Title
        {
            get
            {
                return (string)GetValue(Button3TitleProperty);
            }
            set
            {
                SetValue(Button3TitleProperty, value);
            }
        }



        /// <summary>
        /// Plain string titles; the getter returns whatever was last set, including null.
        /// </summary>
        public string file_tittle1
        {
            get
            {
                return (string)GetValue(file_tittle1Property);
            }
            set
            {
                SetValue(file_tittle1Property, value);
            }
        }



        public string file_tittle2
        {
            get
            {
                return (string)GetValue(file_tittle2Property);
            }
            set
            {
                SetValue(file_tittle2Property, value);
            }
        }
        #endregion binding_data

        #region binding command
        /// <summary>
        /// Stored and returned like the other flags; no code in this class reads it.
        /// </summary>
        public bool IsShowBorder
        {
            get
            {
                return (bool)GetValue(IsShowBorderProperty);
            }
            set
            {
                SetValue(IsShowBorderProperty, value);
            }
        }


        /// <summary>
        /// Command set by the host page; it may stay null, and its tap handler checks for that
        /// before running it.
        /// </summary>
        public ICommand FirstFolder_Tapped
        {
            get
            {
                return (ICommand)GetValue(FirstFolder_TappedProperty);
            }
            set
            {
                SetValue(FirstFolder_TappedProperty, value);
            }
        }

        public ICommand SecondFolder_Tapped
        {
            get
            {
                return (ICommand)GetValue(SecondFolder_TappedProperty);
            }
            set
            {
                SetValue(SecondFolder_TappedProperty, value);
            }
        }
        public ICommand FirstColumn_Tapped
        {
            get
            {
                return (ICommand)GetValue(FirstColumn_TappedProperty);
            }
            set
            {
                SetValue(FirstColumn_TappedProperty, value);
            }
        }
        public ICommand ThirdColumn_Tapped
        {
            get
            {
                return (ICommand)GetValue(ThirdColumn_TappedProperty);
            }
            set
            {
                SetValue(ThirdColumn_TappedProperty, value);
            }
        }
        public ICommand SecondColumn_Tapped
        {
            get
            {
                return (ICommand)GetValue(SecondColumn_TappedProperty);
            }
            set
            {
                SetValue(SecondColumn_TappedProperty, value);
            }
        }
        public ICommand Button3Command
        {
            get
            {
                return (ICommand)GetValue(Button3CommandProperty);
            }
            set
            {
                SetValue(Button3CommandProperty, value);
            }
        }

        public ICommand Detail_Tapped
        {
            get
            {
                return (ICommand)GetValue(Detail_TappedProperty);
            }
            set
            {
                SetValue(Detail_TappedProperty, value);
            }
        }

        public ICommand DiaChi_Tapped
        {
            get
            {
                return (ICommand)GetValue(DiaChi_TappedProperty);
            }
            set
            {
                SetValue(DiaChi_TappedProperty, value);
            }
        }

        public ICommand HangMuc_Tapped
        {
            get
            {
                return (ICommand)GetValue(HangMuc_TappedProperty);
            }
            set
            {
                SetValue(HangMuc_TappedProperty, value);
            }
        }

        public ICommand XemTapTinThamDinh
        {
            get
            {
                return (ICommand)GetValue(XemTapTinThamDinhProperty);
            }
            set
            {
                SetValue(XemTapTinThamDinhProperty, value);
            }
        }

        /// <summary>
        /// Holds the BindingContext of the last tapped element. It is object-typed so any element's
        /// data fits. Because it is set through SetValue, anything bound to this property sees the
        /// new value before the command runs.
        /// </summary>
        public object TappedCommandParam
        {
            get { return GetValue(TappedCommandParamProperty); }
            set { SetValue(TappedCommandParamProperty, value); }
        }
        #endregion binding command

        /// <summary>
        /// The cast to ImageButton throws InvalidCastException if this handler is attached to
        /// another element type. The Frame and StackLayout handlers below have the same constraint
        /// for their own types.
        /// </summary>
        private void TapGestureRecognizer_Tapped_Detail(object sender, EventArgs e)
        {
            var _sender = (ImageButton)sender;
            // The tapped item is stored before the command runs. The command then receives the
            // row's own data, and the value stays readable through the bindable property.
            TappedCommandParam = _sender.BindingContext;
            // When Detail_Tapped is unbound, the tap still updates TappedCommandParam but runs
            // nothing. CanExecute is not consulted before Execute.
            if (Detail_Tapped != null)
            {
                Detail_Tapped.Execute(TappedCommandParam);
            }
        }
        /// <summary>
        /// Example: tapping a Frame whose BindingContext is a row object R sets TappedCommandParam
        /// to R, then SecondColumn_Tapped.Execute(R) runs with that same R.
        /// </summary>
        private void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            var _sender = (Frame)sender;
            TappedCommandParam = _sender.BindingContext;
            if (SecondColumn_Tapped != null)
            {
                SecondColumn_Tapped.Execute(TappedCommandParam);
            }
        }
        /// <summary>
        /// Same flow as the column handlers, but the parameter goes to Button3Command, so this
        /// handler must stay attached to a Frame.
        /// </summary>
        private void TapGestureRecognizer_Button3(object sender, EventArgs e)
        {
            var _sender = (Frame)sender;
            TappedCommandParam = _sender.BindingContext;
            if (Button3Command != null)
            {
                Button3Command.Execute(TappedCommandParam);
            }
        }
        /// <summary>
        /// Sets TappedCommandParam before the null check, so even an unbound FirstColumn_Tapped
        /// leaves the last tapped row recorded.
        /// </summary>
        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            var _sender = (Frame)sender;
            TappedCommandParam = _sender.BindingContext;
            if (FirstColumn_Tapped != null)
            {
                FirstColumn_Tapped.Execute(TappedCommandParam);
            }
        }
        /// <summary>
        /// Identical to the other column handlers apart from the command it runs; CanExecute is
        /// again not checked.
        /// </summary>
        private void TapGestureRecognizer_Tapped_3(object sender, EventArgs e)
        {
            var _sender = (Frame)sender;
            TappedCommandParam = _sender.BindingContext;
            if (ThirdColumn_Tapped != null)
            {
                ThirdColumn_Tapped.Execute(TappedCommandParam);
            }
        }

        /// <summary>
        /// Folder handlers take a StackLayout sender, not a Frame, so they must stay attached to
        /// StackLayout elements or the cast throws.
        /// </summary>
        private void TapGestureRecognizer_Tapped_Folder1(object sender, EventArgs e)
        {
            var _sender = (StackLayout)sender;
            TappedCommandParam = _sender.BindingContext;
            if (FirstFolder_Tapped != null)
            {
                FirstFolder_Tapped.Execute(TappedCommandParam);
            }
        }
        /// <summary>
        /// Mirrors the first folder handler but routes to SecondFolder_Tapped.
        /// </summary>
        private void TapGestureRecognizer_Tapped_Folder2(object sender, EventArgs e)
        {
            var _sender = (StackLayout)sender;
            TappedCommandParam = _sender.BindingContext;
            if (SecondFolder_Tapped != null)
            {
                SecondFolder_Tapped.Execute(TappedCommandParam);
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Unlike the other handlers, this passes the sender element itself as the command
        /// parameter and leaves TappedCommandParam unchanged. A command shared with another handler
        /// would therefore receive an element here and a BindingContext there.
        /// </summary>
        private void dc_content_TappedView(object sender, EventArgs e)
        {
            DiaChi_Tapped?.Execute(sender);
        }

        /// <summary>
        /// Same as the address handler: the element goes to HangMuc_Tapped rather than its
        /// BindingContext, and the null-conditional call skips execution when no command is bound.
        /// </summary>
        private void hangmuc_content_TappedView(object sender, EventArgs e)
        {
            HangMuc_Tapped?.Execute(sender);
        }

        /// <summary>
        /// Casting to BindableObject rather than a concrete view type lets this handler serve any
        /// element that carries a BindingContext.
        /// </summary>
        private void TapGestureRecognizer_Tapped_4(object sender, EventArgs e)
        {
            // This stores the tapped element's BindingContext and passes it to the command.
            var _sender = (BindableObject)sender;
            TappedCommandParam = _sender.BindingContext;
            // The null-conditional call does the same job as the explicit null checks in the other
            // handlers.
            XemTapTinThamDinh?.Execute(TappedCommandParam);
        }
    }
}
