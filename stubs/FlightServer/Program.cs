// Stand-in for the three web APIs the app calls (FlightStats flight status, FlightAware
// FlightXML2 and the Google Distance Matrix), which can't be reached here. It listens on
// 127.0.0.1 only, and answers each request from the request and the timetable in Data/: each
// flight's times are computed for the date asked, and its status from the clock.
// Usage: FlightServer [port]   (prints "listening on http://127.0.0.1:PORT/" once ready)
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace FlightServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : FreePort();
            var api = new FlightApi(Timetable.Load(AppContext.BaseDirectory + "Data"));
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Console.WriteLine($"listening on http://127.0.0.1:{port}/");
            while (true)
            {
                var context = listener.GetContext();
                Task.Run(() => Answer(api, context));
            }
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        static void Answer(FlightApi api, HttpListenerContext context)
        {
            var (status, body) = api.Handle(context.Request.Url.AbsolutePath, context.Request.QueryString, DateTime.UtcNow);
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
