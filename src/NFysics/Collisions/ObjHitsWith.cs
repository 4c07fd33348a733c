namespace NFysics.Collisions
{
    /// <summary>
    /// Struct for returning two ints. Used for returning actional ANDs between two hittypes and skinparts.
    /// </summary>
    public struct ObjHitsWith
    {

        /// <summary>
        /// Result 1
        /// </summary>
        public int Hits1;
        /// <summary>
        /// Result 2
        /// </summary>
        public int Hits2;

        /// <summary>
        /// Stores both values unchanged. A default instance holds zero in each.
        /// </summary>
        public ObjHitsWith(int hits1, int hits2)
        {
            Hits1 = hits1;
            Hits2 = hits2;
        }
    }
}
