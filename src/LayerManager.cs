using UnityEngine;

/// <summary>
/// Layer masks for the scene, read by the scripts through GameManager.Instance.LayerManager.
/// </summary>
public class LayerManager : MonoBehaviour
{
    public LayerMask Enemylayer;
    public LayerMask WallLayer;
    public LayerMask GroundLayer;
    public LayerMask BackWallLayer;
    public LayerMask BallLayer;
    public LayerMask BulletLayer;
    public LayerMask Grid;
}
