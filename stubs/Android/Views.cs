// Stand-in for Android.Views (not Android's code): views hold their state, nothing is drawn but the text AndroidStub.Device shows.
using System;
using System.IO;
using Android.Content;
using Android.Views.Animations;
using AndroidStub;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        internal string Name;

        public View(Context context) => Context = context;

        public Context Context { get; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }

        /// <summary>
        /// Android runs the animation on the view; this stub only shows the view's Name and the
        /// animation's name on the device text.
        /// </summary>
        public void StartAnimation(Animation animation) => Device.Show($"({Name}: {animation} animation)");

        public interface IOnClickListener
        {
            void OnClick(View v);
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context)
        {
        }

        /// <summary>Nothing is laid out, so the size is not kept.</summary>
        public class LayoutParams : Java.Lang.Object
        {
            public LayoutParams(int width, int height)
            {
            }
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
    }

    [Flags]
    public enum WindowManagerFlags
    {
        Fullscreen = 0x400,
    }

    public class Window : Java.Lang.Object
    {
        private WindowManagerFlags _flags;

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => _flags = _flags & ~mask | flags & mask;
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        private readonly string _name;

        internal Animation(string name) => _name = name;

        public override string ToString() => _name;
    }

    public static class AnimationUtils
    {
        /// <summary>
        /// Android loads the animation from the resource; this stub loads nothing and names the
        /// animation after the resolved resource's file name.
        /// </summary>
        public static Animation LoadAnimation(Context context, int id) => new(Path.GetFileNameWithoutExtension(Device.Resolve(id)));
    }
}
