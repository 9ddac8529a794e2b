/*
 * Makes UIPage load UI synchronously through Resources.Load, setting the delegate once; later Bind
 * calls do nothing.
 */
using Galrinex.VrPlayer.Internal;
using UnityEngine;

namespace PribeZa.UI{
    public class TTUIBind : MonoBehaviour{
        private static bool isBind = false;
        public static void Bind(){
            if(!isBind){
                isBind = true;
                UIPage.delegateSyncLoadUI = Resources.Load;
            }
        }
    }
}
