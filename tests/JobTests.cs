/*
 * Runs the same checks against two mod assemblies, imported under the aliases Shitty and Shit:
 * module loading, the player-position listener entity, and the sample solid and trigger. Room
 * builds a level with a player, the target entities and a listener, and Frames advances it by
 * calling Level.Update. Each assertion then reads positions after a fixed number of frames. Entity
 * and module types arrive as theory arguments and are built by reflection, so each case runs once
 * per assembly.
 */
using System;
using System.Linq;
using Celeste;
using Celeste.Mod;
using Microsoft.Xna.Framework;
using Monocle;
using Xunit;
using Shitty = Celeste.Mod.shittyhelper;
using Shit = Celeste.Mod.shithelper;

namespace Tests;

public class JobTests
{
    /// <summary>
    /// Supplies both listener types to MemberData, so every listener theory runs for each assembly.
    /// </summary>
    public static TheoryData<Type> Listeners => new() { typeof(Shitty.Entities.PPosListenerEntity), typeof(Shit.Entities.PPosListenerEntity) };

    /// <summary>
    /// ToDictionary throws on a repeated key, so each value name may appear only once.
    /// </summary>
    private static EntityData Data(float x, float y, params (string Key, object Value)[] values) =>
        new() { Position = new Vector2(x, y), Values = values.ToDictionary(v => v.Key, v => v.Value) };

    /// <summary>
    /// A level with the player at (100, 50), so its centre is at (104, 54), the given entities, and a
    /// listener with offsetX 10 and these nodes and values.
    /// </summary>
    private static (Level, Player) Room(Type listener, Entity[] entities, Vector2[] nodes, params (string, object)[] values)
    {
        var level = new Level();
        var player = new Player(Data(100, 50), Vector2.Zero);
        level.Add(player);
        foreach (var entity in entities)
            level.Add(entity);
        // The listener sits at (0, 100) and offsetX 10 is appended after the caller's values, so a
        // caller that also passes offsetX gets a duplicate-key exception.
        var data = Data(0, 100, values.Append(("offsetX", 10)).ToArray());
        data.Nodes = nodes;
        // Reflection requires each listener type to have an (EntityData, Vector2) constructor.
        level.Add((Entity)Activator.CreateInstance(listener, data, Vector2.Zero));
        return (level, player);
    }

    private static void Frames(Level level, int count)
    {
        for (int i = 0; i < count; i++)
            level.Update();
    }

    [Theory]
    [InlineData(typeof(Shitty.shittyhelperModule))]
    [InlineData(typeof(Shit.shithelperModule))]
    public void ModuleIsCreatedFilledAndLoadedAsTheLoaderDoes(Type type)
    {
        var module = (EverestModule)Activator.CreateInstance(type);
        // Settings, session and save data are created from the module's declared types before
        // Load, and the assertions below check that the static accessors return these same
        // objects.
        module._Settings = (EverestModuleSettings)Activator.CreateInstance(module.SettingsType);
        module._Session = (EverestModuleSession)Activator.CreateInstance(module.SessionType);
        module._SaveData = (EverestModuleSaveData)Activator.CreateInstance(module.SaveDataType);
        module.Load();

        // GetProperty returns null for a missing name, so an absent accessor fails the test with
        // an exception rather than an assertion.
        object Static(string name) => type.GetProperty(name).GetValue(null);
        Assert.Same(module, Static("Instance"));
        Assert.Same(module._Settings, Static("Settings"));
        Assert.Same(module._Session, Static("Session"));
        Assert.Same(module._SaveData, Static("SaveData"));
        module.Unload();
    }

    [Theory]
    [MemberData(nameof(Listeners))]
    public void ListenerEasesInWhenItsFlagTurnsOnThenFollowsThePlayer(Type listener)
    {
        var solid = new Solid(Vector2.Zero, 16, 16, true);
        // The node (8, 8) lies inside the 16 by 16 solid at the origin, which is how the listener
        // finds it.
        var (level, player) = Room(listener, [solid], [new Vector2(8, 8)], ("toggleFlag", "on"), ("targetDepth", 5));

        Frames(level, 6);
        Assert.Equal(Vector2.Zero, solid.Position);
        // The depth is already 5 while the flag is off, so binding happens before the flag turns
        // on and only movement waits for it.
        Assert.Equal(5, solid.Depth);

        level.Session.SetFlag("on");
        Frames(level, 6);
        // The target X is 114, which is the player centre 104 plus offsetX 10. After six more
        // frames the solid is 0.875 of the way there, at 99.75.
        Assert.Equal(0.875 * 114, solid.Position.X, 2);
        Frames(level, 6);
        Assert.Equal(114, solid.Position.X, 2);

        // Once easing has finished, a 20-pixel player move carries the solid to 134 in a single
        // frame, and Y stays 0.
        player.Position.X += 20;
        Frames(level, 1);
        Assert.Equal(new Vector2(134, 0), solid.Position);
    }

