// Stands in for Firebase and ML Kit vision (Firebase.ML.Vision, .Common, .Text): the on-device text
// recogniser reads the text the host's camera saw (CameraSource.SupplyFrameText, or an image's frame);
// it answers through a Play-services task.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;

namespace Firebase
{
    public class FirebaseApp : Java.Lang.Object
    {
        public static FirebaseApp InitializeApp(Context context) => new FirebaseApp();
    }
}

namespace Firebase.ML.Vision.Common
{
    public class FirebaseVisionImage : Java.Lang.Object
    {
        private FirebaseVisionImage(string text) => Text = text;

        /// <summary>The text the camera saw when the image was taken.</summary>
        internal string Text { get; }

        public static FirebaseVisionImage FromBitmap(Bitmap image) => new FirebaseVisionImage(Android.Gms.Vision.CameraSourceText.Last);

        public static FirebaseVisionImage FromByteBuffer(Java.Nio.ByteBuffer byteBuffer, FirebaseVisionImageMetadata metadata) =>
            new FirebaseVisionImage(Android.Gms.Vision.CameraSourceText.Last);
    }

    public class FirebaseVisionImageMetadata : Java.Lang.Object
    {
        public const int ImageFormatNv21 = 17;
        public const int Rotation0 = 0;

        public int Width { get; private set; }
        public int Height { get; private set; }
        public int Format { get; private set; }
        public int Rotation { get; private set; }

        public class Builder : Java.Lang.Object
        {
            private readonly FirebaseVisionImageMetadata m = new FirebaseVisionImageMetadata();

            public Builder SetWidth(int width)
            {
                m.Width = width;
                return this;
            }

            public Builder SetHeight(int height)
            {
                m.Height = height;
                return this;
            }

            public Builder SetFormat(int format)
            {
                m.Format = format;
                return this;
            }

            public Builder SetRotation(int rotation)
            {
                m.Rotation = rotation;
                return this;
            }

            public FirebaseVisionImageMetadata Build() => m;
        }
    }
}

namespace Firebase.ML.Vision.Text
{
    public class FirebaseVisionText : Java.Lang.Object
    {
        public FirebaseVisionText(string text)
        {
            Text = text ?? string.Empty;
            TextBlocks = Text.Split(new[] { "\n\n" }, System.StringSplitOptions.RemoveEmptyEntries).Select(b => new TextBlock(b)).ToList();
        }

        public string Text { get; }

        public IList<TextBlock> TextBlocks { get; }

        public class TextBlock : Java.Lang.Object
        {
            public TextBlock(string text)
            {
                Text = text;
                Lines = text.Split('\n').Where(l => l.Trim().Length > 0).Select(l => new Line(l.Trim())).ToList();
            }

            public string Text { get; }
            public IList<Line> Lines { get; }
            public Rect BoundingBox { get; } = new Rect();
        }

        public class Line : Java.Lang.Object
        {
            public Line(string text)
            {
                Text = text;
                Elements = text.Split(' ').Where(w => w.Length > 0).Select(w => new Element(w)).ToList();
            }

            public string Text { get; }
            public IList<Element> Elements { get; }
            public Rect BoundingBox { get; } = new Rect();
        }

        public class Element : Java.Lang.Object
        {
            public Element(string text) => Text = text;

            public string Text { get; }
            public Rect BoundingBox { get; } = new Rect();
        }
    }

    public class FirebaseVisionTextRecognizer : Java.Lang.Object
    {
        public Android.Gms.Tasks.Task ProcessImage(Common.FirebaseVisionImage image) =>
            Android.Gms.Tasks.Task.FromResult(new FirebaseVisionText(image.Text));

        public void Close()
        {
        }
    }
}

namespace Firebase.ML.Vision
{
    public class FirebaseVision : Java.Lang.Object
    {
        public static FirebaseVision Instance { get; } = new FirebaseVision();

        public Text.FirebaseVisionTextRecognizer OnDeviceTextRecognizer { get; } = new Text.FirebaseVisionTextRecognizer();

        public Text.FirebaseVisionTextRecognizer CloudTextRecognizer => OnDeviceTextRecognizer;
    }
}
