/*
 * When an object tagged triggerBall hits this collider, runs each action whose flag is set. These
 * are starting the UpDown movers on platform_rect objects in switchList, activating every object
 * in spawnList, and starting the conveyor con.
 */
using UnityEngine;

public class Switch : MonoBehaviour
{
    [Header("Switch")]
    public bool isSwitch;
    public GameObject[] switchList;

    [Header("Spawn")]
    public bool isSpawn;
    public GameObject[] spawnList;

    [Header("Conveyor")]
    public bool isPlay;
    public Conveyor con;

    void OnCollisionEnter(Collision other)
    {
        if (other.transform.tag == "triggerBall")
        {
            if (isSwitch == true)
            {
                Launch();
            }
            if (isSpawn == true)
            {
                Throw();
            }
            if(isPlay == true)
            {
                con.IsPlay = true;
            }
        }
    }

    void Launch()
    {
        for (int i = 0; i < switchList.Length; i++)
        {
            // Only objects tagged platform_rect are started, and any others in the list are
            // skipped.
            if (switchList[i].tag == "platform_rect")
                switchList[i].GetComponent<UpDown>().enabled = true;
        }
    }

    void Throw()
    {
        for (int i = 0; i < spawnList.Length; i++)
        {
            spawnList[i].SetActive(true);
        }
    }
}
