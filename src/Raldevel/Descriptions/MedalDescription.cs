/*
 * Builds the display text for medals. MedalName maps a Result.MedalType to a fixed title.
 * MedalRequirement takes a type and a tier, gets a sentence template containing the placeholder
 * "#1" from MedalRequirementBase, and fills that placeholder. Clear-style medals get a difficulty
 * word derived from the tier. All other medals get that tier's threshold, read from the matching
 * Result.MedalManager table and formatted through ZLib. The same tier picks the template wording
 * and also fills it, so the two steps stay consistent.
 */
using System;
using DordeRel.Common;

namespace Raldevel.Descriptions
{
    public static class MedalDescription
    {
        #region int description
        /// <summary>
        /// Returns the short title shown for a medal, which does not depend on tier. A type without
        /// a case here throws, so a new MedalType needs an entry in this switch as well as in
        /// MedalRequirementBase and MedalRequirement.
        /// </summary>
        public static string MedalName(Result.MedalType type)
        {
            switch (type)
            {
                case Result.MedalType.Kills: return "Mass Destruction";
                case Result.MedalType.BreakKills: return "Chain Destruction";
                case Result.MedalType.StoryClear: return "Story completion";
                case Result.MedalType.SurvivalClear: return "Survived";
                case Result.MedalType.ArcadeClear: return "Arcade";
                case Result.MedalType.ScoreAttackSurvivalClear: return "1cc survival";
                case Result.MedalType.ScoreAttackArcadeClear: return "1cc arcade";
                case Result.MedalType.StoryScore: return "Story score";
                case Result.MedalType.HalfWay: return "Destroy the evil UFO";
                case Result.MedalType.StoryModeMultiplier: return "Average multiplier";
                case Result.MedalType.Unscathed: return "Unscathed";
                case Result.MedalType.Overlevel: return "Overleveled";
                case Result.MedalType.NotEvenClose: return "Not even close";
                case Result.MedalType.SurvivalScore: return "Survival score";
                case Result.MedalType.SurvivalMultiplier: return "Single multiplier";
                case Result.MedalType.GoldMultipliers: return "Golden";
                case Result.MedalType.PlatinumMultipliers: return "Platinum";
                case Result.MedalType.LongBreak: return "Long break";
                case Result.MedalType.RepairConversion: return "Armor converter";
                case Result.MedalType.ArcadeScore: return "Arcade score";
                case Result.MedalType.ArcadeMultiplier: return "Maximum multiplier";
                case Result.MedalType.NoDamageArcade: return "Dodge this";
                case Result.MedalType.ArcadeLongBreak: return "Arcade long break";
                case Result.MedalType.ArcadeCollector: return "Collector";
                case Result.MedalType.ShieldConversion: return "Shield converter";
                default:
                    throw new Exception("no such medal created");
            }
        }

