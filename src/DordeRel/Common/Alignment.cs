namespace DordeRel.Common
{
    /// <summary>
    /// The side a unit, bullet or beam is on. Each value is the index of one collision list;
    /// collision rules say which two lists are tested against each other.
    /// </summary>
    public enum Alignment
    {
        /// <summary>Belongs to no list any rule tests.</summary>
        None,
        /// <summary>The player ships.</summary>
        Player,
        /// <summary>The player's bullets, missiles and helpers.</summary>
        Friendly,
        /// <summary>Enemy ships and the bullets that hit everything.</summary>
        Hostile,
        /// <summary>Objects that hit both sides.</summary>
        Neutral,
        /// <summary>Enemy bullets that cannot be shot down.</summary>
        InvulnerableEnemy,
        /// <summary>Player bullets that cannot be shot down.</summary>
        InvulnerableFriendly,
        /// <summary>Enemy objects that only hit the player.</summary>
        HitPlayerOnly,
        /// <summary>Explosions that damage what they touch.</summary>
        Explosion,
        /// <summary>Scenery and armoured parts that everything bumps into.</summary>
        Solid,
        /// <summary>A third team that only meets the player.</summary>
        Team3,
        /// <summary>A fourth team, used by some stages.</summary>
        Team4,
        /// <summary>Objects that belong to nobody.</summary>
        Ownerless
    }
}
