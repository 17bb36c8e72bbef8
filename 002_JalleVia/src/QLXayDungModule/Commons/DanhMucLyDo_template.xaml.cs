/*
 * Shows a scrollable list of reason entries and lets the user select one of them. Assigning
 * DanhMuc hands the list to the DanhMucLDLst layout as its items source, and taps on an item's
 * Frame reach TapGestureRecognizer_Tapped_1. That handler changes IsSelected on the shared
 * DanhMucSelectedModel objects in place. It then stores the whole list in TappedCommandParam and
 * passes it to SecondColumn_Tapped, so the bound command sees the full list after every change.
 */
using JalleVia.Commons;
using JalleVia.Extensions;
using FFImageLoading.Forms;
using QLXayDungModule.Models;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections;

namespace QLXayDungModule.Commons
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhMucLyDo_template : ScrollView
    {
        public static readonly BindableProperty FirstColumn_TappedProperty =
        BindableProperty.Create(
            "FirstColumn_Tapped",
            typeof(ICommand),
            typeof(DanhMucLyDo_template),
            (ICommand)null,
            BindingMode.TwoWay);

        public static readonly BindableProperty DanhMucProperty =
            BindableProperty.Create("DanhMuc",
                                    typeof(IList<DanhMucSelectedModel>),
                                    typeof(DanhMucLyDo_template),
                                    default(IList<DanhMucSelectedModel>),
                                    defaultBindingMode: BindingMode.OneWay,
                                    propertyChanged: DanhMucPropertyChanged);

        public static readonly BindableProperty isChonProperty =
            BindableProperty.Create("isChon",
                typeof(bool),
                typeof(DanhMucLyDo_template),
                null,
                defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty SecondColumn_TappedProperty =
        BindableProperty.Create(
            "SecondColumn_Tapped",
            typeof(ICommand),
            typeof(JalleVia.Extensions.contruct_template),
            (ICommand)null,
            BindingMode.TwoWay);

        /// <summary>
        /// Two-way, so a bound source receives the list that the tap handler writes here.
        /// </summary>
        public static readonly BindableProperty TappedCommandParamProperty =
    BindableProperty.Create<DanhMucLyDo_template, object>(w => w.TappedCommandParam, default(object), BindingMode.TwoWay, propertyChanged: null);

        /// <summary>
        /// Only a non-null IList&lt;DanhMucSelectedModel&gt; is pushed to the layout, so setting
        /// DanhMuc to null leaves the items shown before in place.
        /// </summary>
        private static void DanhMucPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is DanhMucLyDo_template control && newValue != null)
            {
                if (newValue is IList<DanhMucSelectedModel> dm)
                {
                    if (dm != null)
                    {
                        BindableLayout.SetItemsSource(control.DanhMucLDLst, dm);
                    }
                }
            }
        }

        public bool isChon
        {
            get { return (bool)GetValue(isChonProperty); }
            set { SetValue(isChonProperty, value); }
        }

        public IList<DanhMucSelectedModel> DanhMuc
        {
            get 
            {
                return (IList<DanhMucSelectedModel>)GetValue(DanhMucProperty); 
            }
            set { SetValue(DanhMucProperty, value); }
        }

        public object TappedCommandParam
        {
            get { return GetValue(TappedCommandParamProperty); }
            set { SetValue(TappedCommandParamProperty, value); }
        }

        public ICommand FirstColumn_Tapped
        {
            get { return (ICommand)GetValue(FirstColumn_TappedProperty); }
            set { SetValue(FirstColumn_TappedProperty, value); }
        }

        public ICommand SecondColumn_Tapped
        {
            get { return (ICommand)GetValue(SecondColumn_TappedProperty); }
            set { SetValue(SecondColumn_TappedProperty, value); }
        }
        public DanhMucLyDo_template()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Expects the sender to be a Frame whose BindingContext is a DanhMucSelectedModel, and
        /// expects DanhMuc to be set before any tap. Entries are matched by TenLyDo, not by
        /// reference, so entries that share a name always change together.
        /// </summary>
        void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            var item = (DanhMucSelectedModel)((Frame)sender).BindingContext;

            // Tapping an entry that is already selected clears it. For example, with A selected,
            // tapping A clears A and leaves every other entry as it was.
            if (item.IsSelected)
            {

                for (int i = 0; i < DanhMuc.Count; i++)
                {
                    if (DanhMuc[i].TenLyDo == item.TenLyDo)
                    {
                        DanhMuc[i].IsSelected = false;
                    }
                }

                // The same list instance is passed on, not a copy, so the command reads the
                // IsSelected values just written.
                this.TappedCommandParam = DanhMuc;

                if (SecondColumn_Tapped != null)
                {
                    SecondColumn_Tapped.Execute(this.TappedCommandParam);
                }
            }
            else
            {
                // Clears every entry first and then selects the matches, which keeps the selection
                // to the tapped name. For example, with B selected in A, B, C, tapping A leaves
                // only A selected.
                for (int i = 0; i < DanhMuc.Count; i++)
                {
                    DanhMuc[i].IsSelected = false;
                    if (DanhMuc[i].TenLyDo == item.TenLyDo)
                    {
                        DanhMuc[i].IsSelected = true;
                    }
                }

                this.TappedCommandParam = DanhMuc;

                if (SecondColumn_Tapped != null)
                {
                    SecondColumn_Tapped.Execute(this.TappedCommandParam);
                }
            }
        }

        void UnAccept_btn(object sender, EventArgs e)
        {
        }
    }
}
