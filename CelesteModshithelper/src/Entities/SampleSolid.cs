/*
 * Places a solid block from the map's position, width and height, passing true for the base
 * Solid's safe flag.
 */
using Celeste.Mod.Entities;
using Microsoft.Xna.Framework;

namespace Celeste.Mod.shithelper.Entities {
    [CustomEntity("shithelper/SampleSolid")]
    public class SampleSolid : Solid {
        public SampleSolid(EntityData data, Vector2 offset) : base(data.Position + offset, data.Width, data.Height,true) {
        }
    }
}
