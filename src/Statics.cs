/*
 * Holds app-wide shared state and helpers: logging to logcat and a file, toasts, a UDP broadcast
 * announcement, HTTP GETs that return raw bytes, and launching VLC or ViMu for a video. OpenPlayer
 * reads the resume position from the shared VideoPositions, asks the user which player to use, and
 * passes the URI, title and position to the chosen starter, which launches it with the movie id as
 * the request code. Main must be set before the broadcast and player methods run, because toasts,
 * dialogs and launches go through it. Failures are caught and logged, or turned into null, instead
 * of being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Widget;
using AndroidX.Fragment.App;
using static FenbeVio.Movie;

namespace FenbeVio
{
    public static class Statics
    {
        private const string LogFileName = "LogLauncher.txt";
        /// <summary>
        /// The null-conditional makes this null when GetExternalFilesDir returns null; Path.Combine
        /// in Log then throws, and Log's catch handles it.
        /// </summary>
        public static readonly string SdPath = Application.Context.GetExternalFilesDir(String.Empty)?.Path;
        public static HttpServerListener Server = null;
        /// <summary>
        /// Shared store that OpenPlayer reads resume positions from, keyed by movie id.
        /// </summary>
        public static VideoPositions VideoPositions = new VideoPositions();
        public const string VideoPositionsFileName = "movies.pos";
        public const string MainUrl = "https://media-catalog.example";
        /// <summary>
        /// Base of the content server that holds each movie's metadata; FENBEVIO_CONTENT_URL points it
        /// at another one.
        /// </summary>
        public static readonly string ContentUrl = Environment.GetEnvironmentVariable("FENBEVIO_CONTENT_URL") ?? "https://media-content.example";
        public static readonly Dictionary<string, List<Movie>> Movies = new Dictionary<string, List<Movie>>();
        /// <summary>
        /// Maps category keys to the labels shown for them.
        /// </summary>
        public static readonly Dictionary<string, string> Categories = new Dictionary<string, string>
        {
            {"torrents","Новые 24"},
            {"top24","Top 24"},
            {"kino","Зарубежные фильмы"},
            {"nashe_kino","Наши фильмы"},
            {"seriali","Зарубежные сериалы"},
            {"nashi_seriali","Наши сериалы"},
            {"multiki","Мульт"},
            {"anime","Аниме"},
            {"jumor","Юмор"},
            {"nauchno_popularnoe","Науч-фильм"},
            {"tv","ТВ"},
            {"inostrannoe","Ино релизы"},
            {"games","Игры"},
            {"soft","Софт"},
            {"sport","Спорт"},
            {"knigi","Книги"},
            {"audio","Музыка"},
            {"byt","Хоз/быт"},
        };

        /// <summary>
        /// Writes at error level to logcat, then appends a timestamped line to the log file;
        /// FileShare.ReadWrite lets other handles keep the file open, and the catch sends any
        /// failure to the console so logging never throws.
        /// </summary>
        public static void Log(string message)
        {
            try
            {
                // A null message is logged to logcat as an empty string.
                Android.Util.Log.Error("ERROR_ELTAVO", message ?? "");
                using FileStream fs = new FileStream(Path.Combine(SdPath, LogFileName), FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                using StreamWriter file = new StreamWriter(fs);
                file.WriteLine(DateTime.Now + " -> " + message);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        public static void ShowToast(Context context, string toast)
        {
            try
            {
                // The context given to broadcast receivers is not an Activity, so the toast is
                // shown directly; any other context is cast to Activity and the toast is posted to
                // its UI thread. A non-Activity context fails the cast and is logged.
                if (context.ToString().Contains("ReceiverRestrictedContext"))
                {
                    Toast.MakeText(context, toast, ToastLength.Short)?.Show();
                    return;
                }
                ((Activity) context).RunOnUiThread(() => { Toast.MakeText(context, toast, ToastLength.Short)?.Show(); });
            }
            catch (Exception e)
            {
                Log($"ERROR GetVideoCollection - ShowToast -> {e}");
            }
        }

       public static FragmentActivity Main;

        /// <summary>
        /// Sends one ASCII datagram to port 11001 on the local broadcast address. Because the
        /// method is async void, its exceptions cannot reach the caller, so they are all logged
        /// here.
        /// </summary>
        public static async void SendBroadcastRequest()
        {
            try
            {
                const int port = 11001;
                var localBroadcast = new GetSubNetClass();

                // Without a broadcast address, the user gets a toast and nothing is sent.
                if (localBroadcast.LBroadcast == null)
                {
                    ShowToast(Main, "Error with network");
                    return;
                }
                IPEndPoint ep = new IPEndPoint(localBroadcast.LBroadcast, port);
                using Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                // Sending to a broadcast address fails unless the socket has the Broadcast option
                // set.
                s.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);

                const string msg = "Hello, Kino&more!";
                await s.SendToAsync(new ArraySegment<byte>(Encoding.ASCII.GetBytes(msg)), SocketFlags.None, ep);
            }
            catch (Exception e)
            {
                Log($"Error on Statics -SendBroadcastRequest -> {e}");
            }
        }

        /// <summary>
        /// timeOut is in milliseconds, so 5000 gives a 5 second limit. Only a 200 response returns
        /// its body; other statuses, timeouts and invalid URLs all return null.
        /// </summary>
        public static async Task<byte[]> GetRequest(string url,int timeOut)
        {
            try
            {
                System.Uri uri = new System.Uri(url);
                // These ServicePointManager settings are process-wide and are set again on every
                // call.
                ServicePointManager.DefaultConnectionLimit = 45;
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.DnsRefreshTimeout = 355;
                var handler = new HttpClientHandler
                {
                    CheckCertificateRevocationList = false,
                    UseCookies = false,
                    ClientCertificateOptions = ClientCertificateOption.Automatic,
                    AutomaticDecompression = DecompressionMethods.Deflate,
                    AllowAutoRedirect = true,
                };
                // A new handler and client are created for each request and disposed when it ends.
                using var httpClient = new HttpClient(handler);
                httpClient.Timeout = new TimeSpan(0,0,0, 0, timeOut);
                httpClient.DefaultRequestHeaders.UserAgent.ParseAdd("EltavoWidgetAgent");
                using var responseMessage = await httpClient.GetAsync(uri);
                if (responseMessage.StatusCode == HttpStatusCode.OK)
                {
                    return await responseMessage.Content.ReadAsByteArrayAsync();
                }
                // The catch below turns this into a null result.
                throw new Exception($"Не верный ответ от сервера -> {responseMessage.StatusCode}");
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static void OpenPlayer(string absoluteUri,string title, string id)
        {
            try
            {
                long position = 0;
                // The id "-100" skips the position lookup, so playback starts at 0.
                if (id != "-100")
                {
                    position = VideoPositions.ReadVideoPosition(id);
                }
                Android.Net.Uri uri = Android.Net.Uri.Parse(absoluteUri);
                // The title is cut at the first '/' unless that part is empty: "Name / Alt"
                // becomes "Name " with its trailing space, while "/Alt" stays whole.
                if (title.Split('/')[0] != string.Empty) { title = title.Split("/")[0]; }
                var builder = new AlertDialog.Builder(Main);
                builder.SetTitle("Выбирите плеер");
                builder.SetMessage("Выбранный плеер должен быть установлен!");
                builder.SetPositiveButton("VLC Player", (_, _) => {StartVlcPlayer(uri, title, position,id); });
                builder.SetNegativeButton("ViMu Player", (_, _) => {StartVimuPlayer(uri, title, position,id); });
                builder.SetNeutralButton("Отмена", (_,_) => {});
                builder.Show();
            }
            catch (Exception e)
            {
                Log("Error on Statics - OpenPlayer ->" + e.Message);
            }
        }

        /// <summary>
        /// Tries the net.gtvbox.vimuhd package first. If no activity is found, it retries once with
        /// net.gtvbox.videoplayer, then shows a toast if that also fails.
        /// </summary>
        private static void StartVimuPlayer(Android.Net.Uri uri, string title, long position,string id, string package = "net.gtvbox.vimuhd")
        {
            try
            {
                var intent = new Intent(Intent.ActionView);
                if (uri is not null) intent.SetDataAndTypeAndNormalize(uri, "video/*");
                intent.SetPackage(package);
                intent.PutExtra("forcename", title);
                // ViMu gets the position as an int extra, so it is narrowed from long.
                if (position > 0) intent.PutExtra("startfrom", (int)position);
                intent.PutExtra("forceresume", false);
                // The movie id becomes the request code, so the result can be matched to the
                // movie.
                Main.StartActivityForResult(intent, Convert.ToInt32(id));
            }
            catch (ActivityNotFoundException)
            {
                if(package == "net.gtvbox.vimuhd") StartVimuPlayer(uri,title,position,id,"net.gtvbox.videoplayer");
                else ShowToast(Main,"ViMu Player не установлен!");
            }
        }
        private static void StartVlcPlayer(Android.Net.Uri uri, string title, long position,string id)
        {
            try
            {
                var intent = new Intent(Intent.ActionView);
                if (uri is not null) intent.SetDataAndTypeAndNormalize(uri, "video/*");
                intent.PutExtra("title", title);
                intent.SetPackage("org.videolan.vlc");
                // Below Android 13 (Tiramisu), the VLC video player activity is targeted
                // explicitly. From 13 on, only the package is set.
                if (Build.VERSION.SdkInt < BuildVersionCodes.Tiramisu) intent.SetComponent(new ComponentName("org.videolan.vlc", "org.videolan.vlc.gui.video.VideoPlayerActivity"));
                // VLC gets the position as a long, unlike the int sent to ViMu.
                if (position > 0) intent.PutExtra("position", position);
                intent.PutExtra("from_start", false);
                Main.StartActivityForResult(intent, Convert.ToInt32(id));
            }
            catch (ActivityNotFoundException)
            {
                ShowToast(Main, "VLC Player не установлен!");
            }
        }
    }
}
