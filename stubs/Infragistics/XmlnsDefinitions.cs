// Stand-in for the Infragistics WPF controls: maps the XAML namespace http://schemas.infragistics.com/xaml
// (used by 005 GroupsTreeComboSelector.xaml) onto the stand-in's CLR namespaces.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Menus")]
[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Editors")]
[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Primitives")]
