/*
 * Contract exposing settable selected and preSelected flags plus a Transform for box-selectable
 * objects.
 */
namespace UnityEngine.UI.Extensions
{
    public interface IBoxSelectable
    {
        bool selected
        {
            set;
            get;
        }
        bool preSelected
        {
            set;
            get;
        }
        Transform transform { get; }
    }
}
