/*
 * A user control that shows an infrared remote skin and turns clicks on its buttons into
 * RemoteEvent notifications carrying each button's command code. Initialize opens the remote
 * database for a device, selects a remote and loads that remote's encrypted skin into the
 * control's resources. When the template is applied, a fresh copy of it is walked to find named
 * buttons. The applied buttons with the same names then get click handlers, command codes,
 * geometry and tooltips. Initialize has to run before the template is applied, because button
 * setup queries the selected remote.
 */
using RCXamlSkinGen.RemoteDB;
using ObreVel.Core;
using ObreVel.Managers;
using SlingSDK.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ObreVel.Controls
{
    public class RemoteControl : UserControl
    {
        /// <summary>
        /// Raised from RemoteButtonClick with the clicked button's command code and Id, and only
        /// when a handler is attached.
        /// </summary>
        public event RemoteEventHandler RemoteEvent;
        static RemoteControl()
        {
            // Makes WPF look up the default style keyed by this type rather than the base
            // UserControl's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RemoteControl), new FrameworkPropertyMetadata(typeof(RemoteControl)));
        }

        /// <summary>
        /// Holds the first applied RemoteButton with Id id.remote.channel.number found during
        /// template processing. SetChannelNumber does nothing while it is null.
        /// </summary>
        private RemoteButton channelNumberButton = null;
        private System.Windows.Controls.Panel mainGrid = null;

        /// <summary>
        /// Native size is copied from Height and Width at the end of OnApplyTemplate.
        /// GetRemoteImageBrush renders nothing unless both values are above zero.
        /// </summary>
        public int NativeWidth { get { return _width; } set { _width = value; } }
        private int _width = 0;
        public int NativeHeight { get { return _height; } set { _height = value; } }
        private int _height = 0;

        #region Initializing the RemoteDB COM objects
        private RemoteDB remoteDB;
        private AVRemoteControl remote;

        /// <summary>
        /// Returns false without touching the database or the skin when remoteDir does not exist.
        /// Otherwise the result is that of RemoteDB.Initialize, and the remote's skin is applied
        /// whether or not initialization succeeded.
        /// </summary>
        public bool Initialize(string remoteDir, string blasterID, string deviceType, string deviceBrand, string IRCode)
        {
            bool bRetVal = false;
            if (Directory.Exists(remoteDir))
            {
                remoteDB = new RemoteDB();
                remote = new AVRemoteControl();
                bRetVal = remoteDB.Initialize(remoteDir, blasterID, deviceType, deviceBrand, IRCode);
                if (bRetVal == true)
                {
                    //Select the remote and namespace attached to the current input
                    bool retVal = remoteDB.SelectRemoteControl("NotPrefered", ref remote);
                }
                ApplyEncryptedSkin(remote.GetSkinName());
            }
            return bRetVal;
        }

        /// <summary>
        /// Finds the current input through the application resource IxdarelDirectory, only when
        /// that directory and its current Ixdarel are both present, and reads the input's
        /// IrSetupCode list.
        /// </summary>
        private void CheckingSupportedCommandsOnBox(ref AVRemoteControl remote)
        {
            SlingSDK.Core.Input currentInput = null;
            IxdarelXAML CurrentIxdarelXAML = null;
            TalneVioXAML ixdarelDirectoryXAML = (TalneVioXAML)Application.Current.Resources["IxdarelDirectory"];
            if (ixdarelDirectoryXAML != null && ixdarelDirectoryXAML.CurrentIxdarel != null)
            {
                CurrentIxdarelXAML = ixdarelDirectoryXAML.CurrentIxdarel;
                currentInput = CurrentIxdarelXAML.Ixdarel.Inputs.CurrentInput;
            }

            if (currentInput != null)
            {
                List<string> supportedCommands = currentInput.IrSetupCode;
            }
        }
        #endregion Initializing the RemoteDB COM objects

        #region ApplyingSkins
        /// <summary>
        /// Applies the remote skin stored in the .rcx package.
        /// </summary>
        /// <param name="remoteSkin"></param>
        private void ApplySkin(string remoteSkin)
        {
            // The dictionaries are cleared first, so a missing .rcx file, or a package with no
            // Skin.xaml part, leaves the control with no skin rather than the previous one.
            this.Resources.MergedDictionaries.Clear();

            string obreVelPath = Utilities.Utils.GetLocationSDKPath() + "\\";
            string rcxFilePath = obreVelPath + @"Remotes\" + remoteSkin + ".rcx";
            string skinFilename = "Skin.xaml";

            if (File.Exists(rcxFilePath) == true)
            {
                using (Package package = Package.Open(rcxFilePath, FileMode.Open, FileAccess.Read))
                {
                    PackagePart skinStylesPart = null;
                    // Package parts are addressed by package-relative URIs, so the skin must be
                    // stored at the package root as /Skin.xaml.
                    if (package.PartExists(new Uri("/" + skinFilename, UriKind.Relative)))
                    {
                        skinStylesPart = package.GetPart(new Uri("/" + skinFilename, UriKind.Relative));
                        MemoryStream skinStylesMemoryStream = new MemoryStream();
                        Utilities.CryptoMemoryStream.CopyStream(skinStylesPart.GetStream(), skinStylesMemoryStream);
                        // XamlReader.Load reads from the stream's current position, which
                        // CopyStream sets back to the start.
                        ResourceDictionary resourceDictionarySkin = (ResourceDictionary)XamlReader.Load(skinStylesMemoryStream);

                        this.Resources.MergedDictionaries.Add(resourceDictionarySkin);
                    }
                }
            }

        }

        private void ApplyEncryptedSkin(string remoteSkin)
        {
            this.Resources.MergedDictionaries.Clear();

            string obreVelPath = Utilities.Utils.GetLocationSDKPath() + "\\";
            // For example, a skin named X resolves to SlingSDK\Remotes\X.rcx.enc under the
            // executable's directory.
            string rcxFilePath = obreVelPath + @"Remotes\" + remoteSkin + ".rcx.enc";
            string skinFilename = "Skin.xaml";

            if (File.Exists(rcxFilePath) == true)
            {
                using FileStream fileStream = new FileStream(rcxFilePath, FileMode.Open, FileAccess.Read);
                using MemoryStream memoryStream = new MemoryStream();
                // The whole package is decrypted into memory, so Package.Open reads the decrypted
                // package from that stream rather than from the file.
                Utilities.CryptoMemoryStream.DecryptStream(fileStream, memoryStream, "<skin-password>");
                
                using (Package package = Package.Open(memoryStream))
                {
                    PackagePart skinStylesPart = null;
                    if (package.PartExists(new Uri("/" + skinFilename, UriKind.Relative)))
                    {
                        skinStylesPart = package.GetPart(new Uri("/" + skinFilename, UriKind.Relative));
                        MemoryStream skinStylesMemoryStream = new MemoryStream();
                        Utilities.CryptoMemoryStream.CopyStream(skinStylesPart.GetStream(), skinStylesMemoryStream);
                        ResourceDictionary resourceDictionarySkin = (ResourceDictionary)XamlReader.Load(skinStylesMemoryStream);

                        this.Resources.MergedDictionaries.Add(resourceDictionarySkin);
                    }
                }
                // The package is disposed at the end of its block first. These calls then close
                // the streams, which the using declarations dispose again at method end.
                memoryStream.Close();
                fileStream.Close();
            }
        }
        #endregion ApplyingSkins

        #region BuildingSkins
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();


            // LoadContent builds a separate new instance of the template's tree. That copy is
            // walked only to learn element names; the handlers are attached to the applied
            // elements that GetTemplateChild returns.
            if (Template.HasContent == true)
            {
                DependencyObject templateRoot = Template.LoadContent();

                ProcessTemplateObject(templateRoot);

            }
            NativeHeight = (int)this.Height;
            NativeWidth = (int)this.Width;
        }

        void ProcessTemplateObject(DependencyObject fe)
        {
            // The branches are tested in this order and only the first match runs. Only panels and
            // content controls are descended into, so buttons under any other kind of element are
            // left unwired.
            if (fe is Button)
            {
                Button b = (fe as Button);
                Button buttonElement = this.GetTemplateChild(b.Name) as Button;
                if (buttonElement != null)
                    buttonElement.Click += new RoutedEventHandler(ButtonClick);
            }
            else if (fe is RemoteButton)
            {
                RemoteButton b = (fe as RemoteButton);
                // Do Remote Button specific things
                RemoteButton remoteButtonElement = this.GetTemplateChild(b.Name) as RemoteButton;

                if (remoteButtonElement != null)
                {
                    remoteButtonElement.Click += new RoutedEventHandler(RemoteButtonClick);
                    // get command code
                    uint nCode = 0;
                    // This call uses remote, so Initialize must already have set it. A code of 0
                    // marks a button with no command: it is disabled below and gets no tooltip.
                    remote.GetIRKey(remoteButtonElement.Id, ref nCode);
                    remoteButtonElement.RemoteCommand = (int)nCode;


                    //Bind the button's path to the resource for the path element in the RemoteButton that matches the name of this RemoteButton
                    Geometry resource = this.TryFindResource(b.Name) as Geometry;
                    // The geometry comes from a resource keyed by the button's name, which
                    // TryFindResource searches for up the resource chain, including the merged
                    // skin dictionary.
                    if (resource != null)
                    {
                        remoteButtonElement.SetGeometry(resource, (int)remoteButtonElement.Width, (int)remoteButtonElement.Height);
                    }
                    remoteButtonElement.ToolTip = null;
                    if (remoteButtonElement.RemoteCommand > 0)
                    {
                        AVRemoteControl.SCmdInfo cmdInfo = new AVRemoteControl.SCmdInfo();
                        remote.GetCommandInfo(remoteButtonElement.Id, ref cmdInfo);
                        String strTooltip = cmdInfo.strName;
                        String strShortcut = cmdInfo.strShortcut;
                        remoteButtonElement.SetToolTip(strTooltip);
                    }
                    else
                        remoteButtonElement.IsEnabled = false;

                    // The null check keeps the first matching button when the template holds more
                    // than one.
                    if (remoteButtonElement.Id == "id.remote.channel.number" && channelNumberButton == null)
                    {
                        channelNumberButton = remoteButtonElement;
                    }
                }
            }
            else if (fe is Panel)
            {
                Panel p = (fe as Panel);
                for (int i = 0; i < p.Children.Count; i++)
                {
                    ProcessTemplateObject(p.Children[i]);
                }

                if (p.Name == "mainGrid")
                {
                    mainGrid = p;
                }
            }
            else if (fe is ContentControl)
            {
                ContentControl c = (fe as ContentControl);
                if (c.Content != null)
                {
                    if (c.Content is DependencyObject)
                        ProcessTemplateObject(c.Content as DependencyObject);
                }
            }
        }
        #endregion BuildingSkins

        #region BehavioralMethods
        void RemoteButtonClick(object sender, RoutedEventArgs e)
        {
            if (RemoteEvent != null)
            {
                // Source is cast to RemoteButton because only RemoteButton elements get this
                // handler.
                RemoteEventArgs args = new RemoteEventArgs(((RemoteButton)e.Source).RemoteCommand, ((RemoteButton)e.Source).Id);
                RemoteEvent(this, args);
            }
        }

        void ButtonClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Get the IR Key Code for a particular RemoteDB Command.
        /// </summary>
        /// <param name="commandName">The RemoteDB Command (e.g. RC_TV_POWER_TOGGLE, RC_CABLE_GUIDE_SELECT</param>
        /// <returns>The IR Blaster key (e.g. IRKEY_CABLESATELLITE_POWERTOGGLE, IRKEY_CABLESATELLITE_SELECT</returns>
        public uint GetIRKeyCode(string commandName)
        {
            // The key stays 0 when Initialize has not set remote; otherwise GetIRKey writes the
            // key into it.
            uint keyCode = 0;

            if (remote != null)
            {
                remote.GetIRKey(commandName, ref keyCode);                
            }

            return keyCode;
        }


        public void SetChannelNumber(int num)
        {
            if (channelNumberButton != null)
                channelNumberButton.SetText(num.ToString());
        }
        #endregion BehavioralMethods

        #region Save Image Method
        public ImageBrush GetRemoteImageBrush()
        {
            ImageBrush remoteImageBrush = null;
            if (NativeWidth > 0 && NativeHeight > 0)
            {
                RenderTargetBitmap bmp = new RenderTargetBitmap(NativeWidth, NativeHeight, 0, 0, PixelFormats.Pbgra32);

                //Utility for rendering controls to RenderTargetBitmaps
                this.Measure(new Size(NativeWidth, NativeHeight));
                // Measure and Arrange at the native size lay the control out to fill the bitmap
                // exactly before it is rendered.
                this.Arrange(new Rect(0, 0, NativeWidth, NativeHeight));
                bmp.Render(this);
                bmp.Freeze();

                remoteImageBrush = new ImageBrush(bmp);
                TransformGroup tfg = new TransformGroup();
                // These transforms work in brush-relative coordinates. Scaling by -1 flips y, then
                // shifting by 1 brings it back into the 0 to 1 range: y 0.25 becomes -0.25, then
                // 0.75. The image is therefore drawn upside down.
                tfg.Children.Add(new ScaleTransform(1, -1));
                tfg.Children.Add(new TranslateTransform(0, 1));
                remoteImageBrush.RelativeTransform = tfg;
            }

            return remoteImageBrush;
        }

        #endregion Save Image Method
    }
}
