using UnityEngine;

/// <summary>
/// The object MainMenu._test points at; it has no behaviour of its own.
/// </summary>
public class Test : MonoBehaviour
{
}
