/*
 * Pairs a named set of textures with the footstep clips that go with them.
 */
using UnityEngine;

namespace TPSShooter
{
    [System.Serializable]
    public class TextureType
    {
        public string name;
        public Texture[] textures;
        public AudioClip[] footstepSounds;

    }
}
