/*
 * Declares a single-method contract that runs one command given as a string.
 */
namespace DordeRel.GameDebugTools
{
    public interface IDebugCommandExecutioner
    {
        void ExecuteCommand(string command);
    }
}
