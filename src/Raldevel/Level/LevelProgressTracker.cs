/*
 * Turns level time, the current phase and boss health into a progress fraction between 0 and 1 by
 * walking through a per-level list of segments. Each segment ends at a set progress value. It
 * either lasts a number of seconds or runs until boss health falls to a threshold, and it also
 * ends once the level reaches the segment's end phase. On each call, CalculateProgress
 * interpolates between the previous segment's end value and the current one, caps the result below
 * 1, and advances the segment index when the end condition is met. Only a cleared stage reports 1.
 */
using Microsoft.Xna.Framework;
using Raldevel.Story;
using Raldevel.Common;
using System.Collections.Generic;
using NFysics.Common;
using DordeRel.Common;

namespace Raldevel.Level
{
    /// <summary>
    /// One progress segment. EndValue holds seconds for a time segment or a boss-health threshold
    /// for a boss segment. StartPhase and EndPhase are compared against the zero-based phase (Phase
    /// - 1), and EndPercentage is the progress reached when the segment ends.
    /// </summary>
    public struct ProgressEvent
    {
        public float EndValue;
        public bool BasedOnBossHealth;
        public int StartPhase;
        public int EndPhase;
        public float EndPercentage;

        public ProgressEvent(float endValue, bool basedOnBossHealth, int startPhase, int endPhase, float endPercentage)
        {
            this.EndValue = endValue;
            this.BasedOnBossHealth = basedOnBossHealth;
            this.StartPhase = startPhase;
            this.EndPhase = endPhase;
            this.EndPercentage = endPercentage;
        }
    }

    public class LevelProgressTracker
    {
        private ILevelService levelService;
        private IRaldevelStoryManagerService storyService;
        /// <summary>
        /// Built once, for the level index read at construction; an index outside 0 to 18 leaves
        /// the list empty, so progress reads 0.99 until the stage is cleared.
        /// </summary>
        private List<ProgressEvent> progressEvents;
        /// <summary>
        /// Game time at which the current segment began; time segments after the first measure from
        /// it.
        /// </summary>
        private float lastEventChangeTime;
        /// <summary>
        /// Index of the current segment; it only increases, and once it passes the last segment the
        /// 0.99 hold takes over.
        /// </summary>
        private int currentEvent;

        /// <summary>
        /// Services are looked up here, so ILevelService must already be registered; LevelHandler
        /// registers it in its constructor.
        /// </summary>
        public LevelProgressTracker()
        {
            this.levelService = (ILevelService)Z.Services.GetService(typeof(ILevelService));
            this.storyService = (IRaldevelStoryManagerService)Z.Services.GetService(typeof(IRaldevelStoryManagerService));
            this.progressEvents = GenerateEvents();
        }

