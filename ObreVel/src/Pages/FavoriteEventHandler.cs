/*
 * Declares the handler signature for events that pass a Favorite object.
 */
using ObreVel.Favorites;

namespace ObreVel.Pages
{
    public delegate void FavoriteEventHandler(object sender, Favorite favorite);
}
