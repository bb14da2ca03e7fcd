/*
 * Shows a "continue" prompt that waits for the Submit input and then runs every callback
 * registered on it. AddListener adds a callback, creates the event and input module lookup lazily,
 * and activates the object. Update polls Submit. On a press it invokes the callbacks, clears them
 * and hides the object. Callbacks registered while the event is firing are held in a queue and
 * registered again afterwards, so they wait for the next press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class UIContinue : MonoBehaviour
{
    private UnityEvent continueEvent;
    private InControlUIInputModule uiInputModule;

    /// <summary>
    /// This flag is true only during continueEvent.Invoke. It tells AddListener to defer a callback
    /// instead of adding it to the event that is being cleared.
    /// </summary>
    private bool isInvoking;
    private Queue<UnityAction> listenerQueue;

    private void Update()
    {
        // uiInputModule is assigned in the same AddListener branch that creates continueEvent, so
        // it is set whenever this check passes.
        if (continueEvent != null && uiInputModule.Binding.Submit.WasPressed)
        {
            isInvoking = true;
            continueEvent.Invoke();
            continueEvent.RemoveAllListeners();
            // Deactivating the object stops Update, so it stops polling until AddListener
            // activates it again.
            gameObject.SetActive(false);
            isInvoking = false;

            if (listenerQueue != null)
            {
                // Flush Listener queue (Add newly added listeners)	
                while (listenerQueue.Count > 0)
                {
                    // isInvoking is already false here, so each queued callback takes the normal
                    // path and turns the object back on. For example, if callback A adds callback
                    // B while running, B fires on the following Submit press and not on the one
                    // that fired A.
                    AddListener(listenerQueue.Dequeue());
                }

                listenerQueue.Clear();
                listenerQueue = null;
            }
        }
    }

    public void AddListener(UnityAction callback)
    {
        if (isInvoking)
        {
            if (listenerQueue == null)
            {
                listenerQueue = new Queue<UnityAction>();
            }

            listenerQueue.Enqueue(callback);
        
        } else
        {
            if (uiInputModule == null)
            {
                // EventSystem.current is looked up once, on the first non-deferred registration,
                // and the result is kept for every later Update.
                uiInputModule = EventSystem.current.GetComponent<InControlUIInputModule>();
            }
            
            if (continueEvent == null)
            {
                continueEvent = new UnityEvent();
            }

            continueEvent.AddListener(callback);
            gameObject.SetActive(true);
        }
    }
}
