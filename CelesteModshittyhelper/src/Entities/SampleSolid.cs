/*
 * Declares a map-placeable solid block sized from the placed entity's width and height.
 */
using Celeste.Mod.Entities;
using Microsoft.Xna.Framework;

namespace Celeste.Mod.shittyhelper.Entities;

[CustomEntity("shittyhelper/SampleSolid")]
public class SampleSolid : Solid
{
    public SampleSolid(EntityData data, Vector2 offset) : base(data.Position+offset, data.Width, data.Height, true)
    {

    }
}
