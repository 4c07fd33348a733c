/*
 * Lets the player walk a tree of ship forms spread over eight tiers. At each step it shows the
 * current form and the forms its upgrade paths lead to in the next tier. ShipTier and ShipIndex
 * mirror GameData.ShipIndex[0] and [1]. Setting ShipIndex also resets the ship's default main and
 * rear weapons and refreshes the player's weaponry. Tier must be set before index, because the
 * ShipTier setter zeroes the index. Picking an upgrade moves one tier up and grants one perk on
 * each of the two perk counters. Revert takes back as many perks as the current tier and returns
 * to tier 0. Every change rebuilds the ship buttons with the remove, set, add sequence.
 */
using System;
using System.Collections.Generic;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.GUI;
using Raldevel.Data;
using Raldevel.Data.Upgrades;
using Raldevel.Player;
using Raldevel.Story;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Raldevel.Result;

namespace Raldevel.Gui.Upgrade
{
	/// <summary>
	/// Upgrade gui for selecting ship forms
	/// </summary>
	public class ShipFormUpgradeGui : UpgradeGui
	{
        private const string shipformFolder = "upgrades/";
        /// <summary>
        /// Number of tiers; sizes the shipforms array, and the top tier (7) offers no upgrade
        /// buttons.
        /// </summary>
        private const int tiers = 8;
        /// <summary>
        /// Font used for every label on the ship, Back and Revert buttons.
        /// </summary>
        private static readonly string textfont = UIManager.fontsFolder + "debugfont";

        /// <summary>
        /// Raw tier value; the ShipTier getter clamps it, but GameData.ShipIndex[0] and the upgrade
        /// lookup in HandleInput read it unclamped.
        /// </summary>
        private int shipTier;
        private int shipIndex;

        protected int ShipTier
        {
            get
            {
                // Clamps reads to 0..7, so a stored tier of 9 still indexes the last tier's list.
                return Math.Min(shipTier, tiers - 1);
            }
            set
            {
                shipTier = value;
                // Changing tier invalidates the old index within the previous tier's list, so it
                // drops to 0 until ShipIndex is assigned.
                shipIndex = 0;
            }
        }
        protected int ShipIndex
        {
            get
            {
                return shipIndex;
            }
            set
            {
                // Clamped to the current tier's list, e.g. 4 in a tier with 3 forms becomes 2.
                shipIndex = value.KeepInsideBounds(0, shipforms[ShipTier].Count - 1);

                // Both GameData entries are written before GetCurrentShipForm is handed
                // GameData.GetData below.
                GameData.GetData.ShipIndex[0] = shipTier;
                // Default weapons are recomputed when the stored form index changes, and always at
                // tier 0, even if the index is unchanged.
                if (GameData.GetData.ShipIndex[1] != ShipIndex || ShipTier < 1)
                {
                    GameData.GetData.ShipIndex[1] = ShipIndex;
                    List<int> avWeapons;
                    // The false call yields the main-weapon candidates and the true call the rear
                    // ones; the first entry of each becomes the new original index.
                    DataModifier.GetAvailableWeapons(content, DataModifier.GetCurrentShipForm(content, GameData.GetData, userIndexStored), false, out avWeapons);
                    GameData.GetData.OriginalMainWeaponIndex[1] = avWeapons[0];
                    DataModifier.GetAvailableWeapons(content, DataModifier.GetCurrentShipForm(content, GameData.GetData, userIndexStored), true, out avWeapons);
                    GameData.GetData.OriginalRearWeaponIndex[1] = avWeapons[0];
                    // The current weapon indices are set equal to the new originals, so a weapon
                    // chosen for the previous form does not carry over.
                    GameData.GetData.RearWeaponIndex[1] = GameData.GetData.OriginalRearWeaponIndex[1];
                    GameData.GetData.MainWeaponIndex[1] = GameData.GetData.OriginalMainWeaponIndex[1];
                }
                GameData.GetData.ShipIndex[1] = ShipIndex;
                playerService.ChangeWeaponry(WeaponsFiring.Both);
            }
        }

        /// <summary>
        /// One list per tier; an UpgradePaths value indexes into the next tier's list.
        /// </summary>
        private List<Shipform>[] shipforms = new List<Shipform>[tiers];
        /// <summary>
        /// Slot 0 holds the current form and slots 1..5 hold its upgrade targets.
        /// </summary>
        private CombinedButton[] shipFormButton = new CombinedButton[6];

        private CombinedButton backButton, revertButton;

        private int normalTexture;
        private int selectedTexture;
        private int pressedTexture;

		public ShipFormUpgradeGui(SpriteBatch spriteBatch, ContentManager content, int userIndex) : base(spriteBatch, content, userIndex)
        {
            // Replaces the empty per-tier array with the loaded forms, so the lists exist before
            // Initialize or Selected set ShipIndex.
            shipforms = DataModifier.GetAllShipForms(content);
        }

