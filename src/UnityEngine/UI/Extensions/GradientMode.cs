/*
 * Declares two serializable enums: one for global or local gradient scope, and one for gradient
 * direction with four orientations.
 */
using System;

namespace UnityEngine.UI.Extensions
{
    [Serializable]
    public enum GradientMode
    {
        Global,
        Local
    }

    [Serializable]
    public enum GradientDir
    {
        Vertical,
        Horizontal,
        DiagonalLeftToRight,
        DiagonalRightToLeft
    }
}
