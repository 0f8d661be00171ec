using System;
using Android.Hardware;
using System.Drawing;
namespace AmazonPriceChecker_mono.GoogleVision
{
    public class ViewFinderInfo
    {
        public static Rectangle PreviewRect;
        /// <summary>
        /// Right/bottom edges of the preview counted from the origin; a negative X or Y (preview
        /// shifted off-screen) still adds its offset as a positive amount.
        /// </summary>
        public static int AbsPreviewRight => PreviewRect.Width + Math.Abs(PreviewRect.X);
        public static int AbsPreviewBottom => PreviewRect.Height + Math.Abs(PreviewRect.Y);
        public static ScannerActivity activity;
        /// <summary>
        /// Width of viewFinder set at run-time.
        /// </summary>
        public static int ViewFinderWidthPixel
        {
            get; set;
        }
        /// <summary>
        /// Height of viewFinder set at run-time.
        /// </summary>
        public static int ViewFinderHeightPixel
        {
            get; set;
        }

        /// <summary>
        /// Left position of viewFinder in pixels.
        /// </summary>
        public static int Left
        {
            get; set;
        }


        /// <summary>
        /// Top position of viewFinder in pixels.
        /// </summary>
        public static int Top
        {
            get; set;
        }

        /// <summary>
        /// Maps the on-screen viewfinder into camera-image pixels. When rotated, width and height
        /// ratios are swapped because the caller passed the image's dimensions transposed.
        /// </summary>
        public static Rectangle GetTransformViewFinder(int imageWidth, int imageHieght, bool rotated)
        {
            // An empty preview rect would make the ratios below divide by zero, so it is refilled
            // from the preview's first child view.
            if (AbsPreviewRight == 0 || AbsPreviewBottom == 0)
            {
                //in some cases the PreviewRect is empty. This prevents from that.
                var child = activity.mPreview.GetChildAt(0);
                PreviewRect = new Rectangle(child.Left, child.Top, child.Width, child.Height);
            }
            // Example: a 720-wide image over a 1080-wide preview gives a ratio of about 0.667.
            var widthRationCameraImageToPreview = (float)imageWidth / (float)AbsPreviewRight;
            var heightRationCameraImageToPreview = (float)imageHieght / (float)AbsPreviewBottom;

            var vfWidth = 0f;
            var vfHeight = 0f;
            var vfTop = 0f;
            var vfLeft = 0f;

            if (rotated)
            {
                vfWidth = (float)ViewFinderWidthPixel * heightRationCameraImageToPreview;
                vfHeight = (float)ViewFinderHeightPixel * widthRationCameraImageToPreview;
            }
            else
            {
                vfWidth = (float)ViewFinderWidthPixel * widthRationCameraImageToPreview;
                vfHeight = (float)ViewFinderHeightPixel * heightRationCameraImageToPreview;
            }

            // With a price shown the viewfinder keeps its on-screen top offset; otherwise it is
            // centred vertically in the image.
            if (activity.IsPriceDisplayed)
            {
                if (rotated)
                {
                    vfTop = Top * widthRationCameraImageToPreview;
                }
                else
                {
                    vfTop = Top * heightRationCameraImageToPreview;
                }

            }
            else
            {
                vfTop = (imageHieght - vfHeight) / 2;
            }

            // The viewfinder is always centred horizontally.
            vfLeft = (imageWidth - vfWidth) / 2;

            // Truncation to int can make the rectangle up to one pixel smaller than the exact
            // scaled size.
            return new Rectangle((int)vfLeft, (int)vfTop, (int)vfWidth, (int)vfHeight);
        }
        /// <summary>
        /// Get precentage for the specified values.
        /// </summary>
        /// <param name="value">Any value.</param>
        /// <param name="relative">The relative value in which the first value related to.</param>
        public static float GetPercentFor(float value, float relative)
        {
            var result = value / relative;

            return result;
        }

    }
}
