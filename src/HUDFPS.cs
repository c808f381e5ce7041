using UnityEngine;

/// <summary>
/// An empty MonoBehaviour; attaching it adds no behaviour.
/// </summary>
public class HUDFPS : MonoBehaviour {
}
