using UnityEngine;

/// <summary>
/// How long the power-up it sits on lasts, in seconds.
/// </summary>
public class BuffDuration : MonoBehaviour
{
    public float buffDuration;
}
