/*
 * Exposes one UI Image, Energy, for other code to set.
 */
using UnityEngine;

public class EnergyItem : MonoBehaviour {

    public UnityEngine.UI.Image Energy;
}
