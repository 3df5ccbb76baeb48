/*
 * Modal dialog whose OK and Cancel buttons set DialogResult to true or false and close. A
 * write-only languageManager property relabels both buttons from section "MessageWindow".
 */
using System.Windows;
using ObreVel.Managers;

namespace ObreVel.MessageBoxes
{
    /// <summary>
    /// Message window
    /// </summary>
    public partial class MessageWindow : Window
    {
        /// <summary>
        /// Write-only. A null value leaves the current captions, and missing fields fall back to
        /// "Ok" and "Cancel".
        /// </summary>
        public LanguageManager languageManager
        {
            set
            {
                if (value != null)
                {
                    buttonOk.Content = value.GetNameField("MessageWindow", "buttonOk", "Ok");
                    buttonCancel.Content = value.GetNameField("MessageWindow", "buttonCancel", "Cancel");
                }
            }
        }

        public MessageWindow()
        {
            InitializeComponent();

            buttonOk.Click += new RoutedEventHandler(buttonOk_Click);
            buttonCancel.Click += new RoutedEventHandler(buttonCancel_Click);
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult works only on a window opened with ShowDialog; on a window
            // opened with Show it throws InvalidOperationException.
            DialogResult = false;
            Close();
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
