/*
 * IsActive extension overloads on GameObject. One sets the active state; the other reads
 * activeSelf, which ignores whether the parents are active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameObjectExtention
{
    public static void IsActive(this GameObject self, bool isactive)
    {
        self.SetActive(isactive);
    }

    public static bool IsActive(this GameObject self)
    {
        return self.activeSelf;
    }
}
