// Plain stand-in of the device's resource loading for the device stand-in: ids come from the app's
// generated Resource class, values from its Resources/values files, layouts and menus are read from
// its Resources/layout and Resources/menu files and turned into stand-in views.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Views;

namespace DeviceStandIn
{
    /// <summary>
    /// The constructor indexes the app's generated Resource ids by number, its Id fields by name
    /// and the named values of Resources/values, so later lookups are dictionary reads, while
    /// layouts and menus are read from disk on each call.
    /// </summary>
    public class ResourceTable
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private readonly Dictionary<int, Tuple<string, string>> names = new Dictionary<int, Tuple<string, string>>();
        private readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private readonly string folder;
        private readonly Assembly appAssembly;

        public ResourceTable(Assembly appAssembly, string appFolder)
        {
            this.appAssembly = appAssembly;
            folder = Path.Combine(appFolder, "Resources");
            var resource = appAssembly.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedTypes().Any(n => n.Name == "Layout"));
            foreach (var nested in resource?.GetNestedTypes() ?? new Type[0])
            {
                foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    int value = (int)field.GetValue(null);
                    names[value] = Tuple.Create(nested.Name, field.Name);
                    if (nested.Name == "Id")
                    {
                        ids[field.Name] = value;
                    }
                }
            }
            foreach (var file in Directory.Exists(Path.Combine(folder, "values")) ? Directory.GetFiles(Path.Combine(folder, "values"), "*.xml") : new string[0])
            {
                foreach (var element in XDocument.Load(file).Root.Elements())
                {
                    var name = (string)element.Attribute("name");
                    if (name != null && element.Name.LocalName != "public")
                    {
                        values[element.Name.LocalName + "/" + name] = element.Value;
                    }
                }
            }
        }

        public string NameOf(int id)
        {
            Tuple<string, string> name;
            // An unknown id gives its number as text, while Android's GetResourceEntryName throws
            // NotFoundException.
            return names.TryGetValue(id, out name) ? name.Item2 : (id == global::Android.Resource.Id.Home ? "home" : id.ToString());
        }

        private string Value(string type, int id)
        {
            Tuple<string, string> name;
            string value;
            if (!names.TryGetValue(id, out name) || !values.TryGetValue(type + "/" + name.Item2, out value))
            {
                throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            }
            return value;
        }

        public string GetString(int id)
        {
            Tuple<string, string> name;
            string type = names.TryGetValue(id, out name) && name.Item1 == "Color" ? "color" : "string";
            return Value(type, id);
        }

        public int GetInteger(int id)
        {
            return int.Parse(Value("integer", id));
        }

        /// <summary>A drawable must exist as a file, as on a phone the packaged one does.</summary>
        public bool HasDrawable(int id)
        {
            Tuple<string, string> name;
            return names.TryGetValue(id, out name) && name.Item1 == "Drawable"
                && Directory.GetFiles(Path.Combine(folder, "drawable"), name.Item2 + ".*").Length > 0;
        }

        private XElement Load(string type, int id)
        {
            Tuple<string, string> name;
            if (!names.TryGetValue(id, out name))
            {
                throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            }
            return XDocument.Load(Path.Combine(folder, type, name.Item2 + ".xml")).Root;
        }

        public View Inflate(Context context, int layoutId, ViewGroup root, bool attachToRoot)
        {
            var view = Build(context, Load("layout", layoutId));
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        private int IdOf(XElement element, string attribute)
        {
            var value = (string)element.Attribute(AndroidNs + attribute);
            if (value == null)
            {
                return 0;
            }
            var name = value.Substring(value.IndexOf('/') + 1);
            int id;
            // A missing or unknown id gives 0 here, where a view without an id on Android has
            // View.NO_ID, which is -1.
            return ids.TryGetValue(name, out id) ? id : 0;
        }

        private View Build(Context context, XElement element)
        {
            var type = FindViewType(element.Name.LocalName);
            var withAttributes = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null,
                new[] { typeof(Context), typeof(Android.Util.IAttributeSet) }, null);
            var view = withAttributes != null
                ? (View)withAttributes.Invoke(new object[] { context, new XmlAttributeSet(element) })
                : (View)Activator.CreateInstance(type, context);
            view.Id = IdOf(element, "id");
            // Every view gets MatchParent width and WrapContent height, and layout_width and
            // layout_height in the file are ignored, where Android's inflater takes them from the
            // XML.
            view.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            // A text of @string/name is set as written, while Android resolves such a reference to
            // the string's value.
            var text = (string)element.Attribute(AndroidNs + "text");
            if (text != null && view is Android.Widget.TextView)
            {
                ((Android.Widget.TextView)view).Text = text;
            }
            var group = view as ViewGroup;
            foreach (var child in element.Elements())
            {
                group.AddView(Build(context, child));
            }
            return view;
        }

        /// <summary>Plain names are framework widgets; dotted names are looked up by full name, any case.</summary>
        private Type FindViewType(string name)
        {
            var standIn = typeof(View).Assembly;
            var found = name.Contains('.')
                ? standIn.GetTypes().Concat(appAssembly.GetTypes()).FirstOrDefault(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase))
                : standIn.GetTypes().FirstOrDefault(t => t.Name == name && (t.Namespace == "Android.Widget" || t.Namespace == "Android.Views" || t.Namespace == "Android.Webkit"));
            if (found == null)
            {
                throw new Android.Views.InflateException("Error inflating class " + name);
            }
            return found;
        }

        /// <summary>Items of a menu file: id, title, visibility and the action view's class.</summary>
        public IEnumerable<Tuple<int, string, bool, string>> MenuItems(int menuId)
        {
            foreach (var item in Load("menu", menuId).Elements().Where(e => e.Name.LocalName == "item"))
            {
                var title = (string)item.Attribute(AndroidNs + "title") ?? string.Empty;
                if (title.StartsWith("@string/"))
                {
                    title = values["string/" + title.Substring(8)];
                }
                yield return Tuple.Create(IdOf(item, "id"), title, (string)item.Attribute(AndroidNs + "visible") != "false",
                    (string)item.Attribute(AndroidNs + "actionViewClass"));
            }
        }

        private class XmlAttributeSet : Android.Util.IAttributeSet
        {
            public XmlAttributeSet(XElement element)
            {
                Element = element;
            }

            public XElement Element { get; private set; }
        }
    }
}
