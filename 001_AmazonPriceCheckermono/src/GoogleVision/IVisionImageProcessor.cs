using Android.Graphics;
using Java.Nio;

namespace AmazonPriceChecker_mono.GoogleVision
{
    /// <summary>
    /// An interface to process the images with different vision detectors and custom image models.
    /// </summary>
    public interface IVisionImageProcessor
    {
        /// <summary>
        /// Processes a frame with a pipeline that has a FrameMetadata.
        /// </summary>
        void process(ByteBuffer data, FrameMetadata frameMetadata, GraphicOverlay graphicOverlay);

        /// <summary>
        /// Processes a bitmap image.
        /// </summary>
        void process(Bitmap bitmap, GraphicOverlay graphicOverlay);

        /// <summary>
        /// Stops the underlying machine learning model and release resources.
        /// </summary>
        void stop();
    }
}
