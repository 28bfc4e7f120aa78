/*
 * Loads AI personalities from a CSV text asset and makes weighted random action picks for them.
 * Awake maps each action's Name to the action, parses the table against that map and stores the
 * component as a static singleton. AI reads a personality through getAPersonality and then draws
 * actions with stochasticActionChoice. Awake must run before any static call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Random = UnityEngine.Random;

public class AIData : MonoBehaviour
{
    public List<Action> allAIActions;
    public TextAsset personalityDataFile;
    /// <summary>
    /// Set in Awake, so the static getAPersonality works only once this component has woken.
    /// </summary>
    private static AIData Singleton;
    public List<AIPersonality> personalities;
    public Dictionary<string, Action> actionNameMap;

    public readonly struct Preference
    {
        public readonly Action action;
        public readonly float coeff;

        public Preference(Action a, float c)
        {
            action = a;
            coeff = c;
        }

        public override string ToString()
        {
            return $"<{coeff}:{action.Name}>";
        }
    }
    public readonly struct AIPersonality
    {
        public readonly string name;
        public readonly List<Preference> preferences;

        public AIPersonality(string n, List<Preference> p)
        {
            name = n;
            preferences = p;
        }

        public override string ToString()
        {
            return "<" + name + ";" + string.Join(",", preferences.Select((p) => p.ToString())) + ">";
        }
    }

    private void Awake()
    {
        Singleton = this;
        actionNameMap = createActionNameMap(allAIActions);
        personalities = parsePersonalities(personalityDataFile);
    }

    private List<AIPersonality> parsePersonalities(TextAsset perFile)
    {
        // Expects the first row to hold a blank corner cell and then action names, and each later
        // row to hold a personality name and then one coefficient per action. All whitespace,
        // including a trailing '\r', is removed from every cell. For example, ",Punch,Block"
        // followed by "Calm, 0.5, 1" gives Calm with <0.5:Punch>,<1:Block>.
        List<List<string>> table = perFile.text
            .Split('\n', StringSplitOptions.RemoveEmptyEntries)
            .Select((row) => row
                .Split(',')
                .Select((elem) => Regex.Replace(elem, @"\s", ""))
                .ToList()
            ).ToList();
        List<string> headers = table[0];
        headers.RemoveAt(0);
        List<AIPersonality> output = new();
        foreach (List<string> row in table.Skip(1))
        {
            output.Add
            (
                new AIPersonality
                (
                    row[0],
                    headers.Zip(row.Skip(1), (name, coeff) => new Preference(actionNameMap[name], float.Parse(coeff, CultureInfo.InvariantCulture))).ToList()
                )
            );
        }

        return output;
    }

    private Dictionary<string, Action> createActionNameMap(List<Action> actions)
    {
        Dictionary<string, Action> output = new();
        foreach (Action action in actions)
        {
            // Two actions with the same Name make Add throw.
            output.Add(action.Name, action);
        }
        return output;
    }

    /// <summary>
    /// Draws by rejection: it picks a preference uniformly and keeps it with probability coeff/max,
    /// so results follow the coefficients. With coefficients 1 and 0.5, the picks come out at 2/3
    /// and 1/3. If every coefficient is zero or below, no pick is ever kept, and after 100 tries it
    /// logs an error and returns null.
    /// </summary>
    public static Action stochasticActionChoice(AIPersonality personality)
    {
        List<Preference> preferences = personality.preferences;
        float max = preferences.Max((p) => p.coeff);
        int counter = 0;
        Preference choice;
        do
        {
            counter++;
            if (counter > 100)
            {
                Debug.LogError($"stochastic action choice for {personality.name} is taking way too long, make sure it has options?");
                return null;
            }
            choice = preferences[Random.Range(0, preferences.Count)];
        } while (!(Random.Range(0f, 1f) < (choice.coeff / max)));
        return choice.action;
    }

    public static AIPersonality getAPersonality(int personalityNum = 3)
    {
        return Singleton._getAPersonality(personalityNum);
    }
    private AIPersonality _getAPersonality(int pNum)
    {
        // Any number past the end falls back to the first personality.
        if (pNum >= personalities.Count)
        {
            Debug.Log("Searching for a personality number greater than the number of personalities (sending the default instead)");
            return personalities[0];
        }
        return personalities[pNum];
    }
}
