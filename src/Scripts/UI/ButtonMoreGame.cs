/*
 * Shows the more-games button only when at least three more-games entries have a cached image that
 * loads, and adds the new mark if any such entry is flagged new. Tapping it plays a sound and
 * opens the more-games view from a prefab.
 */
using UnityEngine;

public class ButtonMoreGame : NetworkObject
{
	// Use this for initialization
	void Start ()
	{
        transform.Find("ImageNewMark").gameObject.SetActive(false);
        gameObject.SetActive(false);

        if (SceneLoader.ad_mgr != null)
        {
            // 모어게임 리스트 확인.
            var list = new System.Collections.Generic.List<TGL.Advertisement.ADmanager.ADdata>(SceneLoader.ad_mgr.GetADList(0));
            int visible_item_num = 0;
            bool is_new = false;

            for (int i = 0; i < list.Count; i++)
            {
                // An entry counts only if its image loads; otherwise its new flag is ignored.
                if (SceneLoader.ad_mgr.CreateSprite(list[i].file_name) != null)
                {
                    visible_item_num++;

                    if (list[i].is_new)
                        is_new = true;
                }
            }

            // 모어게임 버튼 Visible.
            if (visible_item_num >= 3)
            {
                gameObject.SetActive(true);

                if(is_new)
                    transform.Find("ImageNewMark").gameObject.SetActive(true);
            }
        }
	}


    public void OnMoreGame()
    {
        gl.PlaySound_LoginNewUser();

		GameObject prefab = Resources.Load<GameObject>("MoreGames/MoreGamesVC");
        Instantiate(prefab);
    }
}
