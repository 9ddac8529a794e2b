/*
 * Loads prefabs and scenes from asset bundles through ResourceManager, instantiates them and hands
 * the results to callbacks asynchronously. A lazily created singleton keeps separate lists of live
 * UI objects, UI effects, model effects and models. Each Get method adds its instance to one list,
 * and the matching Destroy method removes it before destroying it. Bundle names for models, model
 * effects and scenes are built from ids padded to four digits, and only one scene bundle is kept
 * loaded at a time.
 */
using UnityEngine;
using VR.RB;
using System;
using System.Collections.Generic;

public class ResFactory {

    static ResFactory s_instance = null;
    AssetBundle sceneBundle;

    List<GameObject> effectsList = new List<GameObject>();              //模型特效实体对象列表
    List<GameObject> uieffectsList = new List<GameObject>();            //UI特效实体对象列表
    List<GameObject> modelList = new List<GameObject>();                //模型实体对象列表
    List<GameObject> uiList = new List<GameObject>();                //界面UI实体对象列表

    /// <summary>
    /// Set and cleared together with sceneBundle, so LoadScene can tell whether the wanted scene
    /// bundle is already loaded.
    /// </summary>
    string loadedSceneBundleName=string.Empty;

    /// <summary>
    /// Holds the names requested through the two-argument GetUI, each recorded once in the case
    /// given; this class only adds to it.
    /// </summary>
    List<string> curLoadUIList = new List<string>();

    public List<string> CurLoadUIList
    {
        get { return curLoadUIList; }
        set { curLoadUIList = value; }
    }

    public static ResFactory Instance()
    {
        if (s_instance == null)
        {
            s_instance = new ResFactory();
        }
        return s_instance;
    }
    //销毁游戏场景里的实体对象
    public void DestroyObject(GameObject obj)
    {
        GameObject.Destroy(obj);
    }

    //获取UI实体对象
    public void GetUI(string name, System.Action<GameObject> callBack)
    {
        if (!string.IsNullOrEmpty(name))
        {
            if (!curLoadUIList.Contains(name))
                curLoadUIList.Add(name);
        }
        // The list keeps the name as given, but the lookup uses its lower-case form, so "MainPage"
        // is recorded as "MainPage" and loaded as "mainpage".
        GetUI(name.ToLower(), null, callBack);
    }


    public void GetUI(string name, Transform parent, System.Action<GameObject> callBack)
    {
        // Uses name as both the bundle name and the asset name. The callback gets null when the
        // asset did not load, and it is called without a null check, so it must be supplied.
        Action<UnityEngine.Object> onAssetLoaded = delegate(UnityEngine.Object asset)
        {
            GameObject obj = null;
            if (asset != null)
            {
                GameObject go = (GameObject)asset;
                obj = GameObject.Instantiate(go) as GameObject;
                // With worldPositionStays false, the prefab's local position, rotation and scale
                // are kept under the new parent; a null parent leaves the object at the scene
                // root.
                obj.transform.SetParent(parent, false);
                uiList.Add(obj);
            }
            callBack(obj);
        };
        ResourceManager.Instance().GetAssetBundleAsset(name, name, onAssetLoaded);
    }

    //销毁UI实体对象
    public void DestroyUI(GameObject obj)
    {
        // Removing an untracked object does nothing, and the object is destroyed anyway.
        uiList.Remove(obj);

        DestroyObject(obj);
    }

    //获取特效资源
    protected void GetEffectObj(string effname, System.Action<GameObject> callBack)
    {

        // Instances made here are not tracked; GetUIEffect and both GetEffect overloads add them
        // to their own lists.
        Action<UnityEngine.Object> onAssetLoaded = delegate(UnityEngine.Object asset)
        {
            GameObject effectobj = null;
            if (asset != null)
            {
                effectobj = (GameObject)GameObject.Instantiate(asset);
            }
            if (callBack != null)
            {
                callBack(effectobj);
            }
        };

        ResourceManager.Instance().GetAssetBundleAsset(effname, effname, onAssetLoaded);
    }

