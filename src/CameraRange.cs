using UnityEngine;

public  class CameraRange : MonoBehaviour {

#if UNITY_EDITOR
    public void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        float width = UnityUtility.GetScreenWidthByCamera();
        float height = UnityUtility.GetScreenHeightByCamera();
        Vector3 topright = new Vector3(width.half() , height.half(),0f);
        Vector3[] poslist = new Vector3[]
        {
            topright,
            topright - new Vector3(width , 0f,0f),
            topright - new Vector3(width , height,0f),
            new Vector3(width.half() ,height.half() - height ,0f),
            topright
        };
        for (int i = 0; i < poslist.Length - 1; i++)
        {
            Debug.DrawLine( poslist[ i ] + transform.position, poslist[ i + 1 ] + transform.position, Color.red );
        }
    }
#endif
}
