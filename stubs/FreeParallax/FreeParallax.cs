// Stand-in for the FreeParallax scrolling-background asset: its layers scroll by Speed each
// second. Not the asset: there are no layers to draw, so the object itself moves.
using UnityEngine;

public class FreeParallax : MonoBehaviour
{
    public float Speed;

    private void Update()
    {
        transform.position += Vector3.right * Speed * Time.deltaTime;
    }
}
