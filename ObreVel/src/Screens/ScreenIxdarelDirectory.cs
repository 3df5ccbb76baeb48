/*
 * Hosts three template pages, PART_PageIxdarelDirectory, PART_PageIxdarelAdd and
 * PART_PageMessageBoxDelete, and switches which one is visible in response to their events.
 * OnApplyTemplate subscribes to each page it finds, hands the language manager to all of them,
 * then shows the directory page. A confirmed delete removes the selected entry from the
 * application-wide IxdarelDirectory resource and saves its profile. A Watch from the directory
 * page is re-raised as this screen's own Watch event.
 */
using System.Windows ;
using System.Windows.Controls ;
using ObreVel.Managers ;
using ObreVel.Core ;
using ObreVel.Pages ;

namespace ObreVel.Screens
{
    public class ScreenIxdarelDirectory : ScreenBase
    {
        TalneVioXAML SlingDir;
        /// <summary>
        /// True when PageIxdarelAdd was last opened through AddIxdarel, false when opened through
        /// PropertyIxdarel; it is passed to PreparePage.
        /// </summary>
        bool ItIsAdd;
        // language manager
        LanguageManager _languageManager;
     
        
        #region RoutedEvent_Watch
        /// <summary>
        /// Fires when the user chooses to watch a Ixdarel
        /// </summary>
        public static readonly RoutedEvent WatchEvent = EventManager.RegisterRoutedEvent
            (
            "Watch",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(ScreenIxdarelDirectory)
            );

        public event RoutedEventHandler Watch
        {
            add { AddHandler(WatchEvent, value); }
            remove { RemoveHandler(WatchEvent, value); }
        }

        protected virtual void OnWatch()
        {
            RoutedEventArgs args = new RoutedEventArgs();
            args.RoutedEvent = WatchEvent;
            RaiseEvent(args);
        }

        #endregion

        public 

        LanguageManager languageManager 
        {
            // A null assignment is ignored and keeps the previous manager. A non-null one is
            // pushed to the pages at once; before the template exists the pages are not found, and
            // OnApplyTemplate's own setLanguage call delivers it later.
            set { if (value != null) { _languageManager = value; setLanguage(); } }
            get { return _languageManager; }
        }
        
        
        static ScreenIxdarelDirectory()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata
            (
            typeof(ScreenIxdarelDirectory),
            new FrameworkPropertyMetadata(typeof(ScreenIxdarelDirectory))
            );
        }

        public ScreenIxdarelDirectory()
        {
            // The cast requires the resource, if present, to be a TalneVioXAML; a missing key
            // leaves SlingDir null.
            SlingDir = (TalneVioXAML)Application.Current.Resources["IxdarelDirectory"];
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();


            PageIxdarelDirectory pageSD = GetTemplateChild("PART_PageIxdarelDirectory") as PageIxdarelDirectory;
            if (pageSD != null) 
            { 
                pageSD.Watch += new RoutedEventHandler(pageIxdarelDirectory_Watch); 
                pageSD.AddIxdarel += new RoutedEventHandler(pageIxdarelDirectory_AddIxdarel);
                pageSD.PropertyIxdarel += new RoutedEventHandler(pageIxdarelDirectory_PropertyIxdarel);
                pageSD.RemoveIxdarel += new RoutedEventHandler(pageIxdarelDirectory_RemoveIxdarel);
            }

            PageIxdarelAdd pageIxdarelAdd = GetTemplateChild("PART_PageIxdarelAdd") as PageIxdarelAdd;
            if (pageIxdarelAdd != null)
            {
                pageIxdarelAdd.ButtonOk += new RoutedEventHandler(pageIxdarelAdd_ButtonOk);
                // Each button gets two handlers, and all four call SetVisible for the directory
                // page, so one OK or Cancel click makes that call twice with the same target.
                pageIxdarelAdd.ButtonCancel += new RoutedEventHandler(pageIxdarelAdd_ButtonCancel);

                // hide again
                pageIxdarelAdd.ButtonOk += new RoutedEventHandler(ButtonOk_Click);
                pageIxdarelAdd.ButtonCancel += new RoutedEventHandler(ButtonCancel_Click);
            }

            PageMessageBox pageMessageBox = GetTemplateChild("PART_PageMessageBoxDelete") as PageMessageBox;
            if (pageMessageBox != null)
            {
                pageMessageBox.ButtonOk += new RoutedEventHandler(pageMessageBox_ButtonOk);
                pageMessageBox.ButtonCancel += new RoutedEventHandler(pageMessageBox_ButtonCancel);
            }

            // Language is applied only after the pages can be found, so a manager assigned before
            // the template existed still reaches them; then only the directory page is left
            // visible.
            setLanguage() ;
            SetVisibleElement("PART_PageIxdarelDirectory") ;
        }

        void pageIxdarelDirectory_RemoveIxdarel(object sender, RoutedEventArgs e)
        {
            PageMessageBox pm = GetTemplateChild("PART_PageMessageBoxDelete") as PageMessageBox;
            // Only shows the confirmation. The directory page is not collapsed here, unlike with
            // SetVisibleElement, so it stays visible alongside the confirmation.
            if (pm != null) { pm.Visibility = Visibility.Visible; }


            
        }

