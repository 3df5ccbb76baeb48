/*
 * Replaces a resource dictionary's merged skin dictionaries with the XAML files of a skin folder,
 * merged in a fixed order, and points its PathConverter at that folder.
 */
using System;
using System.IO;
using System.Windows;
using ObreVel.Converters;


namespace ObreVel.Managers
{
    public class SkinManager
    {
        /// <summary>
        /// GlobalSkinDir is joined to file names by plain concatenation, so it must end with a
        /// separator. In WPF, later merged dictionaries take precedence, so load order decides
        /// whose keys win. An error shows a message naming the file being loaded and keeps the
        /// dictionaries merged so far.
        /// </summary>
        public void SetSkin(string GlobalSkinDir, ResourceDictionary resourceDictionary)
        {
            string currentDir = GlobalSkinDir;
            try
            {
                resourceDictionary.MergedDictionaries.Clear();

                // The indexer gives null for a missing key, which skips the update; an entry of
                // another type throws and ends in the message box.
                PathConverter pathConverter = (PathConverter)resourceDictionary["PathConverter"];
                if (pathConverter != null)
                    pathConverter.globalPath = GlobalSkinDir;


                if (File.Exists(GlobalSkinDir + "SkinConfig"))
                {
                    // One file name per line, merged in line order; lines naming missing files are
                    // skipped.
                    string[] sResources = System.IO.File.ReadAllLines(GlobalSkinDir + "SkinConfig");
                    for (int i = 0; i < sResources.Length; ++i)
                    {
                        if (File.Exists(GlobalSkinDir + sResources[i]))
                        {
                            currentDir = GlobalSkinDir + sResources[i];
                            ResourceDictionary rd = new ResourceDictionary();
                            rd.Source = new Uri(GlobalSkinDir + sResources[i]);
                            resourceDictionary.MergedDictionaries.Add(rd);
                        }
                    }


                }
                else //just load every XAML file
                {
                    // DefaultProperty.xaml is merged first so every other file can override its
                    // keys; the rest follow GetFiles order.
                    string[] res = System.IO.Directory.GetFiles(GlobalSkinDir, "*.xaml");
                    //make a list which needs to be first.
                    for (int i = 0; i < res.Length; ++i)
                    {
                        if (res[i].Contains("DefaultProperty.xaml"))
                        {

                            currentDir = res[i];
                            ResourceDictionary rd = new ResourceDictionary();
                            rd.Source = new Uri(res[i]);
                            resourceDictionary.MergedDictionaries.Add(rd);


                        }
                    }
                    //next the rest
                    for (int i = 0; i < res.Length; ++i)
                    {
                        if (  !res[i].Contains("DefaultProperty.xaml"))
                        {

                            currentDir = res[i];
                            ResourceDictionary rd = new ResourceDictionary();
                            rd.Source = new Uri(res[i]);
                            resourceDictionary.MergedDictionaries.Add(rd);


                        }
                    }
                }

            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(currentDir + " : " + e.Message);
            }

        }

        public void SetSkin(string GlobalSkinDir)
        {
            SetSkin(GlobalSkinDir, Application.Current.Resources);
        }
    }
}
