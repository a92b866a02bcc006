/// <summary>The level scene ("NewLevelScene", build index 1).</summary>
public static class LevelScene
{
    public static void Build()
    {
        Scenes.Persistent();
    }
}
