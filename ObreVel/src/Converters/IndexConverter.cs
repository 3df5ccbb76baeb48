/*
 * One-way binding converter that turns a zero-based int into one-based display text.
 */
using System;
using System.Windows.Data;

namespace ObreVel.Converters
{
    [ValueConversion(typeof(int), typeof(String))]
    public class IndexConverter : IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxes directly, so only a boxed int works. For example, 0 becomes "1" and 4
            // becomes "5", while null or a boxed long throws.
            return ((int)value + 1).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion
    }
}
