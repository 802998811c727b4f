/*
 * Depth-first search of a WPF visual tree for the first element whose runtime type is exactly T.
 * Returns null when nothing matches.
 */
using System.Windows;
using System.Windows.Media;

namespace Dravolia.Client.Windows.Extensions
{
    public static class WindowsUIExtensions
    {
        public static T GetDescendantByType<T>(this Visual element) where T : class
        {
            if (element == null)
            {
                return null;
            }

            // Subclasses of T do not match here; only the exact type does.
            if (element.GetType() == typeof(T))
            {
                return element as T;
            }

            T foundElement = null;
            (element as FrameworkElement)?.ApplyTemplate();

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = visual.GetDescendantByType<T>();
                if (foundElement != null)
                {
                    break;
                }
            }

            return foundElement;
        }
    }
}
