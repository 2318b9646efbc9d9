/*
 * Declares a map-placeable trigger that adds no behavior to the base Trigger.
 */
using Celeste.Mod.Entities;
using Microsoft.Xna.Framework;

namespace Celeste.Mod.shittyhelper.Triggers;

[CustomEntity("shittyhelper/SampleTrigger")]
public class SampleTrigger : Trigger
{
    public SampleTrigger(EntityData data, Vector2 offset) : base(data, offset)
    {
    }
}
