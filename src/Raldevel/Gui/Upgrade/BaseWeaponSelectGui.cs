/*
 * Shared screen for picking one weapon from a list, used by the front and side weapon screens,
 * which supply the list, the tooltip text and where the choice is stored. Initialize and
 * RefreshData fetch the list through GetWeaponList and lay out one text button per weapon through
 * SetGunButtons. The AddWeaponData calls there fill weaponDescriptions in the same order as
 * gunButton. While browsing, the selected button is pushed into WeaponIndex so the ship previews
 * it. Confirming calls AcceptChanges before GoBack, so the preview becomes the kept choice; Cancel
 * or the cancel input only goes back, and the subclass restores the old weapon.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using DordeRel.GUI;
using Alignment = DordeRel.GUI.Alignment;
using DordeRel.Input;
using DordeRel.Common;
using DordeRel.Audio;
using DordeRel.Graphics;

using Raldevel.Story;
using Raldevel.Screen;
using Raldevel.Data;

using ZLib = DordeRel.Common.ZLib;

using Raldevel.Data.Upgrades;

namespace Raldevel.Gui.Upgrade
{
    public abstract class BaseWeaponSelectGui : UpgradeGui
    {
        protected const string upgradeFolder = "upgrades/";
        protected int weaponTier;
        protected int weaponIndex;


        protected bool pressedButton;
        /// <summary>
        /// Fixed at eight slots, and SetGunButtons fills them by weapon position. GetWeaponList
        /// must therefore return at most eight weapons; unused slots stay null.
        /// </summary>
        protected MenuTextButton[] gunButton = new MenuTextButton[8];


        /// <summary>
        /// Filled through the out parameter of GetWeaponList. Entry i holds the stored weapon index
        /// shown on gun button i, which FindGunControlIndex searches to go from a stored index back
        /// to a button.
        /// </summary>
        protected List<int> weaponIndexes;

        protected CombinedButton backButton;


        public BaseWeaponSelectGui(SpriteBatch spriteBatch, ContentManager content, int userIndex) : base(spriteBatch, content, userIndex)
        {
        }
        protected List<WeaponData> weapons = new List<WeaponData>();

        /// <summary>
        /// One tooltip per gun button, in gunButton order. Only the subclass AddWeaponData
        /// overrides add to it, and Update reads it by button index.
        /// </summary>
        protected List<string> weaponDescriptions = new List<string>();

        protected abstract List<WeaponData> GetWeaponList();

        protected abstract void AcceptChanges();


        public override void Initialize()
        {
            // Must run first, because UpgradeGui.Initialize sets the layout fields (buttonTop,
            // buttonInterval and the rest) that the buttons below are placed with.
            base.Initialize();

            weapons = GetWeaponList();

            // Cancel is added before the gun buttons, which matches HandleInput treating gun
            // button i as menu position i + 1.
            AddControlButtons();
            SetGunButtons();
            AddGunButtons();
        }

        public void RefreshData()
        {
            weapons = GetWeaponList();
            RemoveGunButtons();
            // Cleared before SetGunButtons refills it; otherwise new descriptions would be
            // appended after the old ones and no longer line up with the buttons.
            weaponDescriptions.Clear();
            SetGunButtons();
            AddGunButtons();
        }

        public override void Update(ZGameTime zTime)
        {
            base.Update(zTime);

            if (weapons != null)
            {
                for (int i = 0; i < weapons.Count(); i++)
                {
                    if (gunButton[i].Selected)
                    {
                        menuTips.Text = ZLib.WrapText(weaponDescriptions[i], tipRows, tipLines);
                        break;
                    }

                }
            }
        }

        virtual protected void SetGunButtons()
        {
            // Gun buttons are spaced and sized at three quarters of a standard row, so eight fit
            // above Cancel, which sits at seven full intervals. With single-player values
            // buttonTop 0.1, interval 0.056 and height 0.054, button 2 spans 0.184 to 0.2245 and
            // Cancel starts at 0.492.
            float multiplier = 3f / 4f;

            for (int i = 0; i < weapons.Count; i++)
            {
                gunButton[i] = new MenuTextButton(screenArea,
                     new Vector2(buttonLeft, buttonTop + i * buttonInterval * multiplier),
                    new Vector2(buttonRight, buttonTop + i * buttonInterval * multiplier + buttonHeight * multiplier),
                    buttonNormal, buttonSelected, buttonPressed, buttonFont, buttonActiveFont, "")
                {
                    Alignment = Alignment.FullFill
                };
                AddWeaponData(gunButton[i], weapons[i]);
            }
        }

        virtual protected void AddWeaponData(MenuTextButton button, WeaponData weaponData)
        {
            button.Text = weaponData.Name;
        }

        public override void HandleInput(IInputService input, int userIndex)
        {
            ZMouse mouse = input.Mouse;
            if (mouse.IsLeftButtonJustPressed())
            {
                // Remembers a fresh left click so that the first release over an unselected button
                // only selects it instead of confirming it.
                pressedButton = true;
            }


            // UpgradeGui.HandleInput hides the cursor on up or down and runs GoBack on the cancel
            // input.
            base.HandleInput(input, userIndex);

            for (int i = 0; i < gunButton.Length; i++)
            {
                if (gunButton[i] != null && gunButton[i].Selected)
                {
                    // This runs on every call while a button is selected. Subclass setters return
                    // early when the index is unchanged, so the preview only switches on a new
                    // selection.
                    this.WeaponIndex = i;
                }

                if (gunButton[i] != null && gunButton[i].HandleInput(input, userIndex))
                {
                    if (pressedButton)
                    {
                        if (input.Mouse.State.LeftButton == ButtonState.Released)
                        {
                            // A mouse click on a button that is not yet the selected one only
                            // moves the selection there and clears pressedButton; the click does
                            // not count as a confirm.
                            if (selected != i + 1)
                            {
                                pressedButton = false;
                                selected = i + 1;
                                Select();

                                continue;
                            }
                        }

                    }

                    this.WeaponIndex = i;
                    // AcceptChanges copies the previewed weapon into the original slots before
                    // GoBack, whose subclass override restores from those slots. In the other
                    // order the choice would be undone.
                    AcceptChanges();
                    

                    GoBack();
                }
            }

            if (backButton.HandleInput(input, userIndex))
            {
                // Cancel returns without AcceptChanges, so the subclass GoBack puts the previous
                // weapon back.
                GoBack();
            }
        }

        /// <summary>
        /// Subclass setters write the chosen tier and stored index into GameData and refresh the
        /// player's weaponry preview.
        /// </summary>
        protected abstract int WeaponIndex { get; set;  }

        void AddGunButtons()
        {
            foreach (MenuTextButton button in gunButton)
            {
                if (button != null)
                {
                    AddElement(button);
                }

            }
        }

        void RemoveGunButtons()
        {
            backButton.SelectSoundPlayed = true;

            foreach (MenuTextButton button in gunButton)
            {
                if (button != null)
                {
                    button.SelectSoundPlayed = true;
                }
                RemoveElement(button);
            }

            // A fresh array of eight null slots lets SetGunButtons fill only as many slots as the
            // new list holds, and AddGunButtons skips the rest.
            gunButton = new MenuTextButton[8];
        }


        void AddControlButtons()
        {
            backButton = new MenuTextButton(screenArea,
                new Vector2(buttonLeft, buttonTop + 7 * buttonInterval),
                new Vector2(buttonRight, buttonTop + 7 * buttonInterval + buttonHeight),
                buttonNormal, buttonSelected, buttonPressed, buttonFont, buttonActiveFont, "Cancel")
                {
                    Alignment = Alignment.FullFill
                };
            backButton.SetClickSound("menucancelsound");
            AddElement(backButton);
        }

        protected int FindGunControlIndex(int gunIndex)
        {
            for (int i = 0; i < weaponIndexes.Count; i++)
            {
                if (weaponIndexes[i] == gunIndex)
                {
                    return i;
                }
            }

            // Falls back to position 0 when the stored index is not in the current list, so Select
            // lands on the first gun button.
            return 0;
        }


    }
}
