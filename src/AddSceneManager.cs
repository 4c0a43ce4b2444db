/*
 * Loads scenes additively through a singleton. Add() loads the inspector list and Add(name) loads
 * one scene; each skips loading when a matching scene is already open. The work runs as a
 * coroutine on the instance, and callers can yield the returned Coroutine to wait until it
 * finishes. With auto set, the list is loaded from Awake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class AddSceneManager : Singleton<AddSceneManager> {
    [SerializeField]
    bool auto;
    [SerializeField]
    List<string> loadscenes = new List<string>();
    void Awake()
    {
        #region NGUIRoos連携
        if( CheckInstance() )
        {
            gameObject.name = "AddSceneManager";
        }
        #endregion
        if (auto)
        {
            Add();
        }
    }

    /// <summary>
    /// シーンを追加でロードする
    /// </summary>
    public static Coroutine Add()
    {
        return Instance._Add();
    }
    public static Coroutine Add(string scenename)
    {
        return Instance._Add(scenename);
    }

     Coroutine _Add()
    {
        return StartCoroutine(IAddScene());
    }
     Coroutine _Add(string scenename)
    {
        return StartCoroutine(IAddScene(scenename));
    }
    IEnumerator IAddScene()
    {
        // Checks open scenes one per frame. If any name from loadscenes is already open, nothing
        // from the list is loaded.
        var scenecount = SceneManager.sceneCount;
        bool isloaded = false;
        for (int i = 0; i < scenecount; i++)
        {
            var editscene = SceneManager.GetSceneAt(i);
            if (loadscenes.Count(loadscene => loadscene == editscene.name) > 0)
            {
                isloaded = true;
                yield break;
            }
            yield return null;
        }

        if (isloaded)
        {
            yield break;
        }

        // Scenes load in list order, each waiting until the previous one has finished; an empty
        // list loads nothing.
        for (int i = 0; i < loadscenes.Count; i++)
        {
            var loadscenename = loadscenes[i];
            var asyncscene = SceneManager.LoadSceneAsync(loadscenename, LoadSceneMode.Additive);
            yield return new WaitWhile(() => asyncscene.isDone == false);
        }

        yield return null;
    }

    IEnumerator IAddScene(string scenename)
    {
        var scenecount = SceneManager.sceneCount;
        bool isloaded = false;
        for (int i = 0; i < scenecount; i++)
        {
            var editscene = SceneManager.GetSceneAt(i);
            if (scenename == editscene.name)
            {
                isloaded = true;
                yield break;
            }
            yield return null;
        }

        if (isloaded)
        {
            yield break;
        }

        // Same check-then-load flow for a single name, so a scene that is already open is not
        // loaded again.
        var asyncscene = SceneManager.LoadSceneAsync(scenename, LoadSceneMode.Additive);
        yield return new WaitWhile(() => asyncscene.isDone == false);
        yield return null;
    }
}
