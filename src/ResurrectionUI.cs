/*
 * Offers the player a choice of revive items after a game over. Items are registered with
 * AddResurrectionItem; PersistentUI checks ItShouldTrigger and calls Activate, which animates the
 * screen in and spawns one selectable entry per item. Selecting an entry shows its name and
 * description. Submitting one revives player one, records the choice in AdventureData and reloads
 * the Game scene behind an overlay animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ResurrectionUI : MonoBehaviour
{
    public Transform resurrectionItemContainer;
    public ResurrectionUIItem resurrectionItemPrefab;

    public Text title;
    public Text choose;
    public Text itemTitle;
    public Text itemDescription;
    public SimpleAnimatorController overlayAnimatorController;

    private SimpleAnimatorController animatorController;

    private List<IResurrectionItem> resurrectionItemTable;
    private List<ResurrectionUIItem> resurrectionItemInstanceTable;

    private AsyncOperation asyncOperation;

    public bool ItShouldTrigger
    {
        get
        {
            return resurrectionItemTable != null && resurrectionItemTable.Count > 0;
        }
    }

    protected void Awake()
    {
        animatorController = GetComponent<SimpleAnimatorController>();
    }

    /// <summary>
    /// Returns false only when no item was ever added; a list emptied by an earlier revive still
    /// starts the routine.
    /// </summary>
    public bool Activate()
    {
        if(resurrectionItemTable == null)
        {
            return false;
        }

        StartCoroutine(ActivateRoutine());
        return true;
    }

    public void AddResurrectionItem(IResurrectionItem item)
    {
        if(resurrectionItemTable == null)
        {
            resurrectionItemTable = new List<IResurrectionItem>();
        }
        resurrectionItemTable.Add(item);
    }

    private void OnSelectedResurrectionItem(ResurrectionUIItem item)
    {
        itemTitle.text = item.Item.itemName;
        itemTitle.enabled = true;
        itemDescription.text = item.Item.itemDescription;
        itemDescription.enabled = true;
    }

    /// <summary>
    /// The chosen item is stored before ResurrectPlayer runs, and the current room, if any, is
    /// exited to the previous one before the scene reload starts.
    /// </summary>
    private void OnSubmitResurrectionItem(ResurrectionUIItem item)
    {
        AdventureData.Instance.ResurrectionItem = item.ResurrectionItem;
        item.ResurrectionItem.ResurrectPlayer(AdventureData.Instance.GetPlayerData(Player.ID.P1));

        if (LevelManager.Instance.CurrentRoom != null)
        {
            LevelManager.Instance.CurrentRoom.ExitToPreviousRoom();
        }

        StartCoroutine(Resurrect());
    }

    private IEnumerator ActivateRoutine()
    {
        title.enabled = true;
        choose.enabled = true;

        animatorController.Play("resurrection_in", 0, float.NegativeInfinity);
        // Entries are spawned only after the intro clip has played for its full length, and only
        // the first one is told to take the initial selection.
        yield return new WaitForSeconds(animatorController.CurrentAnimationClip.length);

        resurrectionItemInstanceTable = new List<ResurrectionUIItem>();
        for (int i = 0; i < resurrectionItemTable.Count; i++)
        {
            IResurrectionItem resurrection_item = resurrectionItemTable[i];
            ResurrectionUIItem resurrection_ui_item = Instantiate(resurrectionItemPrefab);
            resurrection_ui_item.gameObject.SetActive(true);
            resurrection_ui_item.Initialize(resurrection_item, i == 0);
            resurrection_ui_item.transform.SetParent(resurrectionItemContainer, false);

            // Listeners are added after Initialize, which replaces both events with new instances.
            resurrection_ui_item.onSelect.AddListener(OnSelectedResurrectionItem);
            resurrection_ui_item.onSubmit.AddListener(OnSubmitResurrectionItem);

            resurrectionItemInstanceTable.Add(resurrection_ui_item);
        }
    }

    private IEnumerator Resurrect()
    {
        // With activation held back, Unity stops reporting progress at 0.9 once loading is done,
        // so the loop below ends when the scene is ready but not yet shown.
        asyncOperation = SceneManager.LoadSceneAsync("Game");
        asyncOperation.allowSceneActivation = false;

        overlayAnimatorController.gameObject.SetActive(true);
        overlayAnimatorController.Play("resurrect_overlay_fade_in", 0, float.NegativeInfinity);
        yield return new WaitForSeconds(overlayAnimatorController.CurrentAnimationClip.length);

        while (asyncOperation.progress < 0.9f)
        {
            yield return null;
        }

        title.enabled = false;
        choose.enabled = false;
        itemTitle.enabled = false;
        itemDescription.enabled = false;
        // Entries lose their listeners and are destroyed, and the item table is cleared, so
        // ItShouldTrigger stays false until new items are added.
        foreach(ResurrectionUIItem resurrect_item in resurrectionItemInstanceTable)
        {
            resurrect_item.onSelect.RemoveAllListeners();
            resurrect_item.onSubmit.RemoveAllListeners();
            Destroy(resurrect_item.gameObject);
        }
        resurrectionItemInstanceTable.Clear();
        resurrectionItemTable.Clear();

        PersistentUI.Instance.DisableOverlay();

        // The scene switches only after the screen is cleared and the persistent overlay is
        // hidden; the resurrect overlay covers the switch and fades out once loading is done.
        asyncOperation.allowSceneActivation = true;

        while (!asyncOperation.isDone)
        {
            yield return null;
        }

        overlayAnimatorController.Play("resurrect_overlay_fade_out", 0, float.NegativeInfinity);
        yield return new WaitForSeconds(overlayAnimatorController.CurrentAnimationClip.length);
        overlayAnimatorController.gameObject.SetActive(false);
    }
}
