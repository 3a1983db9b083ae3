using UnityEngine;

/// <summary>
/// ShipEnemy's Detector, a child of the enemy. It alerts the enemy when the player comes within
/// range, and passes an alert on to the other enemies within range.
/// </summary>
public class HitPoint : MonoBehaviour
{
    public float range;
    public bool canDetectPlayer;
    public bool canAlertOther;
    private ShipEnemy enemy;
    private Transform player;

    public void doDetect(float range, bool canDetectPlayer, bool canAlertOther)
    {
        this.range = range;
        this.canDetectPlayer = canDetectPlayer;
        this.canAlertOther = canAlertOther;
    }

    void Update()
    {
        if (!canDetectPlayer || !FindEnemy() || enemy.Dead || enemy.statusAlert())
        {
            return;
        }
        // ShipEnemy drops its alert every frame after the player's death; alerting it again each
        // frame would replay its alert sound every frame.
        if (GameSceneController.instance && GameSceneController.instance.isPlayerDied)
        {
            return;
        }
        if (!player)
        {
            GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
            if (!playerObj)
            {
                return;
            }
            player = playerObj.transform;
        }
        if (Vector3.Distance(transform.position, player.position) <= range)
        {
            enemy.CanAlert(true);
        }
    }

    /// <summary>
    /// Alerts the living enemies within range that are not alerted yet. CanAlert calls this again
    /// for each of them, and the alerted check ends that chain.
    /// </summary>
    public void alertOthers(bool value)
    {
        if (!value || !FindEnemy())
        {
            return;
        }
        ShipEnemy[] enemies = Object.FindObjectsOfType<ShipEnemy>();
        for (int i = 0; i < enemies.Length; i++)
        {
            ShipEnemy other = enemies[i];
            if (other == enemy || other.Dead || other.statusAlert())
            {
                continue;
            }
            if (Vector3.Distance(transform.position, other.transform.position) <= range)
            {
                other.CanAlert(true);
            }
        }
    }

    private bool FindEnemy()
    {
        if (!enemy)
        {
            enemy = GetComponentInParent<ShipEnemy>();
        }
        return enemy != null;
    }
}