        /// <summary>
        /// Produces the full requirement sentence for one tier of a medal. The template is fetched
        /// first because its wording can itself depend on tier, as it does for clear medals. The
        /// switch below then decides what fills "#1". string.Replace substitutes every occurrence
        /// of the placeholder, not just the first.
        /// </summary>
        public static string MedalRequirement(Result.MedalType type, int tier)
        {
            string text = MedalRequirementBase(type, tier);

            switch (type)
            {
                // These medals are earned by clearing at a difficulty, so the tier names the
                // difficulty instead of indexing a threshold table. Example: StoryClear at tier 1
                // gets the template "Complete story mode on #1 or harder difficulty", and
                // ReplaceDifficulty turns it into "Complete story mode on normal or harder
                // difficulty".
                case Result.MedalType.StoryClear:
                case Result.MedalType.SurvivalClear:
                case Result.MedalType.ArcadeClear:
                case Result.MedalType.ScoreAttackSurvivalClear:
                case Result.MedalType.ScoreAttackArcadeClear:
                case Result.MedalType.HalfWay:
                case Result.MedalType.Unscathed:
                    return ReplaceDifficulty(text, tier);
                // From here on, the tier indexes a threshold table in Result.MedalManager, so it
                // must lie within that table's bounds. The ReplaceNumber overload is chosen at
                // compile time from the table's element type. Long and int thresholds go through
                // ZLib.IntToText, and float thresholds through ZLib.FloatToText.
                case Result.MedalType.Kills:
                    return ReplaceNumber(text, Result.MedalManager.Kills[tier]);
                case Result.MedalType.BreakKills:
                    return ReplaceNumber(text, Result.MedalManager.BreakKills[tier]);
                case Result.MedalType.StoryScore:
                    return ReplaceNumber(text, Result.MedalManager.StoryScore[tier]);
                case Result.MedalType.StoryModeMultiplier:
                    return ReplaceNumber(text, Result.MedalManager.StoryModeMultiplier[tier]);
                // The table read does not always share the medal's name: Overlevel reads
                // StoryOverLevel, and RepairConversion below reads SurvivalRepairConversion.
                case Result.MedalType.Overlevel:
                    return ReplaceNumber(text, Result.MedalManager.StoryOverLevel[tier]);
                case Result.MedalType.NotEvenClose:
                    return ReplaceNumber(text, Result.MedalManager.NotEvenClose[tier]);
                case Result.MedalType.SurvivalScore:
                    return ReplaceNumber(text, Result.MedalManager.SurvivalScore[tier]);
                case Result.MedalType.SurvivalMultiplier:
                    return ReplaceNumber(text, Result.MedalManager.SurvivalMultiplier[tier]);
                case Result.MedalType.GoldMultipliers:
                    return ReplaceNumber(text, Result.MedalManager.GoldMultipliers[tier]);
                case Result.MedalType.PlatinumMultipliers:
                    return ReplaceNumber(text, Result.MedalManager.PlatinumMultipliers[tier]);
                case Result.MedalType.LongBreak:
                    return ReplaceNumber(text, Result.MedalManager.LongBreak[tier]);
                case Result.MedalType.RepairConversion:
                    return ReplaceNumber(text, Result.MedalManager.SurvivalRepairConversion[tier]);
                case Result.MedalType.ArcadeScore:
                    return ReplaceNumber(text, Result.MedalManager.ArcadeScore[tier]);
                case Result.MedalType.ArcadeMultiplier:
                    return ReplaceNumber(text, Result.MedalManager.ArcadeMultiplier[tier]);
                case Result.MedalType.NoDamageArcade:
                    return ReplaceNumber(text, Result.MedalManager.NoDamageArcade[tier]);
                case Result.MedalType.ArcadeLongBreak:
                    return ReplaceNumber(text, Result.MedalManager.ArcadeLongBreak[tier]);
                case Result.MedalType.ArcadeCollector:
                    return ReplaceNumber(text, Result.MedalManager.ArcadeCollector[tier]);
                case Result.MedalType.ShieldConversion:
                    return ReplaceNumber(text, Result.MedalManager.ShieldConversion[tier]);
                // MedalRequirementBase runs first and throws for the same unknown types. This
                // branch is therefore reached only by a type that has a template there but no case
                // in this switch.
                default:
                    throw new Exception("no such medal created");
            }
        }

        /// <summary>
        /// Maps tier to a difficulty word: 0 is easy, 1 is normal, 2 is hard. Any other value
        /// becomes insane, including 3, negatives and values above 3. Example: tier 3 with the
        /// template "Complete arcade mode on #1 difficulty" gives "Complete arcade mode on insane
        /// difficulty".
        /// </summary>
        private static string ReplaceDifficulty(string text, int tier)
        {
            if (tier == 0) return text.Replace("#1", "easy");
            if (tier == 1) return text.Replace("#1", "normal");
            if (tier == 2) return text.Replace("#1", "hard");
            return text.Replace("#1", "insane");
        }

        /// <summary>
        /// The three overloads differ only in the ZLib formatter they call, so each threshold
        /// table's element type binds directly to a matching overload.
        /// </summary>
        private static string ReplaceNumber(string text, long number)
        {
            return text.Replace("#1", ZLib.IntToText(number));
        }

        private static string ReplaceNumber(string text, int number)
        {
            return text.Replace("#1", ZLib.IntToText(number));
        }

        private static string ReplaceNumber(string text, float number)
        {
            return text.Replace("#1", ZLib.FloatToText(number));
        }

