/*
 * A MonoBehaviour whose Start and Update bodies are empty, so it does nothing each frame.
 */
using UnityEngine;

public class QnHeyzap : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }   
}
