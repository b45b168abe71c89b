// Stand-in for Google's sheet export server (https://docs.google.com): answers
// GET /spreadsheets/d/<docId>/export?format=csv&gid=<gid> with the file <folder>/<docId>/<gid>.csv,
// 404 Not Found for an unknown sheet, on loopback only. The WWW stand-in sends docs.google.com requests
// here while the environment variable STANDIN_DOCS_GOOGLE_URL holds its address (http://127.0.0.1:<port>).
// On its own: dotnet run --project stubs/GSheetServer -- <folder> <port>   (port 0 picks a free one)
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace StandIn
{
    public sealed class GSheetServer : IDisposable
    {
        readonly string folder;
        readonly TcpListener listener;

        /// <summary>Starts serving the folder's sheets on 127.0.0.1 at the port (0: a free one).</summary>
        public GSheetServer(string folder, int port = 0)
        {
            this.folder = Path.TrimEndingDirectorySeparator(Path.GetFullPath(folder));
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port { get; }

        /// <summary>The address to put in STANDIN_DOCS_GOOGLE_URL.</summary>
        public string Url => "http://127.0.0.1:" + Port;

        public void Dispose() => listener.Stop();

        void Serve()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException) { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(client));
            }
        }

        void Answer(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                string requestLine = reader.ReadLine() ?? string.Empty;
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }

                string file = SheetFile(requestLine);
                byte[] body = file != null ? File.ReadAllBytes(file) : Encoding.ASCII.GetBytes("Not Found");
                string head = (file != null ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\n"
                    + "Content-Type: " + (file != null ? "text/csv" : "text/plain") + "; charset=utf-8\r\n"
                    + "Content-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
                byte[] headBytes = Encoding.ASCII.GetBytes(head);
                stream.Write(headBytes, 0, headBytes.Length);
                stream.Write(body, 0, body.Length);
            }
        }

        // The sheet's file for a request line "GET /spreadsheets/d/<docId>/export?format=csv&gid=<gid> HTTP/1.1", or null.
        string SheetFile(string requestLine)
        {
            string[] parts = requestLine.Split(' ');
            if (parts.Length != 3 || parts[0] != "GET" || !parts[1].StartsWith("/")) return null;
            var uri = new Uri("http://127.0.0.1" + parts[1]);
            string[] segments = uri.AbsolutePath.Split('/');
            var query = HttpUtility.ParseQueryString(uri.Query);
            if (segments.Length != 5 || segments[1] != "spreadsheets" || segments[2] != "d" || segments[4] != "export"
                || query["format"] != "csv" || string.IsNullOrEmpty(query["gid"])) return null;

            string file = Path.GetFullPath(Path.Combine(folder, Uri.UnescapeDataString(segments[3]), query["gid"] + ".csv"));
            return file.StartsWith(folder + Path.DirectorySeparatorChar) && File.Exists(file) ? file : null;
        }

        public static int Main(string[] args)
        {
            if (args.Length != 2 || !int.TryParse(args[1], out int port))
            {
                Console.Error.WriteLine("usage: GSheetServer <folder> <port>");
                return 2;
            }
            using (var server = new GSheetServer(args[0], port))
            {
                Console.WriteLine("Serving " + server.folder + " at " + server.Url + " (Ctrl+C stops)");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
