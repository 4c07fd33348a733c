/*
 * Achievements in 25 groups of four tiers each, 100 members valued 0 to 99 in declared order.
 */
namespace Saviors.Saviors.Common
{
    public enum AchievementEnum
    {
        /// <summary>
        /// The group order matches MedalType, so each group's first tier is four times its
        /// MedalType value; for example, Kills1 is 0 and BreakKills1 is 4.
        /// </summary>
        Kills1, Kills2, Kills3, Kills4,
        BreakKills1, BreakKills2, BreakKills3, BreakKills4,
        StoryClear1, StoryClear2, StoryClear3, StoryClear4,
        SurvivalClear1, SurvivalClear2, SurvivalClear3, SurvivalClear4,
        ArcadeClear1, ArcadeClear2, ArcadeClear3, ArcadeClear4,
        ScoreAttackSurvivalClear1, ScoreAttackSurvivalClear2, ScoreAttackSurvivalClear3, ScoreAttackSurvivalClear4,
        ScoreAttackArcadeClear1, ScoreAttackArcadeClear2, ScoreAttackArcadeClear3, ScoreAttackArcadeClear4,
        StoryScore1, StoryScore2, StoryScore3, StoryScore4,
        HalfWay1, HalfWay2, HalfWay3, HalfWay4,
        StoryModeMultiplier1, StoryModeMultiplier2, StoryModeMultiplier3, StoryModeMultiplier4,
        /// <summary>
        /// Unscathed is MedalType 10, so Unscathed1 is 40 and Unscathed4 is 43.
        /// </summary>
        Unscathed1, Unscathed2, Unscathed3, Unscathed4,
        Overlevel1, Overlevel2, Overlevel3, Overlevel4,
        NotEvenClose1, NotEvenClose2, NotEvenClose3, NotEvenClose4,
        SurvivalScore1, SurvivalScore2, SurvivalScore3, SurvivalScore4,
        SurvivalMultiplier1, SurvivalMultiplier2, SurvivalMultiplier3, SurvivalMultiplier4,
        GoldMultipliers1, GoldMultipliers2, GoldMultipliers3, GoldMultipliers4,
        PlatinumMultipliers1, PlatinumMultipliers2, PlatinumMultipliers3, PlatinumMultipliers4,
        LongBreak1, LongBreak2, LongBreak3, LongBreak4,
        RepairConversion1, RepairConversion2, RepairConversion3, RepairConversion4,
        ArcadeScore1, ArcadeScore2, ArcadeScore3, ArcadeScore4,
        ArcadeMultiplier1, ArcadeMultiplier2, ArcadeMultiplier3, ArcadeMultiplier4,
        NoDamageArcade1, NoDamageArcade2, NoDamageArcade3, NoDamageArcade4,
        ArcadeLongBreak1, ArcadeLongBreak2, ArcadeLongBreak3, ArcadeLongBreak4,
        ArcadeCollector1, ArcadeCollector2, ArcadeCollector3, ArcadeCollector4,
        /// <summary>
        /// ShieldConversion is the last group, 24, so ShieldConversion4 is 99.
        /// </summary>
        ShieldConversion1, ShieldConversion2, ShieldConversion3, ShieldConversion4
    }
}
