// Stands in for UnityEngine's rendering side: Camera, RenderSettings, Material, Texture, Terrain, Renderer, ParticleSystem (state only).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main
        {
            get
            {
                foreach (var c in EngineHost._all)
                    if (c is Camera cam && cam._onEnabled && cam.CompareTag("MainCamera")) return cam;
                return null;
            }
        }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Material skybox { get; set; }
    }

    public class Texture : Object
    {
        public Texture(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Texture mainTexture;

        public Material(string name) { this.name = name; }
    }

    public class Terrain : Behaviour { }

    public class Renderer : Component
    {
        public Material material;
    }

    public class ParticleSystem : Component
    {
        [Serializable]
        public class MainModule { public float duration = 1; }

        [SerializeField] MainModule _main = new MainModule();
        bool _playing;
        double _end;

        public MainModule main => _main;
        /// <summary>
        /// Unlike Unity, this stub never loops: isPlaying ends once main.duration has passed after
        /// Play, while Unity keeps a looping system playing until stopped.
        /// </summary>
        public bool isPlaying => _playing && EngineHost._time < _end;

        public void Play()
        {
            _playing = true;
            _end = EngineHost._time + _main.duration;
        }

        public void Stop() => _playing = false;
    }
}
