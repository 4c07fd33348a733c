/*
 * Game modes as bit flags, where Any is -1 and so has every bit set.
 */
using System;

namespace Raldevel.Story
{
    [Flags()]
    public enum GameModeEnum { Any = -1, StoryMode = 0x1, Survival = 0x2, Arcade = 0x4, Practise = 0x8, ScoreAttack = 0x10, Replay = 0x20, Tutorial = 0x40}
}
