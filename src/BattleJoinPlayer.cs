/*
 * Drives one player's slot on the battle join screen: it moves between a "CONNECT" state with no
 * device, a "JOIN" state once a device is attached, and a joined state showing the player's
 * portrait and colour. Initialize builds the action set and the three events, and the action set's
 * attach and detach events switch the slot between connected and unconnected. Update then reads
 * submit and cancel each frame. The first submit joins and later ones raise onSubmit, while cancel
 * or a device detach leaves the slot and raises onCancel.
 */
using InControl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BattleJoinPlayer : MonoBehaviour
{
    /// <summary>
    /// Event type shared by onJoined, onSubmit and onCancel; each passes the slot that raised it.
    /// </summary>
    public class BattleJoinPlayerEvent : UnityEvent<BattleJoinPlayer>
    {
    }

    public Player.ID id;
    public Color playerColor;
    public Sprite inactivePortrait;
    public Sprite activePortrait;
    /// <summary>
    /// Set on every enable so Update skips exactly one frame.
    /// </summary>
    private bool ignoreFirstInput;

    public BattleJoinPlayerEvent onJoined;
    public BattleJoinPlayerEvent onSubmit;
    public BattleJoinPlayerEvent onCancel;

    public Image portrait;
    public Image joinButton;
    public Text joinText;
    public Sprite joinButtonSprite;
    public Sprite cancelButtonSprite;

    public BattleJoinActionSet JoinActionSet { get; private set; }
    public bool Joined { get; private set; }
    
    private void Awake()
    {
        // Before Initialize runs there is no action set, so the slot starts in the unconnected
        // "CONNECT" look; Joined is still false, so no event is raised.
        if (JoinActionSet == null)
        {
            this.OnDeviceDetached();
        }
    }

    private void OnEnable()
    {
        ignoreFirstInput = true;
    }

    private void Update()
    {
        // A press still reported on the frame the object becomes enabled is not handled.
        if (ignoreFirstInput)
        {
            ignoreFirstInput = false;
            return;
        }

        if (JoinActionSet != null)
        {
            // Cancel only counts while joined; an unjoined slot treats the frame as a possible
            // submit instead.
            if (JoinActionSet.cancel.WasPressed && this.Joined)
            {
                OnCancel();
            }
            else if (JoinActionSet.submit.WasPressed)
            {
                OnSubmit();
            }
        }
    }

    public bool Initialize(InputDevice input_device)
    {
        this.JoinActionSet = new BattleJoinActionSet();
        this.JoinActionSet.onDeviceAttached.AddListener(OnDeviceAttached);

        // New event objects replace any earlier ones, so listeners must be added after this call.
        this.onJoined = new BattleJoinPlayerEvent();
        this.onSubmit = new BattleJoinPlayerEvent();
        this.onCancel = new BattleJoinPlayerEvent();

        if (this.JoinActionSet.Initialize(input_device))
        {
            return true;
        }
        else
        {
            // If the device could not be bound, the slot shows the unconnected state and the
            // caller gets false.
            this.OnDeviceDetached();
            return false;
        }
    }

    public void Dispose()
    {
        // Only acts after Initialize has run, since the events and action set are created together
        // there.
        if(this.JoinActionSet != null)
        {
            this.JoinActionSet.Dispose();
            this.JoinActionSet = null;

            this.onJoined.RemoveAllListeners();
            this.onSubmit.RemoveAllListeners();
            this.onCancel.RemoveAllListeners();
        }
    }

    private void OnDeviceAttached()
    {
        // Paired with the RemoveListener in OnDeviceDetached, so each attach leaves at most one
        // detach listener.
        this.JoinActionSet.onDeviceDetached.AddListener(OnDeviceDetached);
        
        this.joinButton.gameObject.SetActive(true);
        this.joinButton.sprite = this.joinButtonSprite;
        this.joinText.alignment = TextAnchor.MiddleRight;
        this.joinText.text = "JOIN";
    }

    private void OnDeviceDetached()
    {
        if(this.JoinActionSet != null)
        {
            this.JoinActionSet.onDeviceDetached.RemoveListener(OnDeviceDetached);
        }
        

        this.joinButton.gameObject.SetActive(false);
        this.joinText.alignment = TextAnchor.MiddleCenter;
        this.joinText.text = "CONNECT";
        // A detach while joined counts as leaving: the portrait and background turn grey and
        // onCancel is raised.
        if (this.Joined)
        {
            this.portrait.sprite = inactivePortrait;
            this.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);

            this.Joined = false;
            // The events stay null until Initialize creates them, and this method also runs from
            // Awake.
            if (this.onCancel != null)
            {
                this.onCancel.Invoke(this);
            }
        }
    }

    void OnSubmit()
    {
        // The first submit joins and turns the button into a cancel prompt; every later submit
        // only raises onSubmit.
        if (!this.Joined)
        {
            this.portrait.sprite = activePortrait;
            this.GetComponent<Image>().color = this.playerColor;

            this.joinButton.gameObject.SetActive(true);
            this.joinButton.sprite = this.cancelButtonSprite;
            this.joinText.alignment = TextAnchor.MiddleRight;
            this.joinText.text = "CANCEL";

            this.Joined = true;
            this.onJoined.Invoke(this);
        }
        else
        {
            this.onSubmit.Invoke(this);
        }
    }

    void OnCancel()
    {
        this.portrait.sprite = inactivePortrait;
        this.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);

        this.joinButton.gameObject.SetActive(true);
        this.joinButton.sprite = this.joinButtonSprite;
        this.joinText.alignment = TextAnchor.MiddleRight;
        this.joinText.text = "JOIN";

        this.Joined = false;
        this.onCancel.Invoke(this);
    }


}
