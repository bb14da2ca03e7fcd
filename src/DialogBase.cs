/*
 * Lets other code register callbacks that each receive this dialog when its GameObject is
 * destroyed. The listener list is created on the first registration.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public abstract class DialogBase : MonoBehaviour
{
	private List<UnityAction<DialogBase>> ListenerTable;

	public void AddListener(UnityAction<DialogBase> listener)
	{
		if(ListenerTable == null)
		{
			ListenerTable = new List<UnityAction<DialogBase>>();
		}

		ListenerTable.Add(listener);
	}

	private void OnDestroy()
	{
		if(ListenerTable == null)
		{
			return;
		}

		foreach(var listener in ListenerTable)
		{
			listener.Invoke(this);
		}
	}
}