        /// <summary>
        /// Returns the template for a medal, where "#1" marks the spot that MedalRequirement fills
        /// with a difficulty word or a threshold. For clear-style medals the tier also changes the
        /// wording so the named difficulty reads as a minimum. Tier 3 names one difficulty alone,
        /// tier 2 adds "or insane", and lower tiers add "or harder".
        /// </summary>
        private static string MedalRequirementBase(Result.MedalType type, int tier)
        {
            switch (type)
            {
                case Result.MedalType.Kills:
                    return "Destroy a total of #1 enemies";
                case Result.MedalType.BreakKills:
                    return "Destroy a total of #1 enemies while in break mode";
                case Result.MedalType.StoryClear:
                    // Example: tier 2 gives "Complete story mode on #1 or insane difficulty",
                    // which ReplaceDifficulty completes as "hard or insane", while tier 0 ends up
                    // as "easy or harder".
                    if (tier == 3) return "Complete story mode on #1 difficulty";
                    if (tier == 2) return "Complete story mode on #1 or insane difficulty";
                    return "Complete story mode on #1 or harder difficulty";
                case Result.MedalType.SurvivalClear:
                    if (tier == 3) return "Complete survival mode on #1 difficulty";
                    if (tier == 2) return "Complete survival mode on #1 or insane difficulty";
                    return "Complete survival mode on #1 or harder difficulty";
                case Result.MedalType.ArcadeClear:
                    if (tier == 3) return "Complete arcade mode on #1 difficulty";
                    if (tier == 2) return "Complete arcade mode on #1 or insane difficulty";
                    return "Complete arcade mode on #1 or harder difficulty";
                case Result.MedalType.ScoreAttackSurvivalClear:
                    if (tier == 3) return "Complete survival mode on #1 difficulty without restarting any stage";
                    if (tier == 2) return "Complete survival mode on #1 or insane difficulty without restarting any stage";
                    return "Complete survival mode on #1 or harder difficulty without restarting any stage";
                case Result.MedalType.ScoreAttackArcadeClear:
                    if (tier == 3) return "Complete arcade mode on #1 difficulty without restarting any stage";
                    if (tier == 2) return "Complete arcade mode on #1 or insane difficulty without restarting any stage";
                    return "Complete arcade mode on #1 or harder difficulty without restarting any stage";
                case Result.MedalType.StoryScore:
                    return "Get at least #1 points in story mode.";
                case Result.MedalType.HalfWay:
                    if (tier == 3) return "Destroy the evil UFO in story mode on #1 difficulty";
                    if (tier == 2) return "Destroy the evil UFO in story mode on #1 or insane difficulty";
                    return "Destroy the evil UFO in story mode on #1 or harder difficulty";
                case Result.MedalType.StoryModeMultiplier:
                    // The difficulty condition "normal or harder" is fixed text and not tied to
                    // the tier. Only the multiplier threshold varies.
                    return "Get at least #1 average effective multiplier in story mode on normal or harder difficulty after completing all stages";
                case Result.MedalType.Unscathed:
                    // Unscathed keeps one wording for every tier, so "#1" alone carries the
                    // difficulty. Tier 2, for example, reads "on hard difficulty" without "or
                    // insane".
                    return "Complete a single mission with 100% hull remaining in story mode on #1 difficulty";
                case Result.MedalType.Overlevel:
                    return "Reach at least power level #1 in story mode";
                case Result.MedalType.NotEvenClose:
                    // The "%" after "#1" is literal text. The threshold is inserted as stored,
                    // with no scaling by 100.
                    return "Complete a stage with less than #1% hull remaining in story mode";
                case Result.MedalType.SurvivalScore:
                    return "Get at least #1 points in survival mode.";
                case Result.MedalType.SurvivalMultiplier:
                    return "Get at least #1 effective multiplier from a single stage in survival mode on normal or harder difficulty";
                case Result.MedalType.GoldMultipliers:
                    return "Get at least #1 golden multipliers during a single game in survival mode on hard or insane difficulty";
                case Result.MedalType.PlatinumMultipliers:
                    return "Get at least #1 platinum multipliers during a single game in survival mode on normal or harder difficulty";
                case Result.MedalType.LongBreak:
                    // This threshold is presented in minutes, while ArcadeLongBreak's below is in
                    // seconds. The unit exists only in this text, and both values are inserted
                    // unchanged.
                    return "Keep break mode up for #1 minutes during a non-boss stage in survival mode on normal or harder difficulty";
                case Result.MedalType.RepairConversion:
                    return "Receive at least #1% repair bonus during a single game in survival mode on normal or harder difficulty";
                case Result.MedalType.ArcadeScore:
                    return "Get at least #1 points in arcade mode.";
                case Result.MedalType.ArcadeMultiplier:
                    return "Get at least #1 break multiplier at the end of a stage in arcade mode";
                case Result.MedalType.NoDamageArcade:
                    return "Gain at least #1 no damage bonuses in arcade mode on normal or harder difficulty";
                case Result.MedalType.ArcadeLongBreak:
                    return "Keep break mode up for #1 seconds during a non-boss stage in arcade mode";
                case Result.MedalType.ArcadeCollector:
                    return "Collect at least #1 value of items in a single stage";
                case Result.MedalType.ShieldConversion:
                    return "Convert at least #1 extra shield to bonus points on normal or harder difficulty";
                default:
                    throw new Exception("no such medal created");
            }
        }
        #endregion int description
    }
}
