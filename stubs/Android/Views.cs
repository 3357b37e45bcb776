// Plain stand-in of Android.Views, Android.Widget, Android.Text and Android.Webkit for the device
// stand-in: views keep their state (text, visibility, checked, tag, listeners, adapters) without
// drawing; a ListView asks its adapter for its rows on the UI thread's next turn.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using DeviceStandIn;

namespace Android.Views
{
    public enum FocusSearchDirection
    {
        Down = 130
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public class InflateException : Exception
    {
        public InflateException(string message) : base(message)
        {
        }
    }

    public class View : Java.Lang.Object
    {
        private static View focused;
        private IOnClickListener clickListener;
        private IOnTouchListener touchListener;

        public View(Context context)
        {
            Context = context;
        }

        protected View(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public event EventHandler Click;

        public Context Context { get; private set; }
        public int Id { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public ViewStates Visibility { get; set; }
        /// <summary>
        /// Android reports a width of 0 until the view is laid out; this stub starts every view at
        /// 1080 and never measures it.
        /// </summary>
        public int Width { get; set; } = 1080;

        /// <summary>One view holds the focus; a touch in a text field takes it, as on a phone.</summary>
        public bool IsFocused
        {
            get { return focused == this; }
        }
        public Color? BackgroundColor { get; private set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public ViewGroup Parent { get; internal set; }

        public void SetBackgroundColor(Color color)
        {
            BackgroundColor = color;
        }

        public void SetOnClickListener(IOnClickListener listener)
        {
            clickListener = listener;
        }

        public void SetOnTouchListener(IOnTouchListener listener)
        {
            touchListener = listener;
        }

        /// <summary>A tap at the touch's place: the touch listener sees it first; unless it takes it, the click goes out.</summary>
        public bool DispatchTouchEvent(MotionEvent e)
        {
            if (this is Android.Widget.EditText && focused != this)
            {
                var previous = focused;
                focused = this;
                previous?.OnFocusChanged(false, FocusSearchDirection.Down, null);
                OnFocusChanged(true, FocusSearchDirection.Down, null);
            }
            // Any event, whatever its action, goes on to PerformClick when the touch listener does
            // not consume it. On Android a click fires only on the up event that ends a press on a
            // clickable view.
            return (touchListener != null && touchListener.OnTouch(this, e)) || PerformClick();
        }

        protected virtual void OnFocusChanged(bool gainFocus, FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
        }

        public virtual bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            clickListener?.OnClick(this);
            return Click != null || clickListener != null;
        }

        /// <summary>
        /// Unlike Android, the padding is dropped here and cannot be read back.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom)
        {
        }

        public void SetScrollContainer(bool isScrollContainer)
        {
        }

        public void RequestLayout()
        {
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindView(id);
        }

        internal virtual View FindView(int id)
        {
            return Id == id && id != 0 ? this : null;
        }
    }

    public class ViewGroup : View
    {
        private readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount
        {
            get { return children.Count; }
        }

        public View GetChildAt(int index)
        {
            return children[index];
        }

        public void AddView(View child)
        {
            // Android throws IllegalStateException when the child already has a parent; this stub
            // reparents it without a check, so one view can sit in two groups.
            child.Parent = this;
            children.Add(child);
        }

        public void RemoveAllViews()
        {
            // Android's RemoveAllViews also clears each child's parent; here the removed children
            // keep Parent pointing at this group.
            children.Clear();
        }

        internal override View FindView(int id)
        {
            return base.FindView(id) ?? children.Select(c => c.FindView(id)).FirstOrDefault(v => v != null);
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent)
        {
        }
    }

    public class Window : Java.Lang.Object
    {
        public void SetLayout(int width, int height)
        {
        }

        public void SetBackgroundDrawable(Drawable drawable)
        {
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        private readonly Context context;

        private LayoutInflater(Context context)
        {
            this.context = context;
        }

        public static LayoutInflater FromContext(Context context)
        {
            return new LayoutInflater(context);
        }

        public View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            return Device.Resources.Inflate(context, resource, root, attachToRoot);
        }
    }

    public enum MotionEventActions
    {
        Up = 1
    }

    public class MotionEvent : Java.Lang.Object
    {
        private readonly float x;

        public MotionEvent(MotionEventActions action, float x)
        {
            Action = action;
            this.x = x;
        }

        public MotionEventActions Action { get; private set; }

        public float GetX()
        {
            return x;
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        string Title { get; }
        bool IsVisible { get; }
        View ActionView { get; }
        IMenuItem SetVisible(bool visible);
    }

    public interface IMenu
    {
        IList<IMenuItem> Items { get; }
        IMenuItem FindItem(int id);
        bool PerformIdentifierAction(int id, int flags);
    }

    /// <summary>The options menu of one activity; an item's action goes to OnOptionsItemSelected.</summary>
    internal class Menu : Java.Lang.Object, IMenu
    {
        private readonly Android.App.Activity activity;

        public Menu(Android.App.Activity activity)
        {
            this.activity = activity;
            Items = new List<IMenuItem>();
        }

        public IList<IMenuItem> Items { get; private set; }

        public IMenuItem FindItem(int id)
        {
            return Items.FirstOrDefault(i => i.ItemId == id);
        }

        public bool PerformIdentifierAction(int id, int flags)
        {
            var item = FindItem(id);
            return item != null && activity.OnOptionsItemSelected(item);
        }
    }

    internal class MenuItemStandIn : Java.Lang.Object, IMenuItem
    {
        public int ItemId { get; set; }
        public string Title { get; set; }
        public bool IsVisible { get; set; }
        public View ActionView { get; set; }

        public IMenuItem SetVisible(bool visible)
        {
            IsVisible = visible;
            return this;
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        public void Inflate(int menuRes, IMenu menu)
        {
            foreach (var item in Device.Resources.MenuItems(menuRes))
            {
                var actionView = item.Item4 == "android.widget.TextView" ? new Android.Widget.TextView((Context)Device.CurrentActivity ?? Device.Application) : null;
                menu.Items.Add(new MenuItemStandIn { ItemId = item.Item1, Title = item.Item2, IsVisible = item.Item3, ActionView = actionView });
            }
        }
    }
}

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text)
        {
            Text = text;
        }

        public IEnumerable<char> Text { get; private set; }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        private string text = string.Empty;
        private readonly Drawable[] compoundDrawables = new Drawable[4];

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context)
        {
        }

