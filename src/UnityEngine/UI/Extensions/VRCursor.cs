/*
 * Each frame, moves the object to the scaled mouse position, keeping its z, and publishes that
 * position to VRInputModule.cursorPosition. Trigger enter and exit forward to VRInputModule and
 * track the collider last touched, so a left click submits to it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
	[AddComponentMenu("UI/Extensions/VR Cursor")]
	public class VRCursor : MonoBehaviour
	{
		public float xSens;
		public float ySens;
		private Collider currentCollider;

		// Update is called once per frame
		void Update()
		{
			float xPos = Input.mousePosition.x * xSens;
			// After scaling, y is shifted down by 1; for example, mouse y 200 with ySens 0.01
			// gives y = 1.
			float yPos = Input.mousePosition.y * ySens -1;
			transform.position = new Vector3(xPos, yPos, transform.position.z);
			VRInputModule.cursorPosition = transform.position;
			if (Input.GetMouseButtonDown(0))
			{
				if (currentCollider)
				{
					VRInputModule.PointerSubmit(currentCollider.gameObject);
				}
			}
		}
		void OnTriggerEnter(Collider other)
		{
			VRInputModule.PointerEnter(other.gameObject);
			currentCollider = other;
		}

		void OnTriggerExit(Collider other)
		{
			VRInputModule.PointerExit(other.gameObject);
			currentCollider = null;
		}
	}
}
