// Stands in for the InControl plug-in: the component that keeps input updating while it lives.
using UnityEngine;

namespace InControl
{
	public class InControlManager : MonoBehaviour
	{
		private void OnEnable()
		{
			InputManager.StartUpdating();
		}
	}
}
