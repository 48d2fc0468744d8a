// Stands in for WPFLocalizeExtension (assembly WPFLocalizeExtension): the dictionary that holds the
// culture in use, and the lookup of a key "Assembly:Dictionary:Key" in the resources named
// Dictionary of the assembly of that name, in code and as the markup extension {lex:Loc Key}.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://wpflocalizeextension.codeplex.com", "WPFLocalizeExtension.Extensions")]
[assembly: XmlnsPrefix("http://wpflocalizeextension.codeplex.com", "lex")]

namespace WPFLocalizeExtension.Engine
{
    using System.Globalization;

    public class LocalizeDictionary
    {
        public static LocalizeDictionary Instance { get; } = new LocalizeDictionary();

        public CultureInfo Culture { get; set; } = CultureInfo.CurrentUICulture;
    }
}

namespace WPFLocalizeExtension.Extensions
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Resources;
    using System.Windows;
    using WPFLocalizeExtension.Engine;

    /// <summary>
    /// In XAML, {lex:Loc Assembly:Dictionary:Key} gives the value in the dictionary's culture when
    /// the view is loaded.
    /// </summary>
    public class LocExtension : MarkupExtension
    {
        public LocExtension()
        {
        }

        public LocExtension(string key)
        {
            this.Key = key;
        }

        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return GetLocalizedValue<object>(this.Key, null, null, null);
        }

        /// <summary>
        /// Returns default(T) when the key is malformed, the assembly or resources are not found,
        /// or the resources hold no such key in the culture or its parents.
        /// </summary>
        public static T GetLocalizedValue<T>(string key, CultureInfo targetCulture, DependencyObject target, object targetProperty)
        {
            var parts = (key ?? string.Empty).Split(':');
            if (parts.Length != 3)
            {
                return default(T);
            }

            var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetName().Name == parts[0]);
            if (assembly == null)
            {
                try
                {
                    assembly = Assembly.Load(parts[0]);
                }
                catch (IOException)
                {
                    return default(T);
                }
            }

            var resources = assembly.GetManifestResourceNames()
                .FirstOrDefault(x => x == parts[1] + ".resources" || x.EndsWith("." + parts[1] + ".resources"));
            if (resources == null)
            {
                return default(T);
            }

            var manager = new ResourceManager(resources.Substring(0, resources.Length - ".resources".Length), assembly);
            var value = manager.GetObject(parts[2], targetCulture ?? LocalizeDictionary.Instance.Culture);
            return value is T ? (T)value : default(T);
        }
    }
}
