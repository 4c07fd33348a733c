/*
 * Gives an object a settable DoubleAnimatedModel that it carries.
 */
namespace DordeRel.Graphics
{
    public interface IAnimated
    {
        DoubleAnimatedModel Model { get; set; }
    }
}
