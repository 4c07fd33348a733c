/*
 * Runs the game inside a using block; any exception escaping the run is written to crashError.log
 * in the save folder and reported on standard error.
 */
#region Using Statements
using System;
using DordeRel.Common;
#endregion

namespace Raldevel
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            try
            {
                using (SaviorsGame game = new SaviorsGame())
                {
                    game.Run();
                    Environment.Exit(0);
                }
            }
            catch(Exception exc)
            {
                ZSerializer.WriteErrorFile(ZSerializer.GameSaveFolder + "crashError.log", exc);
                Console.Error.WriteLine("Game crashed, see crashError.log for details.");
            }
        }
    }
}
