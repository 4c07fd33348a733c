/*
 * Perk button states: not available, available, or taken.
 */
namespace Raldevel.Gui
{
    public enum PerkButtonStateEnum
    {
        NotAvailable, Available, Taken
    }
}
