// Stands in for Google Play services vision (Android.Gms.Vision, .Texts, .Barcodes): detectors, frames, the
// camera source and the processors/trackers that get detections. There is no camera: the host supplies a
// frame's text (CameraSource.SupplyFrameText), which the running camera source hands to its detector; a text
// recogniser finds one text block per line of it, a barcode detector one barcode when the text is a barcode's digits.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;

namespace Android.Gms.Vision
{
    public abstract class Detector : Java.Lang.Object
    {
        private IProcessor processor;

        public virtual bool IsOperational => true;

        public abstract SparseArray Detect(Frame frame);

        public void SetProcessor(IProcessor p) => processor = p;

        public virtual bool SetFocus(int id) => true;

        /// <summary>Detects in the frame and hands the detections to the processor.</summary>
        public virtual void ReceiveFrame(Frame frame)
        {
            var items = Detect(frame);
            processor?.ReceiveDetections(new Detections(items, frame.GetMetadata()));
        }

        public virtual void Release() => processor?.Release();

        public interface IProcessor
        {
            void ReceiveDetections(Detections detections);
            void Release();
        }

        public class Detections : Java.Lang.Object
        {
            public Detections(SparseArray items, Frame.Metadata metadata)
            {
                DetectedItems = items;
                FrameMetadata = metadata;
            }

            public SparseArray DetectedItems { get; }

            public Frame.Metadata FrameMetadata { get; }

            public bool DetectorIsOperational() => true;
        }
    }

    public class Frame : Java.Lang.Object
    {
        private Metadata metadata = new Metadata();

        /// <summary>The text the (stand-in) camera saw in this frame.</summary>
        public string SuppliedText { get; internal set; }

        public Bitmap Bitmap { get; private set; }

        public Java.Nio.ByteBuffer GrayscaleImageData { get; private set; }

        public Metadata GetMetadata() => metadata;

        public class Metadata : Java.Lang.Object
        {
            public int Width { get; internal set; }
            public int Height { get; internal set; }
            public int Rotation { get; internal set; }
            public int Id { get; internal set; }
            public long TimestampMillis { get; internal set; }
            public int Format { get; internal set; }
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Frame frame = new Frame();

            public Builder SetBitmap(Bitmap image)
            {
                frame.Bitmap = image;
                frame.metadata.Width = image?.Width ?? 0;
                frame.metadata.Height = image?.Height ?? 0;
                return this;
            }

            public Builder SetImageData(Java.Nio.ByteBuffer data, int width, int height, int format)
            {
                frame.GrayscaleImageData = data;
                frame.metadata.Width = width;
                frame.metadata.Height = height;
                frame.metadata.Format = format;
                return this;
            }

            public Builder SetRotation(int rotation)
            {
                frame.metadata.Rotation = rotation;
                return this;
            }

            public Builder SetId(int id)
            {
                frame.metadata.Id = id;
                return this;
            }

            public Builder SetTimestampMillis(long millis)
            {
                frame.metadata.TimestampMillis = millis;
                return this;
            }

            /// <summary>Carries over the text of the frame it was made from (a frame scaled or cropped by the app).</summary>
            public Builder SetSuppliedText(string text)
            {
                frame.SuppliedText = text;
                return this;
            }

            public Frame Build()
            {
                if (frame.SuppliedText == null)
                    frame.SuppliedText = CameraSource.LastFrameText;
                return frame;
            }
        }
    }

    public class CameraSource : Java.Lang.Object
    {
        public const int CameraFacingBack = 0;
        public const int CameraFacingFront = 1;

        private static readonly List<CameraSource> running = new List<CameraSource>();
        private readonly Detector detector;

        private CameraSource(Detector detector) => this.detector = detector;

        /// <summary>Text of the last frame the host supplied (frames the app builds from it carry it on).</summary>
        internal static string LastFrameText { get; private set; }

        public int CameraFacing { get; private set; }

        public Android.Gms.Common.Images.Size PreviewSize { get; private set; } = new Android.Gms.Common.Images.Size(1280, 720);

        public bool IsRunning { get; private set; }

        public CameraSource Start(Android.Views.ISurfaceHolder surfaceHolder) => Start();

        public CameraSource Start()
        {
            IsRunning = true;
            lock (running)
                running.Add(this);
            return this;
        }

        public void Stop()
        {
            IsRunning = false;
            lock (running)
                running.Remove(this);
        }

        public void Release() => Stop();

        /// <summary>The host's camera sees text: every running camera source hands a frame with it to its detector (on the thread pool, as camera frames arrive). False when no camera runs.</summary>
        public static bool SupplyFrameText(string text)
        {
            LastFrameText = text;
            List<CameraSource> sources;
            lock (running)
                sources = running.ToList();
            foreach (var s in sources)
            {
                var frame = new Frame.Builder().SetSuppliedText(text).Build();
                frame.GetMetadata().Width = s.PreviewSize.Width;
                frame.GetMetadata().Height = s.PreviewSize.Height;
                System.Threading.Tasks.Task.Run(() => s.detector.ReceiveFrame(frame));
            }
            return sources.Count > 0;
        }

        public class Builder : Java.Lang.Object
        {
            private readonly CameraSource source;

            public Builder(Context context, Detector detector) => source = new CameraSource(detector);

            public Builder SetFacing(int facing)
            {
                source.CameraFacing = facing;
                return this;
            }

