/*
 * Abstract game component contract: subclasses must supply Initialize, Dispose and a per-frame
 * Update taking a ZGameTime, while LoadContent is optional and empty by default.
 */
using System;
using Microsoft.Xna.Framework;

namespace DordeRel.Common
{
    public abstract class ZComponent : IGameComponent, IZUpdateable, IDisposable
    {
        public abstract void Initialize();
        public abstract void Dispose();

        public virtual void LoadContent()
        { }

        public abstract void Update(ZGameTime zTime);
    }
}
