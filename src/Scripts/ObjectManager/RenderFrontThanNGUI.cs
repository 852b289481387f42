/*
 * Sets this object's material render queue to rQueue, 4000 by default, at Start.
 */
using UnityEngine;

public class RenderFrontThanNGUI : MonoBehaviour
{
    [SerializeField]
    private int rQueue = 4000;

    void Start()
    {
        renderer.material.renderQueue = rQueue;
    }
}
