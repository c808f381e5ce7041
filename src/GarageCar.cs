using UnityEngine;

/// <summary>
/// A car model in the garage; renderer is its body, special cars keep their paint.
/// </summary>
public class GarageCar : MonoBehaviour
{
	public Renderer renderer;
	public bool special;
}
