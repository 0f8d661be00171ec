// Stands in for Android.Gms.Vision.MultiDetector: hands each frame to every detector it was built from (each
// with its own processor). CameraFacing is the enum form of the camera source's facing.
using System.Collections.Generic;
using Android.Util;

namespace Android.Gms.Vision
{
    public enum CameraFacing
    {
        Back = 0,
        Front = 1
    }

    public class MultiDetector : Detector
    {
        private readonly List<Detector> detectors = new List<Detector>();

        private MultiDetector()
        {
        }

        public override bool IsOperational => detectors.TrueForAll(d => d.IsOperational);

        /// <summary>The detections of every detector, one after another.</summary>
        public override SparseArray Detect(Frame frame)
        {
            var all = new SparseArray();
            foreach (var d in detectors)
            {
                var items = d.Detect(frame);
                for (int i = 0; i < items.Size(); i++)
                    all.Append(all.Size(), items.ValueAt(i));
            }
            return all;
        }

        public override void ReceiveFrame(Frame frame)
        {
            foreach (var d in detectors)
                d.ReceiveFrame(frame);
        }

        public override void Release()
        {
            foreach (var d in detectors)
                d.Release();
        }

        public class Builder : Java.Lang.Object
        {
            private readonly MultiDetector multi = new MultiDetector();

            public Builder Add(Detector detector)
            {
                multi.detectors.Add(detector);
                return this;
            }

            public MultiDetector Build() => multi;
        }
    }
}
