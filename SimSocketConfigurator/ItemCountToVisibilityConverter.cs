/*
 * Shows an element only when a bound item count is zero or negative, such as a placeholder for an
 * empty list. Any value that does not parse as an integer collapses it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SimSocketConfigurator
{
    class ItemCountToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int itemCount;

            if (Int32.TryParse(value.ToString(), out itemCount))
            {
                if (itemCount > 0)
                {
                    // Example: a count of 3 collapses the element, while 0 makes it visible.
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws on any call, so the binding must stay one-way.
            throw new NotImplementedException();
        }
    }
}
