/*
 * Provides a value converter that negates a number in both directions, so 12.5 becomes -12.5 and
 * -12.5 becomes 12.5.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace EvmeDex.UploadPlugin.Model.View.SupportClasses
{
    [ValueConversion(typeof(int), typeof(int))]
    public class InvertSignConverter : IValueConverter
    {
        public static InvertSignConverter Instance = new InvertSignConverter();

        /// <summary>
        /// The value is unboxed as a double, so the bound source must supply a boxed double.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (double)value * -1.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (double)value * -1.0;
        }
    }
}
