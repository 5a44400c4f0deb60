using UnityEngine;

public abstract class Collectable : MonoBehaviour 
{
    public AudioClip collectedSfx;      // 아이템 획득시 효과음

    /// <summary>
    /// Trigger events in 2D need a Rigidbody2D on at least one of the colliders, so one is added
    /// when the prefab lacks it.
    /// </summary>
    private void Start()
    {
        Rigidbody2D rigidbody2D = GetComponent<Rigidbody2D>();
        Collider2D collider2D = GetComponent<Collider2D>();
        
        // 강체가 없는경우, 강체추가
        if (rigidbody2D == null)
        {
            rigidbody2D = gameObject.AddComponent<Rigidbody2D>();
        }

        // 콜라이더가 없는경우, 원형 콜라이더 추가
        if (collider2D == null)
        {
            collider2D = gameObject.AddComponent<CircleCollider2D>();
        }

        // 아이템의 운동온 컨트롤됨
        rigidbody2D.isKinematic = true;
        // 관통
        collider2D.isTrigger = true;
    }

    /// <summary>
    /// Only objects tagged "Player" collect the item; anything else passes through.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        // 충돌된 객체가 Player
        if (other.CompareTag("Player"))
        {
            // 획득한 효과음을 다른 객체를 통해 재생 [객체 파괴에 의해 소리 파괴 방지]
            SoundManager.PlaySfx(collectedSfx,1f);

            Collected();
        }
    }

    // Collectable을 상속받은 클래스는 자신만의 Collected를 구현해야한다.
    public abstract void Collected();

    // Collectable을 상속받은 클래스는 자신만의 Reset을 구현해야한다.
    public abstract void Reset();

}
