namespace Basler.Pylon.Controls.Common.Parameters
{
  using System.Collections.Generic;
  using System.Linq;

  using Basler.Pylon.Controls.Common.ParameterPropertyEnums;

  /// <summary>
  /// Builds trees of parameter nodes.
  /// </summary>
  public static class ParameterNodeBuilder
  {
    /// <summary>
    /// Creates the specified node tree with specified root node.
    /// </summary>
    /// <param name="camera">
    /// The source of parameters. 
    /// </param>
    /// <param name="rootName">
    /// The name of root node for tree. 
    /// </param>
    /// <param name="requiredParameterVisibility">
    /// Specified parameter visibility. 
    /// </param>
    /// <returns>
    /// The <see cref="ParameterNode"/>. 
    /// </returns>
    public static ParameterNode Build(ICamera camera, string rootName, ParameterVisibility requiredParameterVisibility = ParameterVisibility.Guru)
    {
      // Returns null instead of a tree when the root is missing or fails the visibility filter.
      var rootParameter = camera.Parameters[rootName];

      if (rootParameter == null)
      {
        return null;
      }

      if (!IsVisibilityConditionSatisfied(rootParameter, requiredParameterVisibility))
      {
        return null;
      }

      var rootParameterNode = new ParameterNode(rootParameter);
      BuildChildren(camera, rootParameterNode, requiredParameterVisibility);

      return rootParameterNode;
    }

    /// <summary>
    /// Creates the specified node tree with specified root node.
    /// </summary>
    /// <param name="rootParameterNode">
    /// The specified node tree with specified root node. 
    /// </param>
    /// <returns>
    /// List of parameters name.
    /// [Key = Parameter.Name, Value = Parameter.DisplayName].
    /// See <see cref="ParameterNode"/>
    /// </returns>
    /// <exception cref="System.ArgumentNullException">
    /// Parameter is null. 
    /// </exception>
    public static IList<KeyValuePair<string, string>> GetParameterNodeNames(this ParameterNode rootParameterNode)
    {
      if (rootParameterNode == null)
      {
        throw new System.ArgumentNullException("rootParameterNode");
      }

      var parameterNames = new List<KeyValuePair<string, string>>();
      // Walks depth-first, listing each child before its own descendants; the root itself is not
      // included.
      foreach (ParameterNode node in rootParameterNode.Children)
      {
        parameterNames.Add(new KeyValuePair<string, string>(node.Name, node.DisplayName));
        parameterNames.AddRange(GetParameterNodeNames(node));
      }

      return parameterNames;
    }

    /// <summary>
    /// Builds child items.
    /// </summary>
    /// <param name="camera">
    /// The camera.
    /// </param>
    /// <param name="parent">
    /// The parent.
    /// </param>
    /// <param name="requiredParameterVisibility">
    /// The required parameter visibility.
    /// </param>
    private static void BuildChildren(ICamera camera, ParameterNode parent, ParameterVisibility requiredParameterVisibility)
    {
      var children = new List<ParameterNode>();
      var relatedNames = camera.Parameters.GetParameterRelation(parent.Parameter.FullName, ParameterRelation.Category, true);
      var groups = relatedNames != null ? relatedNames.ToList() : null;

      // A node with category members is treated as a category even if it is also an enumeration;
      // selector handling runs only when no category members exist.
      if (groups != null && groups.Any())
      {
        foreach (var group in groups)
        {
          var parameter = camera.Parameters[group];

          // Parameters controlled by a selector are skipped here so they appear only beneath their
          // selector, not twice.
          if (!IsVisibilityConditionSatisfied(parameter, requiredParameterVisibility) || IsParameterInsideAnySelector(camera, parameter))
          {
            continue;
          }

          var node = new ParameterNode(parameter);
          BuildChildren(camera, node, requiredParameterVisibility);

          // Unsupported nodes are dropped, which also removes their subtrees.
          if (node.ParameterRelation != ParameterRelationType.Unsupported)
          {
            children.Add(node);
          }
        }

        parent.ParameterRelation = ParameterRelationType.Category;
        parent.Children = children;

        return;
      }

      // Duplicate removal runs only under enumerations, because selector trees can reach the same
      // parameter by several paths.
      if (parent.Parameter.GetParameterType() == ParameterType.Enumeration)
      {
        BuildSelector(camera, parent, requiredParameterVisibility);
        RemoveDuplicates(parent);
      }
      else
      {
        parent.ParameterRelation = IsParameterTypeSupported(parent) ? ParameterRelationType.Leaf : ParameterRelationType.Unsupported;
      }
    }

