/*
 * Shows one ad banner at random, or keeps the button hidden. Start finds the game manager and
 * starts UpdateView. UpdateView hides the object, gives it a one-in-four chance to show, and picks
 * an entry from the banner list of SceneLoader.ad_mgr. If that entry's cached image loads, it
 * shows the image and keeps the entry's store links for PlayNow.
 */
using UnityEngine;
using System.Collections;

// 배너.

public class ButtonBanner : MonoBehaviour
{
    int current_idx;
    string android_url;
    string ios_url;

    GameObject game_mgr;
    public UnityEngine.UI.Image imageBanner;

	// Use this for initialization
	void Start ()
	{
        // 게임매니저.
        game_mgr = GameObject.FindWithTag("GameManager");
        
        StartCoroutine(UpdateView());
	}

    IEnumerator UpdateView()
    {
        yield return new WaitForSeconds(0.01f);
        gameObject.SetActive(false);

        if (SceneLoader.ad_mgr != null)
        {
            // 광고 배너 리스트 확인.
            var ad_list = new System.Collections.Generic.List<TGL.Advertisement.ADmanager.ADdata>(SceneLoader.ad_mgr.GetADList(1));
            int total_item_num = ad_list.Count;

            // 평상시 안보이게 할 확률은 75%, 출력 할 확률은 25%.
            bool is_visible = false;

            // Random.Range with ints excludes the upper bound, so only 0 of the values 0 to 3
            // shows a banner.
            is_visible = (Random.Range(0, 4) == 0) ? true : false;

            if (is_visible && total_item_num > 0)
            {
                // A roll of 5 or 6 picks entry 1 when there are at least 2 entries, and 7 or 8
                // picks entry 2 with at least 3. Any other roll picks entry 3 with at least 4;
                // otherwise current_idx keeps its default 0. Example: 3 entries and a roll of 2
                // leave index 0.
                int rand = Random.Range(0, 10);

                if (rand >= 5 && rand < 7 && total_item_num > 1)
                {
                    current_idx = 1;
                }
                else if (rand >= 7 && rand < 9 && total_item_num > 2)
                {
                    current_idx = 2;
                }
                else if (total_item_num > 3)
                {
                    current_idx = 3;
                }

                // The object stays hidden if the chosen entry's image file is missing or fails to
                // decode.
                Sprite image = SceneLoader.ad_mgr.CreateSprite(ad_list[current_idx].file_name);

                if (image != null)
                {
                    gameObject.SetActive(true);

                    imageBanner.sprite = image;
                    android_url = ad_list[current_idx].android_url;
                    ios_url = ad_list[current_idx].ios_url;
                }
            }
        }
    }

    public void PlayNow()
    {
        if (game_mgr != null)
        {
            // Only the Android link is passed to the game manager; it stays unset when no banner
            // was shown.
            game_mgr.SendMessage("linkPlayStore", android_url, SendMessageOptions.DontRequireReceiver);
        }
    }
}
