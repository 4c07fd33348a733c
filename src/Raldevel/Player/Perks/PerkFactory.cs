/*
 * Builds the perk lists that feed a PerkSystem, and supplies the names of the perk trees.
 * GetPerkSystem reads the ship slot, the coop flag and the game mode from GetData. It then picks
 * one of three ship-specific builders, or the one-perk arcade list, and wraps the result with the
 * player's taken perk ids. Each builder assembles five blocks of five perks at levels 0, 2, 4, 6
 * and 9 through CreatePerk, which maps an enum value to its perk class and fills its texts.
 * LearnPerk only records a choice in GetData; a PerkSystem learns it through its own TakePerk or
 * ResetTakenPerks.
 */
using System.Collections.Generic;
using static Raldevel.Story.GameData;
using Raldevel.Story;
using Raldevel.Weapons;
using Raldevel.Units;
using Raldevel.Shield;
using Raldevel.Descriptions;

namespace Raldevel.Player.Perks
{
    /// <summary>
    /// Holds no state between calls. Each GetPerkSystem call creates fresh perk objects, so
    /// per-perk state such as PersistancePerk's used flag starts over with every new PerkSystem.
    /// </summary>
    public static class PerkFactory
    {
        /// <summary>
        /// Returns a PerkSystem for the player in slot shipIndex. Every listed perk whose id
        /// appears in GetData.PerksTaken(shipIndex) is marked Learned.
        /// </summary>
        public static PerkSystem GetPerkSystem(int shipIndex)
        {
            // ShipIndex is read one slot past the player index, so player 0 uses ShipIndex[1].
            // GetPerkTreeNames reads it the same way, so the tree names and the perk lists
            // describe the same ship.
            int realShipIndex = GetData.ShipIndex[shipIndex + 1];
            // Adding this to shipIndex gives the builders 0 for a solo player, 1 for coop player 0
            // and 2 for coop player 1, which selects the first block of five they add.
            int coopIndex = GetData.Coop ? 1 : 0;

            List<Perk> perks;

            // HasFlag is used because GameMode may combine flags. Any mode without StoryMode falls
            // through to the arcade list, whatever the ship.
            if (GetData.GameMode.HasFlag(GameModeEnum.StoryMode))
            {
                switch (realShipIndex)
                {
                    case 0:
                        perks = GetSpeedPerks(shipIndex+coopIndex);
                        break;
                    case 1:
                        perks = GetBalancedPerks(shipIndex + coopIndex);
                        break;
                    case 2:
                        perks = GetArmoredPerks(shipIndex + coopIndex);
                        break;
                    // An unrecognised ship index gives an empty list, so the PerkSystem has
                    // nothing to offer or apply.
                    default:
                        perks = new List<Perk>();
                        break;
                }
            }
            else
            {
                perks = GetArcadePerks();
            }

            // Taken perks are looked up with the unadjusted shipIndex, the same index PerksTaken
            // is keyed by in LearnPerk. The constructor sorts each built perk into taken or not
            // taken by matching its integer type against this list.
            PerkSystem ps = new PerkSystem(perks, GetData.PerksTaken(shipIndex));

            return ps;
        }

        /// <summary>
        /// Returns five tree names chosen by the same ShipIndex entry that GetPerkSystem uses. It
        /// does not check the game mode, so it gives the same answer in arcade.
        /// </summary>
        public static List<string> GetPerkTreeNames(int playerIndex)
        {
            // -1 is treated as player 0, so a caller without a specific player gets the first
            // slot's names.
            if (playerIndex == -1)
            {
                playerIndex = 0;
            }

            int realShipIndex = GetData.ShipIndex[playerIndex + 1];

            List<string> perkTrees;

            // Cases 0, 1 and 2 match the speed, balanced and armored builders chosen in
            // GetPerkSystem. Any other value gets the placeholder names "1" to "5".
            switch (realShipIndex)
            {
                case 0:
                    perkTrees = new List<string>() { "Offensive", "Aggressive", "Explosive", "Protective", "Defensive" };
                    break;
                case 1:
                    perkTrees = new List<string>() { "Destruction", "Preparation", "Perfection", "Reconstruction", "Prevention" };
                    break;
                case 2:
                    perkTrees = new List<string>() { "OverWhelmed", "Overloaded", "Overprotected", "Overcharged", "Overweight" };
                    break;
                default:
                    perkTrees = new List<string>() { "1", "2", "3", "4", "5" };
                    break;
            }

            // In coop the first name becomes "Teamwork", matching the first block, which the
            // builders replace with the coop perks when coopIndex is 1 or 2. A new list is built
            // on every call, so this write never carries over into later calls.
            if (GetData.Coop)
            {
                perkTrees[0] = "Teamwork";
            }

            return perkTrees;
        }

