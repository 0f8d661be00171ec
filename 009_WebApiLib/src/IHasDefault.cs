/*
 * Lets a type report, or be told, whether it holds default values.
 */
namespace WebApiLib
{
    public interface IHasDefault
    {
        bool HasDefaultValues { set; get; }
    }
}
