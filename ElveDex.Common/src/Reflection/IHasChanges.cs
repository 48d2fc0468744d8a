namespace ElveDex.Common.Reflection
{
    /// <summary>
    /// Allows to detect if the object has changed since the last persistence.
    /// </summary>
    public interface IHasChanges
    {
        /// <summary>
        /// Gets or sets a value indicating whether the object has changes.
        /// </summary>
        bool HasChanges { get; set; }
    }
}
