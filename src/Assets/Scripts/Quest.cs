/*
 * Shows three quest categories (routes, passengers and cargo volume), each with five levels, and
 * lets the player claim levels that have been reached. Start loads localized labels, caches the
 * child widgets of every level cell, and reads current progress and the target for each level from
 * gl before the first UpdateView. Accept stores the tapped button and a flat quest index in
 * fields, then sends a server request. ResponseFromServer reads those fields, so it depends on
 * Accept having run first. It then updates gl money, credit and completion, plays feedback and
 * redraws.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Text.RegularExpressions;
using Etc.Classes.Lang;

public class Quest : NetworkObject
{
    private enum REQUEST {
        COMPLETE_QUEST
    };

    private const int ASCII_FONT_SIZE = 30;
    private const int UNICODE_FONT_SIZE = 25;

    /// <summary>
    /// The number of quest rows and of levels per row sets the size of every grid array below.
    /// </summary>
    private const int quest_num = 3;
    private const int level_num = 5;

    private Lang lang_mgr;

    public RectTransform  frame;
    public GameObject[] quest = new GameObject[quest_num];
    /// <summary>
    /// Holds one extra slot: index quest_num is the sprite for completed or claimable cells, and
    /// indices 0 to 2 are the normal sprites of each category.
    /// </summary>
    public Sprite[]     spriteBg = new Sprite[quest_num + 1];
    public Text         textTitle;
    public Text         textRoutes;
    public Text         textPassengers;
    public Text         textCargoVolume;

    /// <summary>
    /// Filled in Start from the children named ImageLevel0 to ImageLevel4 of each quest object.
    /// </summary>
    private GameObject[,] imageLevel = new GameObject[quest_num, level_num];
    private Image[,]    imageBg = new Image[quest_num, level_num];
    private Text[,]     textNum = new Text[quest_num, level_num];
    private GameObject[,] imageCheck = new GameObject[quest_num, level_num];
    private GameObject[,] buttonAccept = new GameObject[quest_num, level_num];

    private int[,]    required_num = new int[quest_num, level_num];    
    private int[]     current_num = new int[quest_num];
    /// <summary>
    /// Holds a flat index equal to quest * level_num + level. For example, 7 gives quest 7/5 = 1
    /// and 1-based level 7%5+1 = 3.
    /// </summary>
    private int    quest_accept;

    private int     font_size;
    private Transform selected_btn; // 터치한 버튼의 Transform
    private REQUEST  request_idx;

    void Start ()
    {
        frame.anchoredPosition = new Vector2(0, -28);

        lang_mgr = new Lang("language", "quest_" + gl.Language);
        // Languages 0, 2 and 3 get the larger font size, and every other language gets the smaller
        // one.
        if (gl.Language == 0 || gl.Language == 2 || gl.Language == 3) {
            font_size = ASCII_FONT_SIZE;
        } else {
            font_size = UNICODE_FONT_SIZE;
        }

        textTitle.text = lang_mgr.getString("quest");    
        textRoutes.text = lang_mgr.getString("routes");    
        textPassengers.text = lang_mgr.getString("passengers");    
        textCargoVolume.text = lang_mgr.getString("cargo_volume");    
        
        textRoutes.fontSize = font_size;
        textPassengers.fontSize = font_size;
        textCargoVolume.fontSize = font_size;

        for (int i=0; i<quest_num; i++) {
            for (int j=0; j<level_num; j++) {
                imageLevel[i,j] = quest[i].transform.FindChild("ImageLevel"+j).gameObject;
                imageBg[i,j] = imageLevel[i,j].GetComponent<Image>();
                textNum[i,j] = imageLevel[i,j].transform.FindChild("TextNum").GetComponent<Text>();   
                imageCheck[i,j] = imageLevel[i,j].transform.FindChild("ImageCheck").gameObject;
                buttonAccept[i,j] = imageLevel[i,j].transform.FindChild("ButtonAccept").gameObject;
                buttonAccept[i,j].transform.FindChild("Text").GetComponent<Text>().text = lang_mgr.getString("accept");
            }
        }

        current_num[0] = 0;
        // Counts routes in row 0 of gl.Route whose cs is 0, 3 or 4. The loop runs over the first
        // RouteNum[CompanyIndex] entries.
        for (int i=0; i<gl.RouteNum[gl.CompanyIndex]; i++) {
            if (gl.Route[0, i].cs == 0 || gl.Route[0, i].cs == 3 || gl.Route[0, i].cs == 4) {
                current_num[0]++;
            }   
        }
        Debug.Log("current_num[0] = " + current_num[0]);
        current_num[1] = gl.User.passenger_history[0];
        current_num[2] = gl.User.cargo_history[0];
        for (int i=0; i<level_num; i++) {
            required_num[0, i] = gl.QuestRouteNum[i];
            required_num[1, i] = gl.QuestPassengerNum[i];
            required_num[2, i] = gl.QuestCargoNum[i];
        }

        UpdateView();
    }

    // 목표 레벨을 달성된 경우 표시
    private void UpdateView()
    {
        // These flags are kept per quest so that only the lowest claimable level shows an accept
        // button. Only the lowest unreached level shows a current/required pair.
        bool[] is_new_accomplished = new bool[quest_num];
        bool[] is_first = new bool[quest_num];
        for (int i=0; i<quest_num; i++) {
            is_new_accomplished[i] = false;
            is_first[i] = false;
        }
        for (int i=0; i<quest_num; i++) {
            for (int j=0; j<level_num; j++) {
                bool is_attained = false;
                if (current_num[i] >= required_num[i, j]) {
                    is_attained = true;
                }
                buttonAccept[i,j].SetActive(false);
                // 이미 완료한 퀘스트인 경우
                if (j <= gl.QuestComplete[i]-1) {
                    imageBg[i,j].sprite = spriteBg[quest_num];
                    imageCheck[i,j].SetActive(true);
                    textNum[i,j].text = "" + Currency.currency(required_num[i,j]);
                } else {
                    imageCheck[i,j].SetActive(false);
                    // 목표 달성한 퀘스트인데 아직 받지 않은 경우 완료 버튼 표시
                    if (is_attained) {
                        textNum[i,j].text = "" + Currency.currency(required_num[i,j]);
                        // 가장 낮은 레벨의 버튼만을 활성화할 것
                        if (!is_new_accomplished[i]) {
                            imageBg[i,j].sprite = spriteBg[quest_num];
                            buttonAccept[i,j].SetActive(true);
                            is_new_accomplished[i] = true;
                        } 
                        // 가장 낮은 레벨보다 높은 버튼은 퀘스트 카테고리의 원래 sprite로 설정
                        else {
                            imageBg[i,j].sprite = spriteBg[i];
                            // Resets the tint, since this cell may have been drawn differently
                            // before.
                            imageBg[i,j].color = Color.white;
                        }
                    } 
                    // 목표 달성하지 못한 퀘스트는 현재 수치와 목표 수치 표시
                    else {
                        // 해당 퀘스트에서 가장 낮은 레벨인 경우에만 현재 수치 표시
                        if (!is_first[i]) {
                            textNum[i,j].text = "" + Currency.currency(current_num[i]) + "/" + Currency.currency(required_num[i,j]);    
                            is_first[i] = true;
                        } else {
                            textNum[i,j].text = "" + Currency.currency(required_num[i,j]);
                        }
                        imageBg[i,j].sprite = spriteBg[i];
                    }
                }                
            }
        }

        // new 표시 갱신
        if (is_new_accomplished[0] || is_new_accomplished[1] || is_new_accomplished[2]) {
            // The flag is read by the main screen's new-quest mark, which Close refreshes.
            gl.IsNewQuestComplete = true;
        } else {
            gl.IsNewQuestComplete = false;
        }
    }

    public void Close()
    {
        gl.PlaySound_ClosingPage();
        
        // new 표시 갱신
        SceneLoader.MainButtonMgr.UpdateNewQuestMark();

        // Destroys the parent object, so the page root sits one level above this component.
        Destroy(gameObject.transform.parent.gameObject);
    }

    public void Accept(int sender)
    {
        Debug.Log("Accept");

        // 터치한 버튼의 Transform
        selected_btn = EventSystem.current.currentSelectedGameObject.transform;

        // 퀘스트 번호를 기억함
        quest_accept = sender;
        // Sends the quest index, the 1-based level, the user id and the password, joined by "` ".
        // For example, sender 12 sends "2` 3` …".
        string data = (quest_accept/level_num).ToString() + "` " + (quest_accept%level_num+1).ToString() + "` " + gl.UserID + "` " + gl.Passwd;
        request_idx = REQUEST.COMPLETE_QUEST;
        this.RequestToServer("info/complete_quest.php", data);
    }

    override protected void ResponseFromServer(string content)
    {
        if (request_idx == REQUEST.COMPLETE_QUEST) {
            // Expected reply: cash, company value and credit in the first three fields, with a
            // status token in the last field.
            string[] send_array = Regex.Split(content, "` ");

            if (send_array[send_array.Length-1].Equals("complete_quest_ok")) {
                int credit_prev = gl.Credit;
                gl.CompanyCash = long.Parse(send_array[0]);
                gl.CompanyValue[0] = long.Parse(send_array[1]);
                gl.Credit = int.Parse(send_array[2]);
                // Sets the completed count to the claimed level, so UpdateView now checks this
                // level and all lower ones.
                gl.QuestComplete[quest_accept/level_num] = quest_accept%level_num+1;

                // 돈 or 별을 획득했을 때 버튼 위쪽에서 반짝이면서 사라지는 파티클을 생성함
                GameObject particle = null;
                // If credit did not change, the reward was money and a coin particle is used.
                // Otherwise a credit particle is used.
                if (gl.Credit-credit_prev == 0) { // 돈
                    particle = Instantiate(Resources.Load<GameObject>("Prefabs/Particle/particle_coin"));
                } else { // 별
                    particle = Instantiate(Resources.Load<GameObject>("Prefabs/Particle/particle_credit"));
                }
                // Attaches the particle at the local origin of the tapped button's parent, so it
                // appears over the claimed cell.
                particle.transform.parent = selected_btn.parent;
                particle.transform.localPosition = Vector3.zero;
                particle.GetComponent<ParticleOneShot>().Play();
                gl.PlaySound_AccomplishQuest();

                UpdateView();
                UpdateMoneyView();
            } else {
                // Any other reply is shown raw inside brackets in a message box.
                gl.MessageAdd = string.Format("[{0}]", content);
                showMessageBox(2,15);
            }
        }
    }
}
