// Stands in for Android.OS.StrictMode: the VM policy the app sets is kept; the stand-in runs no checks.
namespace Android.OS
{
    public static class StrictMode
    {
        public static VmPolicy CurrentVmPolicy { get; private set; } = new VmPolicy();

        public static void SetVmPolicy(VmPolicy policy) => CurrentVmPolicy = policy;

        public sealed class VmPolicy : Java.Lang.Object
        {
            public sealed class Builder : Java.Lang.Object
            {
                public VmPolicy Build() => new VmPolicy();
            }
        }
    }
}
