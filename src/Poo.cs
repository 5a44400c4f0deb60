/*
 * Fires a rightward projectile that reacts to what it hits and then removes itself. Start sets its
 * velocity once and subscribes to the static PlayerControl.clearPoo event, so a player-side clear
 * can destroy every live shot. OnDestroy unsubscribes, whatever caused the destruction.
 * OnCollisionEnter2D chooses a reaction first by layer and then by tag. It always ends by
 * destroying the projectile, and leaving the camera view destroys it too.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Poo : MonoBehaviour
{ 
    public float speed = 5f;
    public GameObject impactParticles;
    public AudioClip impactSfx;

    /// <summary>
    /// Layer index looked up once in Start and compared with the hit object's layer on each
    /// collision.
    /// </summary>
    int enemyLayer;

    void Start()
    {
        enemyLayer = LayerMask.NameToLayer("Enemy");

        Rigidbody2D rb = gameObject.GetComponent<Rigidbody2D>();
        // Set only once, so the shot keeps this direction: with speed 5 the Vector3 (5,0,0)
        // becomes a 2D velocity of (5,0).
        rb.velocity = Vector3.right * speed;

        PlayerControl.clearPoo += CleanThisObject;
    }

    void OnDestroy()
    {
        // Without this, the static event would keep a reference to this destroyed component and
        // call it again at the next clear.
        PlayerControl.clearPoo -= CleanThisObject;
    }

    void CleanThisObject()
    {
        Destroy(gameObject);
    }

    void OnCollisionEnter2D (Collision2D coll)
    {
        // Remember to always target the game object, otherwise you will just collide with an invisible 2D circle
        if ( coll.gameObject.layer == enemyLayer)
        {
            if ( coll.gameObject.CompareTag("Boss") ) // if hit a boss
            {
                BossControl bossControl = coll.gameObject.GetComponent<BossControl>();
                if (bossControl != null)
                {
                    bossControl.Attacked();

                    if (impactParticles != null)
                    {
                        GameObject particleRef = Instantiate(impactParticles, transform.position, Quaternion.identity);
                        // Parenting keeps the burst moving with the boss, and the 2 second Destroy
                        // removes it either way.
                        particleRef.transform.parent = coll.transform;
                        Destroy(particleRef, 2f);
                    }
                }
            }
            else if ( coll.gameObject.CompareTag("Tete") ) // if hit a tete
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
                if (enemyControl != null)
                {
                    // A masked enemy survives the hit and only shows particles, but the shot is
                    // still destroyed below.
                    if (!enemyControl.maskOn)
                    {
                        enemyControl.OnKilled();
                    }
                    else if (impactParticles != null)
                    {
                        GameObject particleRef = Instantiate(impactParticles, transform.position, Quaternion.identity);
                        Destroy(particleRef, 2f);
                    }
                }
            }
        }
        else
        {
            if (impactParticles != null)
            {
                GameObject particleRef = Instantiate(impactParticles, transform.position, Quaternion.identity);
                // movingTile cannot be parent of particleRef, so no explosion sound as it is disabled upon parent's disabled
                if ( !coll.gameObject.CompareTag("MovingTile") )
                {
                    particleRef.transform.parent = coll.transform;
                }
                Destroy(particleRef, 2f);
            }

            SoundManager.PlaySfx(impactSfx, 1f);
        }
        // Reached on every branch, so each collision ends the shot whatever it struck.
        Destroy(gameObject);
    }

    void OnBecameInvisible()
    {
        Destroy(gameObject);
    }
}
