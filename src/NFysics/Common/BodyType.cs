namespace NFysics.Common
{
    /// <summary>
    /// The kinds of body BodyFactory creates; each has its own acceleration model.
    /// </summary>
    public enum BodyType
    {
        /// <summary>A ship flying on the level plane (PlaneAccelModel).</summary>
        SpaceShipOnAPlane,
        /// <summary>Turns and walks towards its direction (WalkingAccelModel).</summary>
        WalkingNonPitch,
        /// <summary>Turns and flies towards its direction, pushed by forces (WalkingSpaceAccelModel).</summary>
        WalkingSpaceNonPitch,
        /// <summary>Spins at random rates (RandomSpinModel).</summary>
        RandomSpin,
        /// <summary>Moves at full speed in its direction (SimpleModel).</summary>
        Simple,
        /// <summary>As Simple, with one force slot (SimpleModelWithForces).</summary>
        SimpleWithForces,
        /// <summary>Brakes and accelerates towards its direction (BasicAcceleration).</summary>
        Basic,
        /// <summary>A boss body that moves to targets and turns smoothly (AdvancedSpaceModel).</summary>
        AdvancedBody
    }
}
