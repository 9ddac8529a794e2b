using System;
using System.Collections.Generic;

namespace Galrinex.VrPlayer.Internal
{
    /// <summary>
    /// Shows and closes pages. Pages shown with HideOther or NeedBack form a stack: a HideOther page
    /// hides the pages below it, and closing the top page shows again the one below if it is hidden.
    /// DoNothing pages are shown and closed on their own.
    /// </summary>
    public static class UIManager
    {
        static readonly Dictionary<Type, UIPage> pages = new Dictionary<Type, UIPage>();
        static readonly List<UIPage> stack = new List<UIPage>();

        public static void ShowPage<T>() where T : UIPage, new()
        {
            ShowPage<T>(null);
        }

        /// <summary>
        /// data reaches the page's data field before Refresh; a page shown again without data keeps
        /// what it had.
        /// </summary>
        public static void ShowPage<T>(object data) where T : UIPage, new()
        {
            UIPage page;
            if (!pages.TryGetValue(typeof(T), out page))
            {
                page = new T();
                pages[typeof(T)] = page;
            }
            if (page.mode != UIMode.DoNothing)
            {
                stack.Remove(page);
                if (page.mode == UIMode.HideOther)
                {
                    foreach (UIPage other in stack.ToArray())
                    {
                        if (other.isActive())
                        {
                            other.Hide();
                        }
                    }
                }
                stack.Add(page);
            }
            page.Show(data);
        }

        public static void ClosePage<T>() where T : UIPage
        {
            UIPage page;
            if (pages.TryGetValue(typeof(T), out page))
            {
                Close(page);
            }
        }

        /// <summary>
        /// Closes the page on top of the stack (the back action of list pages).
        /// </summary>
        public static void ClosePage()
        {
            if (stack.Count > 0)
            {
                Close(stack[stack.Count - 1]);
            }
        }

        static void Close(UIPage page)
        {
            stack.Remove(page);
            if (page.isActive())
            {
                page.Hide();
            }
            if (stack.Count > 0)
            {
                UIPage top = stack[stack.Count - 1];
                if (!top.isActive() && top.gameObject != null)
                {
                    top.Show(null);
                }
            }
        }

        /// <summary>
        /// Forgets every page; the scene change calls it before the pages' objects go with their
        /// scene, and UIRoot when it is destroyed. Pages still shown are hidden first, so they drop
        /// what they subscribed to (the Escape key, the player's events); with the stack already
        /// empty, a page closed by another's Hide brings no page back.
        /// </summary>
        public static void Clear()
        {
            stack.Clear();
            foreach (UIPage page in new List<UIPage>(pages.Values))
            {
                if (page.isActive())
                {
                    page.Hide();
                }
            }
            pages.Clear();
        }
    }
}
