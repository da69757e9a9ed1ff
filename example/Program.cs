/*
 * Does the host application's part for the library: composes it with MEF beside a few toolbar
 * buttons of its own, and shows the toolbar, the settings panel and some converted values.
 * WPF runs on Windows only.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using WELNEVEL.Framework.Rawe.Core;

namespace WELNEVEL.NAVIS.Commons.Example
{
    /// <summary>
    /// Each getter builds a new button and MenuControl on every read. MEF exports each property
    /// under the MenuControl contract, because an Export with no contract takes the property's
    /// type.
    /// </summary>
    public class ToolbarButtons
    {
        /// <summary>
        /// Wraps any element as a toolbar entry. The index sets its place among the toolbar's
        /// entries.
        /// </summary>
        private static MenuControl Toolbar(FrameworkElement control, int index)
        {
            return new MenuControl
            {
                Control = control,
                Registration = new MenuControlRegistration { MenuType = MenuControlType.Toolbar, Index = index },
            };
        }

        private static Button Button(string content, RoutedEventHandler click)
        {
            var button = new Button { Content = content };
            button.Click += click;
            return button;
        }

        /// <summary>
        /// The sound setting is read from APluginProperties Instance at click time, not when the
        /// button is built. By then Main has already had the container construct GeneralProperties.
        /// </summary>
        [Export]
        public MenuControl Play => Toolbar(Button("♪", (s, e) =>
            SoundFilePlayer.Instance.PlayFile(APluginProperties<GeneralProperties>.Instance.SoundArrivalNotification)), 1);

        [Export]
        public MenuControl Stop => Toolbar(Button("■", (s, e) => SoundFilePlayer.Instance.Stop()), 2);

        [Export]
        public MenuControl Divider => Toolbar(new Separator(), 3);

        /// <summary>
        /// Shutdown makes Application.Run in Main return, so the using block then disposes the
        /// container.
        /// </summary>
        [Export]
        public MenuControl Quit => Toolbar(Button("×", (s, e) => Application.Current.Shutdown()), -1);
    }

    public static class Program
    {
        /// <summary>
        /// The binding has a Source and no Path, so it binds to the value itself. The converter's
        /// Convert output becomes the text, and the text is worked out when WPF evaluates the
        /// binding, after the window runs.
        /// </summary>
        private static TextBlock Show(object value, IValueConverter converter)
        {
            var text = new TextBlock();
            text.SetBinding(TextBlock.TextProperty, new Binding { Source = value, Converter = converter });
            return text;
        }

        /// <summary>
        /// WPF windows and controls need a single-threaded apartment thread.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // Both assemblies go into one catalog, so the ToolbarButtons exports here are composed
            // together with the library's parts.
            var catalog = new AggregateCatalog(
                new AssemblyCatalog(typeof(GeneralProperties).Assembly),
                new AssemblyCatalog(typeof(Program).Assembly));
            using (var container = new CompositionContainer(catalog))
            {
                // Asking for GeneralProperties first makes the container construct it, which sets
                // the static Instance that the Play button reads.
                var properties = container.GetExportedValue<GeneralProperties>();
                var toolbar = container.GetExportedValue<MainToolbarControl>();

                // The converters read the settings that the container made.
                var values = new StackPanel();
                values.Children.Add(Show(54.3233, new LatitudeConverter()));
                values.Children.Add(Show(-10.6512, new LongitudeConverter()));
                values.Children.Add(Show(1852.0, new DistanceConverter()));
                values.Children.Add(Show(12.5, new SpeedConverter()));

                var content = new DockPanel();
                // The toolbar is docked left. The stack panel is added last, so it fills the rest
                // of the space, because LastChildFill defaults to true.
                DockPanel.SetDock(toolbar, Dock.Left);
                content.Children.Add(toolbar);
                content.Children.Add(new StackPanel { Children = { properties.GetControl(), values } });

                // Run blocks until shutdown, so the container and its parts stay alive while the
                // window is open.
                new Application().Run(new Window { Title = "WELNEVEL.NAVIS.Commons example", Content = content, Width = 480, Height = 320 });
            }
        }
    }
}
