// Stands in for Bumptech.Glide: Glide.With(context).Load(resource).Into(imageView) sets the image (an animated
// loading drawable on a phone) on the view at once.
using Android.Content;
using Android.Widget;

namespace Bumptech.Glide
{
    public class Glide : Java.Lang.Object
    {
        public static RequestManager With(Context context) => new RequestManager(context);

        public static RequestManager With(Android.App.Activity activity) => new RequestManager(activity);
    }

    public class RequestManager : Java.Lang.Object
    {
        private readonly Context context;

        internal RequestManager(Context context) => this.context = context;

        public RequestBuilder Load(int resourceId) => new RequestBuilder(resourceId, null);

        public RequestBuilder Load(string url) => new RequestBuilder(0, url);
    }

    public class RequestBuilder : Java.Lang.Object
    {
        private readonly int resourceId;
        private readonly string url;

        internal RequestBuilder(int resourceId, string url)
        {
            this.resourceId = resourceId;
            this.url = url;
        }

        public void Into(ImageView view)
        {
            if (resourceId != 0)
                view.SetImageResource(resourceId);
            else
                view.SetImageDrawable(new Android.Graphics.Drawables.Drawable { ResourceName = url });
        }
    }
}
