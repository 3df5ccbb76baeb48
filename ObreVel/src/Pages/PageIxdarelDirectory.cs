/*
 * Builds a WPF control that shows an ixdarel directory as a list with Watch, Add, Property,
 * Remove, Close and Help buttons, and turns clicks into the control's own events for outside
 * listeners to handle. A static constructor registers a default template built in code.
 * OnApplyTemplate then finds the named PART_ elements, fills in their text from the language
 * manager and hooks their Click and SelectionChanged handlers. A Core.TalneVioXAML object taken
 * from application resources receives list selection changes and is reset by Back or Close before
 * Watch is raised. Template parts that are absent are skipped, so a custom template may leave any
 * of them out.
 */
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.ComponentModel.Design;
using System.Windows.Resources;
using ObreVel.Managers;

namespace ObreVel.Pages
{
    public class PageIxdarelDirectory: PageBase
    {
        /// <summary>
        /// Looked up once in the constructor, so replacing the application resource later does not
        /// change the object this page uses.
        /// </summary>
        private Core.TalneVioXAML SlingDir;

        private LanguageManager _languageManager;
        /// <summary>
        /// The setter ignores null, so a manager cannot be cleared once set. Setting it does not
        /// redo the texts, so call setLanguage again if the manager is assigned after the template
        /// has been applied.
        /// </summary>
        public LanguageManager languageManager
        { get { return _languageManager; } set { if (value != null)_languageManager = value; } }

        /// <summary>
        /// These four events are raised with null event arguments, so handlers must not read e. The
        /// sender is always this page.
        /// </summary>
        public event RoutedEventHandler Watch;
        protected virtual void OnWatch()
        {
            if (Watch != null)
                Watch(this, null);
        }

        public event RoutedEventHandler AddIxdarel;
        protected virtual void OnAddIxdarel()
        {
            if (AddIxdarel != null)
                AddIxdarel(this, null);
        }

        public event RoutedEventHandler RemoveIxdarel;
        protected virtual void OnRemoveIxdarel()
        {
            if (RemoveIxdarel != null)
                RemoveIxdarel(this, null);
        }

        public event RoutedEventHandler PropertyIxdarel;
        protected virtual void OnPropertyIxdarel()
        {
            if (PropertyIxdarel != null)
                PropertyIxdarel(this, null);
        }


        #region Class constructors
        public PageIxdarelDirectory()
        {
            // The resource must be a Core.TalneVioXAML, or this cast throws. A missing key
            // leaves SlingDir null, and the handlers below check for that and do nothing.
            SlingDir =
                (Core.TalneVioXAML) Application.Current.Resources["IxdarelDirectory"];
            Loaded += PageIxdarelDirectory_Loaded;
        }
        /// <summary>
        /// Runs once for the type. The style key override lets a style keyed by this type apply.
        /// The code-built template is the default TemplateProperty value, so it is used only when
        /// no style or local value sets a template, since both outrank default metadata.
        /// </summary>
        static PageIxdarelDirectory()
        {
            DefaultStyleKeyProperty.OverrideMetadata
                (typeof(PageIxdarelDirectory),
                 new FrameworkPropertyMetadata(typeof(PageIxdarelDirectory)));
            ControlTemplate template = CreateDefaultControlTemplate();
            Control.TemplateProperty.OverrideMetadata
                (typeof(PageIxdarelDirectory), new FrameworkPropertyMetadata(template));
        }

