// Stand-in of the Unity engine (UnityEngine.Sprite, UnityEngine.AudioClip): art and sound assets as named placeholders.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        // host-side: a blank placeholder sprite with a name, as the scenes' missing art.
        public static Sprite Create(string name) => new Sprite { name = name };
        public override string ToString() => $"{name} (UnityEngine.Sprite)";
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        // host-side: a silent placeholder clip with a name and a length in seconds.
        public static AudioClip Create(string name, float length = 1f) => new AudioClip { name = name, length = length };
        public override string ToString() => $"{name} (UnityEngine.AudioClip)";
    }
}
