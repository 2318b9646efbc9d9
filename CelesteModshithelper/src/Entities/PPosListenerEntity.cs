/*
 * Makes one entity found under this entity's nodes follow the player's center plus offsets, on the
 * chosen axes, while a session flag is set (or always if no flag is given). Awake picks the entity
 * by testing small boxes around each node, and Update eases it toward the player with a cubic
 * curve whenever the listening state changes, then moves it straight to the player each frame. A
 * rotating spinner is moved through its center field rather than its Position.
 */
using System;
using System.Linq;
using Celeste.Mod.Entities;
using Microsoft.Xna.Framework;
using Monocle;

namespace Celeste.Mod.shithelper.Entities {
    [CustomEntity("shithelper/PPosListenerEntity")]
    public class PPosListenerEntity : Entity {
        /// <summary>
        /// Each node is tested with a square of this size centered on it.
        /// </summary>
        private const int CHECK_SIZE = 8;
        private readonly Vector2[] nodes;
        private Vector2 startPosition;
        private Vector2 targetPosition;
        private bool wasListening = false;
        /// <summary>
        /// Starts at 1 so no easing runs until the listening state first changes.
        /// </summary>
        private float transitionProgress = 1f;
        private bool isEntityRotatingSpinner = false;


        /// <summary>
        /// A null, empty or whitespace flag means the entity always listens.
        /// </summary>
        private bool IsListening => string.IsNullOrWhiteSpace(ToggleFlag) || SceneAs<Level>().Session.GetFlag(ToggleFlag);

        public float OffsetX { get; set; }
        public float OffsetY { get; set; }
        public bool FollowX { get; }
        public bool FollowY { get; }
        public int TargetDepth { get; }
        public string ToggleFlag { get; }
        public float SmoothingFactor { get; }
        private Entity selectedEntity;
        private RotateSpinner selectedEntityAsRotateSpinner => selectedEntity as RotateSpinner;

        public PPosListenerEntity(EntityData data, Vector2 offset) : base(data.Position + offset) {
            nodes = data.NodesOffset(offset);
            OffsetX = data.Float("offsetX", 0f);
            OffsetY = data.Float("offsetY", 10f);
            FollowX = data.Bool("followX", true);
            FollowY = data.Bool("followY", false);
            TargetDepth = data.Int("targetDepth", -10000);
            ToggleFlag = data.Attr("toggleFlag", null);
            SmoothingFactor = data.Float("smoothingFactor", 5f);

        }

        public override void Awake(Scene scene) {
            base.Awake(scene);
            // With neither axis followed, nothing is selected and Update does nothing.
            if (!FollowX && !FollowY) return;

            foreach (Vector2 node in nodes) {
                // A node at (100, 50) gives the rectangle (96, 46, 8, 8).
                Rectangle nodeRect = new Rectangle((int) node.X - CHECK_SIZE/2, (int)node.Y - CHECK_SIZE/2, CHECK_SIZE, CHECK_SIZE);

                foreach (Entity entity in scene.Entities) {
                    if (entity.Equals(this)) continue;
                    if (entity.Collider != null && entity.CollideRect(nodeRect)) {
                        // The break only leaves the inner loop, so a later node with a match
                        // replaces this choice, while entities matched earlier keep the new Depth.
                        selectedEntity = entity;
                        isEntityRotatingSpinner = entity is RotateSpinner;
                        selectedEntity.Depth = TargetDepth;
                        // Seeding this keeps the first Update from starting a transition.
                        wasListening = IsListening;
                        if (isEntityRotatingSpinner) {
                            // Fixes the spinner's place along its circle before it starts following.
                            selectedEntityAsRotateSpinner.rotationPercent = .2f;
                        }
                        break;
                    }
                }
            }
        }

        public override void Update() {
            base.Update();
            if (selectedEntity != null) {
                bool currentListeningState = IsListening;

                // On any change of state, easing restarts from wherever the entity is now.
                if (currentListeningState != wasListening) {
                    transitionProgress = 0f;
                    startPosition = GetCurrentEntityPosition();
                    wasListening = currentListeningState;
                }

                var player = Scene.Tracker.GetEntity<Player>();

                // When not listening or the player is dead, the last target is kept, so turning
                // listening off eases back to that target.
                if (player != null && currentListeningState && !player.Dead) {
                    targetPosition = new Vector2(
                        FollowX ? player.Center.X + OffsetX : GetCurrentEntityPosition().X,
                        FollowY ? player.Center.Y + OffsetY : GetCurrentEntityPosition().Y
                    );
                }

                if (transitionProgress < 1f) {
                    // Progress grows by DeltaTime times SmoothingFactor; at the default 5 and 60
                    // fps that is about 0.083 per frame, so about 12 frames.
                    transitionProgress = Math.Min(transitionProgress + Engine.DeltaTime * SmoothingFactor, 1f);

                    // Cubic ease-out: progress 0.5 gives t = 1 - 0.5³ = 0.875.
                    float t = 1 - (float)Math.Pow(1 - transitionProgress, 3);
                    Vector2 currentPosition = Vector2.Lerp(startPosition, targetPosition, t);

                    SetEntityPosition(currentPosition);

                } else if (currentListeningState && player != null && !player.Dead) {
                    // After easing ends, the entity is placed on the player each frame, and an
                    // axis that isn't followed keeps its current value.
                    Vector2 newPosition = new Vector2(
                        FollowX ? player.Center.X + OffsetX : GetCurrentEntityPosition().X,
                        FollowY ? player.Center.Y + OffsetY : GetCurrentEntityPosition().Y
                    );
                    SetEntityPosition(newPosition);
                }
            }
        }


        /// <summary>
        /// For a rotating spinner this reads the center it circles rather than its Position.
        /// </summary>
        private Vector2 GetCurrentEntityPosition() {
            if (isEntityRotatingSpinner)
                return selectedEntityAsRotateSpinner.center;
            return selectedEntity.Position;
        }

        private void SetEntityPosition(Vector2 position) {
            if (isEntityRotatingSpinner)
                selectedEntityAsRotateSpinner.center = position;
            else
                selectedEntity.Position = position;
        }

    }
}
