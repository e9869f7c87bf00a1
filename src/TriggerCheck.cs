/*
 * Logs this object's name each time another collider enters its trigger.
 */
using UnityEngine;

public class TriggerCheck : MonoBehaviour {

    void OnTriggerEnter(Collider c){
        Debug.Log(gameObject.name);
    }

}
