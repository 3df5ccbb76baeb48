/*
 * Holds a list of favorites (channels or commands, some with an image) and moves it between memory
 * and files. SaveFavorites writes the list as an XML part plus PNG image parts into a package
 * under the Favorites folder. LoadFavorites reads that package back, parsing the XML first and
 * then attaching image streams by path. ImportFavorites instead reads favorites from a cabinet
 * file named in an SBProfile.xml device/input entry. LoadSBProfile and SaveSBProfile bracket a
 * session: the profile is snapshotted on load, and on save any inputs missing from the file on
 * disk are copied back from the snapshot.
 */
using System;
using System.Text;
using System.IO.Packaging;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.ComponentModel;

using System.Xml;
using System.Collections;

using ObreVel.Utilities;
using ObreVel.Core;

namespace ObreVel.Favorites
{
    public class FavoritesBar:DependencyObject
    {
        /// <summary>
        /// LoadFavorites finds parts by these exact relationship types, so they must match what
        /// SaveFavorites writes.
        /// </summary>
        const String PackageRelationshipType = "http://schemas.microsoft.com/opc/2006/sample/document";
        const String ResourceRelationshipType = "http://schemas.microsoft.com/opc/2006/sample/required-resource";

        /// <summary>
        /// Packages live at Utils.GetLocationPath() + "/Favorites/" + name, and the XML part is
        /// always /Content/favorites.xml.
        /// </summary>
        static string  packagePath ="/Favorites/";
        static string documentPath = "Content/favorites.xml";

        private XmlElement xmlRootElement;

        public static DependencyProperty FavoritesListProperty = DependencyProperty.Register("FavoritesListProperty", typeof(FavoritesCollection), typeof(FavoritesBar));
        public static DependencyProperty SelectFavoriteProperty = DependencyProperty.Register("SelectFavorite", typeof(Favorite), typeof(FavoritesBar));

        public FavoritesCollection FavoritesList
        {
            get
            {
                return (FavoritesCollection)GetValue(FavoritesListProperty);
            }
            set
            {
                SetValue(FavoritesListProperty, value);
            }
        }
        public Favorite SelectFavorite
        {
            get
            {
               return (Favorite)GetValue(SelectFavoriteProperty);
            }
            set
            {
                SetValue(SelectFavoriteProperty, value);
            }
        }

        /// <summary>
        /// Without this the list would be null, since the property is registered without a default
        /// value.
        /// </summary>
        public FavoritesBar()
        {
            FavoritesList = new FavoritesCollection();
        }

        /// <summary>
        /// When path names an existing file, its bytes are copied into memory and rewound, so the
        /// file is closed at once and the favorite no longer depends on it. A missing file leaves
        /// BitmapStream unset.
        /// </summary>
        public void AddChannel(string caption, Favorite.FavoriteType type, bool isImage, int number, string description, string path)
        {
            Favorite fav = new Favorite();
            fav.Caption = caption;

            //set favarite as command or channel
            fav.Type = type;

            fav.IsImage = isImage;
            fav.Number = number;
            fav.Description = description;
            fav.ImagePath = path;

            if (File.Exists(fav.ImagePath))
            {
                using (FileStream inFile = new FileStream(fav.ImagePath, FileMode.Open, FileAccess.Read))
                {
                    fav.BitmapStream = new MemoryStream();
                    CryptoMemoryStream.CopyStream(inFile, fav.BitmapStream);
                }
            }

            FavoritesList.Add(fav);
        }

