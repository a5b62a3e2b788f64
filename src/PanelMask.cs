/*
 * PanelMask is a singleton that finds the object tagged masker once, when the class first
 * initializes, and switches its mesh renderer on or off; both calls do nothing if none was found.
 * ItselfMask keeps its object across scene loads.
 */
using UnityEngine;
using UnityEngine.UI;


public class ItselfMask : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(this);
    }

    void Update()
    {
    }
}

public class PanelMask
{
    private static PanelMask pm = new PanelMask();

    GameObject masker;

    private PanelMask()
    {
        masker = GameObject.FindGameObjectWithTag("masker");
    }

    public static PanelMask getInstance()
    {
        return pm;
    }

    public void maskAll()
    {
        if (masker != null)
        {
            masker.GetComponent<MeshRenderer>().enabled = true;
        }
    }

    public void unMaskAll()
    {
        if (masker != null)
        {
            masker.GetComponent<MeshRenderer>().enabled = false;
        }
    }
}
