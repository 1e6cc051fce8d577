/*
 * Finds every Button, and optionally every Toggle, under a root object, including inactive
 * children, and sets EventTriggerListener handlers on them. The first overload chooses component
 * kinds by ButtonType bit flags. The second sets both click and pointer-down handlers on Buttons
 * only. Handlers are set with =, so a later call overwrites what an earlier call set on the same
 * listener.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The values are bit flags: ButtonAndToggle is Button | Toggle.
/// </summary>
public enum ButtonType { Button = 1, Toggle = 2, ButtonAndToggle = 3 }
public class ButtonEvent
{

    public static void AddListener(GameObject rootObj, EventTriggerListener.VoidDelegate del, ButtonType type = ButtonType.Button)
    {
        if (IncludeType(type, ButtonType.Button))
        {
            Component[] coms = rootObj.GetComponentsInChildren(typeof(Button), true);
            if (coms != null)
            {
                foreach (Component com in coms)
                {
                    EventTriggerListener.Get(com.gameObject).onClick = del;
                }
            }
        }
        if (IncludeType(type, ButtonType.Toggle))
        {
            Component[] coms = rootObj.GetComponentsInChildren(typeof(Toggle), true);
            if (coms != null)
            {
                foreach (Component com in coms)
                {
                    // Toggles receive the same onClick delegate as buttons.
                    EventTriggerListener.Get(com.gameObject).onClick = del;
                }
            }
        }
    }

    public static void AddListener(GameObject rootObj, EventTriggerListener.VoidDelegate click, EventTriggerListener.VoidDelegate down)
    {
        Component[] coms = rootObj.GetComponentsInChildren(typeof(Button), true);
        if (coms != null)
        {
            foreach (Component com in coms)
            {
                EventTriggerListener.Get(com.gameObject).onClick = click;
                EventTriggerListener.Get(com.gameObject).onDown = down;
            }
        }
    }

    static bool IncludeType(ButtonType a, ButtonType b)
    {
        // True when every bit of b is set in a. Example: with a = ButtonAndToggle (3) and b =
        // Toggle (2), 3 & 2 = 2, so true; with a = Button (1), 1 & 2 = 0, so false.
        if ((a & b) == b)
        {
            return true;
        }
        return false;
    }
}
