using UnityEngine;

/// <summary>
/// Starts the game: loads the scene and runs its frames, as the Unity player does.
/// </summary>
public static class Program
{
    public static void Main()
    {
        VaultScene.Load();
        Engine.RunFrame(VaultScene.FrameTime);
    }
}
