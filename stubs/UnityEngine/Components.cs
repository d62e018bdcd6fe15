// Stand-in for the Unity engine and its UI and TextMeshPro packages, not the engine: the built-in
// components that the game's scripts use; the art is blank.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public float linearDamping;
        private readonly float mass = 1;

        public void AddForce(Vector2 force, ForceMode2D mode) => linearVelocity += force / mass;

        /// <summary>
        /// Applies no gravity, unlike Unity, where a new Rigidbody2D has a gravity scale of 1 and
        /// falls. Velocity only decays by damping and moves the position.
        /// </summary>
        internal void Step(float step)
        {
            linearVelocity *= 1 / (1 + linearDamping * step);
            transform.position += (Vector3)(linearVelocity * step);
        }
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float Reach => radius * transform.localScale.x;
    }

    /// <summary>
    /// A blank placeholder for art.
    /// </summary>
    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public bool flipX;
    }

    public class Animator : Component
    {
        private Dictionary<string, bool> parameters;

        public void SetBool(string name, bool value) => (parameters ??= new Dictionary<string, bool>())[name] = value;
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Button : Component
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            private Action listeners;

            public void AddListener(Action call) => listeners += call;

            public void RemoveAllListeners() => listeners = null;

            public void Invoke() => listeners?.Invoke();
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
