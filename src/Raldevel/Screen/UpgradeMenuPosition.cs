/*
 * Upgrade menu destinations with fixed values 0 to 10, where NoChange is 0.
 */
namespace Raldevel.Screen
{
    public enum UpgradeMenuPosition 
    {
        NoChange=0,
        MainUpgrade=1, ShipForm=2, MainGun=3, RearWeapon=4, StartMission=5,
        StartSimulator=6, GoMainMenu=7 , 
        SecondaryWeapon = 8 , Perks = 9,
        ShipSelect = 10
    }
}
