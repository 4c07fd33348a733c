/*
 * Builds one player ship, or two in coop, from the stored game data: ship type and form, main and
 * rear weapon choices, and perks. The ships are registered with the unit engine and flagged
 * InMenu. Construction registers the manager as IRaldevelPlayerUpgradeService. Initialize loads
 * the form and weapon tables, and CreateShip indexes into them, so Initialize must run before
 * LoadContent. Each Update makes every ship fire its front weapons according to three firing
 * flags; SetInput ignores input. ChangeWeaponry resets those flags and rebuilds the ships from
 * scratch.
 */
#region Usings
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Screen;
using Raldevel.Graphics;
using Raldevel.Player.Perks;
using Raldevel.Shield;
using Raldevel.Story;
using Raldevel.Screen;
using Raldevel.Data.Upgrades;
using Raldevel.Level;
using Raldevel.Weapons;
using System;
#endregion


namespace Raldevel.Player
{
    class UpgradePlayerManager : PlayerManagerBase, IRaldevelPlayerUpgradeService
    {
        /// <summary>
        /// Set only by ChangeWeaponry; all start true, so every weapon group fires until told
        /// otherwise.
        /// </summary>
        private bool mainFiring = true;
        private bool rearFiring = true;
        private bool secondaryFiring = true;

        /// <summary>
        /// Indexed first by ship type and then by a choice index; the weapon tables take the ship
        /// type plus a perk bonus of 0 or 1.
        /// </summary>
        private List<Data.Upgrades.Shipform>[] formDatas;
        private List<WeaponData>[] rearWeapons;
        private List<WeaponData>[] mainWeapons;

        /// <summary>
        /// Fetched in Initialize; CreateShip registers every new ship with it.
        /// </summary>
        private IUnitEngineService unitEngineService;

        public float CombinedTangentX { get; set; }

        public UpgradePlayerManager(ContentManager content)
            : base(content)
        {
            // Removed again in Dispose.
            Z.Services.AddService(typeof(IRaldevelPlayerUpgradeService), this);
        }

        public override void Initialize()
        {
            unitEngineService = ((IUnitEngineService) Z.Services.GetService(typeof (IUnitEngineService)));
            // Filled here because CreateShip, reached from LoadContent, reads them.
            formDatas = DataModifier.GetAllShipForms(content);

            mainWeapons = DataModifier.GetAllWeapons(content, false);
            rearWeapons = DataModifier.GetAllWeapons(content, true);

            base.Initialize();
        }

        public override void LoadContent()
        {
            // Existing ships are marked expired before CreateShip replaces the list.
            foreach (PlayerShip ship in Ships)
                if (ship != null)
                    ship.HasExpired = true;

            CreateShip();

            base.LoadContent();
        }

