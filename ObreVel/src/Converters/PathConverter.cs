using System;
using System.Globalization;
using System.Windows.Data;
using ObreVel.Utilities;

namespace ObreVel.Converters
{
    /// <summary>
    /// Turns a path relative to the skin folder into a full one; SkinManager sets the folder.
    /// </summary>
    public class PathConverter : IValueConverter
    {
        public string globalPath;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (globalPath == null)
                globalPath = Utils.GetLocationSDKPath() + "\\skin\\";

            return globalPath + (string)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
