/*
 * Turns enum values into display strings through an ILanguageService resolved from Catel's default
 * service locator on each call. When resolution yields null, the text falls back to the value's
 * name plus "Description", so a value Red gives "RedDescription". The short-description path uses
 * that same fallback. The dictionary builders gather these pairs keyed by the enum value itself.
 */
using ElveDex.Common.Services;

using Catel.IoC;
using Catel.Services;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ElveDex.Common.Exceptions
{
  public static class EnumLocalizedDescriptionExtension
  {
    public static Dictionary<Enum, string> ToDictionaryWithDescription(this Type type)
    {
      if (type == null)
      {
        throw new ArgumentNullException("type");
      }
      
      var enumValues = Enum.GetValues(type);
      var localizer = ServiceLocator.Default.ResolveType<ILanguageService>();
      
      // The service is resolved once for the whole enum. Enum.GetValues throws for a non-enum
      // type, and an enum with two names for one value yields a duplicate key, which makes
      // ToDictionary throw.
      return enumValues.Cast<Enum>().ToDictionary(@enum => @enum, @enum => localizer == null ? @enum + "Description" : @enum.ToKeyValueWithDescription(localizer).Value);
    }

    public static Dictionary<Enum, string> ToDictionaryWithDescription(this IEnumerable<Enum> list)
    {
      if (list == null)
      {
        throw new ArgumentNullException("list");
      }

      // Each element resolves the service separately, and a value repeated in the list makes
      // ToDictionary throw.
      return list.Select(ToKeyValueWithLocalizedDescription)
                 .ToDictionary(keyValuePair => keyValuePair.Key, keyValuePair => keyValuePair.Value);
    }

    public static KeyValuePair<Enum, string> ToKeyValueWithLocalizedDescription(Enum @enum)
    {
      var localizer = ServiceLocator.Default.ResolveType<ILanguageService>();
      if (localizer != null)
      {
        return @enum.ToKeyValueWithDescription(localizer);
      }
      return new KeyValuePair<Enum, string>(@enum, @enum + "Description");
    }
    
    public static KeyValuePair<Enum, string> ToKeyValueWithLocalizedShortDescription(Enum @enum)
    {
      var localizer = ServiceLocator.Default.ResolveType<ILanguageService>();
      if (localizer != null)
      {
        return @enum.ToKeyValueWithShortDescription(localizer);
      }
      return new KeyValuePair<Enum, string>(@enum, @enum + "Description");
    }

    public static string ToLocalizedDescription(this Enum @enum)
    {
      return ToKeyValueWithLocalizedDescription(@enum).Value;
    }

    public static string ToLocalizedShortDescription(this Enum @enum)
    {
      return ToKeyValueWithLocalizedShortDescription(@enum).Value;
    }

    public static KeyValuePair<Enum, string> ToKeyValueWithDescription(this Enum @enum, ILanguageService localizer)
    {
      if (@enum == null)
      {
        throw new ArgumentNullException("enum");
      }

      // Assembly.GetCallingAssembly passes along the assembly of whichever method called this one,
      // together with the enum's runtime type.
      return new KeyValuePair<Enum, string>(
        @enum, localizer.GetStringEnumDescription(@enum.GetType(), @enum, Assembly.GetCallingAssembly()));
    }

    public static KeyValuePair<Enum, string> ToKeyValueWithShortDescription(this Enum @enum, ILanguageService localizer) 
    {
      if (@enum == null)
      {
        throw new ArgumentNullException("enum");
      }

      return new KeyValuePair<Enum, string>(
        @enum, localizer.GetStringEnumShortDescription(@enum.GetType(), @enum, Assembly.GetCallingAssembly()));
    }

    public static string GetShortDescription(this Enum @enum, ILanguageService localizer)
    {
      if (@enum == null)
      {
        throw new ArgumentNullException("enum");
      }

      // Unlike ToKeyValueWithShortDescription, this calls the service overload that takes no
      // assembly.
      return localizer.GetStringEnumShortDescription(@enum.GetType(), @enum);
    }
  }
}
