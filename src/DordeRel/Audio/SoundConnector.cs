namespace DordeRel.Audio
{
    /// <summary>
    /// Ties a sound to the occasion a unit plays it on; Index is filled when it is registered.
    /// </summary>
    public struct SoundConnector
    {
        public SoundOccurence Occurence;
        public string SoundName;
        public bool Loop;
        public float Volume;
        public int Index;

        public SoundConnector(SoundOccurence occurence, string soundName, bool loop)
            : this(occurence, soundName, loop, 1f)
        { }

        public SoundConnector(SoundOccurence occurence, string soundName, bool loop, float volume)
        {
            Occurence = occurence;
            SoundName = soundName;
            Loop = loop;
            Volume = volume;
            Index = -1;
        }
    }
}
