/*
 * A WPF binding converter that turns a path or URI string into a frozen BitmapImage; null or empty
 * input gives null, and converting back throws.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Globalization;

namespace AccountSelector
{
    [ValueConversion(typeof(string), typeof(BitmapImage))]
    public sealed class UriToImageConverter : System.Windows.Data.IValueConverter
    {
        public UriToImageConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) {
                return null;
            }
            
            string path = value.ToString();

            if (!string.IsNullOrEmpty(path)) {
                BitmapImage result = new BitmapImage();
                
                result.BeginInit();
                // new Uri(path) needs an absolute URI, so a relative path throws
                // UriFormatException.
                result.UriSource = new Uri(path);
                // OnLoad reads the whole image during EndInit, so the source is not held open
                // afterwards; Freeze then makes the bitmap usable from any thread.
                result.CacheOption = BitmapCacheOption.OnLoad;
                result.EndInit();
                result.Freeze();
                return result;
            }
            return null;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException(StringResolver.LookupString(-2025545157));
        }
    }
}
