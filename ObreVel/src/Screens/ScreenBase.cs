/*
 * Switches which named template child is shown, with an animated hand-over. SetVisible looks up a
 * "ScreenVisible" storyboard for the new element and a "ScreenHide" storyboard for the current
 * one, starts them, and arms a one-shot one-second timer. When the timer fires, SetVisibleElement
 * is called on the UI thread with the pending name. Derived screens override SetVisibleElement to
 * change visibility and call the base to record the new current name. SetCurrentNameElement seeds
 * the starting element through a cached name.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Threading;

namespace ObreVel.Screens
{
    /// <summary>
    /// Screen base
    /// </summary>
    public class ScreenBase: Pages.PageBase
    {
        /// <summary>
        /// Milliseconds to wait before the switch is committed: 1000 ms, or one second, whatever
        /// the storyboards' length.
        /// </summary>
        private const int _animationInterval = 1000;
        private System.Timers.Timer _changeTimer;

        /// <summary>
        /// Name committed by SetVisibleElement. Empty means no element is known yet.
        /// </summary>
        private string _currentElementName = "";
        /// <summary>
        /// A visible element reported before any switch. It is adopted as current on the next
        /// SetVisible.
        /// </summary>
        private string _cachedElementName = "";
        /// <summary>
        /// Target of the pending switch. Later calls overwrite it, so only the last target is
        /// committed.
        /// </summary>
        private string _newElementName = "";

        /// <summary>
        /// With a null element, the current name is cleared only if it equals elementName. With a
        /// visible element, its own Name is cached rather than the elementName argument, and hidden
        /// elements are ignored.
        /// </summary>
        protected void SetCurrentNameElement(FrameworkElement element, string elementName)
        {
            if (element == null)
            {
                if (elementName == this._currentElementName)
                {
                    this._currentElementName = "";
                }
            }
            else
            {
                if (element.Visibility == System.Windows.Visibility.Visible)
                {
                    this._cachedElementName = element.Name;
                }
            }
        }

        /// <summary>
        /// Lookup order is the element's own resources first, then application resources. An empty
        /// or unknown element name falls through to the application lookup, and null is returned
        /// when neither has the key.
        /// </summary>
        private Storyboard GetCurrentStoryboard(string NameElement, string NameStoryboard)
        {
            if (NameElement != null)
            {
                FrameworkElement element = this.GetTemplateChild(NameElement) as FrameworkElement;

                if (element != null)
                {
                    Storyboard storyboard = element.Resources[NameStoryboard] as Storyboard;

                    if (storyboard != null)
                    {
                        return storyboard;
                    }
                }
            }

            Storyboard appStoryboard = Application.Current.Resources[NameStoryboard] as Storyboard;

            if (appStoryboard != null)
            {
                return appStoryboard;
            }

            return null;
        }

        /// <summary>
        /// Set visibility for element
        /// </summary>
        /// <param name="ElementName">name of element</param>
        protected virtual void SetVisible(String ElementName)
        {
            // Worked case: with the current name empty and "Home" cached, current becomes "Home"
            // and the cache is emptied before comparing.
            if (this._currentElementName == "")
            {
                this._currentElementName = this._cachedElementName;
                this._cachedElementName = "";
            }

            // Asking for the element that is already current does nothing and restarts no
            // animation.
            if (this._currentElementName != ElementName)
            {
                Storyboard showStoryboard = GetCurrentStoryboard(ElementName, "ScreenVisible");
                Storyboard hideStoryboard = GetCurrentStoryboard(this._currentElementName, "ScreenHide");

                if (showStoryboard != null || hideStoryboard != null)
                {
                    if (_changeTimer == null)
                    {
                        // Created once and reused. AutoReset false makes it fire once per Start.
                        _changeTimer = new System.Timers.Timer(_animationInterval);
                        _changeTimer.AutoReset = false;
                        _changeTimer.Elapsed += new ElapsedEventHandler(ChangeTimer_Elapsed);
                    }

                    _changeTimer.Start();

                    this._newElementName = ElementName;


                    // Only UserControl children are handled; other element types are skipped by
                    // the as-cast.
                    UserControl currentElement = this.GetTemplateChild(this._currentElementName) as UserControl;
                    UserControl newElement = this.GetTemplateChild(this._newElementName) as UserControl;

                    if (currentElement != null)
                    {
                        // The outgoing element is kept visible behind the new one (ZIndex -1
                        // versus 0) so the hide animation stays on screen.
                        currentElement.Visibility = System.Windows.Visibility.Visible;
                        currentElement.SetValue(Canvas.ZIndexProperty, -1);

                        if (hideStoryboard != null)
                        {
                            currentElement.BeginStoryboard(hideStoryboard);
                        }
                    }

                    if (newElement != null)
                    {
                        newElement.Visibility = System.Windows.Visibility.Visible;
                        newElement.SetValue(Canvas.ZIndexProperty, 0);

                        if (showStoryboard != null)
                        {
                            newElement.BeginStoryboard(showStoryboard);
                        }
                    }
                }
                else
                {
                    // Without any storyboard the switch is applied at once, with no timer. A timer
                    // still pending from an earlier switch then shows this element too.
                    this._newElementName = ElementName;
                    this.SetVisibleElement(ElementName);
                }
            }
        }

        private void ChangeTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed runs on a thread-pool thread, so the commit is marshalled to the dispatcher.
            // Invoke blocks the timer thread until the commit finishes.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                       new ChangeTimerElapsedDelegate(delegate()
                                       {
                                           _changeTimer.Stop();
                                           this.SetVisibleElement(this._newElementName);
                                       }));
        }
        delegate void ChangeTimerElapsedDelegate();

        /// <summary>
        /// The base only records the name. Overrides perform the real visibility change and should
        /// call this to keep the current name in step.
        /// </summary>
        protected virtual void SetVisibleElement(String NameElement)
        {
            this._currentElementName = NameElement;
        }
    }
}
