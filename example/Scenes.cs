/*
 * Builds every prefab and scene of the game in code. Open resets the engine, makes the prefab
 * templates under the inactive prefab root, registers one builder per scene, and then loads the
 * requested scene at once. Each builder creates objects with Make and attaches components with
 * Add, which writes serialized fields by name through Serializer. Builders link their objects to
 * templates from the shared Prefabs table, so MakePrefabs must run before any scene is built.
 * Battle uses its mode string to decide which gamestate, menus and AI pieces exist.
 */
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The engine player's part: the prefabs and the scenes in build order, laid out as the scripts expect them.
public static class Scenes
{
    /// <summary>
    /// Positions here must match the order of the RegisterScene calls in Open, because LoadSceneNow
    /// uses a position from this array to index the registered builders.
    /// </summary>
    public static readonly string[] BuildOrder = { "Start", "Battle1", "Battle2", "Battle3", "Tutorial Scene", "Demo" };
    /// <summary>
    /// Holds the templates keyed by name. MakePrefabs fills it, scene builders read it through
    /// Prefab&lt;T&gt;, and Open clears it.
    /// </summary>
    public static readonly Dictionary<string, Object> Prefabs = new Dictionary<string, Object>();
    /// <summary>
    /// Every SpriteRenderer and both pause sprites share this one sprite; Show reports only
    /// position, size and colour.
    /// </summary>
    static readonly Sprite blank = new Sprite();
    static readonly PhysicsMaterial2D triggerable = new PhysicsMaterial2D();

    // Starts the engine afresh with the prefabs and scenes registered, and opens the named scene.
    public static void Open(string scene = "Start")
    {
        Engine.Reset();
        // Reset starts a fresh prefab root, so any old entries would still refer to templates from
        // before the reset.
        Prefabs.Clear();
        // The templates sit under the inactive prefab root, so they are not awoken here; their
        // clones are, when Instantiate awakens them.
        Engine.Build(MakePrefabs);
        Engine.RegisterScene("Start", StartMenu);
        // Copying i into battle gives each lambda its own number. Capturing i directly would make
        // all three builders see 4, its value after the loop.
        for (int i = 1; i <= 3; i++) { int battle = i; Engine.RegisterScene("Battle" + i, () => Battle(battle, "battle")); }
        Engine.RegisterScene("Tutorial Scene", () => Battle(1, "tutorial"));
        Engine.RegisterScene("Demo", () => Battle(1, "demo"));
        // The name must be one listed in BuildOrder; its position there selects the builder
        // registered at that index.
        Engine.LoadSceneNow(System.Array.IndexOf(BuildOrder, scene));
    }

    /// <summary>
    /// UI objects get a RectTransform in place of a Transform. Position is set after parenting, so
    /// x and y are world coordinates, not offsets: for the player, the Body child is passed x -8
    /// again rather than 0.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, bool ui = false)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Each (field, value) pair is written by name through Serializer once the component exists, in
    /// the order given.
    /// </summary>
    static T Add<T>(GameObject go, params (string field, object value)[] values) where T : Component
    {
        T c = go.AddComponent<T>();
        foreach (var (field, value) in values) Serializer.Set(c, field, value);
        return c;
    }

    /// <summary>
    /// Sets the renderer's size rather than the object's scale, so at unit scale Show reports
    /// exactly w and h.
    /// </summary>
    static SpriteRenderer Sprite(GameObject go, float w, float h, Color c) => Add<SpriteRenderer>(go, ("size", new Vector2(w, h)), ("color", c), ("sprite", blank));

    static BoxCollider2D Box(GameObject go, float w, float h, PhysicsMaterial2D material = null)
        => Add<BoxCollider2D>(go, ("size", new Vector2(w, h)), ("sharedMaterial", material));

    static TMP_Text Text(string name, Transform parent, string text, float x = 0, float y = 0)
        => Add<TMP_Text>(Make(name, parent, x, y, true), ("text", text));

    /// <summary>
    /// Adds the world-space TextMeshPro, without a RectTransform, and returns it as TMP_Text.
    /// </summary>
    static TMP_Text WorldText(string name, Transform parent, string text) => Add<TextMeshPro>(Make(name, parent), ("text", text));

    /// <summary>
    /// A name not yet made throws KeyNotFoundException, so lookups depend on the creation order in
    /// MakePrefabs. A wrong T throws InvalidCastException.
    /// </summary>
    static T Prefab<T>(string name) where T : Object => (T)Prefabs[name];

