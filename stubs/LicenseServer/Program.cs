// Stand-in for the product's floating license server, which can't be had here.
// Started as `mono LicenseServer.exe <port>`, it answers HTTP on that port of this machine and
// refuses every request (403): it hands out no license.
using System;
using System.IO;
using System.Net;

namespace LicenseServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + int.Parse(args[0]) + "/");
            listener.Start();
            Console.WriteLine("License server stand-in on port {0}: refusing every request", args[0]);
            for (;;)
            {
                HttpListenerContext ctx = listener.GetContext();
                ctx.Request.InputStream.CopyTo(Stream.Null);
                ctx.Response.StatusCode = 403;
                ctx.Response.StatusDescription = "No license available";
                ctx.Response.Close();
            }
        }
    }
}
