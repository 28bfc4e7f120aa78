using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/* BattleHelper is a standard GameObject
 * Used to manage in-battle interactions like special scene transitioning and fetching the other robot
 * 
 * It currently (22-07-01) has no singleton side effects, but later in integration may have something to do with that */
public class BattleHelper : MonoBehaviour
{
    // Robot parents of the scene to be referenced by the GOs
    public Robot[] bots;
    public Deck dc;
    private AudioSource sound;

    // Singleton, A bit Dangerous since it can change scenes but w/e
    public static BattleHelper Singleton;
    void Start()
    {
        Singleton = this;
        sound = GetComponent<AudioSource>();
        dc = FindObjectOfType<Deck>();
    }

    /* Opponent Fetcher, gets the other robot from the one passed */
    public static Robot getEnemy(Robot bot)
    {
        foreach (Robot ro2 in Singleton.bots)
        {
            if(bot.friend != ro2.friend)
            {
                return ro2;
            }
        }
        return null;
    }
    public static Robot getPlayer()
    {
        foreach (Robot ro2 in Singleton.bots)
        {
            if (ro2.friend)
            {
                return ro2;
            }
        }
        return null;
    }
    public static void playSfx(AudioClip clip)
    {
        // Pitch is randomised between 0.75 and 1.25 so repeats vary. It stays on the shared source
        // until the next call.
        Singleton.sound.pitch = UnityEngine.Random.Range(0.75f, 1.25f);
        Singleton.sound.PlayOneShot(clip);
    }

    // this can't go in condition because it only happens once per cycle
    public static void endCycle()
    {
        foreach (Robot r in Singleton.bots)
        {
            r.updateConditions();
            // Robots without a deck still get their conditions updated.
            if (r.GetDeck() != null)
            {
                foreach (Action call in r.GetDeck().actions)
                {
                    call.getStatus().endOfCycle();
                    call.SetColorFromStock();
                }
            }
        }
    }
}
