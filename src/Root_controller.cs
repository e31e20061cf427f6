using UnityEngine;

/// <summary>
/// Sits on the root of each level chunk; Camera_controller places the next chunk lenght units on.
/// </summary>
public class Root_controller : MonoBehaviour
{
    public float lenght;

    public void destroy()
    {
        Destroy(gameObject);
    }
}
