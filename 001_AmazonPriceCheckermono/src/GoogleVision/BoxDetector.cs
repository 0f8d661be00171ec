/*
 * Wraps another Vision detector so that it only sees the part of each camera frame inside the
 * on-screen view finder. Detect crops the frame's NV21 bytes to the view-finder rectangle from
 * ViewFinderInfo through a JPEG round trip, turns the decoded bitmap back into NV21 with
 * ImageUtils.ToNv21, and passes a rebuilt frame with the original rotation to the wrapped
 * detector. Failures are caught and answered with an empty SparseArray instead of an exception.
 * ReleaseObj sets IsDisposed first, and Detect, isOperational and setFocus check that flag before
 * they touch the wrapped detector.
 */
using System;
using System.Collections.Generic;
using Android.Gms.Vision;
using Android.Graphics;
using Android.Util;
using Firebase.ML.Vision;
using Firebase.ML.Vision.Common;
using Java.Lang;
using Java.Nio;
using Interface;

namespace AmazonPriceChecker_mono.GoogleVision
{
    public class BoxDetector : Android.Gms.Vision.Detector
    {

        /// <summary>
        /// Recomputed on every frame from that frame's size, so it always matches the frame
        /// currently being cropped.
        /// </summary>
        System.Drawing.Rectangle viewFinderRect = System.Drawing.Rectangle.Empty;
        /// <summary>
        /// The wrapped detector that receives the cropped frame and whose results are returned
        /// unchanged.
        /// </summary>
        Android.Gms.Vision.Detector mDelegate;
        public static bool IsTestMode = false;
        public BoxDetector(Android.Gms.Vision.Detector parent)
        {
            this.mDelegate = parent;
        }

