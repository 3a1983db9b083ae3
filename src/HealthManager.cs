using UnityEngine;

public class HealthManager : MonoBehaviour
{
    [HideInInspector]
    public ShipEnemy shipEnemy;

    [HideInInspector]
    public CivilianBehaviour civilianBehaviour;

    public float health = 100;
    // Start is called before the first frame update
    void Start()
    {
        shipEnemy = GetComponent<ShipEnemy>();
        civilianBehaviour = GetComponent<CivilianBehaviour>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Health is reduced before notifying, so ShipEnemy receives the remaining health, not the
    /// damage. Nothing stops health going below zero.
    /// </summary>
    public void ApplyDamage(float damage, DamageManager.DamageType damageType)
    {
        health -= damage;
        if(shipEnemy)
            shipEnemy.getDamageCustom(health, damageType, false);
        if(civilianBehaviour)
            civilianBehaviour.CivilianHit();
    }
}
