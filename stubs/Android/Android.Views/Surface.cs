// Stands in for Android.Views' surfaces (SurfaceView, ISurfaceHolder, Surface): a surface view's holder tells
// its callbacks the surface exists once the view is attached; nothing is drawn on it.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;

namespace Android.Views
{
    public interface ISurfaceHolder
    {
        Surface Surface { get; }
        void AddCallback(ISurfaceHolderCallback callback);
        void RemoveCallback(ISurfaceHolderCallback callback);
    }

    public interface ISurfaceHolderCallback
    {
        void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height);
        void SurfaceCreated(ISurfaceHolder holder);
        void SurfaceDestroyed(ISurfaceHolder holder);
    }

    public class Surface : Java.Lang.Object
    {
        public bool IsValid => true;

        public void Release()
        {
        }
    }

    public class SurfaceView : View
    {
        private readonly SurfaceHolder holder = new SurfaceHolder();

        public SurfaceView(Context context) : base(context)
        {
            ViewAttachedToWindow += (s, e) => holder.Created();
        }

        public SurfaceView(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public ISurfaceHolder Holder => holder;

        private sealed class SurfaceHolder : Java.Lang.Object, ISurfaceHolder
        {
            private readonly List<ISurfaceHolderCallback> callbacks = new List<ISurfaceHolderCallback>();

            public Surface Surface { get; } = new Surface();

            public void AddCallback(ISurfaceHolderCallback callback) => callbacks.Add(callback);

            public void RemoveCallback(ISurfaceHolderCallback callback) => callbacks.Remove(callback);

            public void Created() => Android.OS.Looper.MainLooper.Enqueue(null, () =>
            {
                foreach (var c in callbacks.ToArray())
                    c.SurfaceCreated(this);
            }, 0);
        }
    }
}

namespace Android.Graphics
{
    public enum Format
    {
        Unknown = 0,
        Translucent = -3,
        Transparent = -2,
        Opaque = -1,
        Rgba8888 = 1,
        Rgb565 = 4,
    }

    public enum ImageFormatType
    {
        Unknown = 0,
        Nv21 = 17,
        Yuv420888 = 35,
        Jpeg = 256,
    }
}
