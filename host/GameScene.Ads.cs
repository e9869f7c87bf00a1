using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class GameScene
    {
        // To come: the card ads (issue 6).
        static void Ads()
        {
        }

    }
}
