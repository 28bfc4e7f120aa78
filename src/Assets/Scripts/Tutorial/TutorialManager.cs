/*
 * Runs a scripted tutorial as an ordered list of steps, each pairing scene objects to reveal with
 * a prompt for a TMP text box. Start finds the player and enemy robots, slides the deck out,
 * builds the step list and shows the first step. Pressing Return moves forward one step, but it
 * cannot reach the last two steps, which belong to win and lose. Both of those also set done,
 * which stops any further progress. Revealing an object switches it and its sprite renderer on,
 * and nothing here switches objects off again, so whatever a step shows stays visible for all
 * later steps. Scene changes go through a TransitionPanel found in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using System;
using TMPro;
/**
 * Description: Manager for the Tutorial
 */
public class TutorialManager : MonoBehaviour
{
    
    /**
     * a custom step object has the objects active during that stage, and the txt box prompt
     */
    [System.Serializable]
    public class Step{
        /// <summary>
        /// Objects to reveal when the step runs; null means the step only changes the prompt text.
        /// </summary>
        public List<GameObject> objs;
        public string text;
        public Step(List<GameObject> objs_in, string text_in){
            objs = objs_in;
            text = text_in;
        }
    }

    //========== Objects ==========
    public List<Step> steps;

    //player and enemy robots/objects
    public Robot playerRobot;
    /// <summary>
    /// The player robot and the enemy robot are found in Start, while the deck and the two stacks
    /// must be assigned in the inspector, because initSteps dereferences all of them.
    /// </summary>
    public RobotBody playerRobotBody;
    public Deck deck;
    public Stack playerStack;
    public Stack enemyStack;
    public Robot enemyRobot;

    public TMP_Text textbox;

    // ========== Variable Data ==========
    //which step we are on
    public int currentStep = 0; 
    public float curTimer;
    /// <summary>
    /// Set by win or lose; once true, both Return and goNextStep stop advancing.
    /// </summary>
    public bool done;

    //for the tutorial steps
    public List<GameObject> insert;

    //for the scene transitions
    [Header("for scene transitions")]
    public TransitionPanel Fader;

    private void Start() {
        // The step index and any inspector-set Fader are overwritten here, so the tutorial always
        // starts from step 0.
        currentStep = 0;
        
        // Setups scene transition
        Fader = FindObjectOfType<TransitionPanel>();

        // Setups LEVEL OUTCOMES
        done = false;

        // Robots are split by their friend flag; if several robots share a side, the last one
        // enumerated is kept.
        foreach (var robot in FindObjectsOfType<Robot>()){
            if (robot.friend){
                playerRobot = robot;
            } else {
                enemyRobot = robot;
            }
        }

        // The deck starts slid out and slides back in only when the step that reveals it runs.
        // initSteps must come after the robot search because it reads children of both robots.
        FindObjectOfType<Deck>().GetComponent<DeckSlidesIn>().slideDeckOut();
        //setup the different screens for each step
        initSteps();
        runStep(steps[currentStep]);

    }
    

    /// <summary>
    /// With the 36 steps built in initSteps, Count-3 is 33, so Return advances only while
    /// currentStep is 32 or lower and stops on index 33, the final instruction; indices 34 and 35
    /// are reached only through win and lose.
    /// </summary>
    void Update(){
        //keep track of currentstep, stop at the final steps
        if (Input.GetKeyDown(KeyCode.Return) && !done && currentStep < steps.Count-3){
            goNextStep();
        }
    }

    /**
     * NEXT few functions are constants because tutorial purpose
     */
    public void redoTutorial(){
        Debug.Log("Called Redo Tutorial");
        // Both scene changes use literal scene names, which must match scenes in the build.
        Fader.FadeToScene("Tutorial Scene");
    }

    public void goToBattle(){
        Debug.Log("Called Battle");
        Fader.FadeToScene("Battle1");
    }

    /// <summary>
    /// No upper bound is checked here; callers must not step past the last index, or the list
    /// indexer throws.
    /// </summary>
    public void goNextStep(){
        if (done){
            return;
        }
        currentStep += 1;
        runStep(steps[currentStep]);
    }

    //================================================================
    /**
     * Sets the tutorial state; updates which objects are active and the textbox prompt
     */
    public void runStep(Step step){
        if (step.objs != null) {
            foreach(GameObject i in step.objs){
                    // The sprite renderer is enabled as well as the object, so sprites that start
                    // with their renderer off also appear.
                    if (i.GetComponent<SpriteRenderer>()){
                        i.GetComponent<SpriteRenderer>().enabled = true;
                    }
                    i.SetActive(true);
                    Debug.Log(i);
                //resolves ordering issues if objects are in active when needed
                if (i == deck.gameObject){
                    // The deck slides in as it is revealed, mirroring the slideDeckOut call in
                    // Start.
                    deck.GetComponent<DeckSlidesIn>().slideDeckIn();
                    //0's some values that shouldn't be have
                    for (int j=0; j<deck.actions.Count; j+=1){
                        // The name match is exact, so every action named "Strike" is set to 0
                        // available each time the deck step runs.
                        if (deck.actions[j].Name == "Strike"){
                            deck.actions[j].getStatus().amountHave = 0;
                        }
                    }
                }
        }
    }
        // The text is replaced even when objs is null, which is how the text-only steps work.
        textbox.text = step.text;
    }


    public void win(){
        // Index Count-2 is the success message. It is shown before done is set because runStep
        // itself ignores done.
        runStep(steps[steps.Count-2]);
        done = true;
    }
    