        public void LoadFavorites(string name)
        {

            // Cleared first, so a load replaces the current favorites instead of adding to them.
            Reset(); 

            string fileName = Utils.GetLocationPath() + packagePath + name;

            MemoryStream ms = new MemoryStream();
            Hashtable resources = new Hashtable();                            


            // A missing or unreadable package throws out of this method, which catches nothing.
            using (Package package = Package.Open(fileName,FileMode.Open,FileAccess.Read))
            {
                PackagePart documentPart = null;
                PackagePart imagePart = null;
                Uri documentUri = null;
                
                //find relations of type PackageRelationshipType
                foreach (PackageRelationship rel in package.GetRelationshipsByType(PackageRelationshipType))
                {
                    // The document relationship belongs to the package, so its target resolves
                    // against the root "/".
                    documentUri = PackUriHelper.ResolvePartUri(new Uri("/", UriKind.Relative), rel.TargetUri);
                    documentPart = package.GetPart(documentUri);
                    //Unpackage the xml
                    CryptoMemoryStream.CopyStream(documentPart.GetStream(), ms);

                    // With no document relationship, ms stays empty and XmlDocument.Load in
                    // ParseXml throws.
                    ms.Position=0;
                }

                //find relations of type ResourceRelationshipType for document part
                if (documentPart != null)
                {
                    Uri resourceUri = null;
                    MemoryStream resourceMS;
                    foreach (PackageRelationship rel in documentPart.GetRelationshipsByType(ResourceRelationshipType))
                    {
                        // Targets resolve against the XML part. For example, "../Images/a.png"
                        // from /Content/favorites.xml gives /Images/a.png, which is keyed as
                        // "Images/a.png" once the slash is trimmed; that is the ImagePath form
                        // SaveFavorites wrote. Duplicate targets keep the first stream.
                        resourceUri = PackUriHelper.ResolvePartUri(documentPart.Uri, rel.TargetUri);
                        imagePart = package.GetPart(resourceUri);
                        // Each image gets its own memory stream, so it stays readable after the
                        // package closes.
                        resourceMS = new MemoryStream();
                        CryptoMemoryStream.CopyStream(imagePart.GetStream(), resourceMS);
                        resourceMS.Position = 0;
                        if (!resources.ContainsKey(resourceUri.ToString().TrimStart(new Char[] {'/'})))
                            resources.Add(resourceUri.ToString().TrimStart(new Char[] {'/'}), resourceMS);
                    }
                }

                // Order matters: InsertResources walks the list that ParseXml has just filled.
                ParseXml(ms);
                InsertResources(resources);
            }          
        }

        /// <summary>
        /// Looks up each IsImage favorite by exact ImagePath. A path with no part leaves
        /// BitmapStream null, since a Hashtable returns null for a missing key.
        /// </summary>
        private void InsertResources(Hashtable images)
        {
            foreach(Favorite fav in FavoritesList)
            {
                if(fav.IsImage)
                {
                    fav.BitmapStream = (Stream)images[fav.ImagePath];
                }
            }

        }

