namespace Basler.Pylon.Controls.WPF.Common
{
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// A helper for DependencyObject.
    /// </summary>
    public static class DependencyObjectHelper
    {
        /// <summary>
        /// Finds the most closest parent to passed element.
        /// </summary>
        /// <typeparam name="T">A parent type. Should be derived from DependencyObject.</typeparam>
        /// <param name="element">An element to find the closest parent for.</param>
        /// <returns>The closest parent.</returns>
        public static T FindParent<T>(this DependencyObject element) where T : DependencyObject
        {
            // The search starts at the parent, so the element itself is never returned even when
            // it is a T. VisualTreeHelper.GetParent throws for an element that is neither a Visual
            // nor a Visual3D.
            DependencyObject parent = VisualTreeHelper.GetParent(element);
            while (parent != null)
            {
                if (parent is T)
                {
                    return (T)parent;
                }
                parent = VisualTreeHelper.GetParent(parent);
            }
            // The root was reached without a match.
            return null;
        }

        /// <summary>
        /// Finds a child of a given item in the visual tree. 
        /// </summary>
        /// <typeparam name="T">A child type.</typeparam>
        /// <param name="parent">A parent element.</param>
        /// <param name="childName">A name of a child element.</param>
        /// <returns>The first child item that matches the specified type.</returns>
        internal static T FindChild<T>(this DependencyObject parent, string childName)
           where T : DependencyObject
        {
            // Confirm parent and childName are valid. 
            if (parent == null) return null;

            // Depth-first search in child order: the first match wins, so a match deep under an
            // earlier child beats a shallow one under a later child.
            T foundChild = null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                
                // If the child is not of the request child type child
                T childType = child as T;
                // Children of another type are not candidates, but their subtrees are still
                // searched.
                if (childType == null)
                {
                    // recursively drill down the tree
                    foundChild = FindChild<T>(child, childName);

                    // If the child is found, break so we do not overwrite the found child. 
                    if (foundChild != null)
                    {
                        break;
                    }
                    continue;
                }

                // If the child's name is set for search
                if (!string.IsNullOrEmpty(childName))
                {
                    // Names are compared ordinally and case-sensitively. A T that is not a
                    // FrameworkElement has no Name to compare and is passed over.
                    var frameworkElement = child as FrameworkElement;
                    if (frameworkElement == null)
                    {
                        continue;
                    }

                    // If the child's name is of the request name
                    if (frameworkElement.Name == childName)
                    {
                        // found the control so return
                        foundChild = (T)child;
                        break;
                    }
                    // recursively drill down the tree
                    foundChild = FindChild<T>(frameworkElement, childName);

                    // If the child is found, break so we do not overwrite the found child. 
                    if (foundChild != null)
                    {
                        break;
                    }
                }
                else
                {
                    // child element found.
                    foundChild = (T)child;
                    // With no name given, the first T in depth-first order is returned.
                    break;
                }
            }
            return foundChild;
        }

        /// <summary>	
        /// Finds a child of a given item in the visual tree. 	
        /// </summary>	
        /// <typeparam name="T">A child type.</typeparam>	
        /// <typeparam name="I">An interface which the child should implement.</typeparam>	
        /// <param name="parent">A parent element.</param>	
        /// <returns>The first child item that matches the specified type.</returns>	
        internal static T FindChild<T, I>(this DependencyObject parent)
           where T : DependencyObject
            where I : class
        {
            // Confirm parent is valid. 	
            if (parent == null) return null;

            T foundChild = null;


            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                T childType = child as T;

                // If the child is not of the request child type child	

                if (childType == null)
                {
                    // recursively drill down the tree	
                    foundChild = FindChild<T, I>(child);

                    // If the child is found, break so we do not overwrite the found child. 	
                    if (foundChild != null) break;
                }
                // If the child implements the request interface type
                else if (child is I)
                {
                    // found the control so return 	
                    foundChild = (T)child;
                    break;
                }
                else
                {
                    // recursively drill down the tree	
                    foundChild = FindChild<T, I>(child);

                    // If the child is found, break so we do not overwrite the found child. 	
                    if (foundChild != null) break;
                }
            }

            return foundChild;
        }

        /// <summary>
        /// Gets an up level dependency item in visual tree.
        /// </summary>	
        /// <param name="startObject">A parent element.</param>	
        /// <param name="type">A expected up level item type.</param>	
        /// <returns>The dependency object item.</returns>		
        internal static DependencyObject GetDependencyObjectFromVisualTree(this DependencyObject startObject, System.Type type)
        {
            // Unlike FindParent, the start object itself is tested first, so it is returned when
            // it already has the requested type. A null start returns null.
            DependencyObject parent = startObject;
            while (parent != null)
            {
                if (type.IsInstanceOfType(parent))
                    break;

                // GetParent accepts only Visual and Visual3D. Any other object, such as a content
                // element, ends the walk with null instead of throwing.
                if (parent is Visual || parent is System.Windows.Media.Media3D.Visual3D)
                    parent = VisualTreeHelper.GetParent(parent);
                else
                    return null;
            }
            return parent;
        }

        /// <summary>
        /// Check if UIElement sender is focused.
        /// </summary>	
        /// <typeparam name="T">A parent generic item type.</typeparam>	
        /// <param name="sender">Check for this GUI element.</param>
        /// <returns>true if element has keyboard focus.</returns>		
        internal static bool IsFocusOnControl<T>(UIElement sender) where T : UIElement
        {
            // Check if Visual has focus.
            var scope = FocusManager.GetFocusScope(sender);
            // This is the logical focus within the sender's focus scope, which can differ from
            // keyboard focus when the window is inactive. T is tested against the focused element,
            // not against the sender.
            var focusedElement = FocusManager.GetFocusedElement(scope);

            return focusedElement is T;
        }
    }
}
