// Stand-in for UnityEngine.Gradient and its keys.
using System;

namespace UnityEngine
{
    /// <summary>
    /// The keys here drop their time, and the color key its color, while Unity's keys keep both.
    /// </summary>
    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; }
    }

    [Serializable]
    public struct GradientColorKey
    {
        public GradientColorKey(Color col, float time) { }
    }

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys { get; set; } = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys { get; set; } = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }
    }
}
