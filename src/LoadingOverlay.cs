/*
 * Singleton overlay that shows or hides a loading canvas and, while enabled, spins its indicator
 * clockwise at 270 degrees per second.
 */
using UnityEngine;

public class LoadingOverlay : MonoBehaviour
{
    public static LoadingOverlay instance;
    public GameObject canvas;
    public Transform indicator;
    void Awake() {
        instance = this;
    }

    public void Show() {
        enabled = true;
        canvas.SetActive(true);
    }

    public void Hide() {
        canvas.SetActive(false);
        enabled = false;
    }

    void Update() {
        indicator.Rotate(0, 0, -270 * Time.deltaTime);
    }
}
