/*
 * Each physics step, stores this object's distance to target in distance for scoring to read.
 */
using UnityEngine;


    public class CheckDistance : MonoBehaviour
    {
        public GameObject target;
        public float distance;
        void Start()
        {
        }

    private void FixedUpdate()
    {

        distance = Vector3.Distance(transform.position, target.transform.position);

        }


}
