using DordeRel.Common;

namespace Raldevel.Player.Perks
{
    // calls update every time interval is passed

    interface IUpdateablePerk
    {
        /// <summary>
        /// Has no access modifier, so the interface is internal. The ship is passed on every call.
        /// </summary>
        void Update(ZGameTime zTime, PlayerShip ship);
    }
}
