/*
 * Generic lazy singleton base for MonoBehaviours: the first read of mInstance looks for an
 * existing T in the scene and caches it, and otherwise creates a new GameObject carrying T that
 * survives scene loads. Finding several instances logs an error, destroys all of them and falls
 * through to creating a fresh one.
 */
using UnityEngine;
public class Singleton<T> : MonoBehaviour where T:Singleton<T>
{
    static T _mInstance;//应当初期化为NULL
    /// <summary>
    /// 单列模式
    /// </summary>
    protected static Singleton<T> mInstance
    {
        get
        {
            // Unity's overloaded bool check also treats a destroyed instance as missing, so a new
            // lookup runs.
            if(!_mInstance)//实例不存在的时候，去加载对象
            {
                //得到这么类型所有的物体
                //虽然是单例，场景中可能有多个这么正在的物体
                T[] ts = FindObjectsOfType(typeof(T)) as T[];

                if(ts.Length!=0)//场景中已经有对象了
                {
                    if(ts.Length==1)//场景中只有一个对象
                    {
                        // A found instance is renamed but not marked DontDestroyOnLoad.
                        _mInstance = ts[0];
                        //规范物体名
                        _mInstance.gameObject.name = typeof(T).Name;

                        return _mInstance;
                    }
                    else
                    {
                        Debug.LogError("You have more than one "+typeof(T).Name+ " in the scene. You only need 1, it's a singleton!");
                        //删除多余的物体
                        foreach(T t in ts)
                        {
                            Destroy(t.gameObject);
                        }
                    }

                }

                //场景中没有这个单例的对象，就新创建一个
                GameObject go = new GameObject(typeof(T).Name, new System.Type[] { typeof(T) });
                _mInstance = go.GetComponent<T>();

                //场景切换的时候不要销毁这个对象
                DontDestroyOnLoad(go);

            }
            return _mInstance;
        }
        set
        {
            _mInstance = value as T;
        }
    }

}
