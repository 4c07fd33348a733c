/*
 * Contract with one call that creates tutorial instructions.
 */
namespace Raldevel.Gui
{
    public interface ITutorialGui
    {
        void CreateInstructions();
    }
}
