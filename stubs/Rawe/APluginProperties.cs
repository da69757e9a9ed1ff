/*
 * Stand-in for WELNEVEL.Framework.Rawe.Core, the host application framework, which no registry
 * serves: the base of a plug-in's settings object. The last settings object constructed becomes
 * Instance, which stays null until then.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Controls;

namespace WELNEVEL.Framework.Rawe.Core
{
    public abstract class APluginProperties<T> : INotifyPropertyChanged
        where T : APluginProperties<T>
    {
        public static T Instance { get; private set; }

        protected APluginProperties()
        {
            Instance = (T)this;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public abstract IPluginInfo GetPluginInfo();

        /// <summary>
        /// The settings panel that the host shows for this plug-in.
        /// </summary>
        public abstract UserControl GetControl();

        /// <summary>
        /// Raises PropertyChanged with the name of the property in the expression, () => Property.
        /// </summary>
        protected void OnPropertyChanged<TProperty>(Expression<Func<TProperty>> property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
        }
    }
}
