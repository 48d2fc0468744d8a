/*
 * Builds the view-model items of a parameter tree. A base item provides change notification,
 * visibility and a breadcrumb-style visual path, and categories add child items, icons and tool
 * tips. Three concrete categories are backed either by a plain name or by a ParameterNode. Items
 * form a tree through Parent links, which are fixed at construction, and through each category's
 * Items list; visibility and expansion are set from outside and queried recursively. Clone
 * rebuilds a subtree under a new parent and can freeze each copy's visual path as computed from
 * the source tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using Basler.Pylon.Controls.Common.Helpers;
using Basler.Pylon.Controls.Common.Internal;
using Basler.Pylon.Controls.Common.Parameters;

namespace Basler.Pylon.Controls.WPF
{
    internal interface IBaseItem : INotifyPropertyChangedInternal
    {
        string Name { get; }
        string DisplayName { get; }
        bool IsVisible { get; set; }
        string Description { get; }
        IBaseItem Parent { get; }
        string VisualPath { get; set; }
        IBaseItem Clone(bool cloneChildItems, bool initVisualPath, IBaseItem newParent);
        void InitVisualPath();
        string GetVisualPath();
    }

    internal abstract class BaseItem : IBaseItem
    {
        /// <summary>
        /// Joins ancestor names in GetVisualPath, giving paths such as "A &gt; B".
        /// </summary>
        private const string VisualPathSeparator = " > ";
        private string visualPath;
        private bool isVisible;

        /// <summary>
        /// Parent is set only here and has no public setter, and every item starts visible.
        /// </summary>
        protected BaseItem(IBaseItem parent)
        {
            Parent = parent;
            isVisible = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public abstract string Name { get; }

        public abstract string DisplayName { get; }

        public abstract string Description { get; }

        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                // Notifies only on a real change, so repeated filter passes that assign the same
                // value raise no events.
                if (isVisible != value)
                {
                    isVisible = value;
                    OnPropertyChanged();
                }
            }
        }

        public IBaseItem Parent { get; private set; }

        public string VisualPath
        {
            get
            {
                return visualPath;
            }
            set
            {
                if (visualPath != value)
                {
                    visualPath = value;
                    OnPropertyChanged();
                }
            }
        }

        public abstract IBaseItem Clone(bool cloneChildItems, bool initVisualPath, IBaseItem newParent);

        /// <summary>
        /// Caches the computed path in VisualPath; from then on GetVisualPath returns the cached
        /// value and no longer walks the parent chain.
        /// </summary>
        public void InitVisualPath()
        {
            VisualPath = GetVisualPath();
        }

        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// Returns the names of the ancestors, not the item's own name. For an item under B under
        /// root A, A yields null because it has no parent, B yields "A", and the item yields "A
        /// &gt; B". A cached VisualPath on this item or on any ancestor stops the walk there.
        /// </summary>
        public string GetVisualPath()
        {
            if (VisualPath != null)
            {
                return VisualPath;
            }

            if (Parent == null)
            {
                return null;
            }

            string parentPath = Parent.GetVisualPath();
            // A parent with no path of its own is the root, so its name alone starts the path.
            return parentPath == null
                ? Parent.Name
                : string.Concat(parentPath, VisualPathSeparator, Parent.Name);
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copies the delegate to a local so a handler removed between the null check and the
            // call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    internal interface ICategory : IBaseItem
    {
        int NestingLevel { get; }
        string IconName { get; }
        Geometry IconGeometry { get; }
        string ToolTip { get; }
        bool IsExpanded { get; set; }
        IList<IBaseItem> Items { get; set; }
        bool HasAnyVisibleChild { get; }
        void SetAllChildVisible();
    }

    internal abstract class Category : BaseItem, ICategory
    {
        /// <summary>
        /// Suffixes stripped by ClearDisplayName. CONTROLS is tried before CONTROL so that
        /// "Acquisition Controls" is not cut to "Acquisition s".
        /// </summary>
        private readonly string[] excludedSuffixes = new[] {"CONTROLS", "CONTROL"};
        private bool isExpanded;
        /// <summary>
        /// Static, so one loaded dictionary is shared by every category instance.
        /// </summary>
        private static ResourceDictionary sharedDictionary;

        protected Category(IBaseItem parent)
            : base(parent)
        {
            Items = new List<IBaseItem>();
        }

        protected Category(int nestingLevel, IBaseItem parent)
            : this(parent)
        {
            NestingLevel = nestingLevel;
        }

        public int NestingLevel { get; private set; }

        public virtual string IconName
        {
            get
            {
                return CategoryIconNameList.GetDefaultIconKey();
            }
        }

        /// <summary>
        /// Loads Themes/Common.xaml from this assembly on first use, through a relative component
        /// URI such as /AssemblyName;component/Themes/Common.xaml, and then reuses it; the assembly
        /// name is still read on every call.
        /// </summary>
        protected static ResourceDictionary SharedDictionary
        {
            get
            {
                // determine the valid path
                string executingAssemblyName = Assembly.GetExecutingAssembly().GetName().Name;

                return sharedDictionary
                       ?? (sharedDictionary = new ResourceDictionary
                                                     {
                                                         Source = new Uri(
                                                             string.Format(
                                                                 "/{0};component/Themes/Common.xaml",
                                                                 executingAssemblyName),
                                                             UriKind.Relative)
                                                     });
            }
        }

        public Geometry IconGeometry
        {
            get
            {
                // The dictionary indexer yields null for a missing key, so an icon name without a
                // matching resource falls back to the default icon geometry.
                var newGeometry = (Geometry)SharedDictionary[IconName];
                return newGeometry ?? (Geometry)SharedDictionary[CategoryIconNameList.GetDefaultIconKey()];
            }
        }

        public string ToolTip
        {
            get
            {
                // Uses the raw Name, not the cleaned DisplayName, and adds the description on a
                // second line only when it is non-empty.
                string name = Name;
                if (!string.IsNullOrEmpty(Description))
                {
                    name = name + Environment.NewLine + Description;
                }

                return name;
            }
        }

        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }
            set
            {
                // Unlike IsVisible, this notifies on every set even when the value is unchanged.
                isExpanded = value;
                OnPropertyChanged();
            }
        }

        public virtual IList<IBaseItem> Items { get; set; }

        /// <summary>
        /// Recursive: a hidden child category still counts when any of its own descendants is
        /// visible. Null or empty Items give false.
        /// </summary>
        public bool HasAnyVisibleChild
        {
            get
            {
                if (Items == null || Items.Count == 0)
                {
                    return false;
                }

                foreach (IBaseItem item in Items)
                {
                    bool hasVisibleChild = item.IsVisible;
                    var category = item as ICategory;
                    if (category != null)
                    {
                        hasVisibleChild = hasVisibleChild || category.HasAnyVisibleChild;
                    }

                    if (hasVisibleChild)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Makes every descendant visible at any depth but leaves this category's own IsVisible as
        /// it is.
        /// </summary>
        public void SetAllChildVisible()
        {
            if (Items == null || Items.Count == 0)
            {
                return;
            }

            foreach (IBaseItem item in Items)
            {
                item.IsVisible = true;
                var category = item as ICategory;
                if (category != null)
                {
                    category.SetAllChildVisible();
                }
            }
        }

        /// <summary>
        /// Removes the last occurrence of the first matching suffix, case-insensitively, wherever
        /// it sits in the name. For example, "Acquisition Controls" finds CONTROLS at index 12, the
        /// removal leaves "Acquisition " and TrimEnd gives "Acquisition". A match at index 0 is
        /// ignored, so "Controls" stays whole, and a result that trims to nothing falls back to the
        /// input.
        /// </summary>
        protected string ClearDisplayName(string displayName)
        {
            foreach (string excludedSuffix in excludedSuffixes)
            {
                int excludedSuffixIndex = displayName.LastIndexOf(excludedSuffix, StringComparison.OrdinalIgnoreCase);
                if (excludedSuffixIndex > 0)
                {
                    string clearedDisplayName = displayName.Remove(excludedSuffixIndex, excludedSuffix.Length).TrimEnd();
                    return string.IsNullOrEmpty(clearedDisplayName)
                              ? displayName
                              : clearedDisplayName;
                }
            }

            return displayName;
        }
    }

    internal interface ICustomCategory : ICategory
    {
    }

    /// <summary>
    /// Category defined by a name alone, with no node; the display name defaults to the name and
    /// the description to empty.
    /// </summary>
    internal class CustomCategory : Category, ICustomCategory
    {
        private readonly string name;
        private readonly string displayName;
        private readonly string description;

        /// <summary>
        /// This overload always creates a category at nesting level 0.
        /// </summary>
        public CustomCategory(string name, IBaseItem parent)
            : base(0, parent)
        {
            this.name = name;
            description = string.Empty;
            displayName = name;
        }

        public CustomCategory(string name, int nestingLevel, IBaseItem parent)
            : base(nestingLevel, parent)
        {
            this.name = name;
            description = string.Empty;
            displayName = name;
        }

        public CustomCategory(string name, string description, IBaseItem parent)
            : this(name, 0, parent)
        {
            this.description = description;
        }

        public CustomCategory(string name, string description, string displayName, IBaseItem parent)
            : this(name, 0, parent)
        {
            this.description = description;
            this.displayName = displayName;
        }

        public override string Name
        {
            get
            {
                return name;
            }
        }

        public override string DisplayName
        {
            get
            {
                return displayName;
            }
        }

        public override string Description
        {
            get
            {
                return description;
            }
        }

        /// <summary>
        /// Picks the icon from the name instead of using the base class's default icon.
        /// </summary>
        public override string IconName
        {
            get
            {
                return CategoryIconNameList.GetIconKeyForParameterName(Name);
            }
        }

        /// <summary>
        /// Copies the name and nesting level into a new category under newParent, or under the
        /// original parent when newParent is null. With initVisualPath set, the copy's path is
        /// computed from this source item before re-parenting, so it reflects the source tree.
        /// Children are cloned recursively with the copy as their parent, and their own children
        /// are always cloned too.
        /// </summary>
        public override IBaseItem Clone(bool cloneChildItems, bool initVisualPath, IBaseItem newParent)
        {
            var clone = new CustomCategory(name, NestingLevel, newParent ?? Parent);
            if (initVisualPath)
            {
                clone.VisualPath = GetVisualPath();
            }

            if (cloneChildItems)
            {
                // Null Items stay null in the copy rather than becoming an empty list.
                clone.Items = Items == null
                    ? null
                    : Items.Select(x => x.Clone(true, initVisualPath, clone)).ToList();
            }

            return clone;
        }
    }

    internal interface INodeBasedItem : IBaseItem
    {
        ParameterNode Node { get; }
    }

    internal interface INodeBasedItemCategory : INodeBasedItem, ICategory
    {
    }

    /// <summary>
    /// Category backed by a ParameterNode: name, description and icon come from the node, and the
    /// display name is the node's display name with a CONTROLS or CONTROL suffix removed.
    /// </summary>
    [DebuggerDisplay("Name = {Name}")]
    internal class NodeBasedItemCategory : Category, INodeBasedItemCategory
    {
        private readonly ParameterNode node;

        public NodeBasedItemCategory(ParameterNode node, IBaseItem parent)
            : this(node, 0, parent)
        {
        }

        public NodeBasedItemCategory(ParameterNode node, int nestingLevel, IBaseItem parent)
            : base(nestingLevel, parent)
        {
            this.node = node;
        }

        public ParameterNode Node
        {
            get
            {
                return node;
            }
        }

        public override string Name
        {
            get
            {
                return node.Name;
            }
        }

        public override string DisplayName
        {
            get
            {
                return ClearDisplayName(node.DisplayName);
            }
        }

        public override string Description
        {
            get
            {
                // Read from the node's parameter on each access; nothing is cached.
                return node.Parameter.GetDescription();
            }
        }

        public override string IconName
        {
            get
            {
                return CategoryIconNameList.GetIconKeyForNode(node);
            }
        }

        /// <summary>
        /// Follows the same cloning rules as CustomCategory, and the copy wraps the same node.
        /// </summary>
        public override IBaseItem Clone(bool cloneChildItems, bool initVisualPath, IBaseItem newParent)
        {
            var clone = new NodeBasedItemCategory(node, NestingLevel, newParent ?? Parent);
            if (initVisualPath)
            {
                clone.VisualPath = GetVisualPath();
            }

            if (cloneChildItems)
            {
                clone.Items = Items == null
                    ? null
                    : Items.Select(x => x.Clone(true, initVisualPath, clone)).ToList();
            }

            return clone;
        }
    }

    internal interface ISelectorCategory : ICategory
    {
        IEnumerable<string> Entries { get; }
        string SelectedEntry { get; set; }
        bool IsEntriesOpened { get; set; }
    }

    internal interface INodeBasedItemSelectorCategory : INodeBasedItemCategory, ISelectorCategory
    {
    }

    /// <summary>
    /// Category whose node holds an enumeration parameter, shown as a list of entries with a
    /// current selection. Entries and SelectedEntry cast Node.Parameter to IEnumParameter, so a
    /// node with another parameter type throws an InvalidCastException there.
    /// </summary>
    internal class NodeBasedItemSelectorCategory : NodeBasedItemCategory, INodeBasedItemSelectorCategory
    {
        private bool isEntriesOpened;

        public NodeBasedItemSelectorCategory(ParameterNode node, IBaseItem parent)
            : this(node, 0, parent)
        {
        }

        public NodeBasedItemSelectorCategory(ParameterNode node, int nestingLevel, IBaseItem parent)
            : base(node, nestingLevel, parent)
        {
        }

        public override string IconName
        {
            get
            {
                // Uses the parameter's own icon instead of a category icon.
                return ParameterIconNameList.GetIconNameForParameter(Node.Parameter);
            }
        }

        public IEnumerable<string> Entries
        {
            get
            {
                // Queried from the parameter on each access, so the list reflects the parameter's
                // current values.
                IEnumerable<string> allValues = ((IEnumParameter)Node.Parameter).GetAllValues();
                return allValues;
            }
        }

        public string SelectedEntry
        {
            get
            {
                // Returns null for an unreadable parameter, so no value is read from it.
                if (!Node.Parameter.IsReadable)
                {
                    return null;
                }

                IEnumerable<string> allValues = ((IEnumParameter)Node.Parameter).GetAllValues();
                // Matches the current value against the value list. The result is null if the
                // current value is not listed, and SingleOrDefault throws if the value is listed
                // more than once. GetValue is called once for each listed value.
                string selectedEntry = allValues.SingleOrDefault(
                    x => x == ((IEnumParameter)Node.Parameter).GetValue());
                return selectedEntry;
            }
            set
            {
                ((IEnumParameter)Node.Parameter).SetValue(value);
                OnPropertyChanged();
            }
        }

        public bool IsEntriesOpened
        {
            get
            {
                return isEntriesOpened;
            }
            set
            {
                isEntriesOpened = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Follows the same cloning rules as the other categories and produces a selector category
        /// over the same node.
        /// </summary>
        public override IBaseItem Clone(bool cloneChildItems, bool initVisualPath, IBaseItem newParent)
        {
            var clone = new NodeBasedItemSelectorCategory(Node, NestingLevel, newParent ?? Parent);
            if (initVisualPath)
            {
                clone.VisualPath = GetVisualPath();
            }

            if (cloneChildItems)
            {
                clone.Items = Items == null
                    ? null
                    : Items.Select(x => x.Clone(true, initVisualPath, clone)).ToList();
            }

            return clone;
        }
    }
}
