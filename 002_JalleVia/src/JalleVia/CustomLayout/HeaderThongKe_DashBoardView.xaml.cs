/*
 * Builds a header panel: a title, a background painted with SkiaSharp, and four tappable counters
 * (a sum and three categories) whose visibility can be switched. Each bindable property's change
 * callback copies its new value straight into a named element from the XAML layout. That happens
 * only when the value actually changes, so defaults never reach the elements. Tapping a counter
 * runs the matching command with the shared TappedCommandParam, unless that counter's label text
 * is exactly "0". The background drawing comes from a PaintSurface handler that is attached only
 * when Title_BackgroundColor is set to a non-null value.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SkiaSharp;
using SkiaSharp.Views.Forms;

namespace JalleVia.CustomLayout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HeaderThongKe_DashBoardView : Grid
    {
        #region public property
        /// <summary>
        /// Setting Title to null leaves the label showing its previous text, because the callback
        /// skips null. The default null never reaches the label, so the XAML text shows until a
        /// non-null title is set.
        /// </summary>
        public static BindableProperty TitleProperty = BindableProperty.Create(
            propertyName: nameof(Title),
            returnType: typeof(string),
            declaringType: typeof(HeaderThongKe_DashBoardView),
            defaultValue: default(string), defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: TitlePropertyChanged
            );

        /// <summary>
        /// The hard cast throws for any object that isn't this control, so the null check only
        /// guards a null bindable. The same cast-then-check pattern repeats in every callback
        /// below.
        /// </summary>
        private static void TitlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (HeaderThongKe_DashBoardView)bindable;
            if (control != null)
            {
                if (newValue != null)
                    control.lbTitle.Text = newValue.ToString();
            }
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }
        /// <summary>
        /// The default is null. A property-changed callback does not run for the default
        /// value, so the banner stays as declared in XAML (#00BFFF, with a blank canvas) until a
        /// colour is assigned.
        /// </summary>
        public static BindableProperty Title_BackgroundColorProperty = BindableProperty.Create(
            propertyName: nameof(Title_BackgroundColor),
            returnType: typeof(string),
            declaringType: typeof(HeaderThongKe_DashBoardView),
            defaultValue: default(string), defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: Title_BackgroundColorPropertyChanged
            );
        /// <summary>
        /// Runs on each change to a non-null value in three steps: parse the string to a Color,
        /// give the grid behind the banner that colour, then attach a new PaintSurface handler that
        /// captures the colour.
        /// </summary>
        private static void Title_BackgroundColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (HeaderThongKe_DashBoardView)bindable;
            if (control != null)
            {
                if (newValue != null)
                {
                    //Xả nền Grid Chính
                    Color color = (Color)new ColorTypeConverter().ConvertFromInvariantString(newValue.ToString());
                    control.Titailt_Background.BackgroundColor = color;

                    // Handlers are only added here. After two colour changes, both handlers run on
                    // each repaint in the order they were added. Each one clears and refills the
                    // whole canvas, so the handler attached last decides what is seen.
                    control.SK.PaintSurface += (s, args) =>
                    {
                        SKImageInfo info = args.Info;
                        SKSurface surface = args.Surface;
                        SKCanvas canvas = surface.Canvas;
                        // Clearing first makes each handler's drawing independent of whatever an
                        // earlier handler left on the canvas.
                        canvas.Clear();
                        canvas.DrawRect(info.Rect, new SKPaint()
                        {
                            Color = color.ToSKColor(),
                        });
                        using (SKPath path = new SKPath())
                        {
                            path.MoveTo(0, 0);
                            // On a 400 x 100 canvas this band runs from (0,0) to (280,0), down to
                            // (80,100), then (0,100). That makes a slanted quadrilateral over the
                            // left side, drawn 0.05 darker than the base colour; for #00BFFF, HSL
                            // luminosity 0.5 becomes 0.45.
                            path.LineTo(info.Width * 0.7f, 0);
                            path.LineTo(info.Width * 0.2f, info.Height);
                            path.LineTo(0, info.Height);
                            path.Close();
                            canvas.DrawPath(path, new SKPaint()
                            {
                                Color = color.WithLuminosity(color.Luminosity - .05).ToSKColor(),
                            });

                            using (SKPath path1 = new SKPath())
                            {
                                path1.MoveTo(0, 0);
                                // A smaller triangle drawn last, on top: (0,0), (132,0), (0,60) on
                                // the same 400 x 100 canvas. It is 0.15 darker (0.35 for #00BFFF),
                                // so the three layers step from light to dark toward the top-left
                                // corner.
                                path1.LineTo(info.Width * 0.33f, 0);
                                path1.LineTo(0, info.Height * 0.6f);
                                path1.Close();
                                canvas.DrawPath(path1, new SKPaint()
                                {
                                    Color = color.WithLuminosity(color.Luminosity - .15).ToSKColor(),
                                });
                            }
                        }
                    };
                }
            }
        }

        public string Title_BackgroundColor
        {
            // The getter casts to string, matching the registered return type.
            get => (string)GetValue(Title_BackgroundColorProperty);
            set => SetValue(Title_BackgroundColorProperty, value);
        }

        /// <summary>
        /// The four visibility flags default to true, and change callbacks fire only when a value
        /// differs from the current one. Setting true while the value is still the default
        /// therefore does nothing, and the element keeps the IsVisible given in XAML until the flag
        /// goes false.
        /// </summary>
        public static BindableProperty isFrameHanProperty = BindableProperty.Create(
            propertyName: nameof(isFrameHan),
            returnType: typeof(bool),
            declaringType: typeof(HeaderThongKe_DashBoardView),
            defaultValue: true, defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: isFrameHanPropertyChanged
            );
        /// <summary>
        /// Writes the flag straight to FrameHan.IsVisible; no other element is touched, and the
        /// three counter flags below follow the same one-element rule.
        /// </summary>
        private static void isFrameHanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (HeaderThongKe_DashBoardView)bindable;
            if (control != null)
            {
                if (newValue != null)
                {
                    control.FrameHan.IsVisible = (bool)newValue;
                }
            }
        }

        public bool isFrameHan
        {
            get => (bool)GetValue(isFrameHanProperty);
            set => SetValue(isFrameHanProperty, value);
        }

        public static BindableProperty isKhongHanProperty = BindableProperty.Create(
            propertyName: nameof(isKhongHan),
            returnType: typeof(bool),
            declaringType: typeof(HeaderThongKe_DashBoardView),
            defaultValue: true, defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: isKhongHanPropertyChanged
            );

        private static void isKhongHanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (HeaderThongKe_DashBoardView)bindable;
            if (control != null)
            {
                if (newValue != null)
                {
                    control.Stack_KhongHan.IsVisible = (bool)newValue;
                }
            }
        }

        public bool isKhongHan
        {
            get => (bool)GetValue(isKhongHanProperty);
            set => SetValue(isKhongHanProperty, value);
        }

        public static BindableProperty isConHanProperty = BindableProperty.Create(
            propertyName: nameof(isConHan),
            returnType: typeof(bool),
            declaringType: typeof(HeaderThongKe_DashBoardView),
            defaultValue: true, defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: isConHanPropertyChanged
            );

        private static void isConHanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (HeaderThongKe_DashBoardView)bindable;
            if (control != null)
            {
                if (newValue != null)
                {
                    control.Stack_ConHan.IsVisible = (bool)newValue;
                }
            }
        }

        public bool isConHan
        {
            get => (bool)GetValue(isConHanProperty);
            set => SetValue(isConHanProperty, value);
        }

        public static BindableProperty isQuaHanProperty = BindableProperty.Create(
            propertyName: nameof(isQuaHan),
            returnType: typeof(bool),
            declaringType: typeof(HeaderThongKe_DashBoardView),
            defaultValue: true, defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: isQuaHanPropertyChanged
            );

        private static void isQuaHanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (HeaderThongKe_DashBoardView)bindable;
            if (control != null)
            {
                if (newValue != null)
                {
                    control.Stack_QuaHan.IsVisible = (bool)newValue;
                }
            }
        }

        public bool isQuaHan
        {
            get => (bool)GetValue(isQuaHanProperty);
            set => SetValue(isQuaHanProperty, value);
        }

        /// <summary>
        /// Counts are strings, not numbers, and default to "0". The default never runs the
        /// callback, so the label keeps its XAML text until a different value arrives. Setting null
        /// leaves the label unchanged.
        /// </summary>
        public static BindableProperty intQuaHanProperty = BindableProperty.Create(
            propertyName: nameof(intQuaHan),
            returnType: typeof(string),
            declaringType: typeof(HeaderThongKe_DashBoardView),
            defaultValue: "0", defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: intQuaHanPropertyChanged
            );

        /// <summary>
        /// The label text set here is what the tap handler later compares with "0", so the exact
        /// string matters: "00" or " 0" counts as non-zero and lets the command run.
        /// </summary>
        private static void intQuaHanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (HeaderThongKe_DashBoardView)bindable;
            if (control != null)
            {
                if (newValue != null)
                {
                    control.lb_intQuaHan.Text = newValue.ToString();
                }
            }
        }

        public string intQuaHan
        {
            get => (string)GetValue(intQuaHanProperty);
            set => SetValue(intQuaHanProperty, value);
        }

        public static BindableProperty intConHanProperty = BindableProperty.Create(
            propertyName: nameof(intConHan),
            returnType: typeof(string),
            declaringType: typeof(HeaderThongKe_DashBoardView),
            defaultValue: "0", defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: intConHanPropertyChanged
            );

        private static void intConHanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (HeaderThongKe_DashBoardView)bindable;
            if (control != null)
            {
                if (newValue != null)
                {
                    control.lb_intConHan.Text = newValue.ToString();
                }
            }
        }

        public string intConHan
        {
            get => (string)GetValue(intConHanProperty);
            set => SetValue(intConHanProperty, value);
        }

        public static BindableProperty intKhongHanProperty = BindableProperty.Create(
            propertyName: nameof(intKhongHan),
            returnType: typeof(string),
            declaringType: typeof(HeaderThongKe_DashBoardView),
            defaultValue: "0", defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: intKhongHanPropertyChanged
            );

        private static void intKhongHanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (HeaderThongKe_DashBoardView)bindable;
            if (control != null)
            {
                if (newValue != null)
                {
                    control.lb_intKhongHan.Text = newValue.ToString();
                }
            }
        }

        public string intKhongHan
        {
            get => (string)GetValue(intKhongHanProperty);
            set => SetValue(intKhongHanProperty, value);
        }

        /// <summary>
        /// The total is set on its own; nothing here adds the three category counts together, so
        /// whoever binds it must keep it consistent with them.
        /// </summary>
        public static BindableProperty SumIntProperty = BindableProperty.Create(
            propertyName: nameof(SumInt),
            returnType: typeof(string),
            declaringType: typeof(HeaderThongKe_DashBoardView),
            defaultValue: "0", defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: SumIntPropertyChanged
            );

        /// <summary>
        /// Copies the value into lb_SumInt, whose text then both displays the total and gates
        /// Sum_Tapped in the tap handler.
        /// </summary>
        private static void SumIntPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (HeaderThongKe_DashBoardView)bindable;
            if (control != null)
            {
                if (newValue != null)
                {
                    control.lb_SumInt.Text = newValue.ToString();
                }
            }
        }

        public string SumInt
        {
            get => (string)GetValue(SumIntProperty);
            set => SetValue(SumIntProperty, value);
        }

        /// <summary>
        /// The four command properties default to null, and a tap with no command bound does
        /// nothing because the handlers use null-conditional calls.
        /// </summary>
        public static readonly BindableProperty Sum_TappedProperty = BindableProperty.Create("Sum_Tapped", typeof(ICommand), typeof(HeaderThongKe_DashBoardView), null, BindingMode.OneWay);

        public static readonly BindableProperty ConHan_TappedProperty = BindableProperty.Create("ConHan_Tapped", typeof(ICommand), typeof(HeaderThongKe_DashBoardView), null, BindingMode.OneWay);

        public static readonly BindableProperty KhongHan_TappedProperty = BindableProperty.Create("KhongHan_Tapped", typeof(ICommand), typeof(HeaderThongKe_DashBoardView), null, BindingMode.OneWay);

        public static readonly BindableProperty QuaHan_TappedProperty = BindableProperty.Create("QuaHan_Tapped", typeof(ICommand), typeof(HeaderThongKe_DashBoardView), null, BindingMode.OneWay);

        /// <summary>
        /// Created through the generic expression overload, which takes the property name from the
        /// lambda. The same parameter object goes to whichever of the four commands runs.
        /// </summary>
        public static readonly BindableProperty TappedCommandParamProperty = BindableProperty.Create<HeaderThongKe_DashBoardView, Object>(w => w.TappedCommandParam, null, BindingMode.OneWay);



        public ICommand Sum_Tapped
        {
            get => (ICommand)GetValue(Sum_TappedProperty);
            set => SetValue(Sum_TappedProperty, value);
        }

        public ICommand ConHan_Tapped
        {
            get => (ICommand)GetValue(ConHan_TappedProperty);
            set => SetValue(ConHan_TappedProperty, value);
        }

        public ICommand KhongHan_Tapped
        {
            get => (ICommand)GetValue(KhongHan_TappedProperty);
            set => SetValue(KhongHan_TappedProperty, value);
        }

        public ICommand QuaHan_Tapped
        {
            get => (ICommand)GetValue(QuaHan_TappedProperty);
            set => SetValue(QuaHan_TappedProperty, value);
        }

        public object TappedCommandParam
        {
            get { return GetValue(TappedCommandParamProperty); }
            set { SetValue(TappedCommandParamProperty, value); }
        }
        #endregion
        /// <summary>
        /// InitializeComponent creates the named elements every callback writes to. Values assigned
        /// to this control by a parent page's XAML are applied after construction, so their
        /// callbacks find those elements ready.
        /// </summary>
        public HeaderThongKe_DashBoardView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The guard reads the label, not SumInt, so it reflects the text the label last showed,
        /// including its XAML text before any value was set. The command is executed directly,
        /// without calling CanExecute first.
        /// </summary>
        void lb_SumInt_Tapped(System.Object sender, System.EventArgs e)
        {
            if (lb_SumInt.Text != "0")
            {
                Sum_Tapped?.Execute(TappedCommandParam);
            }
        }

        /// <summary>
        /// Same rule as the sum: QuaHan_Tapped runs only when lb_intQuaHan reads anything other
        /// than exactly "0".
        /// </summary>
        void lb_intQuaHan_Tapped(System.Object sender, System.EventArgs e)
        {
            if (lb_intQuaHan.Text != "0")
            {
                QuaHan_Tapped?.Execute(TappedCommandParam);
            }
        }

        /// <summary>
        /// Same rule: ConHan_Tapped runs only when lb_intConHan reads anything other than exactly
        /// "0", and receives TappedCommandParam.
        /// </summary>
        void lb_intConHan_Tapped(System.Object sender, System.EventArgs e)
        {
            if (lb_intConHan.Text != "0")
            {
                ConHan_Tapped?.Execute(TappedCommandParam);
            }
        }

        /// <summary>
        /// Same rule: KhongHan_Tapped runs only when lb_intKhongHan reads anything other than
        /// exactly "0", and receives TappedCommandParam.
        /// </summary>
        void lb_intKhongHan_Tapped(System.Object sender, System.EventArgs e)
        {
            if (lb_intKhongHan.Text != "0")
            {
                KhongHan_Tapped?.Execute(TappedCommandParam);
            }
        }
    }
}
