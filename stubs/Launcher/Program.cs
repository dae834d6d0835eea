// Stand-in for the Android launcher (not Android's code): starts the app's activity registered for the TV
// launcher (--phone: the phone launcher), names the players installed beside it (--installed pkg,pkg) and
// takes the user's input from the console. "result" is the player finishing with its position.
using System;
using System.Reflection;
using Android.App;
using Android.Content;
using AndroidStub;

var installed = Array.IndexOf(args, "--installed");
if (installed >= 0) Device.Installed.UnionWith(args[installed + 1].Split(','));
Device.Launch(Assembly.Load("FenbeVio"), Array.IndexOf(args, "--phone") >= 0 ? Intent.CategoryLauncher : Intent.CategoryLeanbackLauncher);

for (string line; (line = Console.ReadLine()) != null;)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        switch (words.Length > 0 ? words[0] : "")
        {
            case "quit":
                return;
            case "click":
                Device.Click(int.Parse(words[1]), int.Parse(words[2]));
                break;
            case "search":
                Device.Search();
                break;
            case "press":
                Device.Press(words[1]);
                break;
            case "result" when words[1] == "vlc":
                Device.Return(Result.Ok, new Intent("org.videolan.vlc.player.result").PutExtra("extra_position", long.Parse(words[2])));
                break;
            case "result" when words[1] == "vimu":
                Device.Return(Result.Canceled, new Intent("net.gtvbox.vimuhd.result").PutExtra("position", int.Parse(words[2])));
                break;
            default:
                Console.WriteLine("commands: click ROW COLUMN | search | press VLC|ViMu|cancel | result vlc|vimu POSITION | quit");
                break;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine(e.Message);
    }
}
