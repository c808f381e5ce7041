// Stand-in for the Android connection-type plugin (com.tb.connectiontypecheck): reports the device's network state.
using UnityEngine;

namespace com.tb.connectiontypecheck
{
	public class MainActivity
	{
		// Stand-in switches and state (reset by ResetStandIn).
		public static bool Online = true;
		public static bool Registered;
		public static int InitCount;

		static MainActivity instance;
		static int getCalls;

		public static void prepareInstance()
		{
			if (instance == null)
				instance = new MainActivity();
			getCalls = 0;
		}

		// As on the device, the instance is available only from the call after the first one.
		public static MainActivity getInstance()
		{
			if (instance == null || getCalls++ == 0)
				return null;
			return instance;
		}

		public void init() { InitCount++; }
		public void register() { Registered = true; }
		public void unregister() { Registered = false; }
		public bool GetConnectionType() { return Online; }

		// Changes the network state; while registered the plugin tells the game object "NetworkChecker".
		public static void SetOnline(bool online)
		{
			Online = online;
			if (!Registered)
				return;
			var checker = GameObject.Find("NetworkChecker");
			if (checker != null)
				checker.SendMessage("ConnectionStateChanged", online ? "TRUE" : "FALSE");
		}

		public static void ResetStandIn()
		{
			Online = true;
			Registered = false;
			InitCount = 0;
			instance = null;
			getCalls = 0;
		}
	}
}
