using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace pelrora.UI
{
    /// <summary>
    /// A WPF dialog that lists the attributes of the model open in the analysis program, by type
    /// and name, so that the Refer attribute component can be given them.
    /// </summary>
    internal static class ReferAttributeHelper
    {
        /// <summary>
        /// The attribute types the Refer attribute component takes.
        /// </summary>
        private static readonly string[] ATTRIBUTE_TYPES = { "Support", "Geometric", "Loading", "Material", "Mesh", "Design" };

        internal static void show(dynamic modeller)
        {
            dynamic db = modeller.db();
            var attributes = new List<KeyValuePair<string, string>>();
            foreach (string type in ATTRIBUTE_TYPES)
            {
                foreach (dynamic attribute in (object[])db.getObjects(type))
                {
                    attributes.Add(new KeyValuePair<string, string>(type.ToLowerInvariant(), (string)attribute.getName()));
                }
            }

            var view = new GridView();
            view.Columns.Add(new GridViewColumn { Header = "Type", DisplayMemberBinding = new System.Windows.Data.Binding("Key") });
            view.Columns.Add(new GridViewColumn { Header = "Name", DisplayMemberBinding = new System.Windows.Data.Binding("Value") });
            var window = new Window
            {
                Title = "LORVILOR attributes",
                Width = 400,
                Height = 500,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Content = new ListView { View = view, ItemsSource = attributes.OrderBy(a => a.Key).ThenBy(a => a.Value).ToList() }
            };
            window.ShowDialog();
        }
    }
}
