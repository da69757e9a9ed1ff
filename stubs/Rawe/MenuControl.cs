/*
 * Stand-in for WELNEVEL.Framework.Rawe.Core, the host application framework, which no registry
 * serves: a menu or toolbar entry that plug-ins export through MEF, and the helpers that the
 * library calls beside it.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace WELNEVEL.Framework.Rawe.Core
{
    public interface IPluginInfo
    {
    }

    public enum MenuControlType
    {
        Toolbar,
    }

    public class MenuControlRegistration
    {
        public MenuControlType MenuType { get; set; }

        /// <summary>
        /// Position among the entries of one menu; a negative index counts from the end.
        /// </summary>
        public int Index { get; set; }
    }

    public class MenuControl
    {
        public FrameworkElement Control { get; set; }

        public MenuControlRegistration Registration { get; set; }
    }

    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
                action(item);
        }
    }
}
