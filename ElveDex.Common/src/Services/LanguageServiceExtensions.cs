/*
 * Builds colon-separated resource keys from an assembly name and a view model type name, then
 * looks them up through Catel's ILanguageService. Enum keys sit under an Enums segment and join
 * the type name, the enum value's name and a Description or ShortDescription suffix. Other keys
 * use the type name without ViewModel. Overloads taking an Assembly take the first key segment
 * from it instead of from the type's assembly, and the generic overloads forward to the Type
 * overloads.
 */
using System;
using System.Globalization;
using System.Reflection;
using Catel.Services;

namespace ElveDex.Common.Services
{
    public static class LanguageServiceExtensions
    {
        public static string GetStringEnumDescription(this ILanguageService @this, Type viewModelType, Enum value)
        {
            var assemblyName = viewModelType.Assembly.GetName().Name;
            // For SettingsViewModel in assembly App and value Mode.Fast this gives
            // App:Enums:SettingsViewModelFastDescription.
            var key = string.Join(":", assemblyName, "Enums", viewModelType.Name + value + "Description");
            return @this.GetString(key);
        }

        public static string GetStringEnumDescription(this ILanguageService @this, Type viewModelType, Enum value, Assembly asembly)
        {
            var assemblyName = asembly.GetName().Name;
            // Only the first segment differs from the overload above; the type name still prefixes
            // the value.
            var key = string.Join(":", assemblyName, "Enums", viewModelType.Name + value + "Description");
            return @this.GetString(key);
        }

        public static string GetStringEnumShortDescription(this ILanguageService @this, Type viewModelType, Enum value)
        {
            var assemblyName = viewModelType.Assembly.GetName().Name;
            var key = string.Join(":", assemblyName, "Enums", viewModelType.Name + value + "ShortDescription");
            return @this.GetString(key);
        }

        public static string GetStringEnumShortDescription(this ILanguageService @this, Type viewModelType, Enum value, Assembly asembly)
        {
            var assemblyName = asembly.GetName().Name;
            var key = string.Join(":", assemblyName, "Enums", viewModelType.Name + value + "ShortDescription");
            return @this.GetString(key);
        }

        public static string GetString(this ILanguageService @this, Type viewModelType, string resourceName)
        {
            var assemblyName = viewModelType.Assembly.GetName().Name;
            // Replace removes every occurrence, so MainViewModel in assembly App with resource
            // Title becomes the key App:Main:Title.
            var fileName = viewModelType.Name.Replace("ViewModel", string.Empty);
            var key = string.Join(":", assemblyName, fileName, resourceName);
            return @this.GetString(key);
        }

        public static string GetString(this ILanguageService @this, Type viewModelType, string resourceName, CultureInfo culture)
        {
            var assemblyName = viewModelType.Assembly.GetName().Name;
            var fileName = viewModelType.Name.Replace("ViewModel", string.Empty);
            var key = string.Join(":", assemblyName, fileName, resourceName);
            // Same key as above, resolved for the supplied culture.
            return @this.GetString(key, culture);
        }

        public static string GetAssemblyResourcesString(this ILanguageService @this, string resourceName)
        {
            // GetCallingAssembly is the assembly whose code called this method, so keys resolve
            // against the caller's Resources entries, for example App:Resources:Title.
            var assemblyName = Assembly.GetCallingAssembly().GetName().Name;
            var key = string.Join(":", assemblyName, "Resources", resourceName);
            
            return @this.GetString(key);
        }

        public static string GetString<TViewModel>(this ILanguageService @this, string resourceName)
        {
            return GetString(@this, typeof(TViewModel), resourceName);
        }

        public static string GetString<TViewModel>(this ILanguageService @this, string resourceName, CultureInfo culture)
        {
            return GetString(@this, typeof(TViewModel), resourceName, culture);
        }
    }
}
