using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Globalization;

namespace EvmeDex.UploadPlugin.View.Converters
{
    /// <summary>
    /// This converter makes visibility collapsed if the text is null or empty 
    /// </summary>
    class TextToVisibilityConverter : IValueConverter

    {

        /// <summary>
        /// If input string is null/empty => Ret Visibility.Collapsed else Visibility.Visible
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a Visibility target is accepted; any other target type throws.
            if (targetType != typeof(Visibility))
            {
                throw new ArgumentException("targetType");
            }

            // Non-string values count as empty and collapse the element.
            return string.IsNullOrEmpty(value as string) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Not supported. This converter is used for one way conversion from value to Visibility
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
