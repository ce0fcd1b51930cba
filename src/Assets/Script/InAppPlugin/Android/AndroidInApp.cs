/*
 * Bridges the in-app store screen to the Android Java activity. Start asks Java for product
 * information with the user ID and starts a 40-second timer. Java later calls the unityInApp*
 * methods, which forward results to components on the same GameObject through SendMessage. If no
 * product information arrives in time, "localTimerFired" is sent.
 */
using System.Collections;
using UnityEngine;
using InAppPlugin.Android;


namespace InAppPlugin.Android
{
    public class AndroidInApp : MonoBehaviour {
         private void Start() {
            // The coroutine is started by name so that StopCoroutine("RequestTimer") in the info
            // callbacks can cancel it.
            StartCoroutine("RequestTimer");
            
            string user_id = string.Empty;
            // Sends an empty user ID when SceneLoader.gl is not set.
            if(SceneLoader.gl != null ){
                user_id = SceneLoader.gl.UserID;
            }
            AndroidManager.curActivity.Call("javaInAppInfo",user_id);
            
        }
        public void BuyItem(int product_idx){
            AndroidManager.curActivity.Call("javaInAppPurchase",product_idx);
        }        
        private IEnumerator RequestTimer() {
            yield return new WaitForSeconds(40.0f);
            transform.SendMessage("localTimerFired", SendMessageOptions.DontRequireReceiver);
        }
        public void unityInAppInfo(string price) {
            // Either product-information reply stops the timer; the purchase callbacks below do
            // not touch it.
            StopCoroutine("RequestTimer");
            transform.SendMessage("updatePrice", price, SendMessageOptions.DontRequireReceiver);
        }
        public void unityInAppInfoFail() {
            StopCoroutine("RequestTimer");
            transform.SendMessage("localFailedInAppInit", SendMessageOptions.DontRequireReceiver);
        }
        public void unityInAppPurchase(string data) {
            transform.SendMessage("saveTryToBuyAndroid", data, SendMessageOptions.DontRequireReceiver);
        }
        public void unityInAppPurchaseFail() {
            transform.SendMessage("localFailedTransaction", SendMessageOptions.DontRequireReceiver);
        }
        
    }
}
