/*
 * Builds and refreshes a two-player heads-up display, one column of widgets per ship. Initialize
 * creates the widgets for ship indices 0 and 1, stores each in per-ship lists in the same index
 * order, and registers them with AddOutsideElement. Each frame, Update reads every ship's ammo,
 * hull, shield and revival state from playerService and writes values, texts and colors into the
 * widgets at that ship's index. Arcade mode shows a row of shield-bar sprites, while other modes
 * show a hull icon and a health label instead. Initialize must run before Update, since Update
 * uses the widgets it creates.
 */
#region Using Statements
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.GUI;
using Alignment = DordeRel.GUI.Alignment;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Raldevel.GUI;
using Raldevel.Story;
using Raldevel.Weapons;
using System.Collections.Generic;
using System;
#endregion

namespace Raldevel.Gui
{
    /// <summary>
    /// Main Gui for cooperative gameplay
    /// </summary>
    public class CoopGui : GuiManager
    {
        
        /// <summary>
        /// One border per ship, covering the top or bottom half of the screen; outside arcade mode
        /// Update tints it with that ship's health-label color.
        /// </summary>
        protected List<Background> sideBarBorder = new List<Background>();
        /// <summary>
        /// Every list below holds one entry per ship in ship-index order, filled by Initialize.
        /// hullIcons and healthValues stay empty in arcade mode, so they are only read outside
        /// arcade mode.
        /// </summary>
        private List<ZuperLabel> secondaryWeaponPayloads = new List<ZuperLabel>();
        private List<ZBar> secondaryAmmos = new List<ZBar>();
        private List<HealthTexture> shipHealths = new List<HealthTexture>();
        private List<ShieldTexture> shields = new List<ShieldTexture>();
        private List<ZuperLabel> healthValues = new List<ZuperLabel>();
        private List<ZuperLabel> shieldValues = new List<ZuperLabel>();
        private List<Background> secondaryWeapons = new List<Background>();
        private List<Background> shieldIcons = new List<Background>();
        private List<Background> hullIcons = new List<Background>();
        //Arcade Mode
        private int arcadeBarFull;  
        /// <summary>
        /// Texture handles returned by StupidTextureLinker.LoadTexture, assigned to drawTexture to
        /// switch a bar between full and empty; only loaded in arcade mode.
        /// </summary>
        private int arcadeBarEmpty;
        /// <summary>
        /// Indexed [ship, slot]: two ships with eight life slots each. Only arcade mode fills it;
        /// otherwise every element stays null.
        /// </summary>
        private Background[,] arcadeShieldBars = new Background[2, 8];
        //Firemode
        private Background firemode;
        /// <summary>
        /// Only one of these two overlays is visible at a time, and both sit inside the frame held
        /// by firemode.
        /// </summary>
        private Background frontFiremode;
        private Background sidesFiremode;

        /// <summary>
        /// Last seen value of GameData ShipIndex[0]; Update compares against it to decide when to
        /// reload the ship-shape textures.
        /// </summary>
        int shipLevel;

        /// <summary>
        /// Creates a new instance of the Coop gui
        /// </summary>
        public CoopGui( SpriteBatch spriteBatch, ContentManager content, Rectangle gameArea, Rectangle screenArea)
            : base(spriteBatch, content, gameArea, screenArea)
        {}

