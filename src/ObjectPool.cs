/*
 * Keeps pooled objects as children of its own transform; IAllRemove destroys them all.
 */
using System.Collections;

public class ObjectPool : Singleton<ObjectPool>
{
    public IEnumerator IAllRemove()
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
        yield return null;
    }
}
