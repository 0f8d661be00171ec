// Stands in for Android.Hardware.Camera (the old camera API): one back camera whose parameters (flash mode)
// are kept; no picture is taken.
namespace Android.Hardware
{
    public enum CameraFacing
    {
        Back = 0,
        Front = 1,
    }

    public class Camera : Java.Lang.Object
    {
        private readonly Parameters parameters = new Parameters();

        public static int NumberOfCameras => 1;

        public static Camera Open() => new Camera();

        public static Camera Open(int cameraId) => new Camera();

        public static void GetCameraInfo(int cameraId, CameraInfo cameraInfo) => cameraInfo.Facing = CameraFacing.Back;

        public Parameters GetParameters() => parameters;

        public void SetParameters(Parameters @params)
        {
        }

        public void Release()
        {
        }

        public void StartPreview()
        {
        }

        public void StopPreview()
        {
        }

        public class CameraInfo : Java.Lang.Object
        {
            public CameraFacing Facing { get; set; }
            public int Orientation { get; set; } = 90;
        }

        public class Parameters : Java.Lang.Object
        {
            public const string FlashModeTorch = "torch";
            public const string FlashModeOff = "off";
            public const string FocusModeContinuousPicture = "continuous-picture";

            public string FlashMode { get; set; } = FlashModeOff;
            public string FocusMode { get; set; }
        }
    }
}
