/*
 * Maps between a bridge IP string and its position in Helper.LocalIPAddresses, for a selector
 * bound by index. A value of -1 stands for no selection in both directions.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SimSocketConfigurator
{
    class BridgeIPAddressIndexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string ip = value as string;
            if (string.IsNullOrEmpty(ip))
            {
                // An empty IP means no selection; an IP missing from the list also yields -1
                // through IndexOf.
                return -1;
            }

            return Helper.LocalIPAddresses.IndexOf(ip);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int index;
            // A non-numeric value falls through to an empty string, the same as index -1.
            if (Int32.TryParse(value.ToString(), out index))
            {
                if (index == -1)
                {
                    return string.Empty;
                }
                else
                {
                    // Any other index is used directly, so it has to lie within the current
                    // address list.
                    return Helper.LocalIPAddresses[index];
                }
            }

            return string.Empty;
        }
    }
}
