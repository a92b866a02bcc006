// Stands in for UnityEngine.Time: 0.02 s frames, scaled and unscaled time.
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime => EngineHost._inFixed ? fixedDeltaTime : EngineHost._dt;
        public static float unscaledDeltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static float time => (float)EngineHost._time;
    }
}