            public Builder SetFacing(Android.Gms.Vision.CameraFacing facing) => SetFacing((int)facing);

            public Builder SetRequestedPreviewSize(int width, int height)
            {
                source.PreviewSize = new Android.Gms.Common.Images.Size(width, height);
                return this;
            }

            public Builder SetRequestedFps(float fps) => this;

            public Builder SetAutoFocusEnabled(bool autoFocusEnabled) => this;

            public CameraSource Build() => source;
        }
    }

    /// <summary>The text of the last frame the host's camera saw, for images the app takes from the preview.</summary>
    public static class CameraSourceText
    {
        public static string Last => CameraSource.LastFrameText;
    }

    public class Tracker : Java.Lang.Object
    {
        public virtual void OnNewItem(int id, Java.Lang.Object item)
        {
        }

        public virtual void OnUpdate(Detector.Detections detections, Java.Lang.Object item)
        {
        }

        public virtual void OnMissing(Detector.Detections detections)
        {
        }

        public virtual void OnDone()
        {
        }
    }

    /// <summary>Makes a tracker per detected item (by its key) and tells it of the item.</summary>
    public class MultiProcessor : Java.Lang.Object, Detector.IProcessor
    {
        private readonly IFactory factory;
        private readonly Dictionary<int, Tracker> trackers = new Dictionary<int, Tracker>();

        private MultiProcessor(IFactory factory) => this.factory = factory;

        public void ReceiveDetections(Detector.Detections detections)
        {
            var items = detections.DetectedItems;
            for (int i = 0; i < items.Size(); i++)
            {
                var key = items.KeyAt(i);
                var item = items.ValueAt(i);
                if (!trackers.TryGetValue(key, out var tracker))
                {
                    tracker = trackers[key] = factory.Create(item);
                    tracker.OnNewItem(key, item);
                }
                tracker.OnUpdate(detections, item);
            }
            foreach (var gone in trackers.Keys.Where(k => items.Get(k) == null).ToList())
            {
                trackers[gone].OnMissing(detections);
                trackers[gone].OnDone();
                trackers.Remove(gone);
            }
        }

        public void Release() => trackers.Clear();

        public interface IFactory
        {
            Tracker Create(Java.Lang.Object item);
        }

        public class Builder : Java.Lang.Object
        {
            private readonly IFactory factory;

            public Builder(IFactory factory) => this.factory = factory;

            public MultiProcessor Build() => new MultiProcessor(factory);
        }
    }
}

namespace Android.Gms.Vision.Texts
{
    public class TextBlock : Java.Lang.Object
    {
        public TextBlock(string value) => Value = value;

        public string Value { get; }

        public Rect BoundingBox { get; } = new Rect();

        public override string ToString() => Value;
    }

    /// <summary>Finds one text block per non-empty line of the frame's text.</summary>
    public class TextRecognizer : Detector
    {
        public override SparseArray Detect(Frame frame)
        {
            var result = new SparseArray();
            var lines = (frame?.SuppliedText ?? string.Empty).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
            for (int i = 0; i < lines.Count; i++)
                result.Put(i, new TextBlock(lines[i]));
            return result;
        }

        public class Builder : Java.Lang.Object
        {
            public Builder(Context context)
            {
            }

            public TextRecognizer Build() => new TextRecognizer();
        }
    }
}

namespace Android.Gms.Vision.Barcodes
{
    [Flags]
    public enum BarcodeFormat
    {
        AllFormats = 0,
        Code128 = 1,
        Code39 = 2,
        Code93 = 4,
        Codabar = 8,
        DataMatrix = 16,
        Ean13 = 32,
        Ean8 = 64,
        Itf = 128,
        QrCode = 256,
        UpcA = 512,
        UpcE = 1024,
        Pdf417 = 2048,
    }

    public class Barcode : Java.Lang.Object
    {
        public Barcode(string value, BarcodeFormat format)
        {
            RawValue = DisplayValue = value;
            Format = format;
        }

        public string RawValue { get; }

        public string DisplayValue { get; }

        public BarcodeFormat Format { get; }

        public Rect BoundingBox { get; } = new Rect();
    }

    /// <summary>Reads the frame's text as one barcode: EAN-13 for 13 digits, UPC-A for 12, else Code 128. Its id comes
    /// from its value, so a different code is a new item to the trackers.</summary>
    public class BarcodeDetector : Detector
    {
        public override SparseArray Detect(Frame frame)
        {
            var result = new SparseArray();
            var text = frame?.SuppliedText?.Trim();
            if (!string.IsNullOrEmpty(text) && text.All(char.IsDigit))
            {
                var format = text.All(char.IsDigit) && text.Length == 13 ? BarcodeFormat.Ean13
                    : text.All(char.IsDigit) && text.Length == 12 ? BarcodeFormat.UpcA : BarcodeFormat.Code128;
                result.Put(text.GetHashCode(), new Barcode(text, format));
            }
            return result;
        }

        public class Builder : Java.Lang.Object
        {
            public Builder(Context context)
            {
            }

            public Builder SetBarcodeFormats(BarcodeFormat formats) => this;

            public BarcodeDetector Build() => new BarcodeDetector();
        }
    }
}

namespace Android.Gms.Common.Images
{
    public class Size : Java.Lang.Object
    {
        public Size(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }
    }
}