        /// <summary>
        /// FileMode.Create replaces any existing file. The list is stored as UTF-8 XML plus one PNG
        /// part per distinct image path, and every IsImage favorite needs a decodable BitmapStream;
        /// encoding errors reach the caller.
        /// </summary>
        public void SaveFavorites(string name)
        {
            

            Uri resourceUri = PackUriHelper.CreatePartUri(new Uri(documentPath, UriKind.Relative));

            UTF8Encoding encoding = new UTF8Encoding();


            string fileName = Utils.GetLocationPath() + packagePath + name;

            using (Package package = Package.Open(fileName ,FileMode.Create))
            {
                PackagePart documentPart = package.CreatePart(resourceUri, "text/xml", CompressionOption.Normal);

                byte[] info = encoding.GetBytes(GenerateXml());
                using (MemoryStream infoStream = new MemoryStream(info))
                {
                    CryptoMemoryStream.CopyStream(infoStream, documentPart.GetStream());
                }

                package.CreateRelationship(documentPart.Uri, TargetMode.Internal, PackageRelationshipType);

                Uri resourceUriFolder;
                foreach (Favorite fav in FavoritesList)
                {
                    if (fav.IsImage)
                    {
                        // For example, ImagePath "Images/a.png" becomes part /Images/a.png.
                        resourceUriFolder = PackUriHelper.CreatePartUri(new Uri(fav.ImagePath, UriKind.Relative));
                        // Favorites sharing an image path get one part and one relationship, taken
                        // from the first such favorite.
                        if (!package.PartExists(resourceUriFolder))
                        {
                            PackagePart imagePart = package.CreatePart(resourceUriFolder, "image/png");
                            using (MemoryStream outStream = new MemoryStream())
                            {

                                // Images are re-encoded, so the stored part is PNG whatever format
                                // the stream held.
                                PngBitmapEncoder encoder = new PngBitmapEncoder();
                                encoder.Interlace = PngInterlaceOption.Off;
                                encoder.Frames.Add(BitmapFrame.Create(fav.BitmapStream));
                                encoder.Save(outStream);

                                outStream.Position = 0;

                                CryptoMemoryStream.CopyStream(outStream, imagePart.GetStream());
                            }

                            // "../" makes the target relative to /Content/, so it resolves back to
                            // /ImagePath, the key LoadFavorites builds.
                            documentPart.CreateRelationship(new Uri("../" + fav.ImagePath, UriKind.Relative), TargetMode.Internal, ResourceRelationshipType);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Only the element's markup is returned, with no XML declaration. IsImage is written as
        /// lower-case "true"/"false" and any non-channel type as "command", the exact values
        /// ParseXml checks.
        /// </summary>
        private string GenerateXml()

        {
            XmlDocument doc = new XmlDocument();


            xmlRootElement = doc.CreateElement("Favorites");
            foreach (Favorite fav in FavoritesList)
            {
                XmlElement pItem = xmlRootElement.OwnerDocument.CreateElement("Item");
                xmlRootElement.AppendChild(pItem);

                pItem.SetAttribute("Number", fav.Number.ToString());
                pItem.SetAttribute("Caption", fav.Caption);
                pItem.SetAttribute("IsImage", fav.IsImage ? "true" : "false");
                pItem.SetAttribute("Type", fav.Type == Favorite.FavoriteType.channel ? "channel" : "command");
                pItem.SetAttribute("Image", fav.ImagePath);
                pItem.SetAttribute("Description", fav.Description);
            }

            return (xmlRootElement.OuterXml);

        }

        /// <summary>
        /// Adds one favorite per root child named Item, in document order, and ignores other
        /// children. IsImage is true only for "true", and Type is channel only for "channel". Image
        /// streams are attached later.
        /// </summary>
        private int ParseXml(System.IO.Stream xmlStream) 
        {

            XmlDocument doc = new XmlDocument();
            // With no resolver, external references such as a DTD are not fetched.
            doc.XmlResolver = null;
            doc.Load(xmlStream);

            XmlNode root = doc.DocumentElement;
            XmlNodeList nodes = root.ChildNodes;
            int rc = 0;

            foreach (XmlNode node in nodes)
            {
                string tag = node.Name;
                if (tag == "Item")
                {

                    Favorite item = new Favorite();

                    item.Caption = XamlHelpers.GetXmlAttribute(node, "Caption");
                    item.Type = XamlHelpers.GetXmlAttribute(node, "Type") == "channel" ? Favorite.FavoriteType.channel : Favorite.FavoriteType.command;
                    item.IsImage = XamlHelpers.GetXmlAttribute(node, "IsImage") == "true" ? true : false;
                    item.Number = XamlHelpers.ParseInt(XamlHelpers.GetXmlAttribute(node, "Number"));
                    item.Description = XamlHelpers.GetXmlAttribute(node, "Description");


                    item.ImagePath = XamlHelpers.GetXmlAttribute(node, "Image");


                    FavoritesList.Add(item);
                }
            }

            return (rc);
        }

        public void Reset()
        {
            FavoritesList.Clear();
        }


        /// <summary>
        /// The cabinet is found through SBProfile.xml by finderID and inputID and read from
        /// playerPath\Favorites. Every error is swallowed, so on failure the list is empty or holds
        /// only the items parsed before the error.
        /// </summary>
        public void ImportFavorites(string playerPath,string finderID, string inputID)
        {

            string favFileName="library.xml";
            //find if there is  a profile for this final+inputid
            //find what is the favarite file name
            Reset();

            string fileNamePath = GetFavoritesFileName(playerPath + "\\SBProfile.xml",finderID, inputID);
            // With no name found, this path is the Favorites folder itself; File.Exists is false
            // for a directory, so the method returns.
            if (!File.Exists(playerPath + "\\Favorites\\" + fileNamePath))
                return; 
            try
            {
               
                if (CabinetLibrary.OpenCabinet(playerPath + "\\Favorites\\" + fileNamePath))
                {
                    try
                    {

                        CabinetLibrary.AStream aStreamFavs = new CabinetLibrary.AStream(CabinetLibrary.GetFileStream(favFileName));
                        MemoryStream ms = new MemoryStream();
                        CryptoMemoryStream.CopyStream(aStreamFavs, ms);

                        // Parsed while the cabinet is still open, because ParseSpfXml also reads
                        // images from it. The finally closes it either way.
                        ParseSpfXml(ms);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        CabinetLibrary.CloseCabinet();
                    }
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// Like ParseXml, but with lower-case attribute names, "is.image" and an extra "id". It
        /// copies image bytes from the cabinet, so it must run between OpenCabinet and
        /// CloseCabinet.
        /// </summary>
        private int ParseSpfXml(System.IO.Stream xmlStream)
        {

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(xmlStream);

            XmlNode root = doc.DocumentElement;
            XmlNodeList nodes = root.ChildNodes;
            int rc = 0;

            foreach (XmlNode node in nodes)
            {
                string tag = node.Name;
                if (tag == "Item")
                {

                    Favorite item = new Favorite();

                    item.Id= XamlHelpers.GetXmlAttribute(node,"id");
                    item.Caption = XamlHelpers.GetXmlAttribute(node, "caption");
                    item.Type = XamlHelpers.GetXmlAttribute(node, "type") == "channel" ? Favorite.FavoriteType.channel : Favorite.FavoriteType.command;
                    item.IsImage = XamlHelpers.GetXmlAttribute(node, "is.image") == "true" ? true : false;
                    item.Number = XamlHelpers.ParseInt(XamlHelpers.GetXmlAttribute(node, "number"));
                    item.Description = XamlHelpers.GetXmlAttribute(node, "description");
                    item.ImagePath = XamlHelpers.GetXmlAttribute(node, "image");

                    if (item.IsImage && item.ImagePath.Length > 0)
                    {
                        CabinetLibrary.AStream imagestream = new CabinetLibrary.AStream(CabinetLibrary.GetFileStream(item.ImagePath));
                        item.BitmapStream = new MemoryStream();
                        CryptoMemoryStream.CopyStream(imagestream, item.BitmapStream);
                    }


                    FavoritesList.Add(item);
                }
            }

            return (rc);
        }


        /// <summary>
        /// Note the different case of the two attribute names, id and ID. Returns an empty string
        /// when the profile is missing, fails to load or has no matching Input.
        /// </summary>
        private string GetFavoritesFileName(string profilePath ,string finderID, string inputID)
        {
            string fileName = string.Empty;

            if (!File.Exists(profilePath))
                return fileName;

            XmlDocument xmlSBProfile = new XmlDocument();
            xmlSBProfile.XmlResolver = null;
            try
            {
                xmlSBProfile.Load(profilePath);
            }
            catch
            {
                return fileName;
            }
             


            string xpath = string.Format("SBProfile/DeviceDB/Device[@id=\"{0}\"]/Input[@ID=\"{1}\"]", finderID, inputID);
            XmlNode inputNode = xmlSBProfile.SelectSingleNode(xpath);

            if (inputNode != null)
            {
                fileName=XamlHelpers.GetXmlAttribute(inputNode, "FvrName");
            }

            return fileName;
        }



        //load a merged SB profile. So that opening and closing this player will not lose the settings of other players. 
        XmlDocument sbProfile;

        /// <summary>
        /// On a load failure the snapshot is an empty document, which later merges nothing.
        /// </summary>
        public void LoadSBProfile(string profilePath)
        {
            sbProfile = new XmlDocument();
            sbProfile.XmlResolver = null;
            try
            {
                sbProfile.Load(profilePath);
            }
            catch
            {
            }

        }

        /// <summary>
        /// If the file cannot be loaded, nothing is saved.
        /// </summary>
        public void SaveSBProfile(string profilePath)
        {
            //merge profilePath with existing sbProfile


            //load profile file
            XmlDocument fileProfile = new XmlDocument();
            fileProfile.XmlResolver = null;
            try
            {
                fileProfile.Load(profilePath);


                XmlDocument mergedProfile = AppendInputSettingsToSBProfile(fileProfile);

                //save merged profile
                mergedProfile.Save(profilePath);
            }
            catch
            {
            }

        }

        /// <summary>
        /// Works in place on sourceProfile, and the file wins on conflicts. Only snapshot devices
        /// whose id exists in the file are used, and a snapshot child is copied only when that
        /// device has no Input with its ID. Only the attributes are copied. For example, snapshot
        /// device A with inputs 1 and 2 against file device A with input 1 appends input 2.
        /// </summary>
        private XmlDocument AppendInputSettingsToSBProfile(XmlDocument sourceProfile)
        {
            // SaveSBProfile was never preceded by LoadSBProfile, so the file is returned
            // unchanged.
            if (sbProfile == null)
                return sourceProfile;

            XmlNodeList devices = sbProfile.SelectNodes("SBProfile/DeviceDB/Device");
            foreach (XmlNode device in devices)
            {
                //locate such deviceNode within sourceProfile
                string xpath = string.Format("SBProfile/DeviceDB/Device[@id=\"{0}\"]", XamlHelpers.GetXmlAttribute(device, "id"));
                XmlNode deviceNode = sourceProfile.SelectSingleNode(xpath);
                if (deviceNode != null)
                {
                    XmlNodeList inputNodes = device.ChildNodes;
                    foreach (XmlNode inputNode in inputNodes)
                    {
                        //check if sourceProfile has such Input
                        xpath = string.Format("Input[@ID=\"{0}\"]", XamlHelpers.GetXmlAttribute(inputNode, "ID"));
                        if (deviceNode.SelectSingleNode(xpath) == null)
                        {
                            //this Input is not in the source profile - append it
                            XmlElement input = deviceNode.OwnerDocument.CreateElement("Input");
                            deviceNode.AppendChild(input);
                            foreach (XmlAttribute attr in inputNode.Attributes)
                            {
                                input.SetAttribute(attr.Name, attr.Value);
                            }
                        }
                    }
                }
            }

            return sourceProfile;
        }
    }
}