    public void lose(){
        // Index Count-1 is the retry message; win and lose depend on these two steps staying last
        // in initSteps.
        runStep(steps[steps.Count-1]);
        done = true;
    }

    /**
     * Initializes steps
     */
    public void initSteps(){
        
        // The steps are rebuilt from scratch each time, and their order fixes the indices that
        // Update, win and lose use.
        steps = new List<Step>();
        //welcome to the tutorial, nothing yet
        steps.Add(new Step(null, "Welcome To EXEcute"));
        //introduce robot concept
        steps.Add(new Step(null, "In this game you are giving orders to a robot in order to kill other robots"));
        //draw the player robot
        insert = new List<GameObject>();
        // Each group of objects to reveal gets a fresh list, so earlier steps keep their own
        // objects when insert is reassigned.
        insert.Add(playerRobot.GetComponentInChildren<RobotBody>().gameObject);
        steps.Add(new Step(insert, "Here's your robot now"));
        Statbar health = playerRobot.GetComponentInChildren<Statbar>();
        // The first child of the health bar is revealed along with it; a bar with no children
        // makes GetChild throw.
        Transform healthImg = health.transform.GetChild(0);
        insert = new List<GameObject>();
        insert.Add(health.gameObject);
        insert.Add(healthImg.gameObject);
        steps.Add(new Step(insert, "This is your Robot's Health Bar"));
        steps.Add(new Step(null, "Try hovering over it!"));
        steps.Add(new Step(null, "Ouch it seems your a little hurt! Maybe we can heal them a little bit"));
        //show the stack
        insert = new List<GameObject>();
        insert.Add(playerStack.gameObject);
        steps.Add(new Step(insert, "In order to have your robot do anything you have to use the Action Stack."));
        steps.Add(new Step(null, "The Action Stack is a series of instructions that resolve left to right"));
        steps.Add(new Step(null, "Those empty boxes are called Action Slots"));
        steps.Add(new Step(null, "Each Action Slot is capable of holding one Action"));
        //show the deck
        insert = new List<GameObject>();
        insert.Add(deck.gameObject);
        steps.Add(new Step(insert, "Speacking of which, here are the Actions at your disposel"));
        steps.Add(new Step(null, "You only have the Attack and Heal Action, but you get more as the game goes on"));
        //show the edit mode
        //include these individual GO's so we can manage the layering between objects with animations
        insert = new List<GameObject>();
        insert.Add(FindObjectOfType<ActivePause>().gameObject);
        steps.Add(new Step(insert, "Currently we are in Edit Mode as symbolised by this symbol"));
        steps.Add(new Step(null, "While in Edit mode we can move available Actions between our Deck and our Stack"));
        steps.Add(new Step(null, "You can see Action availablity by hoving over it"));
        steps.Add(new Step(null, "Each time you place an action into the stack you \"spend\" the action"));
        steps.Add(new Step(null, "After spending the action you must wait a certain number of cycles until you replenish the used action"));
        steps.Add(new Step(null, "Lets try to heal your robot by filling you Action Stack with the Heal Action"));
        steps.Add(new Step(null, "You can place/remove an action by Clicking and Dragging or just by Clicking the Action"));
        steps.Add(new Step(null, "Great! Before we EXEcute take note that using the Heal Action depleated the ammount we had available"));
        steps.Add(new Step(null, "As long as we stay in Edit Mode we haven't confirmed what we have spent and can replenish an Action simply by removing it"));
        //prompt player to press space
        steps.Add(new Step(null, "But that enough talking about Actions let run this thing"));
        steps.Add(new Step(null, "Press \"Space\" to EXEcute the Action Stack"));
        steps.Add(new Step(null, "We are now in Play Mode"));
        steps.Add(new Step(null, "You cannot play any Actions in Play Mode"));
        steps.Add(new Step(null, "The Reader travels left to right reading each action and jumps to the front after the last action slot"));
        steps.Add(new Step(null, "Each time the reader finishes the line is one CYCLE"));
        steps.Add(new Step(null, "Each CYCLE gets us closer to replenishing our used ACTIONS"));
        steps.Add(new Step(null, "Press \"Space\" again to tell the reader to stop at the start of the stack and put us back in Edit Mode"));

        insert = new List<GameObject>();
        insert.Add(enemyRobot.GetComponentInChildren<RobotBody>().gameObject);
        steps.Add(new Step(insert, "Oh no! Here comes and Enemy"));
        //we use the same stack and have the same controls when facing an enemy
        insert = new List<GameObject>();
        insert.Add(enemyStack.gameObject);
        steps.Add(new Step(insert, "Just like you, the enemy also has an ACTION STACK"));
        insert = new List<GameObject>();
        Statbar enemyHealth = enemyRobot.GetComponentInChildren<Statbar>();
        Transform enemyHealthImg = enemyHealth.transform.GetChild(0);
        insert = new List<GameObject>();
        insert.Add(enemyHealth.gameObject);
        insert.Add(enemyHealthImg.gameObject);
        steps.Add(new Step(insert, "But also just like you, the enemy has health"));
        steps.Add(new Step(null, "But lucky for us, they didn't heal"));
        steps.Add(new Step(null, "Quick swap out your Heal actions for Attack actions and press Space to take him down"));
        steps.Add(new Step(null, "Great Job, let try a real match now"));
        steps.Add(new Step(null, "Well that was...unexpected, you might want to retry before a real game"));

        
    }
}
