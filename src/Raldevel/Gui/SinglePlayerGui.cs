/*
 * Builds and refreshes the single-player side-bar HUD: fire mode, secondary weapon ammo, shield
 * and hull readouts, with arcade lives shown as a row of shield bars in place of the hull icon and
 * health text. Initialize creates every element at fractional positions inside screenAreaStore and
 * registers them with AddOutsideElement. Update then reads player ship 0 from playerService each
 * frame and pushes values, textures, colours and visibility into those elements. Initialize must
 * run first, since Update dereferences the elements it creates. The arcade and non-arcade branches
 * each touch only the elements created for that mode.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using DordeRel.GUI;
using Alignment = DordeRel.GUI.Alignment;
using DordeRel.Graphics;
using Raldevel.GUI;
using Raldevel.Story;
using Raldevel.Weapons;

namespace Raldevel.Gui
{
    public class SinglePlayerGui : GuiManager
    {
        //Background elements
        protected const float fireModeLeft = 0.095f;
        protected const float fireModeWidth = 0.5f;
        protected const float fireModeRight = 0.125f;

        protected Background sideBarBorder;
        /// <summary>
        /// Arcade-only life indicators in eight slots, of which Update shows only as many as the
        /// arcade life limit allows.
        /// </summary>
        private Background[] arcadeShieldBars = new Background[8];
        private ZuperLabel secondaryWeaponPayload;
        private ZBar secondaryAmmo;
        private HealthTexture shipHealth;
        private ShieldTexture shield;
        private ZuperLabel healthValue;
        private ZuperLabel shieldValue;
        private Background secondaryWeapon;
        private Background shieldIcon;
        private Background hullIcon;
        protected Background firemode;
        private Background frontFiremode;
        private Background sidesFiremode;
        /// <summary>
        /// Texture indices from StupidTextureLinker, loaded only in arcade mode, that Update swaps
        /// onto the bars.
        /// </summary>
        private int arcadeBarFull;
        private int arcadeBarEmpty;

        /// <summary>
        /// Ship index last seen, so the ship sprites are reloaded only when GameData's ship index
        /// for player 0 changes.
        /// </summary>
        private int shipLevel;

        public SinglePlayerGui(SpriteBatch spriteBatch, ContentManager content, Rectangle gameArea, Rectangle screenArea)
            : base(spriteBatch, content, gameArea, screenArea)
        {
        }

        public override void Update(ZGameTime zTime)
        {
            // Secondary weapon readouts are pushed every frame; the cast requires ship 0's
            // secondaryWeapon to be a SecondaryWeapon.
            secondaryWeaponPayload.ReplaceText((long)((SecondaryWeapon)playerService.Ships[0].secondaryWeapon).CurrentAmmoPerShots);
            secondaryAmmo.MaxValue = ((SecondaryWeapon)playerService.Ships[0].secondaryWeapon).MaxAmmo;
            secondaryAmmo.Value = ((SecondaryWeapon)playerService.Ships[0].secondaryWeapon).CurrentAmmo;
            shipHealth.Value = playerService.Ships[0].HitPoints;
            shipHealth.MaxValue = playerService.Ships[0].MaxHitPoints;
            shield.Value = playerService.Ships[0].ShieldValue;
            shield.ShieldDown = playerService.Ships[0].ShieldDown;
            // Both fire-mode overlays are hidden, then exactly one is shown: front for
            // FiringMode.front, sides for any other mode.
            frontFiremode.Visible = false;
            sidesFiremode.Visible = false;
            if (playerService.Ships[0].FiringMode == FiringMode.front)
                frontFiremode.Visible = true;
            else
                sidesFiremode.Visible = true;

            // A destroyed ship shows 0% in red, whatever shield value remains.
            if (playerService.Ships[0].HitPoints <= 0)
            {
                shieldValue.ReplaceText("0%");
                shieldValue.Color = Color.Red;
            }
            else
            {
                // shield.Percentage is computed inside ShieldTexture.Draw, so this reads the value
                // from the last draw, not from the shield.Value set above. For example, Percentage
                // 0.456 floors to 45 and shows as 45%.
                shieldValue.ReplaceText((long)Math.Floor(100 * shield.Percentage));
                shieldValue.Append("%");
                // Red rises as the shield falls: Percentage 1 gives (0, 1, 1), 0.5 gives (1, 0.5,
                // 0.5) and 0 gives (1, 0, 0).
                shieldValue.Color = new Color(ZMath.KeepInsideBounds(2.0f - shield.Percentage * 2.0f, 0, 1), ZMath.KeepInsideBounds(shield.Percentage, 0, 1), ZMath.KeepInsideBounds(shield.Percentage, 0, 1));
            }
            if (GameData.GetData.IsArcade())
            {
                if (playerService.Ships[0].HitPoints <= 0)
                {
                    // On death every bar shows the empty texture, and visibility is left as it
                    // was.
                    foreach (Background arcadeShieldBar in arcadeShieldBars)
                    {
                        arcadeShieldBar.drawTexture = arcadeBarEmpty;
                    }
                }
                else
                {
                    // One life is taken as the current one and is not drawn as a bar; the result
                    // is clamped at zero.
                    int lives = Math.Max(playerService.Ships[0].HitPoints.GetArcadeLives() - 1, 0);
                    // Example with 3 lives and ArcadeMaxLives 5: lives is 2, so bars 0 and 1 are
                    // full, bars 2 and 3 are empty but visible, and bars 4 to 7 are hidden because
                    // 5 > i + 1 fails.
                    for (int i = 0; i < arcadeShieldBars.Length; i++)
                    {
                        if (lives > i)
                        {
                            arcadeShieldBars[i].drawTexture = arcadeBarFull;
                            arcadeShieldBars[i].Visible = true;
                        }
                        else
                        {
                            arcadeShieldBars[i].drawTexture = arcadeBarEmpty;
                            if (GameData.GetData.ArcadeMaxLives > i + 1)
                                arcadeShieldBars[i].Visible = true;
                            else
                                arcadeShieldBars[i].Visible = false;
                        }
                    }
                }
            }
            else
            {
                string health;
                Color color;
                // The ship supplies both the health text and its colour, and the side-bar border
                // reuses that colour.
                playerService.Ships[0].HealthValues(out health, out color);
                healthValue.Color = color;
                healthValue.ReplaceText(health);

                sideBarBorder.Color = healthValue.Color;
            }

            // Payload label colour comes from the ammo fraction f = CurrentAmmo / MaxAmmo: red is
            // 2 - 2f clamped, green is 2f and blue is 0. Full ammo gives green, half gives (1, 1,
            // 0) and a quarter gives (1, 0.5, 0).
            var secWepCol = new Color(ZMath.KeepInsideBounds(2.0f - ((((SecondaryWeapon)playerService.Ships[0].secondaryWeapon).CurrentAmmo) / (float)((SecondaryWeapon)playerService.Ships[0].secondaryWeapon).MaxAmmo) * 2.0f, 0, 1),
                                 ((((SecondaryWeapon)playerService.Ships[0].secondaryWeapon).CurrentAmmo) / (float)((SecondaryWeapon)playerService.Ships[0].secondaryWeapon).MaxAmmo) * 2, 0);
            secondaryWeaponPayload.Color = secWepCol;

            // Reloads the ship form sprites after a ship change; hullIcon exists only outside
            // arcade, hence the guard.
            if (shipLevel != GameData.GetData.ShipIndex[0])
            {
                Vector2 vec;
                if (!GameData.GetData.IsArcade())
                    hullIcon.drawTexture = StupidTextureLinker.LoadTexture("shipforms/" + playerService.Ships[0].shipType, TextureType.Sprite, out vec);
                shipHealth.drawTexture = StupidTextureLinker.LoadTexture("shipforms/" + playerService.Ships[0].shipType, TextureType.Sprite, out vec);
                shipLevel = GameData.GetData.ShipIndex[0];
            }
            // The base update runs after every element value for this frame has been set.
            base.Update(zTime);
        }

        public override void Initialize()
        {
            base.Initialize();

            // The fire-mode frame spans 0.5 to 0.6075 vertically; the front and sides overlays
            // below split that span at 0.55375, one half each.
            firemode = new Background(screenAreaStore, StupidTextureLinker.LoadTexture("FiringMode",
                                                                                        TextureType.Sprite))
                           {
                               PosTopLeft = new Vector2(fireModeLeft, 0.5f),
                               PosBotRight = new Vector2(0.595f, 0.6075f),
                               Alignment = Alignment.Left | Alignment.MaintainAspectRatio
                           };

            frontFiremode = new Background(screenAreaStore, StupidTextureLinker.LoadTexture("frontfiremode",
                                                                                        TextureType.Sprite))
                           {
                               PosTopLeft = new Vector2(fireModeLeft, 0.5f),
                               PosBotRight = new Vector2(0.595f, 0.55375f),
                               Alignment = Alignment.Left | Alignment.MaintainAspectRatio,
                               Visible=true
                           };
            sidesFiremode = new Background(screenAreaStore, StupidTextureLinker.LoadTexture("sidefiremode",
                                                                                        TextureType.Sprite))
                           {
                               PosTopLeft = new Vector2(fireModeLeft, 0.55375f),
                               PosBotRight = new Vector2(0.595f, 0.6075f),
                               Alignment = Alignment.Left | Alignment.MaintainAspectRatio,
                               Visible = false
                           };

            // Left-edge strip whose colour Update ties to the health colour outside arcade.
            sideBarBorder = new Background(screenAreaStore, StupidTextureLinker.LoadTexture("sidebarborder", TextureType.Sprite))
                                {
                                    PosTopLeft = new Vector2(0, 0f),
                                    PosBotRight = new Vector2(0.075f, 1f),
                                    Alignment = Alignment.Right | Alignment.VerticalFill,
                                };
            // Arcade mode builds the life bars, and any other mode builds the hull icon and health
            // label. The other mode's elements stay null, and Update branches on the same test.
            if (GameData.GetData.IsArcade())
            {
                arcadeBarFull = StupidTextureLinker.LoadTexture("fullshield", TextureType.Sprite);
                arcadeBarEmpty = StupidTextureLinker.LoadTexture("emptyshield", TextureType.Sprite);
                for (int i = 0; i < arcadeShieldBars.Length; i++)
                {
                    const float start = 0.335f;
                    const float width = 0.13f;
                    // Each bar is offset 0.075 to the right of the previous one and is 0.13 wide,
                    // so neighbours overlap; bar 7 spans 0.86 to 0.99.
                    arcadeShieldBars[i] = new Background(screenAreaStore, arcadeBarEmpty)
                                              {
                                                  PosTopLeft = new Vector2(start + i * 0.075f, 0.55f),
                                                  PosBotRight = new Vector2(start + i * 0.075f + width, 0.61f),
                                                  Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
                                              };
                }
            }
            else
            {
                hullIcon = new Background(screenAreaStore, StupidTextureLinker.LoadTexture("shipforms/" + playerService.Ships[0].shipType, TextureType.Sprite))
                               {
                                   PosTopLeft = new Vector2(0.275f, 0.5475f),
                                   PosBotRight = new Vector2(0.755f, 0.6075f),
                                   Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
                               };
                healthValue = new ZuperLabel(screenAreaStore, rocketFont)
                                  {
                                      PosTopLeft = new Vector2(0.615f, 0.56f),
                                      PosBotRight = new Vector2(0.98f, 0.605f),
                                      Alignment = Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
                                  };
            }

            shieldIcon = new Background(screenAreaStore, StupidTextureLinker.LoadTexture("shieldi", TextureType.Sprite))
                             {
                                 PosTopLeft = new Vector2(0.335f, 0.50f),
                                 PosBotRight = new Vector2(0.685f, 0.54f),
                                 Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
                             };

            shieldValue = new ZuperLabel(screenAreaStore, rocketFont)
                              {
                                  PosTopLeft = new Vector2(0.615f, 0.50f),
                                  PosBotRight = new Vector2(0.98f, 0.545f),
                                  Alignment = Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
                              };
            // Recorded now so the first Update does not reload the ship sprites.
            shipLevel = GameData.GetData.ShipIndex[0];
            Vector2 vec;
            // The same ship form sprite backs the health texture; vec is an out value not used
            // here.
            shipHealth = new HealthTexture(screenAreaStore, StupidTextureLinker.LoadTexture("shipforms/" + playerService.Ships[0].shipType, TextureType.Sprite, out vec))
                             {
                                 MaxValue = playerService.Ships[0].MaxHitPoints,
                                 PosTopLeft = new Vector2(0.15f, 0.65f),
                                 PosBotRight = new Vector2(0.94f, 0.92f),
                                 Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
                             };
            // MaxValue is fixed to the shield value at setup, so the shield's Percentage is
            // measured against the starting shield.
            shield = new ShieldTexture(screenAreaStore, StupidTextureLinker.LoadTexture("shieldi", TextureType.Sprite, out vec))
             {
                 MaxValue = playerService.Ships[0].ShieldValue,
                 PosTopLeft = new Vector2(0.10f, 0.6f),
                 PosBotRight = new Vector2(0.99f, 0.97f),
                 Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
             };

            // Texture path built from GameData's SecondaryWeapon entry for player 0 plus "-icon";
            // Update does not refresh it.
            secondaryWeapon = new Background(screenAreaStore, StupidTextureLinker.LoadTexture(GameData.GetData.SecondaryWeapon[0] + "-icon", TextureType.Sprite, out vec))
                                  {
                                      PosTopLeft = new Vector2(0.55f, 0.36f),
                                      PosBotRight = new Vector2(0.9f, 0.43f),
                                      Alignment = Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
                                  };

            secondaryWeaponPayload = new ZuperLabel(screenAreaStore, rocketFont)
                                         {
                                             PosTopLeft = new Vector2(0.10f, 0.36f),
                                             PosBotRight = new Vector2(0.50f, 0.425f),
                                             Alignment = Alignment.Right | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
                                         };

            // Ammo bar textures are loaded straight from the content manager rather than through
            // StupidTextureLinker.
            secondaryAmmo = new ZBar(screenAreaStore, content.Load<Texture2D>(UIManager.spriteFolder + "RocketFull"),
                                     content.Load<Texture2D>(UIManager.spriteFolder + "RocketEmpty"))
            {
                PosTopLeft = new Vector2(0.12f, 0.43f),
                PosBotRight = new Vector2(0.75f, 0.45f),
            };

            AddOutsideElement(sideBarBorder);
            AddOutsideElement(firemode);
            AddOutsideElement(frontFiremode);
            AddOutsideElement(sidesFiremode);
            AddOutsideElement(secondaryWeapon);
            AddOutsideElement(secondaryWeaponPayload);
            AddOutsideElement(secondaryAmmo);
            AddOutsideElement(shieldIcon);
            AddOutsideElement(shieldValue);
            // Only the elements built for the current mode are registered, matching the branch in
            // setup above.
            if (!GameData.GetData.IsArcade())
            {
                AddOutsideElement(hullIcon);
                AddOutsideElement(healthValue);
            }
            else
            {
                foreach (Background arcadeShieldBar in arcadeShieldBars)
                {
                    AddOutsideElement(arcadeShieldBar);
                }
            }
            AddOutsideElement(shipHealth);
            AddOutsideElement(shield);
        }
    }
}
