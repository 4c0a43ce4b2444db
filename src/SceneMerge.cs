/*
 * Static front for Unity's SceneManager, used through a single SceneMerge instance. Stage numbers
 * come from the active scene's name with "Stage" removed. The SceneData asset's enabled entries
 * decide whether a name is a stage and which stage follows. Loading either goes straight to
 * SceneManager or runs as coroutines that skip scenes already loaded, and name lookups search the
 * loaded scenes and fall back to the active scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;

public class SceneMerge : Singleton<SceneMerge>
{
    /// <summary>
    /// Must be assigned, because the stage counting, stage check and next-stage queries read its
    /// entries.
    /// </summary>
    [SerializeField]
    private SceneData scenedata;

    [SerializeField]
    public List<string> loadscenes = new List<string>();

    private Dictionary<string, Scene> scenes = new Dictionary<string, Scene>();

    [SerializeField]
    public List<string> editorscenes = new List<string>();

    void Awake()
    {
        // Only an instance that CheckInstance accepts is renamed to SceneMerge.
        if (CheckInstance())
        {
            gameObject.name = "SceneMerge";
        }
    }

    public static void SceneInit()
    {
    }

    public static string GetActiveSceneName()
    {
        return SceneManager.GetActiveScene().name;
    }

    /// <summary>
    /// 現在のシーン番号を返す
    /// </summary>
    /// <returns></returns>
    public static int GetActiveSceneID()
    {
        var result = -1;
        string replacetext = GetActiveSceneName().Replace("Stage", string.Empty);
        // Stage03 becomes "03" and parses to 3; a name without a number, such as Home, gives -1.
        if (!int.TryParse(replacetext, out result))
            result = -1;
        return result;
    }

    public static string GetActiveSceneID(string addname)
    {
        return GetActiveSceneID(addname, null);
    }

    public static string GetActiveSceneID(string addname, string format)
    {
        string value = GetActiveSceneID().ToString();

        // With a format such as "d2", scene 3 becomes "03", which is then passed after addname to
        // PublicMethod.StringBuild.
        if (!string.IsNullOrEmpty(format))
        {
            value = GetActiveSceneID().ToString(format);
        }

        return PublicMethod.StringBuild(addname, value);
    }

    /// <summary>
    /// Stageの数を数える
    /// </summary>
    /// <returns></returns>
    public static int StageSceneCount()
    {
        return Instance._StageSceneCount();
    }

    /// <summary>
    /// 純粋なステージの数を数える
    /// </summary>
    /// <returns></returns>
    int _StageSceneCount()
    {
        // Counts every entry, enabled or not, whose name contains Stage but not 00: Stage00,
        // Stage01, Stage02 and Home give 2.
        return scenedata.SceneInfos.Count((stage) =>
        {
            return stage.name.Contains("Stage") && !stage.name.Contains("00");
        });
    }

    /// <summary>
    /// 次のステージが存在するかチェックする
    /// </summary>
    /// <returns></returns>
    public static string NextStageSceneName()
    {
        return Instance._NextStageSceneName();
    }

    string _NextStageSceneName()
    {
        var scene_no = GetActiveSceneID();

        if (scene_no == -1)
        {
            return "Home";
        }

        // The d2 format pads to two digits, so Stage03 leads to Stage04 and Stage09 leads to
        // Stage10.
        string nextsatge = "Stage" + (scene_no + 1).ToString("d2");

        var enebleinfo = scenedata.SceneInfos.Where(info => 
        {
            return info.iseneble;
        }).ToList();

        var count = enebleinfo.Count((info) =>
        {
            return info.name == nextsatge;
        });

        // Exactly one enabled entry must match; a disabled, missing or duplicated name returns
        // Home.
        if (count == 1)
        {
            return nextsatge;
        }
        else
        {
            return "Home";
        }
    }

    /// <summary>
    /// ステージであるかどうか
    /// </summary>
    /// <param name="scenename"></param>
    /// <returns></returns>
    public static bool IsStage(string scenename)
    {
        return Instance._IsStage(scenename);       
    }

    bool _IsStage(string scenename)
    {
        var enebleinfo = scenedata.SceneInfos.Where(info =>
        {
            return info.iseneble;
        }).ToList();

        var count = enebleinfo.Count((info) =>
        {
            return info.name == scenename;
        });

        // Any enabled name counts, whether it is a stage or not; a disabled or duplicated entry
        // gives false.
        return count == 1;
    }
    
    //--------------------------------------------------------------------

    /// <summary>
    /// シーン内の全てのルートオブジェクトを返す。
    /// </summary>
    /// <param name="scenename"></param>
    /// <returns></returns>
    public static List<GameObject> GetSceneRootObject(string scenename)
    {
        // A name that is not loaded resolves to the active scene, whose root objects are returned
        // instead.
        return Instance._GetScene(scenename).GetRootGameObjects().ToList();
    }

    public static T GetSceneRootObject<T>(string scenename) where T:MonoBehaviour
    {
        T obj = null;
        Scene targetscene = Instance._GetScene(scenename);

        List<GameObject> rootlist = targetscene.GetRootGameObjects().ToList();

        // Only root objects are checked, not their children; the first root carrying T is
        // returned, or null if none does.
        for(int i=0; i<rootlist.Count; i++)
        {
            obj = rootlist[i].GetComponent<T>();
            if (obj != null)
            {
                break;
            }
        }
        
        return obj;
    }

    /// <summary>
    /// シーンの読み込みを行う
    /// </summary>
    /// <param name="scenename"></param>
    public static void LoadLevel(string scenename)
    {
        LoadScene(scenename, LoadSceneMode.Single);
    }

    public static void LoadScene(string scenename, LoadSceneMode mode)
    {
        SceneManager.LoadScene(scenename, mode);
    }

    //後方互換
    public static void LoadLevel(string scenename, LoadSceneMode mode)
    {
        LoadScene(scenename, mode);
    }

    public static IEnumerator LoadLevelAsync(string scenename)
    {
        yield return LoadSceneAsync(scenename);
    }

    public static IEnumerator LoadSceneAsync(string scenename)
    {
        // An empty or null name skips loading and only waits one frame.
        if (!string.IsNullOrEmpty(scenename))
        {
            //シーンを読み込んで完全に読み込んでから遷移する
            yield return SceneManager.LoadSceneAsync(scenename, LoadSceneMode.Single);
        }

        yield return null;
    }

    /// <summary>
    /// 非同期処理でシーンを追加で読み込む
    /// </summary>
    /// <param name="scenename"></param>
    /// <returns></returns>
    public static Coroutine AddLoadSceneAsync(string scenename)
    {
        // Runs ILoadSceneAsync through CoroutineCommon.Start and returns the Coroutine, so callers
        // can yield on it until the additive load finishes.
        return CoroutineCommon.Start(Instance.ILoadSceneAsync(scenename, LoadSceneMode.Additive));
    }

    /// <summary>
    /// 非同期処理でシーンを読み込む
    /// </summary>
    /// <param name="scenename"></param>
    /// <returns></returns>
    public static Coroutine SingleLoadSceneAsync(string scenename)
    {
        return CoroutineCommon.Start(Instance.ILoadSceneAsync(scenename, LoadSceneMode.Single));
    }

    IEnumerator ILoadSceneAsync(string scenename, LoadSceneMode mode)
    {
        //ロードするシーンが存在していた場合ロードをやめる
        Scene scene = _GetScene(scenename);
        // Because _GetScene returns the active scene on a miss, a matching name means the scene is
        // already loaded; this also makes a Single load of the active scene do nothing.
        if (scene.name == scenename)
        {
            yield break;
        }

        AsyncOperation asyncscene = SceneManager.LoadSceneAsync(scenename, mode);
        yield return asyncscene;
    }

    /// <summary>
    /// シーンをアンロードする
    /// </summary>
    /// <param name="scenename"></param>
    /// <returns></returns>
    public static AsyncOperation UnloadSceneAsync(string scenename)
    {
        return SceneManager.UnloadSceneAsync(scenename);
    }

    /// <summary>
    /// シーンの参照を返す
    /// </summary>
    /// <param name="scenename"></param>
    /// <returns></returns>
    public static Scene GetScene(string scenename)
    {
        return Instance._GetScene(scenename);
    }

    private Scene _GetScene(string scenename)
    {
        int count = SceneManager.sceneCount;
        for (int i = 0; i < count; i++)
        {
            var scene = SceneManager.GetSceneAt(i);
            if (scene.name == scenename)
            {
                return scene;
            }
        }

        // On a miss the active scene is returned, so callers must compare scene.name to tell a
        // match from the fallback.
        return SceneManager.GetActiveScene();
    }
}
