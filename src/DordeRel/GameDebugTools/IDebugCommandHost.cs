using System;
using System.Collections.Generic;

namespace DordeRel.GameDebugTools
{
    /// <summary>
    /// Callback for a registered command. It receives the host, so it can echo output or run
    /// further commands through that same host.
    /// </summary>
    public delegate void DebugCommandExecute(IDebugCommandHost host, string command, IList<string> arguments);

    /// <summary>
    /// Describes a host to which commands can be registered.
    /// </summary>
    public interface IDebugCommandHost : IDebugEchoListner, IDebugCommandExecutioner
    {
        /// <summary>
        /// Registers a new command with the command host.
        /// </summary>
        /// <param name="command">The command name. This should not contain any white-space characters.</param>
        /// <param name="description">A description of the command.</param>
        /// <param name="callback">The function to be called when the command is invoked.</param>
        void RegisterCommand(String command, string description, DebugCommandExecute callback);

        /// <summary>
        /// Unregisters a command with the command host.
        /// </summary>
        /// <param name="command">The name of the command to be unregistered.</param>
        void UnregisterCommand(String command);

        /// <summary>
        /// Writes normal output to the console.
        /// </summary>
        /// <param name="text">The text to be written to the console.</param>
        void Echo(String text);

        /// <summary>
        /// Writes warning output to the console.
        /// </summary>
        /// <param name="text">The text to be written to the console.</param>
        void EchoWarning(String text);

        /// <summary>
        /// Writes error output to the console.
        /// </summary>
        /// <param name="text">The text to be written to the console.</param>
        void EchoError(String text);

        /// <summary>
        /// Registers a new echo listner to listen for output in the console.
        /// </summary>
        /// <param name="listner">An object that defines a function to listen for output.</param>
        void RegisterEchoListner(IDebugEchoListner listner);

        /// <summary>
        /// Unregisters an echo listner in the command host.
        /// </summary>
        /// <param name="listner">The listner to be unregistered.</param>
        void UnregisterEchoListner(IDebugEchoListner listner);

        /// <summary>
        /// Takes any IDebugCommandExecutioner, including another host, since IDebugCommandHost
        /// extends that interface. Match each push with one PopExecutioner call.
        /// </summary>
        void PushExecutioner(IDebugCommandExecutioner executioner);
        /// <summary>
        /// Takes no argument, so the caller cannot name which executioner gets removed.
        /// </summary>
        void PopExecutioner();
    }


    
}