    static void MakePrefabs()
    {
        Transform root = Engine.prefabRoot.transform;
        // Each action template is one object holding the action, its ActionStatus, a sprite, a
        // collider with the shared material, and a Label child. The name is both the Prefabs key
        // and the action's Name field, and canHave and cyclesForNew become amountCanHave and
        // energyRequiredForNew.
        Action MakeAction<T>(string name, int canHave, int cyclesForNew, Color colour, params (string, object)[] values) where T : Action
        {
            GameObject go = Make(name, root);
            var action = Add<T>(go, values);
            Serializer.Set(action, "Name", name);
            Serializer.Set(action, "isOriginal", true);
            Add<ActionStatus>(go, ("amountCanHave", canHave), ("energyRequiredForNew", cyclesForNew));
            Sprite(go, 1.2f, 1.2f, colour);
            Box(go, 1.2f, 1.2f, triggerable);
            WorldText("Label", go.transform, name);
            // The assignment stores the action and yields it, so the same object is both stored
            // and returned.
            return (Action)(Prefabs[name] = action);
        }
        MakeAction<Attack>("Strike", 4, 1, new Color(1, 0.4f, 0.4f), ("Damage", 20f), ("Description", "Hit the enemy"));
        MakeAction<Heal>("Heal", 6, 2, new Color(0.4f, 1, 0.4f), ("Health", 10f), ("Description", "Repair yourself"));
        MakeAction<Debuff>("Rust", 2, 3, new Color(0.7f, 0.4f, 0.2f), ("condition_string", "Rust"), ("condition_amount", 4), ("Description", "Rust the enemy"));
        MakeAction<Buff>("Sharpen", 2, 3, new Color(0.9f, 0.9f, 0.3f), ("condition_string", "Strength"), ("condition_amount", 5), ("Description", "Make your attacks stronger"));
        MakeAction<ScriptAction>("Barrier", 2, 2, new Color(0.4f, 0.6f, 1), ("src", "(+= your.Shield 15)"), ("Description", "Raise a shield"));
        MakeAction<ScriptAction>("Corrode", 1, 3, new Color(0.5f, 0.3f, 0.1f), ("src", "(*= enemy.Rust 2)"), ("Description", "Double the enemy's Rust"));
        MakeAction<ScriptAction>("Overclock", 1, 4, new Color(1, 0.6f, 0), ("src", "(+= your.Strength 3) (+= enemy.Rust (* 2 your.Strength))"),
            ("Description", "Strength for you, Rust for them"));
        // These fields go on the ActionStatus that MakeAction added, which is why they come after
        // that call. Overclock is the only action made exhaustive.
        Serializer.Set(Prefab<Action>("Overclock").GetComponent<ActionStatus>(), "isExhaustive", true);
        Serializer.Set(Prefab<Action>("Overclock").GetComponent<ActionStatus>(), "startingExhaustCount", 2);

        // Deck and stack slots can be used by the player, and only stack slots are mutable; enemy
        // slots are neither.
        foreach (var (name, mutable, player) in new[] { ("DeckSlot", false, true), ("StackSlot", true, true), ("EnemySlot", false, false) })
        {
            GameObject slot = Make(name, root);
            Prefabs[name] = Add<ActionSlot>(slot, ("mutable", mutable), ("playerInteractable", player));
            Sprite(slot, 1.5f, 1.5f, new Color(0.3f, 0.3f, 0.3f));
            Box(slot, 1.5f, 1.5f);
        }
        foreach (string name in new[] { "ControlReader", "AIReader" })
        {
            GameObject reader = Make(name, root);
            Prefabs[name] = name == "AIReader" ? Add<AIReader>(reader) : Add<ControlReader>(reader);
            // In the engine's physics, only colliders on objects with a Rigidbody2D are tested
            // against all others. The readers' bodies are therefore what raise OnTriggerEnter2D
            // between readers and action or slot boxes.
            Add<Rigidbody2D>(reader);
            Box(reader, 0.2f, 1);
            Sprite(reader, 0.2f, 1.8f, Color.white);
        }
        Prefabs["Condition"] = Add<Condition>(Make("Condition", root));
        Prefabs["Rust Condition"] = Add<Condition>(Make("Rust Condition", root), ("condition_name", "Rust"), ("condition_amount", 2));
        Prefabs["AddCondition"] = Add<TE_AddCondition>(Make("AddCondition", root));
        Prefabs["RemoveCondition"] = Add<TE_RemoveCondition>(Make("RemoveCondition", root));
        // This must come after Rust Condition, AddCondition and RemoveCondition, because Prefab<T>
        // looks them up now. The four-entry events array has AddCondition first, RemoveCondition
        // last, and two nulls between.
        Prefabs["Rust Timer"] = Add<Timer>(Make("Rust Timer", root), ("timeLeft", 2), ("condition", Prefabs["Rust Condition"]),
            ("events", new TimerEvent[] { Prefab<TimerEvent>("AddCondition"), null, null, Prefab<TimerEvent>("RemoveCondition") }));

        GameObject manager = Make("GameManager", root);
        // The obtainable list holds Rust, Sharpen, Barrier, Corrode and Overclock; Strike and Heal
        // are instead the Inventory's starting actions.
        Prefabs["GameManager"] = Add<GameManager>(manager, ("totalAmountOfBattles", 3), ("everyObtainableAction",
            new List<Action> { Prefab<Action>("Rust"), Prefab<Action>("Sharpen"), Prefab<Action>("Barrier"), Prefab<Action>("Corrode"), Prefab<Action>("Overclock") }));
        Add<DontDestroyOnLoad>(manager);
        GameObject inventory = Make("Inventory", root);
        Prefabs["Inventory"] = Add<Inventory>(inventory, ("universal", true), ("actions", new List<Action> { Prefab<Action>("Strike"), Prefab<Action>("Heal") }));
        Add<DontDestroyOnLoad>(inventory);
        GameObject panel = Make("TransitionPanel", root, ui: true);
        Prefabs["TransitionPanel"] = Add<TransitionPanel>(panel, ("transition_pane", Fade(panel.transform).gameObject));
    }

