using UnityEngine;

public class HitDetector : MonoBehaviour
{
    public HealthManager parent;

    // Start is called before the first frame update
    void Start()
    {
        parent = GetComponentInParent<HealthManager>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Hits on a body part with no HealthManager above it are dropped without any effect.
    /// </summary>
    public void ApplyDamage(float damageAmount, DamageManager.DamageType damageType)
    {
        if(parent)
            parent.ApplyDamage(damageAmount, damageType);
    }
}
