/*
 * Throttles camera frames so that at most one detection runs at a time and only the newest waiting
 * frame is kept. process stores each frame as the latest under mlock and starts it only when
 * nothing is being processed. When a detection finishes, successfully or not, processLatestImage
 * promotes the waiting frame, so frames overwritten during a detection are skipped. Subclasses
 * supply the detector call and the result handling. The bitmap overload goes straight to detection
 * without touching the shared frame fields.
 */
using System;

using Android.Gms.Tasks;
using Android.Runtime;
using Java.Nio;
using Android.Graphics;
using Firebase.ML.Vision.Common;
using Firebase.ML.Vision;

namespace AmazonPriceChecker_mono.GoogleVision
{
    public abstract class VisionProcessorBase<T> : IVisionImageProcessor where T : class, IJavaObject
    {
        /// <summary>
        /// Guards the four frame fields below. Nested calls on the same thread take this lock
        /// again, which C# lock allows.
        /// </summary>
        private readonly Object mlock = new Object();
        private ByteBuffer latestImage;
        private FrameMetadata latestImageMetaData;
        private ByteBuffer processingImage;
        private FrameMetadata processingMetaData;

        protected abstract Task DetectInImage(FirebaseVisionImage image);

        protected abstract void OnSuccess(Bitmap originalCameraImage, T results, FrameMetadata frameMetadata,
            GraphicOverlay graphicOverlay);

        protected abstract void OnFailure(Java.Lang.Exception e);

        public VisionProcessorBase()
        {
        }

        /// <summary>
        /// May be called faster than detection runs. If frames 2 and 3 arrive while frame 1 is in
        /// detection, only frame 3 runs next.
        /// </summary>
        public void process(ByteBuffer data, FrameMetadata frameMetadata, GraphicOverlay graphicOverlay)
        {
            lock (mlock)
            {
                latestImage = data;
                latestImageMetaData = frameMetadata;
                // Starts work only when idle; otherwise the frame waits in latestImage for the
                // success or failure callback.
                if (processingImage == null && processingMetaData == null)
                {
                    processLatestImage(graphicOverlay);
                }
            }
        }
        /// <summary>
        /// OnSuccess receives null for both the original image and the metadata. Completion still
        /// triggers processLatestImage.
        /// </summary>
        public void process(Bitmap bitmap, GraphicOverlay graphicOverlay)
        {
            detectInVisionImage(null, FirebaseVisionImage.FromBitmap(bitmap), null, graphicOverlay);
        }

        public virtual void stop()
        {
        }

        /// <summary>
        /// Moves the waiting frame into the processing slot and clears the waiting slot. When no
        /// frame is waiting, the processing fields become null, which marks the processor idle for
        /// the next process call.
        /// </summary>
        private void processLatestImage(GraphicOverlay graphicOverlay)
        {
            lock (mlock)
            {
                processingImage = latestImage;
                processingMetaData = latestImageMetaData;
                latestImage = null;
                latestImageMetaData = null;
                if(processingImage != null && processingMetaData != null)
                {
                processImage(processingImage, processingMetaData, graphicOverlay);
            }
        }
        }
      
        /// <summary>
        /// Describes the NV21 buffer's width, height and rotation for the recognizer, and also
        /// builds a bitmap of the frame for OnSuccess.
        /// </summary>
        private void processImage(ByteBuffer data, FrameMetadata frameMetadata, GraphicOverlay graphicOverlay)
        {
            var metadata = new FirebaseVisionImageMetadata.Builder()
                .SetFormat((int)Android.Graphics.ImageFormatType.Nv21)
                .SetWidth(frameMetadata.getWidth())
                .SetHeight(frameMetadata.getHeight())
                .SetRotation(frameMetadata.getRotation())
                .Build();

            var originalCameraImage = BitmapUtils.GetBitmap(data, frameMetadata);

            // When no bitmap can be built, this frame is skipped and the next waiting frame is
            // started, so the processor does not stay marked busy.
            if (originalCameraImage != null)
            {
                detectInVisionImage(originalCameraImage, FirebaseVisionImage.FromByteBuffer(data, metadata), frameMetadata,
                    graphicOverlay);
            }
            else
            {
                processLatestImage(graphicOverlay);
            }
        }

        private void detectInVisionImage(Bitmap originalCameraImage, FirebaseVisionImage image,
              FrameMetadata metadata, GraphicOverlay graphicOverlay)
        {
            // JavaCast converts the untyped Java result to T before it reaches OnSuccess.
            DetectInImage(image).AddOnSuccessListener(new OnSuccesListener(results =>
                          {
                              OnSuccess(originalCameraImage, results.JavaCast<T>(), metadata, graphicOverlay);
                              // Runs on success; the failure listener also calls
                              // processLatestImage, so later frames are started either way.
                              processLatestImage(graphicOverlay);
                          }))
                         .AddOnFailureListener(new OnFailureListener(e =>
                         {
                             OnFailure(e);
                             processLatestImage(graphicOverlay);
                         }));
        }
    }
}
