/*
 * Extends IStoryManagerService with score tracking: repair score, kill and hit counts with their
 * points, maximum counts and points, multipliers, explosion values and killing spree. It also
 * reduces bonuses, answers level-up queries, and registers bonuses, items and cancels.
 */
namespace Raldevel.Story
{
    public interface IRaldevelStoryManagerService : DordeRel.Common.IStoryManagerService
    {
        long RepairScore { get; set; }
        int KillCount { get; }
        float MultiplierAverage { get; }
        int HitCount { get; }
        long HitTotalPoints { get; }
        int MaxCount { get; }
        long MaxTotalPoints { get; }
        void ReduceBonus(float value);
        bool NoMiss { get; set; }
        /// <summary>
        /// Argument order differs from RegisterItem, which takes long points first and original
        /// points last. Here the original value comes first and points are an int.
        /// </summary>
        void RegisterBonus(int originalValue, int points, float multiplierValue);
        void RegisterItem(long points, float multiplierValue, int originalPoints);
        void RegisterCancel(long points, float multiplierValue);
        long MaxCancelPoints { get; }
        long PointsUntilLevelUp();
        string LevelUpText();
        float ExplosionMultiplier { get; }
        float ExplosionDamageMultiplier { get; set; }
        float KillingSpree { get; }
        float LastExtraMultiplier { get; }
        float ExtraMultiplier { get; }
        float MaxUp { get; }

        void ResetGameOverValue();
    }
}
