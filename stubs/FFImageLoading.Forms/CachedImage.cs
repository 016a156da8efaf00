// Stand-in for FFImageLoading.Forms (not served here): CachedImage is a plain Image; CacheDuration is
// kept as the XAML sets it, nothing is cached here.
using System;
using System.ComponentModel;
using System.Globalization;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public static readonly BindableProperty CacheDurationProperty =
            BindableProperty.Create(nameof(CacheDuration), typeof(TimeSpan?), typeof(CachedImage), null);

        [Xamarin.Forms.TypeConverter(typeof(ConversorDuracao))]
        public TimeSpan? CacheDuration
        {
            get { return (TimeSpan?)GetValue(CacheDurationProperty); }
            set { SetValue(CacheDurationProperty, value); }
        }

        /// <summary>
        /// Reads the XAML text ("7.00:00:00") as a TimeSpan.
        /// </summary>
        public class ConversorDuracao : Xamarin.Forms.TypeConverter
        {
            public override object ConvertFromInvariantString(string value)
            {
                if (string.IsNullOrWhiteSpace(value))
                    return null;
                return TimeSpan.Parse(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
