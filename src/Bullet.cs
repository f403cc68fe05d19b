/*
 * Launches a projectile along its local right axis. On its first collision or trigger contact, it
 * spawns an explosion and a hit effect at its position, asks the struck object to TakeDamage, and
 * destroys itself.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float MovementSpeed;
    public GameObject ShootEffectPrefab;
    public GameObject HitTargetPrefab;
    public float lifeTime;

    // Use this for initialization
    void Start()
    {
        //Shoot a bullet out
        GetComponent<Rigidbody>().velocity = transform.right * MovementSpeed;

        // The projectile removes itself after lifeTime seconds even if it never hits anything.
        Destroy(gameObject, lifeTime);
    }

    void OnCollisionEnter(Collision c)
    {
        Transform hitObject = c.transform;

        Explode(hitObject);
        // DontRequireReceiver lets the bullet hit objects that have no TakeDamage method without
        // raising an error.
        hitObject.SendMessage("TakeDamage", SendMessageOptions.DontRequireReceiver);
        //Effect
        GameObject InstantEffect = GameObject.Instantiate(HitTargetPrefab) as GameObject;
        InstantEffect.transform.position = transform.position;

        Destroy(InstantEffect, 1);
    }

    void OnTriggerEnter(Collider c)
    {
        Transform hitObject = c.transform;

        Explode(hitObject);
        hitObject.SendMessage("TakeDamage", SendMessageOptions.DontRequireReceiver);
        //Effect
        GameObject InstantEffect = GameObject.Instantiate(HitTargetPrefab) as GameObject;
        InstantEffect.transform.position = transform.position;

        Destroy(InstantEffect, 1);
    }

    void Explode(Transform hitObject)
    {
        //do a sound effect
        GameObject explosion = GameObject.Instantiate(ShootEffectPrefab) as GameObject;
        explosion.transform.position = transform.position;

        // Unity defers Destroy to the end of the frame, so the caller can still read
        // transform.position afterwards to place the hit effect.
        Destroy(gameObject);
        Destroy(explosion, 1);
    }
}
