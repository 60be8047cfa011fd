/*
 * Spawns a fixed set of shield, magnet, three gun and four cat prefabs as children of this object,
 * placing each at its configured local position and scale. Nothing happens until another script
 * calls GetActiveComponents. The spawned instances are exposed through the hidden public active
 * fields so other code can reach them. Each call creates a new full set and overwrites those
 * references.
 */
using UnityEngine;

public class ActiveLoader : MonoBehaviour
{
    /// <summary>
    /// Each header group pairs a prefab with the local pose it gets when spawned.
    /// </summary>
    [Header("Shield")]
    [SerializeField] GameObject shield;
    [SerializeField] Vector3 shieldPosition;
    [SerializeField] Vector3 shieldScale;

    [Header("Magnet")]
    [SerializeField] GameObject magnet;
    [SerializeField] Vector3 magnetPosition;
    [SerializeField] Vector3 magnetScale;

    [Header("Gun")]
    [SerializeField] GameObject gun;
    [SerializeField] Vector3 gunPosition;
    [SerializeField] Vector3 gunScale;

    [Header("Gun1")]
    [SerializeField] GameObject gun1;
    [SerializeField] Vector3 gunPosition1;
    [SerializeField] Vector3 gunScale1;

    [Header("Gun2")]
    [SerializeField] GameObject gun2;
    [SerializeField] Vector3 gunPosition2;
    [SerializeField] Vector3 gunScale2;

    [Header("Cats")]
    [SerializeField] GameObject gunnerCat;
    [SerializeField] GameObject hoookerCat;
    [SerializeField] GameObject scalerCat;
    [SerializeField] GameObject healerCat;
    [SerializeField] Vector3 gunnerCatPosition;
    [SerializeField] Vector3 gunnerCatScale;

    /// <summary>
    /// Filled only by GetActiveComponents; these stay null until it runs.
    /// </summary>
    [HideInInspector] public GameObject activeShield;
    [HideInInspector] public GameObject activeMagnet;
    [HideInInspector] public GameObject activeGun;
    [HideInInspector] public GameObject activeGun1;
    [HideInInspector] public GameObject activeGun2;
    [HideInInspector] public GameObject activeGunnerCat;
    [HideInInspector] public GameObject activeHookerCat;
    [HideInInspector] public GameObject activeScalerCat;
    [HideInInspector] public GameObject activeHealerCat;

    /// <summary>
    /// Every prefab field must be assigned, since Instantiate throws on a null original and the
    /// later steps would not run.
    /// </summary>
    public void GetActiveComponents()
    {
        // Shield
        activeShield = Instantiate(shield);
        // Parenting comes before the local position and scale are set: assigning transform.parent
        // keeps the clone's world pose, so the values written next are taken relative to this
        // object rather than the world.
        activeShield.transform.parent = transform;
        activeShield.transform.localPosition = shieldPosition;
        activeShield.transform.localScale = shieldScale;
        // Magnet
        activeMagnet = Instantiate(magnet);
        activeMagnet.transform.parent = transform;
        activeMagnet.transform.localPosition = magnetPosition;
        activeMagnet.transform.localScale = magnetScale;
        // Gun
        activeGun = Instantiate(gun);
        activeGun.transform.parent = transform;
        activeGun.transform.localPosition = gunPosition;
        activeGun.transform.localScale = gunScale;
        // Gun1
        activeGun1 = Instantiate(gun1);
        activeGun1.transform.parent = transform;
        activeGun1.transform.localPosition = gunPosition1;
        activeGun1.transform.localScale = gunScale1;
        // Gun2
        activeGun2 = Instantiate(gun2);
        activeGun2.transform.parent = transform;
        activeGun2.transform.localPosition = gunPosition2;
        activeGun2.transform.localScale = gunScale2;
        // Cats
        activeGunnerCat = Instantiate(gunnerCat);
        activeGunnerCat.transform.parent = transform;
        activeGunnerCat.transform.localPosition = gunnerCatPosition;
        activeGunnerCat.transform.localScale = gunnerCatScale;
        // Cats
        activeHookerCat = Instantiate(hoookerCat);
        activeHookerCat.transform.parent = transform;
        // The single gunnerCatPosition and gunnerCatScale pair is applied to all four cats, so
        // they spawn stacked at the same spot.
        activeHookerCat.transform.localPosition = gunnerCatPosition;
        activeHookerCat.transform.localScale = gunnerCatScale;
        // Cats
        activeScalerCat = Instantiate(scalerCat);
        activeScalerCat.transform.parent = transform;
        activeScalerCat.transform.localPosition = gunnerCatPosition;
        activeScalerCat.transform.localScale = gunnerCatScale;
        // Cats
        activeHealerCat = Instantiate(healerCat);
        activeHealerCat.transform.parent = transform;
        activeHealerCat.transform.localPosition = gunnerCatPosition;
        activeHealerCat.transform.localScale = gunnerCatScale;
    }
}
