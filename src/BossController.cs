using UnityEngine;

public class BossController : MonoBehaviour
{
    public static BossController instance;
    public BossFish boss;
    public Transform[] attackRoutes;
    public Transform[] showRoutes;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// lurelevels translate to: 0 nothing, 1 boss voice, 2 show run, 3 attack.
    /// to be called by the lures action event jumpStart, to get reaction level.
    /// </summary>
    public void TriggerBossReaction()
    {
        if (boss == null)
        {
            Debug.Log("no boss set in bosscontroller");
            return;
        }

        switch (GetLureLevel())
        {
            case 1:
                Debug.Log("This is a boss fish sound.");
                break;
            case 2:
                Debug.Log("Boss jumps far behind!");
                SetupShowrun();
                break;
            case 3:
                Debug.Log("The boss attacks!");
                SetupAttack();
                break;
            default:
                Debug.Log("lurelevel " + GetLureLevel() + " not implemented for boss. Valid levels 1-3.");
                break;
        }
    }

    public void SetupBoss(Transform[] routes)
    {
        int i = Random.Range(0, routes.Length);
        GenericTools.Bezier route = GenericTools.BezierFromRoute(routes[i]);

        Vector3 startPos = route.startPoint;
        startPos.y -= 100;

        boss.jumpBezier = route;
        boss.transform.position = startPos;
        boss.baited = true;
        boss.grouped = true;
        boss.jumped = false;
        boss.gameObject.SetActive(true);
        Rigidbody rb = boss.GetComponent<Rigidbody>();
        if (rb != null)
        {
            rb.isKinematic = true;
        }
        boss.InitializeSpawned();
        boss.CreateRunUpBezier(route);
    }

    /// <summary>
    /// setup all the bezier stuff for the boss to attack
    /// </summary>
    void SetupAttack()
    {
        SetupBoss(attackRoutes);
    }

    /// <summary>
    /// setup all the bezier stuff for the boss to go behind ship
    /// </summary>
    void SetupShowrun()
    {
        SetupBoss(showRoutes);
    }

    /// <summary>
    /// get the current lure level the player is using
    /// translate to a bosscontroller reaction level
    /// </summary>
    int GetLureLevel()
    {
        if(GamDataCollector.instance != null)
            return GamDataCollector.instance.pingerType;

        return 1;
    }
}
