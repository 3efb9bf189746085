/*
 * A collection of favorite-menu business objects that can renumber its items' Sequence to match
 * their current order.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;
using Quasalia.MainSystem.FavoriteMenus;

namespace Quasalia.MainSystem
{
    [Serializable]
    public class FavoriteMenuCollection : DmoCollection<FavoriteMenuBO>
    {
        public void SortBySequence()
        {
            for (var i = 0; i < this.Count; i++)
            {
                // Sequence becomes the zero-based position, so [A, B, C] gets 0, 1, 2 whatever
                // values they held before.
                this[i].Sequence = i;
            }
        }
    }
}
