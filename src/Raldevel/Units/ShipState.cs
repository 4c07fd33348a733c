/*
 * Ship states from not loaded, through damage stages, to exploding and expired.
 */
namespace Raldevel.Units
{
    public enum ShipState { NotLoaded, Normal, Smoking, Flaming, Exploding, Expired }
}
