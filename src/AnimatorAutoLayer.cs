/*
 * Plays the configured Animator state each time the object is enabled when auto is set, or on
 * demand through Play.
 */
using UnityEngine;
/// <summary>
/// ゲームオブジェクトがActiveになったときに切り替える
/// </summary>
[RequireComponent( typeof( Animator ) )]
public class AnimatorAutoLayer : MonoBehaviour {

    [SerializeField]
    string state;
    [SerializeField]
    [HideInInspector]
    Animator animator;
    [SerializeField]
    bool auto = true; 
    void OnEnable()
    {
        // Fetched from this object only when not already serialized; Play uses the same reference.
        if( animator == null )
        {
            animator = gameObject.GetComponent<Animator>();
        }
        if( auto )
        {
            animator.Play( state );
        }
    }

    public void Play()
    {
        animator.Play( state );
    }
}
