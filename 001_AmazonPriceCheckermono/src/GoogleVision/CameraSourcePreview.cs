/*
 * Hosts a Google Vision CameraSource preview inside a custom ViewGroup that wraps a single
 * SurfaceView. Camera start needs two conditions, a Start call and a live surface, and these can
 * arrive in either order, so Start, SurfaceCreated and OnLayout each call StartIfReady, which only
 * proceeds when both flags are set. OnLayout scales the surface so it fills the view at the
 * selected preview aspect ratio and crops the overflow. The torch is switched by using reflection
 * to reach the legacy Android Camera inside the CameraSource. Two byte-buffer extension helpers
 * follow the view.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Gms.Common.Images;
using Android.Graphics;
using Android.Views;
using AmazonPriceChecker_mono.Utils;
using Interface;
using Plugin.CurrentActivity;
using Xamarin.Essentials;
using Console = System.Console;

namespace AmazonPriceChecker_mono.GoogleVision
{
    public sealed class CameraSourcePreview : ViewGroup
    {
        private const String TAG = "CameraSourcePreview";

        private readonly Context mContext;
        private readonly SurfaceView mSurfaceView;
        /// <summary>
        /// Set by Start and cleared only after CameraSource.Start succeeds, so a request made
        /// before the surface exists stays pending until SurfaceCreated or OnLayout retries it.
        /// </summary>
        private bool mStartRequested;
        /// <summary>
        /// Written only by the nested SurfaceCallback: true from SurfaceCreated until
        /// SurfaceDestroyed.
        /// </summary>
        private bool SurfaceAvailable { get; set; }
        private Android.Gms.Vision.CameraSource mCameraSource;
        public Action<Size> CustomActionOnStart { get; set; }
        public bool IsReleased { set; get; }
        public event EventHandler<EventArgs> FailedOpenCamera;
        public bool FlashlightSupported { set; get; } 
        public bool IsSupportZoom { set; get; }
        public int DefaultZoom { set; get; }

        private int selectedPreviewWidth;
        private int selectedPreviewHeight;
        /// <summary>
        /// True only while a start request is still pending and a surface exists; once the camera
        /// has started, mStartRequested is cleared and this returns false again.
        /// </summary>
        public bool IsCameraReady
        {
            get
            {
                return mStartRequested && SurfaceAvailable;
            }
        }

        public CameraSourcePreview(Context context, Android.Util.IAttributeSet attrs) :  base(context, attrs)
        {
            this.mContext = context;
            mStartRequested = false;
            SurfaceAvailable = false;
            mSurfaceView = new SurfaceView(context);
            mSurfaceView.Holder?.AddCallback(new SurfaceCallback(this));
            AddView(mSurfaceView);
            // Flash support is read once here from the device feature list; ToggleFlashlight does
            // nothing when it is false.
            if (this.mContext.PackageManager != null) { FlashlightSupported = this.mContext.PackageManager.HasSystemFeature(Android.Content.PM.PackageManager.FeatureCameraFlash); }
        }

        /// <summary>
        /// Must be called before layout: OnLayout divides by these dimensions, and while they are
        /// zero the float ratios become infinity or NaN.
        /// </summary>
        public void SetOptimalPreviewSize(System.Drawing.Size selectedPreviewSize)
        {
          
            // Set the selected preview dimensions
            selectedPreviewWidth = selectedPreviewSize.Width;
            selectedPreviewHeight= selectedPreviewSize.Height;
        }

        /// <summary>
        /// Passing null stores null and leaves mStartRequested unchanged, so nothing starts.
        /// IsReleased is reset so a later Release will stop this new source.
        /// </summary>
        public void Start(Android.Gms.Vision.CameraSource cameraSource)
        {
            Interface.AppLoger.TrackEvent("Begin CameraSourcePreview.Start***********");
            IsReleased = false;
            mCameraSource = cameraSource;

            if (mCameraSource != null)
            {
                Interface.AppLoger.TrackEvent("Call StartIfReady from Start Method***********");
                mStartRequested = true;
                StartIfReady();            
            }
            else
            {
                Interface.AppLoger.TrackEvent("mCameraSource is not null, will not start");
            }
        }

        /// <summary>
        /// Stops the camera but keeps the source and the IsReleased flag as they are, so Start can
        /// be called again later.
        /// </summary>
        public void Stop()
        {
            Interface.AppLoger.TrackEvent("Stops mCameraSource ******************");

            if (mCameraSource == null)
            {
                return;
            }

            try
            {
                mCameraSource.Stop();
            }
            catch (Java.Lang.Exception ex)
            {
                Interface.AppLoger.TrackEvent("Failed to Stop CameraSourcePreview: " + ex);
                Interface.StaticHolder.ReportCrash("CameraSourcePreview Stop", ex);
            }
        }

        public void Release(bool destroySurface = false)
        {
            // Repeated calls return here once a Stop has succeeded.
            if (IsReleased)
                return;

            Interface.AppLoger.TrackEvent("CameraSourcePreview start Releasing***********");

            if (mCameraSource != null)
            {
                try {
                    mCameraSource.Stop();
                    // IsReleased is set only when Stop succeeds; with no camera source or a failed
                    // Stop, a later Release tries again.
                    IsReleased = true;
                    Interface.AppLoger.TrackEvent("CameraSourcePreview Released***********");
                }
                catch (ObjectDisposedException ex)
                {
                    Interface.AppLoger.TrackEvent("Failed to release CameraSourcePreview:" + ex);
                    return;
                }
                catch (Java.Lang.Exception ex)
                {
                    Interface.AppLoger.TrackEvent("Failed to release CameraSourcePreview:" + ex);
                    Interface.StaticHolder.ReportCrash("CameraSourcePreview Release", ex);
                }    
            }

            // A Java exception from Stop still reaches this point, so the surface can be released
            // even when stopping failed.
            if (destroySurface)
            {
                mSurfaceView.Holder?.Surface?.Release();
            }            
        }

        /// <summary>
        /// Any failure, including a missing camera, is reported rather than thrown, so callers can
        /// toggle without guarding.
        /// </summary>
        public void ToggleFlashlight(bool enable)
        {
            try
            {
                if (FlashlightSupported)
                {
                    var camera = GetCamera();
                    if (camera != null)
                    {                        
                        var parameters = camera.GetParameters();
                        parameters.FlashMode = enable ? Android.Hardware.Camera.Parameters.FlashModeTorch : Android.Hardware.Camera.Parameters.FlashModeOff;
                        camera.SetParameters(parameters);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Interface.StaticHolder.ReportCrash("ToggleFlashlight", ex);

            }
        }

        /// <summary>
        /// Scans the CameraSource's declared fields for one of type Android.Hardware.Camera and
        /// reads it through reflection. It returns the first such field's value, or null when no
        /// field matches, the field is null or access is refused. It needs a non-null
        /// mCameraSource.
        /// </summary>
        public Android.Hardware.Camera GetCamera()
        {
            Java.Lang.Reflect.Field[] declaredFields = mCameraSource.Class.GetDeclaredFields();

            foreach (Java.Lang.Reflect.Field field in declaredFields) {

                if (field.Type == Java.Lang.Class.FromType(typeof(Android.Hardware.Camera))) {

                    // The field is private to CameraSource, so access checks are turned off before
                    // reading it.
                    field.Accessible = true;
                    try
                    {
                        var camera = (Android.Hardware.Camera)field.Get(mCameraSource);
                        if (camera != null)
                        {
                            return camera;
                        }
                        return null;
                    }
                    catch (Java.Lang.IllegalAccessException ex)
                    {
                        ex.PrintStackTrace();
                        break;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The caller attributes are filled in by the compiler and only used in the crash report of
        /// the generic catch.
        /// </summary>
        private void StartIfReady([CallerLineNumber] int lineNumber = 0,
                                    [CallerMemberName] string callerMemberName = "")
        {
            if (mStartRequested && SurfaceAvailable)
            {
                Interface.AppLoger.TrackEvent("Surface is Ready***********");


                // Allows one retry: the first OutOfMemoryError or RuntimeException sets this and
                // loops again; a second failure ends the loop.
                bool RetryToStart = false;
                for (; ; )
                {
                    try
                    {
                        mCameraSource?.Start(mSurfaceView.Holder);
                        mStartRequested = false;
                    }
                    catch (Java.Lang.OutOfMemoryError)
                    {
                        // After a second out-of-memory failure control reaches the break below, so
                        // the error is swallowed and mStartRequested stays true for a later
                        // attempt.
                        System.GC.Collect();
                        if (!RetryToStart)
                        {
                            RetryToStart = true;
                            continue;
                        }
                    }
                    catch (Java.Lang.RuntimeException)
                    {
                        try
                        {
                            if (!RetryToStart)
                            {
                                RetryToStart = true;
                                // The source is stopped before the single retry so that Start runs
                                // on a stopped camera.
                                mCameraSource?.Stop();
                                continue;
                            }
                        }
                        catch (Java.Lang.Exception exc)
                        {
                            StaticHolder.ReportCrash("StartIfReady:", exc);
                            throw;
                        }
                        // A RuntimeException on the retry is rethrown to the caller, such as
                        // OnLayout or SurfaceCallback.
                        throw;
                    }
                    catch (System.Exception ex)
                    {
                        // Any other exception is reported, shown to the user as a centred toast
                        // and rethrown.
                        Interface.StaticHolder.ReportCrash($"caller={callerMemberName} line={lineNumber}", ex);
                        Interface.Util.ShowToastInCenter("Failed to start camera: " + ex.Message, Interface.StaticHolder.MainUI);
                        throw;
                    }
                    break;
                }
                           
            }
            else
            {
                Interface.AppLoger.TrackEvent("Surface is not Ready***********");
            }
            Interface.AppLoger.TrackEvent("Leave StartIfReady***********");
        }

        /// <summary>
        /// Positions every child so the preview covers the whole view, then retries a pending
        /// camera start.
        /// </summary>
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {

            int previewWidth = selectedPreviewWidth;
            int previewHeight = selectedPreviewHeight;

            // Mirror the selected preview dimensions for portrait mode
            if (IsPortraitMode())
            {
                int tmp = previewWidth;
                previewWidth = previewHeight;
                previewHeight = tmp;
            }

            int viewWidth = right - left;
            int viewHeight = bottom - top;

            int childWidth;
            int childHeight;
            int childXOffset = 0;
            int childYOffset = 0;

            // Whichever ratio is larger sets the scale, so one side fits exactly and the other
            // overflows and is centred by the offset.
            float widthRatio = (float)viewWidth / previewWidth;
            float heightRatio = (float)viewHeight / previewHeight;

            // To fill the view with the camera preview (while also preserving the correct aspect ratio),
            // it is usually necessary to slightly oversize the child and to crop off portions along one
            // of the dimensions.  We scale up based on the dimension requiring the most correction, and
            // compute a crop offset for the other dimension.

			if (widthRatio > heightRatio)
			{
                childWidth = viewWidth;
                childHeight = (int)((float)previewHeight * widthRatio);
                childYOffset = (childHeight - viewHeight) / 2;
            }
			else
			{
				// Example, portrait view 1080x2160 with preview 1280x720: the sizes swap to
				// 720x1280, widthRatio 1.5, heightRatio 1.6875; the child becomes 1215x2160 with
				// an x offset of (1215-1080)/2 = 67.
				childWidth = (int)((float)previewWidth * heightRatio);
                childHeight = viewHeight;
                childXOffset = (childWidth - viewWidth) / 2;
            }

            for (int i = 0; i < ChildCount; ++i)
            {
                // One dimension will be cropped.  We shift child over or up by this offset and adjust
                // the size to maintain the proper aspect ratio.
                GetChildAt(i).Layout(-1 * childXOffset, -1 * childYOffset, childWidth - childXOffset, childHeight - childYOffset);
            }

            try
            {
                // Security exceptions, for example with camera permission missing, are ignored
                // here; other Java exceptions are reported and layout is not interrupted.
                StartIfReady();
            }
            catch (Java.Lang.SecurityException)
            {
            }
            catch (Java.Lang.Exception e)
            {
                Interface.StaticHolder.ReportCrash("OnLayout:", e);
            }
        }

        /// <summary>
        /// Orientations other than landscape or portrait are treated as landscape.
        /// </summary>
        private bool IsPortraitMode()
        {
           
            var orientation = mContext.Resources.Configuration.Orientation;

            if (orientation == Android.Content.Res.Orientation.Landscape)
            {
                return false;
            }
            if (orientation == Android.Content.Res.Orientation.Portrait)
            {
                return true;
            }

            Interface.AppLoger.TrackEvent("isPortraitMode returning false by default");
            return false;
        }
        /// <summary>
        /// Passes surface lifecycle events to the preview, which gates camera start on
        /// SurfaceAvailable.
        /// </summary>
        class SurfaceCallback : Java.Lang.Object, ISurfaceHolderCallback
        {
            public SurfaceCallback(CameraSourcePreview parent)
            {
                Parent = parent;                
            }
            CameraSourcePreview Parent { set; get; }


            public void SurfaceCreated(ISurfaceHolder surface)
            {
                // Set before StartIfReady so the start check sees the new surface.
                Parent.SurfaceAvailable = true;
                try
                {
                    Interface.AppLoger.TrackEvent("Surface created*************");
                    Interface.AppLoger.TrackEvent("Call StartIfReady from SurfaceCreated Method***********");
                    Parent.StartIfReady();
                }
                catch (Java.Lang.OutOfMemoryError)
                {
                    System.GC.Collect();
                }
                catch (Java.Lang.Exception ex)
                {
                    // Start failures are reported only when camera permission has been granted;
                    // without it they are dropped.
                    if (AmazonPriceChecker_mono.Utils.PermissionHelper.HasPermissionFor(StaticHolder.MainUI, Android.Manifest.Permission.Camera))
                    {
                        StaticHolder.ReportCrash("Parent.StartIfReady(): " + ex.Message, ex);
                    }
                }
            }

            public void SurfaceDestroyed(ISurfaceHolder surface)
            {
                // Clearing the flag makes later StartIfReady calls wait for the next
                // SurfaceCreated.
                Parent.SurfaceAvailable = false;
            }

            public void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height)
            {
            }



        }      
    }

    public static class Extenstion {
        /// <summary>
        /// The key is only the array length, so any arrays of equal length give the same key.
        /// </summary>
        public static Int32 ToKey(this Byte[] array)
        {
            return array.Length;
        }
        public static Byte[] MakeArray(this Java.Nio.ByteBuffer buffer) {
            // Rewind moves the position to zero, so the copy covers the buffer from its start up
            // to Limit regardless of earlier reads.
            buffer.Rewind();
            Byte[] dst = new Byte[buffer.Limit()];
            try
            {
                buffer.Get(dst);
                return dst;
            }
            catch (Java.Nio.BufferUnderflowException)
            {
                // On underflow the array is returned as is, with any unread bytes left at zero.
                return dst;
            }
        }
    }
       
}
