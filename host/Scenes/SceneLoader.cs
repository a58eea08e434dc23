using UnityEngine;

public static partial class Scenes
{
    /// <summary>The loading screen: an animated spinner, the progress slider and the Go button.</summary>
    static void SceneLoader()
    {
        GameObject canvas = Build.UI("LoadingCanvas", null);
        Build.Add<SceneLoader>(canvas, l =>
        {
            l.animatedLoadGo = Build.Tmp(canvas.transform, "Loading", "Loading...").gameObject;
            l.slider = Build.Slider(canvas.transform, "Progress");
            l.goButton = Build.Button(canvas.transform, "Go", l.Go).gameObject;
        });
    }
}
