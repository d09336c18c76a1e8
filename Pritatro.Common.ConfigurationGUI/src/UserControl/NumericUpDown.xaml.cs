/*
 * A numeric spinner made of a text box and up/down buttons. Value and MaxValue are dependency
 * properties, while Increment and MinValue are plain properties. The buttons step by Increment and
 * clamp to the bounds. Typed input is limited to integer characters, and the text is clamped to
 * the range as it changes. Losing focus parses the text into Value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Globalization;
using System.ComponentModel;

namespace Pritatro.Common.ConfigurationGUI.UserControl
{
    /// <summary>
    /// Interaction logic for NumericUpDown.xaml 
    /// </summary>
    public partial class NumericUpDown : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Registered without metadata, so each value defaults to 0 and raises no change callback.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value",
                                  typeof(double), typeof(NumericUpDown), null);
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue",
                                  typeof(double), typeof(NumericUpDown), null);

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="NumericUpDown" /> class
        /// </summary>
        public NumericUpDown()
        {
            InitializeComponent();
        }
        #endregion

        #region Bindable Properties

        /// <summary>
        /// Value property with dependency property backing
        /// </summary>
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Different increment can be associated with control using this Property
        /// </summary>
        public double Increment { set; get; }

        /// <summary>
        /// Max value of the value TextBox in the control
        /// </summary>
        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        /// <summary>
        /// Min value of the value TextBox in the control
        /// </summary>
        public double MinValue { set; get; }

        #endregion //Bindable Properties

        #region Event Handlers

        /// <summary>
        /// Clamps at MaxValue: with Value 9, Increment 2 and MaxValue 10, the 11 becomes 10.
        /// Increment defaults to 0, so the buttons do nothing until it is set.
        /// </summary>
        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            double newValue = this.Value + this.Increment;
            if (newValue > MaxValue)
                this.Value = MaxValue;
            else
                this.Value = newValue;
        }

        /// <summary>
        /// Mirrors the up button: the result is clamped at MinValue instead.
        /// </summary>
        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            double newValue = this.Value - this.Increment;
            if (newValue < MinValue)
                this.Value = MinValue;
            else
                this.Value = newValue;
        }

        /// <summary>
        /// Parses with the current culture; text that does not parse sets 0, and this path does not
        /// clamp to MinValue or MaxValue.
        /// </summary>
        private void ValueText_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Value = double.Parse(ValueText.Text, CultureInfo.CurrentCulture);
            }
            catch (Exception)
            {
                this.Value = 0;
            }
        }

        #endregion //Event Handler

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Property changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Called when property changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public void OnPropertyChanged(string propertyName)// for INotifyPropertyChanged 
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Rejects any typed chunk that is not an integer on its own, so letters, separators and a
        /// lone minus sign are blocked while digits pass.
        /// </summary>
        void ValueText_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int result = 0;
            e.Handled = !int.TryParse(e.Text, out result);
        }

        /// <summary>
        /// Rewrites integer text into the range inclusively: with MinValue 1 and MaxValue 100,
        /// "250" becomes "100" and "0" becomes "1". Text that is not an integer, including an empty
        /// box after deleting, resets to MinValue. Assigning Text raises this event again, and the
        /// second pass sees a value already in range.
        /// </summary>
        void ValueText_TextChanged(object sender, TextChangedEventArgs e)
        {
            var txtBox = sender as TextBox;
            int result = 0;
            if (int.TryParse(txtBox.Text, out result))
            {
                if (result >= this.MaxValue)
                    txtBox.Text = this.MaxValue.ToString(CultureInfo.CurrentCulture);
                else if (result <= this.MinValue)
                    txtBox.Text = this.MinValue.ToString(CultureInfo.CurrentCulture);
                else
                    txtBox.Text = result.ToString(CultureInfo.CurrentCulture);
            }
            else
            {
                e.Handled = true;
                txtBox.Text = this.MinValue.ToString(CultureInfo.CurrentCulture);
            }
        }
    }
}
