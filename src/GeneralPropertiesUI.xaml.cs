using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

namespace WELNEVEL.NAVIS.Commons
{
    /// <summary>
    /// The settings panel of GeneralProperties: one editor, bound two-way, per browsable setting.
    /// </summary>
    public partial class GeneralPropertiesUI : UserControl
    {
        public GeneralPropertiesUI(GeneralProperties properties)
        {
            InitializeComponent();
            DataContext = properties;

            BaseUnitBox.ItemsSource = Enum.GetValues(typeof(BaseUnits));
            AngleFormatBox.ItemsSource = Enum.GetValues(typeof(AngleFormats));

            // Each label names its setting in Tag and shows that setting's localized display name.
            var settings = TypeDescriptor.GetProperties(properties);
            foreach (var label in SettingsGrid.Children.OfType<Label>())
                label.Content = settings[(string)label.Tag].DisplayName;
        }
    }
}