        /// <summary>
        /// Each factory is named with the PART_ name that OnApplyTemplate and setLanguage look up
        /// through GetTemplateChild. Renaming one here without changing those lookups leaves that
        /// part unhooked and without text.
        /// </summary>
        private static ControlTemplate CreateDefaultControlTemplate()
        {
            ControlTemplate template = null;
            FrameworkElementFactory GridFactory =
                new FrameworkElementFactory(typeof(Grid), "Grid");

            FrameworkElementFactory LabelDirectoryFactory =
                new FrameworkElementFactory(typeof(TextBlock), "PART_labelDirectory");

            FrameworkElementFactory ButtonWatchFactory =
                new FrameworkElementFactory(typeof(Button), "PART_buttonWatch");

            FrameworkElementFactory cpFactory = new FrameworkElementFactory(typeof(ContentPresenter));

            FrameworkElementFactory ButtonPropertyFactory =
                new FrameworkElementFactory(typeof(Button), "PART_buttonProperty");

            FrameworkElementFactory ButtonAddFactory =
                 new FrameworkElementFactory(typeof(Button), "PART_buttonAdd");

            FrameworkElementFactory ButtonRemoveFactory =
                 new FrameworkElementFactory(typeof(Button), "PART_buttonRemove");

            FrameworkElementFactory ButtonCloseFactory =
                 new FrameworkElementFactory(typeof(Button), "PART_buttonClose");

            FrameworkElementFactory ButtonHelpFactory =
                 new FrameworkElementFactory(typeof(Button), "PART_buttonHelp");

            FrameworkElementFactory ListBoxFactory =
                 new FrameworkElementFactory(typeof(ListBox), "PART_listBoxIxdarel");

            // All children share the grid's single cell and are drawn in append order. The ListBox
            // is therefore at the back with the label and buttons over it, and the
            // ContentPresenter, appended last, sits on top of everything.
            GridFactory.AppendChild(ListBoxFactory);
            GridFactory.AppendChild(LabelDirectoryFactory);
            GridFactory.AppendChild(ButtonWatchFactory);
            GridFactory.AppendChild(ButtonAddFactory);
            GridFactory.AppendChild(ButtonPropertyFactory);
            GridFactory.AppendChild(ButtonRemoveFactory);
            GridFactory.AppendChild(ButtonCloseFactory);
            GridFactory.AppendChild(ButtonHelpFactory);
            GridFactory.AppendChild(cpFactory);

            // Places the label at the top right, 5 down from the top and 45 in from the right
            // edge, in silver.
            LabelDirectoryFactory.SetValue(Label.VerticalAlignmentProperty, VerticalAlignment.Top);
            LabelDirectoryFactory.SetValue
                (Label.HorizontalAlignmentProperty, HorizontalAlignment.Right);
            LabelDirectoryFactory.SetValue(Label.MarginProperty, new Thickness(0, 5, 45, 0));
            LabelDirectoryFactory.SetValue
                (Label.ForegroundProperty, new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Silver));

