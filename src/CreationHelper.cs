/*
 * Creates GameObjects from code or from prefabs, given directly or loaded from a Resources path.
 * It can parent them under an anchor and place them, then returns the object or one of its
 * components.
 */
using UnityEngine;

public static class CreationHelper{

	public static T SpawnScriptInstance<T>(Transform anchor) where T : Component
	{
		// The new object is named after the component's type and parented before AddComponent
		// runs.
		return new GameObject(typeof(T).ToString()){transform = { parent = anchor }}.AddComponent<T>();
	}
	
	public static GameObject SpawnLocal(Object prefab, Transform anchor, Vector3 pos = new Vector3())
	{
		// With a null anchor the object stays at the scene root, so the localPosition set below
		// acts as a world position.
		GameObject output = Object.Instantiate(prefab) as GameObject;
		
		if (anchor != null) {
			output.transform.parent = anchor;
		}
		
		output.transform.localPosition = pos;
		
		return output;
	}
	
	public static GameObject SpawnLocal(string prefabPath, Transform anchor, Vector3 pos = new Vector3())
	{
		return SpawnLocal(Resources.Load(prefabPath), anchor, pos);
	}
	
	public static T SpawnLocal<T>(Object prefab, Transform anchor, Vector3 pos = new Vector3()) where T : Component
	{
		return SpawnLocal(prefab, anchor, pos).GetComponent<T>();
	}
	
	public static T SpawnLocal<T>(string prefabPath, Transform anchor, Vector3 pos = new Vector3()) where T : Component
	{
		return SpawnLocal(prefabPath, anchor, pos).GetComponent<T>();
	}
	
	public static T Spawn<T>(string prefabPath, Vector3 pos = new Vector3()) where T : Component
	{
		return Spawn<T>(Resources.Load(prefabPath), pos);
	}
	
	/// <summary>
	/// Unlike SpawnLocal, this never parents the object and always sets a world position.
	/// </summary>
	public static T Spawn<T>(Object prefab, Vector3 pos = new Vector3()) where T : Component
	{
		GameObject output = Object.Instantiate(prefab) as GameObject;
		
		output.transform.position = pos;
		
		return output.GetComponent<T>();
	}	

}
