using Microsoft.Xna.Framework.Content;

namespace Raldevel.World.UpgradeWorld
{
    /// <summary>
    /// The world of the upgrade screen: the play area the ship previews fly in, with the default lights
    /// </summary>
    public class WorldEngineUpgrade : WorldEngine
    {
        public WorldEngineUpgrade(ContentManager content)
            : base(content)
        {
        }
    }
}
