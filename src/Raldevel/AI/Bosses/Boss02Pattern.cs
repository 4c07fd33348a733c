/*
 * Defines a boss pattern whose move selection does nothing and whose trigger setup returns a new,
 * empty list of phase triggers on each call, so it supplies no moves or triggers of its own.
 */
using System.Collections.Generic;

using Raldevel.Units;
using DordeRel.Common;
using DordeRel.Graphics.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Raldevel.AI.Bosses
{
    public class Boss02Pattern : BossBase
    {
        #region Protected Methods

        protected override void SelectMove(Ship ship)
        {
            
        }

        protected override List<PhaseTrigger> SetTriggers()
        {
            List<PhaseTrigger> triggers = new List<PhaseTrigger>();

            return triggers;
        }

        #endregion Protected Methods
    }
}
