/*
 * Shows the result popup after a new route is opened. Start fills its localized labels, writes the
 * route's cities from gl.CityForRoute, and advances the tutorial when it is at step 28. Close
 * counts the company's routes, raises gl.IsNewQuestComplete for a newly reached quest, refreshes
 * the main menu's quest mark and removes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

// MakeRoute 노선 개설을 마치고 나면 이 스크립트가 실행된다,
public class EndMakeRoute : NetworkObject {
    private Lang    lang_mgr;       // language manager

    public Text     textTitle;
    public Text     textMessage;
    public Text     textRoute;
    public Button   buttonOK;

    // ============================================
    void Start() {
        lang_mgr  = new Lang("language", "makeroute_" + gl.Language);
        textTitle.text   = lang_mgr.getString("end_make_route");
        textMessage.text = lang_mgr.getString("success");
        buttonOK.transform.FindChild("Text").GetComponent<Text>().text = lang_mgr.getString("ok");

        UpdateView();
        Debug.Log("gl.TutorialIdx" + gl.TutorialIdx);
        if(gl.TutorialOn && gl.TutorialIdx == 28)
        {   // 28. 개설 완료시 자동 확인
            SceneLoader.tutorialMgr.Next();
        }
    }

    // ============================================
    void UpdateView() {
        // A third entry of -1 marks a two-city route, shown as "A - B"; any other value adds a
        // third city, giving "A - B - C".
        if(gl.CityForRoute[2] == -1)
            textRoute.text = gl.City[gl.CityForRoute[0]].name + " - " + gl.City[gl.CityForRoute[1]].name;
        else
            textRoute.text = gl.City[gl.CityForRoute[0]].name + " - " + gl.City[gl.CityForRoute[1]].name
                       + " - " + gl.City[gl.CityForRoute[2]].name;
    }

    // ============================================
    public void Close() {
        int routeSum = 0;
        for(int i = 0; i < gl.RouteNum[gl.CompanyIndex]; i++)
        {
            if(gl.Route[0, i].cs == 0 || gl.Route[0, i].cs == 3 || gl.Route[0, i].cs == 4)
                routeSum++;
        }

        // Checks up to five quest thresholds and stops at the first match.
        for(int i = 0; i < 5; i++)
        {   // 퀘스트 완료 여부
            // Quest i counts only when i >= gl.QuestComplete[0]. For example, with
            // QuestComplete[0] = 2 and 7 counted routes, quest 2 triggers if its threshold is 7 or
            // less.
            if(routeSum >= gl.QuestRouteNum[i] && gl.QuestComplete[0] - 1 < i)
            {
                gl.IsNewQuestComplete = true;
                break;
            }
        }
        SceneLoader.MainButtonMgr.UpdateNewQuestMark();
        
        if(gl.CityInfoOn)
            SceneLoader.Pmgr.OnTouchRouteInfoClear(0);

        // Destroys the parent object, so the whole popup goes, not only this component's object.
        Destroy((base.gameObject.transform.parent).gameObject);
    }
}
