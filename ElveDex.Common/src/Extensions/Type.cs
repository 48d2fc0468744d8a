/*
 * Builds property names, dotted property paths and PropertyInfo objects from lambda expressions
 * over T, and reads or writes values along dotted paths by reflection. Get wraps a lambda in an
 * instance whose ToString walks the expression body from the outermost member inward. It pushes
 * names on a stack so they come out root first, prefixed with T's name;
 * ExtractPropertyNameWithoutType uses the same walk without the prefix. HasValue joins both
 * halves: it turns a lambda into a path and resolves it with the private path walker that GetValue
 * and SetValue also use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace ElveDex.Common.Extensions
{
    public class Type<T> : IType
    {
        #region Fields

        /// <summary>The property expression.</summary>
        protected readonly LambdaExpression PropertyExpression;

        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Instances only come from Get, which rejects a null expression.
        /// </summary>
        protected Type(LambdaExpression propertyExpression) { PropertyExpression = propertyExpression; }

        #endregion

        #region Public Methods and Operators
        public static Type<T> Get<T1>(Expression<Func<T, T1>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }
            return new Type<T>(propertyExpression);
        }

        /// <summary>
        /// Unwraps one unary node, such as the Convert added when a value-type property is boxed,
        /// so x =&gt; (object)x.Id still yields "Id"; any other body shape returns null.
        /// </summary>
        public static string GetPropertyName<TProperty>(Expression<Func<T, TProperty>> expression)
        {
            var lambda = (LambdaExpression)expression;

            MemberExpression memberExpression;
            if (lambda.Body is UnaryExpression)
            {
                memberExpression = ((UnaryExpression)lambda.Body).Operand as MemberExpression;
            }
            else
            {
                memberExpression = lambda.Body as MemberExpression;
            }

            if (memberExpression != null)
            {
                return (memberExpression.Member as PropertyInfo).Name;
            }

            return null;
        }


        public static string ExtractPropertyName<T1>(Expression<Func<T, T1>> propertyExpression)
        {
            // The result carries T's name as its first segment, for example "Order.Customer.Name".
            return Get(propertyExpression).ToString();
        }

        /// <summary>The extract property name without type.</summary>
        /// <param name="propertyExpression">The property expression.</param>
        /// <typeparam name="T1">Property type (Anonymous type)</typeparam>
        /// <returns>The extracted property name without type.</returns>
        public static string ExtractPropertyNameWithoutType<T1>(Expression<Func<T, T1>> propertyExpression)
        {
            Type<T> instance = Get(propertyExpression);

            Stack<string> properties = new Stack<string>();
            // For T = Order and x => x.Customer.Name this yields "Customer.Name".
            ExtractPropertyName(instance.PropertyExpression.Body, properties);
            return string.Join(".", properties.ToArray());
        }

        public static PropertyInfo ExtractProperty<T1>(Expression<Func<T, T1>> propertyExpression)
        {
            // Unlike the name walk, this returns only the outermost member, so x =>
            // x.Customer.Name gives the Name property.
            return GetProperty(propertyExpression.Body);
        }

        /// <summary>The to string.</summary>
        /// <returns>The string.</returns>
        public override string ToString()
        {
            // Example: x => x.Customer.Name pushes Name, then Customer, then the type name; the
            // stack's ToArray lists the top first, giving "Order.Customer.Name".
            Stack<string> properties = new Stack<string>();
            ExtractPropertyName(PropertyExpression.Body, properties);
            properties.Push(typeof(T).Name);
            return string.Join(".", properties.ToArray());
        }


        /// <summary>The extract property name.</summary>
        /// <param name="propertyExpression">The property expression.</param>
        /// <param name="stack">The properties.</param>
        /// <exception cref="ArgumentException"><c>ArgumentException</c>.</exception>
        protected static void ExtractPropertyName(Expression propertyExpression, Stack<string> stack)
        {
            // The walk recurses from the accessed member toward the lambda parameter, where it
            // stops. A boxing Convert node is not unwrapped here and ends in the
            // ArgumentException.
            var memberExpression = propertyExpression as MemberExpression;
            if (memberExpression == null)
            {
                if (propertyExpression is ParameterExpression)
                {
                    return;
                }

                if (propertyExpression is MethodCallExpression)
                {
                    var methodCallExpression = propertyExpression as MethodCallExpression;
                    // First and FirstOrDefault become a "[]" segment, and the walk continues on
                    // the collection they are called on, so x => x.Items.First().Name gives
                    // "Items.[].Name".
                    if (methodCallExpression.Method.Name == "First" ||
                        methodCallExpression.Method.Name == "FirstOrDefault")
                    {
                        stack.Push("[]");
                        ExtractPropertyName(methodCallExpression.Arguments[0], stack);
                        return;
                    }
                }

                throw new ArgumentException("Member expression is not accesible", "propertyExpression");
            }

            // Fields and static properties are rejected, so every segment is an instance property.
            PropertyInfo property = memberExpression.Member as PropertyInfo;

            if (property == null)
            {
                throw new ArgumentException("Expression has not a property info", "propertyExpression");
            }

            var getter = property.GetGetMethod(true);

            if (getter.IsStatic)
            {
                throw new ArgumentException("Static property not accessible for resolve", "propertyExpression");
            }

            stack.Push(memberExpression.Member.Name);

            if (memberExpression.Expression != null)
            {
                ExtractPropertyName(memberExpression.Expression, stack);
            }
        }

        /// <summary>The get property.</summary>
        /// <param name="expression">The expression.</param>
        /// <returns>The <see cref="PropertyInfo"/>.</returns>
        /// <exception cref="Exception">The member of the expression cannot be interpreted or determined.
        /// </exception>
        private static PropertyInfo GetProperty(Expression expression)
        {
            // A member body is cast straight to PropertyInfo, so a field access throws
            // InvalidCastException; only Convert unary nodes are unwrapped.
            var propertyExpression = expression as MemberExpression;
            if (propertyExpression != null)
            {
                var obj = propertyExpression.Expression.NodeType;
                return (PropertyInfo)propertyExpression.Member;
            }

            var unary = expression as UnaryExpression;
            if (unary != null)
            {
                if (unary.NodeType != ExpressionType.Convert)
                {
                    throw new Exception(string.Format("Cannot interpret member from {0}", expression));
                }

                return GetProperty(unary.Operand);
            }

            throw new Exception(string.Format("Could not determine member from {0}", expression));
        }

        /// <summary>The get value.</summary>
        /// <param name="instance">The instance.</param>
        /// <param name="path">The path.</param>
        /// <returns>The value (<see cref="object"/>) at the specified property path.</returns>
        public static object GetValue(T instance, string path)
        {
            PropertyInfo propertyInfo;
            object propertyOwner;
            GetProperty(instance, path, out propertyInfo, out propertyOwner);

            // Reads from the object that holds the last segment, so GetValue(order,
            // "Customer.Name") returns order.Customer.Name.
            return propertyInfo.GetValue(propertyOwner, null);
        }

        /// <summary>The set value.</summary>
        /// <param name="instance">The instance.</param>
        /// <param name="path">The path.</param>
        /// <param name="value">The value.</param>
        public static void SetValue(T instance, string path, object value)
        {
            PropertyInfo propertyInfo;
            object propertyOwner;
            
            GetProperty(instance, path, out propertyInfo, out propertyOwner);

            propertyInfo.SetValue(propertyOwner, value, null);
        }

        

        /// <summary>The has value.</summary>
        /// <param name="instance">The instance.</param>
        /// <param name="expression">The expression.</param>
        /// <typeparam name="T1">Property type (Anonymous type)</typeparam>
        /// <returns>The has value.</returns>
        public static bool HasValue<T1>(T instance, Expression<Func<T, T1>> expression)
        {
            string path = ExtractPropertyNameWithoutType(expression);
            PropertyInfo propertyInfo;
            object propertyOwner;

            // A null owner means some object before the last segment was null, which counts as no
            // value rather than failing.
            GetProperty(instance, path, out propertyInfo, out propertyOwner);

            if (propertyOwner == null)
            {
                return false;
            }

            var value = propertyInfo.GetValue(propertyOwner, null);
            return value != null;
        }

        #endregion
        #region Methods

        /// <summary>The get property.</summary>
        /// <param name="instance">The instance.</param>
        /// <param name="path">The path.</param>
        /// <param name="property">The property.</param>
        /// <param name="propertyOwner">The property Owner.</param>
        /// <exception cref="Exception">
        /// </exception>
        private static void GetProperty(T instance, string path, out PropertyInfo property, out object propertyOwner)
        {
            if (String.IsNullOrWhiteSpace(path))
            {
                throw new Exception("Property path can't be null or empty.");
            }

            property = null;
            propertyOwner = null;

            // Each step looks up a public property by name on the current static type and reads
            // its value while the object chain is non-null. On return, property is the last
            // segment's PropertyInfo and propertyOwner is the object holding it, or null when an
            // earlier segment was null. Type lookup continues through nulls, so an unknown segment
            // still throws.
            var properties = path.Split('.');
            Type type = typeof(T);
            object value = instance;

            foreach (string propertyStep in properties)
            {
                property = type.GetProperty(propertyStep);
                propertyOwner = value;

                if (property == null)
                {
                    throw new Exception(String.Format("Property '{0}' not found in type '{1}'. Full property path: '{2}'.", propertyStep, type.Name, path));
                }

                type = property.PropertyType;
                value = value != null ? property.GetValue(propertyOwner, null) : null;
            }
        }
        #endregion
    }
}