        /// <summary>
        /// Records a chosen perk for userIndex in GetData and spends one available point. Nothing
        /// checks for a zero balance or an already-taken type, so a repeated call adds the id again
        /// and decrements again. No existing PerkSystem is touched.
        /// </summary>
        public static void LearnPerk(PerkTypeEnum perkType, int userIndex)
        {
            GetData.PerksTaken(userIndex).Add((int)perkType);
            GetData.AvailablePerks[userIndex]--;
        }

        /// <summary>
        /// Maps a perk type to its implementation and attaches its level and perk prerequisites.
        /// The numbered levels of one perk, such as Speed1 and Speed2 or RocketLoad1 to
        /// RocketLoad4, share a class and differ only in the type they are given.
        /// </summary>
        private static Perk CreatePerk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
        {
            Perk perk = null;

            switch(type)
            {
                case PerkTypeEnum.FrontWeaponFirePower1:
                    perk = new FrontWeaponFirePower(type, levelRequirement, perkRequirement);break;
                case PerkTypeEnum.SideWeaponFirePower1:
                    perk = new SideWeaponFirePower(type, levelRequirement, perkRequirement); break;
                case PerkTypeEnum.Speed1:
                case PerkTypeEnum.Speed2:
                    perk = new SpeedPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.PowerRockets1:
                case PerkTypeEnum.PowerRockets2:
                case PerkTypeEnum.PowerRockets3:
                    perk = new PowerRocketsPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.FrontLoaded1:
                case PerkTypeEnum.FrontLoaded2:
                    perk = new FrontLoadedPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.Berserk:
                    perk = new BerserkPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.AfterShield:
                    // AfterShield, PerfectedShield1 and ExplosiveShield1 all become
                    // ShieldTypePerk. PerkSystem.ShieldType returns the shield type of the first
                    // such perk in its learned list, which follows list order after a reset but
                    // take order after TakePerk.
                    perk = new ShieldTypePerk(ShieldTypeEnum.AfterShield,type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.LightArmor1:
                case PerkTypeEnum.LightArmor2:
                    perk = new LightArmorPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.SideFire:
                    perk = new SideFirePerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.RocketConstruction1:
                case PerkTypeEnum.RocketConstruction2:
                case PerkTypeEnum.RocketConstruction3:
                    // The story-mode levels pass null as the last argument, while the arcade
                    // variant passes an explicit float. RocketContructionPerk decides what that
                    // argument means.
                    perk = new RocketContructionPerk(type, levelRequirement, perkRequirement, null);
                    break;
                case PerkTypeEnum.RocketConstructionArcade:
                    perk = new RocketContructionPerk(type, levelRequirement, perkRequirement, 0.006f);
                    break;
                case PerkTypeEnum.PerfectedShield1:
                    perk = new ShieldTypePerk(ShieldTypeEnum.PerfectShield, type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.PerfectedShield2:
                    perk = new PerfectShield2Perk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.Perfectionism1:
                case PerkTypeEnum.Perfectionism2:
                    perk = new PerfectionismPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.SuperShield1:
                case PerkTypeEnum.SuperShield2:
                    perk = new SuperShieldPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.SelfRepair1:
                case PerkTypeEnum.SelfRepair2:
                    perk = new SelfRepairPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.DirectionalFighting1:
                case PerkTypeEnum.DirectionalFighting2:
                    perk = new DirectionalFightingPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.HeavyWeight1:
                case PerkTypeEnum.HeavyWeight2:
                    perk = new HeavyWeightPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.RocketLoad1:
                case PerkTypeEnum.RocketLoad2:
                case PerkTypeEnum.RocketLoad3:
                case PerkTypeEnum.RocketLoad4:
                    perk = new RocketLoadPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.LowConsumption:
                    perk = new LowConsumptionPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.ExplosiveShield1:
                    perk = new ShieldTypePerk(ShieldTypeEnum.ExplosiveShield, type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.CombinationAttack:
                    perk = new CombinationAttackPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.FocusedFire:
                    perk = new FocusedFirePerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.WideSpread:
                    perk = new WideSpreadPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.Multishot:
                    perk = new MultiShotPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.Resilient:
                    perk = new ResilientPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.QuickShield:
                    perk = new QuickShieldPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.Revenge:
                    perk = new RevengePerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.EmergencyRepair:
                    perk = new EmergencyRepairPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.Persistance:
                    perk = new PersistancePerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.SavingGrace:
                    perk = new SavingGracePerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.RammingForm:
                    perk = new RammingFormPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.DefensiveHarmony:
                    perk = new DefensiveHarmonyPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.TacticalBurst1:
                case PerkTypeEnum.TacticalBurst2:
                    perk = new TacticalBurst(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.EnergyShield:
                    perk = new EnergyShieldPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.BlastHull:
                    perk = new BlastHullPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.PerfectLuck:
                    perk = new PerfectLuckPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.Ignoration:
                    perk = new TypeOnlyPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.AngerAmplifier:
                    perk = new AngerAmplifierPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.Revival:
                    perk = new RevivalPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.ComboBreaker:
                    perk = new ComboBreakerPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.Preparation1:
                    perk = new Preparation1Perk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.Preparation2:
                    perk = new Preparation2Perk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.ShieldAbsorbtion:
                    perk = new AbsorbtionPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.KillingSpree:
                    perk = new KillingSpreePerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.DeathExplosions:
                    perk = new DeathExplosionsPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.SuperArmor:
                    perk = new SuperArmorPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.Cooperation:
                    perk = new CooperationPerk(type, levelRequirement, perkRequirement);
                    break;
                case PerkTypeEnum.SwarmingRockets:
                    // Object initializers run after the constructor, so these values override the
                    // class defaults. SwarmingRockets turns PowerRocketsPerk's Value 0 and Value2
                    // 0.2 into 0.2 and 0.2, which gives ×1.2 ammo as well as ×1.2 radius and
                    // damage.
                    perk = new PowerRocketsPerk(type, levelRequirement, perkRequirement){Value=0.2f, Value2=0.2f};
                    break;
                case PerkTypeEnum.RetributionShield:
                    // RetributionShield reuses SuperShieldPerk, with Value set to 0.3 after
                    // construction.
                    perk = new SuperShieldPerk(type, levelRequirement, perkRequirement){Value=0.3f};
                    break;
                case PerkTypeEnum.ExplosiveShield2:
                    // ExplosiveShield2 reuses QuickShieldPerk, whose HandlePerk multiplies shield
                    // RegenSpeed by 1 + Value. This instance therefore gives ×1.3 instead of the
                    // default ×1.25.
                    perk = new QuickShieldPerk(type, levelRequirement, perkRequirement) { Value = 0.3f, Value2 = 1f };
                    break;
                // Any type without a case, including None, still yields an EmptyPerk rather than
                // null, so callers can always read its Type and requirements.
                default:
                    perk = new EmptyPerk(type, levelRequirement, perkRequirement);
                    break;
            }

            // Runs for every created perk, including the EmptyPerk fallback, before it is
            // returned.
            PerkDescription.InsertTexts(perk);
            
            return perk;
        }

        /// <summary>
        /// First block for coop player 0. All three story ships use it in place of their solo first
        /// block.
        /// </summary>
        private static void AddFirstPlayerPerks(List<Perk> perks)
        {
            perks.Add(CreatePerk(PerkTypeEnum.Revival, 0, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.TacticalBurst1, 2, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.TacticalBurst2, 4, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.Cooperation, 6, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.FrontWeaponFirePower1, 9, PerkTypeEnum.None));
        }

        /// <summary>
        /// First block for coop player 1. It shares Revival at 0 and Cooperation at 6 with player
        /// 0's block and differs in the other three entries.
        /// </summary>
        private static void AddSecondPlayerPerks(List<Perk> perks)
        {
            perks.Add(CreatePerk(PerkTypeEnum.Revival, 0, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.SideFire, 2, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.WideSpread, 4, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.Cooperation, 6, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.SideWeaponFirePower1, 9, PerkTypeEnum.None));
        }

        /// <summary>
        /// Builds the speed ship's perks as five blocks at levels 0, 2, 4, 6 and 9; with coopIndex
        /// 0, 1 or 2 the list holds 25 perks, and any other value skips the first block, leaving
        /// 20. Every prerequisite is None, so GetAvailablePerks gates them by level alone. At ship
        /// level 5, each untaken entry at levels 0, 2 and 4 is offered.
        /// </summary>
        private static List<Perk> GetSpeedPerks(int coopIndex)
        {
            List<Perk> perks = new List<Perk>();

            // coopIndex is the ship slot plus the coop offset, not a flag. 0 means a solo player,
            // and 1 and 2 select the two coop blocks.
            if (coopIndex == 0)
            {
                perks.Add(CreatePerk(PerkTypeEnum.FrontLoaded1, 0, PerkTypeEnum.None));
                perks.Add(CreatePerk(PerkTypeEnum.TacticalBurst1, 2, PerkTypeEnum.None));
                perks.Add(CreatePerk(PerkTypeEnum.FocusedFire, 4, PerkTypeEnum.None));
                perks.Add(CreatePerk(PerkTypeEnum.FrontLoaded2, 6, PerkTypeEnum.None));
                perks.Add(CreatePerk(PerkTypeEnum.FrontWeaponFirePower1, 9, PerkTypeEnum.None));
            }
            else if (coopIndex == 1)
            {
                AddFirstPlayerPerks(perks);
            }
            else if (coopIndex == 2)
            {
                AddSecondPlayerPerks(perks);
            }

            // The remaining four blocks are the same for solo and coop players.
            perks.Add(CreatePerk(PerkTypeEnum.Berserk, 0, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.ComboBreaker, 2, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.Revenge, 4, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.AngerAmplifier, 6, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.KillingSpree, 9, PerkTypeEnum.None));

            perks.Add(CreatePerk(PerkTypeEnum.RocketLoad1, 0, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.PowerRockets1, 2, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.RocketLoad2, 4, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.PowerRockets2, 6, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.DeathExplosions, 9, PerkTypeEnum.None));

            perks.Add(CreatePerk(PerkTypeEnum.AfterShield, 0, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.SuperShield1, 2, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.SuperShield2, 4, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.SavingGrace, 6, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.ShieldAbsorbtion, 9, PerkTypeEnum.None));


            perks.Add(CreatePerk(PerkTypeEnum.LightArmor1, 0, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.Resilient, 2, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.LightArmor2, 4, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.Speed1, 6, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.Ignoration, 9, PerkTypeEnum.None));

            return perks;
        }

        /// <summary>
        /// Same shape as GetSpeedPerks, but with the balanced ship's perks. Only the first block
        /// and the level-9 perk of the rocket block depend on coopIndex.
        /// </summary>
        private static List<Perk> GetBalancedPerks(int coopIndex)
        {
            List<Perk> perks = new List<Perk>();

            if (coopIndex == 0)
            {
                perks.Add(CreatePerk(PerkTypeEnum.TacticalBurst1, 0, PerkTypeEnum.None));
                perks.Add(CreatePerk(PerkTypeEnum.WideSpread, 2, PerkTypeEnum.None));
                perks.Add(CreatePerk(PerkTypeEnum.SideFire, 4, PerkTypeEnum.None));
                perks.Add(CreatePerk(PerkTypeEnum.TacticalBurst2, 6, PerkTypeEnum.None));
                perks.Add(CreatePerk(PerkTypeEnum.SideWeaponFirePower1, 9, PerkTypeEnum.None));
            }
            else if (coopIndex == 1)
            {
                AddFirstPlayerPerks(perks);
            }
            else if (coopIndex == 2)
            {
                AddSecondPlayerPerks(perks);
            }

            perks.Add(CreatePerk(PerkTypeEnum.RocketLoad1, 0, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.Preparation1, 2, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.PowerRockets1, 4, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.Preparation2, 6, PerkTypeEnum.None));

            // Solo players get FrontWeaponFirePower1 at level 9 here, and coop players get
            // KillingSpree instead. For coop player 0 the first block already holds
            // FrontWeaponFirePower1, so this keeps that type from appearing twice.
            if (coopIndex == 0)
            {
                perks.Add(CreatePerk(PerkTypeEnum.FrontWeaponFirePower1, 9, PerkTypeEnum.None));
            }
            else
            {
                perks.Add(CreatePerk(PerkTypeEnum.KillingSpree, 9, PerkTypeEnum.None));
            }

            perks.Add(CreatePerk(PerkTypeEnum.PerfectedShield1, 0, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.Perfectionism1, 2, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.Perfectionism2, 4, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.PerfectedShield2, 6, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.PerfectLuck, 9, PerkTypeEnum.None));


            perks.Add(CreatePerk(PerkTypeEnum.SelfRepair1, 0, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.RocketConstruction1, 2, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.SelfRepair2, 4, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.RocketConstruction2, 6, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.EmergencyRepair, 9, PerkTypeEnum.None));

            perks.Add(CreatePerk(PerkTypeEnum.QuickShield, 0, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.SuperShield1, 2, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.Resilient, 4, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.SuperShield2, 6, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.DefensiveHarmony, 9, PerkTypeEnum.None));

            return perks;
        }

        /// <summary>
        /// The armored ship's blocks. Its level-9 perks include the three types that CreatePerk
        /// builds from reused classes with overridden values: SwarmingRockets, RetributionShield
        /// and ExplosiveShield2.
        /// </summary>
        private static List<Perk> GetArmoredPerks(int coopIndex)
        {
            List<Perk> perks = new List<Perk>();

            if (coopIndex == 0)
            {
                perks.Add(CreatePerk(PerkTypeEnum.DirectionalFighting1, 0, PerkTypeEnum.None));
                perks.Add(CreatePerk(PerkTypeEnum.WideSpread, 2, PerkTypeEnum.None));
                perks.Add(CreatePerk(PerkTypeEnum.Multishot, 4, PerkTypeEnum.None));
                perks.Add(CreatePerk(PerkTypeEnum.DirectionalFighting2, 6, PerkTypeEnum.None));
                perks.Add(CreatePerk(PerkTypeEnum.SideWeaponFirePower1, 9, PerkTypeEnum.None));
            }
            else if (coopIndex == 1)
            {
                AddFirstPlayerPerks(perks);
            }
            else if (coopIndex == 2)
            {
                AddSecondPlayerPerks(perks);
            }

            perks.Add(CreatePerk(PerkTypeEnum.RocketLoad1, 0, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.RocketLoad2, 2, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.CombinationAttack, 4, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.RocketLoad3, 6, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.SwarmingRockets, 9, PerkTypeEnum.None));


            perks.Add(CreatePerk(PerkTypeEnum.Resilient, 0, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.BlastHull, 2, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.EnergyShield, 4, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.Revenge, 6, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.RetributionShield, 9, PerkTypeEnum.None));


            perks.Add(CreatePerk(PerkTypeEnum.ExplosiveShield1, 0, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.LowConsumption, 2, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.SuperShield1, 4, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.QuickShield, 6, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.ExplosiveShield2, 9, PerkTypeEnum.None));

            perks.Add(CreatePerk(PerkTypeEnum.HeavyWeight1, 0, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.RammingForm, 2, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.HeavyWeight2, 4, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.Persistance, 6, PerkTypeEnum.None));
            perks.Add(CreatePerk(PerkTypeEnum.SuperArmor, 9, PerkTypeEnum.None));

            return perks;
        }

        /// <summary>
        /// Arcade uses one perk for every ship and player, at level 0 with no prerequisite, so
        /// GetAvailablePerks offers it at any level until it is taken.
        /// </summary>
        private static List<Perk> GetArcadePerks()
        {
            return new List<Perk>() 
            {
                CreatePerk(PerkTypeEnum.RocketConstructionArcade, 0, PerkTypeEnum.None),
            };
        }
    }
}
