// Stand-in for AndroidX Core, Fragment and Leanback (not their code): only what FenbeVio calls, done plainly.
// The browse screen binds its rows' cards through their presenters and is shown as text by AndroidStub.Device.
using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidStub;
using AndroidX.Fragment.App;
using AndroidX.Leanback.Widget;
using Java.Lang;
using Java.Util.Concurrent;
using Object = Java.Lang.Object;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static IExecutor GetMainExecutor(Context context) => new MainExecutor();

        private class MainExecutor : Object, IExecutor
        {
            public void Execute(IRunnable command) => Device.Post(command.Run);
        }
    }
}

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Activity
    {
        private FragmentManager _manager;

        public FragmentManager SupportFragmentManager => _manager ??= new FragmentManager(this);
    }

    public class Fragment : Object
    {
        public FragmentActivity Activity { get; internal set; }
        public Resources Resources => Activity.Resources;

        /// <summary>
        /// Gives a null activity for a fragment that has none, where AndroidX throws
        /// IllegalStateException for a fragment not attached to a context.
        /// </summary>
        public Context RequireContext() => Activity;

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// Gives an empty ViewGroup, where AndroidX's default returns null unless the fragment was
        /// given a layout id.
        /// </summary>
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => new ViewGroup(Activity);

        public virtual void OnViewCreated(View view, Bundle savedInstanceState)
        {
        }

        public virtual void OnDetach()
        {
        }
    }

    public class DialogFragment : Fragment
    {
        /// <summary>
        /// Ignores the tag and creates the fragment at once, where AndroidX commits a transaction
        /// that runs later on the main thread.
        /// </summary>
        public void Show(FragmentManager manager, string tag) => manager.Add(this);
    }

    public class FragmentManager : Object
    {
        private readonly FragmentActivity _activity;

        internal FragmentManager(FragmentActivity activity) => _activity = activity;

        public IList<Fragment> Fragments { get; } = new List<Fragment>();

        public FragmentTransaction BeginTransaction() => new();

        /// <summary>Adds the fragment and takes it through OnCreate, OnCreateView and OnViewCreated.</summary>
        internal void Add(Fragment fragment)
        {
            fragment.Activity = _activity;
            Fragments.Add(fragment);
            fragment.OnCreate(null);
            fragment.OnViewCreated(fragment.OnCreateView(new LayoutInflater(), null, null), null);
        }
    }

    public class FragmentTransaction : Object
    {
        /// <summary>Attach re-attaches a detached fragment; nothing here detaches one, so there is nothing to do.</summary>
        public FragmentTransaction Attach(Fragment fragment) => this;

        /// <summary>
        /// Always 0, where AndroidX returns a negative number for a transaction not added to the
        /// back stack.
        /// </summary>
        public int Commit() => 0;
    }
}

namespace AndroidX.Leanback.App
{
    public class DetailsSupportFragment : Fragment.App.Fragment
    {
    }

    public class BrowseSupportFragment : Fragment.App.Fragment
    {
        public const int HeadersEnabled = 1;

        private ObjectAdapter _adapter;
        private readonly List<(ListRow Row, List<Presenter.ViewHolder> Cards)> _rows = new();
        private View.IOnClickListener _searchListener;
        private EventHandler<ItemViewClickedEventArgs> _itemViewClicked;

        public string Title { get; set; }
        public int HeadersState { get; set; }
        public bool HeadersTransitionOnBackEnabled { get; set; }
        public Drawable BadgeDrawable { get; set; }
        public int BrandColor { get; set; }
        public int SearchAffordanceColor { get; set; }
        public IOnItemViewClickedListener OnItemViewClickedListener { get; set; }

        /// <summary>As in the Xamarin binding, adding a handler installs a listener in place of OnItemViewClickedListener.</summary>
        public event EventHandler<ItemViewClickedEventArgs> ItemViewClicked
        {
            add
            {
                _itemViewClicked += value;
                OnItemViewClickedListener = new ItemViewClickedRelay(this);
            }
            remove => _itemViewClicked -= value;
        }

        public void SetOnSearchClickedListener(View.IOnClickListener listener) => _searchListener = listener;

        /// <summary>Binds every ListRow's items through their presenter, unbinding the cards they replace, and shows the screen.</summary>
        public ObjectAdapter Adapter
        {
            get => _adapter;
            set
            {
                foreach (var (row, cards) in _rows)
                    cards.ForEach(row.Adapter.Presenter.OnUnbindViewHolder);
                _adapter = value;
                _rows.Clear();
                var parent = new ViewGroup(Activity);
                var screen = new StringBuilder($"== {Title} ==  badge {BadgeDrawable}  brand #{BrandColor:X8}  search #{SearchAffordanceColor:X8}\n");
                // Any adapter but an ArrayObjectAdapter of ListRows throws InvalidCastException
                // here, and every card is bound at once, where Leanback takes any rows and binds
                // cards as they come into view.
                foreach (ListRow row in ((ArrayObjectAdapter)value).Items)
                {
                    var cards = new List<Presenter.ViewHolder>();
                    screen.Append($"{_rows.Count + 1}. {row.HeaderItem.Name}\n");
                    foreach (var item in row.Adapter.Items)
                    {
                        var holder = row.Adapter.Presenter.OnCreateViewHolder(parent);
                        row.Adapter.Presenter.OnBindViewHolder(holder, item);
                        cards.Add(holder);
                        var card = (ImageCardView)holder.View;
                        screen.Append($"   {_rows.Count + 1}.{cards.Count}  {card.TitleText} | {card.ContentText} | {card.MainImage}\n");
                    }
                    _rows.Add((row, cards));
                }
                Device.Draw(screen.ToString());
            }
        }

