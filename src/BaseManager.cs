/*
 * Base for managers; Awake forwards to the subclass's OnAwake, and Start writes the user name into
 * the header.
 */
using UnityEngine;

public abstract class BaseManager : MonoBehaviour
{
    void Awake()
    {
        OnAwake();
    }

    void Start()
    {
        // A manager without a "View" child skips the header setup.
        Transform viewroot = transform.Find("View");
        if (viewroot == null)
        {
            return;
        }
        Transform headerRoot = viewroot.Find("Header");
        // The header needs a "Header" child with at least two Text components, and both get the
        // same name.
        UnityEngine.UI.Text[] texts = headerRoot.GetComponentsInChildren<UnityEngine.UI.Text>();
        texts[0].text = PainServiceIntegration.instance.GetUserName();
        texts[1].text = texts[0].text;


    }




    protected abstract void OnAwake();
}
