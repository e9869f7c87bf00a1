using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class GameScene
    {
        // To come: the game selection screens, the lobby, invitations, the in-app screen and the share popup (issue 4).
        static void Setup()
        {
        }

        static void WireSetup()
        {
        }

    }
}
