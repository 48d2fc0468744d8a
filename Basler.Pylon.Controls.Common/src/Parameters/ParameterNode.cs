namespace Basler.Pylon.Controls.Common.Parameters
{
  using System;
  using System.Collections.Generic;

  using Basler.Pylon.Controls.Common.ParameterPropertyEnums;

  /// <summary>
  /// Node of camera parameter tree.
  /// </summary>
  public class ParameterNode : IDisposable
  {
    /// <summary>
    /// The parameter.
    /// </summary>
    private readonly IParameter parameter;

    /// <summary>
    /// The disposed flag.
    /// </summary>
    private bool disposed;

    /// <summary>
    /// The see is display name loaded flag.
    /// Can treat as a cache of display name.
    /// </summary>
    private bool isDisplayNameLoaded;

    /// <summary>
    /// The display name of the parameter.
    /// </summary>
    private string displayName;

    /// <summary>
    /// Defines parameters description load state.
    /// Can be thigth as cache of parameter description.
    /// </summary>
    private bool isDescriptionLoaded;

    /// <summary>
    /// Is responsible for load and save <see cref="Description"/> member.
    /// </summary>
    private string description;

    /// <summary>
    /// Prevents multiple calls to <see cref="Dispose()"/> and <see cref="Dispose(bool)"/> at the same time.
    /// </summary>
    protected bool inDispose;

    /// <summary>
    /// Initializes a new instance of the <see cref="ParameterNode"/> class.
    /// </summary>
    /// <param name="parameter">
    /// The parameter of camera. 
    /// </param>
    public ParameterNode(IParameter parameter)
    {
      // The parameter must not be null: the type lookup below dereferences it, and Name reads it
      // without a check.
      this.parameter = parameter;

      this.Children = new List<ParameterNode>();
      this.ParameterNodeType = parameter.GetParameterType();
    }

    /// <summary>
    /// Gets the name of <see cref="ParameterNode"/>. 
    /// </summary>
    /// <value>
    /// Name of parameter.
    /// </value>
    public virtual string Name
    {
      get
      {
        return this.parameter.Name;
      }
    }

    /// <summary>
    /// Gets the display name of <see cref="ParameterNode"/> from advanced property. 
    /// </summary>
    /// <value>
    /// Display name of parameter.
    /// </value>
    public virtual string DisplayName
    {
      get
      {
        // When the DisplayName property is absent the loaded flag stays false, so every read
        // repeats the lookup and returns Name instead of a cached value.
        if (!this.isDisplayNameLoaded && this.Parameter != null)
        {
          if (this.Parameter.Advanced != null && this.Parameter.Advanced.ContainsProperty(AdvancedParameterAccessKey.DisplayName))
          {
            this.displayName = this.Parameter.Advanced.GetProperty(AdvancedParameterAccessKey.DisplayName);
          }
          else
          {
            return this.Name;
          }

          this.isDisplayNameLoaded = true;
        }

        return this.displayName;
      }
    }

    /// <summary>
    /// Gets the description of <see cref="ParameterNode"/> from advanced property. 
    /// </summary>
    /// <value>
    /// Description of parameter.
    /// </value>
    public virtual string Description
    {
      get
      {
        // The flag is set only when the property exists; without it the lookup repeats on every
        // read and null is returned.
        if (!this.isDescriptionLoaded && this.Parameter != null && this.Parameter.Advanced != null && this.Parameter.Advanced.ContainsProperty(AdvancedParameterAccessKey.Description))
        {
          this.description = this.Parameter.Advanced.GetProperty(AdvancedParameterAccessKey.Description);
          this.isDescriptionLoaded = true;
        }

        return this.description;
      }
    }

    /// <summary>
    /// Gets the present <see cref="ParameterNode"/> parameter reference. 
    /// </summary>
    /// <value>
    /// Refences to <see cref="IParameter"/>.
    /// </value>
    public IParameter Parameter
    {
      get
      {
        return this.parameter;
      }
    }

    /// <summary>
    /// Gets or sets the types of parameters tree node.
    /// </summary>
    /// <value>
    /// Parameter tree node.
    /// </value>
    public ParameterType ParameterNodeType { get; set; }

    /// <summary>
    /// Gets or sets the parameters relation type.
    /// </summary>
    /// <value>
    /// The parameter relation.
    /// </value>
    public ParameterRelationType ParameterRelation { get; set; }

    /// <summary>
    /// Gets or sets the children nodes list.
    /// </summary>
    /// <value>
    /// The children.
    /// </value>
    public IList<ParameterNode> Children { get; set; }

    /// <summary>
    /// The dispose.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The dispose.
    /// </summary>
    /// <param name="disposing">
    /// The disposing.
    /// </param>
    protected virtual void Dispose(bool disposing)
    {
      // Repeated calls return early, so Children is cleared at most once.
      if (this.disposed)
      {
        return;
      }

      // Set before the cleanup so derived classes can see that disposal is in progress.
      this.inDispose = true;

      if (disposing)
      {
        if (this.Children != null)
        {
          // Only the list is emptied; the child nodes themselves are not disposed here.
          this.Children.Clear();
        }
      }

      this.disposed = true;
    }
  }
}
