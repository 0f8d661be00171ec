// Stands in for Android.Text.INoCopySpan: a marker for spans (watchers) not copied with their text.
namespace Android.Text
{
    public interface INoCopySpan
    {
    }
}
