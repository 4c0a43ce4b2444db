/*
 * Every frame, copies the color of the copy renderer onto self, so self follows any color change
 * made to copy.
 */
using UnityEngine;

public class SpriteColorCopy : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer self;
    [SerializeField]
    private SpriteRenderer copy;

    private void Update()
    {
        if (self != null)
        {
            self.color = copy.color;
        }
    }
}
