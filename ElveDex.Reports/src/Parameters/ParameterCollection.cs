/*
 * Parameters are stored by Name, together with the option types handed to value providers.
 */
using System.Collections.Generic;
using ElveDex.Reports.Units;

namespace ElveDex.Reports.Parameters
{
    public class ParameterCollection
    {
        private Dictionary<string, Parameter> _Items = new Dictionary<string, Parameter>();

        public void Add(Parameter parameter)
        {
            // A duplicate or null Name throws.
            this._Items.Add(parameter.Name, parameter);
        }

        public Parameter this[string name]
        {
            // A missing name throws KeyNotFoundException rather than returning null.
            get { return this._Items[name]; }
        }
    }

    public class ParameterValueProviderOptions
    {
    }

    public class ParameterImageValueProviderOptions : ParameterValueProviderOptions
    {
        public Twip MaxImageWidth { get; set; }
    }
}
