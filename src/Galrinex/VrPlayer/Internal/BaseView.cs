/*
 * Abstract base for a view bound to one GameObject. Show activates the object before OnShow, and
 * Hide runs OnHide before deactivating it. Destroy runs OnDestroy and then drops the reference,
 * after which Show and Hide only run the hooks.
 */
using UnityEngine;

namespace Galrinex.VrPlayer.Internal
{
    public abstract class BaseView
    {
        protected GameObject viewObject;

        public BaseView(GameObject obj)
        {
            viewObject = obj;
        }

        protected abstract void OnInit();

        protected abstract void OnShow();

        protected abstract void OnHide();

        protected abstract void OnDestroy();

        public void Init()
        {
            OnInit();
        }

        public void Show()
        {
            if (null != viewObject && !viewObject.activeSelf)
            {
                viewObject.SetActive(true);
            }

            OnShow();
        }

        public void Hide()
        {
            OnHide();

            if (null != viewObject && viewObject.activeSelf)
            {
                viewObject.SetActive(false);
            }
        }

        public void Destroy()
        {
            OnDestroy();
            viewObject = null;
        }
    }
}
