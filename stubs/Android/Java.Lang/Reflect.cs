// Stands in for Java.Lang.Reflect.Field and Class.GetDeclaredFields: Java reflection over a bound class; the
// stand-in classes expose no Java fields, so the list is empty.
namespace Java.Lang.Reflect
{
    public class Field : Java.Lang.Object
    {
        public string Name { get; internal set; }

        public Java.Lang.Class Type { get; internal set; }

        public bool Accessible { get; set; }

        public Java.Lang.Object Get(Java.Lang.Object obj) => null;
    }
}
