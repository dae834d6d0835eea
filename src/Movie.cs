/*
 * A Movie holds one catalogue entry: id, video name, URL and a poster bitmap decoded from Base64.
 * Except for id "-100", which gets fixed tutorial labels, the constructor starts a background
 * fetch of a JSON metadata file that fills Name and Category and then asks the owning fragment to
 * refresh its adapter. The nested VideoPositions class keeps resume positions as a list persisted
 * to a JSON file. It finds movies in the shared Statics.Movies under a lock and reads and writes
 * the shared Statics.VideoPositions instance, matching entries on id, name, video name and
 * category.
 */
using Android.OS;
using Xamarin.Essentials;
using Application = Android.App.Application;
using Path = System.IO.Path;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;

namespace FenbeVio;

public class Movie : Java.Lang.Object
{
    public string Id;
    public string Url;
    public string Name;
    public string VideoName;
    public string Category;
    public string ImageName;
    public Bitmap Image;
    private readonly MainFragment _fragment;

    #region MovieClass
    /// <summary>
    /// parameters must hold at least three items: video name, URL and Base64 poster. Because
    /// ParseMainJson is async void, the constructor returns before Name and Category are set, and
    /// they stay null if the fetch fails.
    /// </summary>
    public Movie(string id, List<string> parameters, MainFragment fragment)
    {
        Id = id;
        VideoName = parameters[0];
        Url = parameters[1];
        _fragment = fragment;
        // A zero-length decode result selects the bundled film drawable instead of decoding bytes.
        var imageByteArray = Base64.Decode(parameters[2], Base64Flags.Default);
        Image = imageByteArray is { Length: > 0 }
            ? BitmapFactory.DecodeByteArray(imageByteArray, 0, imageByteArray.Length)
            : BitmapFactory.DecodeResource(Application.Context.Resources, Resource.Drawable.film);

        if (id == "-100")
        {
            Category = "Tutorial";
            Name = "Watch It!";
        }
        else ParseMainJson();
    }

    /// <summary>
    /// For example, id "42" gives "{ContentUrl}/content/42", so the metadata file is requested from
    /// ".../content/42/42.txt".
    /// </summary>
    private string GetFullMovieUrl() => $"{Statics.ContentUrl}/content/{Id}";

    /// <summary>
    /// Every failure is logged and turned into an empty string, so the caller checks for empty
    /// instead of catching.
    /// </summary>
    private async Task<string> GetMainJson()
    {
        try
        {
            var tempBytes = await Statics.GetRequest($"{GetFullMovieUrl()}/{Id}.txt", 8000);
            return Encoding.UTF8.GetString(tempBytes);
        }
        catch (Exception e)
        {
            Statics.Log("Error on Movie - GetMainJson -> " + e.Message);
            return string.Empty;
        }
    }

    private async void ParseMainJson()
    {
        try
        {
            var res = await GetMainJson();
            if (res == string.Empty) return;

            var stringContent = new StringContent(res);
            // The expected shape is an object of objects with string values; the outer keys are
            // ignored.
            var metadata = await stringContent.ReadFromJsonAsync<Dictionary<string, Dictionary<string, string>>>();

            // Each inner object overwrites Name and Category, so with several entries the last one
            // wins.
            foreach (var value in metadata?.Values)
            {
                // A missing "Name" or "Category" key throws, which is caught below, so the adapter
                // is not refreshed.
                Name = value["Name"];
                Category = value["Category"];
            }
            _fragment.UpdateAdapter();
        }
        catch (Exception e)
        {
            Statics.Log("Error on Movie - ParseMainJson -> " + e.Message);
        }
    }

    /// <summary>
    /// Downloads the named poster from the movie's content folder and replaces Image; a null
    /// response falls back to the film drawable, and an exception leaves the current Image
    /// unchanged.
    /// </summary>
    private async void GetMainPoster(string imageName)
    {
        try
        {
            var res = await Statics.GetRequest($"{GetFullMovieUrl()}/{imageName}", 10000);
            Image = res is not null
                ? await BitmapFactory.DecodeByteArrayAsync(res, 0, res.Length)
                : await BitmapFactory.DecodeResourceAsync(Resources.System, Resource.Drawable.film);
        }
        catch (Exception e)
        {
            Statics.Log("Error on moviest - GetMainPoster -> " + e.Message);
        }
    }
    #endregion
    #region VideoPositions
    [Serializable]
    public class VideoPositions
    {
        /// <summary>
        /// IncludeFields is needed because every data member here is a public field, which
        /// System.Text.Json skips by default.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOptions = new() { IncludeFields = true };
        private string _videoPositionsFilePath = Path.Combine(Statics.SdPath, Statics.VideoPositionsFileName);
        public List<VideoPositionsStruct> VideoPositionsList;

        public VideoPositions() => VideoPositionsList = new List<VideoPositionsStruct>();

        [Serializable]
        public struct VideoPositionsStruct
        {
            public DateTime Date;
            public string Id;
            public string Name;
            public string VideoName;
            public string Category;
            public long VideoPosition;
        }

