using UnityEngine;

public sealed class MessengerHelper : MonoBehaviour
{
    private void Awake()
    {
        // Survives scene changes so the Messenger cleanup below runs on every level load.
        DontDestroyOnLoad(gameObject);
    }

    // Clear event handlers when a new level loads.
    public void OnLevelWasLoaded(int unused)
    {
        Messenger.Cleanup();
    }
}
