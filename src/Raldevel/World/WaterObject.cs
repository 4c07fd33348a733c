/*
 * Shadered world model whose Update feeds the total game time into the shader's Timer parameter on
 * every call and always returns true.
 */
namespace Raldevel.World
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using DordeRel.Common;
    using DordeRel.Graphics;

    public class WaterObject : WorldShaderedObject, IZUpdateableExpiring, IExpiring
    {
        public WaterObject(Vector3 position, string modelname, ContentManager content) : base(position, modelname, content)
        {
        }

        public bool Update(ZGameTime zTime)
        {
            (this.model as ShaderedModel).SetParameter("Timer", zTime.TotalF);
            return true;
        }
    }
}
