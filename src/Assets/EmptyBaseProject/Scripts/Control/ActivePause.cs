/*
 * Runs the battle's play/pause control from the Jump key, with three states. From Play, pressing
 * the key only asks for WillPause. The pause takes effect when ControlReader wraps and calls
 * controlReaderReset, so a cycle finishes first. Readers check isPaused and freeze only in Paused.
 * The first unpause needs the player's stack to be full. While the Escape menu sets GamePaused,
 * input is ignored. The sprite and colour show Pause for both WillPause and Paused.
 */
using UnityEngine;

/* Read Controling scene comment */
public class ActivePause : MonoBehaviour
{
    /* Control Stuff */
    public enum APState
    {
        Play, Paused, WillPause
    }

    /* State Stuff */
    public static ActivePause Singleton;
    public Sprite PlaySprite;
    public Sprite PauseSprite;
    public Stack playerStack;
    [SerializeField] private Color _PlayColor;
    [SerializeField] private Color _PauseColor;
    /// <summary>
    /// Copied from the serialized fields in Start, so other code can read the colours without
    /// holding the instance.
    /// </summary>
    public static Color PlayColor { get; private set; }
    public static Color PauseColor { get; private set; }
    private APState state;
    private SpriteRenderer sprite;

    #region Pause Menu Stuff
    [Header("Pause Menu Stuff")]
    public static bool GamePaused;
    private bool unpausedOnce;
    private bool showFirstUnpauseMessage;
    public GUIStyle style;
    #endregion

    void Start()
    {
        Singleton = this;
        sprite = GetComponent<SpriteRenderer>();
        PlayColor = _PlayColor;
        PauseColor = _PauseColor;
        // Every battle begins in Paused, so the player has to start it.
        _setState(APState.Paused);
    }

    void Update()
    {
        if (!GamePaused)
        {
            if (Input.GetButtonDown("Jump"))
            {
                switch(state)
                {
                    case APState.Play:
                        // Play does not stop at once. It waits for the next controlReaderReset,
                        // and pressing again before then cancels the request.
                        _setState(APState.WillPause);
                        break;
                    case APState.WillPause:
                        _setState(APState.Play);
                        break;
                    case APState.Paused:
                        if (_checkFirstUnpause())
                        {
                            _setState(APState.Play);
                        }
                        break;
                }
            }
        }
    }

    public static bool isPaused()
    {
        // True only for Paused, so in WillPause the readers keep moving.
        return (Singleton.state == APState.Paused);
    }

    public static void controlReaderReset()
    {
        Singleton._controlReaderReset();
    }
    private void _controlReaderReset()
    {
        if (state == APState.WillPause)
        {
            _setState(APState.Paused);
        }
    }

    public static Color getColor()
    {
        return Singleton.sprite.color;
    }
    private void _setState(APState s)
    {
        state = s;
        switch (state)
        {
            case APState.Play:
                sprite.sprite = PlaySprite;
                sprite.color = PlayColor;
                break;
            case APState.WillPause:
            case APState.Paused:
                sprite.sprite = PauseSprite;
                sprite.color = PauseColor;
                break;
        }
    }

    public static APState GetAPState()
    {
        return Singleton.state;
    }

    private bool _checkFirstUnpause()
    {
        // Once one unpause has succeeded, the full-stack check is skipped for the rest of this
        // component's life. A failed check turns on the on-screen hint.
        if (unpausedOnce || playerStack.allSlotsFull())
        {
            showFirstUnpauseMessage = false;
            unpausedOnce = true;
            return true;
        }
        showFirstUnpauseMessage = true;
        return false;
    }

    void OnGUI()
    {
        if (showFirstUnpauseMessage)
        {
            GUI.Label(new Rect(Screen.width / 2, Screen.height * 0.8f, 0, 0), "Fill your action stack before starting the fight!", style);
        }
    }
}