        public void CalculateProgress(ZGameTime zTime, float bossHealth, out double percentage)
        {
            // Health is clamped to 0..1 because the boss segments use 1 as full health.
            bossHealth = ZMath.KeepInsideBounds(bossHealth, 0, 1);

            if (this.storyService.StageCleared)
            {
                percentage = 1;
                return;
            }

            // Past the final segment, the value holds just under full until StageCleared is set.
            if (this.currentEvent >= this.progressEvents.Count)
            {
                percentage = 0.99f;
                return;
            }

            // The first segment has no previous segment to interpolate from and does not check
            // StartPhase. Its time form uses total game time, which equals the segment's elapsed
            // time because lastEventChangeTime starts at 0.
            if (this.currentEvent == 0)
            {
                if (this.progressEvents[this.currentEvent].BasedOnBossHealth)
                {
                    percentage = (1.0f + ZMath.InverseLerp(bossHealth,
                                                this.progressEvents[this.currentEvent].EndValue,
                                                1)) * this.progressEvents[this.currentEvent].EndPercentage;
                }
                else
                {
                    percentage = ZMath.InverseLerp(zTime.TotalF, 0, this.progressEvents[this.currentEvent].EndValue) * this.progressEvents[this.currentEvent].EndPercentage;
                }
            }
            else if (this.progressEvents[this.currentEvent].StartPhase > (this.levelService.Phase - 1))
            {
                // While the level is before the segment's start phase, progress holds at the
                // previous segment's end and the start time keeps being reset, so the segment's
                // clock only starts when its phase begins.
                percentage = this.progressEvents[this.currentEvent - 1].EndPercentage;
                this.lastEventChangeTime = zTime.TotalF;
            }
            else
            {
                if (this.progressEvents[this.currentEvent].BasedOnBossHealth)
                {
                    // Boss segments interpolate between the previous end and this end by how far
                    // health has fallen toward EndValue. The fall is measured from the previous
                    // threshold when the previous segment was also a boss segment, and from full
                    // health otherwise.
                    if (this.progressEvents[this.currentEvent - 1].BasedOnBossHealth)
                    {
                        percentage = MathHelper.Lerp(this.progressEvents[this.currentEvent - 1].EndPercentage,
                                                        this.progressEvents[this.currentEvent].EndPercentage,
                                                        1.0f - ZMath.InverseLerp(bossHealth,
                                                        this.progressEvents[this.currentEvent].EndValue,
                                                        this.progressEvents[this.currentEvent - 1].EndValue));
                    }
                    else
                    {
                        percentage = MathHelper.Lerp(this.progressEvents[this.currentEvent - 1].EndPercentage,
                                                        this.progressEvents[this.currentEvent].EndPercentage,
                                                        1.0f - ZMath.InverseLerp(bossHealth,
                                                        this.progressEvents[this.currentEvent].EndValue,
                                                        1));
                    }
                }
                else
                {
                    // Time segments blend by the seconds elapsed since the segment began; for
                    // level index 2, the second segment's 100 s carry progress from 0.619 to
                    // 0.688.
                    percentage = MathHelper.Lerp(this.progressEvents[this.currentEvent - 1].EndPercentage,
                                                    this.progressEvents[this.currentEvent].EndPercentage,
                                                    ZMath.InverseLerp(zTime.TotalF - this.lastEventChangeTime,
                                                    0,
                                                    this.progressEvents[this.currentEvent].EndValue));
                }
            }

            // Progress is capped at the current segment's end and at 0.99, so a final segment
            // ending at 1.0 still shows 0.99 until the stage is cleared.
            percentage = ZMath.KeepInsideBounds(percentage, 0, System.Math.Min(this.progressEvents[this.currentEvent].EndPercentage,0.99f));

            // Reaching the end phase closes the segment whatever the time or health. Otherwise, a
            // boss segment ends once health is at or below EndValue, and a time segment ends once
            // EndValue seconds have passed. For level index 0, the first segment ends when Phase
            // reaches 2 or after 40 s.
            if (this.progressEvents[this.currentEvent].EndPhase <= (this.levelService.Phase - 1))
            {
                this.EndPhase(zTime);
            }
            else
            {
                if (this.progressEvents[this.currentEvent].BasedOnBossHealth)
                {
                    if (bossHealth <= this.progressEvents[this.currentEvent].EndValue)
                    {
                        this.EndPhase(zTime);
                    }
                }
                else
                {
                    if ((zTime.TotalF - this.lastEventChangeTime) >= this.progressEvents[this.currentEvent].EndValue)
                    {
                        this.EndPhase(zTime);
                    }
                }
            }
        }

        /// <summary>
        /// Moves to the next segment and stamps its start time; the new segment is first used on
        /// the next call.
        /// </summary>
        private void EndPhase(ZGameTime zTime)
        {
            this.currentEvent++;
            this.lastEventChangeTime = zTime.TotalF;
        }

