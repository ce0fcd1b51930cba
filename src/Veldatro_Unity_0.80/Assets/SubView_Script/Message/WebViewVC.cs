using UnityEngine;

public class WebViewVC : BaseObject
{
	UniWebView _webView;

	void Start ()
	{
		_webView = GetComponent<UniWebView>();
		if(_webView == null) {
			_webView = gameObject.AddComponent<UniWebView>();
		}
		_webView.OnLoadComplete += OnLoadComplete;

		_webView.insets = new UniWebViewEdgeInsets((int)(UniWebViewHelper.screenHeight * 0.08f), 5, 5, 5);

		// load ato_manual file
		string fileName = "/ato_manual_";

		if(SceneLoader.gl.Language == (int)Global._Language.KO) {
			fileName += "ko";
		}
		else if(SceneLoader.gl.Language == (int)Global._Language.CHT) {
			fileName += "cht";
		}
		else if(SceneLoader.gl.Language == (int)Global._Language.JP) {
			fileName += "jp";
		}
		else if(SceneLoader.gl.Language == (int)Global._Language.CHS) {
			fileName += "chs";
		}
		else {
			fileName += "en";
		}
		fileName += ".html";

		string filePath = string.Empty;

		#if UNITY_EDITOR
		filePath = "file://" + Application.streamingAssetsPath + fileName;
		#elif UNITY_IPHONE
		filePath = System.IO.Directory.GetCurrentDirectory() + "/Data/Raw"+ fileName;
		#elif UNITY_ANDROID
		filePath = "file:///android_asset"+ fileName;
		#endif

		_webView.zoomEnable = true;
		_webView.url = filePath;
		_webView.Load();
	}

	void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
	{
		if (success) {
			webView.Show();
		} 
		else {
			SceneLoader.gl.MessageAdd = errorMessage;
			showMessageBox((int)MESSAGE_BOX.OK, 15);
		}
	}
		
	public void OnTouchBack() {
		Destroy(this.gameObject);
	}
}
