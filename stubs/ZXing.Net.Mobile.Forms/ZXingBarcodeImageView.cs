// Stand-in for ZXing.Net.Mobile.Forms' ZXingBarcodeImageView: an Image that holds the code it shows.
using Xamarin.Forms;
using ZXing.Common;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingBarcodeImageView : Image
    {
        public BarcodeFormat BarcodeFormat { get; set; }
        public EncodingOptions BarcodeOptions { get; set; }
        public string BarcodeValue { get; set; }
    }
}
