/*
 * Hosts a RemoteControl from the markup and switches between a flat box (remoteBox) and a 3D
 * viewport (remote3D) as the ShowRemote check box changes. The constructor finds the remote and
 * the RemoteShowing storyboard by name and hooks their events. InitRemote must be called next: it
 * loads the remote, sizes both views to its native size and picks the starting view. On uncheck,
 * the remote's current image is copied onto the 3D plane and the 3D view replaces the box. When
 * the showing storyboard completes while the box is checked, the flat box returns.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using System.Xml;
using System.IO;
using ObreVel.Utilities;

namespace ObreVel.Controls
{
    public partial class RemoteControl3D : UserControl
    {

        #region Constants

        /// <summary>
        /// Scale applied to the native size when sizing remote3D; at 1.0 both views are the same
        /// size.
        /// </summary>
        private const double viewportZoom = 1.0;

        #endregion

        #region Private Members

        private RemoteControl _remote;

		/// <summary>
		/// Same check box as ShowRemote, assigned in the constructor and read when the showing
		/// storyboard completes.
		/// </summary>
		public CheckBox showRemote;
        private double _remoteWidthMin;
        private double _remoteWidthMax;
        private double _remoteHeightMin;
        private double _remoteHeightMax;
        string remoteDBPath;

        #endregion
        #region Public Properties

        public RemoteControl Remote
        {
            get
            {
                return _remote;
            }
        }
        
        public double RemoteWidthMin
        {
            get
            {
                return _remoteWidthMin;
            }
            set
            {
                _remoteWidthMin = value;
            }
        }

        public double RemoteWidthMax
        {
            get
            {
                return _remoteWidthMax;
            }
            set
            {
                _remoteWidthMax = value;
            }
        }

        public double RemoteHeightMin
        {
            get
            {
                return _remoteHeightMin;
            }
            set
            {
                _remoteHeightMin = value;
            }
        }

        public double RemoteHeightMax
        {
            get
            {
                return _remoteHeightMax;
            }
            set
            {
                _remoteHeightMax = value;
            }
        }

        #endregion

        #region Constructor Section
        public RemoteControl3D(string remotePath)
        {
            // Required to initialize variables
            InitializeComponent();
            
            //get remote object
            _remote = (RemoteControl) FindName("remoteObject");
           
            //store path to db
            remoteDBPath = remotePath;
            
            Storyboard sb = (Storyboard)FindName("RemoteShowing");

            // The storyboard must exist in the markup under this name, or the cast result is null
            // and this line throws.
            sb.Completed += new EventHandler(RemoteShowingCompleted);
            
            this.showRemote = this.ShowRemote;
            ShowRemote.Unchecked += new System.Windows.RoutedEventHandler(RemoteHidingStarted);
        }

        #endregion

        #region Event Handlers

        private void ApplySkin(string remoteSkin)
        {
            // Clearing first keeps skins from stacking, and a missing Skin.xaml leaves no skin
            // merged at all.
            this.Resources.MergedDictionaries.Clear();

            string baseSdkPath = Utils.GetLocationSDKPath() + "\\";
            // The path is the SDK folder, then Remotes, the skin name and Skin.xaml.
            string skinFullPath = baseSdkPath + "Remotes\\" + remoteSkin + "\\Skin.xaml";

            if (File.Exists(skinFullPath))
            {
                string xamlString = File.ReadAllText(skinFullPath);

                StringReader stringReader = new StringReader(xamlString);
                XmlReader xmlReader = XmlReader.Create(stringReader);
                ResourceDictionary skin = (ResourceDictionary)XamlReader.Load(xmlReader);

                this.Resources.MergedDictionaries.Add(skin);
            }
        }
        
        public void InitRemote(string remoteConfigString, bool visible)
        {
            try
            {
                string manufacturer = "UEI";
                // The config string is read as location.name.version with missing parts left
                // empty: "A.B" gives location A, name B and an empty version. The manufacturer is
                // fixed.
                string[] configArray = remoteConfigString.Split('.');

                string location = "";
                if (configArray.Length > 0)
                {
                    location = configArray[0];
                }

                string remoteName = "";
                if (configArray.Length > 1)
                {
                    remoteName = configArray[1];
                }

                string remoteVersion = "";
                if (configArray.Length > 2)
                {
                    remoteVersion = configArray[2];
                }


                _remote.Initialize(remoteDBPath, manufacturer, location, remoteName, remoteVersion);

                // The template is applied before NativeWidth and NativeHeight are read.
                _remote.ApplyTemplate();

                RemoteWidthMax = _remote.NativeWidth;
                RemoteHeightMax = _remote.NativeHeight;

                this._remote.Width = RemoteWidthMax;
                this._remote.Height = RemoteHeightMax;

                this.remoteBox.Child = this._remote;
                this.remoteBox.Width = RemoteWidthMax;
                this.remoteBox.Height = RemoteHeightMax;

                this.remote3D.Width = RemoteWidthMax * viewportZoom;
                this.remote3D.Height = RemoteHeightMax * viewportZoom;

                if (visible == true)
                {
                    this.ShowRemote.IsChecked = true;
                    remoteBox.Visibility = Visibility.Visible;
                    remote3D.Visibility = Visibility.Hidden;
                }
                else
                {
                    this.ShowRemote.IsChecked = false;
                    remoteBox.Visibility = Visibility.Hidden;
                    remote3D.Visibility = Visibility.Visible;
                    // When hidden, the 3D view is shown at 0x0, so nothing of the remote takes up
                    // visible space.
                    remote3D.Width = 0;
                    remote3D.Height = 0;
                }
            }
            catch (System.Exception e)
            {
                // Any failure, a null config string included, is shown in a message box, and the
                // method returns normally with the remote partly set up.
                MessageBox.Show(e.ToString());
            }
        }

        private void RemoteShowingCompleted(object sender, EventArgs e)
        {
            if (showRemote.IsChecked == true)
            {
				remoteBox.Visibility = Visibility.Visible;
				remote3D.Visibility = Visibility.Hidden;
            }
        }

        private void RemoteHidingStarted(object sender, EventArgs e)
        {
            // Update image send to 3D
            DiffuseMaterial mat = new DiffuseMaterial(_remote.GetRemoteImageBrush());

            // Snapshots the remote's current look into the plane's material, so the 3D view shows
            // what the box showed.
            Plane.Material = mat;

            // Copying the opacity keeps the swap from the box to the 3D view from jumping visibly.
            this.remote3D.Opacity = this.remoteBox.Opacity;
            this.remote3D.Visibility = Visibility.Visible;
            this.remoteBox.Visibility = Visibility.Hidden;
        }
        #endregion
    }
}
