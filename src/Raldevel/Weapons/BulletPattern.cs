namespace Raldevel.Weapons
{
    /// <summary>
    /// One step of a bullet pattern, as read from a pattern file. Angles are in degrees in the file.
    /// </summary>
    public struct BulletPattern
    {
        public int Difficulty;
        public int SequenceIndex;
        public int BulletType;
        public int BulletCount;
        public float TargetAngle;
        public float AngleSpread;
        public float RandomizedAngle;
        public float BulletSpeed;
        public float RandomizedSpeed;
        public float Separation;
        public float OffsetX;
        public float OffsetZ;
        public float RandomizedX;
        public float TimeInterval;
    }
}
