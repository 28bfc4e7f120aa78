using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// An action driven by a prefix-notation script in src, such as (+= enemy.Health -20). It is parsed
/// once in Start; trigger evaluates each top-level form.
/// </summary>
public class ScriptAction : Action
{
    [TextArea(5, 10)] public string src = "";
    private string displayString = "Action not compiled!";

    //the static dictionary containing all our builtin procedures.
    //each one is a Func that takes the appropriate input and returns the appropriate output.
    //make sure the Func object's type matches the associated .NET delegate, or DynamicInvoke will fail when you
    //call it on any builtin procedure!
    static readonly Dictionary<string, Delegate> ProcDict = new Dictionary<string, Delegate>
    {
        // (str, float, ScriptAction, Robot)
        {"+=", (Action<string, float, ScriptAction, Robot>)evalChangeVal},
        {"*=", (Action<string, float, ScriptAction, Robot>)evalMultVal},
        {"/=", (Action<string, float, ScriptAction, Robot>)evalDivVal},

        // (object, object, ScriptAction, Robot) -> float
        {"+",  (Func<object,   object,   ScriptAction, Robot, float>)((x, y, s, r)=>resolveNum(x, s, r)+resolveNum(y, s, r))},
        {"-",  (Func<object,   object,   ScriptAction, Robot, float>)((x, y, s, r)=>resolveNum(x, s, r)-resolveNum(y, s, r))},
        {"*",  (Func<object,   object,   ScriptAction, Robot, float>)((x, y, s, r)=>resolveNum(x, s, r)*resolveNum(y, s, r))},
        {"/",  (Func<object,   object,   ScriptAction, Robot, float>)((x, y, s, r)=>resolveNum(x, s, r)/resolveNum(y, s, r))},
    };

    //src contains the raw script text, AST contains the tree-ified AST
    private List<object> AST;

    // everything below here is for the actual scripting language VM:
    // it's a little bit of a pun on "System Virtual Machine".
    private void Start()
    {
        // AST is private and not serialized, so each instance parses its own src. trigger before
        // Start finds AST null.
        if (AST == null)
        {
            string[] srcTokens = tokenize(src);
            // The outer parentheses added by tokenize make the script one list of top-level forms,
            // so the cast holds. Unbalanced parentheses make Dequeue or Peek throw on an empty
            // queue.
            AST = (List<object>) parse(new Queue<string>(srcTokens));
            this.displayString = ASTToString(AST, 0);
        }
    }

    // tokenizing algorithm sourced from an article on Lispy tokenization
    private string[] tokenize(string s)
    {
        // Pads parentheses with spaces so whitespace splitting yields them as tokens: "(+ 1 2)"
        // becomes ( ( + 1 2 ) ).
        return ("(" + s + ")")
            .Replace("(", " ( ")
            .Replace(")", " ) ")
            .Split(default(char[]), StringSplitOptions.RemoveEmptyEntries);
    }

    // recursively goes through the token queue and preforms syntax analysis:
    // returns either a List<object> of recursive-parse results or the token
    // as a string, as appropriate
    private object parse(Queue<string> tq)
    {
        string next = tq.Dequeue();
        if (next == "(")
        {
            List<object> exprList = new List<object>();
            while (tq.Peek() != ")")
            {
                exprList.Add(parse(tq));
            }
            tq.Dequeue(); // get rid of the closing )
            return exprList;
        }
        else
        {
            // Atoms stay strings here; numbers and builtin names are resolved only at eval time.
            return next;
        }
    }

    // goes through the elements of the AST evaluating (toplevel expressions)
    private void interpretTopLevel(object tree, Robot actor)
    {
        foreach (object e in (List<object>)tree)
        {
            eval(e, actor);
        }
    }

    // evaluates the given AST (sub)tree: decides to eval builtin proc or literal
    // (datum), then recursively calls itself
    private object eval(object tree, Robot actor)
    {
        if (tree is List<object>)
            return evalProc((List<object>)tree, actor);
        else
            return evalDatum((string)tree, actor);
    }

    // eval a procedure call
    private object evalProc(List<object> call, Robot actor)
    {
        // Every element, including the head, is evaluated first. Arguments are eager, nested calls
        // run before the outer one, and the head must resolve to a ProcDict delegate.
        List<object> evalCall = call.ConvertAll((v) => eval(v, actor));

        //we gotta do some jank to make sure the procs get the right and correct isngs
        List<object> args = new List<object>(evalCall);
        // The final order is the script arguments, then this, then actor, matching the ProcDict
        // signatures. A wrong count or type makes DynamicInvoke throw.
        args.RemoveAt(0);          // remove the proc from args
        args.Add(this);            // add `this` to the end of the args
        args.Add(actor);           // then add `actor`

        // we gotta convert because DynamicInvoke returns null when you call
        // a proc that returns void!
        return ((Delegate)evalCall[0]).DynamicInvoke(args.ToArray()) ?? "#<void>";
    }

