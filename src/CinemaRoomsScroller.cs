/*
 * Declares cinema room scroll item and scroller types that add nothing to their base classes.
 */
using UnityEngine;
using UnityEngine.UI;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;

public class CinemaRoomsScrollItem : BaseScrollItem
{    
    public CinemaRoomsScrollItem()
    {

    }
}

public class CinemaRoomsScroller : BaseUIScroller
{
    public CinemaRoomsScroller()
    {

    }
}
