/*
 * Front-weapon variant of the weapon select screen. It asks DataModifier for the current ship
 * form's weapons with the false flag and shows each one with its main-gun tooltip. A selection is
 * stored in GameData.MainWeaponIndex, with the tier in slot 0 and the stored index in slot 1.
 * OriginalMainWeaponIndex holds the kept choice: AcceptChanges copies the current pair into it and
 * GoBack copies it back, so leaving without confirming undoes the preview.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using DordeRel.GUI;
using DordeRel.Input;
using DordeRel.Common;
using DordeRel.Audio;
using DordeRel.Graphics;

using Raldevel.Story;
using Raldevel.Screen;
using Raldevel.Data;

using ZLib = DordeRel.Common.ZLib;
using Raldevel.Player;
using Raldevel.Data.Upgrades;

using Raldevel.Descriptions;

namespace Raldevel.Gui.Upgrade
{
    public class MainGunUpgradeGui : BaseWeaponSelectGui
    {
        public MainGunUpgradeGui(SpriteBatch spriteBatch, ContentManager content, int userIndex)
            : base(spriteBatch, content, userIndex)
        {

        }

        protected override List<WeaponData> GetWeaponList()
        {
          return DataModifier.GetAvailableWeapons(content, DataModifier.GetCurrentShipForm(content,
                GameData.GetData, userIndexStored), false, out weaponIndexes);
        }

        protected override void AcceptChanges()
        {
                GameData.GetData.OriginalMainWeaponIndex[0] = GameData.GetData.MainWeaponIndex[0];
                GameData.GetData.OriginalMainWeaponIndex[1] = GameData.GetData.MainWeaponIndex[1];
        }

        protected override void AddWeaponData(MenuTextButton button, WeaponData weaponData)
        {
            // Each call appends one description, which keeps weaponDescriptions aligned with
            // gunButton because SetGunButtons calls this once per button, in order.
            weaponDescriptions.Add(WeaponDescriptions.GetMainGunToolTip(weaponData));
            base.AddWeaponData(button, weaponData);
        }

        protected override int WeaponIndex
        {
            get { return weaponIndex; }

            set
            {
                // HandleInput assigns this on every pass while a button is selected, so the early
                // return stops repeated weaponry changes.
                if (weaponIndex == value)
                {
                    return;
                }

                weaponIndex = value;
                GameData.GetData.MainWeaponIndex[0] = weapons[value].WeaponTier;
                GameData.GetData.MainWeaponIndex[1] = weaponIndexes[value];
                playerService.ChangeWeaponry(WeaponsFiring.Main);
            }
        }

        protected override void GoBack()
        {
            // Cleared on every exit, whether the choice was confirmed or cancelled.
            GameData.GetData.NewMainWeapons = false;

            GameData.GetData.MainWeaponIndex[0] = GameData.GetData.OriginalMainWeaponIndex[0];
            GameData.GetData.MainWeaponIndex[1] = GameData.GetData.OriginalMainWeaponIndex[1];

            base.GoBack();
        }

        public override string HeaderText
        {
            get { return "Choose front weapon"; }
        }

        public override void Selected()
        {
            // Reset to -1, which no button index can equal, so the next WeaponIndex assignment
            // from HandleInput always applies and previews again.
            weaponIndex = -1;
            // Selects the button showing the stored weapon, or the first button when
            // FindGunControlIndex finds no match.
            Select(gunButton[FindGunControlIndex(GameData.GetData.MainWeaponIndex[1])]);
            playerService.ChangeWeaponry(WeaponsFiring.Main);
        }

    }
}
