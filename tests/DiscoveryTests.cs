/*
 * Checks how FenbeVio finds media devices: the hello broadcast at start and after a search, the
 * reply to a posted catalogue and the rows it shows, and the logging of cards and bodies it cannot
 * take. Every test shares the collection's one App fixture, so the screen, the log and the rows
 * carry over from test to test.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using AndroidStub;
using Xunit;

namespace FenbeVio.Tests
{
    [Collection("App")]
    public class DiscoveryTests
    {
        private readonly App _app;

        public DiscoveryTests(App app) => _app = app;

        [Fact]
        public void StartBroadcastsHelloOnEth0()
        {
            Assert.Equal(("Hello, Kino&more!", IPAddress.Parse("10.77.0.1"), IPAddress.Parse("10.77.0.255")), _app.StartHello);
        }

        [Fact]
        public void CatalogueGetsThanksAndADeviceRowWithMetadata()
        {
            App.Catalogue("device-3.json", "1. Device №1\n", "1.1  Аниме | Звёздный кот | image 68 bytes",
                "1.2  Зарубежные сериалы | Тихая гавань | film", "2. Tutorial\n");
        }

        [Fact]
        public void CardOfACategoryNotListedIsLoggedAndTheRestStillShow()
        {
            Assert.Equal("Thanks", App.Post("{\"301\": [\"Старый маяк\", \"http://10.77.0.3:8080/301.mkv\", \"\"], " +
                "\"202\": [\"Тихая гавань / 2020\", \"http://10.77.0.3:8080/202.mkv\", \"\"]}"));
            var log = Path.Combine(App.Files, "LogLauncher.txt");
            // WaitFor tries up to 200 times, 50 ms apart, so the log line and both rows must
            // appear within about ten seconds.
            App.WaitFor(() => File.Exists(log) && File.ReadAllText(log).Contains("Error on MainFragment - OnBindViewHolder")
                && Device.Screen.Contains("1.2  Зарубежные сериалы | Тихая гавань | film") && Device.Screen.Contains("2. Tutorial"));
        }

        [Fact]
        public void BodyThatCannotBeTakenGetsSomethingWrongAndALogLine()
        {
            Assert.Equal("Something wrong!", App.Post("not json"));
            // The log is read right after the reply without waiting, so this relies on the line
            // being written before the reply comes back.
            Assert.Contains("ERROR on ProcessResponse", File.ReadAllText(Path.Combine(App.Files, "LogLauncher.txt")));
        }

        [Fact]
        public async Task SearchClearsRowsToastsAndBroadcastsAgain()
        {
            App.Catalogue();
            while (_app.Udp.Available > 0) await _app.Hello();
            // Lines already shown are counted so that Lines[shown..] holds only what Search
            // prints.
            var shown = Device.Lines.Length;
            Device.Search();
            Assert.Equal("Hello, Kino&more!", (await _app.Hello()).Text);
            App.WaitFor(() => !Device.Screen.Contains("Device №") && Device.Screen.Contains("1.1  Tutorial | Watch It! | film"));
            Assert.Equal(["(search: fade_in animation)", "Toast: Searching devices ...."], Device.Lines[shown..].Take(2));
        }

        [Fact]
        public void SubnetBroadcastAddressFollowsTheMask()
        {
            // The mask keeps the top four bits of the third octet: 37 & 240 = 32, and 32 | 15 =
            // 47, with the last octet set to 255.
            var subnet = new IpAddressSubnet(IPAddress.Parse("172.16.37.9"), IPAddress.Parse("255.255.240.0"));
            Assert.Equal(IPAddress.Parse("172.16.47.255"), subnet.SubnetBroadcastAddress);
        }
    }
}