        /// <summary>
        /// Returns the stored position for id, or -1 when no loaded movie has that id, no entry
        /// matches, or an error occurs. All four fields must match, so an entry saved under older
        /// metadata for the same id is ignored.
        /// </summary>
        public long ReadVideoPosition(string id)
        {
            try
            {
                Movie movie = null;
                lock (Statics.Movies)
                {
                    foreach (var keyValuePair in Statics.Movies)
                    {
                        // ToArray takes a snapshot of each category list while the lock is held.
                        var movies = keyValuePair.Value.ToArray();
                        movie = movies.FirstOrDefault(x => x.Id == id);
                        if (movie is not null) 
                        {
                            break;
                        }
                    }
                }
                if (movie == null) return -1;

                var matches = Statics.VideoPositions.VideoPositionsList
                    .Where(item => item.Id == id && item.Name == movie.Name && item.VideoName == movie.VideoName && item.Category == movie.Category);

                foreach (var it in matches)
                {
                    return it.VideoPosition;
                }

                return -1;
            }
            catch (Exception ex)
            {
                Statics.Log("Error on VideoPosition - ReadVideoPosition -> " + ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// Returns the index of the first entry matching all four values, or -1. Array.IndexOf
        /// compares structs by value, so it lands on that first matching entry.
        /// </summary>
        private int VideoPositionContainItem(string id, string name, string videoName, string category)
        {
            try
            {
                var matches = Statics.VideoPositions.VideoPositionsList
                    .Where(item => item.Id == id &&
                                   item.Name == name &&
                                   item.VideoName == videoName &&
                                   item.Category == category);

                foreach (var it in matches)
                {
                    return Array.IndexOf(Statics.VideoPositions.VideoPositionsList.ToArray(), it);
                }

                return -1;
            }
            catch (Exception ex)
            {
                Statics.Log("Error on VideoPosition - VideoPositionContainItem -> " + ex.Message);
                return -1;
            }
        }

        private void DeleteOldPositionsListItems()
        {
            try
            {
                // Dates are compared day by day: an entry dated the 1st is removed on the 16th (15
                // days) but kept on the 15th (14 days).
                for (var i = 0; i < Statics.VideoPositions.VideoPositionsList.Count; i++)
                {
                    var timeSpan = DateTime.Now.Date - Statics.VideoPositions.VideoPositionsList[i].Date;
                    if (timeSpan.Days > 14)
                    {
                        Statics.VideoPositions.VideoPositionsList.RemoveAt(i);
                        // Stepping back re-examines the element that RemoveAt shifted into slot i.
                        i--;
                    }
                }
            }
            catch (Exception e)
            {
                Statics.Log("Error on VideoPosition - DeleteOldPositionListItems -> " + e.Message);
            }
        }

        /// <summary>
        /// Prunes old entries, resolves the movie's current metadata, replaces any existing entry
        /// and rewrites the file. Nothing is saved when no loaded movie has the id.
        /// </summary>
        public void WriteVideoPositions(string id, long videoPosition)
        {
            try
            {
                DeleteOldPositionsListItems();
                Movie movie = null;
                lock (Statics.Movies)
                {
                    foreach (var keyValuePair in Statics.Movies)
                    {
                        movie = keyValuePair.Value.ToArray().FirstOrDefault(x => x.Id == id);
                        if (movie is not null)
                        {
                            break;
                        }
                    }
                }
                if (movie == null) return;

                var containIndex = VideoPositionContainItem(id, movie.Name, movie.VideoName, movie.Category);
                // Removing and then appending moves the entry to the end of the list with today's
                // date.
                if (containIndex >= 0)
                    Statics.VideoPositions.VideoPositionsList.RemoveAt(containIndex);

                Statics.VideoPositions.VideoPositionsList.Add(new VideoPositionsStruct
                {
                    Date = DateTime.Now.Date, Id = id, Name = movie.Name, VideoName = movie.VideoName,
                    Category = movie.Category, VideoPosition = videoPosition
                });

                SaveVideoPositions();
            }
            catch (Exception e)
            {
                Statics.Log("Error on VideoPosition - WriteVideoPositions -> " + e.Message);
            }
        }

        /// <summary>
        /// FileMode.Create truncates any existing file. The shared Statics.VideoPositions is what
        /// gets written, not necessarily this instance.
        /// </summary>
        private void SaveVideoPositions()
        {
            FileStream stream = null;
            try
            {
                stream = new FileStream(_videoPositionsFilePath, FileMode.Create, FileAccess.Write);
                var bytes = JsonSerializer.SerializeToUtf8Bytes(Statics.VideoPositions, JsonOptions);
                stream.Write(bytes, 0, bytes.Length);
                stream.Close();
            }
            catch (Exception ex)
            {
                Statics.Log("Error on VideoPosition - SaveVideoPositions -> " + ex.Message);
                stream?.Close();
            }
        }

        public void LoadVideoPosition()
        {
            // This guarantees a list exists even when the file is missing or unreadable.
            Statics.VideoPositions.VideoPositionsList ??= new List<VideoPositionsStruct>();
            FileStream stream = null;
            try
            {
                if (File.Exists(_videoPositionsFilePath))
                {
                    stream = new FileStream(_videoPositionsFilePath, FileMode.Open, FileAccess.Read);
                    var reader = new StreamReader(stream);
                    // A null result keeps the current instance. Otherwise the shared
                    // Statics.VideoPositions object is replaced outright.
                    Statics.VideoPositions = JsonSerializer.Deserialize<VideoPositions>(reader.ReadToEnd(), JsonOptions) ?? Statics.VideoPositions;
                    stream.Close();
                }
            }
            catch (Exception e)
            {
                Statics.Log("Error on VideoPosition - LoadVideoPosition -> " + e.Message);
                stream?.Close();
            }
        }
        #endregion
    }
}
