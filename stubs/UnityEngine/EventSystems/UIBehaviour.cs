// Stands in for UnityEngine.EventSystems.UIBehaviour, the base of the UI components, and for the
// engine's input module that the EventSystem object carries.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		public virtual bool IsActive()
		{
			return this.isActiveAndEnabled;
		}
	}

	// Mouse and keyboard module of the engine: present as a type only, it sends nothing.
	public class StandaloneInputModule : UIBehaviour
	{
	}
}
