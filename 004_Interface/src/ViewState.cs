/*
 * Snapshots a view's background as a new Drawable from its constant state; without a background,
 * Background stays null.
 */
using Android.Graphics.Drawables;
using Android.Views;
namespace Interface
{
	public class ViewState
	{
		public Drawable Background
		{
			get;
			private set;
		}

		public ViewState(View view)
		{
			if (view.Background != null)
			{
				Background = view.Background.GetConstantState().NewDrawable();
			}
		}
	}
}
