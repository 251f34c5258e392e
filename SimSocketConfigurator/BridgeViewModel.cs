/*
 * Wraps one Bridge model for editing and validation. Its Ip, IpNet and Direction properties write
 * straight through to the shared Bridge object and raise change notifications. They also raise
 * Name, which is derived from Ip and IpNet. Validation is exposed through IDataErrorInfo. The IP
 * net check consults the root view model's bridge list, so each bridge's result depends on its
 * siblings.
 */
using System;
using System.Text;
using System.Linq;
using System.Net;
using System.Collections.Generic;
using System.ComponentModel; // IDataErrorInfo

namespace SimSocketConfigurator
{
    public class BridgeViewModel : ObservableObject, IDataErrorInfo
    {
        /// <summary>
        /// Parent view model, read only by the IP net uniqueness check.
        /// </summary>
        ApplicationViewModel _root;
        Bridge _bridge;
        List<string> _localIPAddresses;

        /// <summary>
        /// Raises PropertyChanged for Bridge and LocalIPAddresses before any listener can be
        /// attached. _root is set last but is only needed at validation time.
        /// </summary>
        public BridgeViewModel(Bridge bridge, ApplicationViewModel root, List<string> localIPAddresses)
        {
            Bridge = bridge;
            LocalIPAddresses = localIPAddresses;
            _root = root;
        }

        #region IDataErrorInfo Members

        /// <summary>
        /// Passing null to the indexer runs every validator, so Error holds all messages for the
        /// object.
        /// </summary>
        public string Error => this[null];

        public string Name => "Ip: " + Ip + " Net: " + IpNet;

        /// <summary>
        /// Validates only the named property, or both for null or empty. Example: Ip "abc" and
        /// IpNet "x" give "Please enter a valid IP address. Please enter an integer.".
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                var sb = new StringBuilder();

                if (string.IsNullOrEmpty(propertyName) || propertyName == "Ip")
                {
                    var result = ValidateIp();
                    if (!string.IsNullOrEmpty(result))
                    {
                        sb.Append(result).Append(' ');
                    }
                }

                if (string.IsNullOrEmpty(propertyName) || propertyName == "IpNet")
                {
                    var result = ValidateIpNet();
                    if (!string.IsNullOrEmpty(result))
                    {
                        sb.Append(result).Append(' ');
                    }
                }

                if (sb.Length != 0)
                {
                    // Each message is followed by a space, and the last one is dropped.
                    return sb.Remove(sb.Length - 1, 1).ToString();
                }
                else
                {
                    // Null rather than empty signals no error to the binding engine.
                    return null;
                }
            }
        }

        /// <summary>
        /// True when neither Ip nor IpNet has an error.
        /// </summary>
        public bool IsValid => string.IsNullOrEmpty(Error);

        #endregion

        #region Properties

        public Bridge Bridge
        {
            get { return _bridge; }
            set
            {
                if (_bridge != value)
                {
                    _bridge = value;
                    RaisePropertyChanged("Bridge");
                }
            }
        }

        public List<string> LocalIPAddresses
        {
            get { return _localIPAddresses; }
            set
            {
                if (_localIPAddresses != value)
                {
                    _localIPAddresses = value;
                    RaisePropertyChanged("LocalIPAddresses");
                }
            }
        }

        public string Direction
        {
            get { return _bridge.Direction; }
            set
            {
                if (_bridge.Direction != value)
                {
                    _bridge.Direction = value;
                    RaisePropertyChanged("Direction");
                }
            }
        }

        public string Ip
        {
            get { return _bridge.Ip; }
            set
            {
                if (_bridge.Ip != value)
                {
                    _bridge.Ip = value;
                    // Name is built from Ip, so it is refreshed here as well.
                    RaisePropertyChanged("Ip");
                    RaisePropertyChanged("Name");
                }
            }
        }

        public string IpNet
        {
            get { return _bridge.IpNet; }
            set
            {
                if (_bridge.IpNet != value)
                {
                    _bridge.IpNet = value;
                    RaisePropertyChanged("IpNet");
                    RaisePropertyChanged("Name");
                }
            }
        }

        #endregion

        #region Private Methods

        private string ValidateIp()
        {
            IPAddress ip;
            // IPAddress.TryParse fails on null, so both null and empty inputs get the message.
            if (!IPAddress.TryParse(Ip, out ip) || string.IsNullOrEmpty(Ip))
            {
                return "Please enter a valid IP address.";
            }
            return string.Empty;
        }

        /// <summary>
        /// The checks run in order and the first failure wins: integer parse, then uniqueness, then
        /// range. So "abc" reports only the integer message.
        /// </summary>
        private string ValidateIpNet()
        {
            int ipNet;
            if (!Int32.TryParse(IpNet, out ipNet))
            {
                return "Please enter an integer.";
            }

            // Compares the raw strings of all other bridges, so two bridges both set to "3" each
            // report a duplicate, while "03" and "3" do not.
            if (_root.Bridges.Any(b => b != this && b.IpNet == IpNet))
            {
                return "Please enter an IP net not used by another bridge.";
            }

            // Both bounds are inclusive; with a maximum of N, the values 0 and N pass and N+1
            // fails.
            if (ipNet < 0 || ipNet > Bridge.MaxIpNet)
            {
                return "Please enter an IP net between 0 and " + Bridge.MaxIpNet + ".";
            }

            return string.Empty;
        }

        #endregion
    }
}
