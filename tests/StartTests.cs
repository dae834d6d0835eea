/*
 * Checks the two launches. The fixture's TV launch gives MainActivity, the server and a tutorial
 * row. A phone launch of the Launcher process, in a network namespace without eth or wlan, gives
 * the mobile activity and a network toast.
 */
using System;
using System.Diagnostics;
using System.IO;
using AndroidStub;
using Xunit;

namespace FenbeVio.Tests
{
    [Collection("App")]
    public class StartTests
    {
        private readonly App _app;

        public StartTests(App app) => _app = app;

        [Fact]
        public void TvLauncherStartsMainActivityWithServerAndTutorialRow()
        {
            Assert.IsType<MainActivity>(_app.Activity);
            // Even an empty catalogue gets "Thanks", and the tutorial row still appears under the
            // header.
            Assert.Equal("Thanks", App.Post("{}"));
            App.WaitFor(() => Device.Screen.StartsWith("== Kino & more ==  badge search_opaque  brand #FFDB7093")
                              && Device.Screen.Contains(". Tutorial\n") && Device.Screen.Contains(".1  Tutorial | Watch It! | film"));
        }

        [Fact]
        public void PhoneLauncherStartsMobileActivityAndToastsWithoutNetwork()
        {
            // The launcher as the README starts it, in a namespace of its own that has no eth or wlan interface.
            var start = new ProcessStartInfo("unshare", $"-rn dotnet {Path.Combine(AppContext.BaseDirectory, "Launcher.dll")} --phone")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
                Environment = { ["ANDROID_FILES_DIR"] = Directory.CreateTempSubdirectory("fenbevio-").FullName },
            };
            using var launcher = Process.Start(start);
            var screen = "";
            // Reading stops at the tutorial card or at the end of the output, so a launcher that
            // exits early does not block the test.
            while (!screen.Contains("1.1  Tutorial | Watch It! | film") && launcher.StandardOutput.ReadLine() is { } line)
                screen += line + "\n";
            launcher.StandardInput.WriteLine("quit");
            Assert.True(launcher.WaitForExit(10000));
            // Standard error is read only after the process has exited, and it must hold the
            // mobile activity's component.
            Assert.Contains("cmp=FenbeVio.MobileActivityClass", launcher.StandardError.ReadToEnd());
            Assert.Contains("Toast: Error with network", screen);
            Assert.Contains("1.1  Tutorial | Watch It! | film", screen);
        }
    }
}
