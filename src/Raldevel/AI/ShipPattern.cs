/*
 * Abstract per-update behaviour for a ship, with a settable expiry flag.
 */
using DordeRel.Common;
using Raldevel.Units;

namespace Raldevel.AI
{
  public abstract class ShipPattern : IExpiring
  {
    public abstract void UpdatePattern(ZGameTime zTime, Ship ship);

    #region IExpiring Members

    public virtual bool HasExpired { get; set; }

    #endregion
  }
}
