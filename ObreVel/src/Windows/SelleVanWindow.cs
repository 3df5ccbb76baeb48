/*
 * Hosts a window that hooks its own Win32 message loop and lets the user switch between a
 * bordered, resizable 4:3 window and a borderless, topmost fullscreen mode. Once the window handle
 * exists, WinProc routes sizing messages to WmSizing, which keeps the client area at 4:3 during
 * border drags. It also routes maximize requests to SetMaximized in place of the normal maximize.
 * Both modes end in ChangeWindowAspectRatio, which resizes the template's main grid.
 * OnStateChanged shows the system panel only when the window is maximized. That panel's exit,
 * restore and fullscreen controls call back into the same mode switches.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ObreVel.Utilities;
using ObreVel.Pages;
using ObreVel.Screens;
using ObreVel.Managers;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using SlingSDK.Core;

namespace ObreVel.Windows
{
    public class SelleVanWindow : Window
    {

        /// <summary>
        /// Null assignments are ignored, so once a manager is set it can be replaced but never
        /// cleared.
        /// </summary>
        private ObreVel.Managers.LanguageManager _languageManager = null;
        public ObreVel.Managers.LanguageManager languageManager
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
                    // This pushes the manager to the screen player only if the template is already
                    // applied. OnApplyTemplate repeats the call, so the manager and the template
                    // can be set in either order.
                    this.setLanguage();
                }
            }
        }

        /// <summary>
        /// Set once the source is initialized; WmGetMinMaxInfo uses its handle to find the window's
        /// monitor.
        /// </summary>
        private HwndSource hs;
        public SelleVanWindow()
        {
            this.SourceInitialized += new EventHandler(SelleVanWindow_SourceInitialized);
        }

        /// <summary>
        /// The hook needs the window handle, which exists only once the source is initialized.
        /// </summary>
        private void SelleVanWindow_SourceInitialized(object sender, EventArgs e)
        {
            this.hs = PresentationSource.FromVisual(this) as HwndSource;
            this.hs.AddHook(new HwndSourceHook(this.WinProc));
        }

        /// <summary>
        /// The 4:3 ratio used both for border dragging and for the main grid's width when not
        /// fullscreen.
        /// </summary>
        private const double WIDTH_ASPECT = 4;
        private const double HEIGHT_ASPECT = 3;

        [System.Security.SecurityCritical]
        private IntPtr WinProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // The return value is always zero; the handled flag tells WPF whether each message was
            // consumed.
            IntPtr retInt = IntPtr.Zero;

            switch (msg)
            {
                case NativeMethods.WM_SIZING:
                    handled = this.WmSizing(wParam, lParam);
                    break;
                case NativeMethods.WM_SIZE:
                    handled = this.WmSize(wParam, lParam);
                    break;
                case NativeMethods.WM_SYSCOMMAND:
                    handled = this.WmSysCommand(wParam, lParam);
                    break;
                // Min/max info is left to the default handling; WmGetMinMaxInfo is not called from
                // here.
                case NativeMethods.WM_GETMINMAXINFO:
                    break;                
            }            
            return retInt;
        }
    

        /// <summary>
        /// Rounds up rather than truncating, so 2.1 gives 3 and -2.1 gives -2.
        /// </summary>
        private int DoubleToInt32(double value)
        {
            return (int)Math.Ceiling(value);
        }

		[System.Security.SecurityCritical]
        private Boolean WmGetMinMaxInfo(IntPtr lParam)
        {
            NativeMethods.MINMAXINFO mmi = (NativeMethods.MINMAXINFO)NativeMethods.PtrToStructure(lParam, typeof(NativeMethods.MINMAXINFO));

            IntPtr monitor = NativeMethods.MonitorFromWindow(this.hs.Handle, NativeMethods.MONITOR_DEFAULT_TO_NEAREST);
            NativeMethods.MONITORINFO monitorInfo = new NativeMethods.MONITORINFO();
            NativeMethods.GetMonitorInfo(monitor, monitorInfo);

            // The maximized position is always 0,0 relative to the monitor, and the size is the
            // full monitor area, including the taskbar.
            mmi.ptMaxPosition.x = Math.Abs(monitorInfo.rcMonitor.left - monitorInfo.rcMonitor.left);
            mmi.ptMaxPosition.y = Math.Abs(monitorInfo.rcMonitor.top - monitorInfo.rcMonitor.top);
            mmi.ptMaxSize.x = Math.Abs(monitorInfo.rcMonitor.left - monitorInfo.rcMonitor.right);
            mmi.ptMaxSize.y = Math.Abs(monitorInfo.rcMonitor.top - monitorInfo.rcMonitor.bottom);

            Marshal.StructureToPtr(mmi, lParam, true);

            return true;
        }


        /// <summary>
        /// Keeps the client area at 4:3 while the user drags a border. The frame is subtracted
        /// first, so the ratio applies to the content only.
        /// </summary>
        [System.Security.SecurityCritical]
        private Boolean WmSizing(IntPtr wParam, IntPtr lParam)
        {
            // The proposed window rectangle is read from lParam, adjusted below and written back
            // at the end. Windows then uses the written rectangle as the new size.
            NativeMethods.RECT rc = (NativeMethods.RECT)System.Runtime.InteropServices.Marshal.PtrToStructure(lParam, typeof(NativeMethods.RECT));

            double horizontalFrameSize = 0;
            double verticalFrameSize = 0;
            // Only the single-border style subtracts a frame; any other style is treated as
            // frameless, so the whole rectangle is held at 4:3.
            if (this.WindowStyle == WindowStyle.SingleBorderWindow)
            {
                // Horizontal frame size is two resize borders. Vertical frame size is the caption
                // plus two borders, so the ratio applies to the client area only.
                horizontalFrameSize = 2 * SystemParameters.ResizeFrameHorizontalBorderHeight;
                verticalFrameSize = SystemParameters.WindowCaptionHeight + 2 * SystemParameters.ResizeFrameVerticalBorderWidth;
            }

            // wParam names the edge or corner being dragged, which decides which edge of the
            // rectangle is recomputed.
            switch ((int)wParam)
            {
                case NativeMethods.WMSZ_LEFT:
                case NativeMethods.WMSZ_RIGHT:
                    // A side drag sets the height from the width. For example, a 400 px client
                    // width gives 300 px plus the frame.
                    rc.bottom = rc.top + (int)verticalFrameSize + (int)((HEIGHT_ASPECT / WIDTH_ASPECT) * (rc.right - rc.left - horizontalFrameSize));
                    // The (int) casts truncate each part separately, so the result can be a pixel
                    // short of the exact ratio.
                    break;
                case NativeMethods.WMSZ_BOTTOMLEFT:
                case NativeMethods.WMSZ_TOPLEFT:
                    // On left-hand corners the width follows the height by moving the left edge,
                    // so the right edge stays put.
                    rc.left = rc.right - (int)horizontalFrameSize - (int)((WIDTH_ASPECT / HEIGHT_ASPECT) * (rc.bottom - rc.top - verticalFrameSize));
                    break;
                default:
                    // Top, bottom and right-hand corners move the right edge to match the height.
                    rc.right = rc.left + (int)horizontalFrameSize + (int)((WIDTH_ASPECT / HEIGHT_ASPECT) * (rc.bottom - rc.top - verticalFrameSize));
                    break;
            }

            Marshal.StructureToPtr(rc, lParam, true);
            return true;
        }

        [System.Security.SecurityCritical]
        private Boolean WmSize(IntPtr wParam, IntPtr lParam)
        {
            int wParamInt = (int)wParam;

            return false;
        }

        [System.Security.SecurityCritical]
        private Boolean WmSysCommand(IntPtr wParam, IntPtr lParam)
        {
            int wParamInt = (int)wParam;

            // Maximize requests become the borderless, topmost fullscreen mode, and the normal
            // maximize is suppressed.
            if (wParamInt == NativeMethods.SC_MAXIMIZE || wParamInt == NativeMethods.SC_MAXIMIZE_ALT)
            {
                // Returning true marks the message handled, so the default maximize does not also
                // run.
                SetMaximized();
                return true;
            }            

            return false;
        }

        protected override void OnStateChanged(EventArgs e)
        {
            base.OnStateChanged(e);

            // The system panel is visible only in fullscreen and collapsed when normal. A
            // minimized state leaves its visibility unchanged.
            if (this.WindowState == WindowState.Maximized)
            {
                // Template parts are looked up by name each time and may be absent, so every
                // lookup is null-checked.
                PageSystemPanel pageSysPanel = this.GetTemplateChild("PART_pageSystemPanel") as PageSystemPanel;
                if (pageSysPanel != null)
                {
                    pageSysPanel.Visibility = Visibility.Visible;
                }
            }
            else if (this.WindowState == WindowState.Normal)
            {
                PageSystemPanel pageSysPanel = this.GetTemplateChild("PART_pageSystemPanel") as PageSystemPanel;
                if (pageSysPanel != null)
                {
                    pageSysPanel.Visibility = Visibility.Collapsed;
                }
            }

            // This runs on every state change, including those caused by SetMaximized and
            // SetRestored. Those methods then call the same method again themselves.
            ChangeWindowAspectRatio(this.WindowState);
        }

        private void setLanguage()
        {
            ScreenPlayer screenPlayer = this.GetTemplateChild("PART_screenPlayer") as ScreenPlayer;

            if (screenPlayer != null)
            {
                screenPlayer.LanguageManager = this.languageManager;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            PageSystemPanel sysPanel = this.GetTemplateChild("PART_pageSystemPanel") as PageSystemPanel;

            if (sysPanel != null)
            {
                // Handlers are attached each time the template is applied; they are never detached
                // here.
                sysPanel.ButtonClick += new SystemPanelButtonClickEventHandler(sysPanel_ButtonClick);
                sysPanel.CheckBoxChecked += new SystemPanelCheckBoxEventHandler(sysPanel_CheckBoxChecked);
                sysPanel.CheckBoxUnChecked += new SystemPanelCheckBoxEventHandler(sysPanel_CheckBoxUnChecked);
            }

            this.setLanguage();
        }

        private void SetMaximized()
        {
            // Style and resize mode change before the window is maximized, so the maximized window
            // has no frame.
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowStyle = WindowStyle.None;
            // Setting WindowState raises OnStateChanged, which shows the system panel before
            // Topmost is set.
            this.WindowState = WindowState.Maximized;
            this.Topmost = true;
            
            ChangeWindowAspectRatio(this.WindowState);
        }

        private void SetRestored()
        {
            this.ResizeMode = ResizeMode.CanResize;
            // The window is restored before the border comes back, the reverse of SetMaximized.
            this.WindowState = WindowState.Normal;
            this.WindowStyle = WindowStyle.SingleBorderWindow;
            this.Topmost = false;

            ChangeWindowAspectRatio(this.WindowState);
        }

        void sysPanel_CheckBoxUnChecked(object sender, elementActionEventArgs e)
        {
            switch (e.elementName)
            { 
                // Only the fullscreen check box is handled; other element names fall through and
                // do nothing.
                case "PART_checkBoxFullScreen" :
                    SetRestored();
                    break;
            }
        }   

        void sysPanel_CheckBoxChecked(object sender, elementActionEventArgs e)
        {
            switch (e.elementName)
            { 
                case "PART_checkBoxFullScreen" :
                    SetMaximized();
                    break;
            }
        }

        void sysPanel_ButtonClick(object sender, elementActionEventArgs e)
        {
            switch (e.elementName)
            { 
                // Exit closes the window, and restore leaves fullscreen. Any other button name is
                // ignored.
                case "PART_buttonExit" :
                    this.Close();
                    break;
                case "PART_buttonRestore" :
                    SetRestored();
                    break;
            }
        }

        private void ChangeWindowAspectRatio(WindowState state)
        {
            // The grid's height is left as it is, and only its width is derived from it. With the
            // default auto height (NaN), the width becomes NaN too.
            Grid grid = this.GetTemplateChild("PART_ScreenMainGrid") as Grid;

            if (grid != null)
            {
                if (state == WindowState.Maximized)
                {
                    // Fullscreen matches the grid to the screen's shape; otherwise the grid stays
                    // 4:3, so a height of 300 gives a width of 400.
                    grid.Width = grid.Height * this.ActualWidth / this.ActualHeight;
                }
                else
                {
                    grid.Width = grid.Height * WIDTH_ASPECT / HEIGHT_ASPECT;
                }
            }
        }
    }
}
