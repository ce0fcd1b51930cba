/*
 * Drives the title screen: setting up the view, handling account and navigation buttons, and the
 * first server calls. Credentials live in PlayerPrefs as CHECK_USER_ID and CHECK_USER_PW, which
 * count as valid only at exactly 10 characters. updateView derives button states and labels from
 * them, creating a password when none is valid. Server calls go through the inherited
 * RequestToServer after request_idx is set, and ResponseFromServer parses each reply by that
 * field. Successful registration or login passes control to the game manager through a
 * RequestLogin message.
 */
using UnityEngine;
using System.Text;
using UnityEngine.SceneManagement;

public class TitleManager : NetworkObject 
{
    public UnityEngine.UI.InputField inputNickname;

    public UnityEngine.UI.Text textPlay;
    public UnityEngine.UI.Text textPreGame;

    public UnityEngine.UI.Button buttonPreGame;
    public UnityEngine.UI.Button buttonCodeDownload;
    public UnityEngine.UI.Button buttonMail;
    public UnityEngine.UI.Button buttonGameCenter;
    public UnityEngine.UI.Button buttonLandingSimulation;
    public UnityEngine.UI.Button buttonLoginDev;
    
    public GroupAccount group_account;

    GameObject RegisterNicknameVC;
    GameObject game_mgr;

    /// <summary>
    /// Set before each request so ResponseFromServer knows how to parse the reply; a reply is read
    /// according to the request most recently sent.
    /// </summary>
    enum REQUEST
    {
	    REGISTER_USER = 0,
	    LOGIN_DEV = 1,
	    RESET_ACCOUNT = 2,
        CHECK_PRE_CHANNEL=3
    }
    REQUEST request_idx;

    // Use this for initialization
    protected void Start()
    {
        game_mgr = GameObject.FindWithTag("GameManager");
        
        if(gl==null)
            gl = GameObject.FindWithTag("Global").GetComponent<Global>();

        // Records this scene as the previous one for later scene changes.
        gl.PrevSceneName = SceneManager.GetActiveScene().name;

        SceneLoader.SetPixelDragThreshold();

        updateView();

        // English, Chinese and Japanese get size 40 labels; every other language gets 34.
        if (gl.Language == (int)Global.LANGUAGE.ENGLISH
            || gl.Language == (int)Global.LANGUAGE.CHINA
            || gl.Language == (int)Global.LANGUAGE.JAPAN)
        {
            textPlay.fontSize = 40;
            textPreGame.fontSize = 40;
        }
        else
        {
            textPlay.fontSize = 34;
            textPreGame.fontSize = 34;
        }

        inputNickname.text = PlayerPrefs.GetString("NICKNAME_DEV");

        // Shows the language picker only on the first run; the flag is set at once so the picker
        // does not reappear.
        if (PlayerPrefs.GetInt("SELECT_LANGUAGE", 0) == 0)
        {
            Instantiate(Resources.Load<GameObject>("SubView/Option/SelectLanguageVC"));
            PlayerPrefs.SetInt("SELECT_LANGUAGE", 1);
        }

        // Runs after updateView, so a password has already been generated if none was stored.
        checkPreChannel();
    }

