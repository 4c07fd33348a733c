/*
 * Gives a perk its display name and tooltip based on its type, then fills the tooltip's numeric
 * placeholders. InsertTexts first lets GetTexts overwrite Name and ToolTip with fixed wording
 * chosen by perk.Type. InsertValues then substitutes perk.Value and perk.Value2 into that
 * template. "%1"/"%2" show a value as a percentage and "#1"/"#2" show it raw; a template that
 * omits a placeholder simply ignores that value. Numbered perk families derive their suffix from
 * the enum's underlying values.
 */
using System;

namespace Raldevel.Descriptions
{
    public static class PerkDescription
    {
        /// <summary>
        /// Sets the perk's name and tooltip, replacing %1/%2 with Value/Value2 as percentages and #1/#2 with the plain values.
        /// </summary>
        public static void InsertTexts(Player.Perks.Perk perk)
        {
            // GetTexts must run first because it replaces ToolTip wholesale, so any values
            // inserted earlier would be lost. Calling InsertTexts again rebuilds the template from
            // the type, so repeated calls give the same result.
            GetTexts(perk);
            perk.ToolTip = InsertValues(perk.ToolTip, perk.Value, perk.Value2);
        }

        /// <summary>
        /// Percent placeholders are multiplied by 100 and get a "%" appended, while plain ones
        /// insert the value as is. Both use the custom format "0.#", which keeps at most one
        /// decimal and drops a zero fraction. Example: Value 0.15 and Value2 2.5 turn "%1" into
        /// "15%" and "#2" into "2.5", and a Value of 0.1234 would give "12.3%". String.Format uses
        /// the current culture, so the decimal separator follows it.
        /// </summary>
        private static string InsertValues(string toolTip, float value, float value2)
        {
            // The "%" forms are replaced before the "#" forms. The text they insert holds only
            // digits, a separator and "%", so the later "#1"/"#2" replacements cannot alter it.
            toolTip = toolTip.Replace("%1", String.Format("{0:0.#}", value * 100) + "%");
            toolTip = toolTip.Replace("%2", String.Format("{0:0.#}", value2 * 100) + "%");
            toolTip = toolTip.Replace("#1", String.Format("{0:0.#}", value));
            toolTip = toolTip.Replace("#2", String.Format("{0:0.#}", value2));
            return toolTip;
        }

