// Stand-in for the FPS kit classes ShipEnemy uses: body removal, the player walker, arrows,
// one-shot positional audio, and the game, level and weapon singletons.
using UnityEngine;

public class RemoveBody : MonoBehaviour
{
    public float bodyStayTime = 5;
    float elapsed;

    void OnEnable()
    {
        elapsed = 0;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed >= bodyStayTime)
        {
            Destroy(gameObject);
            enabled = false;
        }
    }
}

public class FPSRigidBodyWalker : MonoBehaviour
{
    public CapsuleCollider capsule;
}

public class ArrowObject : MonoBehaviour
{
    public Rigidbody myRigidbody;
    public BoxCollider myBoxCol;
    public bool falling;
}

public static class PlayAudioAtPos
{
    public static AudioSource PlayClipAt(AudioClip clip, Vector3 pos, float volume, float minPitch, float maxPitch, float minDistance, float maxDistance)
    {
        GameObject obj = new GameObject("One shot audio");
        obj.transform.position = pos;
        AudioSource source = obj.AddComponent<AudioSource>();
        source.volume = volume;
        source.pitch = Random.Range(minPitch, maxPitch);
        source.minDistance = minDistance;
        source.maxDistance = maxDistance;
        source.PlayOneShot(clip);
        Object.Destroy(obj, 2);
        return source;
    }
}

public class GameController : MonoBehaviour
{
    public static GameController instance;
    public GameObject fpsPlayer;

    void Awake()
    {
        instance = this;
    }
}

public class LevelController : MonoBehaviour
{
    public static LevelController instance;

    void Awake()
    {
        instance = this;
    }

    public void EnemyKilled(Transform enemy, string bodyPartTag, int weapon, bool isExplosion)
    {
    }
}

public class PlayerWeapons : MonoBehaviour
{
    public static PlayerWeapons instance;
    public int currentWeapon;

    void Awake()
    {
        instance = this;
    }
}
