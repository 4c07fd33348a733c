/*
 * Player service variant that changes weaponry using WeaponsFiring flags.
 */
namespace Raldevel.Player
{
    public interface IRaldevelPlayerUpgradeService:IRaldevelPlayerService
    {
        void ChangeWeaponry(WeaponsFiring firingWith);
    }
}
