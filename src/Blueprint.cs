/*
 * Tracks the parts collected for one upgrade blueprint in the UI, which has three or four part
 * slots. Other code calls onLine when a part starts moving toward the blueprint and addLoot when
 * it arrives; addLoot moves the count from onTheWay into loots and destroys the part object. Each
 * frame, Update redraws the slot counts and highlight colors, reading the dragged object from the
 * GamDataCollector found in Start. It also turns the repair button green once every slot is full.
 * resetLoot spends the collected parts and raises the targets, and after upgradeAmount resets the
 * blueprint object deactivates itself.
 */
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Blueprint : MonoBehaviour
{
    public float[] loots; //How many parts have been collected
    public float[] maxLoots;// How many parts need to build blueprint
    public float[] onTheWay;//How many parts are on their way to the blueprint
    public string upgradeName; //the name of the blueprint
    public GameObject upgradeButton; // button object
    public GameObject upgradeText; // text object
    public float upgradeAmount; //number of upgrades this blueprint offers
    public bool canLoot;
    public TextMeshProUGUI[] lootAmount;
    public Image[] child; //loot icons of the blueprint
    public GameObject mouseControl; // mouse control object
    private float checkLoot; // number of loots need all
    public bool canUpgrade;
    /// <summary>
    /// Counts completed resetLoot calls; Update compares it with upgradeAmount, and resetLoot uses
    /// it to choose how much the targets grow.
    /// </summary>
    private int upAmount;
    public Color[] ogColor; //To reset loot color after collecting
    public Sprite glow; //Highlight Sprite
    public Image repairButton; //the hammer button
    public Image[] highlight;//highlight loot color
    Animator anim;
    void Start()
    {
        anim = GetComponent<Animator>();
        anim.Play("UIIdle");

        upAmount = 0;
        canUpgrade = false;
        canLoot = true;
        GameObject[] objs;
        objs = (GameObject[])FindObjectsOfType(typeof(GameObject));
       
        // Scans every GameObject in the scene; if several carry GamDataCollector, the last one
        // found is kept, and if none do, mouseControl keeps its inspector value.
        for (int i = 0; i < objs.Length; i++)
        {

            if (objs[i].GetComponent<GamDataCollector>() != null)
            {
                mouseControl = objs[i].gameObject;
            }


        }
        // These names are the substrings that addLoot and onLine test, and Update checks whether
        // the dragged object's name contains them, so child needs at least three entries.
        child[0].name = "loot1";
        child[1].name = "loot2";
        child[2].name = "loot3";
        if (child.Length == 4)
        {
            child[3].name = "loot4";
            child[3].color = Color.gray;
        }
    }

    void Update()
    {
        if (child.Length == 3)
        {
            // addLoot never raises a slot past its maximum, so equal sums mean every slot is full.
            // Example: with maxLoots {5,5,0}, the button turns green when loots reach {5,5,0}.
            if (loots[0]+loots[1]+loots[2] == maxLoots[0]+maxLoots[1]+maxLoots[2])
            {

                repairButton.color = Color.green;
                canUpgrade = true;

            }
        }
        else if (child.Length == 4)
        {
            if ((loots[0] + loots[1] + loots[2] + loots[3]) == (maxLoots[0] + maxLoots[1] + maxLoots[2] + maxLoots[3]))
            {

                repairButton.color = Color.green;
                canUpgrade = true;

            }
        }
        
        // Indexes loots, maxLoots, child, highlight and ogColor by the lootAmount index, so each
        // of those arrays needs at least as many entries as lootAmount.
        for (int i = 0; i < lootAmount.Length; i++)
        {
            if (upAmount < upgradeAmount)
            {
                // A slot with a target of zero is hidden by clearing its text and making its icon
                // and highlight fully transparent.
                if (maxLoots[i] == 0)
                {
                    lootAmount[i].text = null;
                    Color col = child[i].color;
                    col.a = 0;
                    child[i].color = col;
                    Color col2 = highlight[i].color;
                    col2.a = 0;
                    highlight[i].color = col2;
                }
                else
                {
                    lootAmount[i].text = loots[i] + " / " + maxLoots[i];
                    Color col = child[i].color;
                    col.a = 1;
                    child[i].color = col;
                    Color col2 = highlight[i].color;
                    col2.a = 1;
                    highlight[i].color = col2;
                }
                // Highlight order: green while a matching part is dragged and the slot still needs
                // parts, otherwise grey while it needs parts, otherwise the original color once
                // full. While a non-matching part is dragged, the highlight keeps its previous
                // color.
                if (mouseControl.GetComponent<GamDataCollector>().drag != null)
                {
                    if (mouseControl.GetComponent<GamDataCollector>().drag.name.Contains(child[i].name) && loots[i] < maxLoots[i])
                    {
                        highlight[i].color = Color.green;
                    }
                }
                else if (loots[i] < maxLoots[i])
                {
                    highlight[i].color = Color.grey;
                }else if(loots[i] == maxLoots[i] && maxLoots[i] > 0)
                {
                    highlight[i].color = ogColor[i];
                }


            }
            else
            {
                // Once upgradeAmount upgrades are done, the blueprint object deactivates, which
                // also stops this Update.
                gameObject.SetActive(false);
            }





        }

        if(child.Length == 3)
        {
            checkLoot = maxLoots[0] + maxLoots[1] + maxLoots[2];
        }
        else if(child.Length == 4)
        {
            checkLoot = maxLoots[0] + maxLoots[1] + maxLoots[2] + maxLoots[3];
        }

        
    }
    /// <summary>
    /// Tests loot1 to loot4 in order and uses the first substring found. A part for a full slot is
    /// ignored: it is not destroyed, onTheWay is unchanged and no sound plays. The sound only plays
    /// when an AudioManager instance exists.
    /// </summary>
    public void addLoot(string name,GameObject loot)
    {
      if (name.Contains("loot1"))
            {


                if (loots[0] < maxLoots[0])
                {
                    onTheWay[0] -= 1;
                    loots[0] += 1;
                    Destroy(loot);
                    // The icon gets its original color back at the moment the slot is completed.
                    if (loots[0] == maxLoots[0])
                    {
                        child[0].color = ogColor[0];
                    }
                //Sound: UIPart01
                AudioManager.instance?.PlayOneShot(gameObject, "event:/UI/UIPart01");
                }

            }
            else if (name.Contains("loot2"))
            {

                if (loots[1] < maxLoots[1])
                {
                    onTheWay[1] -= 1;
                    loots[1] += 1;

                    Destroy(loot);
                if (loots[1] == maxLoots[1])
                    {
                        child[1].color = ogColor[1];
                    }
                    //Sound: UIPart02
                    AudioManager.instance?.PlayOneShot(gameObject, "event:/UI/UIPart02");

                }
            }
            else if (name.Contains("loot3"))
            {

                if (loots[2] < maxLoots[2])
                {
                    onTheWay[2] -= 1;
                    loots[2] += 1;
                    Destroy(loot);
                    if (loots[2] == maxLoots[2])
                    {
                        child[2].color = ogColor[2];
                    }
                    //Sound: UIPart03
                    AudioManager.instance?.PlayOneShot(gameObject, "event:/UI/UIPart03");

                }
            }
            else if (name.Contains("loot4"))
            {

                if(loots[3] < maxLoots[3])
                {
                    onTheWay[3] -= 1;
                    loots[3] += 1;
                    Destroy(loot);
                    if (loots[3] == maxLoots[3])
                    {
                        child[3].color = ogColor[3];
                    }
                //Sound: UIPart04
                AudioManager.instance?.PlayOneShot(gameObject, "event:/UI/UIPart04");
                }

            }

        
    }
    public void resetLoot()
    {
        // Subtracting the target instead of zeroing carries any surplus over to the next round.
        loots[0] = loots[0] - maxLoots[0];
        loots[1] = loots[1] - maxLoots[1];
        loots[2] = loots[2] - maxLoots[2];
        // Example: with maxLoots {5,5,0}, the first reset gives targets {15,15,0} and the second
        // gives {25,25,10}. From the third reset on, these three targets no longer grow.
        if (upAmount == 0)
        {
            maxLoots[0] = maxLoots[0] + 10;
            maxLoots[1] = maxLoots[1] + 10;
            maxLoots[2] = maxLoots[2] + 0;
        }
        else if(upAmount == 1)
        {
            maxLoots[0] = maxLoots[0] + 10;
            maxLoots[1] = maxLoots[1] + 10;
            maxLoots[2] = maxLoots[2] + 10;
        }
        child[0].color = ogColor[0];
        child[1].color = ogColor[1];
        child[2].color = ogColor[2];

        // A fourth slot's target grows by 2 on every reset, with no limit on the count.
        if(child.Length == 4)
        {
            loots[3] = loots[3] - maxLoots[3];
            child[3].color = ogColor[3];
            maxLoots[3] = maxLoots[3] + 2;
        }
        upAmount += 1;
    }
    /// <summary>
    /// Counts a part heading for the blueprint, using the same substring order as addLoot; addLoot
    /// takes one back off when the part arrives.
    /// </summary>
    public void onLine(string name)
    {
        if (name.Contains("loot1"))
        {
            onTheWay[0] += 1;
        }
        else if (name.Contains("loot2"))
        {
            onTheWay[1] += 1;
        }
        else if (name.Contains("loot3"))
        {
            onTheWay[2] += 1;
        }
        else if (name.Contains("loot4"))
        {
            onTheWay[3] += 1;
        }
    }
}
