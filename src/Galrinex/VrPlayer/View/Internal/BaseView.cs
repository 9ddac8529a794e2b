/*
 * Base class for a UI page built from a prefab. The constructor takes a prefab name and loads that
 * prefab from Resources under "UIPrefabs/NewUI/", instantiates it and parents it to the shared
 * UIRoot by RootType, keeping the prefab's own layout. Show and Hide then toggle the GameObject
 * and keep IsActive in step with it. Destroy releases the object.
 */
using UnityEngine;

namespace Galrinex.VrPlayer.View.Internal
{
    /// <summary>
    /// 页面底层视图
    /// 1. 页面创建、释放
    /// 2. 页面显示、隐藏
    /// </summary>
    public abstract class BaseView
    {

        #region  property

        /// <summary>
        /// Holds the subclass's full runtime type name, which also becomes the name of the
        /// instantiated GameObject.
        /// </summary>
        public string ViewName { get; private set; }

        public RootType RootType { get; private set; }

        public bool IsActive { get; private set; }

        #endregion


        #region constructor and destructor

        public BaseView()
        {

        }

        /// <summary>
        /// For example, prefabName "Login" loads "UIPrefabs/NewUI/Login". If the load fails,
        /// viewObject stays null and IsActive stays false.
        /// </summary>
        public BaseView(string prefabName, RootType type)
        {
            this.ViewName = this.GetType().ToString();
            this.ViewPath = "UIPrefabs/NewUI/" + prefabName;
            this.RootType = type;

            if (null == viewObject)
            {
                CreateUI();
                this.IsActive = null != viewObject;
            }
            else
            {
                Show();
            }
        }

        ~BaseView()
        {
        }

        #endregion


        #region public
        /// <summary>
        /// Show the view.
        /// </summary>
        public void Show()
        {
            // A missing object, including after Destroy, only logs an error and throws nothing.
            if (null != this.viewObject)
            {
                // Acts only on a real state change, so calling Show again does nothing.
                if (!viewObject.activeSelf)
                {
                    this.IsActive = true;
                    this.viewObject.SetActive(this.IsActive);
                }
            }
            else
            {
                LogUtil.LogError("viewObject is null!");
            }
        }

        /// <summary>
        /// Hide the view.
        /// </summary>
        public void Hide()
        {
            if (null != this.viewObject)
            {
                if (this.viewObject.activeSelf == true)
                {
                    this.IsActive = false;
                    this.viewObject.SetActive(this.IsActive);
                }
            }
            else
            {
                LogUtil.LogError("viewObject is null!");
            }
        }


        /// <summary>
        /// 销毁UI
        /// </summary>
        public void Destroy()
        {
            // Unity defers the actual destroy to the end of the frame. Nulling the field makes
            // later Show or Hide calls log an error instead of touching a dead object.
            IsActive = false;
            UnityEngine.GameObject.Destroy(viewObject);
            viewObject = null;
        }

        #endregion


        #region inner function

        private void CreateUI()
        {
            GameObject prefabObj = Resources.Load<GameObject>(ViewPath);
            if (null != prefabObj)
            {
                viewObject = GameObject.Instantiate(prefabObj);
                viewObject.name = ViewName;
                AnchorUI();
            }
            else
            {
                Debug.LogWarning(ViewPath + " is invalid path!");
            }
        }

        /// <summary>
        /// 锚点UI到UIRoot中去,以适应UIRoot的分辨率缩放
        /// </summary>
        private void AnchorUI()
        {
            if (null == viewObject)
                return;

            // Without a RectTransform, sizeDelta stays zero and is never applied.
            Vector3 pos = Vector3.zero;
            Vector2 sizeDelta = Vector2.zero;
            Vector3 scale = Vector3.one;
            RectTransform parentRect = viewObject.GetComponent<RectTransform>();
            if (null != parentRect)
            {
                pos = parentRect.anchoredPosition;
                sizeDelta = parentRect.sizeDelta;
                scale = parentRect.localScale;
            }
            else
            {
                pos = viewObject.transform.localPosition;
                scale = viewObject.transform.localScale;
            }

            // Reparenting can rewrite local transform values, so they are captured before the call
            // and restored after it.
            Singleton<UIRoot>.Instance.SetRoot(viewObject.transform, this.RootType);

            if (null != parentRect)
            {
                viewObject.transform.localPosition = pos;
                // pos came from a Vector2, so localPosition gets z = 0. anchoredPosition then
                // restores the x and y.
                parentRect.anchoredPosition = pos;
                parentRect.sizeDelta = sizeDelta;
                parentRect.localScale = scale;
            }
            else
            {
                viewObject.transform.localPosition = pos;
                viewObject.transform.localScale = scale;
            }

        }

        #endregion

        private string ViewPath;

        /// <summary>
        /// Protected so subclasses can reach their children. It is null until CreateUI succeeds and
        /// null again after Destroy.
        /// </summary>
        protected GameObject viewObject;
    }
}