        public override void Selected()
        {
            playerService.ChangeWeaponry(WeaponsFiring.Both);
            // Re-reads the stored tier and index each time the screen is entered, then rebuilds
            // the ship buttons for that form.
            ShipTier = GameData.GetData.ShipIndex[0];
            ShipIndex = GameData.GetData.ShipIndex[1];
            RemoveShipButtons();
            SetShipButtons();
            AddShipButtons();
        }

        public override void Initialize()
        {
            base.Initialize();

            // Texture handles shared by every ship and control button built later.
            normalTexture = StupidTextureLinker.LoadTexture("buttons/emptytexture", TextureType.Sprite);
            selectedTexture = StupidTextureLinker.LoadTexture("buttons/menubuttonselected", TextureType.Sprite);
            pressedTexture = StupidTextureLinker.LoadTexture("buttons/menubuttonpressed", TextureType.Sprite);

            ShipTier = GameData.GetData.ShipIndex[0];
            ShipIndex = GameData.GetData.ShipIndex[1];
            // Back and Revert are added once here, while the ship buttons are added in Selected
            // and rebuilt on each change.
            AddControlButtons();
        }
        private void AddShipButtons()
        {
            foreach(CombinedButton button in shipFormButton)
            {
                if (button != null)
                {
                    AddElement(button);
                }
            }
            Select(2);
        }
        private void RemoveShipButtons()
        {
            foreach (CombinedButton button in shipFormButton)
            {
                RemoveElement(button);
            }
            // A fresh array makes sure no button from a larger previous set stays in a higher
            // slot.
            shipFormButton = new CombinedButton[6];
        }
        private void SetShipButtons()
        {
            shipFormButton[0] = new CombinedButton(screenArea, normalTexture, selectedTexture, pressedTexture)
            {
                PosTopLeft = new Vector2(0.03f, 0.05f),
                PosBotRight = new Vector2(0.45f, 0.15f)
            };
            // Top button, showing the current form's stats.
            AddShipData(shipFormButton[0], shipforms[ShipTier][ShipIndex]);

            // At the last tier the current form is shown alone, without upgrade buttons.
            if (ShipTier < tiers - 1)
            {
                // One button per upgrade path, each 0.12 lower and slightly indented; the first
                // spans 0.17 to 0.27 and the second 0.29 to 0.39.
                for (int i = 1; i < shipforms[ShipTier][ShipIndex].UpgradePaths.Length + 1; i++)
                {                    
                    shipFormButton[i] = new CombinedButton(screenArea, normalTexture, selectedTexture, pressedTexture)
                    {
                        PosTopLeft = new Vector2(0.08f, 0.05f + 0.12f * i),
                        PosBotRight = new Vector2(0.48f, 0.15f + 0.12f * i)
                    };
                    // Paths are stored in order, so button i shows path i-1 from the next tier's
                    // list.
                    int index = shipforms[ShipTier][ShipIndex].UpgradePaths[i - 1];
                    AddShipData(shipFormButton[i], shipforms[ShipTier + 1][index]);
                }
            }
        }
        private void AddControlButtons()
        {
            backButton = new CombinedButton(screenArea, normalTexture, selectedTexture, pressedTexture)
            {
                PosTopLeft = new Vector2(0.03f, 0.85f),
                PosBotRight = new Vector2(0.26f, 0.95f)
            };

            backButton.AddComponent(new ZLabel(screenArea, StupidTextureLinker.LoadFont(textfont))
            {
                PosTopLeft = new Vector2(0.1f, 0.1f),
                PosBotRight = new Vector2(0.9f, 0.9f),
                Alignment = DordeRel.GUI.Alignment.VerticalFillHCenter,
                Text = "Back"
            });
            backButton.SetClickSound("menucancelsound");

            revertButton = new CombinedButton(screenArea, normalTexture, selectedTexture, pressedTexture)
            {
                PosTopLeft = new Vector2(0.27f, 0.85f),
                PosBotRight = new Vector2(0.45f, 0.95f)
            };

            revertButton.AddComponent(new ZLabel(screenArea, StupidTextureLinker.LoadFont(textfont))
            {
                PosTopLeft = new Vector2(0.1f, 0.1f),
                PosBotRight = new Vector2(0.9f, 0.9f),
                Alignment = DordeRel.GUI.Alignment.VerticalFillHCenter,
                Text = "Revert"
            });            

            AddElement(backButton);
            AddElement(revertButton);
        }

