/*
 * Base pattern for bosses. Each update measures time since the last phase change and advances the
 * phase when the current trigger reports it ended. It then runs the active patterns, drops those
 * that expired after calling their Expired, and asks the subclass to SelectMove whenever none
 * remain. NextPhase expires and clears all patterns, increments the phase here and in the level
 * service, and awards points in arcade mode when the trigger says so.
 */
using System.Collections.Generic;
using DordeRel.Common;
using Raldevel.Gui;
using Raldevel.Level;
using Raldevel.Story;
using Raldevel.Units;

namespace Raldevel.AI.Bosses
{
  public abstract class BossBase : ShipPattern
  {
    protected int phase = 1;
    protected float phaseTime;
    protected float phaseChangedTime;
    protected List<PhaseTrigger> phaseTriggers = new List<PhaseTrigger>();
    protected List<ShipPattern> activePatterns = new List<ShipPattern>(10);
    protected IGUIService guiService;

    public BossBase()
    {
      // Runs before any derived constructor body, so an override must not rely on fields set
      // there.
      phaseTriggers = SetTriggers();
    }

    public override void UpdatePattern(ZGameTime zTime, Ship ship)
    {
      phaseTime = zTime.TotalF - phaseChangedTime;
      // Phase n uses trigger n - 1. Once phase exceeds the trigger count, no further change
      // happens.
      if (phaseTriggers.Count > phase - 1 && phaseTriggers[phase - 1].HasEventEnded(phaseTime, ship))
        NextPhase(zTime, ship);

      foreach (ShipPattern pattern in activePatterns)
      {
        pattern.UpdatePattern(zTime, ship);
      }

      // Walks backwards so RemoveAt does not skip the next entry.
      for (int i = activePatterns.Count - 1; i >= 0; --i)
        if (activePatterns[i].HasExpired)
        {
          ((activePatterns[i] as EndingPattern)).Expired(ship);
          activePatterns.RemoveAt(i);
        }

      if (activePatterns.Count <= 0)
        SelectMove(ship);
    }

    protected abstract void SelectMove(Ship ship);

    protected virtual void NextPhase(ZGameTime zTime, Ship ship)
    {
      if (phaseTriggers[phase - 1].GiveStars && GameData.GetData.IsArcade())
        (ship as BossShip).GiveExplosionPoints(10, false);
      // Resetting this makes phaseTime restart from 0 in the new phase.
      phaseChangedTime = zTime.TotalF;
      foreach (ShipPattern pattern in activePatterns)
      {
        var ep = pattern as EndingPattern;
        if (ep != null)
          ep.Expired(ship);
      }
      activePatterns.Clear();

      phase++;
      var levelService = (ILevelService) Z.Services.GetService(typeof (ILevelService));
      levelService.Phase += 1;
    }

    protected abstract List<PhaseTrigger> SetTriggers();
  }
}
