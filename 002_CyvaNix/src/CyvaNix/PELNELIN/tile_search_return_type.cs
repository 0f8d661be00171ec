/*
 * Plain holder for one title lookup's author, title, year, sales rank and offer counts, with
 * three-slot arrays for used prices, new prices and conditions.
 */
namespace CyvaNix.PELNELIN;

internal class tile_search_return_type
{
    internal string m_author;
    internal string[] m_condition;
    internal int m_new_count;
    internal float[] m_new_price;
    internal string m_pub_year;
    internal uint m_sales_rank;
    internal string m_title;
    internal int m_used_count;
    internal float[] m_used_price;

    internal tile_search_return_type()
    {
        m_used_price = new float[3];
        m_new_price = new float[3];
        m_condition = new string[3];
    }
}