    /// <summary>
    /// Builds the selector.
    /// </summary>
    /// <param name="camera">
    /// The camera.
    /// </param>
    /// <param name="parent">
    /// The parent.
    /// </param>
    /// <param name="requiredParameterVisibility">
    /// The required parameter visibility.
    /// </param>
    private static void BuildSelector(ICamera camera, ParameterNode parent, ParameterVisibility requiredParameterVisibility)
    {
      var children = new List<ParameterNode>();
      var relatedNames = camera.Parameters.GetParameterRelation(parent.Parameter.FullName, ParameterRelation.Selector, true);
      var parameters = relatedNames != null ? relatedNames.ToList() : null;

      if (parameters != null && parameters.Any())
      {
        foreach (var parameterName in parameters)
        {
          var parameter = camera.Parameters[parameterName];
          if (!IsVisibilityConditionSatisfied(parameter, requiredParameterVisibility))
          {
            continue;
          }

          var node = new ParameterNode(parameter);
          BuildChildren(camera, node, requiredParameterVisibility);

          if (node.ParameterRelation != ParameterRelationType.Unsupported)
          {
            children.Add(node);
          }
        }

        parent.ParameterRelation = ParameterRelationType.Selector;
      }
      else
      {
        // An enumeration that selects nothing is shown as a plain leaf.
        parent.ParameterRelation = ParameterRelationType.Leaf;
      }

      parent.Children = children;
    }

    /// <summary>
    /// Determines whether the specified parameter has appropriate visibility.
    /// </summary>
    /// <param name="parameter">
    /// The parameter.
    /// </param>
    /// <param name="requiredParameterVisibility">
    /// The required parameter visibility.
    /// </param>
    /// <returns>
    /// The result of check.
    /// </returns>
    private static bool IsVisibilityConditionSatisfied(IParameter parameter, ParameterVisibility requiredParameterVisibility)
    {
      var parameterVisibility = parameter.GetVisibility();

      // Relies on the enum order, Beginner below Expert below Guru, so Guru admits all three;
      // Invisible passes only if it is not ordered above the requested level.
      if (parameterVisibility > requiredParameterVisibility)
      {
        return false;
      }

      // Parameters with no visibility property are always excluded, whatever level is requested.
      if (parameterVisibility == ParameterVisibility.Undefined)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Determines whether the specified parameter is inside any selector.
    /// </summary>
    /// <param name="camera">
    /// The camera.
    /// </param>
    /// <param name="parameter">
    /// The parameter.
    /// </param>
    /// <returns>
    /// The result of check.
    /// </returns>
    private static bool IsParameterInsideAnySelector(ICamera camera, IParameter parameter)
    {
      var selectors = camera.Parameters.GetParameterRelation(parameter.FullName, ParameterRelation.SelectorReverse, true);

      return selectors != null && selectors.Any();
    }

    /// <summary>
    /// Determines whether the parameter type is supported.
    /// </summary>
    /// <param name="parameterNode">
    /// The parameter node.
    /// </param>
    /// <returns>
    /// The result of check.
    /// </returns>
    private static bool IsParameterTypeSupported(ParameterNode parameterNode)
    {
      return !(parameterNode.ParameterNodeType == ParameterType.Unknown);
    }

    /// <summary>
    /// Removes the duplicate child nodes from parent node.
    /// </summary>
    /// <param name="parentParameterNode">
    /// The parent parameter node in tree. 
    /// </param>
    private static void RemoveDuplicates(ParameterNode parentParameterNode)
    {
      var childIdx = 0;

      // The index is advanced only when nothing is removed, because RemoveAt shifts the next child
      // into the same slot.
      while (childIdx < parentParameterNode.Children.Count)
      {
        var node = parentParameterNode.Children[childIdx];

        // A child is dropped when the same full name appears in a later sibling or anywhere in a
        // later sibling's subtree, so the last occurrence is kept.
        if (IsNodeDuplicated(node, parentParameterNode.Children.Skip(childIdx + 1)))
        {
          parentParameterNode.Children.RemoveAt(childIdx);
        }
        else
        {
          childIdx++;
        }
      }
    }

    /// <summary>
    /// Determines whether the specified node is duplicated.
    /// </summary>
    /// <param name="node">
    /// The node to check. 
    /// </param>
    /// <param name="nodes">
    /// The nodes where to find duplicated. 
    /// </param>
    /// <returns>
    /// The result of check.
    /// </returns>
    private static bool IsNodeDuplicated(ParameterNode node, IEnumerable<ParameterNode> nodes)
    {
      // Searches recursively, so the cost grows with the size of each later subtree.
      foreach (var current in nodes)
      {
        // If current node fullname equals with list node
        if (node.Parameter.FullName == current.Parameter.FullName)
        {
          return true;
        }

        // If current node has parameters and one of them equal to chech node
        if (current.Children != null && current.Children.Any() && IsNodeDuplicated(node, current.Children))
        {
          return true;
        }
      }

      return false;
    }
  }
}
