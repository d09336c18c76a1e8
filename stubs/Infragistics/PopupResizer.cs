// Stand-in for the Infragistics PopupResizer: hosts the popup's content (here without a resize grip).
using System.Windows.Controls;

namespace Infragistics.Controls.Primitives
{
    public class PopupResizer : ContentControl
    {
    }
}
