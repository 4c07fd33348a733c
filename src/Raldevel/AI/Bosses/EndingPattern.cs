/*
 * Pattern that adds up frame time in timeUsed and counts as expired once that exceeds duration or
 * the base flag is set. Its Expired hook does nothing by default.
 */
using DordeRel.Common;
using Raldevel.Units;

namespace Raldevel.AI.Bosses
{
  public class EndingPattern : ShipPattern
  {
    protected float duration;
    protected float timeUsed;

    public EndingPattern(float duration)
    {
      this.duration = duration;
    }

    public override void UpdatePattern(ZGameTime zTime, Ship ship)
    {
      // Subclasses call this at the end of their update so timeUsed advances.
      timeUsed += zTime.F;
    }

    #region IExpiring Members

    /// <summary>
    /// The comparison is strict: duration 7 expires on the first update where timeUsed is above 7.
    /// </summary>
    public override bool HasExpired { get { return base.HasExpired || duration < timeUsed; } set { base.HasExpired = value; } }

    #endregion

    public virtual void Expired(Raldevel.Units.Ship ship)
    {
    }
  }
}
