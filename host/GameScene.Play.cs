using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class GameScene
    {
        // To come: the game screen, the profile card, transactions and the results (issue 5).
        static void Play()
        {
        }

        static void WirePlay()
        {
        }

    }
}
