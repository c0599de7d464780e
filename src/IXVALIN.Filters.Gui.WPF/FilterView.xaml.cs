using System.Windows.Controls;

namespace IXVALIN.Filters.Gui.WPF
{
    /// <summary>
    /// Interaction logic for FilterView.xaml
    /// </summary>
    public partial class FilterView : UserControl
    {
        public FilterView()
        {
            // Loads the XAML-defined content; must run before any named element of the control is
            // used.
            InitializeComponent();
        }
    }
}
