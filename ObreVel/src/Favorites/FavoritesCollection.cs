/*
 * An ObservableCollection of Favorite items, so bound views see additions and removals.
 */
using System.Collections.ObjectModel;

namespace ObreVel.Favorites
{
    public class FavoritesCollection : ObservableCollection<ObreVel.Favorites.Favorite>
    {
        public FavoritesCollection()
        {

        }
    }
}
