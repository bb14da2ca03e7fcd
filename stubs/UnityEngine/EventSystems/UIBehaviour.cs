// Stands in for UnityEngine.EventSystems.UIBehaviour, the base of the UI components, and for the
// input module bases that the EventSystem object carries.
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

	// A module reads input itself each frame and sends it to EventSystem.current.
	public abstract class BaseInputModule : UIBehaviour
	{
	}

	// Mouse and keyboard module of the engine: present as a type only, it sends nothing.
	public class StandaloneInputModule : BaseInputModule
	{
	}
}
