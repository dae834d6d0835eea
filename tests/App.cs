using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using AndroidStub;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenbeVio.Tests
{
    /// <summary>
    /// FenbeVio started once from the TV launcher, as the launcher does, with the content server on
    /// loopback and a UDP socket on port 11001 that hears its broadcasts. Runs inside stubs/lan.
    /// </summary>
    public sealed class App
    {
        public static readonly string Files = Directory.CreateTempSubdirectory("fenbevio-").FullName;
        public readonly Socket Udp = new(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        public readonly Android.App.Activity Activity;
        public readonly (string Text, IPAddress From, IPAddress To) StartHello;

        public App()
        {
            Environment.SetEnvironmentVariable("ANDROID_FILES_DIR", Files);
            Environment.SetEnvironmentVariable("FENBEVIO_CONTENT_URL", "http://127.0.0.1:8090");
            _ = Peers.Program.Content(Path.Combine(AppContext.BaseDirectory, "data"), "http://127.0.0.1:8090/");
            Udp.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            Udp.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.PacketInformation, true);
            Udp.Bind(new IPEndPoint(IPAddress.Any, 11001));
            Activity = Device.Launch(typeof(MainActivity).Assembly, Intent.CategoryLeanbackLauncher);
            StartHello = Hello().Result;
        }

        /// <summary>The next datagram on port 11001: its text, sender and destination.</summary>
        public async Task<(string Text, IPAddress From, IPAddress To)> Hello()
        {
            var buffer = new byte[256];
            using var timeout = new CancellationTokenSource(5000);
            var result = await Udp.ReceiveMessageFromAsync(buffer, new IPEndPoint(IPAddress.Any, 0), timeout.Token);
            return (Encoding.ASCII.GetString(buffer, 0, result.ReceivedBytes), ((IPEndPoint)result.RemoteEndPoint).Address, result.PacketInformation.Address);
        }

        /// <summary>POSTs a body to the app's server on port 8888, as a media device does, and returns the reply.</summary>
        public static string Post(string body)
        {
            using var http = new HttpClient();
            using var reply = http.PostAsync("http://127.0.0.1:8888/", new StringContent(body)).Result;
            return reply.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Makes row 1 the device of data/device-2.json, with its metadata from the content server.</summary>
        public static void Catalogue()
        {
            if (!Device.Screen.Contains(First)) Catalogue("device-2.json", First, "1.2  Мульт | Лисья нора | film");
        }

        private const string First = "1.1  Зарубежные фильмы | Северный ветер | image 68 bytes";

        public static void Catalogue(string file, params string[] cards)
        {
            Assert.Equal("Thanks", Post(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", file))));
            WaitFor(() => cards.All(Device.Screen.Contains));
        }

        public static void WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 200 && !condition(); i++) Thread.Sleep(50);
            Assert.True(condition(), "not seen on the screen:\n" + Device.Screen);
        }
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<App>
    {
    }
}
