/*
 * Lets one player pick a secondary weapon from a fixed list of six names, with the number of
 * usable entries gated by story unlocks and level progress. SetGunButtons builds the button rows
 * from GetAvailableSecondaries. Each change to WeaponIndex writes the chosen name into GameData's
 * SecondaryWeapon slot for this user and refreshes the player's weaponry and tooltip.
 * AcceptChanges copies that choice into OriginalSecondaryWeapon, while GoBack copies the original
 * back, so leaving without accepting undoes the selection.
 */
using System.Collections.Generic;
using DordeRel.Graphics;
using DordeRel.GUI;
using Alignment = DordeRel.GUI.Alignment;
using Raldevel.Data;
using Microsoft.Xna.Framework;
using Raldevel.Result;
using Raldevel.Player;
using Raldevel.Story;
using DordeRel.Common;
using Raldevel.Descriptions;
using Raldevel.Data.Upgrades;

namespace Raldevel.Gui.Upgrade
{
    public class SecondaryWeaponUpgradeGui : BaseWeaponSelectGui
    {
        /// <summary>
        /// Position in this array is both the button slot and the WeaponIndex value; the last entry
        /// only gets a button through the MultiRocket unlock.
        /// </summary>
        string[] weaponStrings = new string[] { "rocket", "swarm", "bomb", "homing", "railgun", "multirocket" };
        
        public SecondaryWeaponUpgradeGui(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch, Microsoft.Xna.Framework.Content.ContentManager content, int userIndex) : base(spriteBatch, content, userIndex)
        {
        }

        protected override List<WeaponData> GetWeaponList()
        {
            return null;
        }

        protected override void AcceptChanges()
        {
            GameData.GetData.OriginalSecondaryWeapon[userIndexStored] = GameData.GetData.SecondaryWeapon[userIndexStored];
        }

        protected override int WeaponIndex
        {
            get
            {
                return weaponIndex;
            }
            set
            {
                // Reassigning the current index does nothing, so the weapon refresh and tooltip
                // rebuild below run only on a real change.
                if (weaponIndex == value)
                {
                    return;
                }
                // Out-of-range values are clamped to 0..5; for example 7 becomes 5 ("multirocket")
                // and -1 becomes 0 ("rocket").
                weaponIndex = value.KeepInsideBounds(0, weaponStrings.Length - 1);
                GameData.GetData.SecondaryWeapon[userIndexStored] = weaponStrings[weaponIndex];
                playerService.ChangeWeaponry(WeaponsFiring.Secondary);
                menuTips.Text = ZLib.WrapText(WeaponDescriptions.GetSecondaryGunToolTip(weaponStrings[weaponIndex]), tipRows, tipLines);
            }
        }

        protected override void SetGunButtons()
        {
            // All six slots first get a blank, hidden, disabled button, so slots past the unlocked
            // count hold a button that cannot be seen or used.
            for (int i = 0; i < 6; i++)
            {
                gunButton[i] = new MenuTextButton(screenArea, new Vector2(buttonLeft, buttonTop + i * buttonInterval), new Vector2(buttonRight, buttonTop + i * buttonInterval + buttonHeight), buttonNormal, buttonSelected, buttonPressed, buttonFont, buttonActiveFont, "") { Alignment = Alignment.FullFill };                
                gunButton[i].Visible = false;
                gunButton[i].Enabled = false;
            }
            // The first GetAvailableSecondaries() slots are then replaced by labelled, enabled
            // buttons in array order.
            for (int i = 0; i < GetAvailableSecondaries(); i++)
            {
                gunButton[i] = new MenuTextButton(screenArea, new Vector2(buttonLeft, buttonTop + i * buttonInterval),
                                                          new Vector2(buttonRight, buttonTop + i * buttonInterval + buttonHeight),
                                                          buttonNormal, buttonSelected, buttonPressed, buttonFont, buttonActiveFont, weaponStrings[i]) { Alignment = Alignment.FullFill };
                gunButton[i].Enabled = true;
                gunButton[i].Visible = true;
                    // On the last unlocked row, a MultiRocket unlock fills slot 5 but draws it one
                    // row below that row; with 3 unlocked it sits in the fourth row, leaving slots
                    // 3 and 4 hidden.
                    if (i == GetAvailableSecondaries()-1 && (ResultManager.GetData.StateOfGame.Unlocks & StoryUnlocks.MultiRocket) == StoryUnlocks.MultiRocket)
                    {
                        gunButton[5] = new MenuTextButton(screenArea, new Vector2(buttonLeft, buttonTop + (i + 1) * buttonInterval),
                                                                      new Vector2(buttonRight, buttonTop + (i + 1) * buttonInterval + buttonHeight),
                                                                      buttonNormal, buttonSelected, buttonPressed, buttonFont, buttonActiveFont, weaponStrings[5]) { Alignment = Alignment.FullFill };
                        gunButton[5].Enabled = true;
                        gunButton[5].Visible = true;
                    }
            }
        }

        /// <summary>
        /// Returns how many of the first five weapons are offered: 5 with the AllSecondaryWeapons
        /// unlock, otherwise by NextLevelIndex thresholds, e.g. 9 gives 3 (rocket, swarm, bomb) and
        /// 2 gives 1.
        /// </summary>
        protected int GetAvailableSecondaries()
        {
            if ((ResultManager.GetData.StateOfGame.Unlocks & StoryUnlocks.AllSecondaryWeapons) == StoryUnlocks.AllSecondaryWeapons)
            {
                return 5;
            }
            if (GameData.GetData.NextLevelIndex > 14)
            {
                return 5;
            }
            else if (GameData.GetData.NextLevelIndex > 11)
            {
                return 4;
            }
            else if (GameData.GetData.NextLevelIndex > 7)
            {
                return 3;
            }
            else if (GameData.GetData.NextLevelIndex > 3)
            {
                return 2;
            }
            else
            {
                return 1;
            }
        }

        protected override void GoBack()
        {
            // Discards an unaccepted choice by restoring the stored original before the base class
            // handles leaving.
            GameData.GetData.SecondaryWeapon[userIndexStored] = GameData.GetData.OriginalSecondaryWeapon[userIndexStored];
            base.GoBack();
        }


        public override string HeaderText
        {
            get { return "Choose secondary weapon"; }
        }

        public override void Selected()
        {
            // Resetting to -1 ensures the next valid index passed to WeaponIndex differs from the
            // stored value and is not skipped by the equality check.
            weaponIndex = -1;
            gunButton[0].SelectSoundPlayed = true;
            Select(gunButton[FindGunControlIndex(GameData.GetData.SecondaryWeapon[userIndexStored])]);
            playerService.ChangeWeaponry(WeaponsFiring.Secondary);
            // Clears the new-secondary-weapons flag once this screen has been shown.
            GameData.GetData.NewSecondaryWeapons = false;
        }

        /// <summary>
        /// Linear search by exact name; an unknown name falls back to slot 0.
        /// </summary>
        protected int FindGunControlIndex(string gunName)
        {
            for (int i = 0; i < weaponStrings.Length; i++)
            {
                if (weaponStrings[i] == gunName)
                {
                    return i;
                }
            }
            return 0;
        }
    }
}
