/*
 * Button with its own default style key and a bool dependency property IsRMLinkFieldEditor.
 * RMDataGrid uses the first instance in its visual tree as the trigger for its search.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pritatro.CommonCPS.RadioManagement.CommonControls
{
    public class RMLinkButton : Button
    {
        /// <summary>
        /// Defaults to false and is registered without a change callback.
        /// </summary>
        public static readonly DependencyProperty IsRMLinkFieldEditorProperty = DependencyProperty.Register(
            "IsRMLinkFieldEditor",
            typeof(bool),
            typeof(RMLinkButton),
            new FrameworkPropertyMetadata(false));

        static RMLinkButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RMLinkButton), new FrameworkPropertyMetadata(typeof(RMLinkButton)));
        }

        private static void RMLinkFieldEditorPropertyChangedCallback(
            DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            var linkButton = sender as RMLinkButton;
            if (linkButton != null)
            {
                if (e.NewValue != null)
                {
                    linkButton.SetValue(IsRMLinkFieldEditorProperty, true);
                }
            }
        }

        /// <summary>
        /// Only a getter is exposed, so code sets the value through SetValue, and XAML or styles
        /// set it through the dependency property.
        /// </summary>
        public bool IsRMLinkFieldEditor
        {
            get { return (bool)GetValue(IsRMLinkFieldEditorProperty); }
        }
    }
}
