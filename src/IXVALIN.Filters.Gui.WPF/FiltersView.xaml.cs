using System.Windows.Controls;

namespace IXVALIN.Filters.Gui.WPF
{
    /// <summary>
    /// Interaction logic for FiltersView.xaml
    /// </summary>
    public partial class FiltersView : UserControl
    {
        public FiltersView()
        {
            // Loads the XAML markup; FiltersViewModel sets DataContext only after this constructor
            // returns.
            InitializeComponent();
        }
    }
}
