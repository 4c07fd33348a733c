/*
 * Player perks, each holding two numbers, Value and Value2, whose meaning depends on the perk and
 * is read by code such as the collision handler. Perks that also implement IUpdateablePerk run
 * Update every frame. The toggle perks here add Value to weapon ReloadHaste when their condition
 * starts and subtract the same amount when it ends. A private active flag keeps each boost from
 * being added twice.
 */
using System;
using Raldevel.Common;
using Microsoft.Xna.Framework;
using Raldevel.Graphics;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Story;

namespace Raldevel.Player.Perks
{
    /// <summary>
    /// Base for all perks. HandlePerk is the one-time hook; some perks leave it empty and act only
    /// through Update or through code that reads their values.
    /// </summary>
    public abstract class Perk
    {
        public PerkTypeEnum Type;

        public bool Learned { get; set; }
        public int LevelRequirement { get; set; }
        public PerkTypeEnum PerkRequirement { get; set; }
        public virtual string ToolTip { get; set; }
        public string Name { get; set; }
        public Perk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
        {
            Type = type;
            LevelRequirement = levelRequirement;
            PerkRequirement = perkRequirement;
        }
        
        public float Value { get; set; }
        public float Value2 { get; set; }

        public abstract void HandlePerk( PlayerShip ship );
    }

    /// <summary>
    /// Value is the cooldown in frame-time units (15), and Value2 is the share of energy damage
    /// removed (1.0, all of it).
    /// </summary>
    public class AbsorbtionPerk : Perk, IUpdateablePerk
    {
        public AbsorbtionPerk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement) :
            base(type, levelRequirement, perkRequirement)
        {
            Value = 15;
            Value2 = 1.0f;
        }

        private float timeUntilNext = 0;
        public bool Ready
        {
            get
            {
                // The timer keeps falling below zero while idle, and Used resets it to Value.
                return timeUntilNext <= 0;
            }
        }

        public override void HandlePerk(PlayerShip ship)
        {
        }

        public void Used()
        {
            timeUntilNext = Value;
        }

        public void Update(ZGameTime zTime, PlayerShip ship)
        {
            timeUntilNext -= zTime.F;
        }
    }
    
    /// <summary>
    /// Makes the Berserk, Revenge and ComboBreaker Values half as large again, e.g. Berserk 0.25
    /// becomes 0.375. Each call multiplies again.
    /// </summary>
    public class AngerAmplifierPerk : Perk
    {
        public AngerAmplifierPerk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement) :
            base(type, levelRequirement, perkRequirement)
        {
            Value = 0.5f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
            Perk perk = ship.PerkSystem.GetPerk(PerkTypeEnum.Berserk);
            if (perk != null)
                perk.Value *= 1+Value;

            perk = ship.PerkSystem.GetPerk(PerkTypeEnum.Revenge);
            if (perk != null)
                perk.Value *= 1 + Value;

            perk = ship.PerkSystem.GetPerk(PerkTypeEnum.ComboBreaker);
            if (perk != null)
                perk.Value *= 1 + Value;
        }
    }

    /// <summary>
    /// Adds Value (0.25) reload haste to the main, rear and secondary weapons while the shield is
    /// down, and removes it when the shield comes back.
    /// </summary>
    public class BerserkPerk : Perk, IUpdateablePerk
    {
        public BerserkPerk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
            Value = 0.25f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
        }
        private bool active  = false;
        public void Update(ZGameTime zTime, PlayerShip ship)
        {
            if (!ship.ShieldDown)
            {
                if (active)
                {
                    active = false;
                    
                    if (ship.mainGun != null)
                        ship.mainGun.ReloadHaste -= Value;

                    if (ship.rearGun != null)
                        ship.rearGun.ReloadHaste -= Value;

                    if (ship.secondaryWeapon != null)
                        ship.secondaryWeapon.ReloadHaste -= Value;
                }
            }
            else
            {
                if (!active)
                {
                    active = true;
                    
                    if (ship.mainGun != null)
                        ship.mainGun.ReloadHaste += Value;

                    if (ship.rearGun != null)
                        ship.rearGun.ReloadHaste += Value;

                    if (ship.secondaryWeapon != null)
                        ship.secondaryWeapon.ReloadHaste += Value;
                }
            }
        }
    }

    /// <summary>
    /// Value is the share of damage removed from hits taken while the shield is down.
    /// </summary>
    public class BlastHullPerk : Perk
    {
        public BlastHullPerk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
            Value = 0.25f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
        }
    }

    /// <summary>
    /// Speeds the main and rear guns by Value while the secondary weapon is reloading, and removes
    /// it when reloading ends.
    /// </summary>
    public class CombinationAttackPerk : Perk, IUpdateablePerk
    {
        public CombinationAttackPerk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
            Value = 0.25f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
        }

        private bool active;

        public void Update(ZGameTime zTime, PlayerShip ship)
        {


            if (ship.secondaryWeapon != null && ship.secondaryWeapon.Reloading)
            {
                if (!active)
                {
                    active = true;
                    if (ship.mainGun != null)
                        ship.mainGun.ReloadHaste += Value;

                    if (ship.rearGun != null)
                        ship.rearGun.ReloadHaste += Value;
                }
            }
            else
            {
                if (active)
                {
                    active = false;
                    if (ship.mainGun != null)
                        ship.mainGun.ReloadHaste -= Value;

                    if (ship.rearGun != null)
                        ship.rearGun.ReloadHaste -= Value;
                }
            }

        }
    }

    /// <summary>
    /// The boost starts on the frame ExplosionMultiplier drops from 8 or more to below 8. It lasts
    /// Value2 seconds (5), or ends early if the multiplier reaches 8 again. A missing story service
    /// counts as not breaking.
    /// </summary>
    public class ComboBreakerPerk : Perk, IUpdateablePerk
    {
        public ComboBreakerPerk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
            Value = 0.25f;
            Value2 = 5;
        }

        public override void HandlePerk(PlayerShip ship)
        {
        }

        private bool active = false;
        private bool wasBreaking = false;
        private float beenOn = 0;

        public void Update(ZGameTime zTime, PlayerShip ship)
        {
            IRaldevelStoryManagerService storyService = (IRaldevelStoryManagerService)
                Z.Services.GetService(typeof(IRaldevelStoryManagerService));

            bool breaking = storyService != null && storyService.ExplosionMultiplier >= 8;

            if (active)
            {
                beenOn += zTime.F;
                if (beenOn > Value2 || breaking)
                {
                    beenOn = 0;

                    active = false;

                    if (ship.mainGun != null)
                        ship.mainGun.ReloadHaste -= Value;

                    if (ship.rearGun != null)
                        ship.rearGun.ReloadHaste -= Value;

                    if (ship.secondaryWeapon != null)
                        ship.secondaryWeapon.ReloadHaste -= Value;
                }
            }
            else if (!breaking && wasBreaking && !active)
            {
                active = true;

                if (ship.mainGun != null)
                    ship.mainGun.ReloadHaste += Value;

                if (ship.rearGun != null)
                    ship.rearGun.ReloadHaste += Value;

                if (ship.secondaryWeapon != null)
                    ship.secondaryWeapon.ReloadHaste += Value;
            }
            // Kept for the next frame, so the drop from breaking is caught only once.
            wasBreaking = breaking;

        }
    }
}
