/*
 * A faster rightward shot that uses a trigger instead of a collision, so it passes through what it
 * touches. It is removed only when it leaves view or when PlayerControl.clearPoo fires.
 * OnTriggerEnter2D damages bosses, kills ordinary enemies and tells moving tiles they were hit.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Superpoo : MonoBehaviour
{
    public float speed = 10f;
    public GameObject impactParticles;
    public AudioClip impactSfx;

    int enemyLayer;

    void Start()
    { 
        // NameToLayer returns -1 if no layer is named Enemy, and then no object would match.
        enemyLayer = LayerMask.NameToLayer("Enemy");

        Rigidbody2D rb = gameObject.GetComponent<Rigidbody2D>();
        rb.velocity = Vector3.right * speed;

        PlayerControl.clearPoo += CleanThisObject;
    }

    void OnDestroy()
    {
        PlayerControl.clearPoo -= CleanThisObject;
    }

    void CleanThisObject()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Nothing here destroys this object, so one shot can hit several targets in its path. Triggers
    /// on other layers or tags get no reaction.
    /// </summary>
    void OnTriggerEnter2D(Collider2D coll)
    {
        // Remember to always target the game object, otherwise you will just collide with an invisible 2D circle
        if (coll.gameObject.layer == enemyLayer)
        {
            if (coll.gameObject.CompareTag("Boss")) // if hit a boss
            {
                BossControl bossControl = coll.gameObject.GetComponent<BossControl>();
                if (bossControl != null)
                {
                    bossControl.Attacked();

                    GameObject particleRef = Instantiate(impactParticles, transform.position, Quaternion.identity);
                    particleRef.transform.parent = coll.transform;
                    Destroy(particleRef, 2f);
                }
            }
            else if (coll.gameObject.CompareTag("Tete")) // if hit a tete
            {
                if (impactParticles != null)
                {
                    GameObject particleRef = Instantiate(impactParticles, transform.position, Quaternion.identity);
                    Destroy(particleRef, 2f);
                }

                SoundManager.PlaySfx(impactSfx, 1f);
            }
            else // other enemies
            {
                EnemyControl enemyControl = coll.gameObject.GetComponent<EnemyControl>();
                // Unlike Poo, maskOn is not checked here, so every plain enemy struck is killed.
                enemyControl.OnKilled();
            }
        }
        else if (coll.gameObject.CompareTag("MovingTile"))
        {
            GameObject particleRef = Instantiate(impactParticles, transform.position, Quaternion.identity);
            Destroy(particleRef, 2f);

            coll.GetComponent<MovingTile>().HitBySuperPoo();
        }
    }

    void OnBecameInvisible()
    {
        Destroy(gameObject);
    }
}