        protected TextView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;

        public string Text
        {
            get { return text; }
            set
            {
                int before = text.Length;
                text = value ?? string.Empty;
                OnTextChanged(new Java.Lang.String(text), 0, before, text.Length);
                TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(text));
            }
        }

        /// <summary>The error flag a form shows beside the field; null when there is none.</summary>
        public string Error { get; set; }
        public Typeface Typeface { get; set; }
        public Color? TextColor { get; private set; }

        protected virtual void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
        }

        public void SetTextColor(Color color)
        {
            TextColor = color;
        }

        /// <summary>
        /// The size is ignored here; Android converts it by the unit and applies it to the text.
        /// </summary>
        public void SetTextSize(Android.Util.ComplexUnitType unit, float size)
        {
        }

        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom)
        {
            var ids = new[] { left, top, right, bottom };
            for (int i = 0; i < 4; i++)
            {
                if (ids[i] != 0 && !Device.Resources.HasDrawable(ids[i]))
                {
                    throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + ids[i].ToString("x"));
                }
                compoundDrawables[i] = ids[i] == 0 ? null : new Drawable();
                compoundDrawables[i]?.SetBounds(0, 0, Drawable.IntrinsicSize, Drawable.IntrinsicSize);
            }
        }

        public Drawable[] GetCompoundDrawables()
        {
            return (Drawable[])compoundDrawables.Clone();
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public EditText(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected EditText(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class CompoundButton : Button
    {
        private bool isChecked;
        private IOnCheckedChangeListener checkedListener;

        public CompoundButton(Context context) : base(context)
        {
        }

        public interface IOnCheckedChangeListener
        {
            void OnCheckedChanged(CompoundButton buttonView, bool isChecked);
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; private set; }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>Setting a different value tells the listeners, as on a phone.</summary>
        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                {
                    return;
                }
                isChecked = value;
                checkedListener?.OnCheckedChanged(this, value);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public void SetOnCheckedChangeListener(IOnCheckedChangeListener listener)
        {
            checkedListener = listener;
        }

        /// <summary>A tap toggles the button.</summary>
        public override bool PerformClick()
        {
            Checked = !Checked;
            return base.PerformClick();
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context)
        {
        }

        public int Progress { get; set; }
    }

    public enum ChoiceMode
    {
        Single = 1
    }

    public interface IListAdapter
    {
        int Count { get; }
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        internal event Action DataSetChanged;

        public abstract int Count { get; }

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual int GetItemViewType(int position)
        {
            return 0;
        }

        public void NotifyDataSetChanged()
        {
            DataSetChanged?.Invoke();
        }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context)
        {
        }

        public interface IOnItemClickListener
        {
            void OnItemClick(AdapterView parent, View view, int position, long id);
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; private set; }
            public View View { get; private set; }
            public int Position { get; private set; }
            public long Id { get; private set; }
        }
    }

    /// <summary>
    /// Header views come first; rows are asked from the adapter on the next turn of the UI thread
    /// after the adapter is set or changes, and item positions count the headers.
    /// </summary>
    public class ListView : AdapterView
    {
        private readonly List<View> headers = new List<View>();
        private List<View> rows = new List<View>();
        private IListAdapter adapter;
        private bool layoutPending;

        public ListView(Context context) : base(context)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public IOnItemClickListener OnItemClickListener { get; set; }
        public ChoiceMode ChoiceMode { get; set; }

        public IListAdapter Adapter
        {
            get { return adapter; }
            set
            {
                var old = adapter as BaseAdapter;
                if (old != null)
                {
                    old.DataSetChanged -= RequestRows;
                }
                adapter = value;
                // Android's ListView observes any ListAdapter for data changes; this stub listens
                // only to BaseAdapter's NotifyDataSetChanged, so other IListAdapter types are laid
                // out only when set or when InvalidateViews is called.
                var added = adapter as BaseAdapter;
                if (added != null)
                {
                    added.DataSetChanged += RequestRows;
                }
                rows = new List<View>();
                RequestRows();
            }
        }

        public IList<View> HeaderViews
        {
            get { return headers; }
        }

        /// <summary>The rows built from the adapter at the last layout.</summary>
        public IList<View> Rows
        {
            get { return rows; }
        }

        public void AddHeaderView(View v)
        {
            headers.Add(v);
        }

        public void AddHeaderView(View v, Java.Lang.Object data, bool isSelectable)
        {
            headers.Add(v);
        }

        public void InvalidateViews()
        {
            RequestRows();
        }

        private void RequestRows()
        {
            if (!layoutPending)
            {
                layoutPending = true;
                Device.Post(Layout);
            }
        }

        private void Layout()
        {
            layoutPending = false;
            var built = new List<View>();
            // Android builds only the rows that fit on screen; this stub asks the adapter for
            // every position, so Rows has one view per item even for long lists.
            int count = adapter == null ? 0 : adapter.Count;
            for (int position = 0; position < count; position++)
            {
                // The convertView offered is the old row at the same position, whatever its type;
                // Android hands back a recycled view of matching GetItemViewType, which this stub
                // never consults.
                built.Add(adapter.GetView(position, position < rows.Count ? rows[position] : null, this));
            }
            rows = built;
        }

        /// <summary>A tap on the row at this position (headers count).</summary>
        public bool PerformItemClick(int position)
        {
            var view = position < headers.Count ? headers[position] : rows.ElementAtOrDefault(position - headers.Count);
            long id = position < headers.Count || adapter == null ? -1 : adapter.GetItemId(position - headers.Count);
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            OnItemClickListener?.OnItemClick(this, view, position, id);
            return ItemClick != null || OnItemClickListener != null;
        }

        internal override View FindView(int id)
        {
            // Rows are not children here, so a search by id reaches the list itself, its children
            // and its headers but never a view inside an adapter row, unlike Android, which also
            // searches the rows on screen.
            return base.FindView(id) ?? headers.Select(h => h.FindView(id)).FirstOrDefault(v => v != null);
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast : Java.Lang.Object
    {
        private string text;

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast { text = text };
        }

        public void Show()
        {
            Device.Record("toast: " + text);
        }

        public void Cancel()
        {
        }
    }
}

namespace Android.Webkit
{
    using Android.Views;

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute
    {
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; }
        public bool UseWideViewPort { get; set; }
    }

    public class SslErrorHandler : Java.Lang.Object
    {
        public void Cancel()
        {
        }
    }

    public class JsResult : Java.Lang.Object
    {
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnReceivedSslError(WebView view, SslErrorHandler handler, Android.Net.Http.SslError error)
        {
        }

        public virtual bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            return false;
        }

        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual bool OnJsAlert(WebView view, string url, string message, JsResult result)
        {
            return false;
        }
    }

    /// <summary>
    /// Records the page it loads and the JavaScript interfaces added; the page itself does nothing,
    /// so only a caller of an interface's exported method stands for the page's answer.
    /// </summary>
    public class WebView : ViewGroup
    {
        private WebViewClient client = new WebViewClient();

        public WebView(Context context) : base(context)
        {
            Settings = new WebSettings();
            JavascriptInterfaces = new Dictionary<string, Java.Lang.Object>();
        }

        public WebSettings Settings { get; private set; }
        public bool VerticalScrollBarEnabled { get; set; }
        public string Url { get; private set; }
        public IDictionary<string, Java.Lang.Object> JavascriptInterfaces { get; private set; }

        public void SetVerticalScrollbarOverlay(bool overlay)
        {
        }

        public void SetWebViewClient(WebViewClient webViewClient)
        {
            client = webViewClient;
        }

        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName)
        {
            JavascriptInterfaces[interfaceName] = obj;
        }

        public void LoadUrl(string url)
        {
            Url = url;
            Device.Record("web page: " + url);
            // Android calls OnPageStarted asynchronously after LoadUrl returns. Here OnPageStarted
            // runs before LoadUrl returns, and OnPageFinished follows on the next UI turn without
            // loading anything.
            client.OnPageStarted(this, url, null);
            Device.Post(() => client.OnPageFinished(this, url));
        }
    }
}