        private void CreateShip()
        {
            // Replaces the list outright; the old ships stay reachable only through other holders.
            ships = new List<PlayerShip>();

            //load shipform
            int[] shipChoice = new int[2];
            
            int shipAdd = 0;
            int weaponAdd = 0;

            // ShipIndex[1] and ShipIndex[2] are the form choices for player one and player two;
            // ShipIndex[0] is the shared ship type.
            shipChoice[0] = GameData.GetData.ShipIndex[1];
            shipChoice[1] = GameData.GetData.ShipIndex[2];

            Vector3[] positions = new Vector3[2];

            // Alone, the ship sits at x 0; in coop the ships sit at x -100 and x 100, both at z
            // 240. positions[1] is only read in coop.
            if (!GameData.GetData.Coop)
                positions[0] = new Vector3(0, 0, 240);
            else
            {
                positions[0] = new Vector3(-100, 0, 240);
                positions[1] = new Vector3(100, 0, 240);
            }
            // One shield model is shared by both ships.
            ShieldModel shield = new ShieldModel("shield", content, worldService.LightSettings);

            // Type is capped at 7, so a stored 9 becomes 7 for both the form and weapon lookups.
            int shipType = Math.Min(GameData.GetData.ShipIndex[0], 7);

            Data.Upgrades.Shipform formData = formDatas[shipType][shipChoice[0]];

            Perks.PerkSystem ps = Perks.PerkFactory.GetPerkSystem(0);

            // A perk shifts only the weapon table row. For example, type 3 with
            // FrontWeaponFirePower1 takes its main weapon from mainWeapons[4], while the form
            // still comes from formDatas[3].
            if (ps.GetPerk(PerkTypeEnum.FrontWeaponFirePower1) != null)
                shipAdd = 1;
            if (ps.GetPerk(PerkTypeEnum.SideWeaponFirePower1) != null)
                weaponAdd = 1;

            WeaponData mainWeaponData;
            // With main fire off, a null main weapon is passed to GetShip.
            if (mainFiring)
                mainWeaponData = mainWeapons[shipType + shipAdd][GameData.GetData.MainWeaponIndex[1]];
            else
                mainWeaponData = null;

            WeaponData rearWeapondata;

            // In coop, player one gets no rear weapon and player two gets no main weapon.
            if (rearFiring && !GameData.GetData.Coop)
                rearWeapondata = rearWeapons[shipType + weaponAdd][GameData.GetData.RearWeaponIndex[1]];
            else
                rearWeapondata = null;
            
            // Player one is Cyan in coop and Blue when alone; player two is always Red.
            PlayerColor color = GameData.GetData.Coop
                                    ? PlayerColor.Cyan
                                    : PlayerColor.Blue;

            ships.Add(GetShip(formData, positions[0], mainWeaponData, rearWeapondata,
                              shipType, shipChoice[0],
                              shield, color, ps.ShieldType, 0));

            // Perks are attached and applied after GetShip has built the ship.
            ships[0].PerkSystem = ps;
            ships[0].PerkSystem.HandlePerks(ships[0]);
            
            if (GameData.GetData.Coop)
            {
                // Player two keeps the same ship type but uses its own form choice and perk
                // system.
                formData = formDatas[shipType][shipChoice[1]];
                Perks.PerkSystem ps2 = Perks.PerkFactory.GetPerkSystem(1);
                // Reset so that only player two's own perk can raise its rear weapon row.
                // RearWeaponIndex[1] is used for both players.
                weaponAdd = 0;
                if (ps2.GetPerk(PerkTypeEnum.SideWeaponFirePower1) != null)
                    weaponAdd = 1;

                if (rearFiring)
                    rearWeapondata = rearWeapons[shipType + weaponAdd][GameData.GetData.RearWeaponIndex[1]];
                else
                    rearWeapondata = null;

                ships.Add(GetShip(formData, positions[1], null, rearWeapondata,
                                  shipType, shipChoice[1],
                                  shield, PlayerColor.Red, ps2.ShieldType, 1));

                ships[1].PerkSystem = ps2;
                ships[1].PerkSystem.HandlePerks(ships[1]);
            }

            // Every created ship is registered and marked InMenu.
            foreach (PlayerShip playerShip in ships)
            {
                unitEngineService.RegisterShip(playerShip);
                playerShip.InMenu = true;
            }
        }


        /// <summary>
        /// Removes this manager's service along with the IPlayerService and IRaldevelPlayerService
        /// entries.
        /// </summary>
        public override void Dispose()
        {
            Z.Services.RemoveService(typeof(IPlayerService));
            Z.Services.RemoveService(typeof(IRaldevelPlayerService));
            Z.Services.RemoveService(typeof(IRaldevelPlayerUpgradeService));
        }


        /// <summary>
        /// Forces front firing mode every frame; Shooting is true when either main or rear fire is
        /// enabled, and Shoot runs before Update.
        /// </summary>
        public override void Update(ZGameTime zTime)
        {
            foreach (PlayerShip playerShip in ships)
            {
                playerShip.FiringMode = FiringMode.front;
                playerShip.Shooting = (mainFiring || rearFiring);
                playerShip.SecondaryFiring = secondaryFiring;
                playerShip.Shoot(zTime);
                playerShip.Update(zTime);
            }

            base.Update(zTime);
        }

        /// <summary>
        /// Empty, so ships here never respond to direction, rotation or button input.
        /// </summary>
        public override void SetInput(Vector2 direction, Vector2? rotation,
                                      System.Collections.BitArray buttonData)
        {
        }

        /// <summary>
        /// Each flag is tested separately. For example, Main | Rear turns main and rear on and
        /// secondary off, and then the ships are rebuilt so the new weapons take effect.
        /// </summary>
        public void ChangeWeaponry(WeaponsFiring firingWith)
        {
            secondaryFiring = (firingWith & WeaponsFiring.Secondary) == WeaponsFiring.Secondary;
            mainFiring = (firingWith & WeaponsFiring.Main) == WeaponsFiring.Main;
            rearFiring = (firingWith & WeaponsFiring.Rear) == WeaponsFiring.Rear;

            foreach (PlayerShip playerShip in ships)
                if (playerShip != null)
                    playerShip.HasExpired = true;

            ships.Clear();

            // CreateShip assigns a fresh list, so the Clear above only empties the old one.
            CreateShip();
        }
    }
}
