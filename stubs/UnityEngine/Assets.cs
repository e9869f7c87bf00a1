// Stand-in for UnityEngine's assets and built-in components, kept as plain state (no rendering, audio or physics).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class TextAsset : Object
    {
        readonly string m_Text;

        internal TextAsset(string text) { m_Text = text; }

        public string text { get { return m_Text; } }
    }

    public class Texture : Object
    {
        internal int m_Width, m_Height;

        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }

        /// <summary>A blank placeholder sprite (nothing is drawn).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
    }

    public sealed class AudioClip : Object
    {
        AudioClip() { }
    }

    /// <summary>Plays nothing; isPlaying is true between Play and Pause when a clip is set.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        bool m_Playing, m_Paused;

        public bool isPlaying { get { return m_Playing && !m_Paused && !(clip is null); } }

        public void Play() { m_Playing = true; m_Paused = false; }

        public void Pause() { m_Paused = true; }

        public void UnPause() { m_Paused = false; }
    }

    public enum ForceMode
    {
        Force
    }

    /// <summary>State only: AddForce changes velocity (unless kinematic) but nothing moves.</summary>
    public sealed class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1f;
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            // Unlike Unity, which applies ForceMode.Force during the next physics step over
            // Time.fixedDeltaTime, this stub changes velocity at once by one 0.02 step of
            // force/mass. For example, a force of 10 on a mass of 2 adds 0.1.
            if (!isKinematic) velocity = velocity + force * (0.02f / mass);
        }
    }

    public class Collider : Component
    {
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
        public Vector2[] uv;

        /// <summary>
        /// Does nothing in this stub, while Unity computes vertex normals from the triangles.
        /// </summary>
        public void RecalculateNormals() { }

        /// <summary>
        /// Does nothing in this stub, while Unity computes the mesh bounds from the vertices.
        /// </summary>
        public void RecalculateBounds() { }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public sealed class MeshRenderer : Component
    {
        public Material sharedMaterial;
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value) { m_Floats[name] = value; }

        public float GetFloat(string name) { return m_Floats.TryGetValue(name, out float v) ? v : 0f; }
    }
}
