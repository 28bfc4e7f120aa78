/*
 * Four concrete actions that each change a Robot when triggered. Attack damages the enemy that
 * BattleHelper picks, Buff adds a condition to the actor, Debuff adds one to the enemy, and Heal
 * restores the actor's health. Each getDescription rebuilds the Description field from current
 * values and, for the player, appends the ActionStatus text.
 */
using UnityEngine;

public class Attack : Action
{
    public float Damage = 20;
    public AudioClip sound;

    public override void trigger(Robot actor)
    {
        Robot target = BattleHelper.getEnemy(actor);
        actor.flashScale(1.1f, 0.2f);
        target.flashColor(new Color(1f, 0.5f, 0.5f), 0.2f);

        BattleHelper.playSfx(sound);
        // The actor's Strength amount is added on top of the base damage; base 20 with Strength 5
        // deals 25.
        target.damage(Damage + actor.getCondition("Strength").getAmount());
    }

    public override string getDescription(Robot actor, bool player = true)
    {
        // This uses the same sum as trigger, so the number shown matches the damage dealt.
        Description = "Deals " + (Damage + actor.getCondition("Strength").getAmount()).ToString() + " Damage\n";
        // status is read only when player is true, so the description for a non-player actor
        // leaves out stock details.
        if (player) { Description = Description + status.statusDescription(); }
        return Description;
    }

}

public class Buff : Action
{
    public string condition_string;
    public int condition_amount;
    public AudioClip sound;

    public override void trigger(Robot actor)
    {
        actor.addCondition(condition_string, condition_amount);
    }

    public override string getDescription(Robot actor, bool player = true)
    {
        // For example, condition_string Strength with amount 3 gives "Increase Strength by 3".
        Description = "Increase " + condition_string + " by " + condition_amount.ToString() + "\n";
        if (player) { Description = Description + status.statusDescription(); }
        return Description;
    }
}

public class Debuff : Action
{
    public string condition_string;
    public int condition_amount;
    public AudioClip sound;

    public override void trigger(Robot actor)
    {
        Robot target = BattleHelper.getEnemy(actor);
        target.addCondition(condition_string, condition_amount);
    }

    public override string getDescription(Robot actor, bool player = true)
    {
        // Reads amount first, then the condition name; amount 2 of a condition named Rust gives
        // "Afflicts 2 Rust".
        Description = "Afflicts " + condition_amount.ToString() + " " + condition_string + "\n";
        if (player) { Description = Description + status.statusDescription(); }
        return Description;
    }
}

public class Heal : Action
{
    public float Health = 10;
    public AudioClip sound;

    public override void trigger(Robot actor)
    {
        BattleHelper.playSfx(sound);
        actor.flashColor(new Color(0.5f, 1f, 0.5f), 0.2f);
        // Health is a fixed amount, with no condition added, unlike the damage in Attack.
        actor.heal(Health);
    }

    public override string getDescription(Robot actor, bool player = true)
    {
        Description = "Restore " + Health.ToString() + " Hit Points\n";
        if (player) { Description = Description + status.statusDescription(); }
        return Description;
    }
}
