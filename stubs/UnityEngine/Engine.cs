// Stand-in for the Unity engine (UnityEngine): the engine core - object registry, build mode (deferred Awake),
// lifecycle messages, frame loop, scenes, Instantiate/Destroy, invokes and the coroutine scheduler.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		const double Eps = 1e-6;

		class Invocation
		{
			public MonoBehaviour mb;
			public string name;
			public MethodInfo method;
			public double due;
			public float rate;
			public int frame;
			public bool cancelled;
		}

		// Live scene GameObjects (roots and children) in creation order; assets are not here.
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

		static long nextSeq;
		static int buildDepth;
		static List<MonoBehaviour> pending = new List<MonoBehaviour>();
		static HashSet<MonoBehaviour> pendingSet = new HashSet<MonoBehaviour>();
		static List<Invocation> invokes = new List<Invocation>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<(string name, AsyncOperation op)> loads = new List<(string, AsyncOperation)>();
		static List<(Object obj, double due)> destroys = new List<(Object, double)>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static Collider mouseTarget;
		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		internal static long NextSeq() { return ++nextSeq; }

		internal static void Register(GameObject go)
		{
			go.id = NextSeq();
			objects.Add(go);
		}

		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.go.activeInHierarchy; }

		static List<GameObject> Tree(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			Stack<Transform> stack = new Stack<Transform>();
			stack.Push(root.transform);
			while (stack.Count > 0)
			{
				Transform t = stack.Pop();
				list.Add(t.go);
				for (int i = t.children.Count - 1; i >= 0; i--)
					stack.Push(t.children[i]);
			}
			return list;
		}

		static List<MonoBehaviour> Behaviours(GameObject go)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (Component c in go.components)
			{
				if (c is MonoBehaviour mb)
					list.Add(mb);
			}
			return list;
		}

		// Every MonoBehaviour of the scene, in creation order of their objects (a snapshot).
		internal static List<MonoBehaviour> AllBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				list.AddRange(Behaviours(go));
			return list;
		}

		// ---- messages by name (public or private, runtime type then its bases) ----

		static MethodInfo FindMethod(Type type, string name, int argc)
		{
			MethodInfo found;
			if (methods.TryGetValue((type, name, argc), out found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name == name && !m.ContainsGenericParameters && m.GetParameters().Length == argc)
					{
						found = m;
						break;
					}
				}
			}
			methods[(type, name, argc)] = found;
			return found;
		}

		static MethodInfo FindMessage(Type type, string name, bool hasArg)
		{
			return hasArg ? FindMethod(type, name, 1) ?? FindMethod(type, name, 0) : FindMethod(type, name, 0) ?? FindMethod(type, name, 1);
		}

		// Exceptions propagate unwrapped.
		static object Call(MethodInfo m, object target, object arg)
		{
			object[] args = null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new[] { arg == null && pt.IsValueType ? Activator.CreateInstance(pt) : arg };
			}
			// A script exception thrown here leaves Step at once, so that frame's remaining
			// callbacks do not run; Unity logs such an exception and goes on with the other
			// callbacks.
			return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		internal static bool Message(MonoBehaviour mb, string name, object arg = null, bool hasArg = false)
		{
			MethodInfo m = FindMessage(mb.GetType(), name, hasArg);
			if (m == null)
				return false;
			Call(m, mb, arg);
			return true;
		}

		static bool MessageObject(GameObject go, string name, object arg, bool hasArg)
		{
			bool any = false;
			foreach (MonoBehaviour mb in Behaviours(go))
			{
				if (!mb.destroyed && Message(mb, name, arg, hasArg))
					any = true;
			}
			return any;
		}

		internal static void SendMessage(GameObject go, string name, object arg, bool hasArg)
		{
			if (!go.activeInHierarchy)
				return;
			if (!MessageObject(go, name, arg, hasArg))
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// ---- lifecycle ----

		// Awake once ever, then OnEnable, for a behaviour whose object is active in the hierarchy.
		static void Awaken(MonoBehaviour mb)
		{
			if (mb.destroyed || mb.go.isAsset || !mb.go.activeInHierarchy)
				return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Message(mb, "Awake");
			}
			if (!mb.destroyed && mb.enabled && !mb.enableNotified && mb.go.activeInHierarchy)
			{
				mb.enableNotified = true;
				Message(mb, "OnEnable");
			}
		}

		static void Disable(MonoBehaviour mb)
		{
			if (!mb.enableNotified)
				return;
			mb.enableNotified = false;
			Message(mb, "OnDisable");
		}

		static void Wake(MonoBehaviour mb)
		{
			if (buildDepth > 0)
			{
				if (pendingSet.Add(mb))
					pending.Add(mb);
			}
			else
				Awaken(mb);
		}

		// activeInHierarchy of go (and so of its active children) changed.
		internal static void ActiveChanged(GameObject go, bool now)
		{
			if (go.isAsset)
				return;
			foreach (GameObject g in Tree(go))
			{
				foreach (MonoBehaviour mb in Behaviours(g))
				{
					if (now)
						Wake(mb);
					else
					{
						Disable(mb);
						StopCoroutines(mb, c => true);
					}
				}
			}
		}

		// Disabling a behaviour does not stop its coroutines.
		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.destroyed || mb.go == null || mb.go.isAsset)
				return;
			if (!mb.enabled)
				Disable(mb);
			else if (mb.go.activeInHierarchy)
				Wake(mb);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (go.destroyed)
				throw new InvalidOperationException("AddComponent on a destroyed GameObject");
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			c.seq = NextSeq();
			go.components.Add(c);
			if (c is MonoBehaviour mb && !go.isAsset && go.activeInHierarchy)
				Wake(mb);
			return c;
		}

		// ---- build mode: Awake/OnEnable wait until the builder is done, as Unity deserializes a scene first ----

		internal static T Build<T>(Func<T> build)
		{
			buildDepth++;
			T result;
			try
			{
				result = build();
			}
			catch
			{
				if (--buildDepth == 0)
				{
					pending.Clear();
					pendingSet.Clear();
				}
				throw;
			}
			EndBuild();
			return result;
		}

		static void EndBuild()
		{
			if (--buildDepth > 0)
				return;
			while (pending.Count > 0)
			{
				List<MonoBehaviour> list = pending.OrderBy(mb => mb.go.id).ThenBy(mb => mb.seq).ToList();
				pending.Clear();
				pendingSet.Clear();
				foreach (MonoBehaviour mb in list)
					Awaken(mb);
			}
		}

		// The tree becomes an asset: out of the scene, never updated, never woken.
		internal static void MarkAsset(GameObject root)
		{
			if (root.transform.parentTransform != null)
				root.transform.SetParentRaw(null);
			foreach (GameObject g in Tree(root))
			{
				g.isAsset = true;
				foreach (MonoBehaviour mb in Behaviours(g))
				{
					if (pendingSet.Remove(mb))
						pending.Remove(mb);
				}
			}
			objects.RemoveAll(g => g.isAsset);
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if (src == null && original is Component comp)
				src = comp.go;
			if (src == null)
			{
				Material mat = original as Material;
				Object copy = mat != null ? mat.Copy() : original.CloneRaw();
				copy.destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			return Build(() =>
			{
				Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
				List<Component> clones = new List<Component>();
				GameObject root = CloneTree(src, map, clones);
				root.name = src.name + "(Clone)";
				root.transform.localPosition = placed ? position : src.transform.position;
				root.transform.localRotation = placed ? rotation : src.transform.rotation;
				foreach (Component c in clones)
					Remap(c, map);
				foreach (Component c in clones)
				{
					if (c is MonoBehaviour mb)
						Wake(mb);
				}
				return map[original];
			});
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<Component> clones)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.SetActiveRaw(src.activeSelf);
			Transform st = src.transform;
			go.transform.localPosition = st.localPosition;
			go.transform.localRotation = st.localRotation;
			go.transform.localScale = st.localScale;
			map[src] = go;
			map[st] = go.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform)
					continue;
				Component copy = (Component)c.CloneRaw();
				copy.go = go;
				copy.seq = NextSeq();
				copy.destroyed = false;
				copy.destroying = false;
				copy.OnCloned();
				go.components.Add(copy);
				map[c] = copy;
				clones.Add(copy);
			}
			foreach (Transform child in st.children.ToArray())
				CloneTree(child.go, map, clones).transform.SetParentRaw(go.transform);
			return go;
		}

		// Every field (through base classes) that refers to an object of the copied tree points at its copy;
		// arrays and Lists of UnityEngine.Object are copied element-wise.
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					object v = f.GetValue(c);
					object nv = RemapValue(v, map);
					if (!ReferenceEquals(v, nv))
						f.SetValue(c, nv);
				}
			}
		}

		static object RemapValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null)
				return null;
			if (v is Object o)
			{
				Object m;
				return map.TryGetValue(o, out m) ? m : o;
			}
			Type vt = v.GetType();
			if (v is Array arr && arr.Rank == 1 && typeof(Object).IsAssignableFrom(vt.GetElementType()))
			{
				Array copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(RemapValue(copy.GetValue(i), map), i);
				return copy;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(vt.GetGenericArguments()[0]))
			{
				IList list = (IList)Activator.CreateInstance(vt);
				foreach (object e in (IList)v)
					list.Add(RemapValue(e, map));
				return list;
			}
			// Any other value, such as a List<int> or a nested class, stays as CloneRaw left it,
			// with no deep copy, so clone and source can share it; Unity's Instantiate gives the
			// clone its own copies of serialized collections.
			return v;
		}

		// ---- Destroy ----

		internal static void Destroy(Object obj, float t)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed)
				return;
			destroys.Add((obj, Time.now + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed || obj.destroying)
				return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if ((go != null && go.isAsset) || (comp != null && comp.go.isAsset))
			{
				Debug.LogError("Destroying assets is not permitted: " + obj.name);
				return;
			}
			if (go != null)
				DestroyGameObject(go);
			else if (comp is Transform)
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
			else if (comp != null)
				DestroyComponent(comp);
			else
				obj.destroyed = true;
		}

		// OnDisable (if enabled and active) then OnDestroy (if it was ever awake, as Unity) for the whole tree.
		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> tree = Tree(go);
			foreach (GameObject g in tree)
			{
				g.destroying = true;
				foreach (Component c in g.components)
					c.destroying = true;
			}
			foreach (GameObject g in tree)
			{
				foreach (MonoBehaviour mb in Behaviours(g))
					Disable(mb);
			}
			foreach (GameObject g in tree)
			{
				foreach (MonoBehaviour mb in Behaviours(g))
				{
					if (mb.awoken && !mb.destroyed)
						Message(mb, "OnDestroy");
				}
			}
			go.transform.SetParentRaw(null);
			foreach (GameObject g in tree)
			{
				g.destroyed = true;
				foreach (Component c in g.components)
					c.destroyed = true;
			}
			objects.RemoveAll(g => g.destroyed);
			DropDestroyed();
		}

		static void DestroyComponent(Component c)
		{
			c.destroying = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Disable(mb);
				if (mb.awoken)
					Message(mb, "OnDestroy");
			}
			c.go.components.Remove(c);
			c.destroyed = true;
			DropDestroyed();
		}

		static void DropDestroyed()
		{
			invokes.RemoveAll(i => i.mb.destroyed);
			foreach (Coroutine co in coroutines)
			{
				if (co.owner.destroyed)
					co.done = true;
			}
			coroutines.RemoveAll(co => co.done);
		}

		static void RunDestroys()
		{
			foreach ((Object obj, double due) d in destroys.ToArray())
			{
				if (Time.now < d.due - Eps)
					continue;
				destroys.Remove(d);
				DestroyNow(d.obj);
			}
		}

		// Keeps the object's root.
		internal static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component c)
				go = c.go;
			if (go == null || go.destroyed || go.isAsset)
				return;
			go.transform.root.go.keepOnLoad = true;
		}

		// ---- scenes ----

		internal static AsyncOperation QueueLoad(string name)
		{
			CheckScene(name);
			AsyncOperation op = new AsyncOperation();
			loads.Add((name, op));
			return op;
		}

		static Action CheckScene(string name)
		{
			Action build;
			// An unknown scene name throws right at the LoadLevel or LoadLevelAsync call; Unity
			// logs an error and loads nothing.
			if (name == null || !scenes.TryGetValue(name, out build))
				throw new ArgumentException("Scene '" + name + "' is not registered (StandIn.RegisterScene).");
			return build;
		}

		internal static void LoadNow(string name)
		{
			Action build = CheckScene(name);
			foreach (GameObject root in objects.ToArray())
			{
				if (!root.destroyed && root.transform.parentTransform == null && !root.keepOnLoad)
					DestroyNow(root);
			}
			Application.levelName = name;
			Build(() =>
			{
				build();
				return 0;
			});
		}

		// ---- invokes ----

		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			if (m == null)
			{
				Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
				return;
			}
			invokes.Add(new Invocation { mb = mb, name = name, method = m, due = Time.now + time, rate = rate, frame = Time.frameCount });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string name)
		{
			foreach (Invocation inv in invokes)
			{
				if (inv.mb == mb && (name == null || inv.name == name))
					inv.cancelled = true;
			}
			invokes.RemoveAll(i => i.cancelled);
		}

		internal static bool IsInvoking(MonoBehaviour mb, string name)
		{
			return invokes.Any(i => i.mb == mb && i.name == name);
		}

		// An invoke made during a frame runs at the earliest in the next frame.
		static void RunInvokes()
		{
			foreach (Invocation inv in invokes.ToArray())
			{
				if (inv.cancelled || inv.mb.destroyed)
				{
					invokes.Remove(inv);
					continue;
				}
				if (inv.frame >= Time.frameCount || Time.now < inv.due - Eps)
					continue;
				if (inv.rate > 0f)
					inv.due += inv.rate;
				else
					invokes.Remove(inv);
				Call(inv.method, inv.mb, null);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null)
				throw new ArgumentNullException("routine");
			if (!Live(mb))
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return new Coroutine { owner = mb, routine = routine, methodName = methodName, done = true };
			}
			return Run(mb, routine, methodName);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, string methodName, object value, bool hasArg)
		{
			MethodInfo m = FindMessage(mb.GetType(), methodName, hasArg);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return new Coroutine { owner = mb, methodName = methodName, done = true };
			}
			if (!Live(mb))
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return new Coroutine { owner = mb, methodName = methodName, done = true };
			}
			return Run(mb, (IEnumerator)Call(m, mb, value), methodName);
		}

		static Coroutine Run(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine { owner = mb, routine = routine, methodName = methodName };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		// Runs the enumerator up to its next yield and records what it waits for.
		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				co.lastFrame = Time.frameCount;
				co.waitFor = null;
				bool more;
				try
				{
					more = co.routine.MoveNext();
				}
				catch
				{
					co.done = true;
					coroutines.Remove(co);
					throw;
				}
				if (co.done)
					return;
				if (!more)
				{
					Finish(co);
					return;
				}
				object cur = co.routine.Current;
				Coroutine child = null;
				if (cur is WaitForSeconds ws)
				{
					co.wait = Coroutine.Wait.Seconds;
					co.until = Time.now + ws.seconds;
					return;
				}
				if (cur is WaitForEndOfFrame)
				{
					co.wait = Coroutine.Wait.EndOfFrame;
					return;
				}
				if (cur is Coroutine c)
					child = c;
				else if (cur is IEnumerator e)
					child = Run(co.owner, e, null);
				// A yield of null, of an AsyncOperation or of any other value resumes one frame
				// later; Unity keeps a coroutine that yields an AsyncOperation waiting until that
				// operation is done.
				if (child == null)
				{
					co.wait = Coroutine.Wait.NextFrame;
					return;
				}
				if (!child.done)
				{
					co.wait = Coroutine.Wait.Other;
					co.waitFor = child;
					return;
				}
			}
		}

		// Whoever yielded this coroutine resumes at once.
		static void Finish(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
			foreach (Coroutine waiter in coroutines.ToArray())
			{
				if (waiter.waitFor == co && !waiter.done)
					Advance(waiter);
			}
		}

		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.owner == mb && which(co))
				{
					co.done = true;
					coroutines.Remove(co);
				}
			}
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done)
					continue;
				if (co.owner.destroyed)
				{
					co.done = true;
					coroutines.Remove(co);
					continue;
				}
				bool resume;
				switch (co.wait)
				{
					case Coroutine.Wait.EndOfFrame:
						resume = endOfFrame;
						break;
					case Coroutine.Wait.Seconds:
						resume = !endOfFrame && co.lastFrame < Time.frameCount && Time.now >= co.until - Eps;
						break;
					case Coroutine.Wait.Other:
						resume = !endOfFrame && (co.waitFor == null || co.waitFor.done);
						break;
					default:
						resume = !endOfFrame && co.lastFrame < Time.frameCount;
						break;
				}
				if (resume)
					Advance(co);
			}
		}

		// ---- input events and collisions ----

		static Collider UnderMouse()
		{
			Camera cam = Camera.main;
			RaycastHit hit;
			if (cam == null || !Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit))
				return null;
			return hit.collider;
		}

		static void MouseMessage(Collider target, string name)
		{
			if (target != null && !target.destroyed && target.go.activeInHierarchy)
				MessageObject(target.go, name, null, false);
		}

		/// <summary>
		/// Only OnMouseDown, OnMouseUp, OnMouseUpAsButton and OnMouseDrag are sent, for the left
		/// button along a ray from Camera.main; Unity also sends OnMouseEnter, OnMouseOver and
		/// OnMouseExit.
		/// </summary>
		static void MouseEvents()
		{
			if (Input.GetMouseButtonDown(0))
			{
				mouseTarget = UnderMouse();
				MouseMessage(mouseTarget, "OnMouseDown");
			}
			else if (Input.GetMouseButtonUp(0))
			{
				Collider target = mouseTarget;
				mouseTarget = null;
				MouseMessage(target, "OnMouseUp");
				if (target != null && !target.destroyed && UnderMouse() == target)
					MouseMessage(target, "OnMouseUpAsButton");
			}
			else if (Input.GetMouseButton(0))
				MouseMessage(mouseTarget, "OnMouseDrag");
		}

		static Rigidbody AttachedBody(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parentTransform)
			{
				Rigidbody rb = t.go.GetComponent<Rigidbody>();
				if (rb != null)
					return rb;
			}
			return null;
		}

		// Solid colliders whose boxes begin to overlap this frame, at least one side with a Rigidbody.
		static void Collisions()
		{
			List<Collider> cols = new List<Collider>();
			List<Bounds> boxes = new List<Bounds>();
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (GameObject go in objects)
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.components)
				{
					Collider col = c as Collider;
					if (col == null || !col.enabled || col.isTrigger)
						continue;
					cols.Add(col);
					boxes.Add(col.bounds);
					bodies.Add(AttachedBody(col));
				}
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<(Collider, Collider)> began = new List<(Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++)
			{
				for (int j = i + 1; j < cols.Count; j++)
				{
					if ((bodies[i] == null && bodies[j] == null) || bodies[i] == bodies[j] || cols[i].go == cols[j].go)
						continue;
					// Contact is a plain overlap of bounds boxes, not a physics test, and only
					// OnCollisionEnter follows: no OnCollisionStay, OnCollisionExit or trigger
					// message is sent, though Unity sends all of these.
					if (!boxes[i].Intersects(boxes[j]))
						continue;
					(Collider, Collider) pair = cols[i].seq < cols[j].seq ? (cols[i], cols[j]) : (cols[j], cols[i]);
					now.Add(pair);
					if (!touching.Contains(pair))
						began.Add(pair);
				}
			}
			touching = now;
			foreach ((Collider a, Collider b) in began)
			{
				CollisionMessage(a, b);
				CollisionMessage(b, a);
			}
		}

		static void CollisionMessage(Collider self, Collider other)
		{
			if (self.destroyed || other.destroyed || !self.go.activeInHierarchy)
				return;
			Collision collision = new Collision { collider = other };
			MessageObject(self.go, "OnCollisionEnter", collision, true);
			Rigidbody rb = AttachedBody(self);
			if (rb != null && rb.go != self.go && rb.go.activeInHierarchy)
				MessageObject(rb.go, "OnCollisionEnter", collision, true);
		}

		// ---- the frame ----

		internal static void Step()
		{
			// A frame here has no FixedUpdate and moves no Rigidbody; Unity calls FixedUpdate on
			// its fixed timestep and simulates physics.
			Time.Advance();
			Input.BeginFrame();
			MouseEvents();
			Collisions();
			if (loads.Count > 0)
			{
				var due = loads.ToArray();
				loads.Clear();
				foreach (var l in due)
				{
					LoadNow(l.name);
					l.op.isDone = true;
				}
			}
			List<MonoBehaviour> all = AllBehaviours();
			foreach (MonoBehaviour mb in all)
			{
				if (!mb.started && mb.awoken && mb.enabled && Live(mb))
				{
					mb.started = true;
					MethodInfo start = FindMethod(mb.GetType(), "Start", 0);
					object r = start == null ? null : Call(start, mb, null);
					if (r is IEnumerator e)
						StartCoroutine(mb, e, "Start");
				}
			}
			foreach (MonoBehaviour mb in all)
			{
				if (mb.started && mb.enabled && Live(mb))
					Message(mb, "Update");
			}
			RunInvokes();
			ResumeCoroutines(false);
			foreach (MonoBehaviour mb in all)
			{
				if (mb.started && mb.enabled && Live(mb))
					Message(mb, "LateUpdate");
			}
			ResumeCoroutines(true);
			RunDestroys();
		}

		// Drops every scene object without messages and clears all pending work.
		internal static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			objects.Clear();
			buildDepth = 0;
			pending.Clear();
			pendingSet.Clear();
			invokes.Clear();
			foreach (Coroutine co in coroutines)
				co.done = true;
			coroutines.Clear();
			loads.Clear();
			destroys.Clear();
			touching.Clear();
			mouseTarget = null;
		}
	}
}
