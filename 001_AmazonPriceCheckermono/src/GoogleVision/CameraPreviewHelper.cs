/*
 * Chooses a camera preview size close to a requested size by briefly opening a back-facing camera
 * and reading its supported sizes. SelectSizePair opens the camera, and
 * GenerateValidPreviewSizeList pairs each preview size with a picture size of nearly the same
 * aspect ratio. The pair whose preview size is nearest the request wins. The camera is released
 * before that choice is made, and a back camera that cannot be opened surfaces as
 * NoBackCameraException.
 */
using System;
using System.Collections.Generic;
using Android.Hardware;
using Android.Util;
using Interface;
using Java.Lang.Reflect;
using Plugin.CurrentActivity;
using static Android.Hardware.Camera;

namespace AmazonPriceChecker_mono.GoogleVision
{
    public class CameraPreviewHelper
    {
        /// <summary>
        /// Largest aspect-ratio difference still counted as the same ratio. For example, 1.7778 and
        /// 1.7770 match, while 16:9 and 4:3 (1.778 vs 1.333) do not.
        /// </summary>
        private static float ASPECT_RATIO_TOLERANCE = 0.01f;

        /// <summary>
        /// Throws a Java RuntimeException when no size pair is found; only the preview half of the
        /// chosen pair is returned.
        /// </summary>
        public static System.Drawing.Size GetOptimalPreviewSize(int mRequestedPreviewWidth, int mRequestedPreviewHeight)
        {
            SizePair sizePair = SelectSizePair(mRequestedPreviewWidth, mRequestedPreviewHeight);
            if (sizePair == null)
            {
                throw new Java.Lang.RuntimeException("Could not find suitable preview size.");
            }

            Size pictureSize = sizePair.PictureSize;
            Size previewSize = sizePair.PreviewSize;

            return new System.Drawing.Size(previewSize.Width, previewSize.Height);
        }

        /// <summary>
        /// Only the first back-facing camera found is used, because the loop breaks after trying it
        /// whether or not it opened. Camera indexes whose info cannot be read are reported and
        /// skipped.
        /// </summary>
        private static SizePair SelectSizePair(int desiredWidth, int desiredHeight)
        {
            Camera camera = default(Camera);

            for (var i = 0; i < Android.Hardware.Camera.NumberOfCameras; i++)
            {

                // Declared before the label, so goto reTry keeps the flag set and each camera gets
                // exactly one retry.
                var failedOnceWhenOpeningCamera = false;

                reTry:

                var info = new Camera.CameraInfo();
                try
                {
                    Android.Hardware.Camera.GetCameraInfo(i, info);
                }
                catch (Exception ex)
                {
                    StaticHolder.ReportCrash("SelectSizePair:", ex);
                    continue;
                }

                if (info.Facing != CameraFacing.Back)
                {
                    continue;
                }

                try
                {
                    camera = Camera.Open(i);
                }
                catch (Exception ex)
                {
                    // A failed open is retried once. A second failure is reported and leaves
                    // camera null, which becomes NoBackCameraException below.
                    try
                    {
                        if (!failedOnceWhenOpeningCamera)
                        { // give it a try once
                            failedOnceWhenOpeningCamera = true;
                            camera?.Release();
                            goto reTry;
                        }

                        StaticHolder.ReportCrash("SelectSizePair: already did retry", ex);
                    }
                    catch (Exception ex1)
                    {
                        StaticHolder.ReportCrash("SelectSizePair: camera?.Release()", ex1);

                    }
                }

                break;
            }
            if (camera == null)
            {
                throw new NoBackCameraException();
            }


            // Sizes are read while the camera is open, and the camera is released immediately
            // afterwards so this helper does not keep the device open.
            List<SizePair> validPreviewSizes = GenerateValidPreviewSizeList(camera);
            camera.Release();
            camera = null;

            // The method for selecting the best size is to minimize the sum of the differences between the desired values and
            // the actual values for width and height.
            SizePair selectedPair = null;
            // Ties keep the earlier pair because the comparison is strict. For a 1280x720 request,
            // 1280x960 scores 240 and 1920x1080 scores 1000, so 1280x960 wins; an empty list
            // returns null.
            var minDiff = int.MaxValue;
            foreach (SizePair sizePair in validPreviewSizes)
            {
                Size size = sizePair.PreviewSize;

                int diff = Math.Abs(size.Width - desiredWidth) + Math.Abs(size.Height - desiredHeight);
                if (diff < minDiff)
                {
                    selectedPair = sizePair;
                    minDiff = diff;
                }
            }

            return selectedPair;
        }
        /// <summary>
        /// For each supported preview size, keeps the first picture size whose aspect ratio is
        /// within tolerance. Preview sizes with no match are dropped, unless no preview size
        /// matches at all.
        /// </summary>
        private static List<SizePair> GenerateValidPreviewSizeList(Android.Hardware.Camera camera)
        {
            var parameters = camera.GetParameters();
            IList<Size> supportedPreviewSizes = parameters.SupportedPreviewSizes;
            IList<Size> supportedPictureSizes = parameters.SupportedPictureSizes;
            var validPreviewSizes = new List<SizePair>();
            foreach (Size previewSize in supportedPreviewSizes)
            {
                float previewAspectRatio = (float)previewSize.Width / (float)previewSize.Height;

                // By looping through the picture sizes in order, we favor the higher resolutions.
                // We choose the highest resolution in order to support taking the full resolution
                // picture later.
                foreach (Size pictureSize in supportedPictureSizes)
                {
                    float pictureAspectRatio = (float)pictureSize.Width / (float)pictureSize.Height;
                    if (Math.Abs(previewAspectRatio - pictureAspectRatio) < ASPECT_RATIO_TOLERANCE)
                    {
                        validPreviewSizes.Add(new SizePair(previewSize, pictureSize));
                        break;
                    }
                }
            }

            // If there are no picture sizes with the same aspect ratio as any preview sizes, allow all of the preview sizes and hope that the camera can handle it.
            if (validPreviewSizes.Count == 0)
            {
                Log.Warn("Camera Helper", "No preview sizes have a corresponding same-aspect-ratio picture size");
                foreach (Size previewSize in supportedPreviewSizes)
                {
                    // The null picture size will let us know that we shouldn't set a picture size.
                    validPreviewSizes.Add(new SizePair(previewSize, null));
                }
            }

            return validPreviewSizes;
        }
    }
    /// <summary>
    /// Pairs a preview size with a picture size of matching aspect ratio; PictureSize is null when
    /// no match was found.
    /// </summary>
    public class SizePair
    {
        public SizePair(Size preview, Size pictureSize)
        {
            PreviewSize = preview;
            PictureSize = pictureSize;
        }

        public Size PreviewSize { get; set; }
        public Size PictureSize { get; set; }
    }

    /// <summary>
    /// Thrown by SelectSizePair when no back-facing camera could be opened. The constructors follow
    /// the usual exception pattern, including the serialization constructor.
    /// </summary>
    [Serializable]
    public class NoBackCameraException : Exception
    {
        public NoBackCameraException()
            : base("Current device doesn't have back side camera.")
        {
        }

        public NoBackCameraException(string message)
            : base(message)
        {
        }

        public NoBackCameraException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected NoBackCameraException(System.Runtime.Serialization.SerializationInfo serializationInfo, System.Runtime.Serialization.StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }
    }


}
