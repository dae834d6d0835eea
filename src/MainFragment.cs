/*
 * Leanback browse screen that lists videos offered by other devices on the network. The
 * constructor subscribes to the shared server and sends a broadcast request. Each incoming JSON
 * payload becomes one device's list of Movie items in Statics.Movies, keyed by the sender's
 * address. UpdateAdapter then rebuilds every row from Statics.Movies on the main thread and adds a
 * fixed tutorial row last. Clicking a card opens the player, and the search button clears all
 * devices and asks again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using AndroidX.Core.Content;
using AndroidX.Leanback.App;
using AndroidX.Leanback.Widget;
using Java.Lang;
using Application = Android.App.Application;
using Exception = Java.Lang.Exception;
using Object = Java.Lang.Object;
using View = Android.Views.View;

namespace FenbeVio
{
    public class MainFragment : BrowseSupportFragment, Android.Views.View.IOnClickListener, IOnItemViewClickedListener
    {
        /// <summary>
        /// Card size in pixels, used both for the card layout and for the main image dimensions in
        /// the presenter.
        /// </summary>
        private static readonly int GRID_ITEM_WIDTH = 350;
        private static readonly int GRID_ITEM_HEIGHT = 450;
        private ArrayObjectAdapter _mRowsAdapter;

        public MainFragment()
        {
            // Statics.Server must already exist here; both hosting activities create it before
            // they inflate their layout.
            Statics.Server.OnReceiveData += Server_OnReceiveData;
            Statics.SendBroadcastRequest();
        }

        public override void OnDetach()
        {
            try
            {
                // Detaching removes the handler, so the server no longer calls into a fragment
                // that has left its activity.
                Statics.Server.OnReceiveData -= Server_OnReceiveData;
            }
            catch (Exception) { }
            base.OnDetach();
        }

        /// <summary>
        /// Runs on a server thread-pool thread, with the request body as data and the sender's IP
        /// address as name.
        /// </summary>
        private void Server_OnReceiveData(string data, string name)
        {
            try
            {
                // The expected shape is an object that maps string keys to string arrays; each
                // pair becomes one Movie.
                var jsonDict = new StringContent(data).ReadFromJsonAsync<Dictionary<string, List<string>>>().Result;

                // An empty object changes nothing. A null result gets past this test, because
                // null?.Count is not 0, and reaches the throw below.
                if (jsonDict?.Count == 0) return;

                var movies = new List<Movie>();

                if (jsonDict == null) throw new Exception("jsonDict is null");

                foreach (var item in jsonDict)
                {
                    // A single entry with an empty key or a null list drops the whole payload, not
                    // just that entry.
                    if (string.IsNullOrEmpty(item.Key) || item.Value == null)
                        return;

                    movies.Add(new Movie(item.Key, item.Value, this));
                }

                if (movies.Count <= 0) return;
                // The lock is needed because several requests and UpdateAdapter on the UI thread
                // touch the same dictionary.
                lock (Statics.Movies)
                {
                    if (Statics.Movies.ContainsKey(name))
                        Statics.Movies.Remove(name);

                    Statics.Movies.Add(name, movies);
                }
                
                UpdateAdapter();
            }
            catch (Exception e)
            {
                Statics.Log("Error on MainFragment - Server_OnReceiveData -> " + e.Message);
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // UI setup runs after the base view exists, and UpdateAdapter also shows rows from
            // devices that answered before the view was created.
            base.OnViewCreated(view, savedInstanceState);

            SetupUiElements();
            SetupEventListeners();
            UpdateAdapter();
        }

        private void SetupEventListeners()
        {
            SetOnSearchClickedListener(this);
            OnItemViewClickedListener = this;

            ItemViewClicked += (_, e) =>
            {
                var movie = (Movie)e.Item;

                // The "-100" id marks the tutorial card, which opens a fixed tutorial video
                // instead of the item's own URL.
                if(movie?.Id != "-100")
                {
                    Statics.ShowToast(RequireContext(), "Open " + movie?.VideoName);
                    Statics.OpenPlayer(movie?.Url, movie?.VideoName, movie?.Id);
                }
                else
                {
                    Statics.ShowToast(RequireContext(), "Open tutorial .....");
                    Statics.OpenPlayer("https://media.example/tutorial.avi", "Kino & more TUTORIAL", "-100");
                }
            };
        }

        public void UpdateAdapter()
        {
            try
            {
                // Statics.Main supplies the executor, so the rebuild always runs on the main
                // thread whichever thread called.
                var executor = ContextCompat.GetMainExecutor(Statics.Main);
                executor.Execute(new Runnable(() =>
                {
                    // A fresh adapter is built on every call, so devices that were removed
                    // disappear and no row is patched in place.
                    _mRowsAdapter = new ArrayObjectAdapter(new ListRowPresenter());


                    lock (Statics.Movies)
                    {
                        if (Statics.Movies is not null && Statics.Movies.Count > 0)
                        {
                            foreach (var entry in Statics.Movies)
                            {
                                if (entry.Key == null || entry.Value == null) continue;

                                var listRowAdapter = new ArrayObjectAdapter(new GridItemPresenter());

                                // Numbering follows the dictionary's enumeration order; with two
                                // devices the headers read "Device №1" and "Device №2".
                                var header =
                                    new HeaderItem(
                                        $"Device №{Array.IndexOf(Statics.Movies.ToArray(), entry) + 1}");

                                foreach (var item in entry.Value)
                                {
                                    listRowAdapter.Add(item);
                                }

                                _mRowsAdapter.Add(Array.IndexOf(Statics.Movies.ToArray(), entry),
                                    new ListRow(header, listRowAdapter));
                            }

                        }
                    }

                    // Tutorial
                    var tutMovie = new Movie("-100", new List<string>() { "Tutorial", "", "" }, this);

                    HeaderItem tutorialHeader = new ("Tutorial");

                    ArrayObjectAdapter tutorialRowAdapter = new(new GridItemPresenter());
                    tutorialRowAdapter.Add(tutMovie);

                    // The tutorial row is appended after the device rows, so it is the last row
                    // and still appears when no device is known.
                    _mRowsAdapter.Add(new ListRow(tutorialHeader, tutorialRowAdapter));

                    // Assigning Adapter replaces the whole browse content in one step.
                    Adapter = _mRowsAdapter;
                }));
            }
            catch (Exception e)
            {
                Statics.Log($"Error on MainFragment - UpdateAdapter -> {e}");
            }
        }

        private void SetupUiElements()
        {
            try
            {
                Title = "Kino & more";
                HeadersState = HeadersEnabled;
                HeadersTransitionOnBackEnabled = true;

                BadgeDrawable = Resources.GetDrawable(Resource.Drawable.search_opaque, null);

                BrandColor = (int)Color.PaleVioletRed;
                SearchAffordanceColor = (int)Color.Argb(200,242,242,27);
            }
            catch (Exception e)
            {
                Statics.Log("Error on MainFragment - SetupUiElements -> " + e.Message);
            }
        }

        public void OnItemClicked(Presenter.ViewHolder? itemViewHolder, Object? item, RowPresenter.ViewHolder? rowViewHolder, Row? row)
        {
        }

        /// <summary>
        /// Search button handler: it clears every device, redraws so that only the tutorial row
        /// remains, and then asks devices again so that their answers refill the rows.
        /// </summary>
        public void OnClick(View? v)
        {
            v.StartAnimation(AnimationUtils.LoadAnimation(Application.Context, Resource.Animation.fade_in));

            lock (Statics.Movies)
            {
                Statics.Movies?.Clear();
            }

            Statics.ShowToast(RequireContext(), "Searching devices ....");

            UpdateAdapter();

            Statics.SendBroadcastRequest();
        }

        /// <summary>
        /// Builds ImageCardView cards for Movie items; titles come from Statics.Categories, except
        /// on the tutorial card, which shows its category as it is.
        /// </summary>
        private class GridItemPresenter : Presenter
        {
            public override void OnBindViewHolder(ViewHolder viewHolder, Object item)
            {
                try
                {
                    var movie = (Movie)item;


                    var imageCardView = (ImageCardView)viewHolder.View;

                    if (imageCardView == null ) return;

                    if(movie.Id != "-100")
                    {
                        if (movie.Category != null)
                            imageCardView.TitleText = Statics.Categories[movie.Category.TrimStart('/')];
                    }
                    else
                    {
                        imageCardView.TitleText = movie.Category;
                    }

                    imageCardView.ContentText = movie.Name;
                    imageCardView.SetMainImageDimensions(GRID_ITEM_WIDTH, GRID_ITEM_HEIGHT);
                    imageCardView.SetMainImage(
                        new BitmapDrawable(imageCardView.Context?.Resources, movie.Image),
                        false);
                }
                catch (System.Exception e)
                {
                    Statics.Log("Error on MainFragment - OnBindViewHolder -> " + e.Message);
                }
            }

            public override ViewHolder OnCreateViewHolder(ViewGroup parent)
            {
                ImageCardView cardView = new(parent.Context);
                cardView.LayoutParameters = new ViewGroup.LayoutParams(GRID_ITEM_WIDTH, GRID_ITEM_HEIGHT);
                // Cards are focusable so that D-pad navigation on a TV can select them.
                cardView.Focusable = true;
                cardView.FocusableInTouchMode = true;

                cardView.CardType = BaseCardView.CardTypeInfoOver;
                // The info text shows only while the card is activated.
                cardView.InfoVisibility = BaseCardView.CardRegionVisibleActivated;

                return new Presenter.ViewHolder(cardView);
            }

            public override void OnUnbindViewHolder(ViewHolder viewHolder)
            {
                var cardView = (ImageCardView)viewHolder.View;
                if (cardView == null) return;
                // The images are disposed when the card leaves its row, which releases their Java
                // peers before the view is reused.
                cardView.BadgeImage?.Dispose();
                cardView.MainImage?.Dispose();
            }
        }
    }
}