        internal void Click(int row, int column)
        {
            var (listRow, cards) = _rows[row - 1];
            // The row view holder is always null here, where Leanback passes the clicked row's own
            // view holder.
            OnItemViewClickedListener?.OnItemClicked(cards[column - 1], listRow.Adapter.Items[column - 1], null, listRow);
        }

        internal void Search() => _searchListener?.OnClick(new View(Activity) { Name = "search" });

        private class ItemViewClickedRelay : Object, IOnItemViewClickedListener
        {
            private readonly BrowseSupportFragment _fragment;

            public ItemViewClickedRelay(BrowseSupportFragment fragment) => _fragment = fragment;

            public void OnItemClicked(Presenter.ViewHolder itemViewHolder, Object item, RowPresenter.ViewHolder rowViewHolder, Row row) =>
                _fragment._itemViewClicked?.Invoke(_fragment, new ItemViewClickedEventArgs(item));
        }
    }
}

namespace AndroidX.Leanback.Widget
{
    public interface IOnItemViewClickedListener
    {
        void OnItemClicked(Presenter.ViewHolder itemViewHolder, Object item, RowPresenter.ViewHolder rowViewHolder, Row row);
    }

    public class ItemViewClickedEventArgs : EventArgs
    {
        public ItemViewClickedEventArgs(Object item) => Item = item;

        public Object Item { get; }
    }

    public abstract class Presenter : Object
    {
        /// <summary>
        /// Leanback declares these three methods abstract; here they default to a plain view and
        /// empty bodies.
        /// </summary>
        public virtual ViewHolder OnCreateViewHolder(ViewGroup parent) => new(new View(parent.Context));

        public virtual void OnBindViewHolder(ViewHolder viewHolder, Object item)
        {
        }

        public virtual void OnBindViewHolder(ViewHolder viewHolder, Object item, IList<Object> payloads) => OnBindViewHolder(viewHolder, item);

        public virtual void OnUnbindViewHolder(ViewHolder viewHolder)
        {
        }

        public class ViewHolder : Object
        {
            public ViewHolder(View view) => View = view;

            public View View { get; }
        }
    }

    public class RowPresenter : Presenter
    {
        protected virtual void OnUnbindRowViewHolder(ViewHolder vh)
        {
        }

        public new class ViewHolder : Presenter.ViewHolder
        {
            public ViewHolder(View view) : base(view)
            {
            }
        }
    }

    public class ListRowPresenter : RowPresenter
    {
    }

    public class DetailsOverviewLogoPresenter : Presenter
    {
    }

    public class FullWidthDetailsOverviewRowPresenter : RowPresenter
    {
        protected FullWidthDetailsOverviewRowPresenter(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public FullWidthDetailsOverviewRowPresenter(Presenter detailsPresenter)
        {
        }

        public FullWidthDetailsOverviewRowPresenter(Presenter detailsPresenter, DetailsOverviewLogoPresenter logoPresenter)
        {
        }

        public int BackgroundColor { get; set; }
    }

    public class ObjectAdapter : Object
    {
        internal readonly List<Object> Items = new();

        protected ObjectAdapter(Presenter presenter) => Presenter = presenter;

        public Presenter Presenter { get; }
    }

    public class ArrayObjectAdapter : ObjectAdapter
    {
        public ArrayObjectAdapter(Presenter presenter) : base(presenter)
        {
        }

        /// <summary>
        /// Adds without notifying anything, so items added after the browse fragment's Adapter is
        /// set are never bound, unlike Leanback, which notifies its observers and shows them.
        /// </summary>
        public void Add(Object item) => Items.Add(item);

        public void Add(int index, Object item) => Items.Insert(index, item);
    }

    public class HeaderItem : Object
    {
        public HeaderItem(string name) => Name = name;

        public string Name { get; }
    }

    public class Row : Object
    {
        public HeaderItem HeaderItem { get; protected set; }
    }

    public class ListRow : Row
    {
        public ListRow(HeaderItem header, ObjectAdapter adapter) => (HeaderItem, Adapter) = (header, adapter);

        public ObjectAdapter Adapter { get; }
    }

    public class BaseCardView : ViewGroup
    {
        public const int CardTypeInfoOver = 1;
        public const int CardRegionVisibleActivated = 1;

        public BaseCardView(Context context) : base(context)
        {
        }

        public int CardType { get; set; }
        public int InfoVisibility { get; set; }
    }

    public class ImageCardView : BaseCardView
    {
        public ImageCardView(Context context) : base(context)
        {
        }

        public string TitleText { get; set; }
        public string ContentText { get; set; }
        public Drawable MainImage { get; private set; }
        public Drawable BadgeImage { get; set; }

        /// <summary>Nothing is drawn, so the size is not kept.</summary>
        public void SetMainImageDimensions(int width, int height)
        {
        }

        public void SetMainImage(Drawable drawable, bool fade) => MainImage = drawable;
    }
}
