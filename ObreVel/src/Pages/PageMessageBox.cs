/*
 * Confirmation page that forwards its OK and Cancel template buttons as ButtonOk and ButtonCancel
 * events. setLanguage takes both captions and the message text from section "MessageWindow". It
 * runs both when the manager is assigned and when the template is applied, so the two steps can
 * happen in either order.
 */
using System.Windows.Controls;
using ObreVel.Managers;
using System.Windows;
using ObreVel.Pages;

namespace ObreVel.Pages
{
    public class PageMessageBox : PageBase
    {
        public event RoutedEventHandler ButtonOk;
        public event RoutedEventHandler ButtonCancel;

        private LanguageManager _languageManager = null;
        public LanguageManager languageManager
        {
            set
            {
                // A null assignment is ignored, so an assigned manager cannot be cleared.
                if (value != null)
                {
                    _languageManager = value;
                    setLanguage();
                }
            }
            get
            {
                return _languageManager;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            Button buttonOk = this.GetTemplateChild("PART_buttonOk") as Button;
            if (buttonOk != null)
            {
                buttonOk.Click += new RoutedEventHandler(buttonOk_Click);
            }

            Button buttonCancel = this.GetTemplateChild("PART_buttonCancel") as Button;
            if (buttonCancel != null)
            {
                buttonCancel.Click += new RoutedEventHandler(buttonCancel_Click);
            }

            // Covers the case where the manager was assigned before the template existed and the
            // parts could not yet be found.
            setLanguage();
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            if (ButtonCancel != null)
            {
                // The forwarded args are a fresh instance with no RoutedEvent set; the original
                // click args are not passed on.
                ButtonCancel(this, new RoutedEventArgs());
            }
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            if (ButtonOk != null)
            {
                ButtonOk(this, new RoutedEventArgs());
            }
        }

        public void setLanguage()
        {
            if (languageManager != null)
            {
                Button buttonOk = this.GetTemplateChild("PART_buttonOk") as Button;
                if (buttonOk != null)
                {
                    buttonOk.Content = languageManager.GetNameField("MessageWindow", "buttonOk", "Ok");
                }
  
                Button buttonCancel = this.GetTemplateChild("PART_buttonCancel") as Button;
                if (buttonCancel != null)
                {
                    buttonCancel.Content = languageManager.GetNameField("MessageWindow", "buttonCancel", "Cancel");
                }

                TextBlock textBlockMessage = this.GetTemplateChild("PART_textBlockMessage") as TextBlock;
                if (textBlockMessage != null)
                {
                    // The text is always the "messageDelete" field. If that field is missing, the
                    // default is an empty string and the message shows blank.
                    textBlockMessage.Text = languageManager.GetNameField("MessageWindow", "messageDelete", "");
                }
            }
        }
    }
}
