/*
 * Checks the rules and error paths under the gameplay: deck counts, shields and Rust, the script
 * language's arithmetic and errors, personality tables, the game manager's option limits, and
 * losing. Script builds a copy of the Barrier prefab with its own script source and runs one frame
 * before returning it.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The rules, branches and error paths that the gameplay rests on.
public class RuleTests : Game
{
    static ScriptAction Script(string src)
    {
        var script = (ScriptAction)Object.Instantiate(Prefab("Barrier"), Vector3.zero, Quaternion.identity);
        Serializer.Set(script, "src", src);
        Do("wait 1");
        return script;
    }

    [Fact]
    public void ADeckActionWithNoneLeftIsNotPlaced()
    {
        Open("Battle1");
        FillStack(0, 0, 0, 0, 0);
        // Strike has four copies, so the fifth click places nothing and the slot at x = 3 stays
        // empty.
        Assert.Equal(new[] { "Strike", "Strike", "Strike", "Strike", null }, new float[] { -5, -3, -1, 1, 3 }.Select(SlotName));
        Assert.False(Deck(0).getStatus().canBePlaced());
    }

    [Fact]
    public void AShieldTakesDamageFirstAndRustHurtsAtTheEndOfACycle()
    {
        Open("Battle1");
        // 15 shield soaks the first 20-damage Strike while health stays at 80; the second Strike
        // takes the full 20.
        Enemy.addShield(15);
        Prefab("Strike").trigger(Player);
        Assert.Equal(new[] { 0f, 80 }, new[] { Enemy.shield, Enemy.health });
        Prefab("Strike").trigger(Player);
        Assert.Equal(60, Enemy.health);
        // 2 Rust costs 2 health at the end of the cycle and is then used up.
        Enemy.addCondition("Rust", 2);
        BattleHelper.endCycle();
        Assert.Equal(58, Enemy.health);
        Assert.Equal(0, Enemy.getCondition("Rust").getAmount());
        Assert.Equal("0", Enemy.rust_sprite.GetComponentInChildren<TMP_Text>().text);
        // Negative damage is logged but does not heal.
        Enemy.damage(-5);
        Assert.Equal(58, Enemy.health);
        Assert.Contains("Enemy was damaged for -5", log.ToString());
    }

    [Fact]
    public void ScriptArithmeticNestsAndMultipliesConditions()
    {
        Open("Battle1");
        // (* 2 (+ 1 (- 5 (/ 8 4)))) is 2 × (1 + (5 − 2)) = 8 Rust; then doubling gives 16 Rust and
        // 6 / 3 gives 2 Strength.
        Script("(+= your.Strength 6) (+= enemy.Rust (* 2 (+ 1 (- 5 (/ 8 4)))))").trigger(Player);
        Assert.Equal(new[] { 6, 8 }, new[] { Player.getCondition("Strength").getAmount(), Enemy.getCondition("Rust").getAmount() });
        Script("(*= enemy.Rust 2) (/= your.Strength 3)").trigger(Player);
        Assert.Equal(new[] { 2, 16 }, new[] { Player.getCondition("Strength").getAmount(), Enemy.getCondition("Rust").getAmount() });
        // Under German culture 2.5 must still parse as two and a half, with no fatal error.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Script("(+= your.Shield 2.5)").trigger(Player);
        Assert.Equal(2.5f, Player.shield);
        Assert.False(Application.quitRequested);
    }

    [Fact]
    public void AnUnresolvableNumberIsAFatalScriptError()
    {
        Open("Battle1");
        // A + used as an operand cannot be resolved to a number, which is fatal and requests quit.
        Script("(+= your.Shield (+ + 1))").trigger(Player);
        Assert.Contains("[Barrier] Fatal error: unresolvable number", log.ToString());
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void APersonalityTableNamingAnUnknownActionIsAnError()
    {
        Open("Battle1");
        // The holder stays inactive while the fields are set, so the table naming the unknown
        // action Laser is read when SetActive(true) wakes it, logging a KeyNotFoundException from
        // AIData.Awake.
        var holder = new GameObject("Other AIData");
        holder.SetActive(false);
        var data = holder.AddComponent<AIData>();
        Serializer.Set(data, "allAIActions", new List<Action> { Prefab("Strike") });
        Serializer.Set(data, "personalityDataFile", new TextAsset("Name, Strike, Laser\nOdd, 1, 2\n"));
        holder.SetActive(true);
        Assert.Contains("KeyNotFoundException", log.ToString());
        Assert.Contains("AIData.Awake", log.ToString());
    }

    [Fact]
    public void TheGameManagerOffersNothingWhenFewerRemainAndTheLastBattleEndsTheGame()
    {
        Open("Battle3");
        var manager = Object.FindObjectOfType<GameManager>();
        // Battle3 leaves battles 1 and 2 unused; asking for 3 battles or 6 actions gives null and
        // logs the shortfall.
        Assert.Equal(new[] { 1, 2 }, manager.getUnusedBattles(2).OrderBy(b => b));
        Assert.Null(manager.getUnusedBattles(3));
        Assert.Null(manager.getUnusedActions(6));
        Assert.Contains("Asking for more battle options than what is available", log.ToString());
        Assert.Contains("Asking for more action options than what is available", log.ToString());
        // Winning the last battle shows NoMoreBattles instead of rewards.
        BattleGamestate.playerWin();
        Do("press BattleGamestate pressActionButton 1");
        Assert.Contains("text Canvas/WinBox/NoMoreBattles", Shown);
        Assert.DoesNotContain("Canvas/WinBox/Rewards", Shown);
    }

    [Fact]
    public void LosingShowsTheLoseBoxAndRestartReloadsTheBattle()
    {
        Open("Battle2");
        Do("wait 30");
        // Restarting reloads Battle2 with the player back at 100 health; FadeToScene also takes a
        // build index, and 3 is Battle3.
        Player.damage(100);
        Do("wait 1");
        Assert.Contains("text Canvas/LoseBox/LoseText", Shown);
        Do("press BattleGamestate restartBattle", "wait 30");
        Assert.Equal("Battle2", SceneManager.GetActiveScene().name);
        Assert.Equal(100, Player.health);
        Do("wait 30", "press TransitionPanel FadeToScene 3", "wait 30");
        Assert.Equal("Battle3", SceneManager.GetActiveScene().name);
    }
}
