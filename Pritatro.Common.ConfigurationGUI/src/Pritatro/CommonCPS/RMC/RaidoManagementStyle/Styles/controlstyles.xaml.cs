/*
 * Backs a WPF resource dictionary class whose constructor runs no code.
 */
using System.Windows;

namespace Pritatro.CommonCPS.RMC.RaidoManagementStyle.Styles
{
    public partial class ControlStyles : ResourceDictionary
    {
        public ControlStyles()
        {
        }
    }
}
