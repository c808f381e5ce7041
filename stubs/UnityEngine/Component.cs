// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour (invokes, coroutines).
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal long seq;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }

		public string tag
		{
			get { return go.tag; }
			set { go.tag = value; }
		}

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }

		// Clone hook for Instantiate (after MemberwiseClone).
		internal virtual void OnCloned()
		{
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null)
					Engine.EnabledChanged(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal bool enableNotified;

		internal override void OnCloned()
		{
			awoken = false;
			started = false;
			enableNotified = false;
		}

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return Engine.StartCoroutine(this, methodName, null, false); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.routine == routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }
	}
}
