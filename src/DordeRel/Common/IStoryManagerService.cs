namespace DordeRel.Common
{
    /// <summary>
    /// Tracks the story of a stage: kills, score, the end of the stage and game over.
    /// </summary>
    public interface IStoryManagerService
    {
        bool GameOver { get; }
        bool StageCleared { get; }
        long TotalScore { get; set; }
        long Points { get; set; }
        float ScoreMultiplier { get; }
        float ChangePhaseValue { get; set; }

        void LevelStarted(object sender, StoryEventArgs e);
        void LevelEnded(object sender, StoryEventArgs e);
        void UnitKilled(object sender, StoryEventArgs e);
    }
}
