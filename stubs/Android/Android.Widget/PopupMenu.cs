// Stands in for Android.Widget.PopupMenu: a menu anchored to a view; Show puts it on the host's screen,
// choosing an item (ActivityHost.Menu) raises MenuItemClick and closes it.
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public class PopupMenu : Java.Lang.Object
    {
        private IOnMenuItemClickListener listener;

        public PopupMenu(Context context, View anchor)
        {
            Context = context;
            Anchor = anchor;
        }

        public PopupMenu(Context context, View anchor, GravityFlags gravity) : this(context, anchor)
        {
        }

        public Context Context { get; }

        public View Anchor { get; }

        public IMenu Menu { get; } = new Android.Views.Menu();

        public MenuInflater MenuInflater => new MenuInflater(Context);

        public void Inflate(int menuRes) => MenuInflater.Inflate(menuRes, Menu);

        public void Show() => ActivityHost.PopupShown(this);

        public void Dismiss()
        {
            ActivityHost.PopupGone(this);
            DismissEvent?.Invoke(this, new DismissEventArgs(this));
        }

        public void SetOnMenuItemClickListener(IOnMenuItemClickListener l) => listener = l;

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public event EventHandler<DismissEventArgs> DismissEvent;

        /// <summary>Chooses the visible, enabled item with this title.</summary>
        public bool Choose(string title)
        {
            var item = ((Android.Views.Menu)Menu).Items.FirstOrDefault(i => string.Equals(i.TitleFormatted, title, StringComparison.OrdinalIgnoreCase));
            if (item == null || !item.IsVisible || !item.IsEnabled)
                return false;
            listener?.OnMenuItemClick(item);
            MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(true, item));
            Dismiss();
            return true;
        }

        public interface IOnMenuItemClickListener
        {
            bool OnMenuItemClick(IMenuItem item);
        }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item)
            {
                Handled = handled;
                Item = item;
            }

            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }

        public class DismissEventArgs : EventArgs
        {
            public DismissEventArgs(PopupMenu menu) => Menu = menu;
            public PopupMenu Menu { get; }
        }
    }
}
