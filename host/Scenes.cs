using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The scenes the host builds, under the names the game loads them by.</summary>
    public static class Scenes
    {
        public static void Register()
        {
            Runtime.RegisterScene("Splash", Splash);
            Runtime.RegisterScene("Game", GameScene.Build);
            Runtime.RegisterScene("TaskEntry", ToolScenes.TaskEntry);
            Runtime.RegisterScene("WebServiceUI", ToolScenes.WebServiceUI);
            Runtime.RegisterScene("Pay", ToolScenes.Pay);
            Runtime.RegisterScene("Extras", ToolScenes.Extras);
        }

        /// <summary>Two splash pictures that fade one after the other, then the Game scene loads.</summary>
        static void Splash()
        {
            GameObject canvas = UI.Obj("SplashCanvas", null);
            SplashScreenManager splash = canvas.AddComponent<SplashScreenManager>();
            splash.SplashSceenObj1 = UI.Panel("Splash1", canvas.transform).gameObject;
            splash.SplashSceenObj2 = UI.Panel("Splash2", canvas.transform, 0f).gameObject;
            splash.LoadingText = UI.Text("LoadingText", canvas.transform, "LOADING...").gameObject;
            splash.LoadingText.SetActive(false);
        }
    }
}
