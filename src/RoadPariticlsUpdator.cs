/*
 * Shows the listed objects only while they are within 80 units of the boat, rechecking at most
 * every 0.2 seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoadPariticlsUpdator : MonoBehaviour
{
    private static readonly float UPDATE_INTERVAL = 0.2f;
    private static readonly float SHOW_DISTANCE = 80f;

    [SerializeField]
    private List<Transform> list_;

    private float next_update_time_ = 0;

    void Awake()
    {
        // A first pass here sets visibility before the first frame.
        if (null == InGameMgr.inst_ || null == InGameMgr.inst_.boat) return;
        show_update();
    }

    void Update ()
    {
        // Update skips until the game managers exist; Awake skips until the boat exists.
        if (null == InGameMgr.inst_ || null == ObjectMgr.inst_.cam_script_) return;

        if (Time.time < next_update_time_) return;

        show_update();
    }

    void show_update()
    {
        next_update_time_ = Time.time + UPDATE_INTERVAL;

        Vector3 boat_pos = InGameMgr.inst_.boat.transform.position;
        Vector3 dist = Vector3.zero;
        foreach (Transform target in list_)
        {
            dist = boat_pos - target.position;

            // An object 79.9 units away stays shown and one 80 units away is hidden; SetActive is
            // called only when the state changes.
            if (SHOW_DISTANCE > dist.magnitude)
            {
                if (false == target.gameObject.activeSelf)
                    target.gameObject.SetActive(true);
            }
            else
            {
                if (true == target.gameObject.activeSelf)
                    target.gameObject.SetActive(false);
            }
        }
    }
}
