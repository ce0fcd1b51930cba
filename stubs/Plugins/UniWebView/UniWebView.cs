// Stand-in for the bought asset UniWebView 2 (UniWebView, UniWebViewEdgeInsets, UniWebViewHelper): no browser; Load reports success at once.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);

	public event LoadCompleteDelegate OnLoadComplete;

	public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
	public bool zoomEnable;
	public string url;
	public bool isShown;

	public void Load()
	{
		if (OnLoadComplete != null)
			OnLoadComplete(this, true, null);
	}

	public void Show()
	{
		// This stub only sets the flag, whereas UniWebView also displays the web view on screen.
		isShown = true;
	}
}

public class UniWebViewEdgeInsets
{
	public int top;
	public int left;
	public int bottom;
	public int right;

	public UniWebViewEdgeInsets(int top, int left, int bottom, int right)
	{
		this.top = top;
		this.left = left;
		this.bottom = bottom;
		this.right = right;
	}
}

public static class UniWebViewHelper
{
	public static int screenHeight {
		get { return Screen.height; }
	}
}