    /// <summary>
    /// A black image with alpha 0, so it starts fully transparent.
    /// </summary>
    static Image Fade(Transform parent) => Add<Image>(Make("Fade", parent, ui: true), ("color", new Color(0, 0, 0, 0)));

    /// <summary>
    /// Every scene gets a camera, an event system and a canvas; the canvas transform is returned as
    /// the parent for UI objects.
    /// </summary>
    static Transform Common()
    {
        Add<Camera>(Make("Main Camera"));
        Add<EventSystem>(Make("EventSystem"));
        GameObject canvas = Make("Canvas", ui: true);
        Add<Canvas>(canvas);
        return canvas.transform;
    }

    static void StartMenu()
    {
        Transform canvas = Common();
        Add<MenuHandler>(Make("MenuHandler"));
        GameObject main = Make("MainMenu", canvas, ui: true);
        GameObject howTo = Make("HowToPlay", canvas, ui: true);
        // HowToPlay starts hidden; both menus are handed to this scene's own TransitionPanel,
        // which is separate from the prefab one.
        howTo.SetActive(false);
        string[] lines = { "EXEcute", "Start Game", "Tutorial", "How to play", "Quit" };
        // Menu lines are spaced 80 apart from the top: y is 200, 120, 40, -40 and -120.
        for (int i = 0; i < lines.Length; i++) Text(lines[i], main.transform, lines[i], 0, 200 - 80 * i);
        Text("Rules", howTo.transform, "Fill your Action Stack from your Deck, then press Space to EXEcute it.");
        GameObject panel = Make("TransitionPanel", canvas, ui: true);
        Add<TransitionPanel>(panel, ("transition_pane", Fade(panel.transform).gameObject), ("initial_show", main), ("final_show", howTo));
    }

