/*
 * A named report value: GetValue returns Value unless a ValueProvider is set, in which case the
 * provider is called with the given options, which may be null.
 */
using System;

namespace ElveDex.Reports.Parameters
{
    public class Parameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public Func<ParameterValueProviderOptions, object> ValueProvider { get; set; }

        public object GetValue(ParameterValueProviderOptions state = null)
        {
            if (this.ValueProvider == null)
                return this.Value;

            return this.ValueProvider(state);
        }
    }
}
