// Stands in for Play services' Api: the name of an API a GoogleApiClient is built with (WearableClass.API).
namespace Android.Gms.Common.Apis
{
    public class Api : Java.Lang.Object
    {
        public Api(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
