/*
 * Tracks a battle robot's health, shield and its two conditions, Strength and Rust, and mirrors
 * them onto stat bars and number indicators. Start builds the condition objects, takes the maximum
 * health from the serialized starting health, sets up the bars, and then applies any starting
 * damage. After that, damage, heal, addShield and the condition methods change the values and
 * update the bars or indicators. Update watches for health reaching exactly zero, which the
 * clamping in damage makes reachable. While health stays there, it reports a win or loss to one of
 * three game-state classes every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Robot : MonoBehaviour
{
    /// <summary>
    /// Taken from the serialized health in Start before startingDamage is applied, so any starting
    /// damage leaves the robot below full.
    /// </summary>
    private float MaxHealth;
    public float startingDamage = 0;
    public Condition BaseCondition; //A blank condition that we can use to create a full condition

    //Dictonaries for Conditions
    public Dictionary<string, Condition> Conditions;
    public SpriteRenderer rust_sprite;
    public SpriteRenderer str_sprite;

    public Deck Deck;
    public RobotBody Body;

    [field: SerializeField]
    public float health { get; private set; }
    [field: SerializeField]
    public float shield { get; private set; }
    //Shield represents a second bar of space above robots that absorbs damage before actual health does

    public bool friend = false;
    /// <summary>
    /// inDemo is checked before inGame, and when neither is set the Demo game state is used; friend
    /// marks the player's side, whose reaching zero health counts as a loss.
    /// </summary>
    public bool inDemo = false;
    public bool inGame = false;
    public FXHandler Particles;

    private void Start()
    {
        Conditions = new Dictionary<string, Condition>(); //Initializes Conditions at Start
        initConditions();
        // Must run before damage(startingDamage) so the maximum reflects the undamaged value;
        // syncStatbars(true) then sizes both bars against it.
        MaxHealth = health;
        syncStatbars(true);

        damage(startingDamage);
    }

    private void Update()
    {
        // Runs every frame while health is zero, so the game-state methods are called repeatedly;
        // the tutorial state acts only on its first call.
        if (health == 0) {
            if (inDemo && !friend)
                TutorialGamestate.playerWin();
            else if (inDemo && friend)
                TutorialGamestate.playerLose();
            else if(inGame && !friend)
                BattleGamestate.playerWin();
            else if (inGame && friend)
                BattleGamestate.playerLose();
            else if (!friend)
                DemoGamestate.playerWin();
            else
                DemoGamestate.playerLose();
        }
    }

    public string getStatus()
    {
        // Example: health 50 with a maximum of 100 gives "Health:50/100".
        return "Health:" + health + "/" + MaxHealth;
    }

    public void initConditions()
    {
        Condition newCond = Instantiate(BaseCondition, gameObject.transform, false);
        newCond.makeCondition("Strength", 0, "Makes your ATTACKS stronger");
        
        Condition newCond2 = Instantiate(BaseCondition, gameObject.transform, false);
        newCond2.makeCondition("Rust", 0, "Makes you take damage at the end of every CYCLE");

        Conditions["Strength"] = newCond;
        Conditions["Rust"] = newCond2;

        //initiallize the value of the indicators to zero, they will be added to later if problems happen
        rust_sprite.GetComponentInChildren<TMP_Text>().text = "0";
        str_sprite.GetComponentInChildren<TMP_Text>().text = "0";
    }
    /// <summary>
    /// Adds the given condition's amount onto the stored one of the same name, then calls the
    /// string overload with zero so only the indicators refresh and no particles play.
    /// </summary>
    public void addCondition(Condition con)
    {
        Conditions[con.getName()].editAmount(con.getAmount());
        addCondition(con.getName(), 0);
    }
    /// <summary>
    /// Only "Strength" and "Rust" are keys, so any other name throws on lookup. Positive Rust plays
    /// rust particles, negative Rust plays polish, and positive Strength plays sharpen.
    /// </summary>
    public void addCondition(string con_str, int amount) 
    {
        Conditions[con_str].editAmount(amount);

        if (con_str.Equals("Rust") && amount > 0) {
            Particles.Rust();
        }

        if (con_str.Equals("Rust") && amount < 0) {
            Particles.Polish();
        }

        if (con_str.Equals("Strength") && amount > 0) {
            Particles.Sharpen();
        }

        //update the indicators
        rust_sprite.GetComponentInChildren<TMP_Text>().text = Conditions["Rust"].getAmount().ToString();
        str_sprite.GetComponentInChildren<TMP_Text>().text = Conditions["Strength"].getAmount().ToString();
    }
    public void multCondition(string conStr, float mult)
    {
        // The cast truncates toward zero: 5 times 0.5 is 2.5 and stores 2.
        Conditions[conStr].setAmount((int)(Conditions[conStr].getAmount() * mult));
        addCondition(conStr, 0);
    }
    public void removeCondition(Condition con)
    {
        // Zeroes the amount instead of deleting the entry, so the key stays valid for later
        // lookups and indicator updates.
        Conditions[con.getName()].setAmount(0);
        addCondition(con.getName(), 0);
    }

    public Condition getCondition(Condition con) //The Condition must exist in the Dictonary, if not then code breaks here
    {
        return Conditions[con.getName()];
    }
    public Condition getCondition(string con_str) //The Condition must exist in the Dictonary, if not then code breaks here
    {
        return Conditions[con_str];
    }

    public void updateConditions()
    {
        //Manages rust damage each Cycle
        if (Conditions["Rust"].getAmount() > 0) {
            damage(Conditions["Rust"].getAmount());
            Conditions["Rust"].editAmount(-3);
            if (Conditions["Rust"].getAmount() < 0) {
                Conditions["Rust"].setAmount(0);
            }
            rust_sprite.GetComponentInChildren<TMP_Text>().text = Conditions["Rust"].getAmount().ToString();
        }
    }

    public void damage(float d)
    {
        if (d < 0)
        {
            Debug.LogError(string.Format("{0} was damaged for {1}, use heal or fix clamping somewhere else", this.name, d));
            return;
        }

        // Any positive shield absorbs the whole hit and nothing spills into health: shield 3 and
        // damage 10 leave shield 0 and health unchanged.
        if (this.shield > 0)
        {
            this.shield -= d;
            this.shield = Mathf.Max(this.shield, 0);
        }
        else
        {
            this.health -= d;
            this.health = Mathf.Max(this.health, 0);
        }
        // Bars resync even for zero damage, but the hit effect plays only for a nonzero amount.
        this.syncStatbars();
        if (d != 0) { Particles.Hit(); }
    }

    public void heal(float d)
    {
        if (d < 0)
        {
            Debug.LogError(string.Format("{0} was healed for {1}, use damage or fix clamping somewhere else", this.name, d));
            return;
        }

        this.health += d;
        // Clamped to the maximum fixed in Start; the heal effect plays even if nothing was
        // restored.
        this.health = Mathf.Min(this.health, this.MaxHealth);
        this.syncStatbars();
        Particles.Heal();
    }

    public void addShield(float d)
    {
        if (d < 0)
        {
            Debug.LogError(string.Format("{0} had shield added for {1}, ???", this.name, d));
            return;
        }
        // Shield has no upper clamp, and its bar is scaled against MaxHealth, so a shield above
        // the maximum draws wider than the 12-unit health bar.
        this.shield += d;

        this.syncStatbars();
        Particles.Sheield();
    }

    public void flashColor(Color c, float duration)
    {
        this.Body.flashColor(c, duration);
    }

    public void flashScale(float mult, float duration)
    {
        this.Body.flashScale(mult, duration);
    }

    /// <summary>
    /// Both bars use MaxHealth as their scale; initialize is true only from Start, where each bar
    /// gets its max and a 12-unit display width.
    /// </summary>
    private void syncStatbars(bool initialize = false)
    {
        this.syncStatbar("Statbars/Healthbar", this.health, this.MaxHealth, initialize);
        this.syncStatbar("Statbars/Shieldbar", this.shield, this.MaxHealth, initialize);
    }

    private void syncStatbar(string name, float currentVal, float maxVal, bool initialize)
    {
        // Looks up the child by path on every call, so the hierarchy must contain
        // Statbars/Healthbar and Statbars/Shieldbar, each with a Statbar.
        Statbar statbar = this.transform.Find(name).gameObject.GetComponent<Statbar>();
        if (initialize)
        {
            statbar.setMax(maxVal);
            statbar.setScalingRelativeMax(12);
        }
        statbar.setVal(currentVal);
    }

    public Deck GetDeck()
    {
        return Deck;
    }
}