        public override Android.Util.SparseArray Detect(Frame frame)
        {
            return DetectInternal(frame);
        }
        public event EventHandler<Bitmap> CroppedBitmap;
        /// <summary>
        /// Returns the wrapped detector's results for the cropped frame. It returns an empty
        /// SparseArray when decoding or NV21 conversion yields null, when the wrapper is disposed,
        /// or when an exception is caught.
        /// </summary>
        private Android.Util.SparseArray DetectInternal(Frame frame)
        {
            try
            {
                AppLoger.TrackEvent($"Starting Detector({mDelegate.GetType()}) logic");
                var metadata = frame.GetMetadata();
                int imageWidth = metadata.Width, imageHeight = metadata.Height;

                // For a landscape frame the view finder is computed in portrait terms, with width
                // and height swapped and rotated set, and is then transposed back. A returned rect
                // at x=10, y=40, 300x200 becomes x=40, y=10, 200x300 in frame coordinates.
                if (imageWidth > imageHeight)
                {
                    var rect = ViewFinderInfo.GetTransformViewFinder(imageHeight, imageWidth, true);
                    viewFinderRect = new System.Drawing.Rectangle(rect.Top, rect.Left, rect.Height, rect.Width);
                }
                else
                {
                    viewFinderRect = ViewFinderInfo.GetTransformViewFinder(imageWidth, imageHeight, false);
                }
                // Logs the frame size, the resulting crop and the preview geometry it was derived
                // from, so a bad crop can be traced back to its inputs.
                string dp = "View Finder Parameter Info:";
                var ex = new Dictionary<string, string>();


                ex.Add("ImageSize (w/h)", $"{imageWidth}/{imageHeight}");
                ex.Add("ViewFinder rect (l/t/r/b)", $"{viewFinderRect.Left}/{viewFinderRect.Top}/{viewFinderRect.Right}/{viewFinderRect.Bottom}");
                ex.Add("ViewFinderInfo.ParentViewWidthPixel", $"{ViewFinderInfo.AbsPreviewRight}");
                ex.Add("ViewFinderInfo.ParentViewHeightPixel", $"{ViewFinderInfo.AbsPreviewBottom}");
                ex.Add("ViewFinderInfo.PreviewSize", $"{ViewFinderInfo.PreviewRect}");
    
                AppLoger.TrackEvent(dp, ex);


                 byte[] data;
                // The frame bytes are read as NV21 at the full frame size. CompressToJpeg with the
                // view-finder Rect encodes only that region at quality 99, and that is how the
                // crop is done.
                using (YuvImage img = new YuvImage(frame.GrayscaleImageData.MakeArray(), ImageFormatType.Nv21, imageWidth, imageHeight, null))
                using(var stream = new System.IO.MemoryStream())
                {
                    img.CompressToJpeg(new Android.Graphics.Rect(viewFinderRect.Left, viewFinderRect.Top, viewFinderRect.Right, viewFinderRect.Bottom), 99, stream);
                    data = stream.ToArray();
                    stream.Close();
                    stream.Dispose();
                }
                // DecodeByteArray yields null for undecodable data; in that case control falls
                // through to the final empty result.
                Bitmap bmp = BitmapFactory.DecodeByteArray(data, 0, data.Length);
                if (bmp != null)
                {
                    var input_width = bmp.Width;
                    var input_height = bmp.Height;




                    // The cropped bitmap is converted back to NV21 because the rebuilt Frame is
                    // given NV21 image data. ToNv21 recycles bmp, so bmp must not be used after
                    // this call.
                    ByteBuffer scaledData = ImageUtils.ToNv21(input_width, input_height, bmp);
                    if (scaledData != null)
                    {
                        var scaledFrame = new Android.Gms.Vision.Frame.Builder()
                                            .SetImageData(scaledData, input_width, input_height, (int)ImageFormatType.Nv21)
                                            .SetRotation(frame.GetMetadata().Rotation)
                                            .Build();
                        // Checked right before delegating, so a detector released by ReleaseObj
                        // during the crop is not called.
                        if (!IsDisposed)
                        {
                            AppLoger.TrackEvent($"Sending new frame to detector({mDelegate.GetType()})");
                            try
                            {
                                if (scaledFrame != null && mDelegate != null)
                                {
                                    return mDelegate.Detect(scaledFrame);
                                }
                            }
                            catch (Java.Lang.NullPointerException ex1)
                            {
                                // A NullPointerException from the wrapped detector is logged
                                // together with the disposal state and then swallowed, so the
                                // method goes on to return an empty array.
                                var ex3 = new Dictionary<string, string>();
                                ex3.Add("IsDisposed", IsDisposed.ToString());
                                ex3.Add("Exception Details=", $"{ex1}");
                                ex3.Add("is Frame null=", $"{(frame == null ? "Yes" : "No")}");
                                AppLoger.TrackEvent("Detect method of BoxDetector crashed", ex3);
                            }
                            catch (System.Exception ex4) {
                                StaticHolder.ReportCrash("mDelegate.Detect:", ex4);
                            }
                        }

                        // Reached whenever the delegated call did not return a result, including
                        // after either caught exception above.
                        AppLoger.TrackEvent($"This detector({mDelegate.GetType()}) has been disposed, so no need to detect");

                        return new Android.Util.SparseArray();
                    }

                }

            }
            catch (NullReferenceException ex)
            {
                // A NullReferenceException anywhere in the crop is logged with the disposal state
                // and with whether the frame was null.
                var ex3 = new Dictionary<string, string>();
                ex3.Add("IsDisposed", IsDisposed.ToString());
                ex3.Add("Exception Details=", $"{ex}");
                ex3.Add("is Frame null=", $"{(frame == null ? "Yes" : "No")}");
                AppLoger.TrackEvent("Detect method of BoxDetector crashed", ex3);
                return new Android.Util.SparseArray();
            }
            catch (System.ObjectDisposedException ex)
            {
                var ex3 = new Dictionary<string, string>();
                ex3.Add("IsDisposed", IsDisposed.ToString());
                ex3.Add("Exception Details=", $"{ex}");
                AppLoger.TrackEvent("Detect method of BoxDetector crashed", ex3);
                return new Android.Util.SparseArray();
            }
            catch (IllegalArgumentException ex)
            {
                // An IllegalArgumentException, such as one raised for an invalid crop rectangle,
                // is dropped without any logging.
                return new Android.Util.SparseArray();
            }
            catch(System.Exception ex) {
                StaticHolder.ReportCrash("DetectInternal:"+ex.Message, ex);
                return new Android.Util.SparseArray();
            }


            // Reached when the JPEG cannot be decoded or when the NV21 conversion returns null.
            return new Android.Util.SparseArray();
        }

