/*
 * Serializable two-value enum that chooses automatic or manual navigation.
 */
using System;

namespace UnityEngine.UI.Extensions
{
    [Serializable]
    public enum NavigationMode
    {
        Auto,
        Manual
    }
}
