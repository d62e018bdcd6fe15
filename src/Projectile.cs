using UnityEngine;

/// <summary>
/// The enemies' projectile; GameManager.DestroyAllProjectiles clears it with the pet's.
/// </summary>
public class Projectile : MonoBehaviour
{
}