    [Theory]
    [MemberData(nameof(Listeners))]
    public void ListenerMovesARotatingSpinnersCenter(Type listener)
    {
        var spinner = new RotateSpinner(new EntityData { Nodes = [new Vector2(0, -20)] }, Vector2.Zero);
        var (level, _) = Room(listener, [spinner], [new Vector2(8, 8)]);

        Frames(level, 1);
        // Only the centre's X follows, to 114. Y keeps the node's -20.
        Assert.Equal(new Vector2(114, -20), spinner.center);
        Assert.InRange(spinner.rotationPercent, 0.2f, 0.21f);
    }

    [Fact]
    public void ShittyhelperListenerShiftsATrackSpinnersStartAndEnd()
    {
        var spinner = new TrackSpinner(new EntityData { Nodes = [new Vector2(0, 40)] }, Vector2.Zero);
        var (level, _) = Room(typeof(Shitty.Entities.PPosListenerEntity), [spinner], [new Vector2(8, 8)]);

        Frames(level, 1);
        // Start and End both shift to X 114 and keep their own Y values.
        Assert.Equal(new Vector2(114, 0), spinner.Start);
        Assert.Equal(new Vector2(114, 40), spinner.End);
        Assert.Equal(114, spinner.Position.X);
    }

    [Theory]
    [MemberData(nameof(Listeners))]
    public void ListenerBranches(Type listener)
    {
        // Following neither axis binds nothing.
        var solid = new Solid(Vector2.Zero, 16, 16, true);
        var (level, player) = Room(listener, [solid], [new Vector2(8, 8)], ("followX", false), ("followY", false));
        Frames(level, 2);
        Assert.Equal(Vector2.Zero, solid.Position);
        // A depth still at 0 shows that nothing was bound.
        Assert.Equal(0, solid.Depth);

        // A dead player leaves the entity where it was.
        solid = new Solid(Vector2.Zero, 16, 16, true);
        (level, player) = Room(listener, [solid], [new Vector2(8, 8)]);
        Frames(level, 1);
        // The solid was placed at 114 in the previous frame, and the player's later move must not
        // change it.
        player.Dead = true;
        player.Position.X += 20;
        Frames(level, 2);
        Assert.Equal(new Vector2(114, 0), solid.Position);

        // A later node that finds an entity replaces the one an earlier node found.
        var first = new Solid(Vector2.Zero, 16, 16, true);
        var second = new Solid(new Vector2(40, 0), 16, 16, true);
        (level, _) = Room(listener, [first, second], [new Vector2(8, 8), new Vector2(48, 8)]);
        Frames(level, 1);
        Assert.Equal(Vector2.Zero, first.Position);
        // The node (48, 8) falls inside the solid at (40, 0), so only that solid moves.
        Assert.Equal(new Vector2(114, 0), second.Position);
    }

    [Theory]
    [InlineData(typeof(Shitty.Entities.SampleSolid))]
    [InlineData(typeof(Shit.Entities.SampleSolid))]
    [InlineData(typeof(Shitty.Triggers.SampleTrigger))]
    [InlineData(typeof(Shit.Triggers.SampleTrigger))]
    public void SampleSolidAndTriggerTakeTheirBoxFromTheData(Type type)
    {
        var level = new Level();
        level.Add(new Player(Data(100, 50), Vector2.Zero));
        var data = Data(10, 20);
        data.Width = 30;
        data.Height = 40;
        var entity = (Entity)Activator.CreateInstance(type, data, new Vector2(5, 5));
        level.Add(entity);
        Frames(level, 1);

        // The position is the data position (10, 20) plus the offset (5, 5).
        Assert.Equal(new Vector2(15, 25), entity.Position);
        Assert.Equal((30f, 40f), (entity.Collider.Width, entity.Collider.Height));
        // Triggers pass trivially, while solids must also report Safe.
        Assert.True(entity is not Solid solid || solid.Safe);
    }
}