        private static void GetTexts(Player.Perks.Perk perk)
        {
            // Every case assigns both Name and ToolTip, so no text from an earlier call survives.
            // Families such as Speed1 and Speed2 share one case and differ only in the number
            // appended to the name.
            switch (perk.Type)
            {
                case Player.Perks.PerkTypeEnum.FrontWeaponFirePower1:
                    // The suffix comes from the enum's underlying value. Subtracting an int from
                    // an enum yields the enum type, the cast turns it into an int, and 1 is added.
                    // Each family subtracts its first member's value, so that member gets 1 and
                    // the following members count upward. Example: if Speed1 is 3 and Speed2 is 4,
                    // the Speed case yields "Advanced Thrusters 1" and "Advanced Thrusters 2".
                    // Renumbering the enum shifts every such suffix.
                    perk.Name = "Front weapon firepower " + ((int)(perk.Type - 1) + 1);
                    perk.ToolTip = "Increases front weapon power by %1.";
                    break;
                case Player.Perks.PerkTypeEnum.SideWeaponFirePower1:
                    perk.Name = "Side weapon firepower " + ((int)(perk.Type - 2) + 1);
                    perk.ToolTip = "Increases side weapon power by %1.";
                    break;
                case Player.Perks.PerkTypeEnum.Speed1:
                case Player.Perks.PerkTypeEnum.Speed2:
                    perk.Name = "Advanced Thrusters " + ((int)(perk.Type - 3) + 1);
                    perk.ToolTip = "Increases ship speed by %1.";
                    break;
                case Player.Perks.PerkTypeEnum.PowerRockets1:
                case Player.Perks.PerkTypeEnum.PowerRockets2:
                case Player.Perks.PerkTypeEnum.PowerRockets3:
                    perk.Name = "Destruction Rockets " + ((int)(perk.Type - 5) + 1);
                    // Only "%2" appears here, so this tooltip shows Value2 and ignores Value.
                    perk.ToolTip = "Increases secondary weapon damage by %2.";
                    break;
                case Player.Perks.PerkTypeEnum.FrontLoaded1:
                case Player.Perks.PerkTypeEnum.FrontLoaded2:
                    perk.Name = "Frontloaded " + ((int)(perk.Type - 8) + 1);
                    // Both placeholders appear in reverse order: "%2" carries the front fire bonus
                    // and "%1" the side fire penalty.
                    perk.ToolTip = "Increases all damage done by %2 in front fire mode" +
                        ", but reduces side weapon damage by %1 in side fire mode.";
                    break;
                case Player.Perks.PerkTypeEnum.Berserk:
                    perk.Name = "Berserk";
                    perk.ToolTip = "Causes all your weapons to fire %1 faster while your shield is down.";
                    break;
                case Player.Perks.PerkTypeEnum.AfterShield:
                    perk.Name = "Aftershield ";
                    // The "#1" form shows Value unscaled as a number of seconds, and the word
                    // "second" stays fixed whatever the value.
                    perk.ToolTip = "Upon losing your shield, your ship is immune to all damage for #1 second.";
                    break;
                case Player.Perks.PerkTypeEnum.LightArmor1:
                case Player.Perks.PerkTypeEnum.LightArmor2:
                    perk.Name = "Light Plating " + ((int)(perk.Type - 12) + 1);
                    perk.ToolTip = "Increases your hull durability by %1.";
                    break;
                case Player.Perks.PerkTypeEnum.SideFire:
                    perk.Name = "Improved Side Fire";
                    perk.ToolTip = "Increases firing speed by %1 for side weapon in side fire mode.";
                    break;
                case Player.Perks.PerkTypeEnum.RocketConstruction1:
                case Player.Perks.PerkTypeEnum.RocketConstruction2:
                case Player.Perks.PerkTypeEnum.RocketConstruction3:
                    perk.Name = "Rocket Construction " + ((int)(perk.Type - 16) + 1);
                    perk.ToolTip = "Replenishes secondary ammunition at the rate of %1 of your maximum secondary weapon capacity once every 5 seconds.";
                    break;
                case Player.Perks.PerkTypeEnum.Perfectionism1:
                case Player.Perks.PerkTypeEnum.Perfectionism2:
                    perk.Name = "Perfectionism " + ((int)(perk.Type - 19) + 1);
                    perk.ToolTip = "Causes your front and side weapons to fire %1 faster while your hull is at 100% durability.";
                    break;
                case Player.Perks.PerkTypeEnum.PerfectedShield1:
                    perk.Name = "Perfected Shield 1";
                    // Both values are durations here, so both use the raw "#" form: Value is the
                    // overload time and Value2 the minimum interval.
                    perk.ToolTip = "If your shield is at 100% durability and your ship takes a hit, the hit will be absorbed and the shield will overload for #1 seconds making your ship immune to all damage. (cannot occur more often than once every #2 seconds).";
                    break;
                case Player.Perks.PerkTypeEnum.PerfectedShield2:
                    perk.Name = "Perfected Shield 2";
                    // Mixes the forms: Value is a raw duration, while Value2 is shown as a
                    // percentage.
                    perk.ToolTip = "Reduces perfected shield recharge to #1 seconds and increases shield recharge speed by %2.";
                    break;
                case Player.Perks.PerkTypeEnum.SuperShield1:
                case Player.Perks.PerkTypeEnum.SuperShield2:
                    perk.Name = "Super Shield " + ((int)(perk.Type - 23) + 1);
                    perk.ToolTip = "Increases your shield durability by %1.";
                    break;
                case Player.Perks.PerkTypeEnum.SelfRepair1:
                case Player.Perks.PerkTypeEnum.SelfRepair2:
                    perk.Name = "Self Repairing Hull " + ((int)(perk.Type - 25) + 1);
                    perk.ToolTip = "Ship hull is automatically repaired at the rate of %1 once every second.";
                    break;
                case Player.Perks.PerkTypeEnum.DirectionalFighting1:
                case Player.Perks.PerkTypeEnum.DirectionalFighting2:
                    perk.Name = "Directional Fighting " + ((int)(perk.Type - 27) + 1);
                    perk.ToolTip = "Increases firing speed by %1 when using side fire mode.";
                    break;
                case Player.Perks.PerkTypeEnum.HeavyWeight1:
                case Player.Perks.PerkTypeEnum.HeavyWeight2:
                    perk.Name = "Heavyweight " + ((int)(perk.Type - 29) + 1);
                    perk.ToolTip = "Reduces your flight speed by %1, but increases ship mass and" +
                        " hull durability by %2.";
                    break;
                case Player.Perks.PerkTypeEnum.RammingForm:
                    perk.Name = "Ramming Form";
                    // The 50% collision reduction is fixed text, not taken from Value. Only the
                    // projectile reduction comes from Value2.
                    perk.ToolTip = "Reduces damage taken from all collisions by 50% and damage taken from close range projectiles by %2";
                    break;
                case Player.Perks.PerkTypeEnum.RocketLoad1:
                case Player.Perks.PerkTypeEnum.RocketLoad2:
                case Player.Perks.PerkTypeEnum.RocketLoad3:
                case Player.Perks.PerkTypeEnum.RocketLoad4:
                    perk.Name = "Rocket Load " + ((int)(perk.Type - 32) + 1);
                    perk.ToolTip = "Increases secondary weapon capacity by %1 and firing speed by %2.";
                    break;
                case Player.Perks.PerkTypeEnum.LowConsumption:
                    perk.Name = "Low Consumption";
                    perk.ToolTip = "Causes your shield to come back up at %1 lower value than before.";
                    break;
                case Player.Perks.PerkTypeEnum.ExplosiveShield1:
                    perk.Name = "Shield Overload";
                    // This tooltip has no placeholders, so neither Value nor Value2 appears in it.
                    perk.ToolTip = "Creates an EMP upon losing your shield, destroying nearby projectiles and damaging enemies.";
                    break;
                case Player.Perks.PerkTypeEnum.CombinationAttack:
                    perk.Name = "Combination Attack";
                    perk.ToolTip = "Front and side weapons fire %1 faster while you are firing or reloading your secondary weapon.";
                    break;
                case Player.Perks.PerkTypeEnum.FocusedFire:
                    perk.Name = "Focused Fire";
                    perk.ToolTip = "Reduces bullet spread by %1 and increases damage by %2 for your side weapon,";
                    break;
                case Player.Perks.PerkTypeEnum.WideSpread:
                    perk.Name = "Wide spread";
                    perk.ToolTip = "Increases bullet spread by %1 and damage by %2 for your side weapon,";
                    break;
                case Player.Perks.PerkTypeEnum.Multishot:
                    perk.Name = "Multi Shot";
                    // Value appears raw as degrees of spread, and Value2 as a percentage.
                    perk.ToolTip = "Adds a spread of #1 degrees to your front weapon and increases its damage by %2.";
                    break;
                case Player.Perks.PerkTypeEnum.Resilient:
                    perk.Name = "Resilient";
                    perk.ToolTip = "You now lose %1 less multiplier upon taking hull damage.";
                    break;
                case Player.Perks.PerkTypeEnum.QuickShield:
                    perk.Name = "Quick Shield";
                    perk.ToolTip = "Increases your shield regeneration by %1.";
                    break;
                case Player.Perks.PerkTypeEnum.Revenge:
                    perk.Name = "Revenge";
                    // Value is the hull threshold and Value2 the fire-rate bonus, so "%2" comes
                    // before "%1" in the sentence.
                    perk.ToolTip = "All your weapons fire %2 faster while your hull is below %1.";
                    break;
                case Player.Perks.PerkTypeEnum.Persistance:
                    // The name comes from the enum member's identifier through ToString, so it
                    // reads exactly as the member is spelled.
                    perk.Name = perk.Type.ToString();
                    perk.ToolTip = "Reduces all damage taken by %2 while your ship is below %1 hull durability.";
                    break;
                case Player.Perks.PerkTypeEnum.EmergencyRepair:
                    perk.Name = "Emergency Repair";
                    perk.ToolTip = "Automatically repairs %2 hull durability every second while your ship is below %1 hull durability.";
                    break;
                case Player.Perks.PerkTypeEnum.SavingGrace:
                    perk.Name = "Saving Grace";
                    // Mixes the forms: "%1" is a hull fraction shown as a percentage, and "#2" is
                    // a duration in seconds.
                    perk.ToolTip = "After dropping to below %1 hull durability, your ship is immune to all damage for #2 seconds and your shield is restored to 100% durability.";
                    break;
                case Player.Perks.PerkTypeEnum.DefensiveHarmony:
                    perk.Name = "Defensive Harmony";
                    perk.ToolTip = "Increases your maximum hull and shield durability by %1";
                    break;
                case Player.Perks.PerkTypeEnum.TacticalBurst1:
                case Player.Perks.PerkTypeEnum.TacticalBurst2:
                    // Uses 55 as this family's base offset in the same suffix scheme as the other
                    // numbered perks.
                    perk.Name = "Tactical Burst " + ((int)(perk.Type - 55) + 1);
                    perk.ToolTip = "All your weapons fire %1 faster after not firing for up to #2 seconds.";
                    break;
                case Player.Perks.PerkTypeEnum.EnergyShield:
                    perk.Name = "Energy Shield";
                    perk.ToolTip = "Reduces shield damage taken from energy projectiles by %1";
                    break;
                case Player.Perks.PerkTypeEnum.BlastHull:
                    perk.Name = "Blast Hull";
                    perk.ToolTip = "Reduces armor damage taken from exploding warheads by %1";
                    break;
                case Player.Perks.PerkTypeEnum.PerfectLuck:
                    perk.Name = "Perfect Luck";
                    perk.ToolTip = "Adds a %1 chance to evade any incoming enemy projectile.";
                    break;
                case Player.Perks.PerkTypeEnum.Ignoration:
                    perk.Name = "Ignoration";
                    // A fixed sentence with no placeholders, so the perk's values are left out.
                    perk.ToolTip = "Multiplier ignores any damage you take";
                    break;
                case Player.Perks.PerkTypeEnum.AngerAmplifier:
                    perk.Name = "Anger Amplifier";
                    perk.ToolTip = "Boosts berserk, combobreaker and revenge by %1";
                    break;
                case Player.Perks.PerkTypeEnum.Revival:
                    perk.Name = "Revival";
                    perk.ToolTip = "Revives destroyed ship after #1 seconds in friendly ship with %2 hull.";
                    break;
                case Player.Perks.PerkTypeEnum.ComboBreaker:
                    perk.Name = "Combo Breaker";
                    perk.ToolTip = "Increases damage by %1 for all weapons for #2 seconds after losing break.";
                    break;
                case Player.Perks.PerkTypeEnum.Preparation1:
                    perk.Name = "Preparation 1";
                    perk.ToolTip = "Reduces hull damage taken by %2" +
                        " after not having taken any damage for #1 seconds";
                    break;
                case Player.Perks.PerkTypeEnum.Preparation2:
                    perk.Name = "Preparation 2";
                    perk.ToolTip = "Reduces preparation cooldown to #1 seconds.";
                    break;
                case Player.Perks.PerkTypeEnum.ShieldAbsorbtion:
                    perk.Name = "Shield Absorbtion";
                    perk.ToolTip = "Allows your shield to absorb a single energy projectile every #1s rendering it harmless";
                    break;
                case Player.Perks.PerkTypeEnum.KillingSpree:
                    perk.Name = "Killing Spree";
                    // Value2 appears raw before the "s" and Value as a percentage. The 3s cap is
                    // fixed text, not taken from either value.
                    perk.ToolTip = "Increases your firing speed by #2s up to 3s by %1 of the remaining duration.";
                    break;
                case Player.Perks.PerkTypeEnum.DeathExplosions:
                    perk.Name = "Death Explosions";
                    perk.ToolTip = "Increases damage done by exploding enemies by %1.";
                    break;
                case Player.Perks.PerkTypeEnum.SuperArmor:
                    perk.Name = "Super Armor";
                    perk.ToolTip = "Increases your hull durability by %1.";
                    break;
                case Player.Perks.PerkTypeEnum.Cooperation:
                    perk.Name = "Cooperation";
                    // The 5s revival speed-up is fixed text. Value and Value2 supply only the hull
                    // and turret percentages.
                    perk.ToolTip = "Your ship will revive 5s faster with %1 more hull" +
                        " and when your ship has a turret, it will fire %2 faster.";
                    break;
                case Player.Perks.PerkTypeEnum.SwarmingRockets:
                    perk.Name = "Rocket compression";
                    perk.ToolTip = "Increases secondary weapon capacity by %1 and secondary weapon damage by %2.";
                    break;
                case Player.Perks.PerkTypeEnum.RetributionShield:
                    perk.Name = "Retribution Shield";
                    perk.ToolTip = "Your shield launches a burst of energy dealing damage to enemies hit when it absorbs an enemy projectile. Also increases your shield durability by %1.";
                    break;
                case Player.Perks.PerkTypeEnum.ExplosiveShield2:
                    perk.Name = "Explosive Shield";
                    perk.ToolTip = "Increases your shield regeneration by %1. Also creates an even more powerful EMP upon losing your shield";
                    break;
                default:
                    // A type without a case still gets a usable name from its enum identifier and
                    // a placeholder tooltip, so an unhandled perk is shown instead of causing an
                    // exception.
                    perk.Name = perk.Type.ToString();
                    perk.ToolTip = "TooltipNYI";
                    break;
            }
        }
    }
}