        public override void HandleInput(DordeRel.Input.IInputService input, int userIndex)
        {
            base.HandleInput(input, -1);

            for (int i = 0; i < shipFormButton.Length; i++)
            {
                if (shipFormButton[i] != null)
                {
                    if (shipFormButton[i].HandleInput(input, userIndex))
                    {
                        // Clicking slot 0, the current form, does nothing.
                        if (i > 0)
                        {
                            // The target is read from the current form before the tier changes,
                            // because advancing the tier zeroes the index.
                            int index = shipforms[shipTier][shipIndex].UpgradePaths[i - 1];
                            ShipTier += 1;
                            // Each upgrade step adds one perk to both entries; Revert subtracts
                            // the same count per tier.
                            GameData.GetData.AvailablePerks[0]++;
                            GameData.GetData.AvailablePerks[1]++;
                            // Assigned after the tier change, so the clamp and the weapon reset
                            // apply to the new tier's list.
                            ShipIndex = index;
                            RemoveShipButtons();
                            SetShipButtons();
                            AddShipButtons();
                        }
                    }
                }
            }

            if (backButton.HandleInput(input, userIndex))
            {
                GoBack();
                // Returns right away, so the Revert button is not checked on the same frame.
                return;
            }
            if (revertButton.HandleInput(input, userIndex))
            {
                // Takes back one perk per tier climbed, e.g. tier 3 removes 3 from each entry,
                // matching the increments made while upgrading.
                GameData.GetData.AvailablePerks[0] -= ShipTier;
                GameData.GetData.AvailablePerks[1] -= ShipTier;
                ShipTier = 0;
                // GameData.ShipIndex[1] still holds the previous tier's index; the setter clamps
                // it to the tier-0 list, e.g. 4 becomes 1 if tier 0 has two forms.
                ShipIndex = GameData.GetData.ShipIndex[1];
                RemoveShipButtons();
                SetShipButtons();
                AddShipButtons();
            }
        }

        public override string HeaderText
        {
            get { return ""; }
        }

        /// <summary>
        /// Adds one name label and six stat labels to the button, each laid out in its own fixed
        /// region.
        /// </summary>
        private void AddShipData(CombinedButton button, Shipform shipform)
        {
            ZLabel nameLabel = new ZLabel(screenArea, StupidTextureLinker.LoadFont(textfont))
            {
                PosTopLeft = new Vector2(0.14f, 0.02f),
                PosBotRight = new Vector2(0.98f, 0.48f),
                Alignment = DordeRel.GUI.Alignment.Left | DordeRel.GUI.Alignment.VerticalFill,
                Text = shipform.Name
            };

            ZLabel speedLabel = new ZLabel(screenArea, StupidTextureLinker.LoadFont(textfont))
            {
                PosTopLeft = new Vector2(0.14f, 0.45f),
                PosBotRight = new Vector2(0.38f, 0.7f),
                Alignment = DordeRel.GUI.Alignment.Left | DordeRel.GUI.Alignment.VerticalFill,
                Text = "Speed: " + ((int)(shipform.Speed * 100)).ToString() + "%"
            };

            ZLabel shieldLabel = new ZLabel(screenArea, StupidTextureLinker.LoadFont(textfont))
            {
                PosTopLeft = new Vector2(0.72f, 0.45f),
                PosBotRight = new Vector2(0.95f, 0.7f),
                Alignment = DordeRel.GUI.Alignment.Left | DordeRel.GUI.Alignment.VerticalFill,
                Text = "Shield: " + ((int)(shipform.Shield * 100)).ToString() + "%"
            };

            ZLabel hullLabel = new ZLabel(screenArea, StupidTextureLinker.LoadFont(textfont))
            {
                PosTopLeft = new Vector2(0.14f, 0.7f),
                PosBotRight = new Vector2(0.35f, 0.95f),
                Alignment = DordeRel.GUI.Alignment.Left | DordeRel.GUI.Alignment.VerticalFill,
                Text = "Hull: " + ((int)(shipform.Hull * 100)).ToString() + "%"
            };

            ZLabel payloadLabel = new ZLabel(screenArea, StupidTextureLinker.LoadFont(textfont))
            {
                PosTopLeft = new Vector2(0.31f, 0.7f),
                PosBotRight = new Vector2(0.5f, 0.95f),
                Alignment = DordeRel.GUI.Alignment.Left | DordeRel.GUI.Alignment.VerticalFill,
                Text = "Payload: " + ((int)(shipform.Payload * 100)).ToString() + "%"
            };

            ZLabel fireRateLabel = new ZLabel(screenArea, StupidTextureLinker.LoadFont(textfont))
            {
                PosTopLeft = new Vector2(0.53f, 0.7f),
                PosBotRight = new Vector2(0.7f, 0.95f),
                Alignment = DordeRel.GUI.Alignment.Left | DordeRel.GUI.Alignment.VerticalFill,
                Text = "FSpeed: " + ((int)(shipform.FiringSpeed * 100)).ToString() + "%"
            };

            ZLabel damageBonusLabel = new ZLabel(screenArea, StupidTextureLinker.LoadFont(textfont))
            {
                PosTopLeft = new Vector2(0.74f, 0.7f),
                PosBotRight = new Vector2(0.95f, 0.95f),
                Alignment = DordeRel.GUI.Alignment.Left | DordeRel.GUI.Alignment.VerticalFill,
                Text = "Damage: " + ((int)(shipform.WeaponTierBonus * 33)).ToString() + "%"
            };

            button.AddComponent(nameLabel);
            button.AddComponent(speedLabel);
            button.AddComponent(shieldLabel);
            button.AddComponent(hullLabel);
            button.AddComponent(payloadLabel);
            button.AddComponent(fireRateLabel);
            button.AddComponent(damageBonusLabel);
        }
    }
}
