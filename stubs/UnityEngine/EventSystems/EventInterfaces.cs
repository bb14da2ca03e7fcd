// Stands in for the handler interfaces of UnityEngine.EventSystems: components implement them to
// receive UI events on their GameObject.
namespace UnityEngine.EventSystems
{
	public interface ISubmitHandler
	{
		void OnSubmit(BaseEventData eventData);
	}

	public interface ICancelHandler
	{
		void OnCancel(BaseEventData eventData);
	}

	public interface ISelectHandler
	{
		void OnSelect(BaseEventData eventData);
	}

	public interface IDeselectHandler
	{
		void OnDeselect(BaseEventData eventData);
	}

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerEnterHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}

	public interface IPointerClickHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}
}
