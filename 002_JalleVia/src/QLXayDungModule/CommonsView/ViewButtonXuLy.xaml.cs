namespace QLXayDungModule.CommonsView {
    using System;
    using System.Windows.Input;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using QLXayDungModule.Models;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ViewButtonXuLy : global::Xamarin.Forms.ContentView {
        
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ViewButtonXuLy), null, BindingMode.OneWay);
        
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ViewButtonXuLy), null, BindingMode.OneWay);
        
        public event EventHandler<LoaiXuLy> TappedView;
        
        public ICommand Command {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        
        public object CommandParameter {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
        
        public ViewButtonXuLy() {
            InitializeComponent();
        }
        
        private void LapBienBan_TappedView(object sender, EventArgs e) {
            Command?.Execute(LoaiXuLy.LapBienBan);
            TappedView?.Invoke(CommandParameter, LoaiXuLy.LapBienBan);
        }
        
        private void XuLyTaiCho_TappedView(object sender, EventArgs e) {
            Command?.Execute(LoaiXuLy.XuLyTaiCho);
            TappedView?.Invoke(CommandParameter, LoaiXuLy.XuLyTaiCho);
        }
        
        private void PhanHoi_TappedView(object sender, EventArgs e) {
            Command?.Execute(LoaiXuLy.PhanHoi);
            TappedView?.Invoke(CommandParameter, LoaiXuLy.PhanHoi);
        }
        
        private void TinRac_TappedView(object sender, EventArgs e) {
            Command?.Execute(LoaiXuLy.TinRac);
            TappedView?.Invoke(CommandParameter, LoaiXuLy.TinRac);
        }
        
        private void ChuyenBienBan_TappedView(object sender, EventArgs e) {
            Command?.Execute(LoaiXuLy.ChuyenBienBan);
            TappedView?.Invoke(CommandParameter, LoaiXuLy.ChuyenBienBan);
        }
    }
}
