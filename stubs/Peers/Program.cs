// Stand-ins for the outside programs FenbeVio talks to (not their code):
//   Peers device ADDRESS CATALOGUE.json  a media device: on the hello broadcast to UDP 11001 it POSTs its
//                                        catalogue to http://<sender>:8888/ from ADDRESS and prints the reply.
//   Peers content FOLDER PREFIX          the content server: serves /content/<id>/<id>.txt from FOLDER/content.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Peers
{
    public static class Program
    {
        public static Task Main(string[] args) =>
            args[0] == "device" ? Device(IPAddress.Parse(args[1]), args[2]) : Content(args[1], args[2]);

        public static async Task Device(IPAddress address, string catalogue)
        {
            using var udp = new UdpClient();
            udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            udp.Client.Bind(new IPEndPoint(IPAddress.Any, 11001));
            using var http = new HttpClient(new SocketsHttpHandler
            {
                ConnectCallback = async (context, token) =>
                {
                    var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    socket.Bind(new IPEndPoint(address, 0));
                    await socket.ConnectAsync(context.DnsEndPoint, token);
                    return new NetworkStream(socket, true);
                },
            });
            Console.WriteLine($"device {address}: listening on UDP 11001");
            while (true)
            {
                var hello = await udp.ReceiveAsync();
                if (Encoding.ASCII.GetString(hello.Buffer) != "Hello, Kino&more!") continue;
                var reply = await http.PostAsync($"http://{hello.RemoteEndPoint.Address}:8888/", new StringContent(File.ReadAllText(catalogue)));
                Console.WriteLine($"device {address}: {await reply.Content.ReadAsStringAsync()}");
            }
        }

        public static async Task Content(string folder, string prefix)
        {
            using var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            while (true)
            {
                var context = await listener.GetContextAsync();
                var file = Path.Combine(folder, context.Request.Url.AbsolutePath.TrimStart('/'));
                if (File.Exists(file))
                    await context.Response.OutputStream.WriteAsync(await File.ReadAllBytesAsync(file));
                else
                    context.Response.StatusCode = 404;
                context.Response.Close();
            }
        }
    }
}
