/*
 * Attaches a map-placed listener to one other entity found under its nodes. It then moves that
 * entity to follow the player's center, plus an offset, on the chosen axes. In Awake, an 8×8 box
 * is centered on each node. The last node whose box overlaps another collidable entity decides the
 * selection. Update runs only while an entity is selected and the flag-based listening state
 * allows it. When that state flips, it eases the entity toward its target. Otherwise it snaps the
 * entity to the target every frame. The get and set helpers let rotating and track spinners move
 * by their own anchors.
 */
using System;
using Celeste;
using Celeste.Mod;
using Celeste.Mod.Entities;
using Monocle;
using Microsoft.Xna.Framework;

namespace Celeste.Mod.shittyhelper.Entities;

[CustomEntity("shittyhelper/PPosListenerEntity")]
public class PPosListenerEntity : Entity
{
    public float OffsetX { get; set; }
    public float OffsetY { get; set; }
    public bool FollowX { get; }
    public bool FollowY { get; }
    public int TargetDepth { get; }
    public string ToggleFlag { get; }
    public float SmoothingFactor { get; }

    /// <summary>
    /// Side length in pixels of the square probed around each node.
    /// </summary>
    private const int CHECK_SIZE = 8;
    private readonly Vector2[] nodes;
    private Vector2 startPosition;
    private Vector2 targetPosition;
    /// <summary>
    /// Listening state seen on the previous frame. A change starts a new eased transition.
    /// </summary>
    private bool wasListening = false;
    /// <summary>
    /// Starts at 1, so no easing runs until the listening state first changes.
    /// </summary>
    private float transitionProgress = 1f;
    private Entity selectedEntity;
    private bool isEntityRotatingSpinner = false;
    private bool isEntityTrackSpinner = false;
    /// <summary>
    /// With no flag set, the entity always listens.
    /// </summary>
    private bool IsListening => string.IsNullOrWhiteSpace(ToggleFlag) || (SceneAs<Level>().Session.GetFlag(ToggleFlag));
    private RotateSpinner selectedEntityAsRotateSpinner => selectedEntity as RotateSpinner;
    private TrackSpinner selectedEntityAsTrackSpinner => selectedEntity as TrackSpinner;

    public PPosListenerEntity(EntityData data, Vector2 offset) : base(data.Position + offset)
    {
        this.nodes = data.NodesOffset(offset);
        OffsetX = data.Float("offsetX", 0f);
        OffsetY = data.Float("offsetY", 10f);
        FollowX = data.Bool("followX", true);
        FollowY = data.Bool("followY", false);
        TargetDepth = data.Int("targetDepth", -10000);
        ToggleFlag = data.Attr("toggleFlag", null);
        SmoothingFactor = data.Float("smoothingFactor", 5f);
    }

    public override void Awake(Scene scene)
    {
        base.Awake(scene);
        // If neither axis follows the player, nothing is selected and Update does nothing.
        if (!FollowX && !FollowY)
            return;
        foreach (var node in nodes)
        {
            // For example, a node at (100, 50) gives the rectangle x=96, y=46, width 8, height 8.
            var fieldBox = new Rectangle((int)node.X - CHECK_SIZE / 2, (int)node.Y - CHECK_SIZE / 2, CHECK_SIZE, CHECK_SIZE);
            foreach (Entity e in scene.Entities)
            {
                if (e.Equals(this)) continue;
                if (e.Collider != null && e.CollideRect(fieldBox))
                {
                    // The inner break stops at the first hit for this node only, so a hit under a
                    // later node overwrites this selection. Every entity hit still keeps the new
                    // depth.
                    selectedEntity = e;
                    isEntityRotatingSpinner = e is RotateSpinner;
                    isEntityTrackSpinner = e is TrackSpinner;
                    selectedEntity.Depth = TargetDepth;
                    // Seeds the previous state so the first Update does not register a change.
                    wasListening = IsListening;
                    if (isEntityRotatingSpinner) 
                    {
                        selectedEntityAsRotateSpinner.rotationPercent = 0.2f;
                    }
                    break;
                }
            }
        }
    }

    public override void Update()
    {
        base.Update();
        if (selectedEntity != null)
        {
            bool currentListening = IsListening;
            if (currentListening != wasListening)
            {
                // Eases from where the entity is now. On a switch off, targetPosition keeps its
                // last value.
                transitionProgress = 0f;
                startPosition = GetCurrentEntityPosition();
                wasListening = currentListening;
            }
            Player player = Scene.Tracker.GetEntity<Player>();
            if (player != null && currentListening && !player.Dead)
            {
                // Axes not followed keep the entity's current coordinate.
                targetPosition = new Vector2(
                    FollowX ? player.Center.X + OffsetX : GetCurrentEntityPosition().X,
                    FollowY ? player.Center.Y + OffsetY : GetCurrentEntityPosition().Y
                );
            }
            if (transitionProgress < 1f)
            {
                // With SmoothingFactor 5 at 60 fps, progress grows by about 0.083 per frame and
                // reaches 1 after 12 frames.
                transitionProgress = Math.Min(transitionProgress + Engine.DeltaTime * SmoothingFactor, 1f);
                // Cubic ease-out: progress 0.5 gives 1 − 0.5³ = 0.875, so motion is fast at first
                // and slows near the target.
                float smoothedProgress = 1f - (float)Math.Pow(1f - transitionProgress, 3);
                Vector2 newPosition = Vector2.Lerp(startPosition, targetPosition, smoothedProgress);
                SetEntityPosition(newPosition);
            }
            else if (currentListening && player != null && !player.Dead)
            {
                // After the transition ends, the entity tracks the player exactly each frame.
                Vector2 newPosition = new Vector2(
                    FollowX ? player.Center.X + OffsetX : GetCurrentEntityPosition().X,
                    FollowY ? player.Center.Y + OffsetY : GetCurrentEntityPosition().Y
                );
                SetEntityPosition(newPosition);
            }
        }
    }

    private Vector2 GetCurrentEntityPosition()
    {
        // A RotateSpinner is placed by its center field, so its own orbit continues around the new
        // point.
        if (isEntityRotatingSpinner)
            return selectedEntityAsRotateSpinner.center;
        else if (isEntityTrackSpinner)
            return selectedEntityAsTrackSpinner.Position;
        else
            return selectedEntity.Position;
    }

    private void SetEntityPosition(Vector2 position)
    {
        if (isEntityRotatingSpinner)
            selectedEntityAsRotateSpinner.center = position;
        else if (isEntityTrackSpinner)
        {
            // Shifting Position, Start and End by one delta moves the whole track without changing
            // its shape.
            Vector2 translatedVector = position - selectedEntityAsTrackSpinner.Position;
            selectedEntityAsTrackSpinner.Position += translatedVector;
            selectedEntityAsTrackSpinner.Start += translatedVector;
            selectedEntityAsTrackSpinner.End += translatedVector;
        }
        else
            selectedEntity.Position = position;
    }
}
