/*
 * A one-way WPF value converter that turns a path naming a remote and a button into a bitmap read
 * from that remote's encrypted package. It decrypts Remotes\<remote>.rcx.enc under the SDK folder
 * into memory, opens the result as a package, copies the button's part out and loads it as a
 * BitmapImage. If the file or part is missing, or loading fails, it returns an empty BitmapImage
 * rather than an error.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Data;
using System.Globalization;

using System.IO.Packaging;

using ObreVel.Utilities;

namespace ObreVel.Converters
{
    public class RemoteBitmapExtractor:IValueConverter
    {
        /// <summary>
        /// Root folder ending in a backslash; it is filled from Utils.GetLocationSDKPath on the
        /// first Convert unless it was set beforehand.
        /// </summary>
        public string globalPath;

        private delegate void LoadBitmap();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (globalPath == null)
            {
                globalPath = Utils.GetLocationSDKPath() + "\\";
            }

            string path = (string)value;
            // Drops a fixed eight-character prefix, then splits at the first slash:
            // "TV1\Power.png" after the prefix gives remote "TV1", part "Power.png" and package
            // Remotes\TV1.rcx.enc.
            path = path.Remove(0, 8);
            path = path.Replace("\\", "/");
            string remoteName = path.Substring(0, path.IndexOf("/"));
            string buttonName = path.Substring(remoteName.Length + 1);
            string pkgPath = globalPath + "Remotes\\" + remoteName + ".rcx.enc";

            BitmapImage bi = new BitmapImage();
            if (File.Exists(pkgPath))
            {
                using FileStream encryptedFileStream = new FileStream(pkgPath, FileMode.Open, FileAccess.Read);
                using MemoryStream decryptedTempStream = new MemoryStream();

                CryptoMemoryStream.DecryptStream(encryptedFileStream, decryptedTempStream, "ENCRYPTION_KEY_PLACEHOLDER");
                using (Package pkg = Package.Open(decryptedTempStream))
                {
                    PackagePart packagePart = null;

                    if (pkg.PartExists(new Uri("/" + buttonName, UriKind.Relative)))
                    {
                        packagePart = pkg.GetPart(new Uri("/" + buttonName, UriKind.Relative));

                    }

                    try
                    {
                        // The part's bytes are copied to a separate stream, and OnLoad makes
                        // EndInit read them at once, so the bitmap does not need the package to
                        // stay open.
                        Stream fromStr = new MemoryStream();
                        CryptoMemoryStream.CopyStream(packagePart.GetStream(), fromStr);

                        bi.BeginInit();
                        bi.CacheOption = BitmapCacheOption.OnLoad;
                        bi.StreamSource = fromStr;
                        bi.EndInit();
                    }
                    catch
                    { 
                    }
                }
                decryptedTempStream.Close();
                encryptedFileStream.Close();
            }
            return bi;
        }

       

        public Object ConvertBack(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
