using System;
using System.Collections.Generic;
using Raldevel.Shield;
using DordeRel.Common;

namespace Raldevel.Player.Perks
{
    public class PerkSystem : Raldevel.Player.Perks.IUpdateablePerk
    {
        /// <summary>
        /// Gets the shield type.
        /// </summary>
        /// <value>
        /// The type of the shield.
        /// </value>
        public ShieldTypeEnum ShieldType
        {
            get
            {
                foreach (Perk p in currentPerks)
                {
                    if (p is ShieldTypePerk)
                    {
                        return (p as ShieldTypePerk).ShieldType;
                    }
                }

                return ShieldTypeEnum.Normal;
            }
        }

        public bool RammingForm { get { return rammingForm; } }
        public bool Resilient { get { return resilient; } }

        /// <summary>
        /// Gets the types of the taken perks.
        /// </summary>
        /// <value>
        /// The taken perk types.
        /// </value>
        public List<int> TakenPerks
        {
            get
            {
                List<int> takenPerks = new List<int>();

                foreach (Perk p in currentPerks)
                {
                    takenPerks.Add((int)p.Type);
                }

                return takenPerks;
            }
        }

        /// <summary>
        /// Gets the ships perks.
        /// </summary>
        /// <value>
        /// The perks for ship.
        /// </value>
        public List<Perk> Perks { get { return perksForShip; } }

        /// <summary>
        /// The perks for ship
        /// </summary>
        private readonly List<Perk> perksForShip;
        /// <summary>
        /// The current perks
        /// </summary>
        private List<Perk> currentPerks;
        /// <summary>
        /// The perks not taken
        /// </summary>
        private List<Perk> perksNotTaken;

        private bool rammingForm;
        private bool resilient;

        /// <summary>
        /// Initializes a new instance of the <see cref="PerkSystem"/> class.
        /// </summary>
        /// <param name="perksForShip">The perks for ship.</param>
        /// <param name="takenPerks">The taken perks.</param>
        public PerkSystem(List<Perk> perksForShip, List<int> takenPerks)
        { 
            this.perksForShip = perksForShip;
            ResetTakenPerks(takenPerks);
        }

        /// <summary>
        /// Takes the perk.
        /// </summary>
        /// <param name="perkType">Type of the perk.</param>
        public void TakePerk(PerkTypeEnum perkType)
        {
            if (perkType == PerkTypeEnum.Resilient)
            {
                resilient = true;
            }

            if (perkType == PerkTypeEnum.RammingForm)
            {
                rammingForm = true;
            }

            for (int i=0;i<perksNotTaken.Count;i++)
            {
                Perk p = perksNotTaken[i];

                if (p.Type == perkType)
                {
                    currentPerks.Add(p);
                    perksNotTaken.Remove(p);
                    p.Learned = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Resets the taken perks.
        /// </summary>
        /// <param name="takenPerks">The taken perks.</param>
        public void ResetTakenPerks(List<int> takenPerks)
        {
            resilient = false;
            rammingForm = false;

            currentPerks = new List<Perk>();
            perksNotTaken = new List<Perk>();

            bool found;

            foreach (Perk p in perksForShip)
            {
                found = false;

                foreach (int type in takenPerks)
                {
                    if (type == (int)p.Type)
                    {
                        if (p.Type == PerkTypeEnum.Resilient)
                        {
                            resilient = true;
                        }

                        if (p.Type == PerkTypeEnum.RammingForm)
                        {
                            rammingForm = true;
                        }

                        currentPerks.Add(p);
                        p.Learned = true;

                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    p.Learned = false;
                    perksNotTaken.Add(p);
                }
            }

                
        }

        /// <summary>
        /// Gets the available perks.
        /// </summary>
        /// <param name="shipLevel">The ship level.</param>
        /// <returns></returns>
        public List<Perk> GetAvailablePerks(int shipLevel)
        {
            List<Perk> availablePerks = new List<Perk>();

            foreach (Perk p in perksNotTaken)
            {
                if (shipLevel >= p.LevelRequirement)
                {
                    if (p.PerkRequirement == PerkTypeEnum.None)
                    {
                        availablePerks.Add(p);
                    }
                    else
                    {
                        foreach (Perk requirement in currentPerks)
                        {
                            if (p.PerkRequirement == requirement.Type)
                            {
                                availablePerks.Add(p);
                                break;
                            }
                        }
                    }
                }
            }

            return availablePerks;
        }
        /// <summary>
        /// Handles the perks.
        /// </summary>
        /// <param name="ship">The ship.</param>
        public void HandlePerks(PlayerShip ship)
        {
            foreach (Perk p in currentPerks)
            {
                p.HandlePerk(ship);
            }
        }


        # region Temporary Perks Code
        /// <summary>
        /// Updates the specified Z time.
        /// </summary>
        /// <param name="zTime">The z time.</param>
        /// <param name="ship">The ship.</param>
        public void Update(ZGameTime zTime, PlayerShip ship)
        {
            foreach (Perk p in currentPerks)
            {
                if (p is IUpdateablePerk)
                {   
                    (p as IUpdateablePerk).Update(zTime, ship);
                }
            }
        }
        
        /// <summary>
        /// Gets the perk.
        /// </summary>
        /// <param name="perkType">Type of the perk.</param>
        /// <returns></returns>
        public Perk GetPerk(PerkTypeEnum perkType)
        {
            foreach (Perk p in currentPerks)
            {
                if (p.Type == perkType)
                {
                    return p;
                }
            }

            return null;
        }


        #endregion
    }
}
