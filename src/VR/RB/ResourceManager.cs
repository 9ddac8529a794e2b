/*
 * Loads asset bundles from a per-platform folder by first reading a config of bundle CRCs and
 * dependencies, then loading each bundle's dependencies before the bundle and unloading them
 * afterwards. Instance creates the single persistent component, whose Awake starts the config
 * request. Every load coroutine waits on isLoadingAbConfig until the parsed config is in the two
 * dictionaries. Dependencies load through AGetAssetBundle recursively, and a lock per dependency
 * path keeps two loads from holding the same dependency between LoadDepences and UnLoadDepences.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace VR.RB
{
    public class ResourceManager : MonoBehaviour
    {
        private bool isLoadingAbConfig = false;

        /// <summary>
        /// Bundle name to CRC, filled from the first config line and read by GetCrc.
        /// </summary>
        public Dictionary<string, uint> AssetBundlesCrcPairs = new Dictionary<string, uint>();

        /// <summary>
        /// Bundle name to its dependency names, filled from the second config line and read by
        /// GetDepens.
        /// </summary>
        public Dictionary<string, string[]> AssetBundlesDepensPairs = new Dictionary<string, string[]>();

        /// <summary>
        /// key为ab包的路径
        /// </summary>
        private List<string> loadedDepens = new List<string>();

        /// <summary>
        /// Keyed by full bundle path, not bundle name; LoadDepences locks and UnLoadDepences
        /// unlocks each dependency.
        /// </summary>
        private Locker<string> depenLocker = new Locker<string>();

        private static ResourceManager s_instance = null;

        public static string AssetBundlePath = Base.TransAssetPath + "/AssetBundles/";

        /// <summary>
        /// AddComponent runs Awake at once, so the config request starts on the first call to
        /// Instance.
        /// </summary>
        public static ResourceManager Instance()
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject();
                DontDestroyOnLoad(go);
                go.name = typeof(ResourceManager).ToString();
                go.transform.localPosition = Vector3.zero;
                go.transform.localEulerAngles = Vector3.zero;
                go.transform.localScale = Vector3.one;

                s_instance = go.AddComponent<ResourceManager>();
            }
            return s_instance;
        }

        void Awake()
        {
            loadedDepens.Clear();

            isLoadingAbConfig = true;

            // Each config line is label=entries, so a first line x=a:123;b:45; gives a→123 and
            // b→45, and a second line y=a:b,c; makes a depend on b and c. A failed request fires
            // no callback, so isLoadingAbConfig stays true.
            TextWWW.Load(getAssetBundlePath("config"), (string data) =>
            {
                AssetBundlesCrcPairs.Clear();
                AssetBundlesDepensPairs.Clear();

                string[] dataLines = data.Split('\n');

                string[] abCrc = dataLines[0].Split('=')[1].Split(';');     //1代表key:crc本身
                for (int i = 0; i < abCrc.Length; i++)
                {
                    if (string.IsNullOrEmpty(abCrc[i])) continue;
                    string[] cell = abCrc[i].Split(':');
                    // Dictionary.Add throws on a bundle name repeated in the config, and
                    // Convert.ToUInt32 throws if the CRC text is not a number.
                    AssetBundlesCrcPairs.Add(cell[0], Convert.ToUInt32(cell[1]));
                }

                string[] abDeps = dataLines[1].Split('=')[1].Split(';');
                for (int i = 0; i < abDeps.Length; i++)
                {
                    if (string.IsNullOrEmpty(abDeps[i])) continue;
                    string[] cell = abDeps[i].Split(':');
                    string[] depens = cell[1].Split(',');
                    AssetBundlesDepensPairs.Add(cell[0], depens);
                }
                isLoadingAbConfig = false;
            });
        }

        /// <summary>
        /// Returns 0 for a bundle missing from the config, and that 0 is what the loader then gets
        /// as the CRC.
        /// </summary>
        public uint GetCrc(string bundleName)
        {
            if (!AssetBundlesCrcPairs.ContainsKey(bundleName))
            {
                return 0;
            }
            return AssetBundlesCrcPairs[bundleName];
        }

        public string[] GetDepens(string bundleName)
        {
            if (!AssetBundlesDepensPairs.ContainsKey(bundleName))
            {
                return null;
            }
            return AssetBundlesDepensPairs[bundleName];
        }

        public void GetAssetBundle(string bundleName, Action<AssetBundle> callBack)
        {
            StartCoroutine(AGetAssetBundle(bundleName, callBack));
        }

        public void GetAssetBundleAsset(string bundleName, Action<UnityEngine.Object> callBack)
        {
            GetAssetBundleAsset(bundleName, string.Empty, callBack);
        }

        public void GetAssetBundleAsset(string bundleName, string assetName, Action<UnityEngine.Object> callBack)
        {
            StartCoroutine(AGetAssetBundleAsset(bundleName, assetName, callBack));
        }

        /// <summary>
        /// For bundle ui on Android this gives AssetBundlePath + "Android/ui"; any platform other
        /// than Android and iPhone uses the StandaloneWindows64 folder.
        /// </summary>
        string getAssetBundlePath(string bundleName)
        {
            string platformName = "StandaloneWindows64/";
            if (Application.platform == RuntimePlatform.Android)
            {
                platformName = "Android/";
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                platformName = "iOS/";
            }
            return AssetBundlePath + platformName + bundleName;
        }

        /// <summary>
        /// Clears depensABs, then fills it with each loaded dependency in config order for
        /// UnLoadDepences to unload later. Each dependency goes through AGetAssetBundle, so its own
        /// dependencies load and unload around it.
        /// </summary>
        public IEnumerator LoadDepences(string bundleName, List<AssetBundle> depensABs)
        {
            if (depensABs == null)
                depensABs = new List<AssetBundle>();
            else depensABs.Clear();

            string[] depens = GetDepens(bundleName);
            if (depens != null)
            {
                // Waits a frame at a time until no other load holds any of these dependencies, then
                // takes all their locks in that same frame before loading the first, so two loads
                // never each hold one that the other waits for.
                while (Array.Exists(depens, depen => !string.IsNullOrEmpty(depen) && depenLocker.IsLock(getAssetBundlePath(depen))))
                    yield return null;
                for (int i = 0; i < depens.Length; i++)
                {
                    if (string.IsNullOrEmpty(depens[i])) continue;
                    depenLocker.Lock(getAssetBundlePath(depens[i]));
                }

                // 按顺序加载
                for (int i = 0; i < depens.Length; i++)
                {
                    if (string.IsNullOrEmpty(depens[i])) continue;
                    // Yielding the started coroutine makes each dependency finish before the next
                    // starts; a dependency that fails to load adds nothing to the list.
                    yield return StartCoroutine(AGetAssetBundle(depens[i], (AssetBundle ab) =>
                    {
                        depensABs.Add(ab);
                    }));
                }
            }
            yield return null;
        }

        /// <summary>
        /// Must get the same bundle name that LoadDepences got, so that the same dependency paths
        /// are unlocked.
        /// </summary>
        public IEnumerator UnLoadDepences(string bundleName, List<AssetBundle> depensABs)
        {
            yield return null;
            string[] depens = GetDepens(bundleName);
            for (int i = 0; i < depensABs.Count; i++)
            {
                // Unload(false) frees the bundle data but keeps objects already loaded from it.
                depensABs[i].Unload(false);
            }
            if (depens != null)
            {
                // 按顺序反卸载
                for (int i = 0; i < depens.Length; i++)
                {
                    if (string.IsNullOrEmpty(depens[i])) continue;
                    string depenPath = getAssetBundlePath(depens[i]);
                    depenLocker.UnLock(depenPath);
                }
            }
        }

        /// <summary>
        /// Gives callBack the bundle itself and never unloads it here. Only its dependencies are
        /// unloaded, after callBack returns, so callBack runs while they are still loaded.
        /// </summary>
        IEnumerator AGetAssetBundle(string bundleName, Action<AssetBundle> callBack)
        {
            // 等待ab配置表加载完毕
            while (isLoadingAbConfig)
                yield return null;

            List<AssetBundle> depensABs = new List<AssetBundle>();
            yield return StartCoroutine(LoadDepences(bundleName, depensABs));

            AssetBundleLoader assetBundleLoader = new AssetBundleLoader();
            string assetPath = getAssetBundlePath(bundleName);
           yield return StartCoroutine(assetBundleLoader.LoadBundle(assetPath, 0, GetCrc(bundleName)));

            if (assetBundleLoader.assetBundle != null)
            {
                if (callBack != null)
                    callBack(assetBundleLoader.assetBundle);
            }

            yield return StartCoroutine(UnLoadDepences(bundleName, depensABs));
        }

        /// <summary>
        /// Loads one object as a GameObject from the bundle. Unlike AGetAssetBundle, dependencies
        /// are unloaded before callBack gets the object, and nothing is reported when the object is
        /// null.
        /// </summary>
        IEnumerator AGetAssetBundleAsset(string bundleName, string assetName, Action<UnityEngine.Object> callBack)
        {
            // 等待ab配置表加载完毕
            while (isLoadingAbConfig)
                yield return null;

            List<AssetBundle> depensABs = new List<AssetBundle>();
            yield return StartCoroutine(LoadDepences(bundleName, depensABs));

            AssetBundleLoader assetBundleLoader = new AssetBundleLoader();
            string assetPath = getAssetBundlePath(bundleName);
            yield return StartCoroutine(assetBundleLoader.LoadBundleAsset<GameObject>(assetPath, 0, GetCrc(bundleName), assetName));


            yield return StartCoroutine(UnLoadDepences(bundleName, depensABs));
            if (assetBundleLoader.Obj != null)
            {
                if (callBack != null)
                    callBack(assetBundleLoader.Obj);
            }
        }

        /// <summary>
        /// Resources.UnloadUnusedAssets frees assets that nothing references, then GC.Collect runs
        /// a full managed collection.
        /// </summary>
        public void Collect()
        {
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }
    }
}