    //获取UI特效实体对象
    public void GetUIEffect(string effname, System.Action<GameObject> callBack)
    {
        System.Action<GameObject> onEffectLoaded = delegate(GameObject effect)
        {
            if (effect != null)
            {
                uieffectsList.Add(effect);
            }
            if (callBack != null)
            {
                callBack(effect);
            }
        };

        GetEffectObj(effname, onEffectLoaded);
    }
    //销毁UI特效实体对象
    public void DestroyUIEffect(GameObject obj)
    {
        uieffectsList.Remove(obj);

        DestroyObject(obj);
    }
    //销毁所有UI特效实体对象
    public void DestroyAllUIEffect()
    {
        // Object.Destroy is deferred to the end of the frame, so every entry is still a valid
        // reference while the loop runs, and the list is cleared afterwards.
        for (int i = 0; i < uieffectsList.Count; ++i)
        {
            DestroyObject(uieffectsList[i]);
        }
        uieffectsList.Clear();
    }

    //获取模型特效实体对象
    public void GetEffect(int modelid, string type, int typeid, int effectid, Action<GameObject> callBack)
    {
        // For example, modelid 7, type "atk", typeid 2 and effectid 3 give
        // "effect_model0007atk2_3"; ids above 9999 print all their digits.
        string effname = string.Format("effect_model{0:0000}{1}{2}_{3}", modelid, type, typeid, effectid);
        Action<GameObject> onEffectLoaded = delegate(GameObject effect)
        {
            if (effect != null)
            {
                effectsList.Add(effect);
            }
            if (callBack != null)
            {
                callBack(effect);
            }
        };
        GetEffectObj(effname, onEffectLoaded);
    }

    //获取模型特效实体对象
    public void GetEffect(string effname, Action<GameObject> callBack)
    {
        Action<GameObject> onEffectLoaded = delegate (GameObject effect)
        {
            if (effect != null)
            {
                effectsList.Add(effect);
            }
            if (callBack != null)
            {
                callBack(effect);
            }
        };
        GetEffectObj(effname, onEffectLoaded);
    }


    //销毁模型特效实体对象
    public void DestroyEffect(GameObject obj)
    {
        effectsList.Remove(obj);

        DestroyObject(obj);
    }
    //销毁所有模型特效实体对象
    public void DestroyAllEffect()
    {
        for (int i = 0; i < effectsList.Count; ++i)
        {
            DestroyObject(effectsList[i]);
        }
        effectsList.Clear();
    }

    //获取模型实体对象
    public void GetModel(int modelid, Action<GameObject> callBack)
    {
        // For example, modelid 42 gives "model0042", which is used as both the bundle name and the
        // asset name.
        string modelname = string.Format("model{0:0000}", modelid);
        Action<UnityEngine.Object> onAssetLoaded = delegate(UnityEngine.Object asset)
        {
            GameObject obj = null;
            if (asset != null)
            {
                obj = (GameObject)GameObject.Instantiate(asset);
                modelList.Add(obj);
            }
            callBack(obj);

        };
        ResourceManager.Instance().GetAssetBundleAsset(modelname, modelname, onAssetLoaded);
    }

    //销毁模型实体对象
    public void DestroyModel(GameObject obj)
    {
        modelList.Remove(obj);

        DestroyObject(obj);
    }
    //读取游戏场景
    public void LoadScene(int sceneid, Action<string> callBack)
    {
        string bundleName = string.Format("scene{0:0000}", sceneid);
        // When the same bundle is already held, the callback runs and the scene loads at once,
        // with no bundle request.
        if(sceneBundle!=null && loadedSceneBundleName==bundleName){
            if(callBack!=null){
                callBack(bundleName);
            }
            Application.LoadLevel(bundleName);
        }
        else{
            Action<AssetBundle> onBundleLoaded = delegate(AssetBundle assetBundle)
            {
                // A failed bundle load returns without a word: the callback never runs and the
                // current scene stays.
                if(assetBundle==null){
                    return;
                }
                if(sceneBundle!=null){
                    // Unload(false) frees the old bundle but keeps objects already loaded from it.
                    sceneBundle.Unload(false);
                    sceneBundle=null;
                    loadedSceneBundleName=string.Empty;
                }
                sceneBundle=assetBundle;
                loadedSceneBundleName=bundleName;
                sceneBundle.LoadAllAssets();
                // The callback runs before LoadLevel. The scene is loaded by the bundle name, so
                // the scene inside must carry that name; for example, sceneid 3 loads "scene0003".
                if(callBack!=null){
                    callBack(bundleName);
                }
                Application.LoadLevel(bundleName);
            };

            ResourceManager.Instance().GetAssetBundle(bundleName, onBundleLoaded);
        }
    }


}
