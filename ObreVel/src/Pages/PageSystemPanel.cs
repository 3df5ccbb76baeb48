/*
 * Custom control that re-raises clicks and check changes from its template's buttons and
 * checkboxes as three bubbling routed events, each carrying the source element's Name.
 * OnApplyTemplate loads a separate copy of the template tree and walks it recursively through
 * panels and content controls. For each Button or CheckBox it finds, it looks up the displayed
 * template child with the same name and hooks its Click or Checked/Unchecked. Those handlers call
 * the protected On* methods, which build an elementActionEventArgs and raise the matching event.
 * Elements reached only through other container types, such as a Border, are never visited.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObreVel.Pages
{
    public class PageSystemPanel : PageBase
    {
        /// <summary>
        /// Bubble routing lets any ancestor of the panel handle the event, not only direct
        /// subscribers.
        /// </summary>
        public static readonly RoutedEvent ButtonClickEvent =
            EventManager.RegisterRoutedEvent("ButtonClick", RoutingStrategy.Bubble,
            typeof(SystemPanelButtonClickEventHandler), typeof(PageSystemPanel));
        public event SystemPanelButtonClickEventHandler ButtonClick
        {
            add { AddHandler(ButtonClickEvent, value); }
            remove { RemoveHandler(ButtonClickEvent, value); }
        }

        /// <summary>
        /// The RoutedEvent must be set before RaiseEvent, and elementName is the only data handlers
        /// get to tell which button fired.
        /// </summary>
        protected virtual void OnButtonClick(string buttonName)
        {
            elementActionEventArgs e = new elementActionEventArgs();
            e.RoutedEvent = ButtonClickEvent;
            e.elementName = buttonName;
            RaiseEvent(e);
        }

        public static readonly RoutedEvent CheckBoxCheckedEvent =
            EventManager.RegisterRoutedEvent("CheckBoxChecked", RoutingStrategy.Bubble,
            typeof(SystemPanelCheckBoxEventHandler), typeof(PageSystemPanel));
        public event SystemPanelCheckBoxEventHandler CheckBoxChecked
        {
            add { AddHandler(CheckBoxCheckedEvent, value); }
            remove { RemoveHandler(CheckBoxCheckedEvent, value); }
        }

        protected virtual void OnCheckBoxChecked(string checkBoxName)
        {
            elementActionEventArgs e = new elementActionEventArgs();
            e.RoutedEvent = CheckBoxCheckedEvent;
            e.elementName = checkBoxName;
            RaiseEvent(e);
        }

        public static readonly RoutedEvent CheckBoxUnCheckedEvent =
            EventManager.RegisterRoutedEvent("CheckBoxUnChecked", RoutingStrategy.Bubble,
            typeof(SystemPanelCheckBoxEventHandler), typeof(PageSystemPanel));
        public event SystemPanelCheckBoxEventHandler CheckBoxUnChecked
        {
            add { AddHandler(CheckBoxUnCheckedEvent, value); }
            remove { RemoveHandler(CheckBoxUnCheckedEvent, value); }
        }

        protected virtual void OnCheckBoxUnChecked(string checkBoxName)
        {
            elementActionEventArgs e = new elementActionEventArgs();
            e.RoutedEvent = CheckBoxUnCheckedEvent;
            e.elementName = checkBoxName;
            RaiseEvent(e);
        }

        /// <summary>
        /// Makes WPF resolve the default style, and so the template that OnApplyTemplate scans, by
        /// this exact type instead of the base type.
        /// </summary>
        static PageSystemPanel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PageSystemPanel), new FrameworkPropertyMetadata(typeof(PageSystemPanel)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (this.Template.HasContent)
            {
                // LoadContent builds a new, undisplayed instance of the tree, used here only as a
                // map of element names.
                DependencyObject oTemplate = Template.LoadContent();
                ProcessTemplateObject(oTemplate);
            }

        }

        private void ProcessTemplateObject(DependencyObject fe)
        {
            if (fe is Button)
            {
                // Looking up by Name swaps the copy's element for the one actually shown; handlers
                // on the copy would never fire.
                Button b =  GetTemplateChild((fe as Button).Name) as Button;
                b.Click += new RoutedEventHandler(button_Click);  
            }
            else if (fe is CheckBox)
            {
                CheckBox c = GetTemplateChild((fe as CheckBox).Name) as CheckBox;
                c.Checked += new RoutedEventHandler(checkBox_Checked);
                c.Unchecked += new RoutedEventHandler(checkBox_Unchecked);
            }
            else if (fe is Panel)
            {
                Panel p = fe as Panel;
                // Recursing into every child finds nested buttons and checkboxes at any depth
                // under panels.
                for (int i = 0; i < p.Children.Count; i++)
                {
                    ProcessTemplateObject(p.Children[i]);
                }
            }
            else if (fe is ContentControl)
            {
                ContentControl c = fe as ContentControl;
                // Only content that is itself a DependencyObject is walked; strings or data
                // objects end the search.
                if (c.Content != null && c.Content is DependencyObject)
                {
                    ProcessTemplateObject(c.Content as DependencyObject);
                }
            }
        }

        /// <summary>
        /// The sender is the live checkbox hooked in ProcessTemplateObject, so its Name matches the
        /// template's name.
        /// </summary>
        private void checkBox_Unchecked(object sender, RoutedEventArgs e)
        {
            OnCheckBoxUnChecked((sender as CheckBox).Name);
        }

        private void checkBox_Checked(object sender, RoutedEventArgs e)
        {
            OnCheckBoxChecked((sender as CheckBox).Name);
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            OnButtonClick((sender as Button).Name);
        }
    }
}
