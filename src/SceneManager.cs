using UnityEngine;

/// <summary>
/// Static shortcuts that hand fades to the GameAsynchroneLogic component; a GameObject tagged
/// "AsynchroneLogic" must be in the scene.
/// </summary>
public static class SceneManager
{
    /// <summary>
    /// Ends the scene with a fade out effect
    /// </summary>
    /// <param name="sceneName">Next Scene</param>
    /// <param name="timeInSeconds">Duration of the animation</param>
    public static void EndSceneWithFade(string sceneName, float timeInSeconds)
    {
        // Defaults to a black fade by tinting a white texture.
        EndSceneWithFade(sceneName, Color.black, timeInSeconds);
    }

    /// <summary>
    /// Ends the scene with a fade out effect
    /// </summary>
    /// <param name="sceneName">Name of the next scene</param>
    /// <param name="fadeColor">Color</param>
    /// <param name="timeInSeconds">Duration of the animation</param>
    public static void EndSceneWithFade(string sceneName, Color fadeColor, float timeInSeconds)
    {
        // A white texture multiplied by fadeColor gives a plain colored overlay.
        EndSceneWithFade(sceneName, Texture2D.whiteTexture, fadeColor, timeInSeconds);
    }

    /// <summary>
    /// Ends the scene with a fade out effect
    /// </summary>
    /// <param name="sceneName">Name of the next scene</param>
    /// <param name="fadeTexture">Texture</param>
    /// <param name="timeInSeconds">Duration of the animation</param>
    public static void EndSceneWithFade(string sceneName, Texture2D fadeTexture, float timeInSeconds)
    {
        // White tint leaves the texture's own colors unchanged.
        EndSceneWithFade(sceneName, fadeTexture, Color.white, timeInSeconds);
    }

    /// <summary>
    /// Ends the scene with a fade out effect
    /// </summary>
    /// <param name="sceneName">Name of the next scene</param>
    /// <param name="fadeColor">Texture</param>
    /// <param name="color">Color multiplied with the texture</param>
    /// <param name="timeInSeconds">Duration of the animation</param>
    public static void EndSceneWithFade(string sceneName, Texture2D fadeColor, Color color, float timeInSeconds)
    {
        // The tag is looked up on every call, and the call throws if no object carries it.
        GameObject.FindGameObjectWithTag("AsynchroneLogic").GetComponent<GameAsynchroneLogic>().EndSceneWithFade(sceneName, fadeColor, color, timeInSeconds);
    }

    /// <summary>
    /// Same default chain as EndSceneWithFade: black over a white texture.
    /// </summary>
    public static void BeginSceneWithFade(float timeInSeconds)
    {
        BeginSceneWithFade(Color.black, timeInSeconds);
    }

    public static void BeginSceneWithFade(Color fadeColor, float timeInSeconds)
    {
        BeginSceneWithFade(Texture2D.whiteTexture, fadeColor, timeInSeconds);
    }

    public static void BeginSceneWithFade(Texture2D fadeTexture, float timeInSeconds)
    {
        BeginSceneWithFade(fadeTexture, Color.white, timeInSeconds);
    }

    public static void BeginSceneWithFade(Texture2D fadeColor, Color color, float timeInSeconds)
    {
        GameObject.FindGameObjectWithTag("AsynchroneLogic").GetComponent<GameAsynchroneLogic>().BeginSceneWithFade(fadeColor, color, timeInSeconds);
    }
}
