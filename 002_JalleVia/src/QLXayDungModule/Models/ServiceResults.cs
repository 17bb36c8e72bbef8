namespace QLXayDungModule.Models
{
    // The shapes of the results the services return and of the parameters sent to them, with the
    // members their callers read and write (the service stand-in answers in these shapes).
    /// <summary>
    /// A point of a route or a pin: Id is the pin kind (LoaiCustomPin).
    /// </summary>
    public class Coordinates
    {
        public Coordinates()
        {
        }

        public Coordinates(int id, double latitude, double longitude)
        {
            Id = id;
            Latitude = latitude;
            Longitude = longitude;
        }

        public int Id { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class DanhMucSelectedModel
    {
        public int ID { get; set; }
        public bool IsDongY { get; set; }
        public bool IsSelected { get; set; }
        public string PhanLoai { get; set; }
        public string TenLyDo { get; set; }
    }

    public class MapAPI
    {
        public string Keyword { get; set; }
    }

    public class TimDuongDiMapAPI
    {
        public double DenX { get; set; }
        public double Deny { get; set; }
        public double TuX { get; set; }
        public double TuY { get; set; }
    }

    public class VietBandoPOI
    {
        public double? latitude { get; set; }
        public double? longitude { get; set; }
        public string name { get; set; }
        public string street { get; set; }
    }
}
