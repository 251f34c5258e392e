namespace SimSocketConfigurator
{
    /// <summary>
    /// One bridge of SimSocket.xml: the local IP address it uses, the simulated IP net it joins and
    /// its direction. The values stay strings, as they are read from and written to the file.
    /// </summary>
    public class Bridge
    {
        /// <summary>
        /// The highest IP net; the socket layer takes the net as a byte.
        /// </summary>
        public const int MaxIpNet = byte.MaxValue;

        public string Ip { get; set; }
        public string IpNet { get; set; }
        public string Direction { get; set; }
    }
}
