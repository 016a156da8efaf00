// Stand-in for Rg.Plugins.Popup (not served here): the animation the popups' XAML describes.
// It only holds the values; nothing is animated here.
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Animations
{
    public class ScaleAnimation : IPopupAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; } = 0.8;
        public double ScaleOut { get; set; } = 0.8;
        public uint DurationIn { get; set; } = 200;
        public Easing EasingIn { get; set; } = Easing.Linear;
        public Easing EasingOut { get; set; } = Easing.Linear;
    }
}
