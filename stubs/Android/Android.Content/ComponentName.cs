// Stands in for Android.Content.ComponentName: a package and the class in it that an Intent is meant for.
namespace Android.Content
{
    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls)
        {
            PackageName = pkg;
            ClassName = cls;
        }

        public string PackageName { get; }

        public string ClassName { get; }
    }
}
