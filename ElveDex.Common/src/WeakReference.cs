/*
 * Wraps System.WeakReference so the target is read and written as T, without a cast at each call
 * site.
 */
namespace ElveDex.Common
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Typed weak reference
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class WeakReference<T> : WeakReference
    where T : class
    {
        #region Constructors and destructors

        public WeakReference(T target)
            : base(target)
        {
        }

        public WeakReference(T target, bool trackResurrection)
            : base(target, trackResurrection)
        {
        }

        protected WeakReference(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets target object
        /// </summary>
        public new T Target
        {
            get
            {
                // A collected target yields null; an object that is not a T, stored through the
                // base type, makes this cast throw.
                return (T)base.Target;
            }

            set
            {
                base.Target = value;
            }
        }

        #endregion

        /// <summary>
        /// Lets a T be assigned directly where a WeakReference&lt;T&gt; is expected, creating a
        /// reference that does not track resurrection.
        /// </summary>
        public static implicit operator WeakReference<T>(T target)
        {
            return new WeakReference<T>(target);
        }
    }
}
