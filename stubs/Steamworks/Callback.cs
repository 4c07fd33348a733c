// Stands in for Steamworks.NET's Callback<T>: registers a handler for a Steam callback. With no
// Steam client running, no callback is ever dispatched.
namespace Steamworks
{
    /// <summary>
    /// A registered handler for the Steam callback T.
    /// </summary>
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private readonly DispatchDelegate func;

        private Callback(DispatchDelegate func)
        {
            this.func = func;
        }

        /// <summary>
        /// Registers func for callbacks of type T.
        /// </summary>
        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>(func);
        }
    }
}
