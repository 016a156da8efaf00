// Stand-in for ZXing.Net.Mobile (not served here): MobileBarcodeScanner.Scan() returns the barcode the
// device stand-in has given (MobileBarcodeScanner.ProximoCodigo) and takes it, or null when none was
// given, as when the user closes the camera. The Result is the served ZXing.Net's.
using System.Linq;
using System.Threading.Tasks;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        /// <summary>
        /// The next code "in front of the camera", set by the device stand-in; a Scan takes it.
        /// </summary>
        public static string ProximoCodigo { get; set; }

        public string TopText { get; set; }
        public string BottomText { get; set; }

        public Task<Result> Scan()
        {
            var codigo = ProximoCodigo;
            ProximoCodigo = null;
            if (codigo == null)
                return Task.FromResult<Result>(null);
            return Task.FromResult(new Result(codigo, null, null, Formato(codigo)));
        }

        private static BarcodeFormat Formato(string codigo)
        {
            if (codigo.Length > 0 && codigo.All(char.IsDigit))
            {
                switch (codigo.Length)
                {
                    case 8: return BarcodeFormat.EAN_8;
                    case 12: return BarcodeFormat.UPC_A;
                    case 13: return BarcodeFormat.EAN_13;
                }
            }
            return BarcodeFormat.CODE_128;
        }
    }
}
