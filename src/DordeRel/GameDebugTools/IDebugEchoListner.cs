using System.Linq;

namespace DordeRel.GameDebugTools
{
    /// <summary>
    /// Message types for debug commands.
    /// </summary>
    public enum DebugCommandMessage
    {
        /// <summary>
        /// Values start at 1, so default(DebugCommandMessage) is 0 and matches none of these
        /// members.
        /// </summary>
        Standard = 1,
        Error = 2,
        Warning = 3
    }

    /// <summary>
    /// Defines an object that listens for command output.
    /// </summary>
    public interface IDebugEchoListner
    {
        /// <summary>
        /// The callback for output messages from a command or script.
        /// </summary>
        /// <param name="messageType">The type of message being echoed (i.e., Warning or Error).</param>
        /// <param name="text">The text of the message being echoed.</param>
        void Echo(DebugCommandMessage messageType, string text);
    }
}
