// Stand-in for the post-processing stack (UnityEngine.Rendering.PostProcessing): a profile holding effect settings that can be switched on and off.
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessEffectSettings : Object
    {
        public bool active = true;
    }

    public class ColorGrading : PostProcessEffectSettings { }

    public class PostProcessProfile : Object
    {
        public readonly List<PostProcessEffectSettings> settings = new();

        public T GetSetting<T>() where T : PostProcessEffectSettings, new()
        {
            var s = settings.OfType<T>().FirstOrDefault();
            if (s == null) settings.Add(s = new T());
            return s;
        }
    }
}
