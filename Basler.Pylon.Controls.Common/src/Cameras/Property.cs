namespace Basler.Pylon.Controls.Common.Cameras
{
  using Basler.Pylon.Controls.Common.Helpers;
  using Basler.Pylon.Controls.Common.Properties;

  /// <summary>
  /// The class represents <see cref="IProperty"/>.
  /// </summary>
  public class Property : IProperty
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="Property"/> class.
    /// </summary>
    /// <param name="name">
    /// The name.
    /// </param>
    /// <param name="value">
    /// The value.
    /// </param>
    public Property(string name, string value)
    {
      this.Name = name;
      this.Value = value;
    }

    /// <inheritdoc/>
    public string Name { get; private set; }

    /// <inheritdoc/>
    public string LocalizedName
    {
      get
      {
        // Any lookup failure falls back to the raw name, so this getter never throws.
        try
        {
          var localizedName = ResourceManagerExtension.GetString(Resources.ResourceManager, this.Name, true);

          // A missing or empty resource also falls back to the raw name; for example a name with
          // no resource entry is shown as is.
          return !string.IsNullOrEmpty(localizedName) ? localizedName : this.Name;
        }
        catch
        {
          return this.Name;
        }
      }
    }

    /// <inheritdoc/>
    public string Value { get; private set; }
  }
}
