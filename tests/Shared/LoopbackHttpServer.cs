using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Dravolia.Tests
{
    /// <summary>
    /// A test's own HTTP server on 127.0.0.1: each request gets the status and body that
    /// respond returns for its path and query.
    /// </summary>
    public sealed class LoopbackHttpServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Func<string, (int Status, string Body)> respond;

        public LoopbackHttpServer(Func<string, (int Status, string Body)> respond)
        {
            this.respond = respond;
            // The port is picked before the prefix is added, since HttpListener needs a concrete
            // port in its prefix.
            Port = FreePort();
            listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
            listener.Start();
            // The serve loop runs in the background, so the constructor returns once the listener
            // is started.
            Task.Run(Serve);
        }

        public int Port { get; }

        public int Requests { get; private set; }

        public Uri Uri => new Uri($"http://127.0.0.1:{Port}/");

        /// <summary>
        /// Binding port 0 lets the OS choose a free port. The socket is closed again so the caller
        /// can bind that port itself.
        /// </summary>
        public static int FreePort()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // Closing the listener makes this wait throw, which is how the loop ends.
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                // The loop handles one request at a time, so the counter is only ever updated by
                // this single loop.
                Requests++;
                var (status, body) = respond(context.Request.Url.PathAndQuery);
                // A null body is sent as an empty response.
                var bytes = Encoding.UTF8.GetBytes(body ?? string.Empty);
                context.Response.StatusCode = status;
                // The length is set before writing so the response is sent with a fixed
                // Content-Length.
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
