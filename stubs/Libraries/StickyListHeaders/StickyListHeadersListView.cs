// Stands in for StickyListHeaders: a list view whose adapter also gives section headers (GetHeaderId,
// GetHeaderView); item views are built as in a ListView, headers are kept per section.
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace StickyListHeaders
{
    public interface IStickyListHeadersAdapter : IListAdapter
    {
        View GetHeaderView(int position, View convertView, ViewGroup parent);
        long GetHeaderId(int position);
    }

    public class StickyListHeadersListView : ListView
    {
        public StickyListHeadersListView(Context context) : base(context)
        {
        }

        public StickyListHeadersListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool AreHeadersSticky { get; set; } = true;

        /// <summary>The header view of each section, in order (made from the adapter when asked).</summary>
        public IList<View> HeaderViewsBySection
        {
            get
            {
                var result = new List<View>();
                if (Adapter is IStickyListHeadersAdapter a)
                {
                    long? last = null;
                    for (int i = 0; i < a.Count; i++)
                    {
                        var id = a.GetHeaderId(i);
                        if (last != id)
                            result.Add(a.GetHeaderView(i, null, this));
                        last = id;
                    }
                }
                return result;
            }
        }
    }
}
