/*
 * Hosts three template parts (a box directory screen, a video screen and an encoding options page)
 * and moves between them when those parts raise events. OnApplyTemplate looks up each part by
 * name, passes it to SetCurrentNameElement and attaches handlers. The handlers keep no fields:
 * each looks its target up again through GetTemplateChild and then calls SetVisible with the
 * part's name. SetVisibleElement shows the named part, collapses the others and starts playback
 * when the video part is shown. The language manager reaches the directory and options parts both
 * when it is set and when the template is applied, so either order works.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using ObreVel.Managers;
using ObreVel.Core;
using ObreVel.Utilities;
using SlingSDK.Core;

namespace ObreVel.Screens
{
    /// <summary>
    /// Host screen that switches between the box directory, the video and the encoding options.
    /// </summary>
    public class ScreenPlayer : ScreenBase
    {
        /// <summary>
        /// _languageManager
        /// </summary>
        private LanguageManager _languageManager;

        public ScreenPlayer()
        {
        }

        /// <summary>
        /// A null assignment is ignored, keeping the old manager.
        /// </summary>
        public LanguageManager LanguageManager
        {
            get
            {
                return _languageManager;
            }
            set
            {
                if (value != null)
                {
                    _languageManager = value;
                    // Before the template is applied, GetTemplateChild returns null, so this call
                    // assigns nothing until OnApplyTemplate repeats it.
                    SetLanguage();
                }
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Each part is optional; a template that lacks it just gets no handlers for it.
            ScreenIxdarelDirectory _screenIxdarelDirectory = this.GetTemplateChild("PART_ScreenIxdarelDirectory") as ScreenIxdarelDirectory;
            // This runs before the null check, so a missing part is passed on as null together
            // with its name.
            SetCurrentNameElement(_screenIxdarelDirectory, "PART_ScreenIxdarelDirectory");
            if (_screenIxdarelDirectory != null)
            {
                // Watch on the directory leads to the video part being shown and played.
                _screenIxdarelDirectory.Watch += new RoutedEventHandler(ScreenIxdarelDirectory_Watch);
            }

            ScreenVideo _screenVideo = this.GetTemplateChild("PART_ScreenVideo") as ScreenVideo;
            SetCurrentNameElement(_screenVideo, "PART_ScreenVideo");
            if (_screenVideo != null)
            {
                // The two video buttons lead away from the video: one opens the options page, the
                // other goes back to the directory.
                _screenVideo.ButtonEncodingOptionsPressed += new RoutedEventHandler(ScreenVideo_ButtonEncodingOptionsPressed);
                _screenVideo.ButtonSligboxDirectoryPressed += new RoutedEventHandler(ScreenVideo_ButtonSligboxDirectoryPressed);
            }

            Pages.PageEncodingOptions _pageEncodingOptions = this.GetTemplateChild("PART_PageEncodingOptions") as Pages.PageEncodingOptions;
            SetCurrentNameElement(_pageEncodingOptions, "PART_PageEncodingOptions");
            if (_pageEncodingOptions != null)
            {
                // Leaving the options page returns to the video part.
                _pageEncodingOptions.Exit += new RoutedEventHandler(PageEncodingOptions_Exit);
            }
            
            // Runs here too because LanguageManager may be set before the template parts exist.
            SetLanguage();

        }

        void ScreenVideo_ButtonSligboxDirectoryPressed(object sender, RoutedEventArgs e)
        {
            ScreenIxdarelDirectory _screenIxdarelDirectory = this.GetTemplateChild("PART_ScreenIxdarelDirectory") as ScreenIxdarelDirectory;

            if (_screenIxdarelDirectory != null)
            {
                // The lookup only confirms the part exists; SetVisible receives the name string,
                // not the element.
                SetVisible("PART_ScreenIxdarelDirectory");
            }
        }

        void PageEncodingOptions_Exit(object sender, RoutedEventArgs e)
        {
            ScreenVideo _screenVideo = this.GetTemplateChild("PART_ScreenVideo") as ScreenVideo;

            if (_screenVideo != null)
            {
                SetVisible("PART_ScreenVideo");
            }
        }

        void ScreenVideo_ButtonEncodingOptionsPressed(object sender, RoutedEventArgs e)
        {
            Pages.PageEncodingOptions _pageEncodingOptions = this.GetTemplateChild("PART_PageEncodingOptions") as Pages.PageEncodingOptions;

            if (_pageEncodingOptions != null)
            {
                // The options page's values are set each time it is opened, before it is made
                // visible.
                _pageEncodingOptions.SetActualValue();
                SetVisible("PART_PageEncodingOptions");
            }
        }

        void ScreenIxdarelDirectory_Watch(object sender, RoutedEventArgs e)
        {
            ScreenVideo _screenVideo = this.GetTemplateChild("PART_ScreenVideo") as ScreenVideo;
            if (_screenVideo != null)
            {
                SetVisible("PART_ScreenVideo");
                // Visibility is set again here although the SetVisible call above already set it.
                _screenVideo.Visibility = Visibility.Visible;
                _screenVideo.Play();
            }
        }

        private void SetLanguage()
        {
            ScreenIxdarelDirectory _screenIxdarelDirectory = this.GetTemplateChild("PART_ScreenIxdarelDirectory") as ScreenIxdarelDirectory;
            if (_screenIxdarelDirectory != null)
            {
                // The field starts null and the setter ignores null, so until a manager is set
                // these parts receive null.
                _screenIxdarelDirectory.languageManager = LanguageManager;
            }

            Pages.PageEncodingOptions _pageEncodingOptions = this.GetTemplateChild("PART_PageEncodingOptions") as Pages.PageEncodingOptions;
            if (_pageEncodingOptions != null)
            {
                _pageEncodingOptions.languageManager = LanguageManager;
            }
        }

        /// <summary>
        /// Exactly one part is shown; every other part that exists is collapsed.
        /// </summary>
        protected override void SetVisibleElement(string NameElement)
        {
            // The base handling runs first; the three known parts are adjusted after it. For
            // example, "PART_PageEncodingOptions" leaves the options page visible, collapses the
            // directory and video, and does not call Play.
            base.SetVisibleElement(NameElement);

            ScreenIxdarelDirectory _screenIxdarelDirectory = this.GetTemplateChild("PART_ScreenIxdarelDirectory") as ScreenIxdarelDirectory;
            if (_screenIxdarelDirectory != null)
            {

                // A name that matches none of the three collapses every one of them that exists.
                _screenIxdarelDirectory.Visibility = (NameElement == "PART_ScreenIxdarelDirectory") ? Visibility.Visible : Visibility.Collapsed;
            }

            ScreenVideo _screenVideo = this.GetTemplateChild("PART_ScreenVideo") as ScreenVideo;
            if (_screenVideo != null)
            {
                _screenVideo.Visibility = (NameElement == "PART_ScreenVideo") ? Visibility.Visible : Visibility.Collapsed;
                if (NameElement == "PART_ScreenVideo")
                {
                    // Play is called each time the video part is shown, including through
                    // ScreenIxdarelDirectory_Watch, which calls Play a second time.
                    _screenVideo.Play();
                }
            }

            Pages.PageEncodingOptions _pageEncodingOptions = this.GetTemplateChild("PART_PageEncodingOptions") as Pages.PageEncodingOptions;
            if (_pageEncodingOptions != null)
            {
                // Each comparison is exact and case-sensitive, so a name differing only in case
                // collapses this part.
                _pageEncodingOptions.Visibility = (NameElement == "PART_PageEncodingOptions") ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
