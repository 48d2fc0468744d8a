/*
 * Base for URI providers that translate between document URIs and document factory parameters.
 * ParseUri checks the scheme, splits the query into unescaped key/value pairs, converts values of
 * declared parameters to their declared types and hands the dictionary to the subclass's
 * CreateDocumentFactoryParameters. GenerateUri goes the other way: it validates required and,
 * unless allowed, unknown keys, drops null values and writes the rest as an escaped
 * invariant-culture query. FromDictionary and ToDictionary map a model's public properties to and
 * from such dictionaries, honoring IgnoreAttribute and UriPropertyAttribute.
 */
namespace ElveDex.Common.Services.UriResolution
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using ElveDex.Common.Reflection;

    /// <summary>
    /// An basic and abstract implementation of an URI Provider.
    /// </summary>
    public abstract class UriProviderBase : IUriProvider
    {
        #region Fields

        /// <summary>
        /// Used when GenerateUri receives null parameters; GenerateUri only reads it.
        /// </summary>
        private static readonly IDictionary<string, object> EmptyDictionary = new Dictionary<string, object>();

        #endregion

        #region Abstract members

        /// <summary>
        /// Gets a collection of <see cref="UriParameterInfo"/> items defining supported parameters.
        /// </summary>
        /// <value>The supported parameters.</value>
        public abstract IEnumerable<UriParameterInfo> SupportedParameters { get; }

        /// <summary>
        /// Gets a value indicating whether extra parameters are allowed.
        /// </summary>
        /// <value>
        /// <c>true</c> if unknown parameters are allowed; otherwise, <c>false</c>.
        /// </value>
        public abstract bool SupportsUnknownParameters { get; }

        /// <summary>
        /// Gets the default URI scheme for this UriProvider.
        /// </summary>
        /// <value>The default URI scheme.</value>
        public abstract string DefaultScheme { get; }

        /// <summary>
        /// Called by ParseUri with the original URI and the converted dictionary; its result is
        /// what ParseUri returns.
        /// </summary>
        protected abstract IDocumentFactoryParameters CreateDocumentFactoryParameters(Uri uri,
                                                                                      IDictionary<string, object>
                                                                                          parameters);

        #endregion

        #region IUriProvider Members

        /// <summary>
        /// Parses the specified URI.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <returns>Document Factory Parameters</returns>
        public IDocumentFactoryParameters ParseUri(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            // IsUriSupported is virtual, so subclasses can change what passes here.
            if (!IsUriSupported(uri))
            {
                throw new ArgumentException(string.Format("The URI \"{0}\" is not supported by this UriProvider.", uri));
            }

            // "?id=42&name=a%20b" splits into two pieces; a URI with no query still yields one
            // empty piece, which becomes an empty key with an empty value.
            string[] parameters = uri.Query.TrimStart('?').Split('&');
            var convertedParameters = new Dictionary<string, object>();

            // ToDictionary throws if two supported parameters share a name.
            var supportedParametersDictionary = SupportedParameters.ToDictionary(x => x.Name);
            foreach (string parameter in parameters)
            {
                // Splitting into at most two parts keeps later '=' in the value: "a=b=c" gives key
                // "a" and value "b=c"; a piece without '=' gets an empty value.
                string[] keyValuePair = parameter.Split(new[] {'='}, 2);
                string key = Uri.UnescapeDataString(keyValuePair[0]);
                string stringValue = Uri.UnescapeDataString(keyValuePair.ElementAtOrDefault(1) ?? string.Empty);

                object value = stringValue;
                UriParameterInfo info;
                if (supportedParametersDictionary.TryGetValue(key, out info))
                {
                    // Only declared non-string parameters are converted, with the invariant
                    // culture so numbers do not depend on the user's locale: with id declared as
                    // int, "42" becomes 42, while undeclared keys stay strings. A converter
                    // failure propagates out of ParseUri.
                    if (info.Type != typeof (string))
                    {
                        value =
                            TypeDescriptor.GetConverter(info.Type)
                                          .ConvertFromString(null, CultureInfo.InvariantCulture, stringValue);
                    }
                }

                // Add throws ArgumentException when the same key appears twice in the query.
                convertedParameters.Add(key, value);
            }

            return CreateDocumentFactoryParameters(uri, convertedParameters);
        }

        /// <summary>
        /// Generates a new URI using given parameters.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="authority">The authority.</param>
        /// <param name="port">The port.</param>
        /// <param name="userName">Name of the user.</param>
        /// <returns>An URI</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when required parameters are missing or if <paramref name="parameters" /> contains
        /// parameters which are not supported.
        /// </exception>
        public Uri GenerateUri(string path, IDictionary<string, object> parameters = null, string authority = null,
                               int? port = null, string userName = null)
        {
            parameters = parameters ?? EmptyDictionary;
            UriParameterInfo[] supportedParameters = SupportedParameters.ToArray();

            // A required key counts as present even with a null value, though that value is then
            // dropped from the query.
            ValidateRequiredParameters(parameters, supportedParameters);

            if (!SupportsUnknownParameters)
            {
                ValidateUnknownParameters(parameters, supportedParameters);
            }

            // Null values are filtered out here because CreateQuery calls GetType on every value
            // it writes.
            string query = CreateQuery(parameters.Where(x => x.Value != null).ToDictionary(x => x.Key, x => x.Value),
                                       supportedParameters.ToDictionary(x => x.Name));

            // A missing authority, user name or port becomes an empty host, an empty user and -1,
            // which UriBuilder treats as the scheme's default port.
            var uriBuilder = new UriBuilder
            {
                Scheme = DefaultScheme,
                Host = authority ?? string.Empty,
                Path = path,
                UserName = userName ?? string.Empty,
                Port = port ?? -1,
                Query = query
            };

            return uriBuilder.Uri;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Called per pair after type checking; returning false leaves a validated pair out of the
        /// query.
        /// </summary>
        protected virtual bool ShouldAddParameterToQuery(string name, object value)
        {
            return true;
        }

        protected virtual T FromDictionary<T>(IDictionary<string, object> dictionary) where T : class, new()
        {
            if (dictionary == null)
            {
                return null;
            }

            // Needs a parameterless constructor; properties absent from the dictionary keep their
            // default values unless marked required.
            var result = new T();
            foreach (
                PropertyInfo propertyInfo in
                    typeof (T)
                        .GetProperties())
            {
                // IgnoreAttribute(false) behaves as if the attribute were absent.
                if (propertyInfo.GetCustomAttribute<IgnoreAttribute>(true)?.Ignore ?? false)
                {
                    continue;
                }
                var attribute = propertyInfo.GetCustomAttribute<UriPropertyAttribute>(true);

                string key = attribute?.Name ?? propertyInfo.Name;
                bool isRequired = attribute?.IsRequired ?? false;

                object value;
                if (dictionary.TryGetValue(key, out value))
                {
                    // The value is assigned as is, so its type must already match the property, as
                    // ParseUri's conversion provides for declared parameters; otherwise reflection
                    // throws.
                    propertyInfo.SetValue(result, value, null);
                }
                else if (isRequired)
                {
                    throw new KeyNotFoundException(string.Format("Required key \"{0}\" is missing.", key));
                }
            }

            return result;
        }

        protected virtual IDictionary<string, object> ToDictionary<T>(T obj) where T : class
        {
            if (obj == null)
            {
                return null;
            }

            Dictionary<string, object> result = new Dictionary<string, object>();
            foreach (
                PropertyInfo propertyInfo in
                    typeof (T)
                        .GetProperties())
            {
                if (propertyInfo.GetCustomAttribute<IgnoreAttribute>(true)?.Ignore ?? false)
                {
                    continue;
                }

                // Same key rule as FromDictionary; two properties mapping to one name make Add
                // throw. Null property values are kept here and dropped later by GenerateUri.
                string key = propertyInfo.GetCustomAttribute<UriPropertyAttribute>(true)?.Name ?? propertyInfo.Name;

                result.Add(key, propertyInfo.GetValue(obj, null));
            }

            return result;
        }

        #endregion

        #region Private members

        protected virtual bool IsUriSupported(Uri uri)
        {
            // Checked first because Uri.Scheme throws on relative URIs.
            if (!uri.IsAbsoluteUri)
            {
                return false;
            }

            // Ordinal comparison; System.Uri reports schemes in lowercase, so a DefaultScheme with
            // capitals would match no URI.
            if (uri.Scheme != DefaultScheme)
            {
                return false;
            }

            return true;
        }

        private static void ValidateRequiredParameters(IDictionary<string, object> parameters,
                                                       IEnumerable<UriParameterInfo> supportedParameters)
        {
            // Except compares names case-sensitively, so a key "Id" does not satisfy a required
            // "id".
            object[] missingParameters =
                supportedParameters.Where(x => x.IsRequired)
                                   .Select(x => x.Name)
                                   .Except(parameters.Keys)
                                   .ToArray();

            if (missingParameters.Any())
            {
                throw new ArgumentException(
                    string.Format("Some of the required parameter are missing: {0}.", string.Join(", ", missingParameters)),
                    "parameters");
            }
        }

        private void ValidateUnknownParameters(IDictionary<string, object> parameters,
                                               IEnumerable<UriParameterInfo> supportedParameters)
        {
            string[] unknownParameters =
                parameters.Keys.Except(supportedParameters.Select(x => x.Name))
                          .ToArray();

            if (unknownParameters.Any())
            {
                throw new ArgumentException(
                    string.Format("Some of the parameters are not supported by the URI Provider: {0}.",
                                  string.Join(", ", unknownParameters)), "parameters");
            }
        }

        private string CreateQuery(IDictionary<string, object> parameters,
                                   IDictionary<string, UriParameterInfo> supportedParameters)
        {
            // Returning null leaves the built URI without a query.
            if (parameters.Count == 0)
            {
                return null;
            }

            List<string> parametersEscaped = new List<string>();
            foreach (KeyValuePair<string, object> parameter in parameters)
            {
                UriParameterInfo parameterInfo;
                if (supportedParameters.TryGetValue(parameter.Key, out parameterInfo))
                {
                    // Declared parameters must already hold an instance of their declared type,
                    // subclasses included; undeclared ones are not type-checked.
                    if (!parameterInfo.Type.IsInstanceOfType(parameter.Value))
                    {
                        throw new InvalidOperationException(string.Format("The parameter {0} has invalid type {1}. ",
                                                                          parameter.Key, parameter.Value));
                    }
                }

                if (ShouldAddParameterToQuery(parameter.Key, parameter.Value))
                {
                    // Converts with the value's runtime type and the invariant culture, mirroring
                    // ParseUri; a null string becomes empty.
                    string valueAsString =
                        TypeDescriptor.GetConverter(parameter.Value.GetType())
                                      .ConvertToString(null, CultureInfo.InvariantCulture, parameter.Value) ??
                        string.Empty;

                    // Keys and values are escaped separately so '&' or '=' inside them survives:
                    // {"name": "a&b"} yields "name=a%26b".
                    parametersEscaped.Add(string.Format("{0}={1}", Uri.EscapeDataString(parameter.Key),
                                                        Uri.EscapeDataString(valueAsString)));
                }
            }

            return string.Join("&", parametersEscaped);
        }

        #endregion
    }
}
