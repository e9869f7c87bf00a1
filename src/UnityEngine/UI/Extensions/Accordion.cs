/*
 * Stores the transition mode and its duration in seconds for an accordion group, and requires a
 * vertical layout group, content size fitter and toggle group on the same object.
 */
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(VerticalLayoutGroup))]
    [RequireComponent(typeof(ContentSizeFitter))]
    [RequireComponent(typeof(ToggleGroup))]
    [AddComponentMenu("UI/Extensions/Accordion/Accordion Group")]
    public class Accordion : MonoBehaviour
    {
        [SerializeField]
        private Accordion.Transition m_Transition;

        // animation length in seconds
        [SerializeField]
        private float m_TransitionDuration = 0.3f;

        /// <summary>
        /// Instant or Tween; this class only stores the choice and runs no animation of its own.
        /// </summary>
        public enum Transition
        {
            Instant,
            Tween
        }

       

        public Accordion.Transition transition { get { return this.m_Transition; } set { this.m_Transition = value; } }

        
        public float transitionDuration { get { return this.m_TransitionDuration; } set { this.m_TransitionDuration = value; } }
    }
}