        void pageMessageBox_ButtonCancel(object sender, RoutedEventArgs e)
        {
            SetVisibleElement("PART_PageIxdarelDirectory");
        }

        void pageMessageBox_ButtonOk(object sender, RoutedEventArgs e)
        {
            // remove
            TalneVioXAML sdx = (TalneVioXAML)Application.Current.Resources["IxdarelDirectory"];
            // This expects a box to be selected. If SelectIxdarel is null, this throws. The
            // profile is saved after the remove so the change is kept.
            if (sdx != null) { sdx.RemoveIxdarel(sdx.SelectIxdarel.Ixdarel); sdx.UpdateProfile(); }

            // Returns to the directory page even when the resource was missing and nothing was
            // removed.
            SetVisibleElement("PART_PageIxdarelDirectory");
        }



        // on cancel fun
        void pageIxdarelAdd_ButtonCancel(object sender, RoutedEventArgs e)
        {
            // to visible
            SetVisible("PART_PageIxdarelDirectory");
        } 
        
        // on Ok
        void pageIxdarelAdd_ButtonOk(object sender, RoutedEventArgs e)
        {
            // to visible
            SetVisible("PART_PageIxdarelDirectory");
        } 
        
        // hide page
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        { SetVisible("PART_PageIxdarelDirectory"); }
        // hide page
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        { SetVisible("PART_PageIxdarelDirectory"); }

        void pageIxdarelDirectory_PropertyIxdarel(object sender, RoutedEventArgs e)
        {
            PageIxdarelAdd pageIxdarelAdd = GetTemplateChild("PART_PageIxdarelAdd") as PageIxdarelAdd;
            if (pageIxdarelAdd != null) 
            { 
                // In this edit path the page is shown before PreparePage(false) runs, while the
                // add path prepares it first and shows it afterwards.
                SetVisible("PART_PageIxdarelAdd") ;
                ItIsAdd = false;
                pageIxdarelAdd.PreparePage(ItIsAdd);
            }
        }

        void pageIxdarelDirectory_AddIxdarel(object sender, RoutedEventArgs e)
        {
            PageIxdarelAdd pageIxdarelAdd = GetTemplateChild("PART_PageIxdarelAdd") as PageIxdarelAdd;
            if (pageIxdarelAdd != null) 
            {
                // The flag is set before PreparePage, so the page is prepared for adding before it
                // becomes visible.
                ItIsAdd = true;
                pageIxdarelAdd.PreparePage(ItIsAdd);
                SetVisible("PART_PageIxdarelAdd") ; 
            }
        }

        /// <summary>
        /// Forwards the directory page's Watch as this screen's event, with no payload.
        /// </summary>
        void pageIxdarelDirectory_Watch(object sender, RoutedEventArgs e)
        {
            OnWatch();
        }

        /// <summary>
        /// Shows only the named part among the three and collapses the other two. A name that
        /// matches none of them, such as a misspelled one, collapses all three.
        /// </summary>
        protected override void SetVisibleElement(string NameElement)
        {
            base.SetVisibleElement(NameElement);

            PageIxdarelAdd pageIxdarelAdd = GetTemplateChild("PART_PageIxdarelAdd") as PageIxdarelAdd;
            if (pageIxdarelAdd != null) { pageIxdarelAdd.Visibility = (NameElement == "PART_PageIxdarelAdd") ? Visibility.Visible : Visibility.Collapsed; }
            
            PageIxdarelDirectory pageIxdarelDirectory = GetTemplateChild("PART_PageIxdarelDirectory") as PageIxdarelDirectory;
            if (pageIxdarelDirectory != null) { pageIxdarelDirectory.Visibility = (NameElement == "PART_PageIxdarelDirectory") ? Visibility.Visible : Visibility.Collapsed; }


            PageMessageBox pageMessageBox = GetTemplateChild("PART_PageMessageBoxDelete") as PageMessageBox;
            if (pageMessageBox != null) { pageMessageBox.Visibility = (NameElement == "PART_PageMessageBoxDelete") ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Forwards to the directory page and does nothing before the template is applied.
        /// </summary>
        public void UnSelectIxdarel()
        {
            PageIxdarelDirectory pageIxdarelDirectory = GetTemplateChild("PART_PageIxdarelDirectory") as PageIxdarelDirectory ;
            if (pageIxdarelDirectory != null) { pageIxdarelDirectory.UnSelectIxdarel() ; }
        }

        private void setLanguage()
        {
            // From OnApplyTemplate this can pass null when no manager was ever assigned, because
            // the property's null guard applies only to assignments.
            PageIxdarelDirectory pageIxdarelDirectory = GetTemplateChild("PART_PageIxdarelDirectory") as PageIxdarelDirectory ;
            if (pageIxdarelDirectory != null) { pageIxdarelDirectory.languageManager = languageManager; }

            PageIxdarelAdd pageIxdarelAdd = GetTemplateChild("PART_PageIxdarelAdd") as PageIxdarelAdd ;
            if (pageIxdarelAdd != null) { pageIxdarelAdd.languageManager = languageManager; }

            PageMessageBox pageMessageBox = GetTemplateChild("PART_PageMessageBoxDelete") as PageMessageBox ;
            if (pageMessageBox != null) { pageMessageBox.languageManager = languageManager; }
        }

    }
}
