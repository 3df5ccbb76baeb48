/*
 * A page that lists favorites and reports the one the user picks. It takes the shared FavoritesBar
 * from application resources at construction and hooks the list's selection once the template is
 * applied. On a pick, it stores the favorite as the bar's SelectFavorite, raises FavoriteEvent,
 * then clears the list selection.
 */
using System.Windows;
using System.Windows.Controls;

using ObreVel.Favorites;
using ObreVel.Managers;

namespace ObreVel.Pages
{
    public class PageFavoriteDirectory : PageBase
    {
        FavoritesBar favoritesBar;
        public FavoritesBar FavoritesBar
        {
            get
            {
                return favoritesBar;
            }
        }

        public event FavoriteEventHandler FavoriteEvent;
        private void RaiseFavoriteEvent(Favorite favorite)
        {
            if (FavoriteEvent != null)
            {
                FavoriteEvent(this, favorite);
            }
        }

        public PageFavoriteDirectory()
        {
            favoritesBar = Application.Current.Resources["FavoritesDirectory"] as FavoritesBar;
        }

        static PageFavoriteDirectory()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PageFavoriteDirectory), new FrameworkPropertyMetadata(typeof(PageFavoriteDirectory)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            ListBox listBoxFavorites = GetTemplateChild("PART_listBoxFavorites") as ListBox;
            if (listBoxFavorites != null)
            {
                listBoxFavorites.SelectedIndex = -1;
                listBoxFavorites.SelectionChanged += new SelectionChangedEventHandler(listBoxFavorites_SelectionChanged);
            }
        }

        void listBoxFavorites_SelectionChanged(object sender, SelectionChangedEventArgs e)
        { 
             favoritesBar.SelectFavorite = ((ListBox)sender).SelectedItem as Favorite;
             // Resetting SelectedIndex to -1 re-enters this handler with no selected item, which
             // sets SelectFavorite to null and raises nothing; clearing the selection lets the
             // same favorite be picked again.
             if (favoritesBar.SelectFavorite != null)
             {
                 RaiseFavoriteEvent(favoritesBar.SelectFavorite);
                 ((ListBox)sender).SelectedIndex = -1;
             }
        }
    }
}
