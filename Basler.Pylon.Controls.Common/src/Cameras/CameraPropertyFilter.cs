/*
 * Picks and orders the camera info entries to show for a device interface. Filter keeps vendor,
 * model and serial number plus GigE- or USB-specific keys. It then sorts them into the order of
 * that key list and inserts colons into a MAC address. FilterPropertiesForInfo keeps only the
 * serial number and appends the interface name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Basler.Pylon.Controls.Common.Helpers;

namespace Basler.Pylon.Controls.Common.Cameras
{
    public static  class CameraPropertyFilter
    {
        public static IList<IProperty> Filter( string interfaceType, ICameraInfo parameters)
        {
            var list = new List<string>
            {
                CameraInfoKey.VendorName,
                CameraInfoKey.ModelName,
                CameraInfoKey.SerialNumber
            };

            // Interface-specific keys are appended after the common three, so they sort after
            // them; other interface types get only the common keys.
            if( interfaceType == DeviceType.GigE)
            {
                list.Add(CameraInfoKey.DeviceIpAddress);
                list.Add(CameraInfoKey.DeviceMacAddress);
            }
            else if( interfaceType == DeviceType.Usb )
            {
                list.Add(CameraInfoKey.DeviceGUID);
                list.Add(CameraInfoKey.SpeedSupportBitmask);
            }

            Func<KeyValuePair<String, String>, Boolean> predicate = DelegatePredicateBuilder.False<KeyValuePair<String, String>>();

            foreach (var property in list)
            {
                // Copied into a local so each lambda captures its own key.
                var property1 = property;
                predicate = predicate.Or(x => x.Key == property1 );
            }
        
            // At this point entries are in the info record's own order; Sort fixes the order
            // afterwards.
            var propertyList = parameters.Where(predicate).Select(x=> new Property(x.Key,x.Value)).ToList();

            var sortedProperies= Sort(propertyList, list);
            var formatedprList = Format(sortedProperies);
            return  formatedprList;
        }

        public static IList<IProperty> FilterPropertiesForInfo( string interfaceType, IList<IProperty> properties )
        {
            var list = new List<string>
            {
                CameraInfoKey.SerialNumber,
            };

            var propertyList = FilterWithPredicate(properties, list);
            // The interface row is added after filtering, so it always comes last.
            propertyList.Add(new Property("Interface", interfaceType));

            return propertyList;
            
        }

        private static IList<IProperty> FilterWithPredicate(IEnumerable<IProperty> properties, IEnumerable<string> includeNames)
        {
            Func<IProperty, Boolean> predicate = DelegatePredicateBuilder.False<IProperty>();

            foreach (var name in includeNames)
            {
                var property1 = name;
                predicate = predicate.Or(x => x.Name == property1);
            }

            var filteredList = properties.Where(predicate).ToList();
            return filteredList;
        }

        private static IList<IProperty> Sort(IEnumerable<IProperty> properties, IEnumerable<string> propertiesOrder)
        {
            // Maps each key to its position, e.g. VendorName 0, ModelName 1, SerialNumber 2,
            // DeviceIpAddress 3 for GigE. Every property passed in was filtered by the same list,
            // so each name has an entry.
            var orderDict = propertiesOrder.Select((x, i) => new{Name = x, Order = i }).ToDictionary(o => o.Name, o => o.Order);
            var list = properties.OrderBy(x => orderDict[x.Name]).ToList();
            return list;
        }

        private static IList<IProperty> Format(IList<IProperty> properties)
        {
            var macAddress = properties.SingleOrDefault(x => x.Name == CameraInfoKey.DeviceMacAddress);
            // A list without a MAC entry, or a value shorter than 12 characters, is returned
            // unchanged.
            if (macAddress == null || macAddress.Value.Length < 12)
                return properties;
            
            // Puts a colon between each pair, e.g. AABBCCDDEEFF becomes AA:BB:CC:DD:EE:FF.
            var formattedValue = Regex.Replace(macAddress.Value, "(.{2})(.{2})(.{2})(.{2})(.{2})(.{2})",
                             "$1:$2:$3:$4:$5:$6");
            var newMacAddress = new Property(macAddress.Name, formattedValue);
            // The new entry goes back at the same index so the sorted order holds; the list passed
            // in is changed in place.
            var index = properties.IndexOf( macAddress);
            properties.Remove(macAddress);
            properties.Insert( index, newMacAddress);

            return properties;
        }
    }
}
