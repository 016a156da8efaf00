// Stand-in for ZXing.Net.Mobile.Forms (not served here). views/scanView.xaml names this namespace in
// a xmlns and uses nothing from it: this empty class is what makes the namespace exist.
namespace ZXing.Net.Mobile.Forms
{
    public static class ZXingForms
    {
    }
}
