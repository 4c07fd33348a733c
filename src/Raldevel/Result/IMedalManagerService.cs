/*
 * Medal kinds with fixed values, and a medal manager contract. The manager checks conversions,
 * kills, score, item collection, clearing, multipliers, UFO kills and story damage, and reloads
 * content.
 */
namespace Raldevel.Result
{
    /// <summary>
    /// Values 0 to 24 are explicit and Count is 25. AchievementEnum lists the same 25 groups in
    /// this order, four tiers each, so group m at tier t sits at index m*4+t-1; for example,
    /// Unscathed (10) at tier 3 is 42.
    /// </summary>
    public enum MedalType
    { 
         Kills = 0, BreakKills = 1,StoryClear = 2,SurvivalClear = 3,ArcadeClear = 4,
         ScoreAttackSurvivalClear = 5, ScoreAttackArcadeClear = 6,StoryScore = 7,
         HalfWay = 8, StoryModeMultiplier =9 , Unscathed =10 , Overlevel = 11, NotEvenClose =12,
         SurvivalScore = 13, SurvivalMultiplier = 14, GoldMultipliers = 15, PlatinumMultipliers = 16,
         LongBreak = 17, RepairConversion = 18,ArcadeScore = 19, ArcadeMultiplier = 20, NoDamageArcade = 21,
         ArcadeLongBreak = 22, ArcadeCollector = 23, ShieldConversion = 24, Count = 25
    }

    public interface IMedalManagerService
    {
        void ConvertCheck();
        void KillCheck();
        void ScoreCheck(long totalScore);
        void Cleared();
        void ItemCollectCheck (long maxItemPoints);
        void Multiplier(float time, float scoreMultiplier);
        void EndMultiplier(float multiplier);
        void UfoKilled();
        void DamageCheckStory(float healthpercentage);
        void ReloadContent();
    }
}
