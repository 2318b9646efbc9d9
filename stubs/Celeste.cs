// Stand-in for the game's own classes, written from what this project calls: map data, the level and
// its session flags, the player, and the solids, triggers and spinners a map places. Not the real game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Xna.Framework;
using Monocle;

namespace Celeste;

/// <summary>
/// One entity of a room as the map stores it.
/// </summary>
public class EntityData
{
    public Vector2 Position;
    public int Width, Height;
    public Vector2[] Nodes = Array.Empty<Vector2>();
    public Dictionary<string, object> Values = new();

    public Vector2[] NodesOffset(Vector2 offset) => Nodes.Select(node => node + offset).ToArray();

    public string Attr(string key, string defaultValue = "") =>
        Values.TryGetValue(key, out var value) ? Convert.ToString(value, CultureInfo.InvariantCulture) : defaultValue;

    public float Float(string key, float defaultValue = 0f) =>
        Values.TryGetValue(key, out var value) ? Convert.ToSingle(value, CultureInfo.InvariantCulture) : defaultValue;

    public int Int(string key, int defaultValue = 0) =>
        Values.TryGetValue(key, out var value) ? Convert.ToInt32(value, CultureInfo.InvariantCulture) : defaultValue;

    public bool Bool(string key, bool defaultValue = false) =>
        Values.TryGetValue(key, out var value) ? Convert.ToBoolean(value, CultureInfo.InvariantCulture) : defaultValue;
}

public class Session
{
    private readonly HashSet<string> flags = new();

    public bool GetFlag(string flag) => flags.Contains(flag);

    public void SetFlag(string flag, bool setTo = true)
    {
        if (setTo)
            flags.Add(flag);
        else
            flags.Remove(flag);
    }
}

public class Level : Scene
{
    public Session Session { get; } = new();
}

public class Player : Entity
{
    public bool Dead;

    public Player(EntityData data, Vector2 offset) : base(data.Position + offset)
    {
        Collider = new Collider(8, 8);
    }
}

public class Solid : Entity
{
    public bool Safe;

    public Solid(Vector2 position, float width, float height, bool safe) : base(position)
    {
        Collider = new Collider(width, height);
        Safe = safe;
    }
}

public class Trigger : Entity
{
    public Trigger(EntityData data, Vector2 offset) : base(data.Position + offset)
    {
        Collider = new Collider(data.Width, data.Height);
    }
}

/// <summary>
/// Circles around center, starting at Position, one turn every two seconds.
/// </summary>
public class RotateSpinner : Entity
{
    public Vector2 center;
    public float rotationPercent;
    private readonly float radius;

    public RotateSpinner(EntityData data, Vector2 offset) : base(data.Position + offset)
    {
        Collider = new Collider(16, 16);
        center = data.Nodes.Length > 0 ? data.Nodes[0] + offset : Position;
        radius = (Position - center).Length();
    }

    public override void Update()
    {
        rotationPercent = (rotationPercent + Engine.DeltaTime / 2f) % 1f;
        float angle = rotationPercent * MathF.Tau;
        Position = center + radius * new Vector2(MathF.Cos(angle), MathF.Sin(angle));
    }
}

/// <summary>
/// Moves from Start to its first node, End, and back, one second each way.
/// </summary>
public class TrackSpinner : Entity
{
    public Vector2 Start, End;
    private float time;

    public TrackSpinner(EntityData data, Vector2 offset) : base(data.Position + offset)
    {
        Collider = new Collider(16, 16);
        Start = Position;
        End = data.Nodes.Length > 0 ? data.Nodes[0] + offset : Position;
    }

    public override void Update()
    {
        time = (time + Engine.DeltaTime) % 2f;
        Position = Vector2.Lerp(Start, End, time < 1f ? time : 2f - time);
    }
}
