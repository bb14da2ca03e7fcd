/*
 * Each frame sets the x and y scale independently to a random 100% to 110% of the starting scale,
 * giving a flicker; z keeps its current value.
 */
using UnityEngine;

public class FlamesShaking : MonoBehaviour
{
    Vector3 initialScale;
    float minVar = 1f;
    float maxVar = 1.1f;

    private void Start()
    {
        this.initialScale = this.transform.localScale;
    }

    void Update()
    {
        Vector3 scale = this.transform.localScale;
        scale.x = this.initialScale.x * Random.Range(this.minVar, this.maxVar);
        scale.y = this.initialScale.y * Random.Range(this.minVar, this.maxVar);
        this.transform.localScale = scale;
    }
}
