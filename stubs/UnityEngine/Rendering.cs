// Stand-in for Unity's renderers, camera, canvas, audio and particles: each component holds the
// values the game sets and reads (no drawing, no sound).
namespace UnityEngine
{
    public class Material : Object { }
    public class Renderer : Component
    {
        public Material material = new Material();
        public int sortingOrder;
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool playOnAwake = true, loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, even for a clip that does not loop, while Unity's turns
        /// false when such a clip ends.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
        public void Clear() { }
    }

    public static class ColorUtility
    {
        /// <summary>Reads "#RRGGBB" or "#RRGGBBAA".</summary>
        public static bool TryParseHtmlString(string s, out Color color)
        {
            color = new Color(0, 0, 0, 0);
            // Only "#RRGGBB" and "#RRGGBBAA" pass here, while Unity also accepts "#RGB", "#RGBA"
            // and colour names such as "red".
            if (s == null || !s.StartsWith("#") || (s.Length != 7 && s.Length != 9)) return false;
            if (!uint.TryParse(s.Substring(1), System.Globalization.NumberStyles.HexNumber, null, out uint v)) return false;
            if (s.Length == 7) v = (v << 8) | 0xFF;
            color = new Color((v >> 24) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
            return true;
        }
    }
}
