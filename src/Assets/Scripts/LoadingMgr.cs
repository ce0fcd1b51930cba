/*
 * Drives a loading bar. Update spins a circle continuously, and setProgress widens a mask and
 * moves a marker to match a progress fraction. initProgress shows an empty bar shortly afterwards
 * if no nonzero progress has been reported.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadingMgr : MonoBehaviour
{
    public Transform tr_circle;
    public GameObject imageLoadingFrame;
    public Mask maskLoading;
    public RectTransform rectTr_mark;
    public RectTransform rectTr_loading;

    private float speed;
    private float rot;

    private float mask_width;
    private float screen_width;

    private float local_progress;

    void Awake()
    {
        rot = 0;
        speed = 240.0f;
        screen_width = Screen.width;
        mask_width = maskLoading.rectTransform.sizeDelta.x;
    }
	
    void Update()
    {
        // Turns clockwise at 240 degrees per second, wrapping to 360 when the angle reaches 0.
        rot -= speed * Time.deltaTime;
        if (rot <= 0)
            rot = 360;
        tr_circle.rotation = Quaternion.Euler(0, 0, rot);
    }

    public void initProgress()
    {        
        StartCoroutine(delayProgress());
    }

    IEnumerator delayProgress()
    {
        yield return new WaitForSeconds(0.01f);
        // Shows the empty bar only if no nonzero progress has been set by then.
        if (local_progress == 0.0f)
        setProgress(0.0f);        
    }

    public void setProgress(float progress)
    {
        if(!imageLoadingFrame.activeSelf)
            imageLoadingFrame.SetActive(true);

        local_progress = progress;

        rectTr_mark.Translate(new Vector3( screen_width / 21.0f, 0, 0)); 
		// This overwrites the x set by Translate. The marker x is the loading bar's left edge plus
		// the filled width, minus 3. Progress is a fraction of the full mask width; for example,
		// 0.5 of 600 fills 300.
		rectTr_mark.localPosition = new Vector3(rectTr_loading.localPosition.x - rectTr_loading.sizeDelta.x / 2.0f + mask_width * progress - 3, rectTr_mark.localPosition.y, 0);
        maskLoading.rectTransform.sizeDelta = new Vector2(mask_width * progress, maskLoading.rectTransform.sizeDelta.y);
        
        // The bar is recentered after the marker has been placed from its earlier position.
        rectTr_loading.localPosition = Vector3.zero;
    }
}
