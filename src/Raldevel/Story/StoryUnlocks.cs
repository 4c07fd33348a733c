using System;

namespace Raldevel.Story
{
    /// <summary>
    /// Bitflags are a convenient why to store the unlocks, where can simply add the flags instead of checking
    /// for the enum 3 times. In combination with pickled saving you no longer need to worry about versioning.
    /// Just define a default difficulty story unlock package (.e.g. all weapons) that will apply to all players
    /// who haven't unlocked that. Make sure you always call the default settings before loading a cleared state, because
    /// one day we may wat to reset the progress
    /// </summary>
    [Flags()]
    public enum StoryUnlocks : int { None = 0x0, MultiRocket = 0x01, AllSecondaryWeapons = 0x02, AllWeaponsKen = 0x04, AllWeaponsJonas = 0x08, AllWeaponsMona = 0x010 }
}
