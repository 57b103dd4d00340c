// Stand-in for ZXing.Net.Mobile.Forms' ZXingScannerView: holds the camera switches; the phone's
// RaiseScanResult plays the camera reading a code.
using System.Threading.Tasks;
using Xamarin.Forms;
using ZXing;

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerView : View
    {
        public bool IsAnalyzing { get; set; }
        public bool IsScanning { get; set; }
        public bool IsTorchOn { get; set; }

        public event ScanResultDelegate OnScanResult;

        public void RaiseScanResult(Result result)
        {
            if (IsAnalyzing && IsScanning)
            {
                Task.Run(() => OnScanResult?.Invoke(result));
            }
        }
    }
}
