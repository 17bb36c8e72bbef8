using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomLayout
{
[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
public partial class ThongKeMainLayout : global::Xamarin.Forms.Grid {

    public ThongKeMainLayout() {
        this.InitializeComponent();
    }

    //Parameter passed Tapped commands
    public static readonly BindableProperty TappedCommandParamProperty = BindableProperty.Create(propertyName: "TappedCommandParam",
        returnType: typeof(object),
        declaringType: typeof(ThongKeMainLayout),
        defaultValue: null);
    public object TappedCommandParam
    {
        get { return GetValue(TappedCommandParamProperty); }
        set { SetValue(TappedCommandParamProperty, value); }
    }

    //Click Over Due
    public static readonly BindableProperty QuaHanTappedProperty = BindableProperty.Create(propertyName: "QuaHanTapped",
        returnType: typeof(ICommand),
        declaringType: typeof(ThongKeMainLayout),
        defaultValue: default(ICommand));
    public ICommand QuaHanTapped
    {
        get { return (ICommand)GetValue(QuaHanTappedProperty); }
        set { SetValue(QuaHanTappedProperty, value); }
    }

    public static readonly BindableProperty ConHanTappedProperty = BindableProperty.Create(propertyName: "ConHanTapped",
        returnType: typeof(ICommand),
        declaringType: typeof(ThongKeMainLayout),
        defaultValue: default(ICommand));
    public ICommand ConHanTapped
    {
        get { return (ICommand)GetValue(ConHanTappedProperty); }
        set { SetValue(ConHanTappedProperty, value); }
    }

    public static readonly BindableProperty QuaHan_2TappedProperty = BindableProperty.Create(propertyName: "QuaHan_2Tapped",
        returnType: typeof(ICommand),
        declaringType: typeof(ThongKeMainLayout),
        defaultValue: default(ICommand));
    public ICommand QuaHan_2Tapped
    {
        get { return (ICommand)GetValue(QuaHan_2TappedProperty); }
        set { SetValue(QuaHan_2TappedProperty, value); }
    }

    public static readonly BindableProperty ConHan_2TappedProperty = BindableProperty.Create(propertyName: "ConHan_2Tapped",
        returnType: typeof(ICommand),
        declaringType: typeof(ThongKeMainLayout),
        defaultValue: default(ICommand));
    public ICommand ConHan_2Tapped
    {
        get { return (ICommand)GetValue(ConHan_2TappedProperty); }
        set { SetValue(ConHan_2TappedProperty, value); }
    }

    public static BindableProperty TenProperty = BindableProperty.Create(propertyName: "Ten", returnType: typeof(string), declaringType: typeof(ThongKeMainLayout), defaultValue: null, defaultBindingMode: BindingMode.TwoWay, propertyChanged: TenPropertyChanged);

    public string Ten
    {
        get { return (string)GetValue(TenProperty); }
        set { SetValue(TenProperty, value); }
    }

    public static BindableProperty QuaHanProperty = BindableProperty.Create(propertyName: "QuaHan", returnType: typeof(int), declaringType: typeof(ThongKeMainLayout), defaultValue: -1, defaultBindingMode: BindingMode.TwoWay, propertyChanged: QuaHanPropertyChanged);

    public int QuaHan
    {
        get { return (int)GetValue(QuaHanProperty); }
        set { SetValue(QuaHanProperty, value); }
    }

    public static BindableProperty ConHanProperty = BindableProperty.Create(propertyName: "ConHan", returnType: typeof(int), declaringType: typeof(ThongKeMainLayout), defaultValue: -1, defaultBindingMode: BindingMode.TwoWay, propertyChanged: ConHanPropertyChanged);

    public int ConHan
    {
        get { return (int)GetValue(ConHanProperty); }
        set { SetValue(ConHanProperty, value); }
    }

    public static BindableProperty QuaHan_2Property = BindableProperty.Create(propertyName: "QuaHan_2", returnType: typeof(int), declaringType: typeof(ThongKeMainLayout), defaultValue: -1, defaultBindingMode: BindingMode.TwoWay, propertyChanged: QuaHan_2PropertyChanged);

    public int QuaHan_2
    {
        get { return (int)GetValue(QuaHan_2Property); }
        set { SetValue(QuaHan_2Property, value); }
    }

    public static BindableProperty ConHan_2Property = BindableProperty.Create(propertyName: "ConHan_2", returnType: typeof(int), declaringType: typeof(ThongKeMainLayout), defaultValue: -1, defaultBindingMode: BindingMode.TwoWay, propertyChanged: ConHan_2PropertyChanged);

    public int ConHan_2
    {
        get { return (int)GetValue(ConHan_2Property); }
        set { SetValue(ConHan_2Property, value); }
    }

    public static BindableProperty IsLineProperty = BindableProperty.Create(propertyName: "IsLine", returnType: typeof(bool), declaringType: typeof(ThongKeMainLayout), defaultValue: false, defaultBindingMode: BindingMode.TwoWay, propertyChanged: IsLinePropertyChanged);

    public bool IsLine
    {
        get { return (bool)GetValue(IsLineProperty); }
        set { SetValue(IsLineProperty, value); }
    }

    private static void TenPropertyChanged(global::Xamarin.Forms.BindableObject bindable, object oldValue, object newValue) {
        ThongKeMainLayout this_ = (ThongKeMainLayout)bindable;
        if ((this_ != null)) {
            if ((newValue != null)) {
                this_.lblTen.Text = newValue.ToString();
            }
        }
    }

    private static void IsLinePropertyChanged(global::Xamarin.Forms.BindableObject bindable, object oldValue, object newValue) {
        ThongKeMainLayout this_ = (ThongKeMainLayout)bindable;
        if ((this_ != null)) {
            if ((newValue != null)) {
                this_.bxv.IsVisible = ((bool)(newValue));
            }
        }
    }

    private static void QuaHanPropertyChanged(global::Xamarin.Forms.BindableObject bindable, object oldValue, object newValue) {
        try {
            ThongKeMainLayout this_ = (ThongKeMainLayout)bindable;
            if ((this_ != null)) {
                if ((newValue != null)) {
                    this_.btnQuaHan_1.IsVisible = true;
                    this_.btnQuaHan_1.Text = newValue.ToString();
                    this_.btnConHan_1.WidthRequest = 50;
                    this_.btnQuaHan_1.WidthRequest = 50;

                    this_.btnConHan_2.WidthRequest = 50;
                    this_.btnQuaHan_2.WidthRequest = 50;
                }
            }
        } catch (System.Exception) {
            System.Diagnostics.Debugger.Break();
        }
    }

    private static void ConHanPropertyChanged(global::Xamarin.Forms.BindableObject bindable, object oldValue, object newValue) {
        try {
            ThongKeMainLayout this_ = (ThongKeMainLayout)bindable;
            if ((this_ != null)) {
                if ((newValue != null)) {
                    this_.btnConHan_1.IsVisible = true;
                    this_.btnConHan_1.Text = newValue.ToString();
                }
            }
        } catch (System.Exception) {
            System.Diagnostics.Debugger.Break();
        }
    }

    private static void QuaHan_2PropertyChanged(global::Xamarin.Forms.BindableObject bindable, object oldValue, object newValue) {
        try {
            ThongKeMainLayout this_ = (ThongKeMainLayout)bindable;
            if ((this_ != null)) {
                if ((newValue != null)) {
                    this_.btnQuaHan_2.IsVisible = true;
                    this_.btnQuaHan_2.Text = newValue.ToString();
                }
            }
        } catch (System.Exception) {
            System.Diagnostics.Debugger.Break();
        }
    }

    private static void ConHan_2PropertyChanged(global::Xamarin.Forms.BindableObject bindable, object oldValue, object newValue) {
        try {
            ThongKeMainLayout this_ = (ThongKeMainLayout)bindable;
            if ((this_ != null)) {
                if ((newValue != null)) {
                    this_.btnConHan_2.IsVisible = true;
                    this_.btnConHan_2.Text = newValue.ToString();
                }
            }
        } catch (System.Exception) {
            System.Diagnostics.Debugger.Break();
        }
    }

    private void btnConHan_1_Clicked(object sender, System.EventArgs e) {
        if (ConHan != 0 && ConHanTapped != null) ConHanTapped.Execute(TappedCommandParam);
    }

    private void btnQuaHan_1_Clicked(object sender, System.EventArgs e) {
        if (QuaHan != 0 && QuaHanTapped != null) QuaHanTapped.Execute(TappedCommandParam);
    }

    private void btnConHan_2_Clicked(object sender, System.EventArgs e) {
        if (ConHan_2 != 0 && ConHan_2Tapped != null) ConHan_2Tapped.Execute(TappedCommandParam);
    }

    private void btnQuaHan_2_Clicked(object sender, System.EventArgs e) {
        if (QuaHan_2 != 0 && QuaHan_2Tapped != null) QuaHan_2Tapped.Execute(TappedCommandParam);
    }
}
}
