using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ProxyMonitor.Control
{
    /// <summary>
    /// One bar of the spinners: 6 wide and 20 high at the top of an 80 wide circle, so that
    /// rotating it about (3, 40) places it round the centre.
    /// </summary>
    public class Block : UserControl
    {
        public Block()
        {
            Content = new Rectangle
            {
                Width = 6,
                Height = 20,
                RadiusX = 3,
                RadiusY = 3,
                Fill = Brushes.SteelBlue
            };
        }
    }
}
