// Stands in for Android.Views' menus (IMenu, IMenuItem, ISubMenu, MenuInflater, context menus): a list of items
// with id, title, icon, checked/visible/enabled state; MenuInflater reads a menu resource's XML.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public interface IMenu
    {
        int Size();
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
        IMenuItem Add(string title);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem Add(int groupId, int itemId, int order, int titleRes);
        ISubMenu AddSubMenu(string title);
        void RemoveItem(int id);
        void Clear();
        bool HasVisibleItems { get; }
    }

    public interface ISubMenu : IMenu
    {
        IMenuItem Item { get; }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        int GroupId { get; }
        int Order { get; }
        string TitleFormatted { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetIcon(Drawable icon);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetChecked(bool isChecked);
        IMenuItem SetCheckable(bool checkable);
        IMenuItem SetShowAsAction(ShowAsAction actionEnum);
        IMenuItem SetActionView(View view);
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool IsChecked { get; }
        bool IsCheckable { get; }
        Drawable Icon { get; }
        View ActionView { get; }
        bool HasSubMenu { get; }
        ISubMenu SubMenu { get; }
    }

    public interface IContextMenu : IMenu
    {
    }

    public interface IContextMenuContextMenuInfo
    {
    }

    public enum ShowAsAction
    {
        Never = 0,
        IfRoom = 1,
        Always = 2,
        WithText = 4,
        CollapseActionView = 8,
    }

    public class Menu : Java.Lang.Object, IMenu, IContextMenu
    {
        private readonly List<MenuItem> items = new List<MenuItem>();

        public const int None = 0;
        public const int First = 1;

        public int Size() => items.Count;

        public IMenuItem GetItem(int index) => items[index];

        public IEnumerable<IMenuItem> Items => items;

        public IMenuItem FindItem(int id)
        {
            foreach (var i in items)
            {
                if (i.ItemId == id)
                    return i;
                var sub = i.SubMenu?.FindItem(id);
                if (sub != null)
                    return sub;
            }
            return null;
        }

        public IMenuItem Add(string title) => Add(0, 0, 0, title);

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(groupId, itemId, order, title);
            items.Add(item);
            return item;
        }

        public IMenuItem Add(int groupId, int itemId, int order, int titleRes) =>
            Add(groupId, itemId, order, Resources.Instance.GetString(titleRes));

        public ISubMenu AddSubMenu(string title)
        {
            var sub = new SubMenu();
            var item = (MenuItem)Add(title);
            item.Sub = sub;
            sub.Item = item;
            return sub;
        }

        public void RemoveItem(int id) => items.RemoveAll(i => i.ItemId == id);

        public void Clear() => items.Clear();

        public bool HasVisibleItems => items.Any(i => i.IsVisible);

        private sealed class SubMenu : Menu, ISubMenu
        {
            public IMenuItem Item { get; set; }
        }
    }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        public MenuItem(int groupId, int itemId, int order, string title)
        {
            GroupId = groupId;
            ItemId = itemId;
            Order = order;
            TitleFormatted = title;
        }

        public int ItemId { get; }
        public int GroupId { get; }
        public int Order { get; }
        public string TitleFormatted { get; private set; }
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public bool IsChecked { get; private set; }
        public bool IsCheckable { get; private set; }
        public Drawable Icon { get; private set; }
        public View ActionView { get; private set; }
        internal Menu Sub { get; set; }
        public bool HasSubMenu => Sub != null;
        public ISubMenu SubMenu => Sub as ISubMenu;

        public IMenuItem SetTitle(string title)
        {
            TitleFormatted = title;
            return this;
        }

        public IMenuItem SetIcon(int iconRes)
        {
            Icon = new Drawable();
            return this;
        }

        public IMenuItem SetIcon(Drawable icon)
        {
            Icon = icon;
            return this;
        }

        public IMenuItem SetVisible(bool visible)
        {
            IsVisible = visible;
            return this;
        }

        public IMenuItem SetEnabled(bool enabled)
        {
            IsEnabled = enabled;
            return this;
        }

        public IMenuItem SetChecked(bool isChecked)
        {
            IsChecked = isChecked;
            return this;
        }

        public IMenuItem SetCheckable(bool checkable)
        {
            IsCheckable = checkable;
            return this;
        }

        public IMenuItem SetShowAsAction(ShowAsAction actionEnum) => this;

        public IMenuItem SetActionView(View view)
        {
            ActionView = view;
            return this;
        }

        public override string ToString() => TitleFormatted;
    }

    public class MenuInflater : Java.Lang.Object
    {
        private readonly Context context;

        public MenuInflater(Context context) => this.context = context;

        /// <summary>Adds the menu resource's &lt;item&gt;s (id, title, visible, enabled, checkable, checked; sub-menus).</summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            var xml = ResourceTable.LoadXml(menuRes) ?? throw new Resources.NotFoundException($"Resource ID #0x{menuRes:x}");
            Add(xml.Root, menu);
        }

        private static void Add(System.Xml.Linq.XElement parent, IMenu menu)
        {
            foreach (var el in parent.Elements())
            {
                if (el.Name.LocalName == "group")
                {
                    Add(el, menu);
                    continue;
                }
                if (el.Name.LocalName != "item")
                    continue;
                var attrs = new XmlAttributeSet(el);
                var title = attrs.ResolveString(attrs.Android("title")) ?? string.Empty;
                var sub = el.Element("menu");
                if (sub != null)
                {
                    var subMenu = menu.AddSubMenu(title);
                    Add(sub, subMenu);
                    continue;
                }
                var item = menu.Add(0, attrs.GetIdAttributeResourceValue(0), 0, title);
                item.SetVisible(attrs.Android("visible") != "false");
                item.SetEnabled(attrs.Android("enabled") != "false");
                item.SetCheckable(attrs.Android("checkable") == "true");
                item.SetChecked(attrs.Android("checked") == "true");
            }
        }
    }
}
