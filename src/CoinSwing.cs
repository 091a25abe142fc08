using UnityEngine;

/// <summary>
/// A coin placed in the level; GameManager counts them for the mission.
/// </summary>
public class CoinSwing : MonoBehaviour {
}
