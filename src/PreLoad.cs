/*
 * Keeps its game object alive across scene loads once started.
 */
using UnityEngine;

public class PreLoad : MonoBehaviour
{
  
    void Start()
    {
        DontDestroyOnLoad(this);
    }

    void Update()
    {
    }
}
