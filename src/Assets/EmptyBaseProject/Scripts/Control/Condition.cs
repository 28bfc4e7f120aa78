using UnityEngine;

/* Conditions are objects that can be placed onto a robot and modfies their behavior in some way */
public class Condition : MonoBehaviour
{
    public string condition_name;
    public int condition_amount;
    public string condition_description;

    /// <summary>
    /// Sets all three fields together. editAmount adds to the amount, while setAmount overwrites
    /// it.
    /// </summary>
    public void makeCondition(string name, int amount, string desc)
    {
        condition_name = name;
        condition_amount = amount;
        condition_description = desc;
    }

    public string getName()
    {
        return condition_name;
    }
    public int getAmount()
    {
        return condition_amount;
    }
    public void setAmount(int amount)
    {
        condition_amount = amount;
    }
    /// <summary>
    /// Takes a signed delta, so a negative amount reduces the condition.
    /// </summary>
    public void editAmount(int amount)
    {
        condition_amount += amount;
        Debug.Log(condition_name + ": " + condition_amount.ToString());
    }
    public string getDescription()
    {
        return condition_description;
    }
}
