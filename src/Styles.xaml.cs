/*
 * Code-behind for a XAML resource dictionary whose constructor loads its compiled markup
 * resources.
 */
using Microsoft.Maui.Controls.Xaml;

namespace Croquis
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            InitializeComponent();
        }
    }
}