    // evaluate a literal
    private object evalDatum(string dat, Robot actor)
    {
        float val;
        // Invariant culture keeps "1.5" a number on any system locale. AllowThousands also reads
        // "1,000" as 1000.
        if (float.TryParse(dat, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out val))
        {
            return val;
        }
        
        Delegate proc;
        // Builtin names become their delegate; other words, such as enemy.Health, stay strings.
        if (ProcDict.TryGetValue(dat, out proc))
        {
            return proc;
        }

        return dat;
    }

    // turns a tree into a string (just for displaying lol)
    private string ASTToString(object tree, int tabDepth = 0)
    {
        if (tree is List<object>)
        {
            // Top-level items are joined without brackets. Nested lists start a new line indented
            // two spaces per depth.
            return (tabDepth > 0 ? "\n" : "")
                + new string(' ', tabDepth * 2)
                + (tabDepth > 0 ? "(" : "")
                + string.Join(
                    " ",
                    ((List<object>)tree).ConvertAll((d) => ASTToString(d, tabDepth + 1))
                  )
                + (tabDepth > 0 ? ")" : "");
        }
        else
        {
            return (string)tree;
        }
    }

    // x += delta
    private static void evalChangeVal(string val, float delta, ScriptAction srcAction, Robot actor)
    {
        // val must read robot.property. Without a dot, splitVal[1] throws
        // IndexOutOfRangeException.
        string[] splitVal = val.Split('.');
        Robot subj = resolveRelativeRobot(splitVal[0], srcAction, actor);

        // Shield and Health have their own methods. Any other name is a condition, with delta
        // truncated toward zero: 2.7 adds 2.
        switch (splitVal[1])
        {
            case "Shield":
                subj.addShield(delta);
                break;
            case "Health":
                subj.heal(delta); // heal() handles negative values properly
                break;
            default:
                subj.addCondition(splitVal[1], (int)delta);
                break;
        }
    }

    // x *= mult
    private static void evalMultVal(string val, float mult, ScriptAction srcAction, Robot actor)
    {
        string[] splitVal = val.Split('.');
        resolveRelativeRobot(splitVal[0], srcAction, actor).multCondition(splitVal[1], mult);
    }

    // x /= mult
    private static void evalDivVal(string val, float mult, ScriptAction srcAction, Robot actor)
    {
        string[] splitVal = val.Split('.');
        // Division is multiplication by the reciprocal, so a divisor of 0 yields infinity.
        resolveRelativeRobot(splitVal[0], srcAction, actor).multCondition(splitVal[1], 1/mult);
    }

    // resolves val to a float by whatever means necessary
    private static float resolveNum(object val, ScriptAction srcAction, Robot actor)
    {
        // Floats come from literals or nested arithmetic; strings are read as robot.condition
        // amounts.
        if (val is float)   //number
        {
            return (float) val;
        }
        else if (val is string) //x.cond
        {
            string[] splitVal = ((string) val).Split('.');
            return resolveRelativeRobot(splitVal[0], srcAction, actor).getCondition(splitVal[1]).getAmount();
        }
        else
        {
            // fatalError does not end this call, so 0 is returned and evaluation continues.
            srcAction.fatalError(string.Format("unresolvable number: {0}", val));
            return 0;
        }
    }

    // gets a robot object from a string - used to resolve strings like `your` and `enemy` in scripts
    private static Robot resolveRelativeRobot(string term, ScriptAction srcAction, Robot actor)
    {
        Robot subj = null;

        // Only "your" and "enemy" are recognized.
        if (term == "your")       // you
        {
            subj = actor;
        }
        else if (term == "enemy") // enemy
        {
            subj = BattleHelper.getEnemy(actor);
        }
        else
        {
            srcAction.fatalError("unknown relative robot: " + term);
        }

        return subj;
    }

    /// <summary>
    /// Application.Quit is ignored in the editor and does not return early, so callers keep
    /// running.
    /// </summary>
    private void fatalError(string err)
    {
        Debug.LogError("[" + Name + "] Fatal error: " + err);
        Application.Quit();
    }

    /// <summary>
    /// Awake runs during Instantiate, before any Start, so getDescription can read status on a
    /// fresh copy.
    /// </summary>
    private void Awake()
    {
        //duplicating this into each ScriptAction means we don't need to pass it as context each evalProc call - it's already available via `this` keyword
        status = GetComponent<ActionStatus>();
    }

    public override void trigger(Robot actor)
    {
        interpretTopLevel(AST, actor);
        // Kept last because it may destroy this object once its exhaust count runs out.
        updateAction(this);
    }

    public override string getDescription(Robot actor, bool player = true)
    {
        // The parsed script is shown under the description. Before Start it reads "Action not
        // compiled!".
        string description = Description + "\n\n" + displayString + "\n";
        if (player) { description = description + status.statusDescription(); }
        return description;
    }
}
