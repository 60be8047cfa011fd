/*
 * Keeps the object carrying it alive across scene loads.
 */
using UnityEngine;

public class DoNotDestroy : MonoBehaviour {

    void Awake() {
        DontDestroyOnLoad(gameObject);
    }
}
