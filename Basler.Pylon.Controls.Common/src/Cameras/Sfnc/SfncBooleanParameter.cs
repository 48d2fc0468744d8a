/*
 * Boolean parameter backed by an XML element; the constructor passes the element and node map name
 * unchanged to SfncParameter.
 */
using System;
using System.Xml.Linq;

namespace Basler.Pylon.Controls.Common.Cameras.Sfnc
{
    class SfncBooleanParameter : SfncParameter, IBooleanParameter
    {
        public SfncBooleanParameter(XElement element, string nodeMapName) : base(element, nodeMapName)
        {
        }

        public void SetValue(Boolean value)
        {
            
        }

        public Boolean GetValue()
        {
            return false;
        }
    }
}