    // One layout for the battles, the tutorial and the demo; values differ only where the scripts read them.
    static void Battle(int number, string mode)
    {
        Transform canvas = Common();
        GameObject hover = Make("HoverTextBox", canvas, ui: true);
        Text("Text", hover.transform, "");
        Add<HoverTextManager>(hover, ("myCanvas", canvas.GetComponent<Canvas>()), ("TextBG", Add<Image>(Make("Background", hover.transform, ui: true))));
        // Gives the scene the three persistent templates: game manager, inventory and transition
        // panel.
        Add<LoadNeededPrefabs>(Make("LoadNeededPrefabs"), ("game_manager", Prefabs["GameManager"]), ("player_inventory", Prefabs["Inventory"]),
            ("transition_panel", Prefabs["TransitionPanel"]));

        // Player health is 100, and startingDamage is 30 only in the tutorial.
        Robot player = MakeRobot("Player", -8, true, mode, 100, mode == "tutorial" ? 30 : 0, 0);
        // Enemy health is 60 + 20 × number: 80, 100 and 120 for battles 1 to 3. The personality
        // array is indexed by number, so entry 0 is never read and battles 1 to 3 get 1, 2 and 3.
        // The tutorial and demo use number 1, giving 80 health and personality 1.
        Robot enemy = MakeRobot("Enemy", 8, false, mode, 60 + 20 * number, mode == "tutorial" ? 50 : 0, new[] { 1, 1, 2, 3 }[number]);
        // Safe in every mode, because MakeRobot always gives the player a Stack.
        Stack playerStack = player.transform.Find("Stack").GetComponent<Stack>();

        GameObject pause = Make("ActivePause", null, 0, 4);
        // The pause indicator's sprite is hidden in the tutorial.
        Sprite(pause, 1, 1, Color.white).enabled = mode != "tutorial";
        Add<ActivePause>(pause, ("PlaySprite", blank), ("PauseSprite", blank), ("playerStack", playerStack),
            ("_PlayColor", new Color(0.3f, 1, 0.3f)), ("_PauseColor", new Color(1, 0.3f, 0.3f)));
        GameObject helper = Make("BattleHelper");
        Add<AudioSource>(helper);
        Add<BattleHelper>(helper, ("bots", new[] { player, enemy }));
        Add<Stack_To_Deck_Manager>(Make("Stack_To_Deck_Manager"));
        Add<TimerManager>(Make("TimerManager"), ("genericTimers", new List<Timer> { Prefab<Timer>("Rust Timer") }));
        var aiActions = new List<Action>();
        // The AI can choose every action except Overclock.
        foreach (string name in new[] { "Strike", "Heal", "Rust", "Sharpen", "Barrier", "Corrode" }) aiActions.Add(Prefab<Action>(name));
        Add<AIData>(Make("AIData"), ("allAIActions", aiActions),
            ("personalityDataFile", new TextAsset(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Assets", "Data", "AIPersonalities.csv")))));
        Add<ActionClickDrag>(Make("ActionClickDrag"), ("playerStack", playerStack));
        Add<HoverText>(Make("HoverText"));

        GameObject deck = Make("Deck", null, -5, -4.5f);
        // The player's Deck field is set here, after the robot exists, because the deck is built
        // after MakeRobot.
        Serializer.Set(player, "Deck", Add<Deck>(deck, ("Horizontal", true), ("SlotSpacing", 2f), ("DeckSlotT", Prefabs["DeckSlot"])));
        // The deck sits at y -4.5 in its pause position and at y -7 in its play position.
        Add<DeckSlidesIn>(deck, ("pause_posn", new Vector3(-5, -4.5f, 0)), ("play_posn", new Vector3(-5, -7, 0)), ("ignoreState", mode == "tutorial"));

        GameObject pauseMenu = Make("PauseMenu", canvas, ui: true);
        Text("Paused", pauseMenu.transform, "Paused: Continue (ContinueGame) or Return to start (ReturnToStart)");
        // Pausing is allowed only in battle mode.
        Add<MenuHandler>(Make("MenuHandler"), ("PauseMenu", pauseMenu), ("can_pause", mode == "battle"));

        if (mode == "battle")
        {
            GameObject tint = Make("TintBlack");
            Sprite(tint, 40, 20, new Color(0, 0, 0, 0.6f));
            GameObject win = Make("WinBox", canvas, ui: true), lose = Make("LoseBox", canvas, ui: true);
            GameObject rewards = Make("Rewards", win.transform, ui: true);
            Text("Reward0", rewards.transform, "");
            Text("Reward1", rewards.transform, "");
            Text("NoMoreBattles", win.transform, "You won every battle!");
            Text("NextBattle", win.transform, "Next battle (pressBattleButton 0)");
            Text("LoseText", lose.transform, "You lose! Restart the battle (restartBattle)");
            // tintBlack is the SpriteRenderer that Sprite added to the tint object above.
            Add<BattleGamestate>(Make("BattleGamestate"), ("tintBlack", tint.GetComponent<SpriteRenderer>()), ("player", player),
                ("winBox", win), ("loseBox", lose), ("streamlinedCont", true));
        }
        else if (mode == "tutorial")
        {
            GameObject end = Make("EndBox", canvas, ui: true);
            end.SetActive(false);
            Text("EndText", end.transform, "Redo the tutorial (redoTutorial) or go to battle (goToBattle)");
            Add<TutorialGamestate>(Make("TutorialGamestate"), ("EndBox", end));
            Add<TutorialManager>(Make("TutorialManager"), ("playerRobotBody", player.Body), ("deck", deck.GetComponent<Deck>()),
                ("playerStack", playerStack), ("enemyStack", enemy.transform.Find("Stack").GetComponent<Stack>()), ("textbox", Text("TutorialText", canvas, "")));
        }
        else
        {
            Add<DemoGamestate>(Make("DemoGamestate"));
            // The demo enemy has no Stack and no AI component; its actions come from TempAI alone.
            Add<TempAI>(enemy.gameObject, ("actions", new[] { Prefab<Action>("Strike"), Prefab<Action>("Heal") }));
        }
    }

    static Robot MakeRobot(string name, float x, bool friend, string mode, float health, float startingDamage, int personality)
    {
        // In the tutorial, the body, bars and stack start hidden.
        bool hidden = mode == "tutorial";
        GameObject go = Make(name, null, x, 0);
        GameObject body = Make("Body", go.transform, x, 0);
        Sprite(body, 3, 3, friend ? new Color(0.5f, 0.7f, 1) : new Color(1, 0.6f, 0.5f)).enabled = !hidden;
        GameObject bars = Make("Statbars", go.transform, x, 2.5f);
        // The health bar is at y 2.5 and the shield bar at y 3, each with a grey background bar at
        // the same spot and a collider the size of the bar.
        foreach (var (bar, y, colour) in new[] { ("Healthbar", 2.5f, new Color(0.2f, 0.9f, 0.2f)), ("Shieldbar", 3f, new Color(0.3f, 0.6f, 1)) })
        {
            GameObject b = Make(bar, bars.transform, x, y);
            Sprite(Make("BackgroundBar", b.transform, x, y), 12, 0.4f, new Color(0.2f, 0.2f, 0.2f)).enabled = !hidden;
            Sprite(b, 12, 0.4f, colour).enabled = !hidden;
            Box(b, 12, 0.4f);
            Add<Statbar>(b);
        }
        var indicators = new List<SpriteRenderer>();
        // The Rust indicator is at x - 1 and Strength at x + 1; their renderers become
        // indicators[0] and indicators[1], which feed rust_sprite and str_sprite below.
        foreach (var (indicator, dx) in new[] { ("Rust", -1f), ("Strength", 1f) })
        {
            GameObject i = Make(indicator, go.transform, x + dx, -1.5f);
            indicators.Add(Sprite(i, 0.8f, 0.8f, Color.white));
            WorldText("Amount", i.transform, "0");
        }
        GameObject fx = Make("FX", go.transform, x, 0);
        var particles = new List<(string, object)>();
        // Each system's name is also the FXHandler field it fills when the pairs are passed to
        // Add, so these names must match those fields.
        foreach (string system in new[] { "Healer", "Slashed", "Rusted", "Shielded", "Sharp", "Polishing" })
            particles.Add((system, Add<ParticleSystem>(Make(system, fx.transform, x, 0))));

        if (mode != "demo" || friend)
        {
            // The stack's x is 0 for both robots, not their own x; the player's is below centre at
            // y -2 and the enemy's above at y 2.
            GameObject stack = Make("Stack", go.transform, 0, friend ? -2 : 2);
            Add<Stack>(stack, ("StackSlotT", Prefabs[friend ? "StackSlot" : "EnemySlot"]), ("ReaderT", Prefabs[friend ? "ControlReader" : "AIReader"]));
            stack.SetActive(!hidden);
        }
        // Find("Stack") relies on the block above, which created a Stack whenever this condition
        // holds.
        if (!friend && mode != "demo") Add<AI>(Make("AI", go.transform), ("stack", go.transform.Find("Stack").GetComponent<Stack>()), ("pNum", personality));
        // inDemo is true only in the tutorial, and inGame only in battles.
        return Add<Robot>(go, ("BaseCondition", Prefabs["Condition"]), ("rust_sprite", indicators[0]), ("str_sprite", indicators[1]),
            ("Body", Add<RobotBody>(body)), ("health", health), ("startingDamage", startingDamage), ("friend", friend),
            ("inDemo", mode == "tutorial"), ("inGame", mode == "battle"), ("Particles", Add<FXHandler>(fx, particles.ToArray())));
    }
}
