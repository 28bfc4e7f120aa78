/*
 * Plays each feature through the example's scenes with typed commands, clicks at world coordinates
 * and direct calls, then checks what is shown, the log and object state. Deck slot n is clicked at
 * x = -5 + 2n, y = -4.5 (Strike, then Heal, in Battle1), and the player's stack slots lie two
 * apart from x = -5 at y = -2. A destroyed object compares equal to null, which is how removals
 * are checked.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// One test for each thing the game does, played through the example's scenes.
public class GameplayTests : Game
{
    [Fact]
    public void StartMenuFadesBetweenMenusStartsTheGameAndQuits()
    {
        Open("Start");
        // The fade shows 5 frames into FadeToMenu, and 60 frames later the Rules menu has replaced
        // the one with Start Game.
        Do("wait 30", "press TransitionPanel FadeToMenu", "wait 5");
        Assert.Contains("image Canvas/TransitionPanel/Fade", Shown);
        Do("wait 60");
        Assert.Contains("Rules", Shown);
        Assert.DoesNotContain("Start Game", Shown);
        Do("press TransitionPanel FadeToScene \"Tutorial Scene\"", "wait 30");
        Assert.Equal("Tutorial Scene", SceneManager.GetActiveScene().name);
        Open("Start");
        Do("press MenuHandler StartGame");
        Assert.Equal("Battle1", SceneManager.GetActiveScene().name);
        // A frame count this large is logged as a bad command, not run.
        Do("wait 99999999999");
        Assert.Contains("bad command: wait 99999999999", log.ToString());
        Do("press MenuHandler QuitGame");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void EditModeMovesSwapsAndRemovesActionsAndCountsThem()
    {
        Open("Battle1");
        // Strike goes to the first free stack slot (x = -5) and Heal is dragged from deck slot 1
        // straight onto x = 1; Strike then counts one placement this edit.
        Do("click -5 -4.5", "drag -3 -4.5 1 -2");
        Assert.Equal(new[] { "Strike", "Heal" }, new[] { SlotName(-5), SlotName(1) });
        Assert.Single(Deck(0).getStatus().amountPlacedThisEdit);
        // Dropping on a filled slot swaps the two; dropping off the stack at y = -7 then removes
        // the Strike now at x = 1 and clears its count.
        Do("drag 1 -2 -5 -2");
        Assert.Equal(new[] { "Heal", "Strike" }, new[] { SlotName(-5), SlotName(1) });
        Do("drag 1 -2 0 -7");
        Assert.Null(SlotName(1));
        Assert.Empty(Deck(0).getStatus().amountPlacedThisEdit);
        // Four Strikes use all four available, graying Strike's deck sprite but not Heal's.
        FillStack(0, 0, 0, 0);
        Assert.Equal(Color.gray, Deck(0).GetComponent<SpriteRenderer>().color);
        Assert.Equal(Color.white, Deck(1).GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void SpacePlaysOnlyAFullStackAndPausesAtTheEndOfTheCycle()
    {
        Open("Battle1");
        // Five actions leave the six-slot stack one short, so Space only shows a message and the
        // fight stays paused.
        FillStack(0, 0, 1, 1, 1);
        Do("key Space");
        Assert.Contains("label: Fill your action stack before starting the fight!", Shown);
        Assert.Equal(ActivePause.APState.Paused, ActivePause.GetAPState());
        FillStack(1);
        Do("key Space", "wait 30");
        Assert.Equal(ActivePause.APState.Play, ActivePause.GetAPState());
        Assert.True(Enemy.health < 80);
        // Space during play only asks for a pause, which comes at the cycle's end.
        Do("key Space");
        Assert.Equal(ActivePause.APState.WillPause, ActivePause.GetAPState());
        WaitFor(ActivePause.isPaused, 200);
        // A 3-slot stack at the origin with x scale 2, given the player's templates, lays its
        // slots out at world x -4, 0 and 4, that is local -2, 0 and 2.
        Stack odd = new GameObject("Odd Stack").AddComponent<Stack>();
        odd.transform.localScale = new Vector3(2, 1, 1);
        Stack playerStack = Player.GetComponentInChildren<Stack>();
        (odd.StackSize, odd.StackSlotT, odd.ReaderT) = (3, playerStack.StackSlotT, playerStack.ReaderT);
        Do("wait 1");
        Assert.Equal(new[] { -4f, 0, 4 }, odd.GetComponentsInChildren<ActionSlot>().Select(s => s.transform.position.x).OrderBy(x => x));
    }

    [Fact]
    public void ActionsChangeTheRobotsStateBarsAndIndicators()
    {
        Open("Battle1");
        // With the player as user, Sharpen's 5 Strength plus Strike's 20 damage take the enemy
        // from 80 to 55, and Rust gives it 4 Rust.
        Prefab("Sharpen").trigger(Player);
        Prefab("Strike").trigger(Player);
        Prefab("Rust").trigger(Player);
        Assert.Equal(55, Enemy.health);
        // The bar is 12 wide at full health: 12 × 55 / 80 = 8.25.
        Assert.Equal(12 * 55 / 80f, Enemy.transform.Find("Statbars/Healthbar").GetComponent<SpriteRenderer>().size.x, 3);
        Assert.Equal("5", Player.str_sprite.GetComponentInChildren<TMP_Text>().text);
        Assert.Equal("4", Enemy.rust_sprite.GetComponentInChildren<TMP_Text>().text);
        // At the cycle's end 4 Rust take 4 health (55 to 51) and leave 1 Rust; Heal then adds 10.
        BattleHelper.endCycle();
        Assert.Equal(51, Enemy.health);
        Assert.Equal(1, Enemy.getCondition("Rust").getAmount());
        Prefab("Heal").trigger(Enemy);
        Assert.Equal(61, Enemy.health);
    }

    [Fact]
    public void ScriptActionsRunTheirScriptShowItAndQuitOnAnError()
    {
        Open("Battle1");
        // Barrier, added to the inventory, is deck entry 2 after the reload and gives its user 15
        // shield.
        Object.FindObjectOfType<GameManager>().addActionToInventory(Prefab("Barrier"));
        Do("load Battle1", "wait 2");
        Deck(2).trigger(Player);
        Assert.Equal(15, Player.shield);
        Assert.Contains("(+= your.Shield 15)", Deck(2).getDescription(Player));
        // A copy scripted with the unknown robot their throws, logs a fatal error tagged with the
        // action's name and requests quit.
        var broken = Object.Instantiate(Prefab("Barrier"), Vector3.zero, Quaternion.identity);
        Serializer.Set(broken, "src", "(+= their.Shield 5)");
        Do("wait 1");
        Assert.ThrowsAny<System.Exception>(() => broken.trigger(Player));
        Assert.Contains("[Barrier] Fatal error: unknown relative robot: their", log.ToString());
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ActionsReplenishEachCycleAndExhaustiveOnesAreDestroyed()
    {
        Open("Battle1");
        Object.FindObjectOfType<GameManager>().addActionToInventory(Prefab("Overclock"));
        Do("load Battle1", "wait 2");
        // Overclock goes to x = -5, then one Strike and four Heals; two frames after Space, 3
        // Strikes and 2 Heals are left.
        FillStack(2, 0, 1, 1, 1, 1);
        Do("key Space", "wait 2");
        Assert.Equal(new[] { 3, 2 }, new[] { Deck(0).getStatus().amountHave, Deck(1).getStatus().amountHave });
        Action overclock = SlotAt(-5).getAction();
        // Each Overclock run adds 3 Strength. Between runs Strike's count is back to 4 while
        // Heal's is still 2, and after the second run Overclock is destroyed before Heal reaches
        // 3.
        WaitFor(() => Player.getCondition("Strength").getAmount() == 3);
        WaitFor(() => Deck(0).getStatus().amountHave == 4, 200);
        Assert.Equal(2, Deck(1).getStatus().amountHave);
        WaitFor(() => Player.getCondition("Strength").getAmount() == 6, 200);
        Do("wait 1");
        Assert.True(overclock == null);
        Assert.Null(SlotName(-5));
        WaitFor(() => Deck(1).getStatus().amountHave == 3, 200);
    }

    [Fact]
    public void EnemyAIFillsItsStackFromItsPersonalityEachCycle()
    {
        // German culture writes decimals with a comma, yet the table's coefficient must read as
        // 0.5.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Open("Battle1");
        Assert.Equal(0.5f, Object.FindObjectOfType<AIData>().personalities[1].preferences[1].coeff);
        Do("wait 2");
        Assert.Equal("Aggressive", Enemy.GetComponentInChildren<AI>().personalityName);
        // The enemy's six slots are those the player cannot use; after one played cycle every
        // action of the first fill is destroyed and six new ones are placed.
        List<Action> first = Object.FindObjectsOfType<ActionSlot>().Where(s => !s.playerInteractable).Select(s => s.getAction()).ToList();
        Assert.Equal(6, first.Count(a => a != null));
        FillStack(1, 1, 1, 1, 1, 1);
        Do("key Space", "wait 200");
        Assert.All(first, a => Assert.True(a == null));
        Assert.Equal(6, Object.FindObjectsOfType<ActionSlot>().Count(s => !s.playerInteractable && s.getAction()));
    }

    [Fact]
    public void HoverTextShowsAnActionsDescriptionAndARobotsHealth()
    {
        Open("Battle1");
        // Deck slot 0 shows Strike's text, (8, 2.5) shows a robot at 80 of 80 health, and (0, -7)
        // hides the box.
        Do("mouse -5 -4.5");
        Assert.Contains("text Canvas/HoverTextBox/Text: Strike: |  Deals 20 Damage | Amount Available:4/4 | Max Capacity", Shown);
        Do("mouse 8 2.5");
        Assert.Contains("text Canvas/HoverTextBox/Text: Health:80/80", Shown);
        Do("mouse 0 -7");
        Assert.DoesNotContain("HoverTextBox", Shown);
    }

    [Fact]
    public void WinningOffersRewardsThatJoinTheDeckInTheNextBattle()
    {
        Open("Battle1");
        // Four Strikes and two Heals win unaided; taking reward 0 and battle 0 loads Battle2 with
        // the reward after Strike and Heal.
        FillStack(0, 0, 0, 0, 1, 1);
        Do("key Space");
        WaitFor(() => BattleGamestate.roundDone);
        Assert.Contains("text Canvas/WinBox/Rewards/Reward0", Shown);
        Action reward = BattleGamestate.Singleton.RewardOptions[0];
        Do("press BattleGamestate pressActionButton 0", "press BattleGamestate pressBattleButton 0", "wait 2");
        Assert.Equal("Battle2", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { "Strike", "Heal", reward.Name }, Object.FindObjectOfType<Deck>().actions.Select(a => a.Name));
        // A new game from the start menu, once won, is expected to offer battle 2 only.
        Do("wait 30", "key Escape", "press MenuHandler ReturnToStart", "wait 60", "press MenuHandler StartGame", "wait 2");
        FillStack(0, 0, 0, 0, 1, 1);
        Do("key Space");
        WaitFor(() => BattleGamestate.roundDone);
        Assert.Equal(new[] { 2 }, BattleGamestate.Singleton.BattleOptions);
    }

    [Fact]
    public void PauseMenuContinuesAndReturnsToStartAndRRestartsWithAFade()
    {
        Open("Battle1");
        Do("wait 30", "key Escape");
        Assert.Contains("Paused", Shown);
        Assert.Equal(0, Time.timeScale);
        Do("press MenuHandler ContinueGame");
        Assert.DoesNotContain("Paused", Shown);
        Robot before = Player;
        // R fades before reloading: the fade shows at 5 frames, the old player still exists at 27
        // and is gone by 87.
        Do("key R", "wait 5");
        Assert.Contains("image Canvas/TransitionPanel/Fade", Shown);
        Do("wait 22");
        Assert.False(before == null);
        Do("wait 60");
        Assert.True(before == null);
        // Leaving through the pause menu restores the time scale to 1.
        Do("key Escape", "press MenuHandler ReturnToStart", "wait 30");
        Assert.Equal("Start", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);
        Open("Battle1");
        before = Player;
        Do("key R", "wait 60");
        Assert.True(before == null);
    }

    [Fact]
    public void TutorialStepsWithEnterShowsObjectsAndEndsWithABox()
    {
        Open("Tutorial Scene");
        Do("wait 30");
        Assert.Contains("text Canvas/TutorialText: Welcome To EXEcute", Shown);
        Assert.DoesNotContain("sprite Player/Body", Shown);
        // Two presses of Return reach the step that shows the player's body.
        Do("key Return", "key Return");
        Assert.Contains("text Canvas/TutorialText: Here's your robot now", Shown);
        Assert.Contains("sprite Player/Body", Shown);
        // Defeating the enemy ends the tutorial with a box whose goToBattle loads Battle1.
        Enemy.damage(100);
        Do("wait 1");
        Assert.Contains("text Canvas/TutorialText: Great Job, let try a real match now", Shown);
        Assert.Contains("text Canvas/EndBox/EndText", Shown);
        Do("press TutorialManager goToBattle", "wait 30");
        Assert.Equal("Battle1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DemoEnemyActsByItselfAndTheFallShowsTheOutcome()
    {
        Open("Demo");
        // Only deck slot 1 fills the stack, and the test then waits for the player to lose health;
        // a 100-damage hit shows the loss and stops time.
        FillStack(1, 1, 1, 1, 1, 1);
        Do("key Space");
        WaitFor(() => Player.health < 100);
        Player.damage(100);
        Do("wait 1");
        Assert.Contains("label: you lose!", Shown);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void TimersAddAConditionCountDownRemoveItAndCombine()
    {
        Open("Battle1");
        var manager = Object.FindObjectOfType<TimerManager>();
        // The timer has four event slots, adding the condition first and removing it last; two
        // identical timers of Rust 2 merge into one with 4 Rust and 4 time left.
        TimerEvent[] events = { (TimerEvent)Scenes.Prefabs["AddCondition"], null, null, (TimerEvent)Scenes.Prefabs["RemoveCondition"] };
        manager.makeTimer(Enemy.gameObject, events, (Condition)Scenes.Prefabs["Rust Condition"], 2);
        manager.makeTimer(Enemy.gameObject, events, (Condition)Scenes.Prefabs["Rust Condition"], 2);
        Do("wait 1");
        Assert.Equal(4, Enemy.getCondition("Rust").getAmount());
        Assert.Equal("4", Enemy.rust_sprite.GetComponentInChildren<TMP_Text>().text);
        Assert.Equal(4, Assert.Single(manager.currentTimers).timeLeft);
        // Five decreases of 1 outlast the 4 left, so the timer ends, Rust returns to 0 and no
        // TimerEvent remains on the enemy.
        for (int i = 0; i < 5; i++) manager.DecreaseAllTimers(1);
        Do("wait 1");
        Assert.Equal(0, Enemy.getCondition("Rust").getAmount());
        Assert.Equal("0", Enemy.rust_sprite.GetComponentInChildren<TMP_Text>().text);
        Assert.Empty(manager.currentTimers);
        Assert.Empty(Enemy.GetComponentsInChildren<TimerEvent>());
        // A timer made for a component is held by that component's game object.
        manager.addTimer(Deck(0), 0);
        Assert.Same(Deck(0).gameObject, Assert.Single(manager.currentTimers).getHolder());
        manager.addTimer(Enemy.gameObject, 0);
        manager.addTimer(Enemy.gameObject, 0);
        Assert.True(manager.combineTimers(manager.currentTimers[1], manager.currentTimers[2]));
        Assert.Equal(4, manager.currentTimers[3].timeLeft);
    }
}
