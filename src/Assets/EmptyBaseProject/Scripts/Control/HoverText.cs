/*
 * Each frame, finds the 2D collider under the mouse and sets the hover text. An Action, or an
 * ActionSlot that holds an action, shows the action's name and its description for the player
 * robot. A Statbar shows its parent robot's status. Anything else hides the text.
 */
using TMPro;
using UnityEngine;

public class HoverText : MonoBehaviour
{
    private void Update()
    {
        hover();
    }

    private void hover()
    {
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Collider2D click = Physics2D.OverlapPoint(mousePos);
        if (tryGetHoverActionForText(click, out Action ac))
        {
            Debug.Log(ac);
            // The second argument is true only when the action sits in a slot marked
            // playerInteractable.
            HoverTextManager.changeText(ac.Name + ":\n " + ac.getDescription(BattleHelper.getPlayer(), ac.getSlot() != null && ac.getSlot().playerInteractable));
            HoverTextManager.displayText();
            HoverTextManager.setPosition(Input.mousePosition);
        }
        else if (tryGetMouseRobot(click, out Robot rob))
        {
            HoverTextManager.changeText(rob.getStatus());
            HoverTextManager.displayText();
            HoverTextManager.setPosition(Input.mousePosition);
        }
        else
        {
            HoverTextManager.dontDisplayText();
        }
    }
    bool tryGetMouseRobot(Component clicked, out Robot robot)
    {
        if (!clicked)
        {
            robot = null;
            return false;
        }
        else if (clicked.TryGetComponent(out Statbar stb))
        {
            robot = stb.GetComponentInParent<Robot>();
            return true;
        }
        else
        {
            robot = null;
            return false;
        }
    }

    bool tryGetHoverActionForText(Component clicked, out Action action)
    {
        if (!clicked)
        {
            action = null;
            return false;
        }
        else if ((clicked).TryGetComponent(out Action ac))
        {
            action = ac;
            return action != null;
        }
        else if ((clicked).TryGetComponent(out ActionSlot actionSlot))
        {
            action = actionSlot.getAction();
            return action != null;
        }
        else
        {
            action = null;
            return false;
        }
    }
}
