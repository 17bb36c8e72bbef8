/*
 * Builds the item template for the construction history list, where each item is a two-row grid: a
 * Template_CongTrinh card bound to the item's permit fields, with a CustomBarChucNang bar beneath
 * it. Item fields bind to each row's own data, while the command bindings reach the giayphepxd
 * element to use commands from its binding context.
 */
using QLXayDungModule.CommonsView;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.CongTrinhXD_LichSu
{
    public partial class LichSuCongTrinhView : ContentPage
    {
        DataTemplate LoadDataTemplate()
        {
            // The factory runs once for each realized cell, so every row gets its own controls and
            // its own TapXemFile handler subscription.
            return new DataTemplate(() =>
            {
                var congtrinh = new Template_CongTrinh();
                // Binding paths are plain strings matched against the item's property names at
                // runtime, so a misspelled path only leaves the field empty and raises no compile
                // error.
                congtrinh.SetBinding(Template_CongTrinh.SoGiayPhepProperty, new Binding("SoGiayPhep"));
                congtrinh.SetBinding(Template_CongTrinh.ChuDauTuProperty, new Binding("ChuDauTu"));
                congtrinh.SetBinding(Template_CongTrinh.SoToProperty, new Binding("SoTo"));
                congtrinh.SetBinding(Template_CongTrinh.SoThuaProperty, new Binding("SoThua"));
                congtrinh.SetBinding(Template_CongTrinh.DiaChiProperty, new Binding("DiaChi"));
                congtrinh.SetBinding(Template_CongTrinh.DienTichProperty, new Binding("Dientich"));
                congtrinh.SetBinding(Template_CongTrinh.NgayCapProperty, new Binding("NgayCap"));
                congtrinh.SetBinding(Template_CongTrinh.FileGiayPhepProperty, new Binding("LstFileGiayPhep"));
                congtrinh.SetBinding(Template_CongTrinh.FileBanVeProperty, new Binding("LstFileBanVe"));
                congtrinh.SetBinding(Template_CongTrinh.NgayKhoiCongProperty, new Binding("NgayKhoiCong"));
                congtrinh.SetBinding(Template_CongTrinh.GiayPhepXayDungIDProperty, new Binding("ID"));
                // This is a fixed value, not a binding, so every row in this list shows the
                // complaint count.
                congtrinh.SetValue(Template_CongTrinh.IsShowSoLuotPhanAnhProperty, true);
                congtrinh.SetBinding(Template_CongTrinh.SoLuotPhanAnhProperty, new Binding("SoLuotPhanAnh"));
                congtrinh.SetBinding(Template_CongTrinh.SoLuotKiemTraProperty, new Binding("SoLuotKiemTra"));
                congtrinh.TapXemFile += Template_CongTrinh_TapXemFile;
                // Setting Source makes the path resolve from giayphepxd instead of the row item,
                // so the command comes from that element's BindingContext.
                congtrinh.SetBinding(Template_CongTrinh.XemListPhanAnhCommandProperty, new Binding { Source = giayphepxd, Path = "BindingContext.XemListPhanAnhCommand" });
                congtrinh.SetBinding(Template_CongTrinh.XemListKiemTraCommandProperty, new Binding { Source = giayphepxd, Path = "BindingContext.XemListKiemTraCommand" });
                congtrinh.SetBinding(Template_CongTrinh.NgayKiemTraCuoiProperty, new Binding("ThongTinKiemTraLast"));

                var bottom = new CustomBarChucNang();
                bottom.SetBinding(CustomBarChucNang.Text_1Property, new Binding("TenDonViCap"));
                bottom.SetBinding(CustomBarChucNang.Text_2Property, new Binding("TenPhuong"));
                bottom.SetBinding(CustomBarChucNang.XuLyCommandProperty, new Binding { Source = giayphepxd, Path = "BindingContext.XuLyCommand" });
                // The "." path passes the whole row item as the command parameter, so XuLyCommand
                // receives the item that was tapped.
                bottom.SetBinding(CustomBarChucNang.TappedCommandParamProperty, new Binding("."));
                // The card stays in row 0 by default; row 1 puts the bar below it.
                Grid.SetRow(bottom, 1);

                // The Auto row lets the card grow with its content, while the bar keeps a fixed
                // height of 45.
                return new Grid()
                {
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = new GridLength(45) }
                    },
                    Children =
                    {
                        congtrinh,
                        bottom
                    }
                };
            });
        }
    }
}
