// Stand-in for the Vignette image effect (Unity standard assets' image effects, outside Unity asset): a camera component the game only turns on and off.
using UnityEngine;

/// <summary>Darkens the screen edges while enabled. The game only switches it with the inherited enabled flag.</summary>
public class Vignette : MonoBehaviour
{
}
