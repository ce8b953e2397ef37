// Stands in for the Unity engine's renderers, camera, animator, particles and immediate-mode GUI:
// holders that draw nothing, keeping what a player would see for the host to read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        /// <summary>
        /// The width and height are dropped, so this stub keeps no size and no pixels, unlike
        /// Unity's Texture2D.
        /// </summary>
        public Texture2D(int width, int height)
        {
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>
        /// The pivot is given as a fraction of the rect, as in Unity; the property reads pixels.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            return new Sprite { rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
        }

        public Bounds bounds
        {
            get { return new Bounds((rect.size / 2 - pivot) / pixelsPerUnit, rect.size / pixelsPerUnit); }
        }
    }

    public class Material : Object
    {
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public int sortingOrder;

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;

        public override Bounds bounds
        {
            get
            {
                if (sprite == null)
                    return base.bounds;
                Bounds local = sprite.bounds;
                Vector3 center = local.center;
                center.x *= flipX ? -1 : 1;
                center.y *= flipY ? -1 : 1;
                Vector3 min = Vector3.one * float.MaxValue;
                Vector3 max = Vector3.one * float.MinValue;
                for (int i = 0; i < 4; i++)
                {
                    Vector3 corner = center + new Vector3(local.extents.x * (i % 2 == 0 ? -1 : 1), local.extents.y * (i < 2 ? -1 : 1), 0);
                    Vector3 p = transform.TransformPoint(corner);
                    min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                    max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
                }
                return new Bounds((min + max) / 2, max - min);
            }
        }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public void SetPositions(Vector3[] newPositions)
        {
            Array.Copy(newPositions, positions, Math.Min(newPositions.Length, positions.Length));
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear,
        StopEmitting
    }

    public class ParticleSystem : Component
    {
        private float rateOverDistanceMultiplier = 1;

        public bool isPlaying { get; private set; }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float rateOverDistanceMultiplier
            {
                get { return system.rateOverDistanceMultiplier; }
                set { system.rateOverDistanceMultiplier = value; }
            }
        }

        public void Play(bool withChildren = true)
        {
            SetPlaying(true, withChildren);
        }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            // The stop behavior is ignored, so StopEmittingAndClear works the same as StopEmitting
            // here.
            SetPlaying(false, withChildren);
        }

        private void SetPlaying(bool playing, bool withChildren)
        {
            isPlaying = playing;
            if (!withChildren)
                return;
            // The walk descends only through children that have a ParticleSystem, so a system
            // under a child that has none is left alone, whereas Unity's withChildren reaches
            // every descendant.
            foreach (Transform child in transform.children)
                child.GetComponent<ParticleSystem>()?.SetPlaying(playing, true);
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;

        /// <summary>
        /// Host: the last trigger set, as the state machine would have received it.
        /// </summary>
        public string LastTrigger { get; private set; }

        public void SetTrigger(string name)
        {
            LastTrigger = name;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public float aspect
        {
            get { return Screen.width / (float)Screen.height; }
        }

        public static Camera main
        {
            // The first active Camera found is returned whatever its tag, whereas Unity's
            // Camera.main wants the MainCamera tag.
            get { return Object.FindObjectOfType<Camera>(); }
        }
    }

    public enum TextAnchor
    {
        LowerRight = 8
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>
        /// Host: the labels drawn in this frame's OnGUI.
        /// </summary>
        public static readonly List<string> Labels = new List<string>();

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Labels.Add(text);
        }
    }
}
