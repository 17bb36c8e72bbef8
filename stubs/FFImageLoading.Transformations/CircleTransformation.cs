// Stand-in for FFImageLoading.Transformations' CircleTransformation: holds the border it is
// given. Nothing is drawn here, so no pixels are cropped.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
        public double BorderSize { get; set; }
        public string BorderHexColor { get; set; }
    }
}
