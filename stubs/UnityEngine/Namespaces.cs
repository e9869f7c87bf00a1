// Stand-in for UnityEngine namespaces that the scripts import but use nothing from (SceneManagement, Networking).

namespace UnityEngine.SceneManagement
{
    // Placeholder so `using UnityEngine.SceneManagement;` compiles; scenes load through Application.LoadLevel.
    public static class SceneManagementNamespace
    {
    }
}

namespace UnityEngine.Networking
{
    // Placeholder so `using UnityEngine.Networking;` compiles; downloads go through WWW.
    public static class NetworkingNamespace
    {
    }
}
