/*
 * Plays the ParticleSystem each time the component is enabled, falling back to one on the same
 * GameObject. ExecuteInEditMode makes this also run in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParticleBuffer : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem self;
    [SerializeField]
    private float time;
    private void Awake()
    {
        if (self == null) self = gameObject.GetComponent<ParticleSystem>();
    }
    private void OnEnable()
    {
        if (self != null) self.Play();
    }

    private void OnDisable()
    {
        if (self != null)
        {
        }
    }
}
