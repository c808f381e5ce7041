/*
 * Bridges an Android Java plugin into Unity to report network connectivity. A lazily created
 * singleton on a persistent GameObject hosts the coroutine and receives app lifecycle callbacks.
 * Init must be called first: on Android it waits for the plugin object, initializes it and
 * registers it. Pausing the app unregisters and resuming registers again. String messages passed
 * to ConnectionStateChanged become bool events for onConnectivityChange subscribers.
 */
using System;
using System.Collections;
using UnityEngine;

public class NetworkCheckerAndroid : MonoBehaviour
{
    public static event Action<bool> onConnectivityChange;

    private static NetworkCheckerAndroid _instance;
    private static AndroidJavaObject _pluginInstance;

    public static NetworkCheckerAndroid instance
    {
        get
        {
            // Created only on first access; DontDestroyOnLoad keeps the object alive across scene
            // loads.
            if (_instance == null)
            {
                GameObject go = new GameObject("NetworkChecker");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<NetworkCheckerAndroid>();
                DontDestroyOnLoad(_instance);
            }

            return _instance;
        }
    }

    public static void Init()
    {
        if (Application.platform != RuntimePlatform.Android)
            return;

        if (instance == null)
            throw new Exception("Failed to create instance!");

        // Off Android, Init returns before this point, so _pluginInstance stays null and every
        // plugin call below is skipped.
        instance.StartCoroutine(instance.InitInternal());
    }

    private IEnumerator InitInternal()
    {
        // A repeated Init skips plugin setup and only calls Register again.
        if (_pluginInstance == null)
        {
            AndroidJavaClass pluginClass = new AndroidJavaClass("com.tb.connectiontypecheck.MainActivity");
            pluginClass.CallStatic("prepareInstance");

            yield return null;

            // Polls getInstance once per frame until it returns non-null, with no timeout.
            while ((_pluginInstance = pluginClass.CallStatic<AndroidJavaObject>("getInstance")) == null)
                yield return null;

            _pluginInstance.Call("init");
        }

        instance.Register();
    }

    private void Register()
    {
        if (Application.platform != RuntimePlatform.Android)
            return;

        if (_pluginInstance != null)
        {
            _pluginInstance.Call("register");
        }
    }

    private void Unregister()
    {
        if (Application.platform != RuntimePlatform.Android)
            return;

        if (_pluginInstance != null)
        {
            _pluginInstance.Call("unregister");
        }
    }

    public bool CheckConnectivity()
    {
        if (Application.platform != RuntimePlatform.Android)
            return false;
        if (_pluginInstance != null)
        {
            // Off Android, or before the plugin is ready, this returns false.
            return _pluginInstance.Call<bool>("GetConnectionType");
        }
        return false;
    }

    private void Receiver(string message) { }

    private void ConnectionStateChanged(string message)
    {
        if (onConnectivityChange != null)
            onConnectivityChange("TRUE".Equals(message));
    }

    private void ConnectionQueryResult(string message) { }

    void OnApplicationPause(bool pause)
    {
        if (pause)
            Unregister();
        else
        {
            Register();
            CheckConnectivity();
        }
    }

}
