/*
 * Selects firstSelected one frame after Start and after every enable, so the selection happens
 * after the UI has settled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Menu : MonoBehaviour
{
    public Selectable firstSelected;

	public void Start()
    {
        StartCoroutine(Select());
    }

    public void OnEnable()
    {
        StartCoroutine(Select());
    }

    IEnumerator Select()
    {
        yield return null;

        firstSelected.Select ();
    }
}
