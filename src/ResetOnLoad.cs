/*
 * At start, zeroes the attached rigidbody's velocity and freezes its position and rotation. A
 * coroutine then restores the earlier constraints after a tenth of a second, so the body holds
 * still briefly before physics moves it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResetOnLoad : MonoBehaviour
{
    RigidbodyConstraints oldConstraints;
    Rigidbody rigidbody;

    private void Start()
    {
        rigidbody = GetComponent<Rigidbody>();
        if(rigidbody != null)
        {
            oldConstraints = rigidbody.constraints;
            rigidbody.velocity = Vector3.zero;
            rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
            StartCoroutine(ReEnable(0.1f));
        }
    }

    IEnumerator ReEnable(float delay)
    {
        yield return new WaitForSeconds(delay);
        rigidbody.constraints = oldConstraints;
    }
}
