/*
 * Exposes public GameObject slots, filled in the Inspector, for a turret and three turret modes, a
 * cannon, a mouse control object and three blueprints; Start and Update do no work.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;


public class Seldefen_GameMaster : MonoBehaviour
{
    /// <summary>
    /// Header and Tooltip only change how the Inspector draws these fields; they have no effect at
    /// runtime.
    /// </summary>
    [Header("Testin tynkää. Tähän tulee hienot ohjeet ettei tarvi kysellä mitä tulee mihinkin :)")]
    
    [Tooltip("If empty, add blah blah blah")]
    
    public GameObject turret;
    
    [Tooltip("If empty, add blah blah blah")]
    public GameObject turretMode1;
    
    [Tooltip("If empty, add blah blah blah")]
    public GameObject turretMode2;
    
    [Tooltip("If empty, add blah blah blah")]
    public GameObject turretMode3;
    
    [Tooltip("If empty, add blah blah blah")]
    public GameObject cannon;
    [Tooltip("If empty, add blah blah blah")]
    public GameObject mouseControl;
    
    [Tooltip("If empty, add blah blah blah")]
    public GameObject enginteBlueprint;
    
    [Tooltip("If empty, add blah blah blah")]
    public GameObject cannonBluePrint;
    [Tooltip("If empty, add blah blah blah")]
    public GameObject turretBlueprint;
    
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
