using NFysics;
using NFysics.Bodies.Acceleration_models;
using NFysics.Common;

namespace Raldevel.Weapons
{
    /// <summary>
    /// Body of a pooled energy bullet: it flies straight, or turns like a ship for the bullets that steer.
    /// </summary>
    public class BulletBody : CollisionBodyOnCoordinates
    {
        private readonly SimpleModel simpleModel;
        private readonly WalkingSpaceAccelModel turningModel = new WalkingSpaceAccelModel();

        public BulletBody()
            : base(new SimpleModel(), new CoordinateSystem())
        {
            simpleModel = (SimpleModel)AccelModel;
        }

        /// <summary>
        /// Switches between the straight flying model and the turning one, keeping the speeds.
        /// </summary>
        public void SwitchTo(bool simple)
        {
            IAccelModel model = simple ? (IAccelModel)simpleModel : turningModel;
            if (model == AccelModel)
                return;

            model.Reset();
            model.MaxSpeed = AccelModel.MaxSpeed;
            model.MaxAccel = AccelModel.MaxAccel;
            model.MaxDecel = AccelModel.MaxDecel;
            AccelModel = model;
            BaseAccelModel = model as BaseAccelModel;
        }
    }
}