        /// <summary>
        /// Segment tables are keyed by GameData's NextLevelIndex. Boss entries use EndValue 0 with
        /// EndPhase 10, so they end when boss health reaches zero or when Phase reaches 11.
        /// </summary>
        private static List<ProgressEvent> GenerateEvents()
        {
            List<ProgressEvent> tempEvents = new List<ProgressEvent>();

            switch (GameData.GetData.NextLevelIndex)
            {
                case 0:
                    tempEvents.Add(new ProgressEvent(40.0f, false, 0, 1, 0.2f));
                    tempEvents.Add(new ProgressEvent(30.0f, false, 1, 3, 0.4f));
                    tempEvents.Add(new ProgressEvent(30.0f, false, 3, 4, 0.6f));
                    tempEvents.Add(new ProgressEvent(30.0f, false, 4, 5, 0.8f));
                    tempEvents.Add(new ProgressEvent(35.0f, false, 5, 6, 1.0f));
                    break;

                case 1:
                    tempEvents.Add(new ProgressEvent(122.0f, false, 0, 1, 1.0f));
                    break;

                case 2:
                    tempEvents.Add(new ProgressEvent(90.0f, false, 0, 1, 0.619f));
                    tempEvents.Add(new ProgressEvent(100.0f, false, 1, 2, 0.688f));
                    tempEvents.Add(new ProgressEvent(45.5f, false, 2, 3, 1.0f));
                    break;

                case 3:
                    tempEvents.Add(new ProgressEvent(14.0f, false, 0, 1, 0.05f));
                    tempEvents.Add(new ProgressEvent(0.0f, true, 0, 10, 1.0f));
                    break;

                case 4:
                    tempEvents.Add(new ProgressEvent(128.0f, false, 0, 1, 1.0f));
                    break;

                case 5:
                    tempEvents.Add(new ProgressEvent(110.0f, false, 0, 1, 0.71f));
                    tempEvents.Add(new ProgressEvent(45.0f, false, 1, 2, 1.0f));
                    break;

                case 6:
                    tempEvents.Add(new ProgressEvent(100.0f, false, 0, 1, 1.0f));
                    break;

                case 7:
                    tempEvents.Add(new ProgressEvent(14.0f, false, 0, 1, 0.05f));
                    tempEvents.Add(new ProgressEvent(0.0f, true, 0, 10, 1.0f));
                    break;

                case 8:
                    tempEvents.Add(new ProgressEvent(141.0f, false, 0, 1, 1.0f));
                    break;

                case 9:
                    tempEvents.Add(new ProgressEvent(145.0f, false, 0, 1, 1.0f));
                    break;

                case 10:
                    tempEvents.Add(new ProgressEvent(135.0f, false, 0, 1, 1.0f));
                    break;

                case 11:
                    tempEvents.Add(new ProgressEvent(13.0f, false, 0, 1, 0.04f));
                    tempEvents.Add(new ProgressEvent(0.0f, true, 0, 10, 1.0f));
                    break;

                case 12:
                    tempEvents.Add(new ProgressEvent(136.0f, false, 0, 1, 1.0f));
                    break;

                case 13:
                    tempEvents.Add(new ProgressEvent(137.0f, false, 0, 1, 1.0f));
                    break;

                case 14:
                    tempEvents.Add(new ProgressEvent(14.0f, false, 0, 1, 0.05f));
                    tempEvents.Add(new ProgressEvent(0.0f, true, 0, 10, 1.0f));
                    break;

               case 15:
                    tempEvents.Add(new ProgressEvent(128.0f, false, 1, 2, 1.0f));
                    break;

                case 16:
                    // The time segment runs until phase index 3 or for 90 s. After it, the boss
                    // segment holds progress at 0.8 until phase index 2 is reached.
                    tempEvents.Add(new ProgressEvent(90.0f, false, 0, 3, 0.8f));
                    tempEvents.Add(new ProgressEvent(0.0f, true, 2, 4, 1.0f));
                    break;

                case 17:
                    tempEvents.Add(new ProgressEvent(80f, false, 0, 1, 0.5f));
                    tempEvents.Add(new ProgressEvent(0.0f, true, 0, 1, 1.0f));
                    break;

                case 18:
                    tempEvents.Add(new ProgressEvent(3.0f, false, 0, 1, 0.01f));
                    tempEvents.Add(new ProgressEvent(0.0f, true, 0, 10, 1.0f));
                    break;
            }

            return tempEvents;
        }

    }
}
