// Stand-in for the post-processing package's volume and colour grading, not the package: it only
// holds the settings the scripts write; nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessVolume : Behaviour
    {
        public PostProcessProfile profile;
    }

    public class PostProcessProfile
    {
        readonly List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        /// <summary>
        /// Adding a type already in the profile adds a second one here, which TryGetSettings never
        /// returns; the package throws instead.
        /// </summary>
        public T AddSettings<T>() where T : PostProcessEffectSettings, new()
        {
            T added = new T();
            settings.Add(added);
            return added;
        }

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = settings.OfType<T>().FirstOrDefault();
            return outSetting != null;
        }
    }

    public class PostProcessEffectSettings { }

    public class FloatParameter
    {
        public float value;
    }

    public class ColorParameter
    {
        public Color value;
    }

    public class ColorGrading : PostProcessEffectSettings
    {
        public FloatParameter saturation = new FloatParameter();
        public ColorParameter colorFilter = new ColorParameter();
    }
}
