using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace PCWidget.Utility
{
	/// <summary>
	/// A FindFrameworkElement object components.
	/// </summary>
    public static class FindFrameworkElement
    {
        /// <summary>
        /// Get the parent from the specified child.
        /// </summary>
        /// <param name="child">The specified child..</param>
        /// <param name="findType">The type.</param>
        /// <returns>A DependencyObject.</returns>
        public static DependencyObject GetParent(FrameworkElement child, System.Type findType)
        {
            // Walks the logical tree through Parent, starting at the parent, so child itself is
            // never matched.
            DependencyObject parent = child?.Parent;

            if (parent is null)
            {
                return null;
            }

            System.Type parentType = parent.GetType();
            // Matches the exact type or any subclass.
            if (parentType == findType || parentType.IsSubclassOf(findType))
            {
                return parent as FrameworkElement;
            }

            // Recursion alternates with GetParentForContentElement, so the walk continues through
            // content elements such as Run.
            if (parent is FrameworkElement fe)
            {
                return GetParent(fe, findType);
            }
            else if(parent is FrameworkContentElement fce)
            {
                return GetParentForContentElement(fce, findType);
            }

            return null;
        }

        /// <summary>
        /// Get the Parent from the specified FrameworkContentElement for GetParent.
        /// </summary>
        /// <param name="child">The specified child.</param>
        /// <param name="findType">The type.</param>
        /// <returns>A DependencyObject.</returns>
        public static DependencyObject GetParentForContentElement(FrameworkContentElement child, System.Type findType)
        {
            DependencyObject parent = child?.Parent;

            if (parent is null)
            {
                return null;
            }

            // Same matching as GetParent, but any matching DependencyObject is returned as-is.
            System.Type parentType = parent.GetType();
            if (parentType == findType || parentType.IsSubclassOf(findType))
            {
                return parent;
            }

            if (parent is FrameworkElement fe)
            {
                return GetParent(fe, findType);
            }
            else if (parent is FrameworkContentElement fce)
            {
                return GetParentForContentElement(fce, findType);
            }

            return null;
        }

        /// <summary>
        /// Get the TemplatedParent from the specified child and type.
        /// </summary>
        /// <param name="child">The specified child.</param>
        /// <param name="findType">The type.</param>
        /// <returns>A FrameworkElement.</returns>
        public static FrameworkElement GetTemplatedParent(FrameworkElement child, System.Type findType)
        {
            // Walks TemplatedParent links and stops when a link is not a FrameworkElement.
            if (child?.TemplatedParent is null)
            {
                return null;
            }

            // Exact type only; subclasses are not matched here, unlike the other searches.
            if (child.TemplatedParent.GetType() == findType)
            {
                return child.TemplatedParent as FrameworkElement;
            }

            return GetTemplatedParent(child.TemplatedParent as FrameworkElement, findType);
        }

        /// <summary>
        /// Get the VisualTreeParent from the specified child and type.
        /// </summary>
        /// <param name="child">The specified child.</param>
        /// <param name="findType">The type.</param>
        /// <returns>A FrameworkElement.</returns>
        public static FrameworkElement GetVisualTreeParent(this FrameworkElement child, System.Type findType)
        {
            return GetVisualTreeParentObject(child, findType) as FrameworkElement;
        }

        /// <summary>
        /// Get the VisualTreeParent from the specified child and type.
        /// </summary>
        /// <param name="child">The specified child.</param>
        /// <param name="findType">The type.</param>
        /// <returns>A DependencyObject.</returns>
        public static DependencyObject GetVisualTreeParentObject(DependencyObject child, System.Type findType)
        {
            if (child is null)
            {
                return null;
            }

            // VisualTreeHelper.GetParent requires a Visual or Visual3D, so logical-only elements
            // cannot be passed.
            DependencyObject parent = VisualTreeHelper.GetParent(child);
            
            if (parent is null)
            {
                return null;
            }

            System.Type parentType = parent.GetType();
            if (parentType == findType || parentType.IsSubclassOf(findType))
            {
                return parent;
            }
            
            return GetVisualTreeParentObject(parent, findType);
        }

        /// <summary>
        /// Find to children from the specified control and child.
        /// </summary>
        /// <typeparam name="T">The specified T.</typeparam>
        /// <param name="parent">The specified control.</param>
        /// <returns>A list of <see cref="T"/>.</returns>
        public static IEnumerable<T> FindChildren<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent is null)
            {
                yield break;
            }

            // Depth-first pre-order, produced lazily. A matching element's descendants are still
            // searched, so nested matches are also returned.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                if (child is T ele)
                {
                    yield return ele;
                }

                foreach (T childOfElement in FindChildren<T>(child))
                {
                    yield return childOfElement;
                }
            }
        }

        /// <summary>
        /// Find the childe by specified name.
        /// </summary>
        /// <typeparam name="T">The specified T.</typeparam>
        /// <param name="parent">The specified instance.</param>
        /// <param name="name">The specified name.</param>
        /// <returns>A FrameworkElement.</returns>
        public static T FindChildByName<T>(this DependencyObject parent, string name) where T : FrameworkElement
        {
            // Returns the first match in depth-first order, or null when none matches.
            return FindChildren<T>(parent).FirstOrDefault(x => x.Name == name);
        }
        
        public static UIElement FindFirstFocusableChild(DependencyObject parent)
        {
            // The parent itself is never tested, and parent must not be null.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                // Tests each element's own Visibility value rather than IsVisible.
                if (child is UIElement element && element.Focusable && element.IsEnabled && element.Visibility == Visibility.Visible)
                {
                    return element;
                }
                UIElement result = FindFirstFocusableChild(child);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }
    }
}
