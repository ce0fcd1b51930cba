/*
 * Draws a horizontal bar: the background has the full size, and the empty and progress images are
 * inset by outerThickness on each side. A mask placed at the inner left edge, whose width scales
 * with the fraction, clips the progress image. setView must run before setProgress, because it
 * sets the inner sizes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressView : MonoBehaviour
{
    public Image imageBackground;
    public Image imageEmpty;
    public Image imageProgress;
    public Mask mask;

    private float inner_width;
    private float inner_height;

	public void setView(float progress, float outerThickness, Color inner_color, Color outerColor, Color empty_color, float width, float height, float pos_x, float pos_y)
    {
        inner_width = width - outerThickness * 2;
        inner_height = height - outerThickness * 2;
        imageBackground.rectTransform.localPosition = new Vector3(pos_x, pos_y, 0);
		imageEmpty.rectTransform.localPosition = new Vector3(pos_x, pos_y, 0);
        mask.rectTransform.localPosition = new Vector3(pos_x - inner_width / 2, pos_y, 0);

        imageBackground.rectTransform.sizeDelta = new Vector2(width, height);
        imageEmpty.rectTransform.sizeDelta = new Vector2(inner_width, inner_height);
        imageProgress.rectTransform.sizeDelta = new Vector2(inner_width, inner_height);

        imageBackground.color = outerColor;
        imageEmpty.color = empty_color;
        imageProgress.color = inner_color;

        setProgress(progress);
    }

    public void setProgress(float per)
    {
        if (per > 1)
        {
            per = 1;
        }
        else if (per < 0)
        {
            per = 0;
        }

        // Example: inner width 200 and per 0.25 give a mask 50 wide.
        mask.rectTransform.sizeDelta = new Vector2(inner_width * per, inner_height);
        imageProgress.rectTransform.localPosition = Vector3.zero;
    }
}
