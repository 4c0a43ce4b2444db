/*
 * Each frame, in edit mode too, copies fillamount (0 to 1) onto the attached UISprite's
 * fillAmount.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
[ExecuteInEditMode]
public class AnimatedFillAmount : MonoBehaviour
{

    UISprite uisprite;
    [Range(0.0f,1.0f)]
    public float fillamount = 1.0f;



    void OnEnable()
    {
        uisprite = this.GetComponent<UISprite>();
        LateUpdate();
    }

    void LateUpdate()
    {
        uisprite.fillAmount = fillamount;
    }
}
