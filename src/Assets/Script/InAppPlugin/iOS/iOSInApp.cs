/*
 * Wraps native iOS store functions linked into the app ("__Internal") and forwards native
 * callbacks to the store screen through SendMessage, using the same message names as the Android
 * bridge. GetInstance lazily adds one instance to the GameObject named "InAppVC" so that those
 * messages reach the InApp component on it. When no such object exists, it logs and returns null.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using InAppPlugin.iOS;

namespace InAppPlugin.iOS
{
    public class iOSInApp : MonoBehaviour {
        /// <summary>
        /// Cached by GetInstance; set only once a GameObject named "InAppVC" is found.
        /// </summary>
        static iOSInApp _instance = null;

        [DllImport("__Internal")]
		private static extern void iOSInAppInit( int _free_version);
        [DllImport("__Internal")]
		private static extern void iOSBuyItem(int product_idx);
        [DllImport("__Internal")]
		private static extern void iOSRestoreCompletedTransactions();
        
        public static iOSInApp GetInstance()
        {
            if( _instance == null )
            {
                GameObject obj = GameObject.Find("InAppVC");
                if( obj != null)
                {
                    _instance = obj.AddComponent<iOSInApp>();
                }
                else
                    Debug.Log("obj null");
            }
            return _instance;
        }

        public void InAppInit() {
            // Passes the fixed argument 1 to the native init.
            iOSInAppInit(1);
        }
        public void FailedInAppInit() {
            transform.SendMessage("localFailedInAppInit", SendMessageOptions.DontRequireReceiver);
        }
        public void BuyItem(int product_idx) {
            iOSBuyItem(product_idx);
        }
        public void RestoreCompletedTransactions() {
            iOSRestoreCompletedTransactions();
        }
        /// <summary>
        /// Restored item IDs are only logged.
        /// </summary>
        public void ResultRestoreItem(string strRestoreItemId) {
            Debug.Log("ResultRestoreItem " + strRestoreItemId);
        }
        public void TimerFired() {
            transform.SendMessage("localTimerFired", SendMessageOptions.DontRequireReceiver);
        }
        public void ProductsRequest(string price) {
            transform.SendMessage("updatePrice", price, SendMessageOptions.DontRequireReceiver);
        }
        public void PurchasedTransaction(string jsonReceipt) {
            Debug.Log("PurchasedTransaction " + jsonReceipt);
            // The receipt goes to InApp.saveTryToBuy, which starts the server-side save and
            // verification.
            transform.SendMessage("saveTryToBuy", jsonReceipt, SendMessageOptions.DontRequireReceiver);
        }
        public void FailedTransaction(string error) {
            Debug.Log("FailedTransaction");
            transform.SendMessage("localFailedTransaction", SendMessageOptions.DontRequireReceiver);
        }
    }
}
