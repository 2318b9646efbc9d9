/*
 * Declares a trigger that takes its area from the map data and adds no behavior of its own.
 */
using Celeste.Mod.Entities;
using Microsoft.Xna.Framework;

namespace Celeste.Mod.shithelper.Triggers {
    [CustomEntity("shithelper/SampleTrigger")]
    public class SampleTrigger : Trigger {

        public SampleTrigger(EntityData data, Vector2 offset) : base(data, offset) {


        }
    }
}
