/*
 * Templated page used both to add a device entry to the shared "IxdarelDirectory" object and to
 * edit its selected entry. PreparePage stores the mode, sets captions through languageManager, and
 * fills or clears the input parts. OnApplyTemplate wires the buttons and calls PreparePage again
 * with the stored mode once the parts exist. OK copies the alias, admin flag and password into an
 * entry, updates the profile and raises ButtonOk. Cancel and Back both raise ButtonCancel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using ObreVel.Managers;
using ObreVel.Core;

namespace ObreVel.Pages
{
    public class PageIxdarelAdd : PageBase
    {
        /// <summary>
        /// Raised only after buttonOk_Click has finished updating the directory.
        /// </summary>
        public event RoutedEventHandler ButtonOk;
        protected virtual void OnButtonOk()
        {
            if (ButtonOk != null)
            {
                // The event args are null, so handlers must not use e.
                ButtonOk(this, null);
            }
        }

        public event RoutedEventHandler ButtonCancel;
        protected virtual void OnButtonCancel()
        {
            if (ButtonCancel != null)
            {
                ButtonCancel(this, null);
            }
        }

        /// <summary>
        /// Defaults to false, so the page is in edit mode until PreparePage(true) is called.
        /// </summary>
        private bool _ItIsAdd;
        private TalneVioXAML SlingDir;
        /// <summary>
        /// Read on every PreparePage call. If it is null, captions are skipped and the template's
        /// own text stays.
        /// </summary>
        public LanguageManager languageManager;

        public PageIxdarelAdd()
        {
            // The "IxdarelDirectory" application resource must exist before the page is built. A
            // resource of another type makes this cast throw, and a missing one leaves SlingDir
            // null for the button handlers.
            SlingDir = (TalneVioXAML)Application.Current.Resources["IxdarelDirectory"];
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A missing part simply leaves that action unwired; no error is raised.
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

            // The variable is reused, so the Back button raises the same ButtonCancel event as
            // Cancel.
            buttonCancel = this.GetTemplateChild("PART_buttonBack") as Button;
            if (buttonCancel != null)
            {
                buttonCancel.Click += new RoutedEventHandler(buttonCancel_Click);
            }

            // Replays the mode stored by any earlier PreparePage call, now that GetTemplateChild
            // can find the parts.
            PreparePage(_ItIsAdd);
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.OnButtonCancel();
        }

        /// <summary>
        /// Always marks the entry as in the profile. Each field is copied only if its part exists,
        /// otherwise the entry keeps its current value.
        /// </summary>
        private void SetIxdarelProperty(SlingSDK.Core.Ixdarel ixdarel)
        {
            ixdarel.IsInProfile = true;

            TextBox textBoxAlias = this.GetTemplateChild("PART_textBoxAlias") as TextBox;
            if (textBoxAlias != null)
            {
                ixdarel.Alias = textBoxAlias.Text;
            }

            CheckBox checkBoxLoginAsAdministrator = this.GetTemplateChild("PART_checkBoxLoginAsAdministrator") as CheckBox;
            if (checkBoxLoginAsAdministrator != null)
            {
                // IsChecked is cast straight to bool, so an indeterminate (null) checkbox state
                // throws InvalidOperationException.
                ixdarel.Session.UserAccountType = (bool)checkBoxLoginAsAdministrator.IsChecked
                                        ? SlingSDK.Core.UserAccountType.Admin
                                        : SlingSDK.Core.UserAccountType.Standard;
            }

            PasswordBox passwordBoxPassword = this.GetTemplateChild("PART_passwordBoxPassword") as PasswordBox;
            if (passwordBoxPassword != null)
            {
                ixdarel.Session.UserPassword = passwordBoxPassword.Password;
            }

            // Runs once per copied entry. In edit mode it can therefore run twice per OK: once for
            // the selected entry and once for the entry AddIxdarel returns.
            SlingDir.UpdateProfile();
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            // Edit mode requires a selected entry in SlingDir. Its values are copied and its
            // session is closed before the FinderID step below.
            if (!_ItIsAdd)
            {
                this.SetIxdarelProperty(SlingDir.SelectIxdarel.Ixdarel);
                SlingDir.SelectIxdarel.IxdarelSessionClose();
            }

            // Runs in both modes. In edit mode the box is disabled and holds the selected device's
            // ID. A null result from AddIxdarel skips copying the properties.
            TextBox textBoxFinderID = this.GetTemplateChild("PART_textBoxFinderID") as TextBox;
            if (textBoxFinderID != null)
            {
                // The text is passed to AddIxdarel as typed, with no parsing or trimming here.
                String finderID = textBoxFinderID.Text;

                SlingSDK.Core.Ixdarel ixdarel = SlingDir.AddIxdarel(finderID);
                if (ixdarel != null)
                {
                    this.SetIxdarelProperty(ixdarel);
                }
            }
            // Raised whether or not AddIxdarel returned an entry.
            OnButtonOk();
        }

        /// <summary>
        /// Buttons get the text as Content and TextBlocks get it as Text. Missing parts and parts
        /// of other types are ignored.
        /// </summary>
        private void SetTextToElem(string elementName, string text)
        {
            object elem = this.GetTemplateChild(elementName);
            if(elem is Button)
            {
                (elem as Button).Content = text;
            }
            if (elem is TextBlock)
            {
                (elem as TextBlock).Text = text;
            }
        }

        /// <summary>
        /// Before the template is applied, GetTemplateChild returns null, so an early call only
        /// stores the mode; OnApplyTemplate runs it again later. Captions come from section
        /// "PageIxdarelAdd" when adding and "PageIxdarelProperty" when editing, with English
        /// defaults.
        /// </summary>
        public void PreparePage(bool ItIsAdd)
        {
            // Stored before anything else so that a later OnApplyTemplate can replay the same
            // mode.
            _ItIsAdd = ItIsAdd;

            if (ItIsAdd)
            {
                if (languageManager != null)
                {
                    SetTextToElem("PART_textBlockTitle"
                         , languageManager.GetNameField("PageIxdarelAdd", "LabelTitle", "New Ixdarel Entry Properties"));

                    SetTextToElem("PART_textBlockAlias"
                         , languageManager.GetNameField("PageIxdarelAdd", "LabelAlias", "Alias"));

                    SetTextToElem("PART_textBlockFinderID"
                         , languageManager.GetNameField("PageIxdarelAdd", "LabelFinderID", "FinderID"));

                    SetTextToElem("PART_textBlockLogin"
                         , languageManager.GetNameField("PageIxdarelAdd", "LabelLogin", "Login"));

                    SetTextToElem("PART_textBlockPassword"
                         , languageManager.GetNameField("PageIxdarelAdd", "LabelPassword", "Password"));

                    SetTextToElem("PART_buttonCancel"
                         , languageManager.GetNameField("PageIxdarelAdd", "ButtonCancel", "Cancel"));

                    SetTextToElem("PART_buttonOk"
                         , languageManager.GetNameField("PageIxdarelAdd", "ButtonOk", "Ok"));

                    SetTextToElem("PART_buttonHelp"
                         , languageManager.GetNameField("PageIxdarelAdd", "ButtonHelp", "Help"));
                }

                // Add mode empties the inputs and re-enables FinderID, which edit mode disables.
                // The admin checkbox is not touched, so it keeps its previous state.
                TextBox textBoxAlias = this.GetTemplateChild("PART_textBoxAlias") as TextBox;
                if (textBoxAlias != null)
                {
                    textBoxAlias.Text = "";
                }

                TextBox textBoxFinderID = this.GetTemplateChild("PART_textBoxFinderID") as TextBox;
                if (textBoxFinderID != null)
                {
                    textBoxFinderID.IsEnabled = true;
                    textBoxFinderID.Text = "";
                }

                PasswordBox passwordBoxPassword = this.GetTemplateChild("PART_passwordBoxPassword") as PasswordBox;
                if (passwordBoxPassword != null)
                {
                    passwordBoxPassword.Password = "";
                }
            }
            else
            {
                if (languageManager != null)
                {
                    SetTextToElem("PART_textBlockTitle"
                         , languageManager.GetNameField("PageIxdarelProperty", "LabelTitle", "Ixdarel Entry Properties"));

                    SetTextToElem("PART_textBlockAlias"
                         , languageManager.GetNameField("PageIxdarelProperty", "LabelAlias", "Alias"));

                    SetTextToElem("PART_textBlockFinderID"
                         , languageManager.GetNameField("PageIxdarelProperty", "LabelFinderID", "FinderID"));

                    SetTextToElem("PART_textBlockLogin"
                         , languageManager.GetNameField("PageIxdarelProperty", "LabelLogin", "Login"));

                    SetTextToElem("PART_textBlockPassword"
                         , languageManager.GetNameField("PageIxdarelProperty", "LabelPassword", "Password"));

                    SetTextToElem("PART_buttonCancel"
                         , languageManager.GetNameField("PageIxdarelProperty", "ButtonCancel", "Cancel"));

                    SetTextToElem("PART_buttonOk"
                         , languageManager.GetNameField("PageIxdarelProperty", "ButtonOk", "Ok"));

                    SetTextToElem("PART_buttonHelp"
                         , languageManager.GetNameField("PageIxdarelProperty", "ButtonHelp", "Help"));
                }

                // Without a directory or a selected entry, the inputs keep whatever they showed
                // before.
                if (SlingDir != null && SlingDir.SelectIxdarel != null)
                {
                    TextBox textBoxAlias = this.GetTemplateChild("PART_textBoxAlias") as TextBox;
                    if (textBoxAlias != null)
                    {
                        textBoxAlias.Text = SlingDir.SelectIxdarel.Ixdarel.Alias;
                    }

                    TextBox textBoxFinderID = this.GetTemplateChild("PART_textBoxFinderID") as TextBox;
                    if (textBoxFinderID != null)
                    {
                        // Disabled so that OK passes the existing id to AddIxdarel unchanged.
                        textBoxFinderID.IsEnabled = false;
                        textBoxFinderID.Text = SlingDir.SelectIxdarel.Ixdarel.FinderId.ToString();
                    }

                    PasswordBox passwordBoxPassword = this.GetTemplateChild("PART_passwordBoxPassword") as PasswordBox;
                    if (passwordBoxPassword != null)
                    {
                        // Explicitly enabled here; add mode leaves the password box's IsEnabled as
                        // it is.
                        passwordBoxPassword.IsEnabled = true;
                        passwordBoxPassword.Password = SlingDir.SelectIxdarel.Ixdarel.Session.UserPassword;
                    }

                    CheckBox checkBoxLoginAsAdministrator = this.GetTemplateChild("PART_checkBoxLoginAsAdministrator") as CheckBox;
                    if (checkBoxLoginAsAdministrator != null)
                    {
                        // Checked only when the stored account type is Admin; every other type
                        // unchecks it.
                        checkBoxLoginAsAdministrator.IsChecked = (SlingDir.SelectIxdarel.Ixdarel.Session.UserAccountType
                                                                    == SlingSDK.Core.UserAccountType.Admin);
                    }
                }
            }
        }
    }
}