            // Watch, Property and Remove are all centered, and unequal margins shift a centered
            // element by half their difference. A top margin of 350 puts each one 175 below the
            // center, while the right 150 on Watch and the left 150 on Remove place them 75 left
            // and 75 right of Property.
            ButtonWatchFactory.SetValue
                (Button.VerticalAlignmentProperty, VerticalAlignment.Center);
            ButtonWatchFactory.SetValue
                (Button.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            ButtonWatchFactory.SetValue(Button.MarginProperty, new Thickness(0, 350, 150, 0));

            // Add sits at the bottom center, 20 above the lower edge.
            ButtonAddFactory.SetValue
                (Button.VerticalAlignmentProperty, VerticalAlignment.Bottom);
            ButtonAddFactory.SetValue
                (Button.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            ButtonAddFactory.SetValue(Button.MarginProperty, new Thickness(0, 0, 0, 20));

            ButtonPropertyFactory.SetValue
                (Button.VerticalAlignmentProperty, VerticalAlignment.Center);
            ButtonPropertyFactory.SetValue
                (Button.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            ButtonPropertyFactory.SetValue(Button.MarginProperty, new Thickness(0, 350, 0, 0));

            ButtonRemoveFactory.SetValue
                (Button.VerticalAlignmentProperty, VerticalAlignment.Center);
            ButtonRemoveFactory.SetValue
                (Button.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            ButtonRemoveFactory.SetValue(Button.MarginProperty, new Thickness(150, 350, 0, 0));

            // Close is bottom-aligned, 20 up from the edge and 230 in from the left. Its top
            // margin of 220 only adds to the height it asks for and does not move it while the
            // grid is tall enough.
            ButtonCloseFactory.SetValue
                (Button.VerticalAlignmentProperty, VerticalAlignment.Bottom);
            ButtonCloseFactory.SetValue
                (Button.HorizontalAlignmentProperty, HorizontalAlignment.Left);
            ButtonCloseFactory.SetValue(Button.MarginProperty, new Thickness(230, 220, 0, 20));

            // Help sits in the bottom-right corner, 20 in from each edge.
            ButtonHelpFactory.SetValue
                (Button.VerticalAlignmentProperty, VerticalAlignment.Bottom);
            ButtonHelpFactory.SetValue
                (Button.HorizontalAlignmentProperty, HorizontalAlignment.Right);
            ButtonHelpFactory.SetValue(Button.MarginProperty, new Thickness(0, 0, 20, 20));

           
            template = new ControlTemplate(typeof(PageIxdarelDirectory));
            template.VisualTree = GridFactory;
            // Sealing makes the template read-only, which a single instance shared as the default
            // for every PageIxdarelDirectory needs to be.
            template.Seal();
            return template;
        }

        #endregion

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Texts are set here because the template parts exist only after the template is
            // applied. Calling setLanguage before that finds no parts and changes nothing.
            setLanguage();

            Button ButtonWatch =
                GetTemplateChild("PART_buttonWatch") as Button;
            if (ButtonWatch != null)
            {
                ButtonWatch.Click +=
                     new RoutedEventHandler(buttonWatch_Click);
            }

            Button ButtonAdd =
                GetTemplateChild("PART_buttonAdd") as Button;
            if (ButtonAdd != null)
            {
                ButtonAdd.Click +=
                     new RoutedEventHandler(buttonAdd_Click);
            }

            Button buttonProperty =
                GetTemplateChild("PART_buttonProperty") as Button;
            if (buttonProperty != null)
            {
                buttonProperty.Click +=
                     new RoutedEventHandler(buttonProperty_Click);
            }
            Button ButtonRemove =
                GetTemplateChild("PART_buttonRemove") as Button;
            if (ButtonRemove != null)
            {
                ButtonRemove.Click +=
                     new RoutedEventHandler(buttonRemove_Click);
            }

            ListBox IxdarelListBox =
                GetTemplateChild("PART_listBoxIxdarel") as ListBox;
            // Every selection change, including the clearing done by UnSelectIxdarel, goes through
            // IxdarelListBox_SelectionChanged.
            if (IxdarelListBox != null)
                IxdarelListBox.SelectionChanged +=
                    new SelectionChangedEventHandler(IxdarelListBox_SelectionChanged);

            // Back and Close (the part of the default template) both go back to the current box.
            // A template with neither part gets no back handler.
            Button ButtonBack =
                GetTemplateChild("PART_buttonBack") as Button;
            if (ButtonBack != null)
            {
                ButtonBack.Click +=
                     new RoutedEventHandler(buttonBack_Click);
            }
            Button ButtonClose =
                GetTemplateChild("PART_buttonClose") as Button;
            if (ButtonClose != null)
            {
                ButtonClose.Click +=
                     new RoutedEventHandler(buttonBack_Click);
            }
        }

        /// <summary>
        /// The selection goes back to the current box before Watch is raised. Listeners that act on
        /// SelectIxdarel therefore reconnect to the current box and not to the last one picked in
        /// the list.
        /// </summary>
        private void buttonBack_Click(object sender, RoutedEventArgs e)
        {//Set back select ixdarel to the current connecting/idle ixdarel.
            // Without the resource object there is nothing to reset, and Watch is not raised
            // either.
            if (SlingDir != null)
            {
                SlingDir.SelectIxdarel = SlingDir.CurrentIxdarel;
                OnWatch(); //Simulate watch, so the selected ixdarel is connecting to.
            }
        }
        /// <summary>
        /// Add, Property and Remove only raise their matching events. Acting on the current
        /// selection is left to whoever handles them.
        /// </summary>
        private void buttonRemove_Click(object sender, RoutedEventArgs e)
        {//Bubble event's outside,
            OnRemoveIxdarel();
        }
        private void buttonProperty_Click(object sender, RoutedEventArgs e)
        {
            //Bubble event's outside
            OnPropertyIxdarel();
        }

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            //Bubble event's outside
            OnAddIxdarel();
        }

        /// <summary>
        /// Public, so outside code can raise Watch as if the button had been clicked. The sender
        /// and e passed in are not used.
        /// </summary>
        public void buttonWatch_Click(object sender, RoutedEventArgs e)
        {
            //Bubble event's outside.
            OnWatch();
        }
        public void setLanguage()
        {
            // With no manager set, the parts keep whatever text the template gave them. The
            // default template gives them none.
            if (languageManager != null)
            {
                TextBlock LabelDirectory =
                    GetTemplateChild("PART_labelDirectory") as TextBlock;
                if (LabelDirectory != null)
                {
                    // Each lookup passes the section IxdarelDirectory, a field key for the part
                    // and an English text.
                    LabelDirectory.Text =
                       languageManager.GetNameField("IxdarelDirectory","LabelDirectory","Ixdarel directory");
                }

                Button ButtonWatch =
                    GetTemplateChild("PART_buttonWatch") as Button;
                if (ButtonWatch != null)
                {
                    ButtonWatch.Content =
                       languageManager.GetNameField("IxdarelDirectory", "ButtonMenuWatch", "Watch");
                }


                Button buttonProperty =
                    GetTemplateChild("PART_buttonProperty") as Button;
                if (buttonProperty != null)
                {
                    buttonProperty.Content =
                      languageManager.GetNameField("IxdarelDirectory", "ButtonMenuProperty", "Property");
                }
                Button ButtonAdd =
                    GetTemplateChild("PART_buttonAdd") as Button;
                if (ButtonAdd != null)
                {
                    ButtonAdd.Content =
                       languageManager.GetNameField("IxdarelDirectory", "ButtonMenuAdd", "Add");
                }
                Button ButtonRemove =
                    GetTemplateChild("PART_buttonRemove") as Button;
                if (ButtonRemove != null)
                {
                    ButtonRemove.Content =
                      languageManager.GetNameField("IxdarelDirectory", "ButtonMenuRemove", "Remove");
                }

                Button ButtonClose =
                    GetTemplateChild("PART_buttonClose") as Button;
                if (ButtonClose != null)
                {
                    ButtonClose.Content =
                      languageManager.GetNameField("IxdarelDirectory", "ButtonMenuClose", "Close");
                }

                Button ButtonHelp =
                    GetTemplateChild("PART_buttonHelp") as Button;
                if (ButtonHelp != null)
                {
                    ButtonHelp.Content =
                      languageManager.GetNameField("IxdarelDirectory", "ButtonMenuHelp", "Help");
                }
            }
        }



        private void IxdarelListBox_SelectionChanged
               (object sender, SelectionChangedEventArgs e)
        {
            // While SlingDir is null, nothing is forwarded and UpDateButtonState is not called.
            if (SlingDir != null)
            {
                // The sender and arguments are passed through unchanged, so SlingDir sees the
                // ListBox and its added and removed items.
                SlingDir.SelectionChanged(sender, e); 
                UpDateButtonState();
            }
        }
        private void PageIxdarelDirectory_Loaded(object sender, RoutedEventArgs e)
        {
            // Button state is refreshed on Loaded, after each forwarded selection change and in
            // UnSelectIxdarel.
            UpDateButtonState();
        }
        public void UpDateButtonState()
        {
        }

        /// <summary>
        /// Setting SelectedIndex to -1 clears the selection. If an item was selected, this raises
        /// SelectionChanged, so SlingDir is told and UpDateButtonState runs twice. Before the
        /// template is applied, no list is found and only the button-state refresh happens.
        /// </summary>
        public void UnSelectIxdarel()
        {
            ListBox IxdarelListBox = GetTemplateChild("PART_listBoxIxdarel") as ListBox;
            if (IxdarelListBox != null)
                IxdarelListBox.SelectedIndex = -1;
            UpDateButtonState();
        }
    }
}