        /// <summary>
        /// update the Gui
        /// </summary>
        public override void Update(DordeRel.Common.ZGameTime zTime)
        {
            // Both overlays are hidden first so exactly one ends up visible. The mode shown comes
            // from ship index 1 only, so at least two ships must exist.
            frontFiremode.Visible = false;
            sidesFiremode.Visible = false;
            if (playerService.Ships[1].FiringMode == FiringMode.front)
            {
                frontFiremode.Visible = true;
            }
            else
            {
                sidesFiremode.Visible = true;
            }
            // The widget lists hold two entries, so Ships.Count must not exceed two or the
            // indexing throws.
            for (int i = 0; i < playerService.Ships.Count; i++)
            {
                // Assumes every ship's secondaryWeapon is a SecondaryWeapon; if not, the as-cast
                // yields null and the member access throws.
                secondaryWeaponPayloads[i].ReplaceText((playerService.Ships[i].secondaryWeapon as SecondaryWeapon).CurrentAmmoPerShots);
                secondaryAmmos[i].MaxValue = (playerService.Ships[i].secondaryWeapon as SecondaryWeapon).MaxAmmo;
                secondaryAmmos[i].Value = (playerService.Ships[i].secondaryWeapon as SecondaryWeapon).CurrentAmmo;
                shipHealths[i].Value = playerService.Ships[i].HitPoints;
                shipHealths[i].MaxValue = playerService.Ships[i].MaxHitPoints;
                shields[i].Value = playerService.Ships[i].ShieldValue;
                shields[i].ShieldDown = playerService.Ships[i].ShieldDown;
                //Change colors and values of stuff
                float f = (float)(playerService.Ships[i].secondaryWeapon as SecondaryWeapon).CurrentAmmo / (playerService.Ships[i].secondaryWeapon as SecondaryWeapon).MaxAmmo;
                // f is the ammo fraction, computed in float division because CurrentAmmo is cast
                // first. Red is 2 - 2f clamped to 0..1 and green is 2f: f = 1 gives pure green, f
                // = 0.5 gives yellow (1, 1), f = 0.25 gives orange (1, 0.5), and f = 0 gives red.
                secondaryWeaponPayloads[i].Color = new Color(ZMath.KeepInsideBounds(2 - (f * 2), 0, 1), f * 2, 0);  
                // A destroyed ship always reads 0% in red, whatever shield value it still reports.
                if(playerService.Ships[i].HitPoints <= 0)
                {
                    shieldValues[i].ReplaceText("0%");
                    shieldValues[i].Color = Color.Red;
                }
                else
                {
                    // The percentage is floored, so 0.756 shows as 75%.
                    shieldValues[i].ReplaceText((long)Math.Floor(100f * shields[i].Percentage));
                    shieldValues[i].Append("%");
                    // Red is 2 - 2p clamped to 0..1, while green and blue follow p: full shields
                    // (p = 1) show cyan, p = 0.5 shows (1, 0.5, 0.5), and p = 0 shows red.
                    shieldValues[i].Color = new Color(ZMath.KeepInsideBounds(2 - (shields[i].Percentage * 2), 0, 1), ZMath.KeepInsideBounds(shields[i].Percentage, 0, 1), ZMath.KeepInsideBounds(shields[i].Percentage, 0, 1));
                }
                
                   
                if (GameData.GetData.IsArcade())
                {
                    if (playerService.Ships[i].HitPoints <= 0)
                    {
                        // A destroyed ship gets every slot set to the empty texture; visibility is
                        // left as the last frame set it.
                        for (int j = 0; j <= arcadeShieldBars.GetUpperBound(1); j++)
                        {
                            Background b = arcadeShieldBars[i, j];
                            b.drawTexture = arcadeBarEmpty;
                        }
                    }
                    else
                    {
                        // One is subtracted from the lives count, so the life in use is not drawn
                        // as a bar, and the result is floored at zero. If GetArcadeLives returns
                        // 3, slots 0 and 1 are full and the rest are empty.
                        int LivesLeft = Math.Max((DataModifier.GetArcadeLives(playerService.Ships[i].HitPoints)-1),0);
                        for (int j = 0; j <= arcadeShieldBars.GetUpperBound(1); j++)
                        {
                            if (LivesLeft > j)
                            {
                                arcadeShieldBars[i, j].drawTexture = arcadeBarFull;
                                arcadeShieldBars[i, j].Visible = true;
                            }
                            else
                            {
                                arcadeShieldBars[i, j].drawTexture = arcadeBarEmpty;
                                // Empty slots stay visible only while ArcadeMaxLives > j + 1. With
                                // a maximum of 4, slots 0 to 2 can be shown and slots 3 to 7 are
                                // hidden unless they are full.
                                if (GameData.GetData.ArcadeMaxLives > j + 1)
                                {
                                    arcadeShieldBars[i, j].Visible = true;
                                }
                                else
                                {
                                    arcadeShieldBars[i, j].Visible = false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    string s;
                    Color c;
                    // The ship supplies both the label text and its color; the color is reused for
                    // the sidebar border below.
                    playerService.Ships[i].HealthValues(out s, out c);
                    healthValues[i].Color = c;
                    healthValues[i].ReplaceText(s);
                    // Outside survival mode, a downed ship shows its revival progress in place of
                    // its health text, so 0.42 becomes "42%". The color from HealthValues is kept.
                    if(playerService.Ships[i].HitPoints <= 0 && !GameData.GetData.IfSurvivalShips())
                    {
                        healthValues[i].ReplaceText((long)Math.Floor((100 * playerService.RevivalPercentage[i])));
                        healthValues[i].Append("%");
                    }
                    // Runs only outside arcade mode, so in arcade the borders keep their default
                    // color.
                    sideBarBorder[i].Color = healthValues[i].Color;
                }

                // shipLevel is updated only after the loop, so both ships see the same change and
                // reload their ship-shape textures in the same frame.
                if (shipLevel != GameData.GetData.ShipIndex[0])
                {
                    Vector2 shipSize;  
                    if (!GameData.GetData.IsArcade())
                    {
                        // hullIcons is empty in arcade mode, so only the health texture is
                        // reloaded there.
                        hullIcons[i].drawTexture = StupidTextureLinker.LoadTexture("shipforms/" + playerService.Ships[i].shipType, TextureType.Sprite, out shipSize);
                    }
                    shipHealths[i].drawTexture = StupidTextureLinker.LoadTexture("shipforms/" + playerService.Ships[i].shipType, TextureType.Sprite, out shipSize);
                }
            }
            shipLevel = GameData.GetData.ShipIndex[0];
            // The base update runs after all widget values for this frame are set.
            base.Update(zTime);
        }
     
        /// <summary>
        /// Initializes all GUI-elements
        /// </summary>
        public override void Initialize()
        {
            //base code
            base.Initialize();

            //load the firemode
            Vector2 vect;
            // The frame spans 0.8 to 0.9075 vertically, and the front and sides overlays split
            // that span at 0.85375 into upper and lower halves.
            firemode = new Background(screenAreaStore, StupidTextureLinker.LoadTexture("FiringMode", TextureType.Sprite, out vect))
            {
                PosTopLeft = new Vector2(0.095f, 0.8f),
                PosBotRight = new Vector2(0.595f, 0.9075f),
                Alignment = DordeRel.GUI.Alignment.Left | DordeRel.GUI.Alignment.MaintainAspectRatio
            };
            frontFiremode = new Background(screenAreaStore, StupidTextureLinker.LoadTexture("frontfiremode", TextureType.Sprite, out vect))
            {
                PosTopLeft = new Vector2(0.095f, 0.8f),
                PosBotRight = new Vector2(0.595f, 0.85375f),
                Alignment = DordeRel.GUI.Alignment.Left | DordeRel.GUI.Alignment.MaintainAspectRatio,
                Visible = true,
            };
            sidesFiremode = new Background(screenAreaStore, StupidTextureLinker.LoadTexture("sidefiremode", TextureType.Sprite, out vect))
            {
                PosTopLeft = new Vector2(0.095f, 0.85375f),
                PosBotRight = new Vector2(0.595f, 0.9075f),
                Alignment = DordeRel.GUI.Alignment.Left | DordeRel.GUI.Alignment.MaintainAspectRatio,
                Visible = false,
            };
            AddOutsideElement(firemode);
            AddOutsideElement(frontFiremode);
            AddOutsideElement(sidesFiremode);


            //initialize stuff
            for (int i = 0; i < 2; i++)
            {
                // param shifts ship 1's widgets down by 0.3. The sidebar borders use i * 0.5
                // instead, to take whole halves.
                Vector2 param = new Vector2(0.05f, 0.3f * i);
                sideBarBorder.Add(new Background(screenAreaStore, StupidTextureLinker.LoadTexture("sidebarborder", TextureType.Sprite, out vect))
                {
                    PosTopLeft = new Vector2(0, i * 0.5f),
                    PosBotRight = new Vector2(0.075f, (i * 0.5f) + 0.5f),
                    Alignment = DordeRel.GUI.Alignment.Right | DordeRel.GUI.Alignment.VerticalFill
                });
                // The icon name comes from the weapon name chosen for this ship in GameData with
                // "-icon" appended.
                secondaryWeapons.Add(new Background(screenAreaStore, StupidTextureLinker.LoadTexture(GameData.GetData.SecondaryWeapon[i] + "-icon", TextureType.Sprite, out vect))
                {
                    PosTopLeft = new Vector2(0.1f, 0.36f) + param,
                    PosBotRight = new Vector2(0.45f, 0.41f) + param,
                    Alignment = DordeRel.GUI.Alignment.Left | DordeRel.GUI.Alignment.VerticalCenter | DordeRel.GUI.Alignment.MaintainAspectRatio
                });
                secondaryWeaponPayloads.Add(new ZuperLabel(screenAreaStore, StupidTextureLinker.LoadFont(UIManager.fontsFolder + "rocketsfont"))
                {
                    PosTopLeft = new Vector2(0.22f, 0.36f) + param,
                    PosBotRight = new Vector2(0.98f, 0.425f) + param,
                    Alignment = DordeRel.GUI.Alignment.Left | DordeRel.GUI.Alignment.VerticalCenter | DordeRel.GUI.Alignment.MaintainAspectRatio
                });
                // The bar's full and empty sprites are loaded through the content manager
                // directly, not through StupidTextureLinker.
                secondaryAmmos.Add(new ZBar(screenAreaStore, content.Load<Texture2D>(UIManager.spriteFolder + "RocketFull"), content.Load<Texture2D>(UIManager.spriteFolder + "RocketEmpty"))
                {
                    PosTopLeft = new Vector2(0.12f, 0.43f) + param,
                    PosBotRight = new Vector2(0.46f, 0.45f) + param
                });
                // Both handles are loaded again on each pass of the loop. Slot k starts at 0.335 +
                // 0.075k horizontally, so slot 7 starts at 0.86.
                if (GameData.GetData.IsArcade())
                {
                    arcadeBarFull = StupidTextureLinker.LoadTexture("fullshield", TextureType.Sprite, out vect);
                    arcadeBarEmpty = StupidTextureLinker.LoadTexture("emptyshield", TextureType.Sprite, out vect);
                    for (int k = 0; k <= arcadeShieldBars.GetUpperBound(1); k++)
                    {
                        arcadeShieldBars[i, k] = new Background(screenAreaStore, arcadeBarEmpty)
                        {
                            PosTopLeft = new Vector2(0.335f + k * 0.075f, 0.560f) + param,
                            PosBotRight = new Vector2(0.465f + k * 0.075f, 0.6075f) + param,
                            Alignment = DordeRel.GUI.Alignment.HorizontalCenter | DordeRel.GUI.Alignment.VerticalCenter | DordeRel.GUI.Alignment.MaintainAspectRatio
                        };
                    }
                }
                else    //No arcade
                {
                    // This reads playerService.Ships[i], so two ships must already exist when
                    // Initialize runs.
                    hullIcons.Add(new Background(screenAreaStore, StupidTextureLinker.LoadTexture("shipforms/" + playerService.Ships[i].shipType, TextureType.Sprite, out vect))
                    {
                        PosTopLeft = new Vector2(0.15f, 0.5475f) + param,
                        PosBotRight = new Vector2(0.63f, 0.6075f) + param,
                        Alignment = DordeRel.GUI.Alignment.HorizontalCenter | DordeRel.GUI.Alignment.VerticalCenter | DordeRel.GUI.Alignment.MaintainAspectRatio,
                    });
                    healthValues.Add(new ZuperLabel(screenAreaStore, StupidTextureLinker.LoadFont(UIManager.fontsFolder + "rocketsfont"))
                    {
                        PosTopLeft = new Vector2(0.49f, 0.56f) + param,
                        PosBotRight = new Vector2(0.98f, 0.605f) + param,
                        Alignment = DordeRel.GUI.Alignment.Left | DordeRel.GUI.Alignment.VerticalCenter | DordeRel.GUI.Alignment.MaintainAspectRatio
                    });                    
                }
                shieldIcons.Add(new Background(screenAreaStore, StupidTextureLinker.LoadTexture("shieldi", TextureType.Sprite, out vect))
                {
                    PosTopLeft = new Vector2(0.21f, 0.5f) + param,
                    PosBotRight = new Vector2(0.56f, 0.54f) + param,
                    Alignment = DordeRel.GUI.Alignment.HorizontalCenter | DordeRel.GUI.Alignment.VerticalCenter | DordeRel.GUI.Alignment.MaintainAspectRatio,
                });
                shieldValues.Add(new ZuperLabel(screenAreaStore, StupidTextureLinker.LoadFont(UIManager.fontsFolder + "rocketsfont"))
                {
                    PosTopLeft = new Vector2(0.49f, 0.5f) + param,
                    PosBotRight = new Vector2(0.98f, 0.545f) + param,
                    Alignment = DordeRel.GUI.Alignment.Left | DordeRel.GUI.Alignment.VerticalCenter | DordeRel.GUI.Alignment.MaintainAspectRatio
                });
                // Recording the index here means the first Update reloads ship textures only if
                // ShipIndex[0] has changed since.
                shipLevel = GameData.GetData.ShipIndex[0];
                // The hull and shield textures share the same rectangle, so the shield is drawn
                // over the ship shape.
                shipHealths.Add(new HealthTexture(screenAreaStore, StupidTextureLinker.LoadTexture("shipforms/" + playerService.Ships[i].shipType, TextureType.Sprite, out vect))
            {
                MaxValue = playerService.Ships[i].MaxHitPoints,
                PosTopLeft = new Vector2(0.52f, 0.3f) + param,
               PosBotRight = new Vector2(0.98f, 0.5f) + param,
               Alignment = DordeRel.GUI.Alignment.HorizontalCenter | DordeRel.GUI.Alignment.VerticalCenter | DordeRel.GUI.Alignment.MaintainAspectRatio,
                });
                // MaxValue is set from the ship's shield value at this moment, and Update never
                // changes it afterwards; it only sets Value and ShieldDown.
                shields.Add(new ShieldTexture(screenAreaStore, StupidTextureLinker.LoadTexture("shieldi", TextureType.Sprite, out vect)) 
            {
                MaxValue = playerService.Ships[i].ShieldValue,
                PosTopLeft = new Vector2(0.52f, 0.3f) + param,
                PosBotRight = new Vector2(0.98f, 0.5f) + param,
                 Alignment = DordeRel.GUI.Alignment.HorizontalCenter | DordeRel.GUI.Alignment.VerticalCenter | DordeRel.GUI.Alignment.MaintainAspectRatio,
                });
                AddOutsideElement(sideBarBorder[i]);
                AddOutsideElement(secondaryWeapons[i]);
                AddOutsideElement(secondaryWeaponPayloads[i]);
                AddOutsideElement(secondaryAmmos[i]);
                AddOutsideElement(shieldValues[i]);
                AddOutsideElement(shieldIcons[i]);
                // The hull icon and health label exist only outside arcade mode, so they are
                // registered under the same condition that created them.
                if (!GameData.GetData.IsArcade())
                {
                    AddOutsideElement(hullIcons[i]);
                    AddOutsideElement(healthValues[i]);
                }
                AddOutsideElement(shipHealths[i]);
                AddOutsideElement(shields[i]);

            }        
            // The shield bars are registered after the loop. Outside arcade mode the array holds
            // only nulls, and the check keeps them from being added.
            foreach (Background b in arcadeShieldBars)
            {
                if (GameData.GetData.IsArcade())
                {
                    AddOutsideElement(b);
                }
            }

        }
    }
}
