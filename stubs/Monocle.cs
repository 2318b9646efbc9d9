// Stand-in for the game's engine, written from what this project calls: a box collider, a scene that
// wakes and updates its entities, and a fixed frame time. Not the real engine.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Monocle;

public class Entity
{
    public Vector2 Position;
    public int Depth;
    public Collider Collider;
    public Scene Scene { get; internal set; }

    public Entity(Vector2 position)
    {
        Position = position;
    }

    public Vector2 Center => Position + new Vector2(Collider?.Width ?? 0, Collider?.Height ?? 0) / 2f;

    public T SceneAs<T>() where T : Scene => (T)Scene;

    public bool CollideRect(Rectangle rect) =>
        new Rectangle((int)Position.X, (int)Position.Y, (int)Collider.Width, (int)Collider.Height).Intersects(rect);

    public virtual void Awake(Scene scene)
    {
    }

    public virtual void Update()
    {
    }
}

/// <summary>
/// A box of this size whose top left corner is at its entity's Position.
/// </summary>
public class Collider
{
    public float Width, Height;

    public Collider(float width, float height)
    {
        Width = width;
        Height = height;
    }
}

public class Scene
{
    public List<Entity> Entities { get; } = new();
    public Tracker Tracker { get; }
    private readonly List<Entity> toAwake = new();

    public Scene()
    {
        Tracker = new Tracker(this);
    }

    public void Add(Entity entity)
    {
        entity.Scene = this;
        Entities.Add(entity);
        toAwake.Add(entity);
    }

    /// <summary>
    /// One frame: wakes together all entities added since the last frame, then updates each entity.
    /// </summary>
    public virtual void Update()
    {
        var added = toAwake.ToArray();
        toAwake.Clear();
        foreach (var entity in added)
            entity.Awake(this);
        foreach (var entity in Entities.ToArray())
            entity.Update();
    }
}

public class Tracker
{
    private readonly Scene scene;

    public Tracker(Scene scene)
    {
        this.scene = scene;
    }

    public T GetEntity<T>() where T : Entity => scene.Entities.OfType<T>().FirstOrDefault();
}

public static class Engine
{
    public static float DeltaTime => 1f / 60f;
}
