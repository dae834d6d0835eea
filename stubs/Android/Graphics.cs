// Stand-in for Android.Graphics (not Android's code): no image decoder, a Bitmap keeps the bytes it was made from.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content.Res;
using AndroidStub;

namespace Android.Graphics
{
    public struct Color
    {
        private readonly int _argb;

        private Color(int argb) => _argb = argb;

        public static Color Black => new(unchecked((int)0xFF000000));
        public static Color PaleVioletRed => new(unchecked((int)0xFFDB7093));

        public static Color Argb(int alpha, int red, int green, int blue) => new(alpha << 24 | red << 16 | green << 8 | blue);

        public static explicit operator int(Color color) => color._argb;
    }

    public class Bitmap : Java.Lang.Object
    {
        private readonly byte[] _bytes;
        private readonly string _name;

        internal Bitmap(byte[] bytes, string name) => (_bytes, _name) = (bytes, name);

        public override string ToString() => _name ?? $"image {_bytes.Length} bytes";
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// Always returns a bitmap, even for bytes that are no image, where Android returns null
        /// when the data cannot be decoded.
        /// </summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => new(data[offset..(offset + length)], null);

        public static Bitmap DecodeResource(Resources res, int id)
        {
            var file = Device.Resolve(id);
            return new Bitmap(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));
        }

        public static Task<Bitmap> DecodeByteArrayAsync(byte[] data, int offset, int length) => Task.Run(() => DecodeByteArray(data, offset, length));

        public static Task<Bitmap> DecodeResourceAsync(Resources res, int id) => Task.Run(() => DecodeResource(res, id));
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        private readonly string _name;

        internal Drawable(string name) => _name = name;

        public override string ToString() => _name;
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Resources res, Bitmap bitmap) : base(bitmap?.ToString())
        {
        }
    }
}