    public void testInitUserInfo()
    {
        // Wipes all saved preferences once. DeleteAll also clears the RESET flag, so it is set
        // again afterwards to stop the wipe from repeating.
        if (PlayerPrefs.GetInt("RESET", 0) == 0)
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt("RESET", 1);
            gl.UserID = string.Empty;
            gl.Passwd = string.Empty;
        }
    }
    
    public void updateView()
    {
        // A stored password of any length other than 10, including none, is replaced by a new one.
        string USER_PW = PlayerPrefs.GetString("CHECK_USER_PW");
        if(USER_PW.Length != 10)
            setPasswd();

        string USER_ID = PlayerPrefs.GetString("CHECK_USER_ID");

        // Mail and code download need both a 10-character ID and a 10-character password.
        if (USER_ID.Length == 10 && USER_PW.Length == 10)
        {
            buttonMail.interactable = true;
            buttonCodeDownload.interactable = true;
        }
        else
        {
            buttonMail.interactable = false;
            buttonCodeDownload.interactable = false;
        }

        // Texts come from the table "title_" plus the language number.
        Etc.Classes.Lang.Lang lang = new Etc.Classes.Lang.Lang("language", "title_" + gl.Language);
        textPreGame.text = lang.getString("pregame");

        // Shows the register label when no channel was ever saved (default -1) or no valid ID
        // exists; otherwise shows play.
        if (PlayerPrefs.GetInt("SAVE_CH", -1) == -1 || USER_ID.Length != 10)
        {
            textPlay.text = lang.getString("register");
        }
        else
        {
            textPlay.text = lang.getString("play");
        }

        buttonGameCenter.gameObject.SetActive(false);
    }

    void checkPreChannel()
    {
        // Asks the server about the pre-game channel only when both stored credentials are valid;
        // otherwise the pre-game button keeps its scene state.
        if (PlayerPrefs.GetString("CHECK_USER_ID").Length == 10 && PlayerPrefs.GetString("CHECK_USER_PW").Length == 10)
        {
            string _userID = PlayerPrefs.GetString("CHECK_USER_ID");
            string _password = PlayerPrefs.GetString("CHECK_USER_PW");

            // Fields are joined with a backtick and a space, the separator the server replies also
            // use.
            string request_param = _userID + "` " + _password;
            request_idx = REQUEST.CHECK_PRE_CHANNEL;
            RequestToServer("login/check_pre_channel.php", request_param);
        }
    }

    public void OnTouchLogin(int pre_game)
    {
        gl.PlaySound_LoginNewUser();

        // Developer logins and pre-game entry take the ID and password from PlayerPrefs; otherwise
        // gl keeps what it already holds.
        if (gl.DeveloperLogin == 1 || pre_game==1)
        {
            gl.UserID = PlayerPrefs.GetString("CHECK_USER_ID");
            gl.Passwd = PlayerPrefs.GetString("CHECK_USER_PW");
        }

        // The developer flag is cleared before the login request, so it affects only the
        // credential choice just above.
        gl.DeveloperLogin = 0;
        gl.IsPreGame = pre_game;
        
        game_mgr.SendMessage("RequestLogin", SendMessageOptions.DontRequireReceiver);
    }

    public void OnTouchLandingSimulation()
    {
        gl.PlaySound_ClickButton();

        // Resets company slot 0 to logo 0 and sets all 8 by 3 colour components of that slot to
        // 255 before opening the simulator.
        gl.CompanyLogoIndex[0] = 0;
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                gl.CompanyPlaneColor[0, i, j] = 255;
            }
        }

		SceneManager.LoadScene("LandingSimulator");
    }
    
    public void OnTwitter()
    {
        game_mgr.SendMessage("openURL", "http://www.twitter.com/taldetro", SendMessageOptions.DontRequireReceiver);
    }
    
    public void OnFaceBook()
    {
        float t1 = Time.timeSinceLevelLoad;
        // Tries the app profile link first. The web page is also sent to the game manager when at
        // most one second of level time passed between the two readings.
        Application.OpenURL("fb://profile/000000000000000");
        float t2 = Time.timeSinceLevelLoad;

        if (t2 - t1 <= 1f)
        {
            game_mgr.SendMessage("openURL", "http://facebook.com/taldetro", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void OnLeaderBoard()
    {
        gl.PlaySound_ClickButton();
        game_mgr.GetComponent<GameCenterMgr>().SendMessage("ShowLeaderboard", SendMessageOptions.DontRequireReceiver);
    }

    public void OnCredit()
    {
        gl.PlaySound_OpeningPage();

        GameObject prefab = Resources.Load<GameObject>("SubView/Title/CreditVC");
        Instantiate(prefab);
    }
    
    public void OnGraphicSetting()
    {
        gl.PlaySound_OpeningPage();

        GameObject prefab = Resources.Load<GameObject>("SubView/Option/GraphicSettingVC");
        Instantiate(prefab);
    }

    public void OnTips()
    {
        Instantiate(Resources.Load<GameObject>("Prefabs/Misc/WebViewVC"));
    }

    public void OnCodeDownload()
    {
        // Closes the account group before opening the view.
        group_account.closeButton();

        GameObject prefab = Resources.Load<GameObject>("SubView/Title/CodeDownloadVC");
        Instantiate(prefab);
    }

    public void OnCopyAccount()
    {
        group_account.closeButton();

        GameObject prefab = Resources.Load<GameObject>("SubView/Title/CopyAccountCodeVC");
        Instantiate(prefab);
    }
    
    public void OnMail()
    {
        gl.PlaySound_OpeningPage();

        group_account.closeButton();

        GameObject prefab = Resources.Load<GameObject>("SubView/Message/MessageVC");
        Instantiate(prefab);
    }
    
    public void loadRegisterNicknameVC()
    {
        gl.PlaySound_OpeningPage();

        GameObject prefab = Resources.Load<GameObject>("SubView/Title/RegisterNicknameVC");
        // Kept so the view can be destroyed once registration succeeds.
        RegisterNicknameVC = Instantiate(prefab);
    }
    
    public void RegisterNickname(string nickname)
    {
        // Sends gl.Passwd, the nickname and a fixed 1; the reply is handled under REGISTER_USER.
        string request_param = gl.Passwd + "` " + nickname + "` " + 1;
        request_idx = REQUEST.REGISTER_USER;
        RequestToServer("initial_set/register_user.php", request_param);
    }
    
    void setPasswd()
    {
        string alphaNumeric = "abcdefghijklmnopqrstuvwxyz1234567890";

        StringBuilder index = new StringBuilder();

        using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
        {
            byte[] buffer = new byte[1];
            // Builds 10 characters from the 36-symbol set. Bytes of 252 and above are redrawn
            // because 252 is 7 times 36. The remaining values 0 to 251 then map evenly, each
            // symbol getting exactly 7 byte values; for example, byte 40 gives index 4, the letter
            // e.
            for (int i = 0; i < 10; i++)
            {
                do
                {
                    rng.GetBytes(buffer);
                } while (buffer[0] >= 252);

                int r = buffer[0] % 36;
                index.Append(alphaNumeric[r].ToString());
            }
        }

        // Saved immediately so the password survives even if the app closes before registration.
        PlayerPrefs.SetString("CHECK_USER_PW", index.ToString());
        PlayerPrefs.Save();

        gl.Passwd = index.ToString();
    }
    
    public void OnInputNickname()
    {
        PlayerPrefs.SetString("NICKNAME_DEV", inputNickname.text);
    }

    public void OnLoginDev()
    {
        gl.PlaySound_LoginNewUser();
        gl.DeveloperLogin = 1;
        gl.IsPreGame = 0;

        request_idx = REQUEST.LOGIN_DEV;
        RequestToServer("login/login_dev.php", inputNickname.text + "` " + "DEV_LOGIN_SECRET");
    }

    protected override void ResponseFromServer(string content)
    {
        if (request_idx == REQUEST.REGISTER_USER)
        {
            string[] parse_result = System.Text.RegularExpressions.Regex.Split(content, "` ");
            // The command is always the last field. For register_ok, the first field is the new
            // user ID.
            string cmd = parse_result[parse_result.Length - 1];

            if (cmd.Equals("register_ok"))
            {
                gl.UserID = parse_result[0];
                PlayerPrefs.SetString("CHECK_USER_ID", gl.UserID);
                PlayerPrefs.Save();

                // The channel is reset for the new account before login.
                gl.ChannelNum = -1;

                Destroy(RegisterNicknameVC);
                game_mgr.SendMessage("RequestLogin", SendMessageOptions.DontRequireReceiver);
            }
            else if(string.Compare(content, "used_nickname")==0)
            {
                showMessageBox((int)Global.eMsgBoxPos.CENTER, 10);
            }
            else
            {
                // Any other reply is shown in brackets in the generic message box.
                gl.MessageAdd = string.Format("[{0}]", content);
                showMessageBox((int)Global.eMsgBoxPos.CENTER, 15);
            }
        }
        else if (request_idx == REQUEST.LOGIN_DEV)
        {
            string[] parse_result = System.Text.RegularExpressions.Regex.Split(content, "` ");
            string cmd = parse_result[parse_result.Length - 1];

            if (cmd.Equals("login_dev_ok"))
            {
                gl.UserID = parse_result[0];
                // A developer login reply carries the user ID first and the password second.
                gl.Passwd = parse_result[1];

                game_mgr.SendMessage("RequestLogin", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                gl.MessageAdd = string.Format("[{0}]", content);
                showMessageBox((int)Global.eMsgBoxPos.CENTER, 15);
            }
        }
        else if(request_idx == REQUEST.CHECK_PRE_CHANNEL)
        {
            // The pre-game button appears only for the exact reply yes_pre_channel.
            if (content.Equals("yes_pre_channel"))
            {
                buttonPreGame.gameObject.SetActive(true);
            }
            else
            {
                buttonPreGame.gameObject.SetActive(false);
            }
        }
    }
}
