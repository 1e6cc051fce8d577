/*
 * At startup, applies the order value as a draw order: through a Canvas with overridden sorting
 * when isUI is true, otherwise on every Renderer in this object and its children.
 */
using UnityEngine;

public class UIDepth : MonoBehaviour {

    public int order;

    public bool isUI = true;
	// Use this for initialization
	void Start () {

        if (isUI)
        {
            Canvas c = GetComponent<Canvas>();

            if (c == null)
            {
                // Adds a Canvas when none exists, so the sorting order can still be applied.
                c = gameObject.AddComponent<Canvas>();
            }

            c.overrideSorting = true;
            c.sortingOrder = order;
        }
        else
        {
            Renderer[] rs = GetComponentsInChildren<Renderer>();

            foreach (Renderer r in rs)
            {
                r.sortingOrder = order;
            }
        }
	}
}
