using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace ObreVel.Controls
{
    /// <summary>
    /// Rich text box that paints the background of every selection red.
    /// </summary>
    public class ColorRichTextBox : System.Windows.Controls.RichTextBox
    {
        ///<summary>Raises the System.Windows.Controls.Primitives.TextBoxBase.SelectionChanged event.</summary>
        ///
        ///<param name="e">  An System.Windows.RoutedEventArgs that contains the event data. This event data must contain the identifier for the System.Windows.Controls.Primitives.TextBoxBase.SelectionChanged event.</param> 
        #region protected override void OnSelectionChanged(RoutedEventArgs e)
        protected override void OnSelectionChanged(RoutedEventArgs e)
        {
            base.OnSelectionChanged(e);

            TextPointer start = Selection.Start;
            TextPointer end = Selection.End;

            // An empty selection gives an empty range, so nothing is coloured; colour stays after
            // the selection moves.
            TextRange range = new TextRange(start, end);

            range.ApplyPropertyValue(TextElement.BackgroundProperty, Brushes.Red);


        }
        #endregion
    }
}
