using UnityEngine;

/// <summary>
/// On an enemy's dead replacement. ShipEnemy gives bodyMesh the texture the living body had.
/// </summary>
public class RagdolSettings : MonoBehaviour
{
    public SkinnedMeshRenderer bodyMesh;
}
