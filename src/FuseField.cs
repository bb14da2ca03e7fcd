/*
 * Shows the fuse type of a player's bomb and, for a timer fuse, lets the bumpers set its ticks.
 * Initialize takes the type from the player's bomb data and sets the icon through FuseType. While
 * the type is TIMER, Update changes the ticks by one per bumper press, within 0 to 63, writes them
 * back to the bomb's timer, and redraws the two dial sprites.
 */
using UnityEngine;

public class FuseField : Field
{
    public Sprite fuseDefault;
    public Sprite fuseShort;
    public Sprite fuseLong;
    public Sprite timer;
    public Sprite detonator;

    public Sprite[] timerDialTable;

    public UnityEngine.UI.Image timerDialMinute;
    public UnityEngine.UI.Image timerDialHour;

    private Player player;
    private FuseType fuseType;
    
    public FuseType FuseType
    {
        get
        {
            return this.fuseType;
        }
        set
        {
            this.fuseType = value;
            // TIMER shows the dials and returns early; every other type falls through to hide
            // them.
            switch (this.fuseType)
            {
                case FuseType.SHORT:
                    this.Icon = this.fuseShort;
                    break;
                case FuseType.LONG:
                    this.Icon = this.fuseLong;
                    break;
                case FuseType.TIMER:
                    this.Icon = this.timer;
                    this.timerDialMinute.gameObject.SetActive(true);
                    this.timerDialHour.gameObject.SetActive(true);
                    // Update needs the player, so Initialize sets it before it sets FuseType.
                    Update();
                    return;
                case FuseType.DETONATOR:
                    this.Icon = this.detonator;
                    break;
                default:
                    this.Icon = this.fuseDefault;
                    break;
            }
            this.timerDialMinute.gameObject.SetActive(false);
            this.timerDialHour.gameObject.SetActive(false);
        }
    }

    public int TimerTicks { get; private set; }

    private void Update()
    {
        if (this.fuseType == FuseType.TIMER) 
        {
            int ticks = this.TimerTicks;
            if (this.player.PlayerActions.LeftBumper.WasPressed) 
            {
                // Both bumpers start from the old value, so when both are pressed in one frame the
                // right one wins: 5 becomes 6.
                ticks = Mathf.Max(0, this.TimerTicks - 1);
            }

            if (this.player.PlayerActions.RightBumper.WasPressed) 
            {
                ticks = Mathf.Min(63, this.TimerTicks + 1);
            }

            if (ticks != this.TimerTicks) 
            {
                this.TimerTicks = ticks;
                this.player.Data.Bomb.Timer.Value = this.TimerTicks;
                // timerDialTable needs at least 8 entries, since the minute dial uses ticks % 8.
                this.timerDialMinute.sprite = this.timerDialTable[ticks % 8];
                if (ticks == 0) 
                {
                    this.timerDialHour.sprite = this.timerDialTable[0];
                }
                else 
                {
                    // This rounds ticks / 8 up: 8 ticks give minute sprite 0 and hour sprite 1,
                    // while 9 give minute 1 and hour 2.
                    int hour = (ticks + 7) / 8;
                    if (hour >= this.timerDialTable.Length) 
                    {
                        // If there are too few sprites, the hour wraps back to sprite 0; with
                        // exactly 8 sprites, 57 to 63 ticks all show sprite 0.
                        hour = 0;
                    }
                    
                    this.timerDialHour.sprite = this.timerDialTable[hour];
                }
            }
        }
    }

    public void Initialize(Player player) {
        this.player = player;
        this.FuseType = player.Data.Bomb.FuseType;
        // The dials are redrawn only when the ticks change, not by this assignment.
        this.TimerTicks = 8;
    }
    
}
