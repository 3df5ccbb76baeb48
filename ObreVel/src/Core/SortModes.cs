/*
 * Fixed, bindable list of four sort choices, each a BaseSelectItem built from a label and a
 * description; only the name choice carries a description text.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows;
using System.Xml.Serialization;
using ObreVel.Controls;


namespace ObreVel.Core
{
    public class SortModes : ObservableCollection<BaseSelectItem>
    {
        public SortModes() : base()
        {
            Add(new BaseSelectItem("Name", "Sort by name"));
            Add(new BaseSelectItem("Last watched", ""));
            Add(new BaseSelectItem("Type", ""));
            Add(new BaseSelectItem("Location", ""));
        }
    }
}
