/*
 * Applies a collected item's effect according to its type and adds its value to the score. It then
 * spawns an optional particle burst and points popup and deactivates the item. One-shot types set
 * Used, so Reset leaves them hidden, while coins and food reappear.
 */
using UnityEngine;

public class Items :  Collectable  {

	public enum Type {Coin = 0, Cape, Life, Poison, SuperWeapon, Food};
	public GameObject particlesPrefab;
    public GameObject getPointPrefeb;
	public Type type;		//아이템의 종류
    public int value = 10;
	public Weapon weapon;
	public bool Used; 
	public override void Collected() {

		switch(type) {
            case Type.Coin:
                // Integer division: value 10 adds one coin to both the run count and the wallet,
                // and value 15 also adds only one.
                GameManager.Game.CoinCollect += value/10;
                GameManager.Game.CoinForWallet += value / 10;
                GameManager.Game.CoinCollectAnim();
                MissionManager.instance.MissionProgress();
			break;
            case Type.Cape:
                // These cases overwrite value on the component, which fixes the score given: the
                // cape gives 100 and the others give 0.
                value = 100;
				GameManager.Game.Player.InvincibleByCape();
				Used = true;
			break;
			case Type.Life:      
                value = 0;
				GameManager.Game.Player.AwardExtraLife();
				Used = true;
			break;

            case Type.Poison:     
                value = 0;
                GameManager.Game.Player.Poisoned();
                Used = true;
            break;
            case Type.SuperWeapon:
                value = 0;
                weapon.OnPower();
                Used = true;
                break;
            case Type.Food:
                GameManager.Game.FoodCollect++;
                MissionManager.instance.MissionProgress();
                break;

		}
        GameManager.Game.GetScore += value;

        
		if(particlesPrefab!=null) {	//폭발효과가 있을 경우 폭발시키고, 2초후 제거
			GameObject particles = Instantiate(particlesPrefab, transform.position, Quaternion.identity);
			particles.transform.parent = transform.parent;
			Destroy(particles, 2);			
            // The popup needs both prefabs and a positive value, so zero-value items show
            // particles only. PointGet reads the value before its Start runs.
            if (value > 0)
            {
                GameObject getPoint = Instantiate(getPointPrefeb, transform.position, transform.rotation);
                getPoint.transform.parent = transform.parent;
                getPoint.GetComponent<PointGet>().value = value;
                Destroy(getPoint, 1);
            }
		}
		
		gameObject.SetActive(false);
	}
	public override void Reset() {	//아이템을 리셋시킬때 호출, 단 먹은 아이템은 리셋제외		
		if(!Used) {
			gameObject.SetActive(true);
		}
	}
}
