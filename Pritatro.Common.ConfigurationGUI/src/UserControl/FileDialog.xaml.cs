using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;
using System.ComponentModel;

namespace Pritatro.Common.ConfigurationGUI.UserControl
{
    /// <summary>
    /// Interaction logic for FileDialog.xaml 
    /// </summary>
    public partial class FileDialog : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FileDialog" /> class
        /// </summary>
        public FileDialog()
        {
            // InitializeComponent must run first; the text box binds to FilePath by element name,
            // so it shows the initial value straight away.
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Function to open generic select/open dialogs to retrieve the file parameters 
        /// </summary>
        /// <param name="sender">The object raising the event.</param>
        /// <param name="e">Instance containing the event data.</param>
        private void btnOpen_Click(object sender, RoutedEventArgs e) // Open Button... 
        {
            // Any exception from the picker is swallowed before the assignment, so a failed pick
            // leaves FilePath unchanged.
            try
            {
               string currPath = FilePath;
               // CpsPathSelect gets the current path by reference, and whatever it leaves in
               // currPath becomes the new FilePath.
               Common.CpsPathSelect(ref currPath);
               this.FilePath = currPath;
            }
            catch (Exception)
            {
            }
        }


        string filePath = "Default";

        /// <summary>
        /// Holds the current File Path
        /// </summary>
        public string FilePath
        {
            get { return filePath; }
            set
            {
                // Raises PropertyChanged on every assignment, even an unchanged one; the TwoWay
                // binding with PropertyChanged trigger writes here on every keystroke.
                filePath = value;
                OnPropertyChanged("FilePath");
            }
        }


        /// <summary>
        /// Interface method declaration for property changed notification
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Called when [property changed] - notification
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        void OnPropertyChanged(string propertyName)// for INotifyPropertyChanged 
        {
            // There may be no handlers attached, so the event is null-checked before it is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

}