        /// <summary>
        /// Sets IsDisposed before releasing anything, so concurrent or later Detect calls skip the
        /// wrapped detector. It then releases the wrapped detector and this wrapper.
        /// </summary>
        public void ReleaseObj()
        {
            IsDisposed = true;
            AppLoger.TrackEvent("Releasing old BoxDector(" + mDelegate.GetType().ToString() + ")");
            mDelegate.Release();
            Release();
        }
        public bool IsDisposed { get; set; }
        /// <summary>
        /// Returns false once disposed without touching the wrapped detector; otherwise it reports
        /// the wrapped detector's state.
        /// </summary>
        public bool isOperational()
        {
            return !IsDisposed && mDelegate.IsOperational;
        }
        /// <summary>
        /// Uses the same guard as isOperational: after disposal, focus requests return false and
        /// are not forwarded.
        /// </summary>
        public bool setFocus(int id)
        {
            return !IsDisposed && mDelegate.SetFocus(id);
        }

  
    }

    /// <summary>
    /// Converts an ARGB bitmap into an NV21 buffer that can feed a Vision Frame.
    /// </summary>
    public class ImageUtils
    {
        /// <summary>
        /// Reads every pixel of the bitmap, which must be inputWidth by inputHeight, encodes the
        /// pixels to NV21 and recycles the bitmap, so the caller's bitmap is unusable afterwards.
        /// </summary>
        public static ByteBuffer ToNv21(int inputWidth, int inputHeight, Bitmap scaled)
        {
            var argb = new int[inputWidth * inputHeight];

            scaled.GetPixels(argb, 0, inputWidth, 0, 0, inputWidth, inputHeight);

            // convert to byte array
            var yuv = new byte[(int)(inputHeight * inputWidth + 2 * Java.Lang.Math.Ceil(inputHeight / 2.0) * Java.Lang.Math.Ceil(inputWidth / 2.0))];
            // The buffer holds a full luma plane plus one interleaved chroma pair per 2x2 block,
            // rounded up for odd sizes. A 4x4 image gives 16 + 2*2*2 = 24 bytes, and a 5x3 image
            // gives 15 + 2*2*3 = 27 bytes.
            encodeYUV420SP(yuv, argb, inputWidth, inputHeight);
            scaled.Recycle();
            return ByteBuffer.Wrap(yuv);
        }
        /// <summary>
        /// Writes one Y byte per pixel starting at offset 0. Starting at width*height, it writes a
        /// V byte then a U byte for each pixel whose row and running pixel index are both even,
        /// which is NV21's VU order.
        /// </summary>
        private static void encodeYUV420SP(byte[] yuv420sp, int[] argb, int width, int height)
        {
            int frameSize = width * height;
            var yIndex = 0;
            var uvIndex = frameSize;
            long a, R, G, B, Y, U, V;
            int index = 0;
            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    a = (argb[index] & 0xff000000) >> 24; // not using it right now
                    R = (argb[index] & 0xff0000) >> 16;
                    G = (argb[index] & 0xff00) >> 8;
                    B = (argb[index] & 0xff);

                    // These are integer BT.601 approximations with a rounding offset of 128 and a
                    // shift by 8. White (255,255,255) gives Y = (56100+128)>>8 + 16 = 235 and U =
                    // V = 128. Each value is clamped to 0..255 when stored.
                    Y = ((66 * R + 129 * G + 25 * B + 128) >> 8) + 16;
                    U = ((-38 * R - 74 * G + 112 * B + 128) >> 8) + 128;
                    V = ((112 * R - 94 * G - 18 * B + 128) >> 8) + 128;

                    // YUV420sp(Semi-Plannar)
                    yuv420sp[yIndex++] = (byte)((Y < 0) ? 0 : ((Y > 255) ? 255 : Y));

                    if (j % 2 == 0 && index % 2 == 0)
                    {
                        yuv420sp[uvIndex++] = (byte)((V < 0) ? 0 : ((V > 255) ? 255 : V));
                        yuv420sp[uvIndex++] = (byte)((U < 0) ? 0 : ((U > 255) ? 255 : U));
                    }

                    index++;
                }
            }
        }
    }
}
