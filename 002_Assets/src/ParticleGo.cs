/*
 * Moves a particle effect toward a target and destroys it after arrival. InitializeAt resets sizes
 * and positions and starts both particle systems. Update then moves the object 2.9 units per
 * second toward the target in x and y only, and grows its start size by 0.4 per second. Every 0.15
 * s it checks the distance. When the distance is under 0.05 or larger than at the last check, the
 * object stops and destroys itself 1 s later. CreateParticle instantiates prefab objs[id] under
 * parent and initializes it.
 */
using System.Collections;
using UnityEngine;

public class ParticleGo : MonoBehaviour
{
    public Transform target;
    public ParticleSystem myChild;
    bool activated;
    float nextDistance;
    float lastDistance;
    float dist;
    Vector3 tPos;

    public GameObject[] objs;

    public Transform parent;

    public void InitializeAt(Vector3 pos)
    {
        GetComponent<ParticleSystem>().startSize = 0.2f;
        myChild.Clear();
        myChild.startSize = 0.2f;
        myChild.transform.position = pos;
        myChild.Play();

        transform.position = pos;  
        startPlay();
    }

    void startPlay()
    {
        // A large starting value so the first distance check can't count as moving away.
        lastDistance = 1000;
        activated = true;
        GetComponent<ParticleSystem>().Play();
    }
    void Update()
    {
        if (activated)
        {
            if (nextDistance < Time.time)
            {
                nextDistance = Time.time + 0.15f;
                dist = Vector3.Distance(target.position, transform.position);

                if (dist < 0.05f || lastDistance < dist)
                {
                    activated = false;
                    StartCoroutine(deactive());
                }
                lastDistance = dist;
            }

            tPos = (target.position - transform.position).normalized;
            tPos.z = 0;
            transform.position += tPos * Time.deltaTime * 2.9f;
            GetComponent<ParticleSystem>().startSize += Time.deltaTime * 0.4f;
        }
    }
    IEnumerator deactive()
    {
        yield return new WaitForSeconds(1.0f);
        Destroy(gameObject);
    }

    public void CreateParticle(int id, Vector3 pos)
    {
        GameObject part = (GameObject)Instantiate(objs[id], pos, objs[id].transform.rotation);
        part.transform.parent = parent;
        part.transform.position = pos;
        part.transform.localScale = objs[id].transform.localScale;

        part.GetComponent<ParticleGo>().InitializeAt(pos);
    }
}
