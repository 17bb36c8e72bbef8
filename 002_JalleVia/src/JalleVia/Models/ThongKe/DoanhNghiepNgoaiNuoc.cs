/*
 * Statistics row whose figures are all kept as strings, plus a name/value pair type. Only tyLeVon
 * and tyLeSoLuong notify, each by storing the value and then calling OnPropertyChanged with its
 * own name.
 */
namespace JalleVia.Models.ThongKe
{
    public class DoanhNghiepNgoaiNuoc : ObservableProperty
    {
        public string loaiThongKe { get; set; }
        public string tongSo { get; set; }
        public string tongSoNamTruoc { get; set; }
        public string tongVon { get; set; }
        public string tongVonNamTruoc { get; set; }
        public string tyTrongSL { get; set; }
        private string _tyLeVon;
        public string tyLeVon
        {
            get
            {
                return _tyLeVon;
            }
            set
            {
                // The notification fires on every write, even when the new value equals the old
                // one.
                _tyLeVon = value;
                OnPropertyChanged("tyLeVon");
            }
        }

        private string _tyLeSoLuong;
        public string tyLeSoLuong
        {
            get
            {
                return _tyLeSoLuong;
            }
            set
            {
                _tyLeSoLuong = value;
                OnPropertyChanged("tyLeSoLuong");
            }
        }
    }

    public class QuocGia
    {
        public string Name { get; set; }
        public double? Value { get; set; }

        /// <summary>
        /// The only constructor requires a non-null double, so Value starts set. The nullable
        /// property can still be set to null later.
        /// </summary>
        public QuocGia(string name, double value)
        {
            Name = name;
            Value = value;
        }
    }

}
